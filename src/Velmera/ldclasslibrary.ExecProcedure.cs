/*
 * Runs an Oracle stored procedure on a shared connection and turns its output parameters into one
 * result string. Callers pass parameters as '¥'-delimited strings in an ArrayList.
 * LD_ExecProcedure parses each one into an Oracle parameter, executes on the supplied connection
 * and transaction, then formats the outputs according to a mode number. Failures are logged
 * through WriteToErrorLog, recorded in gcErrormessage on the passed instance, and returned as a
 * string prefixed "01~" instead of being thrown.
 */
using System;
using System.Collections;
using System.Data;
using System.Data.OleDb;
using Oracle.ManagedDataAccess.Client;
using System.Net.Mail;
using System.Diagnostics;
using System.Text.RegularExpressions;
using Microsoft.VisualBasic;


namespace Velmera
{
    public partial class ldclasslibrary
    {
        public string gcZonalcode = string.Empty;
        public string gcRegioncode = string.Empty;
        public string gcChilkatkey = "CHILKAT_UNLOCK_CODE";
        public string gcWarningmessage = string.Empty;
        public bool glTerminalServices = false;
        public int gnClientfilter = 0;
        public int gnFamilyfilter = 0;
        public int gnSubFamilyfilter = 0;
        public int gnDealerfilter = 0;
        public int gnTeamleaderfilter = 0;
        public int gnIntroducerfilter = 0;
        public int gnRelationshipfilter = 0;
        public int gnCurDealerfilter = 0;
        public int gnCrossdealerfilter = 0;
        public int gnIndividuallogin = 0;
        public int gnRelationfilter = 0;
        public int gnNationalheadfilter = 0;
        public int gnRegionalheadfilter = 0;
        public int gnRegionalmanagerfilter = 0;
        public int gnAreamanagerfilter = 0;
        public int gnBranchmanagerfilter = 0;
        public int gnClustermanagerfilter = 0;
        public int gnTeammanagerfilter = 0;
        public double gnTotalrecords = 0;
        public double gnRecordsover = 0;
        public double gnErrorrecords = 0;
        /// <summary>
        /// LD_ExecProcedure binds its command to this connection, reading it from the instance
        /// passed as loVelmera rather than from this one. The connection is created unopened and
        /// the method never opens it, so it must already be open before the call.
        /// </summary>
        public OracleConnection gcConn = new OracleConnection();
        public OracleDataAdapter moDataadapter = new OracleDataAdapter();
        public DataSet moDataset = new DataSet();
        public bool glOleclass = false;
        public string gcReportorder = string.Empty;
        public string  gcIgnoredecimal=string.Empty;
        public string gcRunningbalance=string.Empty;
        public string gcGlobalosonly = string.Empty;
        public string gcFinancialsorting=string.Empty;
        public bool glEnablesecurity = false;
        public string gcEncrkey = string.Empty;
        public string gcEncrdata = string.Empty;
        public bool glRestrictAuditlogofLDBO = false;

        /// <summary>
        /// All state comes from the field initializers above.
        /// </summary>
        public ldclasslibrary()
        { }

