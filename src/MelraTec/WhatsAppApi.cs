/*
 * Looks up client data in an Oracle back office and returns it as chat-ready text or as
 * DataTables. It covers client codes found by phone number, account status, ledger balance, open
 * positions, market rates, holdings, client and firm details, and stored contract notes. Methods
 * that take a Velmera.ldclasslibrary object run on its shared gcConn and store each adapter in its
 * moDataadapter. On failure they set gcErrormessage, call WriteToErrorLog and close that shared
 * connection. Most of the other methods open unpooled connections from passed credentials or app
 * settings and return an empty DataTable on any exception. Contract notes flow from
 * getContractDetails through FillDigitalContract into DigtalContract, which pulls zipped files
 * from a second database and extracts them to disk.
 */
using System;
using System.Configuration;
using System.Collections.Generic;
using System.Data;
using LDRakshakDll.Apex.LDRakshak.Dll;
using System.Linq;
using Oracle.ManagedDataAccess.Client;
using System.IO;

namespace MelraTec
{
    /// <summary>
    /// Declares no fields, so calls share no state through this class. Anything carried between
    /// calls travels through the loVelmera object the caller passes in.
    /// </summary>
    public class WhatsAppApi
    {
        /// <summary>
        /// Finds accounts in firm tcFirmFilter whose stored phone text contains the last ten digits
        /// of tcMobileNo. It returns "99~" plus the lowest matching oowncode, "98~" with a message
        /// when nothing matches, or "01~" on error. It also writes the matches into lcClientlist.
        /// That list is appended to rather than reset (except for one firm code), so the caller
        /// should pass it in empty.
        /// </summary>
        public string getClientCode(string tcMobileNo, string tcFirmFilter, Velmera.ldclasslibrary loVelmera, AldeRia.ldclasslibrary loAldeRia, string lcClientCode, ref string lcClientlist)
        {
            string lcSql = string.Empty;
            DataTable loDataTable = new DataTable();
            try
            {
                // Keeps only the trailing ten characters; for example, 00441234567890 gives
                // 1234567890. An input shorter than ten characters makes Substring throw, and the
                // catch block then returns the "01~" string.
                string lcLast10Digit = tcMobileNo.Substring(tcMobileNo.Length - 10);
                // The tables are joined with commas, and the join conditions sit in the WHERE
                // clause built below. Every added table therefore needs its matching conditions,
                // or rows multiply across it.
                lcSql += "	Select ldfibs.oowncode as oowncode , ldfibs.fibsacct as fibsacct , ldfibs.cTermcode  as  cTermcode";
                lcSql += "	  from ldfibs, Accountaddressdetail  , Accountgensplit ";
                // This extra table is added only for this firm code, and its join and active-flag
                // conditions are added under the same test further down. The two blocks must
                // change together.
                if (tcFirmFilter == "MCS-000001")
                {
                    lcSql += "	  , accountdetail";
                }
                // This firm code matches on the Mobile column alone. Every other firm matches any
                // of Mobile, Tel1, Tel2 or Tel3.
                if (tcFirmFilter == "ASK-000001")
                {
                    // The '%' wildcards on both sides make this a substring match, so a stored
                    // value with extra leading or trailing characters still matches the ten
                    // digits.
                    lcSql = lcSql + "	 Where Accountaddressdetail.Mobile like '%' || :pMobile || '%'";
                }
                else
                {
                    // The OR group is wrapped in brackets because the AND conditions that follow
                    // would otherwise bind only to the Tel3 test. The other three phone columns
                    // would then match without any firm or status filter.
                    lcSql = lcSql + "	 Where (Accountaddressdetail.Mobile like '%' || :pMobile || '%'";
                    lcSql = lcSql + "	 or Accountaddressdetail.Tel1 like '%' || :pMobile || '%'";
                    lcSql = lcSql + "	 or Accountaddressdetail.Tel2 like '%' || :pMobile || '%'";
                    lcSql = lcSql + "	 or Accountaddressdetail.Tel3 like '%' || :pMobile || '%') ";
                }
                lcSql += "	   and Accountaddressdetail.Oowncode = ldfibs.oowncode";
                // The firm is bound from tcFirmFilter itself. The other lookup methods that take
                // loVelmera bind loVelmera.gcFirmnumber instead.
                lcSql = lcSql + "	   and Accountaddressdetail.Firmnumber = ldfibs.Firmnumber and ldfibs.Firmnumber = :pFirm";
                // This firm code is also limited to one fixed Coraefincode value on the address
                // row.
                if (tcFirmFilter=="FOR-000001")
                {
                    lcSql += "	   and Accountaddressdetail.Coraefincode = '416001'    ";
                }
                // These two firm codes keep only ldfibs rows whose code starts with the two
                // characters 'In'.
                if (tcFirmFilter == "NBS-000001" || tcFirmFilter == "ASK-000001")
                {
                    lcSql += "	 and Substr(ldfibs.code,1,2) = 'In' ";
                }
                lcSql += "	 and ldfibs.Oowncode = Accountgensplit.oowncode ";
                lcSql += "	 and ldfibs.Firmnumber = Accountgensplit.Firmnumber ";
                // For one firm code, the active flag in accountdetail decides which accounts
                // count. For all other firm codes, accounts whose trimmed Accountgensplit status
                // is 'Closed' are dropped instead.
                if (tcFirmFilter == "MCS-000001")
                {
                    lcSql += "	 and ldfibs.Oowncode = accountdetail.oowncode ";
                    lcSql += "	 and ldfibs.Firmnumber = accountdetail.Firmnumber ";
                    lcSql += "	 and accountdetail.active = 'Y'   ";
                }
                else
                {
                    lcSql += "	 and Trim( Accountgensplit.Cstatus) <> 'Closed'   ";
                }
                // Ordering by oowncode makes row 0 the lowest code. Both the return value and the
                // single-code list read that row.
                lcSql += " Order By ldfibs.oowncode ";
                OracleDataAdapter loDataAdapter = new OracleDataAdapter(lcSql, loVelmera.gcConn);
                // Binding by name lets one pMobile parameter fill all four placeholders that share
                // that name. With positional binding, each occurrence would need its own
                // parameter, added in order.
                loDataAdapter.SelectCommand.BindByName = true;
                loDataAdapter.SelectCommand.Parameters.Add(new OracleParameter("pMobile", lcLast10Digit));
                loDataAdapter.SelectCommand.Parameters.Add(new OracleParameter("pFirm", tcFirmFilter));
                // The adapter is stored on the shared loVelmera object before Fill, replacing
                // whatever adapter it held from an earlier call.
                loVelmera.moDataadapter = loDataAdapter;
                loVelmera.moDataadapter.Fill(loDataTable);

                if (loDataTable.Rows.Count > 0)
                {
                    // This firm code gets only the first code, assigned over any existing text,
                    // with no separators.
                    if (tcFirmFilter=="FOR-000001")
                    {
                        lcClientlist = loDataTable.Rows[0]["oowncode"].ToString();
                    }
                    else
                    {
                        // All other firm codes get every matching code in order, each followed by
                        // a comma, appended after whatever lcClientlist already held.
                        string lcTerminalCode = string.Empty;
                        for (int liCount = 0; liCount <= loDataTable.Rows.Count - 1; liCount++)
                        {
                            lcTerminalCode = "";
                            // For this firm code each entry also carries its trimmed terminal
                            // code. For example, code A1 with terminal T9 becomes "A1 ( UCC - T9 )
                            // ,".
                            if (tcFirmFilter == "SSL-000001")
                            {
                                lcTerminalCode = " ( UCC - " + loDataTable.Rows[liCount]["cTermcode"].ToString().Trim() + " ) ";
                            }
                            lcClientlist = lcClientlist + loDataTable.Rows[liCount]["oowncode"].ToString() + lcTerminalCode + ",";
                        }
                        // Drops the trailing comma. For example, "A1,B2," has a trimmed length of
                        // 6, so Substring(0, 5) leaves "A1,B2".
                        if (lcClientlist.Trim().Length > 0)
                        {
                            lcClientlist = lcClientlist.Substring(0, lcClientlist.Trim().Length - 1);
                        }
                    }

                    // The status string always names the first row's code, even when the list
                    // holds several.
                    return "99~" + loDataTable.Rows[0]["oowncode"].ToString();

                }
                else
                {
                    // No matching row: lcClientlist is left as the caller passed it.
                    return "98~" + "Mobile Number is Not Regisered";
                }


            }
            catch (Exception ex)
            {
                // The error text records the position taken from the stack trace, but only when
                // the trace carries ":line" somewhere after its first character.
                string lcErrLineNo = string.Empty;
                if (System.Text.RegularExpressions.Regex.IsMatch(ex.StackTrace, ":line"))
                {
                    if (System.Text.RegularExpressions.Regex.Match(ex.StackTrace, ":line").Index > 0)
                    {
                        lcErrLineNo = ex.StackTrace.Substring(ex.StackTrace.IndexOf(":line ", 0) + 6);
                    }
                }

                // The full description goes only into gcErrormessage. The returned "01~" string
                // carries no detail, so callers must read loVelmera.gcErrormessage to learn the
                // cause.
                loVelmera.gcErrormessage = "01~Error Description : " + ex.Message + System.Environment.NewLine + "Method : " + System.Reflection.MethodBase.GetCurrentMethod().Name + "Line No : " + lcErrLineNo;
                // Logs the SQL text as far as it was built when the exception occurred, which may
                // be empty or partial.
                loVelmera.WriteToErrorLog(System.Reflection.MethodBase.GetCurrentMethod().Name, ex.StackTrace, loVelmera.gcErrormessage, "", " ", lcSql);

                // The connection is shared through loVelmera, so it is closed on failure rather
                // than left open for the next caller.
                if (loVelmera.gcConn.State == ConnectionState.Open)
                {
                    loVelmera.gcConn.Close();
                }

                // The same "01~" prefix is used by the other status codes, so callers can split
                // the result on '~'.
                return "01~Error Description :";
            }
        }
        /// <summary>
        /// This returns a chat-formatted status message, and the raw status goes into lcStatus. The
        /// firm bound in the query is loVelmera.gcFirmnumber; tcFirmFilter only chooses the
        /// wording.
        /// </summary>
        public string getAccountStatus(string tcClientcode, string tcFirmFilter, Velmera.ldclasslibrary loVelmera, AldeRia.ldclasslibrary loAldeRia, ref string lcStatus)
        {
            string lcSql = string.Empty;
            DataTable loDataTable = new DataTable();
            try
            {

                // Only the first column of the first row is read. If several rows match, the first
                // one returned decides the status.
                lcSql = "  Select cStatus from Accountgensplit Where FirmNumber = :pFirm and OownCode = :pClient ";
                OracleDataAdapter loDataAdapter = new OracleDataAdapter(lcSql, loVelmera.gcConn);
                loDataAdapter.SelectCommand.BindByName = true;
                loDataAdapter.SelectCommand.Parameters.Add(new OracleParameter("pFirm", loVelmera.gcFirmnumber));
                loDataAdapter.SelectCommand.Parameters.Add(new OracleParameter("pClient", tcClientcode));
                loVelmera.moDataadapter = loDataAdapter;
                loVelmera.moDataadapter.Fill(loDataTable);

                if (loDataTable.Rows.Count > 0)
                {
                    string lcAccountStatus = string.Empty;
                    // The two branches differ only in wording: this firm code names the client
                    // code in the status line, while the other branch names it in the greeting.
                    // Both store the same trimmed status in lcStatus. For example, code "A1 " with
                    // status Active gives "Your Current Account Status For A1 is *Active*".
                    if (tcFirmFilter == "CUB-000001")
                    {
                        lcAccountStatus = "";
                        lcAccountStatus = lcAccountStatus + "Dear Client "  +  System.Environment.NewLine;
                        lcAccountStatus = lcAccountStatus + "Your Current Account Status For " + tcClientcode.Trim() + " is *" + loDataTable.Rows[0][0].ToString().Trim() + "*" + System.Environment.NewLine;
                        lcStatus = loDataTable.Rows[0][0].ToString().Trim();
                    }
                    else
                    {
                        lcAccountStatus = "";
                        lcAccountStatus = lcAccountStatus + "Dear Client "  + tcClientcode+  System.Environment.NewLine;
                        lcAccountStatus = lcAccountStatus + "Your Current Account Status is *" + loDataTable.Rows[0][0].ToString().Trim() + "*" + System.Environment.NewLine;
                        lcStatus = loDataTable.Rows[0][0].ToString().Trim();
                    }


                    return lcAccountStatus;
                }
                else
                {
                    // No row: lcStatus is left unchanged, and the message carries no status
                    // prefix.
                    return "No Details Found for given Code";
                }

            }
            catch (Exception ex)
            {
                string lcErrLineNo = string.Empty;
                if (System.Text.RegularExpressions.Regex.IsMatch(ex.StackTrace, ":line"))
                {
                    if (System.Text.RegularExpressions.Regex.Match(ex.StackTrace, ":line").Index > 0)
                    {
                        lcErrLineNo = ex.StackTrace.Substring(ex.StackTrace.IndexOf(":line ", 0) + 6);
                    }
                }
                loVelmera.gcErrormessage = "01~Error Description : " + ex.Message + System.Environment.NewLine + "Method : " + System.Reflection.MethodBase.GetCurrentMethod().Name + "Line No : " + lcErrLineNo;
                loVelmera.WriteToErrorLog(System.Reflection.MethodBase.GetCurrentMethod().Name, ex.StackTrace, loVelmera.gcErrormessage, "", " ", lcSql);

                if (loVelmera.gcConn.State == ConnectionState.Open)
                {
                    loVelmera.gcConn.Close();
                }

                // Returns null on error, unlike getClientCode's "01~" string, so callers must
                // check for null.
                return null;
            }
        }
        /// <summary>
        /// Builds a chat message with the client's ledger balance for rows dated from tdStartdate
        /// to tdEnddate in the current financial year. A first query finds the client's linked
        /// margin account in accountgensub. A second query sums the ledger for the client and, when
        /// that link exists, for the linked account as well, through UNION ALL. The message shows
        /// row 0 as the trading balance and any row 1 as the margin balance. It returns null on
        /// error.
        /// </summary>
        public string getBalance(DateTime tdStartdate, DateTime tdEnddate, string tcClientcode, string tcFirmFilter, Velmera.ldclasslibrary loVelmera, AldeRia.ldclasslibrary loAldeRia)
        {
            string lcSql = string.Empty;
            DataTable loDataTable = new DataTable();
            try
            {
                // No accountgensub row leaves lcTillFinAc empty. The second UNION ALL branch and
                // its pTillAc parameter are then both left out.
                lcSql = " Select clifomarac from accountgensub ";
                lcSql = lcSql + " Where accountgensub.Oowncode=:pClient";
                lcSql = lcSql + "		 and accountgensub.Firmnumber = :pFirm";
                OracleDataAdapter loDataAdapter = new OracleDataAdapter(lcSql, loVelmera.gcConn);
                loDataAdapter.SelectCommand.BindByName = true;
                loDataAdapter.SelectCommand.Parameters.Add(new OracleParameter("pClient", tcClientcode));
                loDataAdapter.SelectCommand.Parameters.Add(new OracleParameter("pFirm", loVelmera.gcFirmnumber));
                loVelmera.moDataadapter = loDataAdapter;
                loVelmera.moDataadapter.Fill(loDataTable);
                string lcTillFinAc = string.Empty;
                if (loDataTable.Rows.Count > 0)
                {
                    lcTillFinAc = loDataTable.Rows[0]["clifomarac"].ToString();
                }
                lcSql = "";
                // A fresh table is needed because Fill into the old one would merge the new
                // columns with the clifomarac schema and its row.
                loDataTable = new DataTable();
                // Per-account sums. nTillUnrelamt adds credits on 'RE' vouchers with Bankreco 0,
                // and nTillFinamt is debits minus credits. The two Max values are the latest 'RE'
                // and 'PY' dates. For example, RE credit 500 with Bankreco 0, RE credit 200 with
                // Bankreco 1, and PY debit 300 give nTillUnrelamt 500 and nTillFinamt 300 − 700 =
                // −400.
                lcSql += "		Select Ledger.Oowncode as cClientcode,";
                lcSql += "			Sum(Case ";
                lcSql += "			     When Substr(Ledger.Voucher,1,2)='RE' then ";
                lcSql += "				  Case ";
                lcSql += "				     When Ledger.Bankreco=0   then ";
                lcSql += "					  Ledger.Camount ";
                lcSql += "				     else ";
                lcSql += "					  0 ";
                lcSql += "				  end ";
                lcSql += "			     else ";
                lcSql += "				  0 ";
                lcSql += "			  end) as nTillUnrelamt, ";
                lcSql += "		      Sum(Ledger.Damount - Ledger.Camount) as nTillFinamt, ";
                lcSql += "		      Max(Case ";
                lcSql += "			     When Substr(Ledger.Voucher,1,2)='RE' then ";
                lcSql += "				  Ledger.Dtoftran ";
                lcSql += "			     else ";
                lcSql += "				  null ";
                lcSql += "			  end) as dLastreceiptdate, ";
                lcSql += "		      Max(Case ";
                lcSql += "			     When Substr(Ledger.Voucher,1,2)='PY' then ";
                lcSql += "				  Ledger.Dtoftran ";
                lcSql += "			     else ";
                lcSql += "				  null ";
                lcSql += "			  end) as dLastpaymentdate ";
                lcSql += "		From Ledger Ledger ";
                // The inner join keeps only ledger rows whose product exists for the same firm in
                // tblProduct. No tblProduct column is selected.
                lcSql += "		     Inner Join tblProduct tblProduct ";
                lcSql += "			On Ledger.Firmnumber = tblProduct.cFirmnumber ";
                lcSql += "		       and Ledger.nProductcode = tblProduct.nProductcode";
                lcSql = lcSql + "		 and Ledger.Firmnumber = :pFirm";
                lcSql = lcSql + "		     and Ledger.Oowncode=:pClient";
                // Dates are embedded as day/month/year text and parsed by to_date with the
                // matching mask. The .NET format and the Oracle mask must stay in step.
                lcSql = lcSql + "		     and Ledger.Dtoftran>=to_date('" + tdStartdate.ToString("dd/MM/yyyy") + "', 'dd/mm/yyyy')";
                lcSql = lcSql + "		     and Ledger.Dtoftran<=to_date('" + tdEnddate.ToString("dd/MM/yyyy") + "', 'dd/mm/yyyy')";
                // pFinYear holds the first four characters of loVelmera.gcFinancialyear, bound
                // further down.
                lcSql = lcSql + "   and Ledger.nFinancialyear = :pFinYear ";

                // Grouping by Oowncode gives at most one row per branch: one for the client and
                // one for the linked account.
                lcSql += "		group by ";
                lcSql += "		      Ledger.Oowncode  ";


                // This branch repeats the first one with :pTillAc in place of :pClient. UNION ALL
                // needs both branches to keep the same column list in the same order, and the
                // result takes its column names from the first branch.
                if (!string.IsNullOrWhiteSpace(lcTillFinAc))
                {
                    lcSql += "	Union All ";
                    lcSql += "		Select Ledger.Oowncode as cClientcode,";
                    lcSql += "			Sum(Case ";
                    lcSql += "			     When Substr(Ledger.Voucher,1,2)='RE' then ";
                    lcSql += "				  Case ";
                    lcSql += "				     When Ledger.Bankreco=0   then ";
                    lcSql += "					  Ledger.Camount ";
                    lcSql += "				     else ";
                    lcSql += "					  0 ";
                    lcSql += "				  end ";
                    lcSql += "			     else ";
                    lcSql += "				  0 ";
                    lcSql += "			  end) as nTillUnrelamt, ";
                    lcSql += "		      Sum(Ledger.Damount - Ledger.Camount) as nTillFinamt, ";
                    lcSql += "		      Max(Case ";
                    lcSql += "			     When Substr(Ledger.Voucher,1,2)='RE' then ";
                    lcSql += "				  Ledger.Dtoftran ";
                    lcSql += "			     else ";
                    lcSql += "				  null ";
                    lcSql += "			  end) as dLastreceiptdate, ";
                    lcSql += "		      Max(Case ";
                    lcSql += "			     When Substr(Ledger.Voucher,1,2)='PY' then ";
                    lcSql += "				  Ledger.Dtoftran ";
                    lcSql += "			     else ";
                    lcSql += "				  null ";
                    lcSql += "			  end) as dLastpaymentdate ";
                    lcSql += "		From Ledger Ledger ";
                    lcSql += "		     Inner Join tblProduct tblProduct ";
                    lcSql += "			On Ledger.Firmnumber = tblProduct.cFirmnumber ";
                    lcSql += "		       and Ledger.nProductcode = tblProduct.nProductcode";
                    lcSql = lcSql + "		 and Ledger.Firmnumber = :pFirm";
                    lcSql = lcSql + "		     and Ledger.Oowncode=:pTillAc";
                    lcSql = lcSql + "		     and Ledger.Dtoftran>=to_date('" + tdStartdate.ToString("dd/MM/yyyy") + "', 'dd/mm/yyyy')";
                    lcSql = lcSql + "		     and Ledger.Dtoftran<=to_date('" + tdEnddate.ToString("dd/MM/yyyy") + "', 'dd/mm/yyyy')";
                    lcSql = lcSql + "   and Ledger.nFinancialyear = :pFinYear ";
                    lcSql += "		group by ";
                    lcSql += "		      Ledger.Oowncode  ";
                }

                // A gcFinancialyear shorter than four characters makes Substring throw, and the
                // method then returns null.
                string lcFinYear = loVelmera.gcFinancialyear.Substring(0, 4);
                loDataAdapter = new OracleDataAdapter(lcSql, loVelmera.gcConn);
                loDataAdapter.SelectCommand.BindByName = true;
                loDataAdapter.SelectCommand.Parameters.Add(new OracleParameter("pFirm", loVelmera.gcFirmnumber));
                loDataAdapter.SelectCommand.Parameters.Add(new OracleParameter("pClient", tcClientcode));
                loDataAdapter.SelectCommand.Parameters.Add(new OracleParameter("pFinYear", lcFinYear));
                // Added under the same test that added the :pTillAc branch, so the bound
                // parameters always match the placeholders in the text.
                if (!string.IsNullOrWhiteSpace(lcTillFinAc))
                {
                    loDataAdapter.SelectCommand.Parameters.Add(new OracleParameter("pTillAc", lcTillFinAc));
                }
                loVelmera.moDataadapter = loDataAdapter;
                loVelmera.moDataadapter.Fill(loDataTable);
                // A client without ledger rows of its own gets a zero trading row, so that the
                // margin account's row is not read as the trading balance.
                if (!string.IsNullOrWhiteSpace(lcTillFinAc) && loDataTable.Rows.Count == 1 && Convert.ToString(loDataTable.Rows[0]["cClientcode"]).Trim() == lcTillFinAc.Trim())
                {
                    DataRow loTradingrow = loDataTable.NewRow();
                    loTradingrow["cClientcode"] = tcClientcode;
                    loTradingrow["nTillUnrelamt"] = 0;
                    loTradingrow["nTillFinamt"] = 0;
                    // Inserting at index 0 pushes the linked account's row to index 1, where the
                    // margin line reads it. The new row's date columns stay null and are never
                    // read.
                    loDataTable.Rows.InsertAt(loTradingrow, 0);
                }
                string lcBalanceAcc = string.Empty;
                // A missing or blank ShowUnClear setting counts as "Y". Any other value, such as
                // "N", hides the unclear line, and in the no-rows case it also hides the margin
                // line.
                string lcShowUnClear = System.Configuration.ConfigurationManager.AppSettings["ShowUnClear"];
                if (string.IsNullOrWhiteSpace(lcShowUnClear))
                {
                    lcShowUnClear = "Y";
                }
                //For Client Bal
                if (loDataTable.Rows.Count > 0)
                {
                    lcBalanceAcc = "";
                    // This firm code names the client code in the balance line; the other firm
                    // codes name it in the greeting.
                    if (tcFirmFilter == "CUB-000001")
                    {
                        lcBalanceAcc = lcBalanceAcc + "Dear Client "  +  System.Environment.NewLine;
                        lcBalanceAcc = lcBalanceAcc + "Your *Current Ledger* Balance for " + tcClientcode.Trim() + " is  : " + System.Environment.NewLine;
                    }
                    else
                    {
                        lcBalanceAcc = lcBalanceAcc +  "Dear Client "  + tcClientcode + System.Environment.NewLine ;
                        lcBalanceAcc = lcBalanceAcc + "Your *Current Ledger* Balance is  : " + System.Environment.NewLine;
                    }

                    // Columns are read by upper-case name. Oracle returns unquoted aliases in
                    // upper case, and DataRow lookups fall back to a case-insensitive match, which
                    // also covers the mixed-case names set on the inserted row. Only this trading
                    // amount is padded, to 13 characters. For example, −1234.5 becomes "1234.50"
                    // with six leading spaces, followed by " Cr ".
                    lcBalanceAcc = lcBalanceAcc + "```*Trading a/c.* ```" + Math.Abs(Convert.ToDouble(loDataTable.Rows[0]["NTILLFINAMT"])).ToString("##0.00").PadLeft(13,' ');
                    // A negative amount (credits exceed debits) gets Cr, a positive one gets Dr,
                    // and exactly zero gets no suffix.
                    if (Convert.ToDouble(loDataTable.Rows[0]["NTILLFINAMT"]) != 0)
                    {
                        if (Convert.ToDouble(loDataTable.Rows[0]["NTILLFINAMT"]) < 0)
                        {
                            lcBalanceAcc = lcBalanceAcc  +" Cr "  ;
                        }
                        else
                        {
                            lcBalanceAcc = lcBalanceAcc  +" Dr "  ;
                        }
                    }
                    lcBalanceAcc = lcBalanceAcc + System.Environment.NewLine ;

                    // The unclear amount uses the same absolute value and Cr/Dr rule, but without
                    // padding.
                    if (lcShowUnClear == "Y")
                    {
                        lcBalanceAcc = lcBalanceAcc + "```*Unclear Bal*  ```" + Math.Abs(Convert.ToDouble(loDataTable.Rows[0]["NTILLUNRELAMT"])).ToString("##0.00");
                        if (Convert.ToDouble(loDataTable.Rows[0]["NTILLUNRELAMT"]) != 0)
                        {
                            if (Convert.ToDouble(loDataTable.Rows[0]["NTILLUNRELAMT"]) < 0)
                            {
                                lcBalanceAcc = lcBalanceAcc  +" Cr "  ;
                            }
                            else
                            {
                                lcBalanceAcc = lcBalanceAcc  +" Dr "  ;
                            }
                        }
                        lcBalanceAcc = lcBalanceAcc + System.Environment.NewLine ;

                    }
                    // The margin line appears only when a second row exists, which needs both the
                    // link from accountgensub and ledger rows for the linked account.
                    if (loDataTable.Rows.Count > 1)
                    {
                        lcBalanceAcc = lcBalanceAcc + "```*Margin a/c.*  ```" + Math.Abs(Convert.ToDouble(loDataTable.Rows[1]["NTILLFINAMT"])).ToString("##0.00");
                        if (Convert.ToDouble(loDataTable.Rows[1]["NTILLFINAMT"]) != 0)
                        {
                            if (Convert.ToDouble(loDataTable.Rows[1]["NTILLFINAMT"]) < 0)
                            {
                                lcBalanceAcc = lcBalanceAcc  +" Cr "  ;
                            }
                            else
                            {
                                lcBalanceAcc = lcBalanceAcc  +" Dr "  ;
                            }
                        }
                        lcBalanceAcc = lcBalanceAcc + System.Environment.NewLine;
                    }

                    return lcBalanceAcc;
                }
                else
                {
                    // With no ledger rows for either account, fixed zero lines are returned. This
                    // reply has no greeting and uses "Clear Balance" rather than "Trading a/c.",
                    // and it shows the margin line only when ShowUnClear is "Y".
                    lcBalanceAcc = lcBalanceAcc + "Your *Current Ledger* Balance is " + System.Environment.NewLine;
                    lcBalanceAcc = lcBalanceAcc + "```*Clear Balance*       0.00  ```" + System.Environment.NewLine;
                    if (lcShowUnClear == "Y")
                    {
                        lcBalanceAcc = lcBalanceAcc + "```*Unclear Balance*     0.00 ```" + System.Environment.NewLine;
                        lcBalanceAcc = lcBalanceAcc + "```*Margin A/c Balance*  0.00 ```" + System.Environment.NewLine;
                    }

                    return lcBalanceAcc;
                }




            }
            catch (Exception ex)
            {
                string lcErrLineNo = string.Empty;
                if (System.Text.RegularExpressions.Regex.IsMatch(ex.StackTrace, ":line"))
                {
                    if (System.Text.RegularExpressions.Regex.Match(ex.StackTrace, ":line").Index > 0)
                    {
                        lcErrLineNo = ex.StackTrace.Substring(ex.StackTrace.IndexOf(":line ", 0) + 6);
                    }
                }
                loVelmera.gcErrormessage = "01~Error Description : " + ex.Message + System.Environment.NewLine + "Method : " + System.Reflection.MethodBase.GetCurrentMethod().Name + "Line No : " + lcErrLineNo;
                loVelmera.WriteToErrorLog(System.Reflection.MethodBase.GetCurrentMethod().Name, ex.StackTrace, loVelmera.gcErrormessage, "", " ", lcSql);

                if (loVelmera.gcConn.State == ConnectionState.Open)
                {
                    loVelmera.gcConn.Close();
                }

                // Returns null on error, as getAccountStatus does.
                return null;
            }
        }
        /// <summary>
        /// This returns the open derivative positions as of the last trading day. On any error it
        /// returns an empty table, and the exception is dropped.
        /// </summary>
        public DataTable getPosition(string tcClientCode, string p_RkUser, string p_RkPass, string p_RkDataString)
        {
            try
            {
                clsClientScripNetPosition snap = new clsClientScripNetPosition();
                DataTable dt;
                // Each adapter below is given this connection string rather than a connection
                // object, so it opens and closes its own connection inside Fill. Pooling=FALSE
                // makes every such connection a new physical one.
                string lcDataSource = string.Format("User Id={0};Password={1};Data Source={2};Pooling=FALSE;", p_RkUser, p_RkPass, p_RkDataString);
                string lcSql;

                DateTime ldDate = DateTime.Now;

                DataTable objdata = new DataTable();
                OracleDataAdapter loDataadapter;
                // On a weekend, the date comes from the database function Fn_Rklasttradedate. On a
                // weekday, that function is called only when today appears in tblrkholidaymaster;
                // otherwise today's date and time are used as they are.
                if (ldDate.DayOfWeek == DayOfWeek.Saturday
                    || ldDate.DayOfWeek == DayOfWeek.Sunday)
                {
                    lcSql = "Select Ldbo.Fn_Rklasttradedate(Trunc(SYSDATE), 1,2) as dDate  from dual  ";
                    loDataadapter = new OracleDataAdapter(lcSql, lcDataSource);
                    loDataadapter.Fill(objdata);
                    ldDate = objdata.Rows[0].Field<DateTime>("dDate");
                }
                else
                {
                    DataTable dtHoliday = new DataTable();
                    // The date is embedded as day, abbreviated month name and year. The month name
                    // comes from the current culture, and the comparison depends on Oracle's
                    // implicit conversion of that text to a date.
                    lcSql = "Select dHoliday from tblrkholidaymaster Where dHoliday = '" + ldDate.ToString("ddMMMyyyy") + "'";
                    loDataadapter = new OracleDataAdapter(lcSql, lcDataSource);
                    loDataadapter.Fill(dtHoliday);
                    if (dtHoliday.Rows.Count > 0)
                    {
                        lcSql = "Select Ldbo.Fn_Rklasttradedate(Trunc(SYSDATE), 1,2) as dDate  from dual  ";
                        loDataadapter = new OracleDataAdapter(lcSql, lcDataSource);
                        loDataadapter.Fill(objdata);
                        ldDate = objdata.Rows[0].Field<DateTime>("dDate");
                    }
                }


                // The data string gets a "~forgetme" suffix before it is passed. Everything after
                // it in this method works on the returned table.
                dt = snap.ClientScripNetPosition(p_RkUser, p_RkPass, p_RkDataString + "~forgetme", ldDate, System.AppDomain.CurrentDomain.BaseDirectory, "<position-key>", "", true, "", "Clientwise-Scripwise", true, "", System.Environment.MachineName, "All", "", "", "", false, 1);
                // Matching rows are collected with Select before any removal, because removing
                // rows while walking dt.Rows would break the enumeration. This pass drops
                // positions with zero net quantity.
                DataRow[] drRemove = dt.Select("NNETQTY = 0 ");
                for (int I = 0; I < drRemove.Length; I++) dt.Rows.Remove(drRemove[I]);
                dt.AcceptChanges();
                // This pass drops rows whose exchange code is not one of the five listed.
                drRemove = dt.Select("CEXCHCODE Not in ('NSEF','BSEF','BSEC','MCXC','NSEC')");
                for (int I = 0; I < drRemove.Length; I++) dt.Rows.Remove(drRemove[I]);
                dt.AcceptChanges();
                return dt;
            }
            catch (Exception)
            {
                // Any failure, including a missing last-trade-date row, yields an empty table with
                // no columns.
                return new DataTable();
            }
        }
        /// <summary>
        /// Returns today's market figures for one scrip. BSE and NSE use a direct lookup, with NSE
        /// limited to the EQ series. Every other exchange code takes the zero-strike row with the
        /// earliest expiry. When nothing matches, it returns a different shape instead: cScripCode
        /// and cScripName of NSE EQ scrips sharing the code's first four characters. Callers must
        /// check which columns came back.
        /// </summary>
        public DataTable getRate(string tcClientCode, string tcExchange, string tcScripCode, string p_RkUser, string p_RkPass, string p_RkDataString)
        {
            try
            {
                string lcDataSource = string.Format("User Id={0};Password={1};Data Source={2};Pooling=FALSE;", p_RkUser, p_RkPass, p_RkDataString);
                DataTable dt = new DataTable();
                string lcSql;

                switch (tcExchange)
                {
                    case "BSE":
                    case "NSE":
                        lcSql = "   Select nclosingrate,";
                        lcSql = lcSql + "          nprvcloseprice,";
                        lcSql = lcSql + "          nhighprice,";
                        lcSql = lcSql + "          nlowprice,";
                        lcSql = lcSql + "          nopenprice,";
                        lcSql = lcSql + "          nvoltradedtoday";
                        lcSql = lcSql + "     from tblrkmarket";
                        lcSql = lcSql + "    Where cExchCode = :pExch";
                        lcSql = lcSql + "      and cScripCode = :pScrip";
                        // Only NSE adds the series filter; BSE rows of any series match.
                        if (tcExchange == "NSE")
                        {
                            lcSql = lcSql + "      and cScripSeries = 'EQ'";
                        }
                        lcSql = lcSql + "      and dTransactionDate = trunc(Sysdate)";
                        break;
                    default:
                        lcSql = "     Select nclosingrate,";
                        lcSql = lcSql + "            nprvcloseprice,";
                        lcSql = lcSql + "            nhighprice,";
                        lcSql = lcSql + "            nlowprice,";
                        lcSql = lcSql + "            nopenprice,";
                        lcSql = lcSql + "            nvoltradedtoday";
                        lcSql = lcSql + "       from tblRkmarket,";
                        // The inline view finds the earliest expiry among today's zero-strike rows
                        // for the scrip, and the outer query keeps only rows with that expiry. For
                        // example, rows expiring on two dates return only those of the earlier
                        // date.
                        lcSql = lcSql + "            (Select cExchcode, cScripcode, Min(dExpiryDate) AS dExpiryDate";
                        lcSql = lcSql + "               from tblrkmarket";
                        lcSql = lcSql + "              Where dTransactionDate = trunc(Sysdate)";
                        lcSql = lcSql + "                and nStrikePrice = 0";
                        lcSql = lcSql + "                and cExchcode = :pExch";
                        lcSql = lcSql + "                and cScripcode = :pScrip";
                        lcSql = lcSql + "              group By cExchcode, cScripcode) Tblexpiry";
                        lcSql = lcSql + "      Where tblRkmarket.cExchCode = :pExch";
                        lcSql = lcSql + "        and tblRkmarket.cScripcode = :pScrip";

                        // Zero strike price is required both inside the view and outside it, so
                        // the expiry found and the rows returned come from the same set.
                        lcSql = lcSql + "        and  tblRkmarket.  nStrikePrice = 0";
                        lcSql = lcSql + "         and tblRkmarket.dTransactionDate = trunc(Sysdate)";
                        lcSql = lcSql + "        and tblRkmarket.Cexchcode = Tblexpiry.Cexchcode";
                        lcSql = lcSql + "        and tblRkmarket.cScripcode = Tblexpiry.cScripcode";
                        lcSql = lcSql + "        and tblRkmarket.dExpiryDate = Tblexpiry.dExpiryDate";

                        break;
                }

                OracleDataAdapter loDataAdapter = new OracleDataAdapter(lcSql, lcDataSource);
                loDataAdapter.SelectCommand.BindByName = true;
                // In the default query pExch and pScrip each appear twice. With binding by name,
                // one parameter fills both occurrences.
                loDataAdapter.SelectCommand.Parameters.Add(new OracleParameter("pExch", tcExchange));
                loDataAdapter.SelectCommand.Parameters.Add(new OracleParameter("pScrip", tcScripCode));
                loDataAdapter.Fill(dt);

                // Zero rows can mean an unknown code, or no market row for today's date, in which
                // case the fallback list is returned.
                if (dt.Rows.Count == 0)
                {
                    dt = new DataTable();
                    lcSql = "    Select cScripCode,cScripName from tblrkscrip ";
                    lcSql = lcSql + "    where cExchCode = 'NSE'";
                    lcSql = lcSql + "    and cScripSeries = 'EQ'";
                    lcSql = lcSql + "    and cScripCode like :pScripPrefix";
                    lcSql = lcSql + "    Order By 1";
                    loDataAdapter = new OracleDataAdapter(lcSql, lcDataSource);
                    loDataAdapter.SelectCommand.BindByName = true;
                    // Math.Min keeps Substring in range for short codes. For example, "ABCDEF"
                    // binds "ABCD%" and "AB" binds "AB%". A null tcScripCode throws, and the catch
                    // block returns an empty table.
                    loDataAdapter.SelectCommand.Parameters.Add(new OracleParameter("pScripPrefix", tcScripCode.Trim().Substring(0, Math.Min(4, tcScripCode.Trim().Length)) + "%"));
                    loDataAdapter.Fill(dt);
                }
                return dt;
            }
            catch (Exception)
            {
                // Errors yield an empty table with no columns, the same as the other lookups that
                // build their own connections.
                return new DataTable();
            }
        }
        /// <summary>
        /// Returns the holdings table of the client snapshot for the last trading date, picked by
        /// the same weekend and holiday rule as getPosition. It also returns nPickupNseRate through
        /// cNseRate. Progress markers are appended to Holding.Txt in the base directory on every
        /// call.
        /// </summary>
        public DataTable getHolding(string tcClientCode, string p_RkUser, string p_RkPass, string p_RkDataString,ref string cNseRate)
        {
            try
            {
                ClsClientSnapShot snap = new ClsClientSnapShot();
                // Each marker appends a line, so the file grows with every call. The catch block
                // writes nothing, so the last marker in the file shows how far a failed call got.
                File.AppendAllText(AppDomain.CurrentDomain.BaseDirectory + "Holding.Txt", " loDataTable  Enter Here  " + "\r\n");
                DataTable dt = new DataTable();
                string lcSql = "select nPickupNseRate from tblrksofbehaviour";
                string lcDataSource = string.Format("User Id={0};Password={1};Data Source={2};Pooling=FALSE;", p_RkUser, p_RkPass, p_RkDataString);
                OracleDataAdapter loDataAdapter = new OracleDataAdapter(lcSql, lcDataSource);
                DataTable objData = new DataTable();
                loDataAdapter.Fill(objData);
                File.AppendAllText(AppDomain.CurrentDomain.BaseDirectory + "Holding.Txt", " loDataTable  Enter Here 1 " + "\r\n");
                // Set to "0" first so the ref value is defined even when tblrksofbehaviour has no
                // row. If the query itself throws, the caller's value is left untouched.
                cNseRate = "0";
                if(objData.Rows.Count > 0)
                {
                    cNseRate = objData.Rows[0]["nPickupNseRate"].ToString();
                }
                File.AppendAllText(AppDomain.CurrentDomain.BaseDirectory + "Holding.Txt", " loDataTable  Enter Here 2 " + "\r\n");
                DateTime ldDate = DateTime.Now;

                DataTable objdata = new DataTable();
                // Same trading-date rule as getPosition: the weekend or a listed holiday swaps
                // today's date for the database function's result.
                if (ldDate.DayOfWeek == DayOfWeek.Saturday
                    || ldDate.DayOfWeek == DayOfWeek.Sunday)
                {
                    lcSql = "Select Ldbo.Fn_Rklasttradedate(Trunc(SYSDATE), 1,2) as dDate  from dual  ";
                     loDataAdapter = new OracleDataAdapter(lcSql, lcDataSource);
                    loDataAdapter.Fill(objdata);
                    ldDate = objdata.Rows[0].Field<DateTime>("dDate");
                }
                else
                {
                    dt = new DataTable();
                    // The holiday date is embedded as text in the same day, month-name, year form
                    // as in getPosition.
                    lcSql = "Select dHoliday from tblrkholidaymaster Where dHoliday = '" + ldDate.ToString("ddMMMyyyy") + "'";
                    loDataAdapter = new OracleDataAdapter(lcSql, lcDataSource);
                    loDataAdapter.Fill(dt);
                    if (dt.Rows.Count > 0)
                    {
                        lcSql = "Select Ldbo.Fn_Rklasttradedate(Trunc(SYSDATE), 1,2) as dDate  from dual  ";
                        loDataAdapter = new OracleDataAdapter(lcSql, lcDataSource);
                        loDataAdapter.Fill(objdata);
                        ldDate = objdata.Rows[0].Field<DateTime>("dDate");
                    }
                }
                File.AppendAllText(AppDomain.CurrentDomain.BaseDirectory + "Holding.Txt", " loDataTable  Enter Here 3 " + "\r\n");
                // The client code is passed here, so the snapshot is for that single client.
                DataSet loDataSet = snap.ClientSnapShot(p_RkUser, p_RkPass, p_RkDataString + "~forgetme", ldDate, tcClientCode, System.AppDomain.CurrentDomain.BaseDirectory, "<snapshot-key>", "", System.Environment.MachineName, true, true, -1, false);

                // The marker is written after every snapshot call, including successful ones,
                // where the message part may be empty.
                File.AppendAllText(AppDomain.CurrentDomain.BaseDirectory + "Holding.Txt", " loDataTable  Enter Here Error " + snap.ClientSnapShotErrorMessage + "\r\n");
                // The DataSet indexer returns null when no table has this name, so callers may get
                // null as well as a table.
                return loDataSet.Tables["Table4"];
            }
            catch (Exception)
            {
                return new DataTable();
            }
        }
        /// <summary>
        /// Loads Holding_Full.csv from the Files folder under the base directory into eleven text
        /// columns. It returns only the rows whose first field equals tcClientCode, or an empty
        /// table without columns when none match or on any error.
        /// </summary>
        public DataTable getHoldingFromFile(string tcClientCode)
        {
            try
            {
                DataTable dt = new DataTable();

                // Column order must match the field order in each file line, because rows are
                // added by position.
                dt.Columns.Add("Client Code");
                dt.Columns.Add("Terminal Code");
                dt.Columns.Add("Client Name");
                dt.Columns.Add("Scrip Code");
                dt.Columns.Add("CSCRIPNAME");
                dt.Columns.Add("ISIN Code");
                dt.Columns.Add("Margin Qty");
                dt.Columns.Add("Net Stock");
                dt.Columns.Add("Total Stock");
                dt.Columns.Add("Market Rt");
                dt.Columns.Add("Market Value");

                string[] lines = File.ReadAllLines(AppDomain.CurrentDomain.BaseDirectory + "\\Files\\Holding_Full.csv");
                var loRows = from row in lines
                             select row.Split(',');

                // Each line is split on every comma, with no handling of quoted fields. A line
                // with more than eleven fields throws, and the catch block then empties the whole
                // result. Lines with fewer fields leave the remaining columns null. A header line,
                // if present, is loaded as an ordinary row.
                loRows.ToList().ForEach(row => dt.Rows.Add(row));

                DataTable objData = new DataTable();
                // A null code becomes empty, and single quotes are doubled so the code stays a
                // valid string literal in the Select expression. For example, O'B becomes O''B.
                string lcFilterCode = (tcClientCode ?? string.Empty).Replace("'", "''");
                // CopyToDataTable throws on an empty array, so the match count is checked before
                // copying.
                if (dt.Select("[Client Code] ='" + lcFilterCode + "'").Count() > 0)
                {
                    objData = dt.Select("[Client Code] ='" + lcFilterCode + "'").CopyToDataTable();
                }
                // No match returns a table with no columns at all, not the eleven-column schema.
                return objData;
            }
            catch (Exception)
            {
                return new DataTable();
            }
        }
        /// <summary>
        /// Returns the ldfibs and address row for one client in firm tcFirmFilter. It connects with
        /// the gcUserName, gcUserPass and DBName app settings rather than a passed connection, and
        /// returns an empty table without columns when there is no row or on any error.
        /// </summary>
        public DataTable getClientDetails(string tcCLientCode, string tcFirmFilter)
        {
            string lcSql = string.Empty;
            DataTable loDataTable = new DataTable();
            try
            {

                lcSql += "	Select ldfibs.oowncode as oowncode,";
                lcSql += "	ldfibs.fibsacct as fibsacct,";
                // In Oracle, trimming an all-space value gives null, so nvl turns both null and
                // blank text into a single space. Callers never see null in these columns.
                lcSql += "	nvl(Trim(Accountaddressdetail.Prefix), ' ') as Prefix,";
                lcSql += "	nvl(Trim(Accountaddressdetail.Cfirstname), ' ') as Cfirstname,";
                lcSql += "	nvl(Trim(Accountaddressdetail.cSecondName), ' ') as cSecondName,";
                lcSql += "	nvl(Trim(Accountaddressdetail.cLastName), ' ') as cLastName,";
                lcSql += "	nvl(Trim(Accountaddressdetail.Ccorraddress1), ' ') as Ccorraddress1,";
                lcSql += "	nvl(Trim(Accountaddressdetail.Ccorraddress2), ' ') as Ccorraddress2,";
                lcSql += "	nvl(Trim(Accountaddressdetail.Ccorraddress3), ' ') as Ccorraddress3,";
                lcSql += "	nvl(Trim(Accountaddressdetail.Ccorrcity), ' ') as Ccorrcity,";
                lcSql += "	nvl(Trim(Accountaddressdetail.Ncorrpincode), ' ') as Ncorrpincode,";
                lcSql += "	nvl(Trim(Accountaddressdetail.Ccorrcountry), ' ') as Ccorrcountry,";
                lcSql += "	nvl(Trim(Accountaddressdetail.Ccorrstate), ' ') as Ccorrstate,";
                lcSql += "	ldfibs.cTermcode  as  cTermcode ";
                lcSql += "	from ldfibs, Accountaddressdetail";


                lcSql = lcSql + "	Where ldfibs.Oowncode = :pClient";
                lcSql = lcSql + "	and ldfibs.Firmnumber = :pFirm";
                lcSql += "	   and ldfibs.Oowncode = Accountaddressdetail.Oowncode";
                lcSql += "	and ldfibs.Firmnumber = Accountaddressdetail.Firmnumber";

                // The credentials are read from configuration on every call. Missing settings
                // yield an invalid connection string, which Fill rejects, and the catch block then
                // returns an empty table.
                string lcLogin = System.Configuration.ConfigurationManager.AppSettings["gcUserName"];
                string lcPwd = System.Configuration.ConfigurationManager.AppSettings["gcUserPass"];
                string lcSchema = System.Configuration.ConfigurationManager.AppSettings["DBName"];
                string lcDataSource = string.Format("User Id={0};Password={1};Data Source={2};Pooling=FALSE;", lcLogin, lcPwd, lcSchema);
                OracleDataAdapter loDataAdapter = new OracleDataAdapter(lcSql, lcDataSource);
                loDataAdapter.SelectCommand.BindByName = true;
                loDataAdapter.SelectCommand.Parameters.Add(new OracleParameter("pClient", tcCLientCode));
                loDataAdapter.SelectCommand.Parameters.Add(new OracleParameter("pFirm", tcFirmFilter));
                loDataAdapter.Fill(loDataTable);

                // The empty case returns a new table, so callers get no column schema when the
                // client is unknown.
                if (loDataTable.Rows.Count > 0)
                {
                    return loDataTable;

                }
                else
                {
                    return new DataTable();
                }


            }
            catch (Exception)
            {
                return new DataTable();
            }
        }
        /// <summary>
        /// Returns the firm's master row, looked up by CUSERFIRMCODE, together with CCINNUMBER from
        /// tblsetupparameters. It uses the same configured credentials as getClientDetails, and
        /// returns an empty table without columns on no row or error.
        /// </summary>
        public DataTable getCompanyDetails(string tcFirmFilter)
        {
            string lcSql = string.Empty;
            DataTable loDataTable = new DataTable();
            try
            {
                string lcFinYear = System.Configuration.ConfigurationManager.AppSettings["gcFinYear"];
                lcSql += "	Select TBLFIRMCREATION.CFIRMCODE              as CFIRMCODE,";
                lcSql += "	       TBLFIRMCREATION.CFIRMNAME              as CFIRMNAME,";
                lcSql += "	       TBLFIRMCREATION.CUSERFIRMCODE          as CUSERFIRMCODE,";
                lcSql += "	       TBLFIRMCREATION.CADDRESS1              as CADDRESS1,";
                lcSql += "	       TBLFIRMCREATION.CADDRESS2              as CADDRESS2,";
                lcSql += "	       TBLFIRMCREATION.CADDRESS3              as CADDRESS3,";
                lcSql += "	       TBLFIRMCREATION.CBACKUPREMINDER        as CBACKUPREMINDER,";
                lcSql += "	       TBLFIRMCREATION.CSTARTFINANCIALYEAR    as CSTARTFINANCIALYEAR,";
                lcSql += "	       TBLFIRMCREATION.CENDFINANCIALYEAR      as CENDFINANCIALYEAR,";
                lcSql += "	       TBLFIRMCREATION.CDATADRIVE             as CDATADRIVE,";
                lcSql += "	       TBLFIRMCREATION.CDATADIRECTORY         as CDATADIRECTORY,";
                lcSql += "	       TBLFIRMCREATION.CCONNECTION            as CCONNECTION,";
                lcSql += "	       TBLFIRMCREATION.CDATASOURCENAME        as CDATASOURCENAME,";
                lcSql += "	       TBLFIRMCREATION.CDATASTORE             as CDATASTORE,";
                lcSql += "	       TBLFIRMCREATION.CSHORTNAME             as CSHORTNAME,";
                lcSql += "	       TBLFIRMCREATION.CREGADDRESS1           as CREGADDRESS1,";
                lcSql += "	       TBLFIRMCREATION.CREGADDRESS2           as CREGADDRESS2,";
                lcSql += "	       TBLFIRMCREATION.CREGADDRESS3           as CREGADDRESS3,";
                lcSql += "	       TBLFIRMCREATION.NCOMMODITY             as NCOMMODITY,";
                lcSql += "	       TBLFIRMCREATION.CEMAILID               as CEMAILID,";
                lcSql += "	       TBLFIRMCREATION.CFAXNUMBER             as CFAXNUMBER,";
                lcSql += "	       TBLFIRMCREATION.CTELEPHONENUMBER       as CTELEPHONENUMBER,";
                lcSql += "	       TBLFIRMCREATION.NIGNORERISKTRADE       as NIGNORERISKTRADE,";
                lcSql += "	       TBLFIRMCREATION.NIGNORERISKFINANCIAL   as NIGNORERISKFINANCIAL,";
                lcSql += "	       TBLFIRMCREATION.NIGNORERISKBENEFICIARY as NIGNORERISKBENEFICIARY,";
                lcSql += "	       TBLFIRMCREATION.NIGNOREMASTERPICKUP    as NIGNOREMASTERPICKUP,";
                lcSql += "	       TBLFIRMCREATION.CCOMPLIANCEOFFICER     as CCOMPLIANCEOFFICER,";
                lcSql += "	       TBLFIRMCREATION.CCOMPLIANCEEMAILID     as CCOMPLIANCEEMAILID,";
                lcSql += "	       TBLFIRMCREATION.CCOMPLIANCECONTACT     as CCOMPLIANCECONTACT,";
                lcSql += "	       TBLFIRMCREATION.NNBFCFIRM              as NNBFCFIRM,";
                lcSql += "	       TBLFIRMCREATION.CTECHTELNUMBER         as CTECHTELNUMBER,";
                lcSql += "	       TBLFIRMCREATION.CTECHEMAILID           as CTECHEMAILID,";
                lcSql += "	       TBLFIRMCREATION.CCUSTTELNUMBER         as CCUSTTELNUMBER,";
                lcSql += "	       TBLFIRMCREATION.CCUSTEMAILID           as CCUSTEMAILID,";
                lcSql += "	       TBLFIRMCREATION.NCLIENTLEVEL           as NCLIENTLEVEL,";
                lcSql += "	       TBLFIRMCREATION.NIGNORETERMINALPICKUP  as NIGNORETERMINALPICKUP, ";
                lcSql += "	       tblsetupparameters.ccinnumber          as CCINNUMBER ";
                // The comma join means a firm with no tblsetupparameters row returns nothing, even
                // when its firm row exists.
                lcSql += "	  From TBLFIRMCREATION TBLFIRMCREATION  , tblsetupparameters tblsetupparameters ";
                lcSql = lcSql + "	 Where TBLFIRMCREATION.CUSERFIRMCODE = :pFirm";
                lcSql += "	 and TBLFIRMCREATION.CUSERFIRMCODE = tblsetupparameters.cfirmnumber ";

                string lcLogin = System.Configuration.ConfigurationManager.AppSettings["gcUserName"];
                string lcPwd = System.Configuration.ConfigurationManager.AppSettings["gcUserPass"];
                string lcSchema = System.Configuration.ConfigurationManager.AppSettings["DBName"];
                string lcDataSource = string.Format("User Id={0};Password={1};Data Source={2};Pooling=FALSE;", lcLogin, lcPwd, lcSchema);
                OracleDataAdapter loDataAdapter = new OracleDataAdapter(lcSql, lcDataSource);
                loDataAdapter.SelectCommand.BindByName = true;
                loDataAdapter.SelectCommand.Parameters.Add(new OracleParameter("pFirm", tcFirmFilter));
                loDataAdapter.Fill(loDataTable);


                if (loDataTable.Rows.Count > 0)
                {
                    return loDataTable;

                }
                else
                {
                    return new DataTable();
                }

            }
            catch (Exception)
            {
                return new DataTable();
            }
        }
        /// <summary>
        /// Lists the client's contracts in firm gcFirmnumber between the two dates, optionally for
        /// one exchange, and hands them to DigtalContract to fetch and extract the stored files. It
        /// returns the path of the last extracted file. When no contract or no stored file matches,
        /// DigtalContract throws, and this method logs the error and returns null.
        /// </summary>
        public string getContractDetails(DateTime tdStartdate, DateTime tdEnddate, string tcExchangecode, string tcClientcode, string tcFirmFilter, Velmera.ldclasslibrary loVelmera, AldeRia.ldclasslibrary loAldeRia)
        {
            string lcSql = string.Empty;
            DataTable loDataTable = new DataTable();
            try
            {
                lcSql += "Select Distinct Contract.Exchange              as Exchange,";
                lcSql += "                Exgroup.Booktype               as Booktype,";
                lcSql += "                Contract.Vallan                as Settle,";
                lcSql += "                Contract.Contract              as Contract,";
                lcSql += "                Contract.ContractDate          as ContDate,";
                lcSql += "                Tblproduct.Cproductdescription as PRODDESCRIPTION,";
                lcSql += "                Tblproduct.NPRODUCTCODE        as PRODUCT,";
                lcSql += "                Contract.Code                  as Clientcode ,";
                // The terminal code from ldfibs feeds one of the file-name patterns in
                // DigtalContract.
                lcSql += "                 ldfibs.ctermcode as cTermCode ";
                lcSql += "  From Exgroup, Contract, Tblproduct , ldfibs";

                lcSql = lcSql + " where Contract.Firmnumber = :pFirm";
                lcSql = lcSql + "   and Contract.Code = :pClient";
                // The dates are embedded as text and parsed by to_date, as in getBalance.
                lcSql = lcSql + "   and Contract.Contractdate >= to_date('" + tdStartdate.ToString("dd/MM/yyyy") + "', 'dd/mm/yyyy')";
                lcSql = lcSql + "   and Contract.Contractdate <= to_date('" + tdEnddate.ToString("dd/MM/yyyy") + "', 'dd/mm/yyyy')";
                lcSql += "  and contract.code = ldfibs.oowncode ";
                lcSql += "  and contract.Firmnumber = ldfibs.firmnumber ";
                lcSql += "   and Tblproduct.cFirmnumber = Contract.Firmnumber";
                lcSql += "   and Contract.Nproductcode = Tblproduct.NPRODUCTCODE";
                lcSql += "   and Contract.Exchange = Exgroup.Code";
                lcSql += "   and Contract.Egroup = Exgroup.Groupcode";
                // The exchange filter and its parameter are both added only for a non-empty code,
                // and the bound value is trimmed.
                if (!string.IsNullOrEmpty(tcExchangecode))
                {
                    lcSql = lcSql + "   and Contract.Exchange = :pExch";
                }

                // Excludes rows whose contract value, read as text, begins with a minus sign.
                lcSql += "   and substr(Contract, 1, 1) <> '-'";
                lcSql += " Order By ContDate";
                // The SQL text is appended to Digital_log.Txt on every call. Bound values such as
                // the client code do not appear in it.
                File.AppendAllText(AppDomain.CurrentDomain.BaseDirectory + "Digital_log.Txt", lcSql  + Environment.NewLine);
                OracleDataAdapter loDataAdapter = new OracleDataAdapter(lcSql, loVelmera.gcConn);
                loDataAdapter.SelectCommand.BindByName = true;
                loDataAdapter.SelectCommand.Parameters.Add(new OracleParameter("pFirm", loVelmera.gcFirmnumber));
                loDataAdapter.SelectCommand.Parameters.Add(new OracleParameter("pClient", tcClientcode));
                if (!string.IsNullOrEmpty(tcExchangecode))
                {
                    loDataAdapter.SelectCommand.Parameters.Add(new OracleParameter("pExch", tcExchangecode.Trim()));
                }
                loVelmera.moDataadapter = loDataAdapter;
                loVelmera.moDataadapter.Fill(loDataTable);


                // FillDigitalContract reads these rows by their upper-case aliases, so any alias
                // change here must be matched there.
                List<DigitalContract> loContracts = FillDigitalContract(loDataTable);

                // Files are written to the Download folder under the base directory, which must
                // already exist for the file writes to succeed.
                return DigtalContract(loContracts, AppDomain.CurrentDomain.BaseDirectory + "\\Download", tcFirmFilter);
            }
            catch (Exception ex)
            {
                string lcErrLineNo = string.Empty;
                if (System.Text.RegularExpressions.Regex.IsMatch(ex.StackTrace, ":line"))
                {
                    if (System.Text.RegularExpressions.Regex.Match(ex.StackTrace, ":line").Index > 0)
                    {
                        lcErrLineNo = ex.StackTrace.Substring(ex.StackTrace.IndexOf(":line ", 0) + 6);
                    }
                }

                loVelmera.gcErrormessage = "01~Error Description : " + ex.Message + System.Environment.NewLine + "Method : " + System.Reflection.MethodBase.GetCurrentMethod().Name + "Line No : " + lcErrLineNo;
                loVelmera.WriteToErrorLog(System.Reflection.MethodBase.GetCurrentMethod().Name, ex.StackTrace, loVelmera.gcErrormessage, "", " ", lcSql);

                if (loVelmera.gcConn.State == ConnectionState.Open)
                {
                    loVelmera.gcConn.Close();
                }

                // A null return covers both query failures and the "not saved" case; the cause is
                // in loVelmera.gcErrormessage.
                return null;
            }
        }


