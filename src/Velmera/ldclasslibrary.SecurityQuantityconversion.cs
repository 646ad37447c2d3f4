/*
 * Provides helper methods on the shared library object for five jobs: making a working directory,
 * cutting a caller's DataTable down to the clients the logged-in operator may access, running a
 * SQL string into a DataTable, building a branch or sub-branch WHERE fragment from the login
 * state, and converting quantities to units and back. The database methods share the Oracle
 * connection in gcConn and the adapter field moDataadapter. That connection must already be open,
 * and Ld_Datatable closes it after each call, so it has to be reopened before the next query.
 * Status goes into gcErrormessage, prefixed "99~" on success and "01~" on failure, and every catch
 * block here closes an open connection and passes the failure to WriteToErrorLog. The two
 * conversion methods mirror each other case by case and touch the connection only when they fail.
 */
using System;
using Microsoft.VisualBasic;
using System.Data;
using System.IO;
using System.Text.RegularExpressions;
using System.Reflection;
using System.Diagnostics;


namespace Velmera
{
    public partial class ldclasslibrary
    {

        /// <summary>
        /// Returns true when the directory already exists or was just created, and false when
        /// creation threw. tcFilepath must not be null: Trim runs before the try block, so a null
        /// argument throws straight to the caller instead of being logged.
        /// </summary>
        public bool Createdirectory(string tcFilepath)
        {
            string lcDirectory = string.Empty;

            // A blank or whitespace-only path falls back to the system temp folder, which normally
            // exists, so the method then returns true without creating anything.
            if (tcFilepath.Trim() == "")
            {
                lcDirectory = System.IO.Path.GetTempPath();
            }
            else
            {
                lcDirectory = tcFilepath.Trim();
            }

            // Creation is attempted only when the directory is missing. An existing directory
            // returns true at once and leaves gcConn and gcErrormessage as they were.
            if (!System.IO.Directory.Exists(lcDirectory))
            {
                try
                {
                    System.IO.Directory.CreateDirectory(lcDirectory);
                }
                catch (Exception Error)
                {
                    string lcSourcefilename = string.Empty;

                    if (System.Text.RegularExpressions.Regex.IsMatch(Error.StackTrace, ":line"))
                    {
                        if (System.Text.RegularExpressions.Regex.Match(Error.StackTrace, ":line").Index > 0)
                        {
                            lcSourcefilename = Error.StackTrace.Substring(System.Text.RegularExpressions.Regex.Match(Error.StackTrace, ":line").Index + 6);
                        }
                    }

                    // On failure gcErrormessage gets the "01~" prefix used by the other methods of
                    // this class, so callers can test the first two characters.
                    this.gcErrormessage = "01~Directory " + lcDirectory + " does not exist";

                    // The shared connection is closed before logging, so a caller that goes on to
                    // query after a false result has to reopen it.
                    if (this.gcConn.State == System.Data.ConnectionState.Open)
                    {
                        this.gcConn.Close();
                    }

                    // The log call passes the method name, the stack trace, the message, the firm
                    // number and the user id joined to the login IP address. The last argument is
                    // empty because no query was run.
                    WriteToErrorLog("Createdirectory", Error.StackTrace, this.gcErrormessage, this.gcFirmnumber, this.gcUserid + this.gcLoginipaddress, string.Empty);

                    return false;
                }
            }

            return true;
        }

