/*
 * Reads rows from Oracle tables through the shared connection on the Velmera object and returns
 * them as DataTables, always filtered to Velmera.gcFirmnumber. Each method checks the process
 * bitness and that the connection is open, builds SQL text with caller-supplied clause strings
 * appended, binds :cFirmnumber, stores the adapter on Velmera.moDataadapter and fills a new table.
 * Velmera.gcErrormessage reports the outcome: "99~" plus the row count on success, "01~" plus a
 * description on failure. On any exception the method closes the shared connection, logs through
 * WriteToErrorLog and returns null.
 */
using System;
using System.Data;
using System.Reflection;
using System.Data.SqlClient;
using System.Data.OleDb;
using System.Net.Mail;
using System.Net.Sockets;
using System.Text.RegularExpressions;
using Oracle.ManagedDataAccess.Client;
using OracleCommand = Oracle.ManagedDataAccess.Client.OracleCommand;
using OracleConnection = Oracle.ManagedDataAccess.Client.OracleConnection;
using OracleDataAdapter = Oracle.ManagedDataAccess.Client.OracleDataAdapter;
using OracleParameter = Oracle.ManagedDataAccess.Client.OracleParameter;
using System.Data.Common;
using System.Diagnostics;

namespace AldeRia
{
    public partial class ldclasslibrary
    {

