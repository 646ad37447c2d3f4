/*
 * Reads the book type lookup rows from an Oracle table into a DataTable keyed on group code, using
 * the connection and adapter held by the passed-in Velmera object. The connection must already be
 * open. The result status goes into Velmera.gcErrormessage: an "01~" prefix for a failure and
 * "99~" plus the row count for success. On an exception the connection is closed and the error is
 * logged.
 */
namespace AldeRia
{
    using System;
    using System.Data;

    using Oracle.ManagedDataAccess.Client;
    
    using System.Diagnostics;
    using System.Reflection;

    using System.Text.RegularExpressions;
    
    public partial class ldclasslibrary
    {
        /// <summary>
        /// Returns the filled table, or null when the connection is not open, the process is 32-bit
        /// on a 64-bit OS, or the query fails.
        /// </summary>
        public DataTable getbooktypelookup(int tnAngleselection, int tnDatasessionid, string tcDbfalias, string tcMainstring, string tcSubstring, string tcBackend, int tnOrder, Velmera.ldclasslibrary Velmera)
        {
            DataTable loTempTable = new DataTable();
            string lcSqlStatement, lcStackLineNo;
            lcSqlStatement = string.Empty;
            if (Velmera.gcConn.State != ConnectionState.Open)
            {
                Velmera.gcErrormessage = "01~Active Connection not Established. Establish using Initconnection method Active Connection Problem";
                return null;
            }
            // A 32-bit process on a 64-bit OS is refused, and the connection is closed before
            // returning.
            if (Environment.Is64BitOperatingSystem && !Environment.Is64BitProcess)
            {
                Velmera.gcErrormessage = "01~64 Bit Dll is required to run on 64 bit Operating System.";
                if (Velmera.gcConn.State == ConnectionState.Open)
                {
                    Velmera.gcConn.Close();
                }
                return null;
            }
            try
            {
                /*Create the Sql to be executed*/
                
                lcSqlStatement = "Select tblBooktypelookup.cGroupname as Groupname, ";
                lcSqlStatement += "      tblBooktypelookup.cGroupcode as Groupcode, ";
                lcSqlStatement += "      tblBooktypelookup.cDownloadcode as Downcode, ";
                lcSqlStatement += "      tblBooktypelookup.cEquider as Equider ";
                // tcMainstring is spliced between the table alias and "Order by", so any non-empty
                // value must end with a space.
                lcSqlStatement += "From tblBooktypelookup tblBooktypelookup " + tcMainstring;
                lcSqlStatement += "Order by ";
                lcSqlStatement += "      cGroupname ";
                // The adapter is stored on Velmera, replacing whatever adapter it held before.
                Velmera.moDataadapter = new OracleDataAdapter(lcSqlStatement, Velmera.gcConn);
                /*Fill the Temp Table */
                Velmera.moDataadapter.Fill(loTempTable);
                // If the query returns duplicate group codes, setting this key throws, and the
                // catch block below handles it.
                loTempTable.PrimaryKey = new DataColumn[] { loTempTable.Columns["Groupcode"] };
                // For example, 12 rows yields "99~12".
                Velmera.gcErrormessage = "99~" + loTempTable.Rows.Count.ToString();
                return loTempTable;
            }
            catch (Exception loException)
            {
                lcStackLineNo = string.Empty;
                if (Regex.IsMatch(loException.StackTrace, ":line"))
                {
                    if (Regex.Match(loException.StackTrace, ":line").Index > 0)
                    {
                        // Skips the five characters of ":line" plus the following space, so the
                        // text starts at the first frame's line number and runs to the end of the
                        // trace.
                        lcStackLineNo = loException.StackTrace.Substring(Regex.Match(loException.StackTrace, ":line").Index + 6);
                    }
                }
                Velmera.gcErrormessage = "01~Error Description : " + loException.Message + Environment.NewLine
                + "Method : " + MethodBase.GetCurrentMethod().Name + "Line No : " + lcStackLineNo;
                if (Velmera.gcConn.State == ConnectionState.Open)
                {
                    Velmera.gcConn.Close();
                }
                // User id and login IP are passed joined as one argument, along with the SQL that
                // was run.
                Velmera.WriteToErrorLog("getbooktypelookup", loException.StackTrace, Velmera.gcErrormessage, Velmera.gcFirmnumber, Velmera.gcUserid + Velmera.gcLoginipaddress, lcSqlStatement);
                return null;
            }
        }
    }
}