        /// <summary>
        /// Loads the client codes the current operator may access in the current firm, keeps those
        /// that pass the permission test chosen by tnSeclevel, and then checks every row of
        /// tcCurdbfalias against them. Each row whose tcfieldname value is not among those codes is
        /// deleted when tnOperationtype is 1 and is otherwise a candidate for tilde masking. The
        /// caller's table is changed in place, and the access table is returned with its row count
        /// in gcErrormessage. It returns null on failure.
        /// </summary>
        public DataTable ClientSecurity(System.Data.DataTable tcCurdbfalias, int tnDatasessionid, int tnOperationtype, string tcCallingprogram, int tnAngleselection, string tcfieldname, bool tlJustdownload, int tnSeclevel, string tcAdditionalfilter)
        {
            string lcQrystring = string.Empty;

            string lcSecurityfield, lcUseraccessfield, lcDeleting;
            DataTable loSecurityresult;
            DataRow[] laSecurityrows;
            int i, j;
            //if this user have no security then records of Calling datatable 
            //must  be deleted.
            string lcReplacestring;
            int lnError;

            try
            {
                // The connection must be opened beforehand. This early return leaves gcConn
                // untouched and writes nothing to the error log.
                if (this.gcConn.State != System.Data.ConnectionState.Open)
                {
                    this.gcErrormessage = "01~Active Connection not Established. Establish using Initconnection method Active Connection Problem";
                    return null;
                }

                // A 32-bit process running on a 64-bit OS is refused. The connection is closed
                // here, so a later retry has to reopen it.
                if (System.Environment.Is64BitOperatingSystem == true && System.Environment.Is64BitProcess == false)
                {
                    this.gcErrormessage = "01~64 Bit Dll is required to run on 64 bit Operating System.";

                    if (this.gcConn.State == System.Data.ConnectionState.Open)
                    {
                        this.gcConn.Close();
                    }
                    return null;
                }

                lcSecurityfield = "";
                lcUseraccessfield = "";
                lcDeleting = "";

                string lcQry;

                loSecurityresult = new System.Data.DataTable();

                // Levels 1 to 4 each demand one flag ('Y' for add, edit, delete or view). Levels 5
                // to 8 accept any of two or three flags. Any other value, including 0, matches no
                // case, so both strings stay empty: the query then has no permission test and
                // returns only cClientcode.
                switch (tnSeclevel)
                {
                    case 1:
                        {
                            lcSecurityfield = " and tblClientaccess.cAdddetails='Y' ";
                            lcUseraccessfield = ",tblClientaccess.cAdddetails as cAdddetails,tblClientaccess.cEditdetails as cEditdetails, tblClientaccess.cDeletedetails as cDeletedetails,tblClientaccess.cViewdetails as cViewdetails ";
                            break;
                        }
                    case 2:
                        {
                            lcSecurityfield = " and tblClientaccess.cEditdetails='Y' ";
                            lcUseraccessfield = ",tblClientaccess.cAdddetails as cAdddetails,tblClientaccess.cEditdetails as cEditdetails, tblClientaccess.cDeletedetails as cDeletedetails,tblClientaccess.cViewdetails as cViewdetails ";

                            break;
                        }
                    case 3:
                        {
                            lcSecurityfield = " and tblClientaccess.cDeletedetails='Y' ";
                            lcUseraccessfield = ",tblClientaccess.cAdddetails as cAdddetails,tblClientaccess.cEditdetails as cEditdetails,  tblClientaccess.cDeletedetails as cDeletedetails,tblClientaccess.cViewdetails as cViewdetails ";
                            break;
                        }
                    case 4:
                        {
                            lcSecurityfield = " and tblClientaccess.cViewdetails='Y' ";
                            lcUseraccessfield = ",tblClientaccess.cAdddetails as cAdddetails,tblClientaccess.cEditdetails as cEditdetails, tblClientaccess.cDeletedetails as cDeletedetails,tblClientaccess.cViewdetails as cViewdetails ";
                            break;
                        }
                    case 5:
                        {
                            lcSecurityfield = " and (tblClientaccess.cAdddetails='Y' or tblClientaccess.cEditdetails='Y') ";
                            lcUseraccessfield = ",tblClientaccess.cAdddetails as cAdddetails,tblClientaccess.cEditdetails as cEditdetails, tblClientaccess.cDeletedetails as cDeletedetails,tblClientaccess.cViewdetails as cViewdetails ";
                            break;
                        }
                    case 6:
                        {
                            lcSecurityfield = " and (tblClientaccess.cEditdetails='Y' or tblClientaccess.cViewdetails='Y') ";
                            lcUseraccessfield = ",tblClientaccess.cAdddetails as cAdddetails,tblClientaccess.cEditdetails as cEditdetails, tblClientaccess.cDeletedetails as cDeletedetails,tblClientaccess.cViewdetails as cViewdetails ";
                            break;
                        }
                    case 7:
                        {
                            lcSecurityfield = " and (tblClientaccess.cDeletedetails='Y' or tblClientaccess.cViewdetails='Y') ";
                            lcUseraccessfield = ",tblClientaccess.cAdddetails as cAdddetails,tblClientaccess.cEditdetails as cEditdetails,  tblClientaccess.cDeletedetails as cDeletedetails,tblClientaccess.cViewdetails as cViewdetails ";
                            break;
                        }
                    case 8:
                        {
                            lcSecurityfield = " and (tblClientaccess.cAddDetails='Y' or tblClientaccess.cDeletedetails='Y' or tblClientaccess.cEditdetails='Y') ";
                            // Unlike the other cases, the four flag columns here are selected
                            // without "as" aliases.
                            lcUseraccessfield = ",tblClientaccess.cAdddetails,tblClientaccess.cEditdetails,tblClientaccess.cDeletedetails,tblClientaccess.cViewdetails ";
                            break;
                        }

                }
                //Selecting User security access and clients codes 
                //to bring down those records whose client's have given access.
                lcQrystring = "Select tblClientaccess.cClientcode as cClientcode " + lcUseraccessfield + " ";
                // Quotes in the firm number are doubled so the value stays inside its SQL literal.
                // A null firm number becomes an empty string.
                lcQrystring = lcQrystring + "from tblClientaccess tblClientaccess Where tblClientaccess.cFirmnumber='" + (this.gcFirmnumber ?? string.Empty).Replace("'", "''") + "'";
                lcQry = lcQrystring;
                // lcSecurityfield already starts with " and", and tcAdditionalfilter is appended
                // exactly as passed. It is neither escaped nor given a space, so the caller must
                // supply a complete fragment such as " and tblClientaccess.x='1'", or an empty
                // string.
                lcQrystring = lcQry + "and tblClientaccess.cOperator='" + (this.gcUserid ?? string.Empty).Replace("'", "''") + "'" + lcSecurityfield + tcAdditionalfilter + " ";

                lcQrystring = lcQrystring + "Order by tblClientaccess.cClientcode ";


                // The adapter is kept in the shared moDataadapter field, replacing whatever
                // adapter an earlier call left there.
                this.moDataadapter = new Oracle.ManagedDataAccess.Client.OracleDataAdapter(lcQrystring, this.gcConn);
                moDataadapter.Fill(loSecurityresult);
                // The key is what lets the table enforce unique client codes. DataTable column
                // lookup ignores case when the name is unique, so "cClientCode" finds the
                // cClientcode alias. If one operator had the same client code twice, setting the
                // key would throw, and the method would return null through the catch.
                loSecurityresult.PrimaryKey = new DataColumn[] { loSecurityresult.Columns["cClientCode"] };

                if (loSecurityresult.Rows.Count < 0)
                {
                    //Blank is intentional here "If Recordcount()=0"
                }

                //last check for safeguard
                if (!tcCurdbfalias.Columns.Contains(tcfieldname))
                {
                    //Blank is intentional here "If Used(tcCurdbfalias)"
                }

                // lcDeleting holds the column name used to read each caller row's client code.
                lcDeleting = tcfieldname;
                laSecurityrows = null;
                // The loop runs from the last row to the first. Delete on a row that was added but
                // never accepted removes it from the collection at once, and walking backwards
                // keeps the remaining indexes valid.
                for (i = tcCurdbfalias.Rows.Count - 1; i >= 0; i--)
                {
                    // The row's value is turned into text, and DBNull becomes an empty string,
                    // then used as an equality filter on cClientcode. For example, with access
                    // rows A1 and C3, a caller row holding B2 gets no match and is treated as not
                    // permitted.
                    laSecurityrows = loSecurityresult.Select("cClientcode='" + Convert.ToString(tcCurdbfalias.Rows[i][lcDeleting]) + "'");
                    if (laSecurityrows.Length == 0)
                    {
                        // Operation type 1 marks the unmatched row as Deleted, or removes it if it
                        // was newly added. Any other value keeps the row and only writes tildes
                        // when the condition below holds.
                        if (tnOperationtype == 1)
                        {
                            tcCurdbfalias.Rows[i].Delete();
                        }
                        else
                        {
                            for (j = 0; j <= tcCurdbfalias.Columns.Count - 1; j++)
                            {
                                // The test reads the first column of the row, not column j, so
                                // masking happens only for rows whose first column is empty.
                                if (Convert.ToString(tcCurdbfalias.Rows[i][0]) == string.Empty)
                                {
                                    lcReplacestring = null;
                                    // The tilde run is as long as column 0's MaxLength. When
                                    // MaxLength is -1 (no limit), Math.Max gives 1, so a single
                                    // "~" is written. With MaxLength 10, ten tildes are written.
                                    lcReplacestring = new string('~', Math.Max(tcCurdbfalias.Columns[0].MaxLength, 1));
                                    tcCurdbfalias.Rows[i][j] = lcReplacestring;
                                }
                            }
                        }
                    }
                }

                // The success count is the number of access rows fetched, not the number of caller
                // rows kept, for example "99~12". The connection is left open on this path.
                this.gcErrormessage = "99~" + Convert.ToString(loSecurityresult.Rows.Count);
                return loSecurityresult;

            }
            catch (Exception error)
            {
                //Showing error message
                lnError = 0;

                // The line number is read from the ":line N" text of the stack trace. It stays 0
                // when the trace has no line information, for example when no debug symbols are
                // deployed.
                if (System.Text.RegularExpressions.Regex.IsMatch(error.StackTrace, ":line"))
                {
                    if (System.Text.RegularExpressions.Regex.Match(error.StackTrace, ":line").Index > 0)
                    {
                        lnError = Convert.ToInt32(Regex.Match(error.StackTrace, @":line (\d+)").Groups[1].Value);
                    }
                }

                // The message joins the exception text, the current method name and the line
                // number. There is no separator between the name and "Line :".
                this.gcErrormessage = "01~Error Description : " + error.Message + System.Environment.NewLine + "Method : " + System.Reflection.MethodBase.GetCurrentMethod().Name + "Line : " + lnError;

                if (this.gcConn.State == System.Data.ConnectionState.Open)
                {
                    this.gcConn.Close();
                }

                // The query text is logged alongside the error, so it can be used to reproduce the
                // failed access query.
                WriteToErrorLog("Clientsecurity", error.StackTrace, this.gcErrormessage, this.gcFirmnumber, this.gcUserid + this.gcLoginipaddress, lcQrystring);
                return null;
            }
        }