        /// <summary>
        /// Returns a status string: the joined outputs for mode 0 or 1, the first parameter's value
        /// for mode 2, "99" when mode 0 or 1 binds no output, and an "01~" message for an unknown
        /// mode or any exception. The caller owns the command and the transaction.
        /// </summary>
        public string LD_ExecProcedure(string tcStoredProcedurename, ArrayList p_Parameter, long tnCallingprocedure, OracleCommand toOraclecommand, OracleTransaction toOracleTransaction,ldclasslibrary loVelmera)
        {            
            string[] lcStr;
            int[] OutParamArr = null;
            string lcreturn  = string.Empty;
            OracleCommand loOCmd;

            try
            {
                // The caller's command is reused, so its connection, transaction, text and type
                // are overwritten here.
                loOCmd = toOraclecommand;
                loOCmd.Connection = loVelmera.gcConn;
                loOCmd.Transaction = toOracleTransaction;
                loOCmd.CommandText = tcStoredProcedurename;
                loOCmd.CommandType = CommandType.StoredProcedure;
                //Adding Parameter--										
                for (int lnCount = 0; lnCount <= p_Parameter.Count - 1; lnCount++)
                {
                    // Each entry splits on '¥' into name, direction, type code and value. For
                    // example, "P_ID¥I¥N¥42" adds a Decimal input P_ID of 42, and "P_MSG¥O" adds
                    // an output. An entry with fewer fields than its branch reads throws
                    // IndexOutOfRangeException, which the catch turns into an "01~" result.
                    lcStr = Regex.Split(p_Parameter[lnCount].ToString(), "¥");

                    if (lcStr[1] == "O")
                    {
                        if(OutParamArr == null)
                        {
                            // Every entry adds exactly one parameter in list order, so the
                            // positions stored in OutParamArr are also indexes into
                            // loOCmd.Parameters.
                            Array.Resize(ref OutParamArr, 1);
                        }
                        else
                        {
                            Array.Resize(ref OutParamArr,OutParamArr.Length + 1) ;
                        }
                        OutParamArr[OutParamArr.Length - 1] = lnCount;
                        // Every output is bound as Char with size 5000, whatever type the
                        // procedure declares.
                        loOCmd.Parameters.Add(lcStr[0], OracleDbType.Char, 5000).Direction=ParameterDirection.Output;
                    }
                    else
                    {
                        if (lcStr[2] == "N")
                        {
                            loOCmd.Parameters.Add(lcStr[0], OracleDbType.Decimal).Value = lcStr[3];
                        }
                        else if (lcStr[2] == "D")
                        {
                            // Convert.ToDateTime parses with the current culture, so the date text
                            // must match it.
                            loOCmd.Parameters.Add(lcStr[0],OracleDbType.Date).Value = Convert.ToDateTime(lcStr[3]);
                        }
                        else
                        {
                            loOCmd.Parameters.Add(lcStr[0],OracleDbType.Char).Value= lcStr[3];
                        }
                    }
                }

                loOCmd.ExecuteNonQuery();
                // Mode 0 joins all outputs with no separator; for example, outputs "AB" and "CD"
                // give "ABCD".
                if (tnCallingprocedure == 0)
                {
                    if (OutParamArr == null)
                    {
                        return "99";
                    }
                    else
                    {
                        lcreturn = string.Empty;
                        for (int lnCount = 0; lnCount <= OutParamArr.Length - 1; lnCount++)
                        {
                            lcreturn += loOCmd.Parameters[OutParamArr[lnCount]].Value.ToString();
                        }
                        return lcreturn;

                    }
                }
                else if (tnCallingprocedure == 1)
                {
                    if (OutParamArr == null)
                    {
                        return "99";
                    }
                    if (OutParamArr == null)
                    {
                        if (loOCmd.Parameters[OutParamArr[0]].Value.ToString().Substring(0, 2) == "99" | loOCmd.Parameters[OutParamArr[0]].Value.ToString().Substring(0, 2) == "97" | loOCmd.Parameters[OutParamArr[0]].Value.ToString().Substring(0, 2) == "96" | loOCmd.Parameters[OutParamArr[0]].Value.ToString().Substring(0, 2) == "95")
                        {
                            return loOCmd.Parameters[OutParamArr[0]].Value.ToString();
                        }
                        else
                        {
                            if (loOCmd.Parameters[OutParamArr[0]].Value.ToString().Substring(0, 2) == "98")
                            {
                                if (loOCmd.Parameters[OutParamArr[0]].Value.ToString().Substring(2, 5) != "Error")
                                {
                                    return loOCmd.Parameters[OutParamArr[0]].Value.ToString();
                                }
                                else
                                {
                                    return loOCmd.Parameters[OutParamArr[0]].Value.ToString();
                                }
                            }
                        }
                        return loOCmd.Parameters[OutParamArr[0]].Value.ToString();
                    }
                    else
                    {
                        // The first two characters of each output pick its handling. Values
                        // starting 99, 98, 97, 96 or 95 are appended unchanged with no separator;
                        // any other value is trimmed and followed by '¥'. For example, "99Saved"
                        // and "X " build "99SavedX¥", which is cut below to "99SavedX". A value
                        // shorter than two characters, including a null output, makes Substring
                        // throw and ends in the catch.
                        lcreturn = string.Empty;

                        for (int lnCount = 0; lnCount <= OutParamArr.Length - 1; lnCount++)
                        {
                            if (loOCmd.Parameters[OutParamArr[lnCount]].Value.ToString().Substring(0, 2) == "99" | loOCmd.Parameters[OutParamArr[lnCount]].Value.ToString().Substring(0, 2) == "97" | loOCmd.Parameters[OutParamArr[lnCount]].Value.ToString().Substring(0, 2) == "96" | loOCmd.Parameters[OutParamArr[lnCount]].Value.ToString().Substring(0, 2) == "95")
                            {
                                lcreturn += loOCmd.Parameters[OutParamArr[lnCount]].Value.ToString();
                            }
                            else
                            {
                                if (loOCmd.Parameters[OutParamArr[lnCount]].Value.ToString().Substring(0, 2) == "98")
                                {
                                    // A value starting 98 must be at least seven characters long,
                                    // or this Substring throws.
                                    if (loOCmd.Parameters[OutParamArr[lnCount]].Value.ToString().Substring(2, 5) != "Error")
                                    {
                                        lcreturn += loOCmd.Parameters[OutParamArr[lnCount]].Value.ToString();
                                    }
                                    else
                                    {
                                        lcreturn += loOCmd.Parameters[OutParamArr[lnCount]].Value.ToString();
                                    }
                                }
                                else
                                {
                                    lcreturn = lcreturn + loOCmd.Parameters[OutParamArr[lnCount]].Value.ToString().Trim() + "¥";
                                }
                            }
                        }
                        // Drops the single trailing separator left by the last non-status output.
                        if (lcreturn.EndsWith("¥"))
                        {
                            lcreturn = lcreturn.Substring(0, lcreturn.Length - 1);
                        }
                        return lcreturn;
                    }
                }
                else if (tnCallingprocedure == 2)
                {
                    // Mode 2 returns the first parameter's value whatever its prefix, so that
                    // value must have at least two characters.
                    if (loOCmd.Parameters[0].Value.ToString().Substring(0, 2).ToUpper() == "OK")
                    {
                        return loOCmd.Parameters[0].Value.ToString();
                    }
                    else
                    {
                        return loOCmd.Parameters[0].Value.ToString();
                    }
                }
                // Only an unrecognised mode and the catch close the connection; the successful
                // modes return with it still open.
                if (loVelmera.gcConn.State == ConnectionState.Open)
                {
                    loVelmera.gcConn.Close();
                }
                return "01~Invalid Parameter Passed";
            }
            catch (Exception loException)
            {
                string lcLinenumber = string.Empty;
                if (Regex.IsMatch(loException.StackTrace, ":line"))
                {
                    if (Regex.Match(loException.StackTrace, ":line").Index > 0)
                    {
                        lcLinenumber = loException.StackTrace.Substring(loException.StackTrace.IndexOf(":line ", 0) + 6);
                    }
                }

                // gcErrormessage keeps the detailed text for the caller, while the return value
                // carries only the exception message after "01~".
                loVelmera.gcErrormessage = "01~Error Description : " + loException.Message + Environment.NewLine + "Method : " + System.Reflection.MethodBase.GetCurrentMethod().Name + "Line No : " + lcLinenumber;
                loVelmera.WriteToErrorLog("Ld_ExecProcedure", loException.StackTrace, loVelmera.gcErrormessage, "", " " + loVelmera.gcConn.State, "");
                if (loVelmera.gcConn.State == ConnectionState.Open)
                {
                    loVelmera.gcConn.Close();
                }
                return "01~" + loException.Message;

            }

        }
    }
}