        //Function:This function will be used to get BenMaster
        public DataTable getBenmaster(int tnAngleselection, int tnDatasessionid, string tcDbfalias, string tcMainstring,
                                        string tcSubstring, string tcBackend, Velmera.ldclasslibrary Velmera)
        {
            DataTable outputtable = new DataTable();
            string lcCommandText = string.Empty;
            // Holds the line number parsed from the exception's stack trace in the catch block; it
            // stays 0 when the trace carries no line info.
            int Y;
            try
            {
                // A 32-bit process on a 64-bit OS is rejected before anything else here, and the
                // open connection is closed, so every later query call fails its open-connection
                // check until the connection is re-established.
                if (Environment.Is64BitOperatingSystem && !Environment.Is64BitProcess)
                {
                    Velmera.gcErrormessage = "01~64 Bit Dll is required to run on 64 bit Operating System.";
                    if (Velmera.gcConn.State == System.Data.ConnectionState.Open)
                    {
                        Velmera.gcConn.Close();
                    }
                    return null;
                }

                // Nothing is closed on this path, since the connection is not open.
                if (!(Velmera.gcConn.State == System.Data.ConnectionState.Open))
                {
                    Velmera.gcErrormessage = "01~Active Connection not Established. Establish using Initconnection method Active Connection Problem";
                    return null;
                }


                // Picks one of three column sets. Any other value leaves lcCommandText empty, so
                // the adapter is built with no SQL.
                switch (tnAngleselection)
                {
                    case 1:
                        // Decode turns cMarginaccount 'Y' into 1 and every other value, null
                        // included, into 0. Only this case adds nCmAccount.
                        lcCommandText = "Select tblBenmaster.cBendpcode as cBendpcode, ";
                        lcCommandText = lcCommandText + "      tblBenmaster.cBendpid as cBendpid,";
                        lcCommandText = lcCommandText + "      tblBenmaster.cDescription as cDescription, ";
                        lcCommandText = lcCommandText + "      Decode(tblBenmaster.cMarginaccount,'Y',1,0) as lMarginaccount, ";
                        lcCommandText = lcCommandText + "      tblBenmaster.cSegment as cSegment,";
                        lcCommandText = lcCommandText + "      tblBenmaster.nProductcode as nProductcode, ";
                        lcCommandText = lcCommandText + "      tblBenmaster.nNbfcApprovedscrips as nNbfcApprovedScrips, ";
                        lcCommandText = lcCommandText + "      tblBenmaster.nCmAccount as nCmaccount ";
                        lcCommandText = lcCommandText + "From tblBenmaster tblBenmaster ";
                        lcCommandText = lcCommandText + "     Where tblBenmaster.cFirmnumber=:cFirmnumber ";
                        // tcMainstring is spliced in as raw SQL text, not bound. It follows the
                        // firm filter, so it must read as a continuation of the WHERE clause, such
                        // as " and ...".
                        lcCommandText = lcCommandText + tcMainstring;
                        break;
                    case 2:
                        // lcCommandText is still empty here, so appending has the same effect as
                        // assigning.
                        lcCommandText = lcCommandText + "Select tblBenmaster.cBendpcode as cBendpcode, ";
                        lcCommandText = lcCommandText + "       tblBenmaster.cBendpid as cBendpid, ";
                        lcCommandText = lcCommandText + "       tblBenmaster.cDescription as cDescription, ";
                        lcCommandText = lcCommandText + "       Decode(tblBenmaster.cMarginaccount,'Y',1,0) as lMarginaccount, ";
                        lcCommandText = lcCommandText + "       tblBenmaster.cSegment as cSegment, ";
                        lcCommandText = lcCommandText + "       tblBenmaster.nProductcode as nProductcode, ";
                        lcCommandText = lcCommandText + "       tblBenmaster.nNbfcApprovedscrips as nNbfcApprovedScrips, ";
                        // Rpad(' ',60) yields 60 spaces in every row, giving the result a
                        // cFilename column of that width in place of nCmAccount.
                        lcCommandText = lcCommandText + "       Rpad(' ',60) as cFilename ";
                        lcCommandText = lcCommandText + "From tblBenmaster tblBenmaster ";
                        lcCommandText = lcCommandText + "     Where tblBenmaster.cFirmnumber=:cFirmnumber ";
                        lcCommandText = lcCommandText + tcMainstring;
                        break;
                    case 3:
                        // Joins tblDpmaster on firm number and cBendpid = cDpcode to add
                        // cDepository. Because this is an inner join, beneficiaries with no
                        // matching DP row are left out.
                        lcCommandText = "Select tblBenmaster.cBendpcode as cBendpcode, ";
                        lcCommandText = lcCommandText + "      tblBenmaster.cBendpid as cBendpid,";
                        lcCommandText = lcCommandText + "      tblBenmaster.cDescription as cDescription, ";
                        lcCommandText = lcCommandText + "      Decode(tblBenmaster.cMarginaccount,'Y',1,0) as lMarginaccount, ";
                        lcCommandText = lcCommandText + "      tblBenmaster.cSegment as cSegment,";
                        lcCommandText = lcCommandText + "      tblBenmaster.nProductcode as nProductcode, ";
                        lcCommandText = lcCommandText + "      tblBenmaster.nNbfcApprovedscrips as nNbfcApprovedScrips, ";
                        lcCommandText = lcCommandText + "      tblDpmaster.cDepository as cDepository ";
                        lcCommandText = lcCommandText + "From tblBenmaster tblBenmaster,tblDpmaster tblDpmaster ";
                        lcCommandText = lcCommandText + "     Where tblBenmaster.cFirmnumber=:cFirmnumber ";
                        // tcMainstring sits before the join conditions, so it must be a filter
                        // that can be followed by "and ..." and cannot be an ORDER BY or GROUP BY.
                        lcCommandText = lcCommandText + tcMainstring;
                        lcCommandText = lcCommandText + "       and tblBenmaster.cFirmnumber=tblDpmaster.cFirmnumber ";
                        lcCommandText = lcCommandText + "       and tblBenmaster.cBendpid=tblDpmaster.cDpcode ";
                        break;
                }

                // the select command to fill the adapter
                OracleDataAdapter loAdapter = new OracleDataAdapter(lcCommandText, Velmera.gcConn);
                // The firm number is bound by name. A null value is sent as DBNull, and since "=
                // NULL" is never true in SQL, no rows come back.
                loAdapter.SelectCommand.Parameters.Add(new OracleParameter("cFirmnumber", (object)Velmera.gcFirmnumber ?? DBNull.Value));
                // The adapter is kept on Velmera, replacing any earlier one, so it stays reachable
                // after this method returns.
                Velmera.moDataadapter = loAdapter;

                // fill the DAtaTable
                Velmera.moDataadapter.Fill(outputtable);

                // Create new primary key   
                outputtable.PrimaryKey = new DataColumn[] { outputtable.Columns["cBendpcode"], outputtable.Columns["cBendpid"] };

                // This line is reached only if setting the cBendpcode + cBendpid primary key
                // succeeded. Duplicate pairs in the result make that assignment throw and send
                // control to the catch. For example, 12 rows give "99~12".
                Velmera.gcErrormessage = "99~" + outputtable.Rows.Count.ToString();
                return outputtable;

            }

            catch (Exception ex)
            {
                Y = 0;
                if (Regex.IsMatch(ex.StackTrace, ":line"))
                {

                    if (Regex.Match(ex.StackTrace, ":line").Index > 0)
                    {
                        Y = Convert.ToInt32(Regex.Match(ex.StackTrace, @":line (\d+)").Groups[1].Value);

                    }
                }

                // The method name and "Line : " are joined with no separator, producing text such
                // as "getBenmasterLine : 57".
                Velmera.gcErrormessage = "01~Error Description : " + ex.Message + System.Environment.NewLine + "Method : " + System.Reflection.MethodBase.GetCurrentMethod().Name + "Line : " + Y;

                // Any failure closes the shared connection, so the next call on Velmera returns
                // null at the open-connection check until it is reconnected.
                if (Velmera.gcConn.State == System.Data.ConnectionState.Open)
                {
                    Velmera.gcConn.Close();
                }

                // Logs the SQL built so far, which may be empty or partial. The user id and login
                // IP are concatenated into one argument.
                Velmera.WriteToErrorLog("getBenmaster", ex.StackTrace, Velmera.gcErrormessage, Velmera.gcFirmnumber, Velmera.gcUserid + Velmera.gcLoginipaddress, lcCommandText);
                return null;

            }
        }
        //Function:This function will be used to get Scrip charge exceptions.
        public DataTable getScripchgexception(int tnAngleselection, int tnDatasessionid, string tcDbfalias, string tcMainstring,
                                        string tcSubstring, Velmera.ldclasslibrary Velmera)
        {
            string lcCommandText = string.Empty;
            // The table is created only after both checks pass, so the early returns allocate
            // nothing.
            DataTable outputtable;
            int Y;
            try
            {
                // The connection state is checked before bitness here, the reverse of
                // getBenmaster. With a closed connection, a 32-bit process therefore gets the
                // connection message instead of the 64-bit one.
                if (!(Velmera.gcConn.State == System.Data.ConnectionState.Open))
                {
                    Velmera.gcErrormessage = "01~Active Connection not Established. Establish using Initconnection method Active Connection Problem";
                    return null;
                }
                if (Environment.Is64BitOperatingSystem && !Environment.Is64BitProcess)
                {
                    Velmera.gcErrormessage = "01~64 Bit Dll is required to run on 64 bit Operating System.";
                    if (Velmera.gcConn.State == System.Data.ConnectionState.Open)
                    {
                        Velmera.gcConn.Close();
                    }
                    return null;
                }
                outputtable = new DataTable();

                // Company.Fibsacct is returned twice, as cCompanyname and cScripname, and
                // cScripcode is returned twice, as cScripcode and Oowncode.
                lcCommandText = "Select tblScripchgExcept.cExchcode as cExchcode, ";
                lcCommandText = lcCommandText + "      tblScripchgExcept.cScripcode as cScripcode, ";
                lcCommandText = lcCommandText + "      tblScripchgExcept.dStartdate as dStartdate,  ";
                lcCommandText = lcCommandText + "      tblScripchgExcept.dEnddate as dEnddate, ";
                lcCommandText = lcCommandText + "      Company.Fibsacct as cCompanyname, ";
                lcCommandText = lcCommandText + "      tblScripchgexcept.cChargecode as cChargecode, ";
                lcCommandText = lcCommandText + "      tblScripchgexcept.cScripcode as Oowncode, ";
                lcCommandText = lcCommandText + "      Company.Fibsacct as cScripname ";
                lcCommandText = lcCommandText + "From tblScripchgExcept tblScripchgExcept,Company Company ";
                lcCommandText = lcCommandText + "     Where tblScripchgExcept.cFirmnumber=:cFirmnumber ";
                lcCommandText = lcCommandText + "       and tblScripchgExcept.cFirmnumber=Company.Firmnumber ";
                // Inner join on firm number and scrip code = Company.Oowncode, so exceptions
                // without a matching Company row are dropped.
                lcCommandText = lcCommandText + "       and tblScripchgExcept.cScripcode=Company.Oowncode ";
                // Both caller strings go in raw, joined by one space, before the ORDER BY, so
                // together they must form WHERE-clause conditions.
                lcCommandText = lcCommandText + tcMainstring + " " + tcSubstring;
                // Rows are sorted by exchange code, then by company name. No primary key is set on
                // this result, so duplicate rows are kept.
                lcCommandText = lcCommandText + " Order by ";
                lcCommandText = lcCommandText + "      tblScripchgExcept.cExchcode, ";
                lcCommandText = lcCommandText + "      Company.Fibsacct ";
                // the select command to fill the adapter
                OracleDataAdapter loAdapter = new OracleDataAdapter(lcCommandText, Velmera.gcConn);
                loAdapter.SelectCommand.Parameters.Add(new OracleParameter("cFirmnumber", (object)Velmera.gcFirmnumber ?? DBNull.Value));
                Velmera.moDataadapter = loAdapter;

                // fill the DAtaTable
                Velmera.moDataadapter.Fill(outputtable);

                // As in getBenmaster, success reports the row count, for example "99~0" when
                // nothing matches.
                Velmera.gcErrormessage = "99~" + outputtable.Rows.Count.ToString();
                return outputtable;
            }

            catch (Exception ex)
            {
                Y = 0;
                if (Regex.IsMatch(ex.StackTrace, ":line"))
                {

                    if (Regex.Match(ex.StackTrace, ":line").Index > 0)
                    {
                        Y = Convert.ToInt32(Regex.Match(ex.StackTrace, @":line (\d+)").Groups[1].Value);

                    }
                }

                Velmera.gcErrormessage = "01~Error Description : " + ex.Message + System.Environment.NewLine + "Method : " + System.Reflection.MethodBase.GetCurrentMethod().Name + "Line : " + Y;

                if (Velmera.gcConn.State == System.Data.ConnectionState.Open)
                {
                    Velmera.gcConn.Close();
                }

                Velmera.WriteToErrorLog("getScripchgException", ex.StackTrace, Velmera.gcErrormessage, Velmera.gcFirmnumber, Velmera.gcUserid + Velmera.gcLoginipaddress, lcCommandText);
                return null;

            }

        }

    }
}