        /// <summary>
        /// Runs any SQL string through the shared connection and returns the rows as a new table.
        /// It returns null when the connection is not open or the query fails, with the reason in
        /// gcErrormessage.
        /// </summary>
        public System.Data.DataTable Ld_Datatable(string tcSqlstring)
        {
            System.Data.DataTable lcSqlresult;
            int lnError;

            try
            {
                // This method does not open the connection itself. A caller must reopen it after
                // any earlier call to this method, since both paths below close it.
                if (this.gcConn.State != System.Data.ConnectionState.Open)
                {
                    this.gcErrormessage = "01~Active Connection not Established. Establish using Initconnection method Active Connection Problem";
                    return null;
                }
                lcSqlresult = new System.Data.DataTable();
                this.moDataadapter = new Oracle.ManagedDataAccess.Client.OracleDataAdapter(tcSqlstring, this.gcConn);
                moDataadapter.Fill(lcSqlresult);//Database fetching through adapter method.
                // The status carries the row count, for example "99~0" for a query that matched
                // nothing. That result is still a success with an empty table, not null.
                this.gcErrormessage = "99~" + lcSqlresult.Rows.Count.ToString();

                // The connection is closed even on success, unlike ClientSecurity, so the next
                // database call in this class needs a fresh open.
                if (this.gcConn.State == System.Data.ConnectionState.Open)
                {
                    this.gcConn.Close();
                }
                // DefaultView.ToTable builds a separate DataTable from the view. No sort or filter
                // is set on the view, so it holds the same rows in the same order.
                return lcSqlresult.DefaultView.ToTable();
            }
            catch (Exception error)
            {
                lnError = 0;

                if (System.Text.RegularExpressions.Regex.IsMatch(error.StackTrace, ":line"))
                {
                    if (System.Text.RegularExpressions.Regex.Match(error.StackTrace, ":line").Index > 0)
                    {
                        lnError = Convert.ToInt32(Regex.Match(error.StackTrace, @":line (\d+)").Groups[1].Value);
                    }
                }

                this.gcErrormessage = "01~Error Description : " + error.Message + System.Environment.NewLine + "Method : " + System.Reflection.MethodBase.GetCurrentMethod().Name + "Line : " + lnError;
                // Unlike the other methods, the log receives empty firm and user values, but it
                // does receive the SQL text that failed.
                WriteToErrorLog("Ld_Datatable", error.StackTrace, this.gcErrormessage, string.Empty, string.Empty, tcSqlstring);

                if (this.gcConn.State == System.Data.ConnectionState.Open)
                {
                    this.gcConn.Close();
                }

                return null;
            }
        }