        /// <summary>
        /// Opens a pooled connection to the LDDigtalDataString source as the CLLVL user. For each
        /// contract it builds file-name patterns and selects every matching stored file in one
        /// query. Each file is written to tcFileLocation as a zip, extracted, and its PDF renamed
        /// with a tick-count suffix. It returns the last renamed path. The method has no catch, so
        /// every exception reaches the caller after the connection is closed.
        /// </summary>
        public string DigtalContract(List<DigitalContract> _DigCont, string tcFileLocation, string p_firmnumber)
        {

            OracleConnection loMTConnection = null;

            try
            {
                string loMTConnectionString = null;
                loMTConnection = new OracleConnection();
                string lcCllvlPass = "<cllvl-password>";
                // The built-in default password is replaced by gcCllvlPass whenever that setting
                // is non-blank.
                if (System.Configuration.ConfigurationManager.AppSettings["gcCllvlPass"] != null && !string.IsNullOrWhiteSpace(System.Configuration.ConfigurationManager.AppSettings["gcCllvlPass"]))
                    lcCllvlPass = System.Configuration.ConfigurationManager.AppSettings["gcCllvlPass"];
                // Without a non-blank LDDigtalDataString setting the connection string stays null,
                // so the Open call throws.
                if (System.Configuration.ConfigurationManager.AppSettings["LDDigtalDataString"] != null && !string.IsNullOrWhiteSpace(System.Configuration.ConfigurationManager.AppSettings["LDDigtalDataString"]))
                    loMTConnectionString = "Data Source=" + System.Configuration.ConfigurationManager.AppSettings["LDDigtalDataString"] + ";User Id=CLLVL;Password=" + lcCllvlPass + ";Enlist=false;Pooling=TRUE;";

                loMTConnection = new OracleConnection(loMTConnectionString);
                loMTConnection.Open();




                string lcSql = string.Empty;

                // The firm is bound from p_firmnumber, which getContractDetails passes from its
                // tcFirmFilter, not gcFirmnumber.
                lcSql = lcSql + "Select Pscannedimage,CFilename From tblscannedimage tblscannedimage Where  cFirmnumber=:pFirm ";
                lcSql = lcSql + "And cClientcode=:pClient ";
                lcSql = lcSql + "And (";

                // Holds the bound values in the order their pFile numbers were written into the
                // SQL.
                List<string> loFilePatterns = new List<string>();
                // An empty contract list fails below when _DigCont[0] is read, so this method
                // needs at least one contract.
                foreach (DigitalContract dData in _DigCont)
                {
                    // BookType must equal FUTURES exactly, untrimmed. MCX futures use one pattern
                    // with the client code ahead of the date.
                    if (dData.Exchange.Trim() == "MCX" && dData.BookType == "FUTURES")
                    {
                        loFilePatterns.Add(string.Format("CN_{0}_{1}_{2}%", dData.Clientcode.Trim(), dData.ContDate.ToString("yyyyMMdd"), dData.Exchange.Trim()));
                        // The placeholder number is the pattern's index in loFilePatterns. The
                        // loop below binds pFile0..pFileN in the same order, so the two must stay
                        // aligned.
                        lcSql = lcSql + string.Format("cFilename like :pFile{0} Or ", loFilePatterns.Count - 1);
                    }
                    else
                    {
                        // Other contracts get four patterns, with the date written as yyyyMMdd.
                        // For client C01, exchange NSE, contract 12, product 3 and terminal T9,
                        // they are CN_<date>_C01_NSE12_3.zip, CN_<date>_C01_%MER%,
                        // CN_C01_<date>_NSE% and CN_<date>_T9_%MER%.
                        loFilePatterns.Add(string.Format("CN_{0}_{1}_{2}{3}_{4}.zip", dData.ContDate.ToString("yyyyMMdd"), dData.Clientcode.Trim(), dData.Exchange.Trim(), dData.Contract, dData.Product));
                        loFilePatterns.Add(string.Format("CN_{0}_{1}_%MER%", dData.ContDate.ToString("yyyyMMdd"), dData.Clientcode.Trim()));
                        loFilePatterns.Add(string.Format("CN_{1}_{0}_{2}%", dData.ContDate.ToString("yyyyMMdd"), dData.Clientcode.Trim(), dData.Exchange.Trim()));
                        loFilePatterns.Add(string.Format("CN_{0}_{1}_%MER%", dData.ContDate.ToString("yyyyMMdd"), dData.TermCode));
                        // The four patterns just added start at this index. For example, after one
                        // MCX pattern the count is 5, so these four become pFile1 to pFile4.
                        int liFirst = loFilePatterns.Count - 4;
                        // The first pattern is matched exactly and the other three with LIKE.
                        // Every group ends with a trailing "or ", which the trim below relies on.
                        lcSql = lcSql + string.Format("cFilename=:pFile{0} Or  cFilename like :pFile{1}  Or cFilename like :pFile{2} Or cFilename like :pFile{3} or ", liFirst, liFirst + 1, liFirst + 2, liFirst + 3);
                    }
                }
                // This drops the last three characters, the trailing "Or " or "or " with its
                // spaces, and closes the bracket opened above.
                lcSql = lcSql.Substring(0,lcSql.Length - 3) + ")";
                // Logs the finished SQL text; the bound values are not included.
                File.AppendAllText(AppDomain.CurrentDomain.BaseDirectory + "Digital_log.Txt", lcSql + Environment.NewLine);
                OracleDataAdapter loDataAdapter = new OracleDataAdapter(lcSql, loMTConnection);
                loDataAdapter.SelectCommand.BindByName = true;
                loDataAdapter.SelectCommand.Parameters.Add(new OracleParameter("pFirm", p_firmnumber));
                // All patterns are filtered by the first contract's client code.
                // getContractDetails queries a single client code, so every contract it passes
                // carries the same one.
                loDataAdapter.SelectCommand.Parameters.Add(new OracleParameter("pClient", _DigCont[0].Clientcode));
                for (int liIndex = 0; liIndex < loFilePatterns.Count; liIndex++)
                {
                    loDataAdapter.SelectCommand.Parameters.Add(new OracleParameter("pFile" + liIndex, loFilePatterns[liIndex]));
                }
                DataTable loDataTable = new DataTable();
                loDataAdapter.Fill(loDataTable);
                // This exception has no handler in this method. The finally block closes the
                // connection, and the caller's catch records the message.
                if (loDataTable.Rows.Count < 1)
                    throw new Exception("01~Digital Contract has not been saved in Database");



                string lcFileName = string.Empty;
                // Each stored file is processed in turn, and only the name from the last row
                // survives.
                foreach (DataRow dr in loDataTable.Rows)
                {
                    byte[] imageData;

                    // FileMode.Create overwrites an existing file of the same name in the folder.
                    FileStream lofileStream = new System.IO.FileStream(tcFileLocation + "\\" + dr["cFilename"], FileMode.Create, FileAccess.ReadWrite);
                    Chilkat.Zip zip = new Chilkat.Zip();
                    bool success = zip.UnlockComponent("<chilkat-unlock-code>");

                    // The column lookup is case-insensitive, so the lower-case name finds
                    // Pscannedimage.
                    imageData = (byte[])dr["pscannedimage"];

                    // The stream is closed before the zip is opened, so the file is complete and
                    // no longer held open.
                    lofileStream.Write(imageData, 0, imageData.Length);
                    lofileStream.Close();

                    //Unzip file 
                    string zipFileName = tcFileLocation + "\\" + dr["cFilename"];
                    zip.OpenZip(zipFileName);
                    // Extracts into the same folder. The steps below assume the extracted file has
                    // the zip's name with its extension changed.
                    zip.Unzip(tcFileLocation);
                    zip.CloseZip();
                    // A missing or blank PdfExt setting defaults to ".Pdf".
                    string lcPdfExt = System.Configuration.ConfigurationManager.AppSettings["PdfExt"];
                    if (string.IsNullOrWhiteSpace(lcPdfExt))
                    {
                        lcPdfExt = ".Pdf";
                    }
                    // The whole path is upper-cased before the swap; for example, "...\cn_x.zip"
                    // becomes "...\CN_X.Pdf".
                    zipFileName = zipFileName.ToUpper().Replace(".ZIP", lcPdfExt);
                    if (zipFileName.ToUpper().IndexOf(".PDF.PDF") != 0)
                    {
                        // A zip named like X.pdf.zip turns into X.PDF.PDF after the swap. An
                        // existing single-extension file is used as it is; otherwise the extracted
                        // file is renamed to the single-extension name.
                        if (System.IO.File.Exists(zipFileName.ToUpper().Replace(".PDF.PDF", ".pdf")))
                        {
                            zipFileName = zipFileName.ToUpper().Replace(".PDF.PDF", ".pdf");
                        }
                        else
                        {
                            System.IO.File.Move(zipFileName, zipFileName.ToUpper().Replace(".PDF.PDF", ".pdf"));
                            zipFileName = zipFileName.ToUpper().Replace(".PDF.PDF", ".pdf");
                        }
                    }


                    // Inserts the current tick count before ".PDF", turning CN_X.PDF into CN_X
                    // followed by the ticks and ".PDF". Later calls for the same contract
                    // therefore do not collide with earlier output.
                    string lcNonDupFileName = zipFileName.ToUpper().Replace(".PDF", DateTime.Now.Ticks.ToString() + ".PDF");
                    System.IO.File.Move(zipFileName, lcNonDupFileName);

                    // Only the last processed row's path is kept and returned.
                    lcFileName = lcNonDupFileName;
                }



                // With exactly one stored file this is that file's renamed path. With several, the
                // earlier files stay in the folder but are not reported.
                return lcFileName;
            }
            finally
            {
                // Runs on success and on every exception. The connection object exists from the
                // start of the try block, so Close always has an object to act on, opened or not.
                loMTConnection.Close();
                loMTConnection = null;
            }
        }
        /// <summary>
        /// Maps each contract row to a DigitalContract by the upper-case aliases from
        /// getContractDetails. Convert.ToString turns DBNull into an empty string, while the
        /// numeric and date conversions throw on DBNull or bad text. ToList runs the mapping at
        /// once, so such errors surface here. Only TermCode is trimmed; the exchange and client
        /// code are trimmed later where they are used.
        /// </summary>
        public List<DigitalContract> FillDigitalContract(DataTable vdataTable)
        {
            return vdataTable.Rows
                .Cast<DataRow>()
            .Select(Dr => new DigitalContract
            {
                Clientcode = Convert.ToString(Dr["CLIENTCODE"]),
                Exchange = Convert.ToString(Dr["EXCHANGE"]),
                BookType = Convert.ToString(Dr["BOOKTYPE"]),
                Settle = Convert.ToInt32(Dr["SETTLE"]),
                Contract = Convert.ToDouble(Dr["CONTRACT"]),
                ContDate = Convert.ToDateTime(Dr["CONTDATE"]),
                Product = Convert.ToInt32(Dr["PRODUCT"]),
                ProdDescription = Convert.ToString(Dr["PRODDESCRIPTION"]),
                TermCode = Convert.ToString(Dr["CTERMCODE"]).Trim()
            }).ToList();
        }
        /// <summary>
        /// Inserts one row into tblOptionaccess recording the firm, user, option name and caller
        /// address, with fixed values 1 and 10. It connects with the configured credentials and
        /// needs a current HTTP request.
        /// </summary>
        private void UpdateApiAccess(string tcFirmNumber, string tcUserName, string tcOptionName)
        {


            // HttpContext.Current is null outside an HTTP request, so reading Request then throws
            // before any database work.
            string lcTerminalName = System.Web.HttpContext.Current.Request.UserHostAddress;

            string lcSchema = ConfigurationManager.AppSettings["DBName"];
            string lcLogin = ConfigurationManager.AppSettings["gcUserName"];
            string lcPwd = ConfigurationManager.AppSettings["gcUserPass"];
            string lcSql;

            lcSql = "Insert into tblOptionaccess (cFirmnumber,cOperator,cMenuLevelname,cMenuname,nAspuniqueid,cLoginComputer,nAccessedfrom) values ";
            // nvl stores a single space when the bound terminal value is null.
            lcSql = lcSql + "(:pFirm,:pUser,' ',:pOption,1,nvl(:pTerminal,' '),10)";

            string lcDataSource = string.Format("Data Source={0};User Id={1};Password={2};Pooling=False;", lcSchema, lcLogin, lcPwd);
            OracleConnection loConnection = new OracleConnection(lcDataSource);
            if (loConnection.State == ConnectionState.Closed) { loConnection.Open(); }

            OracleCommand loCommand = loConnection.CreateCommand();
            loCommand.CommandText = lcSql;
            loCommand.Connection = loConnection;
            loCommand.BindByName = true;
            loCommand.Parameters.Add(new OracleParameter("pFirm", tcFirmNumber));
            loCommand.Parameters.Add(new OracleParameter("pUser", tcUserName));
            loCommand.Parameters.Add(new OracleParameter("pOption", tcOptionName));
            // A null address is sent as DBNull, which the nvl in the insert turns into a space.
            loCommand.Parameters.Add(new OracleParameter("pTerminal", (object)lcTerminalName ?? DBNull.Value));
            // The connection is closed whether or not the insert succeeds, and any insert error
            // still propagates to the caller.
            try
            {
                loCommand.ExecuteNonQuery();
            }
            finally
            {
                loConnection.Close();
            }


        }


    }

}
