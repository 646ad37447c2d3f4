using System;
using System.Data;

// Logs in against the database stand-in and prints the firm's branches (rows from rows.sql).
class Program
{
    static int Main()
    {
        var loSession = new Velmera.ldclasslibrary();
        string lcLogin = loSession.Initconnection(Environment.GetEnvironmentVariable("LD_DATABASE") ?? "ldora", "ldbo", "ldbo",
            "LD-0001", "20242025", "LD", "", 1, DateTime.Today, "T001", false, "127.0.0.1", 0);
        // Initconnection signals success only with the exact string "99~"; anything else is a
        // failure, and its text is left in gcErrormessage.
        if (lcLogin != "99~")
        {
            Console.WriteLine("Login failed: " + loSession.gcErrormessage);
            return 1;
        }
        DataTable loBranches = loSession.Ld_Datatable("Select Branchcode, Branchname From Branch Where Firmnumber='LD-0001' Order by Branchcode");
        foreach (DataRow loRow in loBranches.Rows)
        {
            Console.WriteLine(loRow["Branchcode"] + "  " + loRow["Branchname"]);
        }
        Console.WriteLine(loSession.gcErrormessage);
        return 0;
    }
}