        /// <summary>
        /// Builds a " Where ..." or " and ..." SQL fragment limiting rows to the login's branch or
        /// sub-branches, plus an optional OR list on family, dealer or similar codes.
        /// llAndcondition chooses the leading keyword. tcTablename and tcFieldname are inserted
        /// exactly as given. The method returns an empty string when the branch id test fails. It
        /// has no catch block, so its exceptions reach the caller.
        /// </summary>
        public string Loginoperatorfilter(string tcTablename, string tcFieldname, int tnSoftwaretype, bool llAndcondition)
        {
            string lcQrystring = string.Empty;
            string lcFilterqry1 = string.Empty;


            // gcBranchid must be non-null and non-empty, because Substring(0, 1) throws otherwise.
            // Only ids starting with "T", other than "TCPIP", get any filter.
            if (this.gcBranchid.Substring(0, 1) == "T" && this.gcBranchid != "TCPIP")
            {
                int i;

                // gnSubho equal to 1 selects the sub-branch list. Any other value falls through to
                // a single equality on gcBranchcode.
                if (gnSubho == 1)
                {
                    i = 1;

                    if (llAndcondition)
                    {
                        lcQrystring = " and (";
                    }
                    else
                    {
                        lcQrystring = " Where (";
                    }

                    // At most 75 sub-branches, or an individual login, are written as literal
                    // comparisons. Larger lists switch to a subquery so the statement stays short.
                    if (this.gaSubbranchho.Length <= 75 || this.gnIndividuallogin == 1)
                    {
                        // Entries are joined with " or " until the next entry is blank, which
                        // closes the bracket and stops. For example, {"B1","B2",""} on table t,
                        // field f, gives " Where ( trim(t.f) ='B1'  or  trim(t.f) ='B2' )".
                        // Entries after the first blank are ignored.
                        for (i = 0; i <= this.gaSubbranchho.Length - 1; i++)
                        {
                            lcQrystring = lcQrystring + " trim(" + tcTablename + "." + tcFieldname + ") ='" + this.gaSubbranchho[i].Trim().Replace("'", "''") + "' ";
                            if (i + 1 <= this.gaSubbranchho.Length - 1)
                            {
                                if (this.gaSubbranchho[i + 1].Trim() != string.Empty)
                                {
                                    lcQrystring = lcQrystring + " or ";
                                }
                                else
                                {
                                    lcQrystring = lcQrystring + ")";
                                    break;
                                }
                            }
                            else
                            {
                                lcQrystring = lcQrystring + ")";
                            }
                        } //for           
                    }
                    else
                    {
                        // The subquery picks the operator's own sub-branches in the current firm
                        // that allow login. Its closing "))" ends both the IN list and the bracket
                        // opened above.
                        lcQrystring = lcQrystring + " trim(" + tcTablename + "." + tcFieldname + ")  in (";
                        lcQrystring = lcQrystring + "Select trim(tblSubbranch.cBranchcode) " +
                                                    "From tblSubbranch tblSubbranch ";
                        lcQrystring = lcQrystring + "    Where tblSubbranch.cFirmnumber='" + (this.gcFirmnumber ?? string.Empty).Replace("'", "''") + "' and tblSubbranch.cOperator='" + (this.gcUserid ?? string.Empty).Replace("'", "''") + "' ";
                        lcQrystring = lcQrystring + "      and tblSubbranch.cAllowLdLogin='Y')) ";
                    }

                    // The second filter is added only when at least one of the eight filter flags
                    // is 1 and tnSoftwaretype is not 0. It starts with " and (", so it relies on
                    // the bracketed fragment built just above.
                    if ((this.gnFamilyfilter == 1 || this.gnSubFamilyfilter == 1 || this.gnDealerfilter == 1 || this.gnTeamleaderfilter == 1 || this.gnIntroducerfilter == 1 || this.gnRelationshipfilter == 1 || this.gnCurDealerfilter == 1 || this.gnCrossdealerfilter == 1) && tnSoftwaretype != 0)
                    {
                        i = 0;
                        lcFilterqry1 = lcFilterqry1 + " and (";
                        for (i = 0; i <= this.gaSubbranchcode.Length - 1; i++)
                        {
                            // A null code becomes empty and quotes are doubled before the code is
                            // placed in a literal.
                            string lcSubbranchcode = (this.gaSubbranchcode[i] ?? string.Empty).Replace("'", "''");

                            // Software type 1 compares against the Ldfibs columns. Any other
                            // non-zero type compares against tblRkclientcommon.
                            if (tnSoftwaretype == 1)
                            {
                                // Only one flag takes effect, checked in this order: family,
                                // sub-family, dealer, current dealer, team leader, introducer,
                                // cross-dealer. When none of these is set, the final else uses the
                                // relationship code, since only gnRelationshipfilter or
                                // gnCurDealerfilter can have let execution reach here.
                                if (this.gnFamilyfilter == 1)
                                    lcFilterqry1 = lcFilterqry1 + " Ldfibs.Family='" + lcSubbranchcode + "' ";
                                else if (this.gnSubFamilyfilter == 1)
                                    lcFilterqry1 = lcFilterqry1 + " Ldfibs.Subfamily='" + lcSubbranchcode + "' ";
                                else if (this.gnDealerfilter == 1)
                                    lcFilterqry1 = lcFilterqry1 + " Ldfibs.Dealercode='" + lcSubbranchcode + "' ";
                                else if (this.gnCurDealerfilter == 1)
                                    lcFilterqry1 = lcFilterqry1 + " Ldfibs.cCurdealercode='" + lcSubbranchcode + "' ";
                                else if (this.gnTeamleaderfilter == 1)
                                    lcFilterqry1 = lcFilterqry1 + " Ldfibs.cTeamleader='" + lcSubbranchcode + "' ";
                                else if (this.gnIntroducerfilter == 1)
                                    lcFilterqry1 = lcFilterqry1 + " Ldfibs.cIntroducercode='" + lcSubbranchcode + "' ";
                                else if (this.gnCrossdealerfilter == 1)
                                    lcFilterqry1 = lcFilterqry1 + " Ldfibs.Dealercode='" + lcSubbranchcode + "' or Ldfibs.cCurDealercode='" + lcSubbranchcode + "' ";
                                else
                                    lcFilterqry1 = lcFilterqry1 + " Ldfibs.cRelationshipcode='" + lcSubbranchcode + "' ";

                                // The closing logic matches the sub-branch loop: a blank next code
                                // closes the bracket and ends the list, and the last code closes
                                // it normally.
                                if (i + 1 <= this.gaSubbranchcode.Length - 1)
                                {
                                    if (this.gaSubbranchcode[i + 1].Trim() != string.Empty)
                                    {
                                        lcFilterqry1 = lcFilterqry1 + " or ";
                                    }
                                    else
                                    {
                                        lcFilterqry1 = lcFilterqry1 + ")";
                                        break;
                                    }
                                }
                                else
                                {
                                    lcFilterqry1 = lcFilterqry1 + ")";
                                }
                            }
                            else
                            {
                                if (this.gnFamilyfilter == 1)
                                    lcFilterqry1 = lcFilterqry1 + " tblRkclientcommon.cFamilycode='" + lcSubbranchcode + "' ";
                                else if (this.gnSubFamilyfilter == 1)
                                    lcFilterqry1 = lcFilterqry1 + " tblRkclientcommon.cSubfamily='" + lcSubbranchcode + "' ";
                                else if (this.gnDealerfilter == 1)
                                    lcFilterqry1 = lcFilterqry1 + " tblRkclientcommon.cDealercode='" + lcSubbranchcode + "' ";
                                else if (this.gnCurDealerfilter == 1)
                                    lcFilterqry1 = lcFilterqry1 + " tblRkclientcommon.cCurdealercode='" + lcSubbranchcode + "' ";
                                else if (this.gnTeamleaderfilter == 1)
                                    lcFilterqry1 = lcFilterqry1 + " tblRkclientcommon.cTeamleader='" + lcSubbranchcode + "' ";
                                else if (this.gnIntroducerfilter == 1)
                                    lcFilterqry1 = lcFilterqry1 + " tblRkclientcommon.cIntroducercode='" + lcSubbranchcode + "' ";
                                else if (this.gnCrossdealerfilter == 1)
                                    lcFilterqry1 = lcFilterqry1 + " tblRkclientcommon.cDealercode='" + lcSubbranchcode + "' or tblRkclientcommon.cCurDealercode='" + lcSubbranchcode + "' ";
                                else
                                    lcFilterqry1 = lcFilterqry1 + " tblRkclientcommon.cRelationshipcode='" + lcSubbranchcode + "' ";

                                if (i + 1 <= this.gaSubbranchcode.Length - 1)
                                {
                                    if (this.gaSubbranchcode[i + 1].Trim() != string.Empty)
                                    {
                                        lcFilterqry1 = lcFilterqry1 + " or ";
                                    }
                                    else
                                    {
                                        lcFilterqry1 = lcFilterqry1 + ")";
                                        break;
                                    }
                                }
                                else
                                {
                                    lcFilterqry1 = lcFilterqry1 + ")";
                                }
                            }
                        } //for
                    }//Filters Family, Subfamily

                }
                else
                {
                    // Without sub-branches, the fragment is one comparison against gcBranchcode.
                    // Quotes are doubled, and a null code becomes an empty literal.
                    if (llAndcondition)
                    {
                        lcQrystring = " and " + tcTablename + "." + tcFieldname + "='" + (this.gcBranchcode ?? string.Empty).Replace("'", "''") + "' ";
                    }
                    else
                    {
                        lcQrystring = " Where " + tcTablename + "." + tcFieldname + "='" + (this.gcBranchcode ?? string.Empty).Replace("'", "''") + "' ";
                    }
                }
            }//if (this.gcBranchid.Substring(0, 1) == "T") 
            // lcFilterqry1 is non-empty only on the sub-branch path, so other logins get just the
            // branch comparison or an empty string.
            return lcQrystring + lcFilterqry1;
        }

