using System;
using System.Data;
using System.Linq;
using Npgsql;
using Xunit;

namespace Ldclasslibrary.Tests
{
    // The tests share one database and the application folder's log files, so they run one at a time.
    [CollectionDefinition("Database")]
    public class DatabaseCollection { }

    // The database that stubs/start-database.sh made: the tests insert their own rows into it.
    public static class Db
    {
        public static readonly string Source = Environment.GetEnvironmentVariable("LD_DATABASE") ?? "ldora";
        public static readonly string User = Environment.GetEnvironmentVariable("LD_USER") ?? "ldbo";
        public static readonly string Password = Environment.GetEnvironmentVariable("LD_PASSWORD") ?? "ldbo";
        public const string Firm = "LD-0001";
        public const string Year = "20242025";

        public static void Exec(params string[] taSql)
        {
            var loBuilder = new NpgsqlConnectionStringBuilder
            {
                Host = Environment.GetEnvironmentVariable("PGHOST") ?? "127.0.0.1",
                Port = int.Parse(Environment.GetEnvironmentVariable("PGPORT") ?? "5432"),
                Database = Source, Username = User, Password = Password, SearchPath = "oracle, pg_catalog, public",
            };
            using (var loConnection = new NpgsqlConnection(loBuilder.ConnectionString))
            {
                loConnection.Open();
                foreach (string lcSql in taSql)
                {
                    using (var loCommand = new NpgsqlCommand(lcSql, loConnection)) loCommand.ExecuteNonQuery();
                }
            }
        }

        public static object Scalar(string tcSql)
        {
            var loSession = Login();
            return loSession.Ld_Datatable(tcSql).Rows[0][0];
        }

        // The trimmed values of one column, in row order.
        public static string[] Column(DataTable toRows, string tcColumn) =>
            toRows.Rows.Cast<DataRow>().Select(r => Convert.ToString(r[tcColumn]).Trim()).ToArray();

        // The rows every login reads, without the branch security tables' rows.
        public static void LoginRows()
        {
            Exec("truncate tbltempoperationstatistics, tblusprofile, tbliebranch, tblsubcodes, tblsubbranch, ldfibs, branch, tblregionmaster",
                 "insert into tbltempoperationstatistics (nopercode, coperationname) values (-1, '10.1.2.3')");
        }

        public static string Initconnection(Velmera.ldclasslibrary toSession, string tcFirm = Firm, bool tlOleclass = false,
                                            string tcBranchid = "T001", string tcPassword = null)
        {
            return toSession.Initconnection(Source, User, tcPassword ?? Password, tcFirm, Year, "LD", "", 1,
                new DateTime(2024, 6, 3), tcBranchid, tlOleclass, "10.1.2.3", 0);
        }

        // A Sub-H.O. login whose branch and family lists the caller fills to the last slot, with no blank entry after it.
        public static Velmera.ldclasslibrary SubHoLogin(string[] taBranches, params string[] taFamilies)
        {
            var loSession = Login();
            loSession.gnSubho = 1;
            loSession.gaSubbranchho = taBranches;
            loSession.gnFamilyfilter = taFamilies.Length > 0 ? 1 : 0;
            loSession.gaSubbranchcode = taFamilies;
            return loSession;
        }

        public static Velmera.ldclasslibrary Login(bool tlOleclass = false, string tcBranchid = "T001")
        {
            var loSession = new Velmera.ldclasslibrary();
            string lcResult = Initconnection(loSession, Firm, tlOleclass, tcBranchid);
            Assert.True(lcResult == "99~", "login: " + lcResult + " " + loSession.gcErrormessage);
            return loSession;
        }
    }
}
