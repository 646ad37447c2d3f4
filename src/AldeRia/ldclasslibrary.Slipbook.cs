/*
 * Loads slip-book rows for the current firm from tblSlipbook into a DataTable and reports the
 * outcome through loVelmera.gcErrormessage. It needs loVelmera.gcConn to be open already and uses
 * loVelmera.gcFirmnumber as the bound filter. Success returns the table with "99~" plus the row
 * count. Any failure returns null with an "01~" message, and the 64-bit mismatch and exception
 * paths also close the connection.
 */
using System;
using System.Data;
using System.Text.RegularExpressions;
using System.Data.Common;
using Chilkat;
using System.ComponentModel;

namespace AldeRia
{
  public partial class ldclasslibrary
  {
    public System.Data.DataTable getslipbook(int tnAngleselection, int tnDatasessionid, String tcDbfalias, string tcMainstring, string tcSubstring,
      Velmera.ldclasslibrary loVelmera)
    {

      System.Data.DataTable loDatatable = new System.Data.DataTable();
      String lcQuery;
      String lcLinenumber;

      try
      {
        if (loVelmera.gcConn.State != ConnectionState.Open)
        {
          loVelmera.gcErrormessage = "01~Active Connection not Established. Establish using Initconnection method Active Connection Problem";
          return null;
        }


        // A 32-bit process on a 64-bit OS is refused and the open connection is closed.
        if (Environment.Is64BitOperatingSystem == true && Environment.Is64BitProcess == false)
        {
          loVelmera.gcErrormessage = "01~64 Bit Dll is required to run on 64 bit Operating System.";

          if (loVelmera.gcConn.State == ConnectionState.Open)
          {
            loVelmera.gcConn.Close();
          }
          return null;
        }
        
         lcQuery = string.Empty;

        lcQuery = "Select tblSlipbook.cBooktype as cBooktype, ";
        lcQuery += "      tblSlipbook.cSlipbook as cSlipbook,";
        lcQuery += "      tblSlipbook.nBooknumber as nBooknumber,";
        lcQuery += "      tblSlipbook.nStartslipnumber as nStartslipnumber, ";
        lcQuery += "      tblSlipbook.nEndSlipnumber as nEndslipnumber, ";
        lcQuery += "      tblSlipbook.nEntriesallowed as nEntriesallowed, ";
        lcQuery += "      tblSlipbook.nUsed as nUsed, ";
        lcQuery += "      tblSlipbook.nTotalpages as nTotalpages, ";
        lcQuery += "      tblSlipbook.cExchcode as cExchcode, ";
        // Every row gets a constant Recordupdate column of 0.
        lcQuery += "      0 as Recordupdate, ";
        lcQuery += "      tblSlipbook.cPrefix as cPrefix ";
        lcQuery += "From tblSlipbook tblSlipbook ";
        // tcMainstring and tcSubstring are appended verbatim after the firm filter, so they need a
        // leading space and conjunction, such as " AND ...". The last one must end with a space
        // because "Order by" follows directly.
        lcQuery += "     Where tblSlipbook.cFirmnumber=:cFirmnumber " + tcMainstring + tcSubstring;
        lcQuery += "Order by ";
        lcQuery += "      tblSlipbook.cExchcode, ";
        lcQuery += "      tblSlipbook.cBooktype, ";
        lcQuery += "      tblSlipbook.cSlipbook, ";
        lcQuery += "      tblSlipbook.nBooknumber ";
        loVelmera.moDataadapter = new Oracle.ManagedDataAccess.Client.OracleDataAdapter(lcQuery, loVelmera.gcConn);
        loVelmera.moDataadapter.SelectCommand.Parameters.Add("cFirmnumber", loVelmera.gcFirmnumber);
        loVelmera.moDataadapter.Fill(loDatatable);

        // The key matches the ORDER BY columns. If two rows share all four values, this assignment
        // throws and the method returns null.
        loDatatable.PrimaryKey = new DataColumn[] { loDatatable.Columns["cExchcode"], loDatatable.Columns["cBooktype"], loDatatable.Columns["cSlipbook"], loDatatable.Columns["nBooknumber"] };

        loVelmera.gcErrormessage = "99~" + loDatatable.Rows.Count;
        return loDatatable;

      }
      catch (Exception loException)
      {
        lcLinenumber = string.Empty;

        if (Regex.IsMatch(loException.StackTrace, ":line") == true)
        {
          if (Regex.Match(loException.StackTrace, ":line").Index > 0)
          {
            lcLinenumber = loException.StackTrace.Substring(Regex.Match(loException.StackTrace, ":line").Index + 6);
          }

        }

        loVelmera.gcErrormessage = "01~Error Description : " + loException.Message + Environment.NewLine + "Method : " + System.Reflection.MethodBase.GetCurrentMethod().Name + "Line No : " + lcLinenumber;

        if (loVelmera.gcConn.State == ConnectionState.Open)
        {
          loVelmera.gcConn.Close();
        }
        // User id and login IP are concatenated into a single logging argument.
        loVelmera.WriteToErrorLog("getslipbook", loException.StackTrace, loVelmera.gcErrormessage, loVelmera.gcFirmnumber,loVelmera.gcUserid+ loVelmera.gcLoginipaddress, "");

          return null;
      }
   
    }
  }
}