        /// <summary>
        /// Converts a traded quantity into measured units, choosing a fixed factor from the
        /// trading-unit and measurement-unit pair and usually combining it with tnBaseunit. Both
        /// unit strings are trimmed and matched exactly and case-sensitively. A known trading unit
        /// with an unlisted measurement unit returns 0. UnittoQtyconversion applies the reverse of
        /// each case.
        /// </summary>
        public double Qtytounitconversion(double tnQuantity, string tcUnitofTrading, string tcUnitofmeasurement, double tnBaseunit, string tcOperationtype)
        {
            double qtyAfterConversion;
            int lnError;

            try
            {
                qtyAfterConversion = 0;
                // A null unit string makes Trim throw, which lands in the catch: the method
                // returns 0, closes gcConn and logs the error.
                switch (tcUnitofTrading.Trim())
                {
                    case "MT":
                        {
                            switch (tcUnitofmeasurement.Trim())
                            {
                                case "Kgs.":
                                    {
                                        // For example, 5 traded with base unit 200 gives 5 * 200 /
                                        // 1000 = 1.
                                        qtyAfterConversion = tnQuantity * tnBaseunit / 1000;
                                        break;
                                    }
                                case "Qntl":
                                    {
                                        qtyAfterConversion = tnQuantity * tnBaseunit / 10;
                                        break;
                                    }
                            } //switch
                            break;
                        }
                    case "Bales":
                        {
                            switch (tcUnitofmeasurement.Trim())
                            {
                                case "Qntl":
                                    {
                                        // All arithmetic is in double, so a tnBaseunit of 0 in the
                                        // division cases produces Infinity or NaN rather than an
                                        // exception. No error is recorded in that case.
                                        qtyAfterConversion = tnQuantity * tnBaseunit / 1.7;
                                        break;
                                    }
                                case "Bags":
                                    {
                                        qtyAfterConversion = tnQuantity * tnBaseunit / 500;
                                        break;
                                    }
                                case "Maund":
                                    {
                                        // Maund and Candy ignore tnBaseunit and round to a whole
                                        // number, using Math.Round's default round-half-to-even.
                                        // For example, 170 gives round(170 * 37.3242 / 170) = 37.
                                        qtyAfterConversion = Math.Round((tnQuantity * 37.3242) / 170, 0);
                                        break;
                                    }
                                case "Candy":
                                    {
                                        qtyAfterConversion = Math.Round((tnQuantity * 355.62) / 170, 0);
                                        break;
                                    }
                                case "Bales":
                                    {
                                        // Bales traded and measured in bales is a plain division
                                        // by the base unit. For example, 20 with base 4 gives 5.
                                        qtyAfterConversion = tnQuantity / tnBaseunit;
                                        break;
                                    }
                            }
                            break;
                        }
                    case "Kgs.":
                        {
                            switch (tcUnitofmeasurement.Trim())
                            {
                                case "Gms.":
                                    {
                                        qtyAfterConversion = tnQuantity * tnBaseunit / 1000;
                                        break;
                                    }
                                case "Kgs.":
                                    {
                                        qtyAfterConversion = tnQuantity / tnBaseunit;
                                        break;
                                    }
                            }
                            break;
                        }
                    case "Gallons":
                        {
                            switch (tcUnitofmeasurement.Trim())
                            {
                                case "Gallons":
                                    {
                                        qtyAfterConversion = tnQuantity * tnBaseunit / 4200;
                                        break;
                                    }
                            }
                            break;
                        }
                    // The trading unit is matched as "Curr-ency" with a hyphen, while the
                    // measurement unit is matched as "Currency". A trading unit written without
                    // the hyphen falls to the default case instead.
                    case "Curr-ency":
                        {
                            switch (tcUnitofmeasurement.Trim())
                            {
                                case "Currency":
                                    {
                                        qtyAfterConversion = tnQuantity / tnBaseunit;
                                        break;
                                    }
                            }
                            break;
                        }
                    case "Cents":
                        {
                            switch (tcUnitofmeasurement.Trim())
                            {
                                case "Cents":
                                    {
                                        qtyAfterConversion = tnQuantity / tnBaseunit;
                                        break;
                                    }
                            }
                            break;
                        }
                    default:
                        {
                            // Any other trading unit multiplies by the base unit only when it
                            // exceeds 1. For example, base 25 turns 3 into 75, while bases of 1,
                            // 0.5, 0 or negative values leave the quantity unchanged.
                            qtyAfterConversion = tnQuantity * ((tnBaseunit > 1) ? tnBaseunit : 1);
                            break;
                        }
                }
                // The success status carries no count. Callers tell a genuine 0 from a failure by
                // checking gcErrormessage for "99~" or "01~".
                this.gcErrormessage = "99~";
                return qtyAfterConversion;
            }
            catch (Exception error)
            {
                lnError = 0;

                if (System.Text.RegularExpressions.Regex.IsMatch(error.StackTrace, ":line"))
                {
                    if (System.Text.RegularExpressions.Regex.Match(error.StackTrace, ":line").Index > 0)
                    {
                        lnError = Convert.ToInt32(Regex.Match(error.StackTrace, @":line (\d+)").Groups[1].Value);
                    }
                }

                this.gcErrormessage = "01~Error Description : " + error.Message + System.Environment.NewLine + "Method : " + System.Reflection.MethodBase.GetCurrentMethod().Name + "Line : " + lnError;

                if (this.gcConn.State == System.Data.ConnectionState.Open)
                {
                    this.gcConn.Close();
                }

                WriteToErrorLog(System.Reflection.MethodBase.GetCurrentMethod().Name, error.StackTrace, this.gcErrormessage, this.gcFirmnumber, this.gcUserid + this.gcLoginipaddress, string.Empty);

                // A failure returns 0, the same value as an unmatched unit pair, so only
                // gcErrormessage shows that an exception occurred.
                return 0;

            }

        }
        /// <summary>
        /// Turns measured units back into a traded quantity. Each case swaps the multiply and
        /// divide of the matching case in Qtytounitconversion, so most pairs round-trip exactly. A
        /// known trading unit with an unlisted measurement unit returns 0, and failures return 0
        /// with "01~" in gcErrormessage.
        /// </summary>
        public double UnittoQtyconversion(double tnQuantity, string tcUnitofTrading, string tcUnitofmeasurement, double tnBaseunit, string tcOperationtype)
        {
            double qtyAfterConversion;
            int lnError;

            try
            {
                qtyAfterConversion = 0;
                switch (tcUnitofTrading.Trim())
                {
                    case "MT":
                        {
                            switch (tcUnitofmeasurement.Trim())
                            {
                                case "Kgs.":
                                    {
                                        // This reverses the MT/Kgs. case: 1 unit with base 200
                                        // gives 1 * 1000 / 200 = 5, the quantity that produced 1
                                        // in the forward conversion.
                                        qtyAfterConversion = tnQuantity * 1000 / tnBaseunit;
                                        break;
                                    }
                                case "Qntl":
                                    {
                                        qtyAfterConversion = tnQuantity * 10 / tnBaseunit;
                                        break;
                                    }
                            } //switch
                            break;
                        }
                    case "Bales":
                        {
                            switch (tcUnitofmeasurement.Trim())
                            {
                                case "Qntl":
                                    {
                                        qtyAfterConversion = tnQuantity * 1.7 / tnBaseunit;
                                        break;
                                    }
                                case "Bags":
                                    {
                                        qtyAfterConversion = tnQuantity * 500 / tnBaseunit;
                                        break;
                                    }
                                case "Maund":
                                    {
                                        // Because both directions round, Maund and Candy do not
                                        // round-trip exactly. For example, 170 becomes 37 going
                                        // forward, and 37 becomes round(37 * 170 / 37.3242) =
                                        // round(168.52) = 169 coming back.
                                        qtyAfterConversion = Math.Round((tnQuantity * 170) / 37.3242, 0);//10Aug2017
                                        break;
                                    }
                                case "Candy":
                                    {
                                        qtyAfterConversion = Math.Round((tnQuantity * 170) / 355.62, 0);//10Aug2017
                                        break;
                                    }
                                case "Bales":
                                    {
                                        // Bales measured in bales multiplies by the base unit. For
                                        // example, 5 with base 4 gives 20, undoing the forward
                                        // division.
                                        qtyAfterConversion = tnQuantity * tnBaseunit;
                                        break;
                                    }
                            }
                            break;
                        }
                    case "Kgs.":
                        {
                            switch (tcUnitofmeasurement.Trim())
                            {
                                case "Gms.":
                                    {
                                        qtyAfterConversion = tnQuantity * 1000 / tnBaseunit;
                                        break;
                                    }
                                case "Kgs.":
                                    {
                                        qtyAfterConversion = tnQuantity * tnBaseunit;
                                        break;
                                    }
                            }
                            break;
                        }
                    case "Gallons":
                        {
                            switch (tcUnitofmeasurement.Trim())
                            {
                                case "Gallons":
                                    {
                                        qtyAfterConversion = tnQuantity * 4200 / tnBaseunit;
                                        break;
                                    }
                            }
                            break;
                        }
                    case "Curr-ency":
                        {
                            switch (tcUnitofmeasurement.Trim())
                            {
                                case "Currency":
                                    {
                                        qtyAfterConversion = tnQuantity * tnBaseunit;
                                        break;
                                    }
                            }
                            break;
                        }
                    case "Cents":
                        {
                            switch (tcUnitofmeasurement.Trim())
                            {
                                case "Cents":
                                    {
                                        qtyAfterConversion = tnQuantity * tnBaseunit;
                                        break;
                                    }
                            }
                            break;
                        }
                    default:
                        {
                            // Any other trading unit divides by the base unit only when it exceeds
                            // 1. For example, base 25 turns 75 back into 3, while smaller bases
                            // return the quantity unchanged and avoid division by zero.
                            qtyAfterConversion = tnQuantity / ((tnBaseunit > 1) ? tnBaseunit : 1);
                            break;
                        }
                } //switch
                // As in the forward conversion, success is signalled only by the "99~" prefix,
                // with no count attached.
                this.gcErrormessage = "99~";
                return qtyAfterConversion;
            }
            catch (Exception error)
            {
                lnError = 0;

                if (System.Text.RegularExpressions.Regex.IsMatch(error.StackTrace, ":line"))
                {
                    if (System.Text.RegularExpressions.Regex.Match(error.StackTrace, ":line").Index > 0)
                    {
                        lnError = Convert.ToInt32(Regex.Match(error.StackTrace, @":line (\d+)").Groups[1].Value);
                    }
                }

                this.gcErrormessage = "01~Error Description : " + error.Message + System.Environment.NewLine + "Method : " + System.Reflection.MethodBase.GetCurrentMethod().Name + "Line : " + lnError;

                if (this.gcConn.State == System.Data.ConnectionState.Open)
                {
                    this.gcConn.Close();
                }

                WriteToErrorLog(System.Reflection.MethodBase.GetCurrentMethod().Name, error.StackTrace, this.gcErrormessage, this.gcFirmnumber, this.gcUserid + this.gcLoginipaddress, string.Empty);

                // Returning 0 here cannot be told apart from an unmatched unit pair, so callers
                // must read gcErrormessage to detect the error.
                return 0;
            }
        }

    }
}
