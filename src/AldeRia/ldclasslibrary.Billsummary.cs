/*
 * Builds and runs one Oracle query that lists bills per client, exchange, book type and
 * settlement, with ledger balances, pay-in dates, contact numbers and reporting-hierarchy names.
 * For two output modes it also writes composed SMS text into the cSmsmessage column. Billsummary
 * first checks the session, then turns the session's branch and client-filter arrays into SQL
 * fragments. It reads the firm short name and the SMS template with its provider, then picks one
 * of four query shapes from the output mode and the JV flag. Status goes back through
 * loVelmera.gcErrormessage as "99~count" or "01~reason", and the shared connection is closed
 * before every return after the first check.
 */
using System;
using System.Data;
using System.Linq;
using System.Text;
using System.Security.Cryptography;
using System.Web;
using Chilkat;
using System.Linq.Expressions;
using Oracle.ManagedDataAccess.Client;
using System.Diagnostics;
using System.Reflection;
using System.Text.RegularExpressions;
using Encoding = System.Text.Encoding;
using Velmera;

namespace AldeRia
{
    public partial class ldclasslibrary
    {
        /// <summary>
        /// Returns one row per matched bill, or null on any failure. tcBillsumfilter and
        /// tcLedgersumfilter are raw SQL fragments pasted into WHERE clauses. tdLedgerdate caps the
        /// ledger balance totals. A tnClearbalance other than 0 switches to the bank-reconciled
        /// balance rule. tnAngleselection picks the query by its absolute value. A tnIncludejv
        /// other than 0 nets special ledger entries into the bill amounts. tdTransactiondate only
        /// fills the %15 placeholder.
        /// </summary>
        public DataTable Billsummary(string tcBackend, int tnDatasessionid, string tcDbfalias, int tnIncludejv, int tnAngleselection, string tcBillsumfilter,
                                     string tcLedgersumfilter, DateTime tdLedgerdate, Velmera.ldclasslibrary loVelmera, int tnClearbalance, DateTime tdTransactiondate)
        {
            // Declared outside the try block so the catch handler can pass the last assigned query
            // to the error log. It holds, in turn, the firm query, the SMS lookup query and
            // finally the bill query, so a failed Fill is logged with the statement that failed.
            string lcSqlcommand = string.Empty;
            // Receives the bill rows. The SMS step below writes into its cSmsmessage column in
            // place before the table is returned.
            DataTable loRsmst = new DataTable();

            try
            {

                #region Initial Checks
                // If open connection is not present return out.
                if (loVelmera.gcConn.State != ConnectionState.Open)
                {
                    loVelmera.gcErrormessage = "01~Active Connection not Established. Establish using Initconnection method Active Connection Problem";
                    return null;
                }
                // Make sure you are using a 64-bit process on a 64-bit version os Windows...
                if (Environment.Is64BitOperatingSystem && Environment.Is64BitProcess == false)
                {
                    loVelmera.gcErrormessage = "01~64 Bit Dll is required to run on 64 bit Operating System.";
                    if (loVelmera.gcConn.State == ConnectionState.Open)
                    {
                        loVelmera.gcConn.Close();
                    }
                    return null;
                }

                // The settlement filter is required because it is pasted verbatim after other
                // conditions in several WHERE clauses. It must be a complete fragment that starts
                // with "and". It may refer only to Billsum columns, since one place it lands is a
                // CTE whose only table is Billsum. A value of only spaces passes this test.
                if (string.IsNullOrEmpty(tcBillsumfilter) == true)
                {
                    loVelmera.gcErrormessage = "01~Settlement filter cannot be Left Empty.";
                    if (loVelmera.gcConn.State == ConnectionState.Open)
                    {
                        loVelmera.gcConn.Close();
                    }
                    return null;
                }

                #endregion Initial Checks

                #region Declarations
                //Declarations
                string lcSearchfibsacct = "";
                // Each of the three fragments is either empty or starts with " and ".
                // lcSearchfibsacct limits Billsum.Brcode, lcSearchled limits Ledger.Branchcode,
                // and lcSearchfamily limits Ldfibs client-grouping columns. They stay empty, so no
                // branch limit applies, unless the branch test below matches.
                string lcSearchfamily = string.Empty;
                string lcSearchled = string.Empty;
                // Row index of the SMS loop. It is read again after the loop, where lnFetch - 1 is
                // the last row.
                int lnFetch = 0;

                #endregion Declarations

                #region Subbroker HO branch
                /////subbroker code
                if (loVelmera.gcBranchid.Substring(0, 1) == "T" && loVelmera.gcBranchid != "TCPIP")
                {
                    // With gnSubho equal to 1 the login covers the sub-branches in the session
                    // arrays. Otherwise it is limited to its own gcBranchcode (see the else part
                    // below).
                    if (loVelmera.gnSubho == 1)
                    {
                        int lnCnt = 0;
                        // Up to 75 sub-branch codes, or an individual login, are written out as an
                        // OR list. Example: gaSubbranchho = {"B1","B2"} gives " and (
                        // Billsum.Brcode='B1'  or  Billsum.Brcode='B2' )", and the same shape is
                        // built for Ledger.Branchcode. Longer lists with a shared login use a
                        // tblSubbranch subquery instead.
                        if (loVelmera.gaSubbranchho.Length <= 75 || loVelmera.gnIndividuallogin == 1)
                        {
                            lcSearchfibsacct = " and ( ";
                            lcSearchled = " and ( ";
                            lnCnt = 0;
                            for (lnCnt = 0; lnCnt <= loVelmera.gaSubbranchho.Length - 1; lnCnt++)
                            {
                                lcSearchfibsacct = lcSearchfibsacct + " Billsum.Brcode='" + loVelmera.gaSubbranchho[lnCnt] + "' ";
                                lcSearchled = lcSearchled + " Ledger.Branchcode='" + loVelmera.gaSubbranchho[lnCnt] + "' ";
                                // A blank next entry ends the list early: the parenthesis is
                                // closed and the loop stops, so every code after the first blank
                                // is ignored. With {"B1","","B3"} only B1 is kept. When there is
                                // no next entry, the current code closes the parenthesis.
                                if (lnCnt + 1 <= loVelmera.gaSubbranchho.Length - 1)
                                {
                                    if (loVelmera.gaSubbranchho[lnCnt + 1].Trim() != string.Empty)
                                    {
                                        lcSearchfibsacct += " or ";
                                        lcSearchled += " or ";
                                    }
                                    else
                                    {
                                        lcSearchfibsacct += ")";
                                        lcSearchled += ")";
                                        break;
                                    }
                                }
                                else
                                {
                                    lcSearchfibsacct += ")";
                                    lcSearchled += ")";
                                }
                            }
                            /////following is for filter client
                            if (loVelmera.gnFamilyfilter == 1 || loVelmera.gnSubFamilyfilter == 1 || loVelmera.gnDealerfilter == 1 || loVelmera.gnTeamleaderfilter == 1 ||
                                loVelmera.gnIntroducerfilter == 1 || loVelmera.gnRelationshipfilter == 1 || loVelmera.gnCurDealerfilter == 1 || loVelmera.gnCrossdealerfilter == 1)
                            {
                                lnCnt = 0;
                                lcSearchfamily += " and (";
                                lnCnt = 0;
                                for (lnCnt = 0; lnCnt <= loVelmera.gaSubbranchcode.Length - 1; lnCnt++)
                                {
                                    // Only one column is used even when several flags are set, in
                                    // this order: Family, SubFamily, Dealercode, cCurDealercode,
                                    // the cross-dealer pair, cTeamleader, cIntroducercode.
                                    // cRelationshipcode is the fallback. Example: gnDealerfilter
                                    // and gnTeamleaderfilter both 1 give only Dealercode tests.
                                    if (loVelmera.gnFamilyfilter == 1)
                                    {
                                        lcSearchfamily = lcSearchfamily + " Ldfibs.Family='" + loVelmera.gaSubbranchcode[lnCnt] + "' ";
                                    }
                                    else if (loVelmera.gnSubFamilyfilter == 1)
                                    {
                                        lcSearchfamily = lcSearchfamily + " Ldfibs.Subfamily='" + loVelmera.gaSubbranchcode[lnCnt] + "' ";
                                    }
                                    else if (loVelmera.gnDealerfilter == 1)
                                    {
                                        lcSearchfamily = lcSearchfamily + " Ldfibs.Dealercode='" + loVelmera.gaSubbranchcode[lnCnt] + "' ";
                                    }
                                    else if (loVelmera.gnCurDealerfilter == 1)
                                    {
                                        lcSearchfamily = lcSearchfamily + " Ldfibs.cCurDealercode='" + loVelmera.gaSubbranchcode[lnCnt] + "' ";
                                    }
                                    else if (loVelmera.gnCrossdealerfilter == 1)
                                    {
                                        // Cross-dealer adds two ORed tests per code, matching a
                                        // client whose Dealercode or cCurDealercode is that code.
                                        // All terms sit inside the single outer parenthesis, so
                                        // the whole OR chain stays grouped against the other AND
                                        // conditions.
                                        lcSearchfamily = lcSearchfamily + " Ldfibs.Dealercode='" + loVelmera.gaSubbranchcode[lnCnt] + "' or Ldfibs.cCurDealercode='" + loVelmera.gaSubbranchcode[lnCnt] + "' ";
                                    }
                                    else if (loVelmera.gnTeamleaderfilter == 1)
                                    {
                                        lcSearchfamily = lcSearchfamily + " Ldfibs.cTeamleader='" + loVelmera.gaSubbranchcode[lnCnt] + "' ";
                                    }
                                    else if (loVelmera.gnIntroducerfilter == 1)
                                    {
                                        lcSearchfamily = lcSearchfamily + " Ldfibs.cIntroducercode='" + loVelmera.gaSubbranchcode[lnCnt] + "' ";
                                    }
                                    else
                                        lcSearchfamily = lcSearchfamily + " Ldfibs.cRelationshipcode='" + loVelmera.gaSubbranchcode[lnCnt] + "' ";
                                    // Same stopping rule as the branch list: a blank next code
                                    // closes the parenthesis and ends the loop.
                                    if (lnCnt + 1 <= loVelmera.gaSubbranchcode.Length - 1)
                                    {
                                        if (loVelmera.gaSubbranchcode[lnCnt + 1].Trim() != string.Empty)
                                        {
                                            lcSearchfamily += " or ";
                                        }
                                        else
                                        {
                                            lcSearchfamily += ")";
                                            break;
                                        }
                                    }
                                    else
                                    {
                                        lcSearchfamily += ")";
                                    }
                                }
                            }
                        }
                        else
                        {
                            // More than 75 sub-branches with a shared login: Oracle takes the
                            // codes from tblSubbranch rows for this firm and operator flagged
                            // cAllowLdLogin='Y'. No client-grouping filter is built on this path,
                            // so lcSearchfamily stays empty.
                            lcSearchfibsacct = " and Billsum.Brcode in (Select tblSubbranch.cBranchcode From tblSubbranch tblSubbranch ";
                            lcSearchfibsacct += "    Where tblSubbranch.cFirmnumber='" + loVelmera.gcFirmnumber + "' and tblSubbranch.cOperator='" + loVelmera.gcUserid + "' ";
                            lcSearchfibsacct += "      and tblSubbranch.cAllowLdLogin='Y') ";
                            lcSearchled = " and Ledger.Branchcode in (Select tblSubbranch.cBranchcode From tblSubbranch tblSubbranch ";
                            lcSearchled += "    Where tblSubbranch.cFirmnumber='" + loVelmera.gcFirmnumber + "' and tblSubbranch.cOperator='" + loVelmera.gcUserid + "' ";
                            lcSearchled += "      and tblSubbranch.cAllowLdLogin='Y') ";
                        }
                    }
                    else
                    {
                        // A T-prefixed branch without sub-branch rights sees only its own branch
                        // code, for both bills and ledger entries.
                        lcSearchfibsacct = " and Billsum.Brcode='" + loVelmera.gcBranchcode + "' ";
                        lcSearchled = " and Ledger.Branchcode='" + loVelmera.gcBranchcode + "' ";
                    }
                }
                /////subbroker code end
                #endregion Subbroker HO branch

                #region Firm Load
                DataTable loRsFirm = new DataTable();
                // The firm short name fills the %10 placeholder in SMS templates. Only Rows[0] is
                // read, and only on the template path. A firm with no row then raises an index
                // error, which ends in the catch handler.
                lcSqlcommand = "Select tblFirmcreation.cshortname as cShortname ";
                lcSqlcommand += "      From tblFirmcreation tblFirmcreation ";
                lcSqlcommand += "Where tblFirmcreation.cUserFirmcode='" + loVelmera.gcFirmnumber + "' ";
                // Each query gets a new adapter stored on the shared loVelmera object, replacing
                // the previous one. Fill runs on the connection that the first check found open.
                loVelmera.moDataadapter = new OracleDataAdapter(lcSqlcommand, loVelmera.gcConn);
                loVelmera.moDataadapter.Fill(loRsFirm);

                #endregion Firm

                #region SMS Parameter
                DataTable loRsSms = new DataTable();
                // Reads the SMS template for report code 1: the per-bill body, header and footer
                // texts, plus the firm's configured provider. Nvl turns a missing provider into 0.
                lcSqlcommand = "Select tblsmsmessagelookup.cSmsmessage as cSmsmessage, ";
                lcSqlcommand += "      tblsmsmessagelookup.cHeaderSmsmessage as cHeaderSmsmessage, ";
                lcSqlcommand += "      tblsmsmessagelookup.cFooterSmsmessage as cFooterSmsmessage, ";
                lcSqlcommand += "      Nvl(tblSetupparameters.nSmsprovider,0) as nSmsProvider ";
                lcSqlcommand += "      From tblsmsmessagelookup tblSmsmessagelookup ";
                // The join condition 1 = 1 pairs every template row with every setup row. The
                // WHERE clause then tests columns from both tables, so rows unmatched on either
                // side are dropped and the result acts as a filtered cross join. Only the first
                // row is used later.
                lcSqlcommand += "           Full Outer Join tblSetupparameters tblSetupparameters ";
                lcSqlcommand += "             On 1 = 1 ";
                lcSqlcommand += "Where tblsmsmessagelookup.nReportcode=1 ";
                // Setup rows are matched on the string firm number and the string financial year.
                // The ledger queries below use the numeric gnFinancialyear instead.
                lcSqlcommand += "  and tblSetupparameters.cFirmnumber='" + loVelmera.gcFirmnumber + "' ";
                lcSqlcommand += "  and tblSetupparameters.cFayear='" + loVelmera.gcFinancialyear + "' ";
                loVelmera.moDataadapter = new OracleDataAdapter(lcSqlcommand, loVelmera.gcConn);
                loVelmera.moDataadapter.Fill(loRsSms);

                // Without a template and setup row for this firm and year the method stops,
                // because Rows[0] of this table is read later without any further check.
                if (loRsSms.Rows.Count == 0)
                {
                    loVelmera.gcErrormessage = "01~SMS Message Lookup Table has no rows.";
                    if (loVelmera.gcConn.State == ConnectionState.Open)
                    {
                        loVelmera.gcConn.Close();
                    }
                    return null;
                }
                #endregion SMS Parameter

                #region New Line Character
                string lcNewline = string.Empty;
                // The provider number decides how a line break is written inside message text.
                // Convert.ToUInt32 throws on a negative value, which leads to the catch handler.
                switch (Convert.ToUInt32(loRsSms.Rows[0]["nSmsProvider"]))
                {
                    case (uint)Velmera.ldclasslibrary.SMSProvider.Unspecified:
                        // The Unspecified provider gets the "§" character as its line separator.
                        lcNewline = "§";
                        break;
                    case (uint)Velmera.ldclasslibrary.SMSProvider.BulsatechLTD:
                    case (uint)Velmera.ldclasslibrary.SMSProvider.SmartGatewayNpin:
                    case (uint)Velmera.ldclasslibrary.SMSProvider.SmartGatewayTransactional:
                        // "%0A" is the URL-encoded line feed. It matches the %26, %40 and %2B
                        // escapes applied to message text later, and the next two cases use the
                        // same token.
                        lcNewline = "%0A";
                        break;
                    case (uint)Velmera.ldclasslibrary.SMSProvider.SmsSenderInternationalDomestic:
                        lcNewline = "%0A";
                        break;
                    case (uint)Velmera.ldclasslibrary.SMSProvider.Airtel:
                        lcNewline = "%0A";
                        break;
                    default:
                        // Any other provider gets the four characters backslash, r, backslash, n.
                        // The doubled C# escapes produce literal backslashes here, not a real
                        // carriage return and line feed.
                        lcNewline = "\\r\\n";
                        break;
                }
                #endregion New Line Character

                #region Billbalance and Total Net Obligation
                // The sign of tnAngleselection is ignored when the query is chosen. The SMS step
                // after the fill compares the raw value, so a negative mode gets the query of its
                // positive counterpart but no composed messages.
                switch (Math.Abs(tnAngleselection))
                {
                    case (int)Velmera.ldclasslibrary.Specifiedoutput.Documentsheet:
                    case (int)Velmera.ldclasslibrary.Specifiedoutput.Bothsheetandsms:
                        // A tnIncludejv of 0 takes bill amounts straight from Billsum. Any other
                        // value takes the shape in the else part, which nets special ledger
                        // entries into each bill.
                        if (tnIncludejv == 0)
                        {
                            #region Slips Generation for Sheet and Sms
                            // tblBillsum here holds only the distinct client codes that pass the
                            // firm, branch and settlement filters. Both balance CTEs join to it,
                            // so ledger sums are computed only for clients that have matching
                            // bills.
                            lcSqlcommand = "With tblBillsum as ";
                            lcSqlcommand += "    (Select /*+ MATERIALIZE */ Distinct ";
                            lcSqlcommand += "            Billsum.Code as cClientcode ";
                            lcSqlcommand += "       From Billsum Billsum ";
                            lcSqlcommand += "     Where Billsum.Firmnumber='" + loVelmera.gcFirmnumber + "' ";
                            lcSqlcommand += " " + lcSearchfibsacct + "" + tcBillsumfilter + "), ";
                            lcSqlcommand += "    tblLedexchbal as ";
                            lcSqlcommand += "     (Select /*+ MATERIALIZE */ Ledger.Oowncode as cClientcode, ";
                            lcSqlcommand += "             Ledger.Exchange as cExchcode, ";
                            // With tnClearbalance other than 0, an entry whose Voucher starts with
                            // "RE" counts only once Bankreco is non-zero; all other entries always
                            // count. Example: an RE entry with Camount 500 and Bankreco 0 adds
                            // nothing, and the same entry with Bankreco 1 adds -500.
                            if (tnClearbalance == 0)
                            {
                                lcSqlcommand += "             Sum(Ledger.Damount-Ledger.Camount) as nLedbalance ";
                            }
                            else
                            {
                                lcSqlcommand += "             Sum(Case ";
                                lcSqlcommand += "                    When Substr(Ledger.Voucher,1,2)='RE' then ";
                                lcSqlcommand += "                         Case ";
                                lcSqlcommand += "                            When Ledger.Bankreco!=0 then ";
                                lcSqlcommand += "                                 Ledger.Damount-Ledger.Camount ";
                                lcSqlcommand += "                            else ";
                                lcSqlcommand += "                                 0 ";
                                lcSqlcommand += "                         end ";
                                lcSqlcommand += "                    else ";
                                lcSqlcommand += "                         Ledger.Damount-Ledger.Camount ";
                                lcSqlcommand += "                 end ) as nLedbalance ";
                            }
                            lcSqlcommand += "      From Ledger Ledger,tblBillsum tblBillsum ";
                            lcSqlcommand += "           Where Ledger.Firmnumber='" + loVelmera.gcFirmnumber + "' ";
                            // Balances include entries up to and including tdLedgerdate within the
                            // session's numeric financial year. Both the C# format and the Oracle
                            // mask read day, month, year. The ledger-side branch fragment is
                            // appended to the client join two lines below.
                            lcSqlcommand += "             and Ledger.Dtoftran<=to_date('" + tdLedgerdate.ToString("dd/MM/yyyy") + "','dd/mm/yyyy') ";
                            lcSqlcommand += "             and Ledger.nFinancialyear = " + loVelmera.gnFinancialyear + " ";
                            lcSqlcommand += "             and Ledger.Oowncode=tblBillsum.cClientcode " + lcSearchled + "";
                            lcSqlcommand += "     Group by ";
                            lcSqlcommand += "           Ledger.Oowncode, ";
                            lcSqlcommand += "           Ledger.Exchange), ";
                            // tblLedbal repeats the same sum without the exchange grouping.
                            // nLedbalance is therefore the client's total over all exchanges,
                            // while nExchledbalance comes from tblLedexchbal per client and
                            // exchange.
                            lcSqlcommand += "    tblLedbal as ";
                            lcSqlcommand += "     (Select /*+ MATERIALIZE */ Ledger.Oowncode as cClientcode, ";
                            if (tnClearbalance == 0)
                            {
                                lcSqlcommand += "             Sum(Ledger.Damount-Ledger.Camount) as nLedbalance ";
                            }
                            else
                            {
                                lcSqlcommand += "             Sum(Case ";
                                lcSqlcommand += "                    When Substr(Ledger.Voucher,1,2)='RE' then ";
                                lcSqlcommand += "                         Case ";
                                lcSqlcommand += "                            When Ledger.Bankreco!=0 then ";
                                lcSqlcommand += "                                 Ledger.Damount-Ledger.Camount ";
                                lcSqlcommand += "                            else ";
                                lcSqlcommand += "                                 0 ";
                                lcSqlcommand += "                         end ";
                                lcSqlcommand += "                    else ";
                                lcSqlcommand += "                         Ledger.Damount-Ledger.Camount ";
                                lcSqlcommand += "                 end ) as nLedbalance ";
                            }
                            lcSqlcommand += "      From Ledger Ledger,tblBillsum tblBillsum ";
                            lcSqlcommand += "           Where Ledger.Firmnumber='" + loVelmera.gcFirmnumber + "' ";
                            lcSqlcommand += "             and Ledger.Dtoftran<=to_date('" + tdLedgerdate.ToString("dd/MM/yyyy") + "','dd/mm/yyyy') ";
                            lcSqlcommand += "             and Ledger.nFinancialyear = " + loVelmera.gnFinancialyear + " ";
                            lcSqlcommand += "             and Ledger.Oowncode=tblBillsum.cClientcode " + lcSearchled + "";
                            lcSqlcommand += "     Group by ";
                            lcSqlcommand += "           Ledger.Oowncode) ";
                            // One output row per Billsum row that survives the joins. The column
                            // aliases are the names the SMS step reads, so renaming one breaks the
                            // lookups after the fill.
                            lcSqlcommand += "Select /*+ MATERIALIZE */  Billsum.Code as Oowncode, ";
                            lcSqlcommand += "      Billsum.Exchcode as cExchcode, ";
                            lcSqlcommand += "      Exgroup.Booktype as cBooktype, ";
                            lcSqlcommand += "      Billsum.Egroup as cBooktypecode, ";
                            lcSqlcommand += "      Billsum.Vallan as nSettlement, ";
                            lcSqlcommand += "      Trim(Ldfibs.Fibsacct) as Fibsacct, ";
                            lcSqlcommand += "      Ldfibs.Family as cFamilycode,";
                            lcSqlcommand += "      Ldfibs.cTermcode as cTermcode, ";
                            lcSqlcommand += "      Ldfibs.SubFamily as cSubFamily,";
                            lcSqlcommand += "      Ldfibs.Dealercode as cDealercode, ";
                            lcSqlcommand += "      Ldfibs.cTeamleader as cTeamleader,";
                            lcSqlcommand += "      Ldfibs.cIntroducercode as cIntroducercode, ";
                            lcSqlcommand += "      Ldfibs.cRelationshipcode as cRelationshipcode, ";
                            lcSqlcommand += "      Ldfibs.nStockexchange as nStockexchange, ";
                            lcSqlcommand += "      Trim(tblRegionmaster.cRocode) as cRegioncode, ";
                            lcSqlcommand += "      Trim(tblRegionmaster.cRoname) as cRegionname, ";
                            lcSqlcommand += "      Trim(tblZonalmaster.cZocode) as cZonalcode, ";
                            lcSqlcommand += "      Trim(tblZonalmaster.cZoname) as cZonalname, ";
                            lcSqlcommand += "      Trim(Branch.Branchname) as cBranchname, ";
                            lcSqlcommand += "      Trim(Family.Fibsacct) as cFamilyname, ";
                            lcSqlcommand += "      Trim(SubFamily.Fibsacct) as cSubFamilyname, ";
                            lcSqlcommand += "      Trim(Dealer.Fibsacct) as cDealername, ";
                            lcSqlcommand += "      Trim(tblTeamLeader.cTeamleadername) as cTeamleadername, ";
                            lcSqlcommand += "      Trim(tblIntroducer.cIntroducername) as cIntroducername, ";
                            lcSqlcommand += "      Trim(tblRelationship.cRelationshipname) as cRelationshipname, ";
                            lcSqlcommand += "      Trim(tblNationalhead.cNationalheadcode) as cNationalheadcode, ";
                            lcSqlcommand += "      Trim(tblNationalhead.cNationalheadname) as cNationalheadname, ";
                            lcSqlcommand += "      Trim(tblRegionalhead.cRegionalheadcode) as cRegionalheadcode, ";
                            lcSqlcommand += "      Trim(tblRegionalhead.cRegionalheadname) as cRegionalheadname, ";
                            lcSqlcommand += "      Trim(tblRegionalmanager.cRegionalmanagercode) as cRegionalmanagercode, ";
                            lcSqlcommand += "      Trim(tblRegionalmanager.cRegionalmanagername) as cRegionalmanagername, ";
                            lcSqlcommand += "      Trim(tblAreamanager.cAreamanagercode) as cAreamanagercode, ";
                            lcSqlcommand += "      Trim(tblAreamanager.cAreamanagername) as cAreamanagername, ";
                            lcSqlcommand += "      Trim(tblBranchmanager.cBranchmanagercode) as cBranchmanagercode, ";
                            lcSqlcommand += "      Trim(tblBranchmanager.cBranchmanagername) as cBranchmanagername, ";
                            lcSqlcommand += "      Trim(tblClusterhead.cClusterheadcode) as cClusterheadcode, ";
                            lcSqlcommand += "      Trim(tblClusterhead.cClusterheadname) as cClusterheadname, ";
                            lcSqlcommand += "      Trim(tblTeammanager.cTeammanagercode) as cTeammanagercode, ";
                            lcSqlcommand += "      Trim(tblTeammanager.cTeammanagername) as cTeammanagername, ";
                            lcSqlcommand += "      Billsum.Billnumber as Billnumber, ";
                            lcSqlcommand += "      Billsum.Billdamount as Billdamount, ";
                            lcSqlcommand += "      Billsum.Billcamount as Billcamount, ";
                            lcSqlcommand += "      Billsum.Drmargin as Drmargin, ";
                            lcSqlcommand += "      Billsum.Crmargin as Crmargin, ";
                            lcSqlcommand += "      Billsum.Billdate as Billdate, ";
                            lcSqlcommand += "      Billsum.Brcode as Brcode, ";
                            // Clients without an SMS settings row for the ledger-and-settlement
                            // report code get cSendsms 'N', cIndicator ' ' and nValue 0 through
                            // Nvl.
                            lcSqlcommand += "      Nvl(tblClientsmsdetails.cSendsms,'N') as cSendsms, ";
                            lcSqlcommand += "      Nvl(tblClientsmsdetails.cIndicator,' ') as cIndicator, ";
                            lcSqlcommand += "      Nvl(tblClientsmsdetails.nValue,0) as nValue, ";
                            lcSqlcommand += "      Billsum.nProductcode as nProductcode, ";

                            // Contact columns fall back to a single space or 0 when the client has
                            // no Accountaddressdetail row, so these columns are never null in the
                            // result.
                            lcSqlcommand += "      nvl(Accountaddressdetail.Mobile,' ') as cMobile, ";
                            lcSqlcommand += "      nvl(Accountaddressdetail.nIsdnumber,0) as nIsdno, ";
                            lcSqlcommand += "      nvl(Accountaddressdetail.cStdno,' ') as cStdno, ";
                            lcSqlcommand += "      nvl(Accountaddressdetail.Tel1,' ') as cTelephone1, ";
                            lcSqlcommand += "      nvl(Accountaddressdetail.Tel2,' ') as cTelephone2, ";
                            lcSqlcommand += "      nvl(Accountaddressdetail.Tel3,' ') as cTelephone3, ";
                            lcSqlcommand += "      nvl(Accountaddressdetail.Fax,' ') as cFax, ";

                            lcSqlcommand += "      Nvl(tblLedbal.nLedbalance,0) as nLedbalance, ";
                            lcSqlcommand += "      Nvl(tblLedexchbal.nLedbalance,0) as nExchledbalance, ";
                            // Rpad(' ',10) creates a ten-space string column, so the DataTable has
                            // a cSmsmessage column for the SMS step to write into. Rows that never
                            // receive a message keep the spaces.
                            lcSqlcommand += "      Rpad(' ',10) as cSmsmessage, ";
                            // nFinalamount is the client's net obligation over all returned bills,
                            // repeated on each of that client's rows. Example: one bill with
                            // Billdamount 1000 and Drmargin 200, and another with Billcamount 300
                            // and Crmargin 50, give 1200 - 350 = 850 on both rows.
                            lcSqlcommand += "      Sum(Billsum.Billdamount-Billsum.Billcamount+Billsum.Drmargin-Billsum.Crmargin) ";
                            lcSqlcommand += "             Over (Partition by Billsum.Code) as nFinalamount, ";
                            lcSqlcommand += "      Settle.Payin_date_f as dSettlePaydate, ";
                            lcSqlcommand += "      Cldetail.Fii as Fii, ";
                            lcSqlcommand += "      Cldetail.Institute as Institute, ";
                            lcSqlcommand += "      Cldetail.Warehousing as Warehousing, ";
                            lcSqlcommand += "      Cldetail.nNriclient as nNriclient, ";
                            lcSqlcommand += "      tblClientuccdetail.cUccclientcategory as cUccclientcategory, ";
                            // nAge is elapsed days divided by 365 and truncated to whole years:
                            // 7300 days gives 20, and 7299 gives 19.
                            lcSqlcommand += "      trunc(trunc(sysdate-ddateofbirth)/365) as nAge ";
                            lcSqlcommand += "from Billsum Billsum ";
                            // Inner joins on Ldfibs, Exgroup and Settle drop any bill whose
                            // client, exchange group or settlement has no matching row. The other
                            // joins are outer joins and only add columns.
                            lcSqlcommand += "     Inner Join Ldfibs Ldfibs ";
                            lcSqlcommand += "        On Billsum.Firmnumber=Ldfibs.Firmnumber ";
                            lcSqlcommand += "       and Billsum.Code=Ldfibs.Oowncode ";
                            lcSqlcommand += "     Left Outer Join Cldetail Cldetail ";
                            lcSqlcommand += "        On Billsum.Firmnumber=Cldetail.Firmnumber ";
                            lcSqlcommand += "       and Billsum.Code=Cldetail.Oowncode ";
                            lcSqlcommand += "     Left Outer Join Accountaddressdetail Accountaddressdetail ";
                            lcSqlcommand += "        On Billsum.Firmnumber=AccountAddressdetail.Firmnumber ";
                            lcSqlcommand += "       and Billsum.Code=Accountaddressdetail.Oowncode ";
                            lcSqlcommand += "     Inner Join Exgroup Exgroup ";
                            lcSqlcommand += "        On Billsum.Firmnumber=Exgroup.Firmnumber ";
                            lcSqlcommand += "       and Billsum.Exchcode=Exgroup.Code ";
                            lcSqlcommand += "       and Billsum.Egroup=Exgroup.Groupcode ";
                            lcSqlcommand += "     Left Outer Join tblClientsmsdetails tblClientsmsdetails ";
                            lcSqlcommand += "        On Billsum.Code=tblClientsmsdetails.cClientcode ";
                            lcSqlcommand += "       and Billsum.Firmnumber=tblClientsmsdetails.cFirmnumber ";
                            // The SMS report code enum is cast to an unsigned number and written
                            // into the SQL as a literal, limiting the settings join to that
                            // report.
                            lcSqlcommand += "       and tblClientsmsdetails.nSmsReportcode =" + (uint)Velmera.ldclasslibrary.SmsReportcode.Leddgernsettlment + " ";
                            lcSqlcommand += "     Left Outer Join tblClientuccdetail tblClientuccdetail ";
                            lcSqlcommand += "        On Billsum.Firmnumber=tblClientuccdetail.cFirmnumber ";
                            lcSqlcommand += "       and Billsum.Code=tblClientuccdetail.cClientcode ";
                            // Settle is matched on exchange, group and Vallan, and supplies the
                            // pay-in date used by %5 and by the default message.
                            lcSqlcommand += "     Inner Join Settle Settle ";
                            lcSqlcommand += "        On Billsum.Firmnumber=Settle.Firmnumber ";
                            lcSqlcommand += "       and Billsum.Exchcode=Settle.Exchcode ";
                            lcSqlcommand += "       and Billsum.Egroup=Settle.Groupcode ";
                            lcSqlcommand += "       and Billsum.Vallan=Settle.Vallan ";
                            // A client with no ledger entries in range has no CTE row. Nvl in the
                            // select list turns that into a balance of 0.
                            lcSqlcommand += "     Left Outer Join tblLedbal tblLedbal ";
                            lcSqlcommand += "        On Billsum.Code=tblLedbal.cClientcode ";
                            lcSqlcommand += "     Left Outer Join tblLedexchbal tblLedexchbal ";
                            lcSqlcommand += "        On Billsum.Code=tblLedexchbal.cClientcode ";
                            lcSqlcommand += "       and Billsum.Exchcode=tblLedexchbal.cExchcode ";
                            // Branch, region and zone are chained from the client's Ldfibs branch,
                            // each joining to the previous table. A missing link leaves every
                            // later level null instead of dropping the bill.
                            lcSqlcommand += "     Left Outer join Branch Branch ";
                            lcSqlcommand += "        On Ldfibs.Firmnumber=Branch.Firmnumber ";
                            lcSqlcommand += "       and Ldfibs.Brcode=Branch.Branchcode ";
                            lcSqlcommand += "     Left Outer join tblRegionmaster tblRegionmaster ";
                            lcSqlcommand += "        On Branch.Firmnumber=tblRegionmaster.cFirmnumber ";
                            lcSqlcommand += "       and Branch.cRocode=tblRegionmaster.cRocode ";
                            lcSqlcommand += "     Left Outer join tblZonalmaster tblZonalmaster ";
                            lcSqlcommand += "        On tblRegionmaster.cFirmnumber=tblZonalmaster.cFirmnumber ";
                            lcSqlcommand += "       and tblRegionmaster.cZocode=tblZonalmaster.cZocode ";
                            lcSqlcommand += "     Left Outer Join Family Family ";
                            lcSqlcommand += "        On Ldfibs.Firmnumber=Family.Firmnumber ";
                            lcSqlcommand += "       and Ldfibs.Family=Family.Oowncode ";
                            lcSqlcommand += "     Left Outer Join SubFamily SubFamily ";
                            lcSqlcommand += "        On Ldfibs.Firmnumber=SubFamily.Firmnumber ";
                            lcSqlcommand += "       and Ldfibs.SubFamily=SubFamily.Oowncode ";
                            lcSqlcommand += "     Left Outer Join Dealer Dealer ";
                            lcSqlcommand += "        On Ldfibs.Firmnumber=Dealer.Firmnumber ";
                            lcSqlcommand += "       and Ldfibs.Dealercode=Dealer.Oowncode ";
                            lcSqlcommand += "     Left Outer Join tblTeamleader tblTeamleader ";
                            lcSqlcommand += "        On Ldfibs.Firmnumber=tblTeamleader.cFirmnumber ";
                            lcSqlcommand += "       and Ldfibs.cTeamleader=tblTeamleader.cTeamleadercode ";
                            lcSqlcommand += "     Left Outer Join tblIntroducer tblIntroducer ";
                            lcSqlcommand += "        On Ldfibs.Firmnumber=tblIntroducer.cFirmnumber ";
                            lcSqlcommand += "       and Ldfibs.cIntroducercode=tblIntroducer.cIntroducercode ";
                            lcSqlcommand += "     Left Outer Join tblRelationship tblRelationship ";
                            lcSqlcommand += "        On Ldfibs.Firmnumber=tblRelationship.cFirmnumber ";
                            lcSqlcommand += "       and Ldfibs.cRelationshipcode=tblRelationship.cRelationshipcode ";
                            // The management chain runs from relationship to team manager, cluster
                            // head, branch manager, area manager, regional manager, regional head
                            // and national head. Every step is an outer join, so a break anywhere
                            // gives nulls for the remaining levels.
                            lcSqlcommand += "     Left Outer Join tblTeamManager tblTeammanager ";
                            lcSqlcommand += "        On tblRelationship.cFirmnumber=tblTeammanager.cFirmnumber ";
                            lcSqlcommand += "       and tblRelationship.cTeammanagercode=tblTeammanager.cTeammanagercode ";
                            lcSqlcommand += "     Left Outer Join tblClusterhead tblClusterhead ";
                            lcSqlcommand += "        On tblClusterhead.cFirmnumber=tblTeammanager.cFirmnumber ";
                            lcSqlcommand += "       and tblClusterhead.cClusterheadcode=tblTeammanager.cClusterheadcode ";
                            lcSqlcommand += "     Left Outer Join tblBranchmanager tblBranchmanager ";
                            lcSqlcommand += "        On tblClusterhead.cFirmnumber=tblBranchmanager.cFirmnumber ";
                            lcSqlcommand += "       and tblClusterhead.cBranchmanagercode=tblBranchmanager.cBranchmanagercode ";
                            lcSqlcommand += "     Left Outer Join tblAreamanager tblAreamanager ";
                            lcSqlcommand += "        On tblAreamanager.cFirmnumber=tblBranchmanager.cFirmnumber ";
                            lcSqlcommand += "       and tblAreamanager.cAreamanagercode=tblBranchmanager.cAreamanagercode ";
                            lcSqlcommand += "     Left Outer Join tblRegionalmanager tblRegionalmanager ";
                            lcSqlcommand += "        On tblRegionalmanager.cFirmnumber=tblAreamanager.cFirmnumber ";
                            lcSqlcommand += "       and tblRegionalmanager.cRegionalmanagercode=tblAreamanager.cRegionalmanagercode ";
                            lcSqlcommand += "     Left Outer Join tblRegionalhead tblRegionalhead ";
                            lcSqlcommand += "        On tblRegionalmanager.cFirmnumber=tblRegionalhead.cFirmnumber ";
                            lcSqlcommand += "       and tblRegionalmanager.cRegionalhead=tblRegionalhead.cRegionalheadcode ";
                            lcSqlcommand += "     Left Outer Join tblNationalhead tblNationalhead ";
                            lcSqlcommand += "        On tblNationalhead.cFirmnumber=tblRegionalhead.cFirmnumber ";
                            lcSqlcommand += "       and tblNationalhead.cNationalheadcode=tblRegionalhead.cNationalhead ";
                            // With security enabled, each bill is paired with this operator's
                            // access row for the client, if there is one.
                            if (loVelmera.glEnablesecurity)
                            {
                                lcSqlcommand += " Left Outer Join tblClientaccess tblClientaccess ";
                                lcSqlcommand += "    On tblClientaccess.cFirmnumber='" + loVelmera.gcFirmnumber + "' ";
                                lcSqlcommand += "   and tblClientaccess.cOperator='" + loVelmera.gcUserid + "' ";
                                lcSqlcommand += "   and BillSum.Code=tblClientaccess.cClientcode ";
                            }
                            lcSqlcommand += "     Where Billsum.Firmnumber='" + loVelmera.gcFirmnumber + "' ";
                            // The WHERE clause is the firm test followed by the client-grouping,
                            // branch and caller fragments. Each fragment carries its own leading
                            // "and", which is why they can be joined with plain spaces.
                            lcSqlcommand += "  " + lcSearchfamily + " " + lcSearchfibsacct + " " + tcBillsumfilter + "";
                            if (loVelmera.glEnablesecurity)
                            {
                                // Keeps clients that have no access row for this operator or have
                                // cViewdetails 'N'. An access row with any other cViewdetails
                                // value, null included, hides that client's bills.
                                lcSqlcommand += "    and (tblClientaccess.cClientcode is null or tblClientaccess.cViewdetails='N') ";
                            }
                            // Rows are grouped by client before exchange, book type and
                            // settlement. The SMS step relies on each client's rows being
                            // consecutive. Codewise order sorts by client code alone, and any
                            // other setting sorts by Fibsacct first.
                            lcSqlcommand += "Order by ";
                            if (loVelmera.gcReportorder.Trim() == "Codewise")
                            {
                                lcSqlcommand += "   Ldfibs.Oowncode, ";
                            }
                            else
                            {
                                lcSqlcommand += "   Ldfibs.Fibsacct, ";
                                lcSqlcommand += "   Ldfibs.Oowncode, ";
                            }
                            lcSqlcommand += "      Billsum.Exchcode, ";
                            lcSqlcommand += "      Exgroup.Booktype, ";
                            lcSqlcommand += "      Billsum.Vallan ";
                            #endregion
                        }
                        else
                        {
                            #region SMS Generation Code Only
                            // This shape nets special ledger entries into each bill.
                            // tblBilldisclient is again the set of distinct clients with matching
                            // bills and limits every ledger aggregate.
                            lcSqlcommand = string.Empty;
                            lcSqlcommand += " With tblBilldisclient as ";
                            lcSqlcommand += "      (Select /*+ MATERIALIZE */ Distinct ";
                            lcSqlcommand += "                  Billsum.Code as cClientcode ";
                            lcSqlcommand += "              From Billsum Billsum ";
                            lcSqlcommand += "                   Where Billsum.Firmnumber='" + loVelmera.gcFirmnumber + "' ";
                            lcSqlcommand += " " + lcSearchfibsacct + tcBillsumfilter + " ";
                            lcSqlcommand += "      ), ";
                            lcSqlcommand += "      tblLedger as ";
                            // tblLedger sums special entries per client, exchange, book type,
                            // settlement and product. Debits and credits are kept separate so the
                            // final select can net them against the bill. A non-zero
                            // tnClearbalance applies the same RE and Bankreco rule to each side.
                            lcSqlcommand += "      (Select /*+ MATERIALIZE */ Ledger.Oowncode as Oowncode, ";
                            lcSqlcommand += "              Ledger.Exchange as cExchcode, ";
                            lcSqlcommand += "              Ledger.Booktype as cBooktypecode, ";
                            lcSqlcommand += "              Ledger.Vallan as nSettlement, ";
                            lcSqlcommand += "              Ledger.nProductcode as nProductcode, ";
                            if (tnClearbalance == 0)
                            {
                                lcSqlcommand += "          Sum(Ledger.Damount) as Damount, ";
                                lcSqlcommand += "          Sum(Ledger.Camount) as Camount ";
                            }
                            else
                            {
                                lcSqlcommand += "             Sum(Case ";
                                lcSqlcommand += "                    When Substr(Ledger.Voucher,1,2)='RE' then ";
                                lcSqlcommand += "                         Case ";
                                lcSqlcommand += "                            When Ledger.Bankreco!=0 then ";
                                lcSqlcommand += "                                 Ledger.Damount ";
                                lcSqlcommand += "                            else ";
                                lcSqlcommand += "                                 0 ";
                                lcSqlcommand += "                         end ";
                                lcSqlcommand += "                    else ";
                                lcSqlcommand += "                         Ledger.Damount ";
                                lcSqlcommand += "                 end ) as Damount, ";
                                lcSqlcommand += "             Sum(Case ";
                                lcSqlcommand += "                    When Substr(Ledger.Voucher,1,2)='RE' then ";
                                lcSqlcommand += "                         Case ";
                                lcSqlcommand += "                            When Ledger.Bankreco!=0 then ";
                                lcSqlcommand += "                                 Ledger.Camount ";
                                lcSqlcommand += "                            else ";
                                lcSqlcommand += "                                 0 ";
                                lcSqlcommand += "                         end ";
                                lcSqlcommand += "                    else ";
                                lcSqlcommand += "                         Ledger.Camount ";
                                lcSqlcommand += "                 end ) as Camount ";
                            }
                            lcSqlcommand += "         From Ledger Ledger,tblBilldisclient tblBilldisclient ";
                            lcSqlcommand += "              Where Ledger.Firmnumber='" + loVelmera.gcFirmnumber + "' ";
                            // Only entries with Special 'Y' are folded in. tcLedgersumfilter is
                            // pasted here verbatim, so it must be empty or a full fragment that
                            // starts with "and" and uses Ledger columns. No tdLedgerdate limit is
                            // added to this CTE.
                            lcSqlcommand += "                and Ledger.Special='Y' ";
                            lcSqlcommand += tcLedgersumfilter + " " + lcSearchled;
                            lcSqlcommand += "                and Ledger.nFinancialyear = " + loVelmera.gnFinancialyear + " ";
                            lcSqlcommand += "                and Ledger.Oowncode=tblBilldisclient.cClientcode " + lcSearchled + " ";
                            lcSqlcommand += "         group by ";
                            lcSqlcommand += "               Ledger.Oowncode, ";
                            lcSqlcommand += "               Ledger.Exchange, ";
                            lcSqlcommand += "               Ledger.Booktype, ";
                            lcSqlcommand += "               Ledger.Vallan, ";
                            lcSqlcommand += "               Ledger.nProductcode), ";
                            // tblBillsum in this shape carries full bill rows. The (+) marks are
                            // Oracle's outer-join syntax, so a client without Accountaddressdetail
                            // keeps its bill, while Exgroup and Settle stay required matches.
                            lcSqlcommand += "     tblBillsum as ";
                            lcSqlcommand += "        (Select /*+ MATERIALIZE */ Billsum.Code as Oowncode, ";
                            lcSqlcommand += "                Billsum.Exchcode cExchcode, ";
                            lcSqlcommand += "                Exgroup.Booktype as cBooktype, ";
                            lcSqlcommand += "                Billsum.Egroup as cBooktypecode, ";
                            lcSqlcommand += "                Billsum.Vallan as nSettlement, ";
                            lcSqlcommand += "                Billsum.Billnumber as Billnumber, ";
                            lcSqlcommand += "                Billsum.Billdamount as Billdamount, ";
                            lcSqlcommand += "                Billsum.Billcamount as Billcamount, ";
                            lcSqlcommand += "                Billsum.Drmargin as Drmargin, ";
                            lcSqlcommand += "                Billsum.Crmargin as Crmargin, ";
                            lcSqlcommand += "                Billsum.Billdate as Billdate, ";
                            lcSqlcommand += "                Billsum.Brcode as Brcode, ";
                            lcSqlcommand += "                Billsum.nProductcode as nProductcode, ";
                            lcSqlcommand += "                nvl(Accountaddressdetail.Mobile,' ') as cMobile, ";
                            lcSqlcommand += "                nvl(Accountaddressdetail.nIsdnumber,0) as nIsdno, ";
                            lcSqlcommand += "                nvl(Accountaddressdetail.cStdno,' ') as cStdno, ";
                            lcSqlcommand += "                nvl(Accountaddressdetail.Tel1,' ') as cTelephone1, ";
                            lcSqlcommand += "                nvl(Accountaddressdetail.Tel2,' ') as cTelephone2, ";
                            lcSqlcommand += "                nvl(Accountaddressdetail.Tel3,' ') as cTelephone3, ";
                            lcSqlcommand += "                nvl(Accountaddressdetail.Fax,' ') as cFax, ";
                            lcSqlcommand += "                Settle.Payin_date_f as dSettlePaydate ";
                            lcSqlcommand += "       From Billsum Billsum,Accountaddressdetail Accountaddressdetail, ";
                            lcSqlcommand += "            Exgroup Exgroup,Settle Settle ";
                            lcSqlcommand += "     Where Billsum.Firmnumber='" + loVelmera.gcFirmnumber + "' ";
                            lcSqlcommand += "       " + lcSearchfamily + lcSearchfibsacct + " ";
                            lcSqlcommand += "       and Billsum.Firmnumber=AccountAddressdetail.Firmnumber(+) ";
                            lcSqlcommand += "       and Billsum.Code=Accountaddressdetail.Oowncode(+) ";
                            lcSqlcommand += "       and Billsum.Firmnumber=Exgroup.Firmnumber ";
                            lcSqlcommand += "       and Billsum.Exchcode=Exgroup.Code ";
                            lcSqlcommand += "       and Billsum.Egroup=Exgroup.Groupcode ";
                            lcSqlcommand += "       and Billsum.Firmnumber=Settle.Firmnumber ";
                            lcSqlcommand += "       and Billsum.Exchcode=Settle.Exchcode ";
                            lcSqlcommand += "       and Billsum.Egroup=Settle.Groupcode ";
                            lcSqlcommand += "       and Billsum.Vallan=Settle.Vallan ";
                            lcSqlcommand += "       " + tcBillsumfilter + "),  ";
                            // Per client and exchange balance up to tdLedgerdate, computed under
                            // the same tnClearbalance rule as in the non-JV shape.
                            lcSqlcommand += "    tblLedexchbal as ";
                            lcSqlcommand += "     (Select /*+ MATERIALIZE */ Ledger.Oowncode as cClientcode, ";
                            lcSqlcommand += "             Ledger.Exchange as cExchcode, ";
                            if (tnClearbalance == 0)
                            {
                                lcSqlcommand += "             Sum(Ledger.Damount-Ledger.Camount) as nLedbalance ";
                            }
                            else
                            {
                                lcSqlcommand += "             Sum(Case ";
                                lcSqlcommand += "                    When Substr(Ledger.Voucher,1,2)='RE' then ";
                                lcSqlcommand += "                         Case ";
                                lcSqlcommand += "                            When Ledger.Bankreco!=0 then ";
                                lcSqlcommand += "                                 Ledger.Damount-Ledger.Camount ";
                                lcSqlcommand += "                            else ";
                                lcSqlcommand += "                                 0 ";
                                lcSqlcommand += "                         end ";
                                lcSqlcommand += "                    else ";
                                lcSqlcommand += "                         Ledger.Damount-Ledger.Camount ";
                                lcSqlcommand += "                 end ) as nLedbalance ";
                            }
                            lcSqlcommand += "      From Ledger Ledger,tblBilldisclient tblBilldisclient ";
                            lcSqlcommand += "           Where Ledger.Firmnumber='" + loVelmera.gcFirmnumber + "' ";
                            lcSqlcommand += "             and Ledger.nFinancialyear = " + loVelmera.gnFinancialyear + " ";
                            lcSqlcommand += "             and Ledger.Dtoftran<=to_date('" + tdLedgerdate.ToString("dd/MM/yyyy") + "','dd/mm/yyyy') ";
                            lcSqlcommand += "             and Ledger.Oowncode=tblBilldisclient.cClientcode " + lcSearchled + " ";
                            lcSqlcommand += "     Group by ";
                            lcSqlcommand += "           Ledger.Oowncode, ";
                            lcSqlcommand += "           Ledger.Exchange), ";
                            // Per client total balance up to tdLedgerdate across all exchanges,
                            // feeding nLedbalance and the %11 placeholder.
                            lcSqlcommand += "    tblLedbal as ";
                            lcSqlcommand += "       (Select /*+ MATERIALIZE */ Ledger.Oowncode as cClientcode, ";
                            lcSqlcommand += "               Sum(Ledger.Damount-Ledger.Camount) as nLedbalance ";
                            lcSqlcommand += "          From Ledger Ledger,tblBilldisclient tblBilldisclient ";
                            lcSqlcommand += "               Where Ledger.Firmnumber='" + loVelmera.gcFirmnumber + "' ";
                            lcSqlcommand += "                 and Ledger.nFinancialyear = " + loVelmera.gnFinancialyear + " ";
                            lcSqlcommand += "                 and Ledger.Dtoftran<=to_date('" + tdLedgerdate.ToString("dd/MM/yyyy") + "','dd/mm/yyyy') ";
                            lcSqlcommand += "                 and Ledger.Oowncode=tblBilldisclient.cClientcode  " + lcSearchled + " ";
                            lcSqlcommand += "          group by ";
                            lcSqlcommand += "                Ledger.Oowncode) ";
                            lcSqlcommand += "Select /*+ MATERIALIZE */ tblBillsum.Oowncode as Oowncode, ";
                            lcSqlcommand += "      tblBillsum.cExchcode cExchcode, ";
                            lcSqlcommand += "      tblBillsum.cBooktype as cBooktype, ";
                            lcSqlcommand += "      tblBillsum.cBooktypecode as cBooktypecode, ";
                            lcSqlcommand += "      tblBillsum.nSettlement as nSettlement, ";
                            lcSqlcommand += "      Trim(Ldfibs.Fibsacct) as Fibsacct, ";
                            lcSqlcommand += "      Ldfibs.Family as cFamilycode,";
                            lcSqlcommand += "      Ldfibs.cTermcode as cTermcode, ";
                            lcSqlcommand += "      Ldfibs.SubFamily as cSubFamily,";
                            lcSqlcommand += "      Ldfibs.Dealercode as cDealercode, ";
                            lcSqlcommand += "      Ldfibs.cTeamleader as cTeamleader,";
                            lcSqlcommand += "      Ldfibs.cIntroducercode as cIntroducercode, ";
                            lcSqlcommand += "      Ldfibs.cRelationshipcode as cRelationshipcode, ";
                            lcSqlcommand += "      Ldfibs.nStockexchange as nStockexchange, ";
                            lcSqlcommand += "      Trim(tblRegionmaster.cRocode) as cRegioncode, ";
                            lcSqlcommand += "      Trim(tblRegionmaster.cRoname) as cRegionname, ";
                            lcSqlcommand += "      Trim(tblZonalmaster.cZocode) as cZonalcode, ";
                            lcSqlcommand += "      Trim(tblZonalmaster.cZoname) as cZonalname, ";
                            lcSqlcommand += "      Trim(Branch.Branchname) as cBranchname, ";
                            lcSqlcommand += "      Trim(Family.Fibsacct) as cFamilyname, ";
                            lcSqlcommand += "      Trim(SubFamily.Fibsacct) as cSubFamilyname, ";
                            lcSqlcommand += "      Trim(Dealer.Fibsacct) as cDealername, ";
                            lcSqlcommand += "      Trim(tblTeamLeader.cTeamleadername) as cTeamleadername, ";
                            lcSqlcommand += "      Trim(tblIntroducer.cIntroducername) as cIntroducername, ";
                            lcSqlcommand += "      Trim(tblRelationship.cRelationshipname) as cRelationshipname, ";
                            lcSqlcommand += "      Trim(tblNationalhead.cNationalheadcode) as cNationalheadcode, ";
                            lcSqlcommand += "      Trim(tblNationalhead.cNationalheadname) as cNationalheadname, ";
                            lcSqlcommand += "      Trim(tblRegionalhead.cRegionalheadcode) as cRegionalheadcode, ";
                            lcSqlcommand += "      Trim(tblRegionalhead.cRegionalheadname) as cRegionalheadname, ";
                            lcSqlcommand += "      Trim(tblRegionalmanager.cRegionalmanagercode) as cRegionalmanagercode, ";
                            lcSqlcommand += "      Trim(tblRegionalmanager.cRegionalmanagername) as cRegionalmanagername, ";
                            lcSqlcommand += "      Trim(tblAreamanager.cAreamanagercode) as cAreamanagercode, ";
                            lcSqlcommand += "      Trim(tblAreamanager.cAreamanagername) as cAreamanagername, ";
                            lcSqlcommand += "      Trim(tblBranchmanager.cBranchmanagercode) as cBranchmanagercode, ";
                            lcSqlcommand += "      Trim(tblBranchmanager.cBranchmanagername) as cBranchmanagername, ";
                            lcSqlcommand += "      Trim(tblClusterhead.cClusterheadcode) as cClusterheadcode, ";
                            lcSqlcommand += "      Trim(tblClusterhead.cClusterheadname) as cClusterheadname, ";
                            lcSqlcommand += "      Trim(tblTeammanager.cTeammanagercode) as cTeammanagercode, ";
                            lcSqlcommand += "      Trim(tblTeammanager.cTeammanagername) as cTeammanagername, ";

                            lcSqlcommand += "      tblBillsum.Billnumber as Billnumber,";
                            // The bill is netted with its matching special entries and the result
                            // is split by sign into one of the two amount columns. Example:
                            // Billdamount 1000 with special Camount 300 nets to 700, giving
                            // Billdamount 700 and Billcamount 0. With special Camount 1500 the net
                            // is -500, giving 0 and 500. A net of 0 gives 0 in both, and Nvl
                            // treats a bill with no special entries as unadjusted.
                            lcSqlcommand += "      Case ";
                            lcSqlcommand += "         When tblBillsum.Billdamount-tblBillsum.Billcamount+nvl(tblLedger.Damount,0)-nvl(tblLedger.Camount,0)>0 then ";
                            lcSqlcommand += "              tblBillsum.Billdamount-tblBillsum.Billcamount+nvl(tblLedger.Damount,0)-nvl(tblLedger.Camount,0) ";
                            lcSqlcommand += "         else ";
                            lcSqlcommand += "              0 ";
                            lcSqlcommand += "      end as Billdamount, ";
                            lcSqlcommand += "      Case ";
                            lcSqlcommand += "         When tblBillsum.Billcamount-tblBillsum.Billdamount-nvl(tblLedger.Damount,0)+nvl(tblLedger.Camount,0)>0 then ";
                            lcSqlcommand += "              tblBillsum.Billcamount-tblBillsum.Billdamount-nvl(tblLedger.Damount,0)+nvl(tblLedger.Camount,0) ";
                            lcSqlcommand += "         else ";
                            lcSqlcommand += "              0 ";
                            lcSqlcommand += "      end as Billcamount, ";
                            lcSqlcommand += "      tblBillsum.Drmargin as Drmargin, ";
                            lcSqlcommand += "      tblBillsum.Crmargin as Crmargin, ";
                            lcSqlcommand += "      tblBillsum.Billdate as Billdate, ";
                            lcSqlcommand += "      tblBillsum.Brcode as Brcode, ";
                            lcSqlcommand += "      tblBillsum.nProductcode as nProductcode, ";
                            lcSqlcommand += "      tblBillsum.cMobile as cMobile, ";
                            lcSqlcommand += "      tblBillsum.nIsdno as nIsdno, ";
                            lcSqlcommand += "      tblBillsum.cStdno as cStdno, ";
                            lcSqlcommand += "      Nvl(tblClientsmsdetails.cSendsms,'N') as cSendsms, ";
                            lcSqlcommand += "      Nvl(tblClientsmsdetails.cIndicator,' ') as cIndicator, ";
                            lcSqlcommand += "      Nvl(tblClientsmsdetails.nValue,0) as nValue, ";
                            lcSqlcommand += "      tblBillsum.cTelephone1 as cTelephone1, ";
                            lcSqlcommand += "      tblBillsum.cTelephone2 as cTelephone2, ";
                            lcSqlcommand += "      tblBillsum.cTelephone3 as cTelephone3, ";
                            lcSqlcommand += "      Nvl(tblLedbal.nLedbalance,0) as nLedbalance, ";
                            lcSqlcommand += "      Nvl(tblLedexchbal.nLedbalance,0) as nExchledbalance, ";
                            lcSqlcommand += "      tblBillsum.dSettlepaydate as dSettlePaydate, ";
                            lcSqlcommand += "      Rpad(' ',10) as cSmsmessage, ";

                            // nFinalamount here also includes the special entries. It is the
                            // client's total of Billdamount - Billcamount + Drmargin - Crmargin +
                            // special debits - special credits over the returned rows, repeated on
                            // each of them.
                            lcSqlcommand += "      Sum(tblBillsum.Billdamount-tblBillsum.Billcamount+tblBillsum.Drmargin-tblBillsum.Crmargin+nvl(tblLedger.Damount,0)-nvl(tblLedger.Camount,0)) ";
                            lcSqlcommand += "             Over (Partition by tblBillsum.Oowncode) as nFinalamount, ";
                            lcSqlcommand += "      tblBillsum.cFax as cFax, ";
                            lcSqlcommand += "      Cldetail.Fii as Fii, ";
                            lcSqlcommand += "      Cldetail.Institute as Institute, ";
                            lcSqlcommand += "      Cldetail.Warehousing as Warehousing, ";
                            lcSqlcommand += "      Cldetail.nNriclient as nNriclient, ";
                            lcSqlcommand += "      tblClientuccdetail.cUccclientcategory as cUccclientcategory, ";
                            lcSqlcommand += "      trunc(trunc(sysdate-ddateofbirth)/365) as nAge ";
                            lcSqlcommand += "  From tblBillsum tblBillsum ";
                            // Special entries match a bill on client, product, exchange, book type
                            // code and settlement. Ledger.Booktype is compared with Billsum.Egroup
                            // through the cBooktypecode alias.
                            lcSqlcommand += "       Left Outer Join tblLedger tblLedger ";
                            lcSqlcommand += "            On tblBillsum.Oowncode=tblLedger.Oowncode ";
                            lcSqlcommand += "           and tblBillsum.nProductcode=tblLedger.nProductcode ";
                            lcSqlcommand += "           and tblBillsum.cExchcode=tblLedger.cExchcode ";
                            lcSqlcommand += "           and tblBillsum.cBooktypecode=tblLedger.cBooktypecode ";
                            lcSqlcommand += "           and tblBillsum.nSettlement=tblLedger.nSettlement ";
                            lcSqlcommand += "       Left Outer Join Cldetail Cldetail ";
                            lcSqlcommand += "            On Cldetail.Firmnumber='" + loVelmera.gcFirmnumber + "' ";
                            lcSqlcommand += "           and tblBillsum.Oowncode=Cldetail.Oowncode ";
                            lcSqlcommand += "       Left Outer Join tblLedbal tblLedbal ";
                            lcSqlcommand += "            On tblBillsum.Oowncode=tblLedbal.cClientcode ";
                            lcSqlcommand += "       Left Outer Join tblClientsmsdetails tblClientsmsdetails ";
                            lcSqlcommand += "            On tblBillsum.Oowncode=tblClientsmsdetails.cClientcode ";
                            lcSqlcommand += "           and tblClientsmsdetails.cFirmnumber = '" + loVelmera.gcFirmnumber + "' ";
                            lcSqlcommand += "           and tblClientsmsdetails.nSmsReportcode =" + (uint)Velmera.ldclasslibrary.SmsReportcode.Leddgernsettlment + " ";
                            lcSqlcommand += "       Left Outer Join tblLedexchbal tblLedexchbal ";
                            lcSqlcommand += "            On tblBillsum.Oowncode=tblLedexchbal.cClientcode ";
                            lcSqlcommand += "           and tblBillsum.cExchcode=tblLedexchbal.cExchcode ";
                            lcSqlcommand += "       Left Outer Join tblClientuccdetail tblClientuccdetail ";
                            lcSqlcommand += "            On tblClientuccdetail.cFirmnumber='" + loVelmera.gcFirmnumber + "' ";
                            lcSqlcommand += "           and tblBillsum.Oowncode=tblClientuccdetail.cClientcode ";
                            lcSqlcommand += "       Inner Join Settle Settle ";
                            lcSqlcommand += "            On Settle.Firmnumber='" + loVelmera.gcFirmnumber + "' ";
                            lcSqlcommand += "           and tblBillsum.cExchcode=Settle.Exchcode ";
                            lcSqlcommand += "           and tblBillsum.cBooktypecode=Settle.Groupcode ";
                            lcSqlcommand += "          and tblBillsum.nSettlement=Settle.Vallan ";
                            lcSqlcommand += "       Inner Join Ldfibs Ldfibs ";
                            lcSqlcommand += "            On Ldfibs.Firmnumber='" + loVelmera.gcFirmnumber + "' ";
                            lcSqlcommand += "           and tblBillsum.Oowncode=Ldfibs.Oowncode ";
                            // In this shape the branch, region and zone names come from the bill's
                            // own Brcode, not from the Ldfibs branch.
                            lcSqlcommand += "       Left Outer join Branch Branch ";
                            lcSqlcommand += "            On Branch.Firmnumber ='" + loVelmera.gcFirmnumber + "' ";
                            lcSqlcommand += "           and tblBillsum.Brcode=Branch.Branchcode ";
                            lcSqlcommand += "       Left Outer join tblRegionmaster tblRegionmaster ";
                            lcSqlcommand += "            On Branch.Firmnumber=tblRegionmaster.cFirmnumber ";
                            lcSqlcommand += "           and Branch.cRocode=tblRegionmaster.cRocode ";
                            lcSqlcommand += "       Left Outer join tblZonalmaster tblZonalmaster ";
                            lcSqlcommand += "            On tblRegionmaster.cFirmnumber=tblZonalmaster.cFirmnumber ";
                            lcSqlcommand += "           and tblRegionmaster.cZocode=tblZonalmaster.cZocode ";
                            lcSqlcommand += "       Left Outer Join Family Family ";
                            lcSqlcommand += "            On Ldfibs.Firmnumber=Family.Firmnumber ";
                            lcSqlcommand += "           and Ldfibs.Family=Family.Oowncode ";
                            lcSqlcommand += "       Left Outer Join SubFamily SubFamily ";
                            lcSqlcommand += "            On Ldfibs.Firmnumber=SubFamily.Firmnumber ";
                            lcSqlcommand += "           and Ldfibs.SubFamily=SubFamily.Oowncode ";
                            lcSqlcommand += "       Left Outer Join Dealer Dealer ";
                            lcSqlcommand += "            On Ldfibs.Firmnumber=Dealer.Firmnumber ";
                            lcSqlcommand += "           and Ldfibs.Dealercode=Dealer.Oowncode ";
                            lcSqlcommand += "       Left Outer Join tblTeamleader tblTeamleader ";
                            lcSqlcommand += "            On Ldfibs.Firmnumber=tblTeamleader.cFirmnumber ";
                            lcSqlcommand += "           and Ldfibs.cTeamleader=tblTeamleader.cTeamleadercode ";
                            lcSqlcommand += "       Left Outer Join tblIntroducer tblIntroducer ";
                            lcSqlcommand += "            On Ldfibs.Firmnumber=tblIntroducer.cFirmnumber ";
                            lcSqlcommand += "           and Ldfibs.cIntroducercode=tblIntroducer.cIntroducercode ";
                            lcSqlcommand += "       Left Outer Join tblRelationship tblRelationship ";
                            lcSqlcommand += "            On Ldfibs.Firmnumber=tblRelationship.cFirmnumber ";
                            lcSqlcommand += "           and Ldfibs.cRelationshipcode=tblRelationship.cRelationshipcode ";
                            lcSqlcommand += "       Left Outer Join tblTeamManager tblTeammanager ";
                            lcSqlcommand += "            On tblRelationship.cFirmnumber=tblTeammanager.cFirmnumber ";
                            lcSqlcommand += "           and tblRelationship.cTeammanagercode=tblTeammanager.cTeammanagercode ";
                            lcSqlcommand += "       Left Outer Join tblClusterhead tblClusterhead ";
                            lcSqlcommand += "            On tblClusterhead.cFirmnumber=tblTeammanager.cFirmnumber ";
                            lcSqlcommand += "           and tblClusterhead.cClusterheadcode=tblTeammanager.cClusterheadcode ";
                            lcSqlcommand += "       Left Outer Join tblBranchmanager tblBranchmanager ";
                            lcSqlcommand += "            On tblClusterhead.cFirmnumber=tblBranchmanager.cFirmnumber ";
                            lcSqlcommand += "           and tblClusterhead.cBranchmanagercode=tblBranchmanager.cBranchmanagercode ";
                            lcSqlcommand += "       Left Outer Join tblAreamanager tblAreamanager ";
                            lcSqlcommand += "            On tblAreamanager.cFirmnumber=tblBranchmanager.cFirmnumber ";
                            lcSqlcommand += "           and tblAreamanager.cAreamanagercode=tblBranchmanager.cAreamanagercode ";
                            lcSqlcommand += "       Left Outer Join tblRegionalmanager tblRegionalmanager ";
                            lcSqlcommand += "            On tblRegionalmanager.cFirmnumber=tblAreamanager.cFirmnumber ";
                            lcSqlcommand += "           and tblRegionalmanager.cRegionalmanagercode=tblAreamanager.cRegionalmanagercode ";
                            lcSqlcommand += "       Left Outer Join tblRegionalhead tblRegionalhead ";
                            lcSqlcommand += "            On tblRegionalmanager.cFirmnumber=tblRegionalhead.cFirmnumber ";
                            lcSqlcommand += "           and tblRegionalmanager.cRegionalhead=tblRegionalhead.cRegionalheadcode ";
                            lcSqlcommand += "       Left Outer Join tblNationalhead tblNationalhead ";
                            lcSqlcommand += "            On tblNationalhead.cFirmnumber=tblRegionalhead.cFirmnumber ";
                            lcSqlcommand += "           and tblNationalhead.cNationalheadcode=tblRegionalhead.cNationalhead ";
                            lcSqlcommand += "Order by ";
                            if (loVelmera.gcReportorder.Trim() == "Codewise")
                            {
                                lcSqlcommand += "   tblBillsum.Oowncode, ";
                            }
                            else
                            {
                                // Inside this branch tnIncludejv is never 0, so name order sorts
                                // by Ldfibs.Fibsacct and then by client code.
                                if (tnIncludejv == 0)
                                {
                                    lcSqlcommand += "   tblBillsum.Fibsacct, ";
                                }
                                else
                                {
                                    lcSqlcommand += "  Ldfibs.Fibsacct, ";
                                }
                                lcSqlcommand += "   tblBillsum.Oowncode, ";
                            }
                            lcSqlcommand += "       tblBillsum.cExchcode, ";
                            lcSqlcommand += "       tblBillsum.cBooktype, ";
                            lcSqlcommand += "       tblBillsum.nSettlement ";
                            #endregion SMS Generation Code Only
                        }
                        break;
                    // Sheetonly and Smsonly use shorter column lists. The SMS step after the fill
                    // runs only for Documentsheet and Bothsheetandsms, so messages are never
                    // composed for these modes.
                    case (int)Velmera.ldclasslibrary.Specifiedoutput.Sheetonly:
                    case (int)Velmera.ldclasslibrary.Specifiedoutput.Smsonly:
                        if (tnIncludejv == 0)
                        {
                            #region Slips Sheet Or Text Generation
                            // Same CTEs and balance rules as the Documentsheet shape without JV.
                            // Only the final column list is shorter.
                            lcSqlcommand = "With tblBillsum as ";
                            lcSqlcommand += "    (Select /*+ MATERIALIZE */ Distinct ";
                            lcSqlcommand += "            Billsum.Code as cClientcode ";
                            lcSqlcommand += "       From Billsum Billsum ";
                            lcSqlcommand += "     Where Billsum.Firmnumber='" + loVelmera.gcFirmnumber + "' ";
                            lcSqlcommand += " " + lcSearchfibsacct + "" + tcBillsumfilter + "), ";
                            lcSqlcommand += "    tblLedexchbal as ";
                            lcSqlcommand += "     (Select /*+ MATERIALIZE */ Ledger.Oowncode as cClientcode, ";
                            lcSqlcommand += "             Ledger.Exchange as cExchcode, ";
                            if (tnClearbalance == 0)
                            {
                                lcSqlcommand += "             Sum(Ledger.Damount-Ledger.Camount) as nLedbalance ";
                            }
                            else
                            {
                                lcSqlcommand += "             Sum(Case ";
                                lcSqlcommand += "                    When Substr(Ledger.Voucher,1,2)='RE' then ";
                                lcSqlcommand += "                         Case ";
                                lcSqlcommand += "                            When Ledger.Bankreco!=0 then ";
                                lcSqlcommand += "                                 Ledger.Damount-Ledger.Camount ";
                                lcSqlcommand += "                            else ";
                                lcSqlcommand += "                                 0 ";
                                lcSqlcommand += "                         end ";
                                lcSqlcommand += "                    else ";
                                lcSqlcommand += "                         Ledger.Damount-Ledger.Camount ";
                                lcSqlcommand += "                 end ) as nLedbalance ";
                            }
                            lcSqlcommand += "      From Ledger Ledger,tblBillsum tblBillsum ";
                            lcSqlcommand += "           Where Ledger.Firmnumber='" + loVelmera.gcFirmnumber + "' ";
                            lcSqlcommand += "             and Ledger.Dtoftran<=to_date('" + tdLedgerdate.ToString("dd/MM/yyyy") + "','dd/mm/yyyy') ";
                            lcSqlcommand += "             and Ledger.nFinancialyear = " + loVelmera.gnFinancialyear + " ";
                            lcSqlcommand += "             and Ledger.Oowncode=tblBillsum.cClientcode " + lcSearchled + "";
                            lcSqlcommand += "     Group by ";
                            lcSqlcommand += "           Ledger.Oowncode, ";
                            lcSqlcommand += "           Ledger.Exchange), ";
                            lcSqlcommand += "    tblLedbal as ";
                            lcSqlcommand += "     (Select /*+ MATERIALIZE */ Ledger.Oowncode as cClientcode, ";
                            if (tnClearbalance == 0)
                            {
                                lcSqlcommand += "             Sum(Ledger.Damount-Ledger.Camount) as nLedbalance ";
                            }
                            else
                            {
                                lcSqlcommand += "             Sum(Case ";
                                lcSqlcommand += "                    When Substr(Ledger.Voucher,1,2)='RE' then ";
                                lcSqlcommand += "                         Case ";
                                lcSqlcommand += "                            When Ledger.Bankreco!=0 then ";
                                lcSqlcommand += "                                 Ledger.Damount-Ledger.Camount ";
                                lcSqlcommand += "                            else ";
                                lcSqlcommand += "                                 0 ";
                                lcSqlcommand += "                         end ";
                                lcSqlcommand += "                    else ";
                                lcSqlcommand += "                         Ledger.Damount-Ledger.Camount ";
                                lcSqlcommand += "                 end ) as nLedbalance ";
                            }
                            lcSqlcommand += "      From Ledger Ledger,tblBillsum tblBillsum ";
                            lcSqlcommand += "           Where Ledger.Firmnumber='" + loVelmera.gcFirmnumber + "' ";
                            lcSqlcommand += "             and Ledger.Dtoftran<=to_date('" + tdLedgerdate.ToString("dd/MM/yyyy") + "','dd/mm/yyyy') ";
                            lcSqlcommand += "             and Ledger.nFinancialyear = " + loVelmera.gnFinancialyear + " ";
                            lcSqlcommand += "             and Ledger.Oowncode=tblBillsum.cClientcode " + lcSearchled + "";
                            lcSqlcommand += "     Group by ";
                            lcSqlcommand += "           Ledger.Oowncode) ";
                            // Leaves out the hierarchy names, cTermcode, SMS settings, extra phone
                            // columns and cSmsmessage. The resulting table has none of these
                            // columns.
                            lcSqlcommand += "Select /*+ MATERIALIZE */  Billsum.Code as Oowncode, ";
                            lcSqlcommand += "      Billsum.Exchcode as cExchcode, ";
                            lcSqlcommand += "      Exgroup.Booktype as cBooktype, ";
                            lcSqlcommand += "      Billsum.Egroup as cBooktypecode, ";
                            lcSqlcommand += "      Billsum.Vallan as nSettlement, ";
                            lcSqlcommand += "      Trim(Ldfibs.Fibsacct) as Fibsacct, ";
                            lcSqlcommand += "      Billsum.Billnumber as Billnumber, ";
                            lcSqlcommand += "      Billsum.Billdamount as Billdamount, ";
                            lcSqlcommand += "      Billsum.Billcamount as Billcamount, ";
                            lcSqlcommand += "      Billsum.Drmargin as Drmargin, ";
                            lcSqlcommand += "      Billsum.Crmargin as Crmargin, ";
                            lcSqlcommand += "      Billsum.Billdate as Billdate, ";
                            lcSqlcommand += "      Billsum.Brcode as Brcode, ";
                            lcSqlcommand += "      Billsum.nProductcode as nProductcode, ";
                            lcSqlcommand += "      nvl(Accountaddressdetail.Mobile,' ') as cMobile, ";
                            lcSqlcommand += "      Nvl(tblLedbal.nLedbalance,0) as nLedbalance, ";
                            lcSqlcommand += "      Nvl(tblLedexchbal.nLedbalance,0) as nExchledbalance, ";
                            lcSqlcommand += "      Sum(Billsum.Billdamount-Billsum.Billcamount+Billsum.Drmargin-Billsum.Crmargin) ";
                            lcSqlcommand += "             Over (Partition by Billsum.Code) as nFinalamount, ";
                            lcSqlcommand += "      Cldetail.Fii as Fii, ";
                            lcSqlcommand += "      Cldetail.Institute as Institute, ";
                            lcSqlcommand += "      Cldetail.Warehousing as Warehousing, ";
                            lcSqlcommand += "      Cldetail.nNriclient as nNriclient, ";
                            lcSqlcommand += "      tblClientuccdetail.cUccclientcategory as cUccclientcategory, ";
                            lcSqlcommand += "      Settle.Payin_date_f as dSettlePaydate ";
                            lcSqlcommand += "from Billsum Billsum ";
                            lcSqlcommand += "     Inner Join Ldfibs Ldfibs ";
                            lcSqlcommand += "        On Billsum.Firmnumber=Ldfibs.Firmnumber ";
                            lcSqlcommand += "       and Billsum.Code=Ldfibs.Oowncode ";
                            lcSqlcommand += "     Left Outer Join Cldetail Cldetail ";
                            lcSqlcommand += "        On Billsum.Firmnumber=Cldetail.Firmnumber ";
                            lcSqlcommand += "       and Billsum.Code=Cldetail.Oowncode ";
                            lcSqlcommand += "     Left Outer Join Accountaddressdetail Accountaddressdetail ";
                            lcSqlcommand += "        On Billsum.Firmnumber=AccountAddressdetail.Firmnumber ";
                            lcSqlcommand += "       and Billsum.Code=Accountaddressdetail.Oowncode ";
                            lcSqlcommand += "     Inner Join Exgroup Exgroup ";
                            lcSqlcommand += "        On Billsum.Firmnumber=Exgroup.Firmnumber ";
                            lcSqlcommand += "       and Billsum.Exchcode=Exgroup.Code ";
                            lcSqlcommand += "       and Billsum.Egroup=Exgroup.Groupcode ";
                            lcSqlcommand += "     Inner Join Settle Settle ";
                            lcSqlcommand += "        On Billsum.Firmnumber=Settle.Firmnumber ";
                            lcSqlcommand += "       and Billsum.Exchcode=Settle.Exchcode ";
                            lcSqlcommand += "       and Billsum.Egroup=Settle.Groupcode ";
                            lcSqlcommand += "       and Billsum.Vallan=Settle.Vallan ";
                            lcSqlcommand += "     Left Outer Join tblLedbal tblLedbal ";
                            lcSqlcommand += "        On Billsum.Code=tblLedbal.cClientcode ";
                            lcSqlcommand += "     Left Outer Join tblLedexchbal tblLedexchbal ";
                            lcSqlcommand += "        On Billsum.Code=tblLedexchbal.cClientcode ";
                            lcSqlcommand += "       and Billsum.Exchcode=tblLedexchbal.cExchcode ";
                            lcSqlcommand += "     Left Outer Join tblClientuccdetail tblClientuccdetail ";
                            lcSqlcommand += "        On tblClientuccdetail.cFirmnumber='" + loVelmera.gcFirmnumber + "' ";
                            lcSqlcommand += "       and Billsum.Code=tblClientuccdetail.cClientcode ";
                            if (loVelmera.glEnablesecurity)
                            {
                                lcSqlcommand += " Left Outer Join tblClientaccess tblClientaccess ";
                                lcSqlcommand += "    On tblClientaccess.cFirmnumber='" + loVelmera.gcFirmnumber + "' ";
                                lcSqlcommand += "   and tblClientaccess.cOperator='" + loVelmera.gcUserid + "' ";
                                lcSqlcommand += "   and BillSum.Code=tblClientaccess.cClientcode ";
                            }
                            lcSqlcommand += "     Where Billsum.Firmnumber='" + loVelmera.gcFirmnumber + "' ";
                            lcSqlcommand += "  " + lcSearchfamily + " " + lcSearchfibsacct + " " + tcBillsumfilter + "";
                            if (loVelmera.glEnablesecurity)
                            {
                                lcSqlcommand += "    and (tblClientaccess.cClientcode is null or tblClientaccess.cViewdetails='N') ";
                            }
                            lcSqlcommand += "Order by ";
                            if (loVelmera.gcReportorder.Trim() == "Codewise")
                            {
                                lcSqlcommand += "   Ldfibs.Oowncode, ";
                            }
                            else
                            {
                                lcSqlcommand += "   Ldfibs.Fibsacct, ";
                                lcSqlcommand += "   Ldfibs.Oowncode, ";
                            }
                            lcSqlcommand += "      Billsum.Exchcode, ";
                            lcSqlcommand += "      Exgroup.Booktype, ";
                            lcSqlcommand += "      Billsum.Vallan ";
                            #endregion
                        }
                        else
                        {
                            #region Text Generation
                            // JV variant for Sheetonly and Smsonly. Special entries are netted
                            // into each bill as in the JV shape above, with a reduced column list.
                            lcSqlcommand = string.Empty;
                            lcSqlcommand += " With tblBilldisclient as ";
                            lcSqlcommand += "      (Select /*+ MATERIALIZE */ Distinct ";
                            lcSqlcommand += "                  Billsum.Code as cClientcode ";
                            lcSqlcommand += "              From Billsum Billsum ";
                            lcSqlcommand += "                   Where Billsum.Firmnumber='" + loVelmera.gcFirmnumber + "' ";
                            lcSqlcommand += " " + lcSearchfibsacct + tcBillsumfilter + " ";
                            lcSqlcommand += "      ), ";
                            lcSqlcommand += "      tblLedger as ";
                            lcSqlcommand += "      (Select /*+ MATERIALIZE */ Ledger.Oowncode as Oowncode, ";
                            lcSqlcommand += "              Ledger.Exchange as cExchcode, ";
                            lcSqlcommand += "              Ledger.Booktype as cBooktypecode, ";
                            lcSqlcommand += "              Ledger.Vallan as nSettlement, ";
                            lcSqlcommand += "              Ledger.nProductcode as nProductcode, ";
                            if (tnClearbalance == 0)
                            {
                                lcSqlcommand += "          Sum(Ledger.Damount) as Damount, ";
                                lcSqlcommand += "          Sum(Ledger.Camount) as Camount ";
                            }
                            else
                            {
                                lcSqlcommand += "             Sum(Case ";
                                lcSqlcommand += "                    When Substr(Ledger.Voucher,1,2)='RE' then ";
                                lcSqlcommand += "                         Case ";
                                lcSqlcommand += "                            When Ledger.Bankreco!=0 then ";
                                lcSqlcommand += "                                 Ledger.Damount ";
                                lcSqlcommand += "                            else ";
                                lcSqlcommand += "                                 0 ";
                                lcSqlcommand += "                         end ";
                                lcSqlcommand += "                    else ";
                                lcSqlcommand += "                         Ledger.Damount ";
                                lcSqlcommand += "                 end ) as Damount, ";
                                lcSqlcommand += "             Sum(Case ";
                                lcSqlcommand += "                    When Substr(Ledger.Voucher,1,2)='RE' then ";
                                lcSqlcommand += "                         Case ";
                                lcSqlcommand += "                            When Ledger.Bankreco!=0 then ";
                                lcSqlcommand += "                                 Ledger.Camount ";
                                lcSqlcommand += "                            else ";
                                lcSqlcommand += "                                 0 ";
                                lcSqlcommand += "                         end ";
                                lcSqlcommand += "                    else ";
                                lcSqlcommand += "                         Ledger.Camount ";
                                lcSqlcommand += "                 end ) as Camount ";
                            }
                            lcSqlcommand += "         From Ledger Ledger,tblBilldisclient tblBilldisclient ";
                            lcSqlcommand += "              Where Ledger.Firmnumber='" + loVelmera.gcFirmnumber + "' ";
                            lcSqlcommand += "                and Ledger.Special='Y' ";
                            lcSqlcommand += tcLedgersumfilter + " " + lcSearchled;
                            lcSqlcommand += "                and Ledger.nFinancialyear = " + loVelmera.gnFinancialyear + " ";
                            lcSqlcommand += "                and Ledger.Oowncode=tblBilldisclient.cClientcode " + lcSearchled + " ";
                            lcSqlcommand += "         group by ";
                            lcSqlcommand += "               Ledger.Oowncode, ";
                            lcSqlcommand += "               Ledger.Exchange, ";
                            lcSqlcommand += "               Ledger.Booktype, ";
                            lcSqlcommand += "               Ledger.Vallan, ";
                            lcSqlcommand += "               Ledger.nProductcode), ";
                            lcSqlcommand += "     tblBillsum as ";
                            lcSqlcommand += "        (Select /*+ MATERIALIZE */ Billsum.Code as Oowncode, ";
                            lcSqlcommand += "                Billsum.Exchcode cExchcode, ";
                            lcSqlcommand += "                Exgroup.Booktype as cBooktype, ";
                            lcSqlcommand += "                Billsum.Egroup as cBooktypecode, ";
                            lcSqlcommand += "                Billsum.Vallan as nSettlement, ";
                            lcSqlcommand += "                Billsum.Billnumber as Billnumber, ";
                            lcSqlcommand += "                Billsum.Billdamount as Billdamount, ";
                            lcSqlcommand += "                Billsum.Billcamount as Billcamount, ";
                            lcSqlcommand += "                Billsum.Drmargin as Drmargin, ";
                            lcSqlcommand += "                Billsum.Crmargin as Crmargin, ";
                            lcSqlcommand += "                Billsum.Billdate as Billdate, ";
                            lcSqlcommand += "                Billsum.Brcode as Brcode, ";
                            lcSqlcommand += "                Billsum.nProductcode as nProductcode, ";
                            lcSqlcommand += "                nvl(Accountaddressdetail.Mobile,' ') as cMobile, ";
                            lcSqlcommand += "                Settle.Payin_date_f as dSettlePaydate ";
                            lcSqlcommand += "       From Billsum Billsum,Accountaddressdetail Accountaddressdetail, ";
                            lcSqlcommand += "            Exgroup Exgroup,Settle Settle ";
                            lcSqlcommand += "     Where Billsum.Firmnumber='" + loVelmera.gcFirmnumber + "' ";
                            lcSqlcommand += "       " + lcSearchfamily + lcSearchfibsacct + " ";
                            lcSqlcommand += "       and Billsum.Firmnumber=AccountAddressdetail.Firmnumber(+) ";
                            lcSqlcommand += "       and Billsum.Code=Accountaddressdetail.Oowncode(+) ";
                            lcSqlcommand += "       and Billsum.Firmnumber=Exgroup.Firmnumber ";
                            lcSqlcommand += "       and Billsum.Exchcode=Exgroup.Code ";
                            lcSqlcommand += "       and Billsum.Egroup=Exgroup.Groupcode ";
                            lcSqlcommand += "       and Billsum.Firmnumber=Settle.Firmnumber ";
                            lcSqlcommand += "       and Billsum.Exchcode=Settle.Exchcode ";
                            lcSqlcommand += "       and Billsum.Egroup=Settle.Groupcode ";
                            lcSqlcommand += "       and Billsum.Vallan=Settle.Vallan ";
                            lcSqlcommand += "       " + tcBillsumfilter + "),  ";
                            lcSqlcommand += "    tblLedexchbal as ";
                            lcSqlcommand += "     (Select /*+ MATERIALIZE */ Ledger.Oowncode as cClientcode, ";
                            lcSqlcommand += "             Ledger.Exchange as cExchcode, ";
                            if (tnClearbalance == 0)
                            {
                                lcSqlcommand += "             Sum(Ledger.Damount-Ledger.Camount) as nLedbalance ";
                            }
                            else
                            {
                                lcSqlcommand += "             Sum(Case ";
                                lcSqlcommand += "                    When Substr(Ledger.Voucher,1,2)='RE' then ";
                                lcSqlcommand += "                         Case ";
                                lcSqlcommand += "                            When Ledger.Bankreco!=0 then ";
                                lcSqlcommand += "                                 Ledger.Damount-Ledger.Camount ";
                                lcSqlcommand += "                            else ";
                                lcSqlcommand += "                                 0 ";
                                lcSqlcommand += "                         end ";
                                lcSqlcommand += "                    else ";
                                lcSqlcommand += "                         Ledger.Damount-Ledger.Camount ";
                                lcSqlcommand += "                 end ) as nLedbalance ";
                            }
                            lcSqlcommand += "      From Ledger Ledger,tblBilldisclient tblBilldisclient ";
                            lcSqlcommand += "           Where Ledger.Firmnumber='" + loVelmera.gcFirmnumber + "' ";
                            lcSqlcommand += "             and Ledger.nFinancialyear = " + loVelmera.gnFinancialyear + " ";
                            lcSqlcommand += "             and Ledger.Dtoftran<=to_date('" + tdLedgerdate.ToString("dd/MM/yyyy") + "','dd/mm/yyyy') ";
                            lcSqlcommand += "             and Ledger.Oowncode=tblBilldisclient.cClientcode " + lcSearchled + " ";
                            lcSqlcommand += "     Group by ";
                            lcSqlcommand += "           Ledger.Oowncode, ";
                            lcSqlcommand += "           Ledger.Exchange), ";
                            lcSqlcommand += "    tblLedbal as ";
                            lcSqlcommand += "       (Select /*+ MATERIALIZE */ Ledger.Oowncode as cClientcode, ";
                            lcSqlcommand += "               Sum(Ledger.Damount-Ledger.Camount) as nLedbalance ";
                            lcSqlcommand += "          From Ledger Ledger,tblBilldisclient tblBilldisclient ";
                            lcSqlcommand += "               Where Ledger.Firmnumber='" + loVelmera.gcFirmnumber + "' ";
                            lcSqlcommand += "                 and Ledger.nFinancialyear = " + loVelmera.gnFinancialyear + " ";
                            lcSqlcommand += "                 and Ledger.Dtoftran<=to_date('" + tdLedgerdate.ToString("dd/MM/yyyy") + "','dd/mm/yyyy') ";
                            lcSqlcommand += "                 and Ledger.Oowncode=tblBilldisclient.cClientcode  " + lcSearchled + " ";
                            lcSqlcommand += "          group by ";
                            lcSqlcommand += "                Ledger.Oowncode) ";
                            lcSqlcommand += "Select /*+ MATERIALIZE */ tblBillsum.Oowncode as Oowncode, ";
                            lcSqlcommand += "      tblBillsum.cExchcode cExchcode, ";
                            lcSqlcommand += "      tblBillsum.cBooktype as cBooktype, ";
                            lcSqlcommand += "      tblBillsum.cBooktypecode as cBooktypecode, ";
                            lcSqlcommand += "      tblBillsum.nSettlement as nSettlement, ";
                            lcSqlcommand += "      Trim(Ldfibs.Fibsacct) as Fibsacct, ";
                            lcSqlcommand += "      tblBillsum.Billnumber as Billnumber,";
                            // Same sign split as in the JV shape above: the netted amount goes
                            // into Billdamount when positive and into Billcamount when negative.
                            lcSqlcommand += "      Case ";
                            lcSqlcommand += "         When tblBillsum.Billdamount-tblBillsum.Billcamount+nvl(tblLedger.Damount,0)-nvl(tblLedger.Camount,0)>0 then ";
                            lcSqlcommand += "              tblBillsum.Billdamount-tblBillsum.Billcamount+nvl(tblLedger.Damount,0)-nvl(tblLedger.Camount,0) ";
                            lcSqlcommand += "         else ";
                            lcSqlcommand += "              0 ";
                            lcSqlcommand += "      end as Billdamount, ";
                            lcSqlcommand += "      Case ";
                            lcSqlcommand += "         When tblBillsum.Billcamount-tblBillsum.Billdamount-nvl(tblLedger.Damount,0)+nvl(tblLedger.Camount,0)>0 then ";
                            lcSqlcommand += "              tblBillsum.Billcamount-tblBillsum.Billdamount-nvl(tblLedger.Damount,0)+nvl(tblLedger.Camount,0) ";
                            lcSqlcommand += "         else ";
                            lcSqlcommand += "              0 ";
                            lcSqlcommand += "      end as Billcamount, ";
                            lcSqlcommand += "      tblBillsum.Drmargin as Drmargin, ";
                            lcSqlcommand += "      tblBillsum.Crmargin as Crmargin, ";
                            lcSqlcommand += "      tblBillsum.Billdate as Billdate, ";
                            lcSqlcommand += "      tblBillsum.Brcode as Brcode, ";
                            lcSqlcommand += "      tblBillsum.nProductcode as nProductcode, ";
                            lcSqlcommand += "      tblBillsum.cMobile as cMobile, ";
                            lcSqlcommand += "      Nvl(tblLedbal.nLedbalance,0) as nLedbalance, ";
                            lcSqlcommand += "      Nvl(tblLedexchbal.nLedbalance,0) as nExchledbalance, ";
                            lcSqlcommand += "      tblBillsum.dSettlepaydate as dSettlePaydate, ";
                            // Unlike the non-JV Sheetonly shape, this one does carry the ten-space
                            // cSmsmessage column, though it is never filled for these modes.
                            lcSqlcommand += "      Rpad(' ',10) as cSmsmessage, ";
                            lcSqlcommand += "      Cldetail.Fii as Fii, ";
                            lcSqlcommand += "      Cldetail.Institute as Institute, ";
                            lcSqlcommand += "      Cldetail.Warehousing as Warehousing, ";
                            lcSqlcommand += "      Cldetail.nNriclient as nNriclient, ";
                            lcSqlcommand += "      tblClientuccdetail.cUccclientcategory as cUccclientcategory, ";

                            lcSqlcommand += "      Sum(tblBillsum.Billdamount-tblBillsum.Billcamount+tblBillsum.Drmargin-tblBillsum.Crmargin+nvl(tblLedger.Damount,0)-nvl(tblLedger.Camount,0)) ";
                            lcSqlcommand += "             Over (Partition by tblBillsum.Oowncode) as nFinalamount ";
                            lcSqlcommand += "  From tblBillsum tblBillsum ";
                            lcSqlcommand += "       Left Outer Join tblLedger tblLedger ";
                            lcSqlcommand += "            On tblBillsum.Oowncode=tblLedger.Oowncode ";
                            lcSqlcommand += "           and tblBillsum.nProductcode=tblLedger.nProductcode ";
                            lcSqlcommand += "           and tblBillsum.cExchcode=tblLedger.cExchcode ";
                            lcSqlcommand += "           and tblBillsum.cBooktypecode=tblLedger.cBooktypecode ";
                            lcSqlcommand += "           and tblBillsum.nSettlement=tblLedger.nSettlement ";
                            lcSqlcommand += "       Left Outer Join Cldetail Cldetail ";
                            lcSqlcommand += "            On Cldetail.Firmnumber='" + loVelmera.gcFirmnumber + "' ";
                            lcSqlcommand += "           and tblBillsum.Oowncode=Cldetail.Oowncode ";
                            lcSqlcommand += "       Left Outer Join tblLedbal tblLedbal ";
                            lcSqlcommand += "            On tblBillsum.Oowncode=tblLedbal.cClientcode ";
                            lcSqlcommand += "       Left Outer Join tblLedexchbal tblLedexchbal ";
                            lcSqlcommand += "            On tblBillsum.Oowncode=tblLedexchbal.cClientcode ";
                            lcSqlcommand += "           and tblBillsum.cExchcode=tblLedexchbal.cExchcode ";
                            lcSqlcommand += "       Left Outer Join tblClientuccdetail tblClientuccdetail ";
                            lcSqlcommand += "            On tblClientuccdetail.cFirmnumber='" + loVelmera.gcFirmnumber + "' ";
                            lcSqlcommand += "           and tblBillsum.Oowncode=tblClientuccdetail.cClientcode ";
                            lcSqlcommand += "       Inner Join Settle Settle ";
                            lcSqlcommand += "            On Settle.Firmnumber='" + loVelmera.gcFirmnumber + "' ";
                            lcSqlcommand += "           and tblBillsum.cExchcode=Settle.Exchcode ";
                            lcSqlcommand += "           and tblBillsum.cBooktypecode=Settle.Groupcode ";
                            lcSqlcommand += "           and tblBillsum.nSettlement=Settle.Vallan ";
                            lcSqlcommand += "       Inner Join Ldfibs Ldfibs ";
                            lcSqlcommand += "            On Ldfibs.Firmnumber='" + loVelmera.gcFirmnumber + "' ";
                            lcSqlcommand += "           and tblBillsum.Oowncode=Ldfibs.Oowncode ";
                            lcSqlcommand += "Order by ";
                            if (loVelmera.gcReportorder.Trim() == "Codewise")
                            {
                                lcSqlcommand += "   tblBillsum.Oowncode, ";
                            }
                            else
                            {
                                if (tnIncludejv == 0)
                                {
                                    lcSqlcommand += "   tblBillsum.Fibsacct, ";
                                }
                                else
                                {
                                    lcSqlcommand += "  Ldfibs.Fibsacct, ";
                                }
                                lcSqlcommand += "   tblBillsum.Oowncode, ";
                            }
                            lcSqlcommand += "       tblBillsum.cExchcode, ";
                            lcSqlcommand += "       tblBillsum.cBooktype, ";
                            lcSqlcommand += "       tblBillsum.nSettlement ";
                            #endregion Text Generation
                        }
                        break;
                }
                #endregion Billbalance and Total Net Obligation

                // Runs whichever query the switch built, replacing the adapter left from the SMS
                // lookup on the shared object.
                loVelmera.moDataadapter = new OracleDataAdapter(lcSqlcommand, loVelmera.gcConn);
                loVelmera.moDataadapter.Fill(loRsmst);

                // Compares the raw mode value, not its absolute value, so only the positive
                // Documentsheet and Bothsheetandsms values compose messages.
                if (tnAngleselection == (int)Velmera.ldclasslibrary.Specifiedoutput.Documentsheet || tnAngleselection == (int)Velmera.ldclasslibrary.Specifiedoutput.Bothsheetandsms)
                {
                    #region Smsgeneration
                    // lcBackupsms collects the message for the current client across that client's
                    // consecutive rows. lcBackupfibsacct holds the client's Oowncode; while it is
                    // empty, no client has started yet.
                    string lcBackupsms = string.Empty;
                    string lcBackupfibsacct = string.Empty;
                    lnFetch = 0;
                    for (lnFetch = 0; lnFetch <= loRsmst.Rows.Count - 1; lnFetch++)
                    {
                        // Both query shapes that reach this loop replace a null Mobile with a
                        // single space. Rows without a stored mobile number therefore pass this
                        // test too.
                        if (!string.IsNullOrEmpty(Convert.ToString(loRsmst.Rows[lnFetch]["cMobile"])))
                        {
                            // A blank body template switches to a fixed message for each row.
                            // Header and footer templates are not used then, and lcBackupfibsacct
                            // stays empty, so the closing step after the loop is skipped.
                            if (loRsSms.Rows.Count == 0 || string.IsNullOrWhiteSpace(Convert.ToString(loRsSms.Rows[0]["cSmsmessage"])))
                            {
                                // Each field sits on its own line, separated by lcNewline. Bill
                                // Amount shows Billdamount with Dr when it is positive, otherwise
                                // Billcamount with Cr, and Margin does the same with the margin
                                // pair. "drmargin" finds Drmargin because DataTable column lookup
                                // falls back to a case-insensitive match. &, @ and + become %26,
                                // %40 and %2B, each followed by a space, so "A&B" becomes "A%26
                                // B".
                                loRsmst.Rows[lnFetch]["cSmsmessage"] = ("BO : " + Convert.ToString(loRsmst.Rows[lnFetch]["Oowncode"]) + " " + lcNewline +
                                                        "Bill Figure : Payin Date " + Convert.ToString(loRsmst.Rows[lnFetch]["dSettlePaydate"]) + lcNewline +
                                                        "Exchange    : " + Convert.ToString(loRsmst.Rows[lnFetch]["cExchcode"]).Trim() + " " + lcNewline +
                                                        "Booktype    : " + Convert.ToString(loRsmst.Rows[lnFetch]["cBooktype"]).Trim() + " " + lcNewline +
                                                        "Settlement  : " + Convert.ToString(loRsmst.Rows[lnFetch]["nSettlement"]).Trim() + " " + lcNewline +
                                                        "Bill Amount : " + (Convert.ToDouble(loRsmst.Rows[lnFetch]["Billdamount"]) > 0 ? Convert.ToString(Convert.ToDouble(loRsmst.Rows[lnFetch]["Billdamount"])) + " Dr " : Convert.ToString(Convert.ToDouble(loRsmst.Rows[lnFetch]["Billcamount"])) + " Cr ") + " " + lcNewline +
                                                        "Margin      : " + (Convert.ToDouble(loRsmst.Rows[lnFetch]["drmargin"]) > 0 ? Convert.ToString(Convert.ToDouble(loRsmst.Rows[lnFetch]["drmargin"])) + " Dr " : Convert.ToString(Convert.ToDouble(loRsmst.Rows[lnFetch]["crmargin"])) + " Cr ") + " " + lcNewline).
                                                        Replace("&", "%26 ").Replace("@", "%40 ").Replace("+", "%2B ");
                            }
                            else
                            {
                                // Template path: a change of client code closes the previous
                                // client's message and starts a new one. With rows sorted by
                                // client, each client ends up with one message covering all its
                                // bills.
                                if (lcBackupfibsacct != Convert.ToString(loRsmst.Rows[lnFetch]["Oowncode"]))
                                {
                                    if (!string.IsNullOrEmpty(lcBackupfibsacct))
                                    {
                                        // The footer is appended with %10 replaced by the trimmed
                                        // firm short name. %11 is then resolved from the previous
                                        // row, which is the previous client's last row.
                                        lcBackupsms += Convert.ToString(loRsSms.Rows[0]["cFooterSmsmessage"]).Replace("%10", Convert.ToString(loRsFirm.Rows[0]["cShortname"]).Trim());
                                        // The balance sign becomes Dr or Cr text: 1500 gives "1500
                                        // Dr ", -2500.5 gives "2500.5 Cr ", and exactly 0 gives
                                        // "0".
                                        if (Convert.ToDouble(loRsmst.Rows[lnFetch - 1]["nLedbalance"]) > 0)
                                        {
                                            lcBackupsms = lcBackupsms.Replace("%11", Convert.ToString(loRsmst.Rows[lnFetch - 1]["nLedbalance"]).Trim() + " Dr ");
                                        }
                                        else if (Convert.ToDouble(loRsmst.Rows[lnFetch - 1]["nLedbalance"]) < 0)
                                        {
                                            lcBackupsms = lcBackupsms.Replace("%11", Convert.ToString(Math.Abs(Convert.ToDouble(loRsmst.Rows[lnFetch - 1]["nledbalance"]))).Trim() + " Cr ");
                                        }
                                        else
                                        {
                                            lcBackupsms = lcBackupsms.Replace("%11", "0");
                                        }
                                        // The finished text is stored only on the previous
                                        // client's last row; its other rows keep the ten-space
                                        // placeholder. '~' becomes '&' here, after the header
                                        // escaping, so a template can use '~' for an '&' that
                                        // stays unescaped.
                                        loRsmst.Rows[lnFetch - 1]["cSmsmessage"] = lcBackupsms.Replace('~', '&');
                                    }
                                    // A header that contains %12 gets the client name from
                                    // Fibsacct. Otherwise %8 is replaced with the client code. In
                                    // the %12 case, any %8 in the header is filled later by the
                                    // body replacements with the same client's code.
                                    if (!(loRsSms.Rows[0]["cHeaderSmsmessage"].ToString().IndexOf("%12") < 0))
                                    {
                                        lcBackupsms = Convert.ToString(loRsSms.Rows[0]["cHeaderSmsmessage"]).Replace("%12", Convert.ToString(loRsmst.Rows[lnFetch]["Fibsacct"]).Trim());
                                    }
                                    else
                                    {
                                        lcBackupsms = Convert.ToString(loRsSms.Rows[0]["cHeaderSmsmessage"]).Replace("%8", Convert.ToString(loRsmst.Rows[lnFetch]["Oowncode"]).Trim());
                                    }
                                    // %9 becomes the term code, and a line break follows the
                                    // header. Only the header is escaped for &, @ and +; body and
                                    // footer text are appended without escaping.
                                    lcBackupsms = (lcBackupsms.Replace("%9", Convert.ToString(loRsmst.Rows[lnFetch]["cTermcode"]).Trim()) + lcNewline).Replace("&", "%26 ").Replace("@", "%40 ").Replace("+", "%2B ");
                                    lcBackupfibsacct = Convert.ToString(loRsmst.Rows[lnFetch]["Oowncode"]);
                                }
                                // The body template is appended once per row, and the replacements
                                // below run over the whole collected string. Earlier copies are
                                // already filled, so the new copy is the one that picks up this
                                // row's values.
                                lcBackupsms += Convert.ToString(loRsSms.Rows[0]["cSmsmessage"]);
                                // Same Dr, Cr or 0 formatting as in the footer above. It uses this
                                // row's client balance, which is the same on all of that client's
                                // rows.
                                if (Convert.ToDouble(loRsmst.Rows[lnFetch]["nLedbalance"]) > 0)
                                {
                                    lcBackupsms = lcBackupsms.Replace("%11", Convert.ToString(loRsmst.Rows[lnFetch]["nLedbalance"]).Trim() + " Dr ");
                                }
                                else if (Convert.ToDouble(loRsmst.Rows[lnFetch]["nLedbalance"]) < 0)
                                {
                                    lcBackupsms = lcBackupsms.Replace("%11", Convert.ToString(Math.Abs(Convert.ToDouble(loRsmst.Rows[lnFetch]["nledbalance"]))).Trim() + " Cr ");
                                }
                                else
                                {
                                    lcBackupsms = lcBackupsms.Replace("%11", "0");
                                }
                                // Two-digit placeholders are filled before one-digit ones, because
                                // Replace("%1") would otherwise take the start of "%10" to "%15".
                                // Example: with exchange NSE, replacing %1 first would turn "%13"
                                // into "NSE3". The short name is not trimmed here, unlike in the
                                // footer.
                                lcBackupsms = lcBackupsms.Replace("%10", Convert.ToString(loRsFirm.Rows[0]["cShortname"]));
                                // %13 is the book type code (Billsum.Egroup), while %2 below is
                                // the Exgroup book type text.
                                lcBackupsms = lcBackupsms.Replace("%13", Convert.ToString(loRsmst.Rows[lnFetch]["cBooktypecode"]).Trim());
                                // %14 is the balance for this row's exchange only, formatted the
                                // same way as %11.
                                if (Convert.ToDouble(loRsmst.Rows[lnFetch]["nExchledbalance"]) > 0)
                                {
                                    lcBackupsms = lcBackupsms.Replace("%14", Convert.ToString(loRsmst.Rows[lnFetch]["nExchledbalance"]).Trim() + " Dr ");
                                }
                                else if (Convert.ToDouble(loRsmst.Rows[lnFetch]["nExchledbalance"]) < 0)
                                {
                                    lcBackupsms = lcBackupsms.Replace("%14", Convert.ToString(Math.Abs(Convert.ToDouble(loRsmst.Rows[lnFetch]["nExchledbalance"]))).Trim() + " Cr ");
                                }
                                else
                                {
                                    lcBackupsms = lcBackupsms.Replace("%14", "0");
                                }

                                // %15 is the caller's transaction date as dd/MM/yyyy. This is the
                                // only place tdTransactiondate is used.
                                lcBackupsms = lcBackupsms.Replace("%15", Convert.ToString(tdTransactiondate.ToString("dd/MM/yyyy")));

                                // %1 to %3 are this row's exchange code, book type text and
                                // settlement number, trimmed.
                                lcBackupsms = lcBackupsms.Replace("%1", Convert.ToString(loRsmst.Rows[lnFetch]["cExchcode"]).Trim());
                                lcBackupsms = lcBackupsms.Replace("%2", Convert.ToString(loRsmst.Rows[lnFetch]["cBooktype"]).Trim());
                                lcBackupsms = lcBackupsms.Replace("%3", Convert.ToString(loRsmst.Rows[lnFetch]["nSettlement"]).Trim());
                                // %4 shows Billdamount with Dr when it is positive, otherwise
                                // Billcamount with Cr. A bill with no debit and a credit of 250
                                // prints "250 Cr ".
                                lcBackupsms = lcBackupsms.Replace("%4", (Convert.ToDouble(loRsmst.Rows[lnFetch]["Billdamount"]) > 0 ? Convert.ToString(Convert.ToDouble(loRsmst.Rows[lnFetch]["Billdamount"])) + " Dr " : Convert.ToString(Convert.ToDouble(loRsmst.Rows[lnFetch]["Billcamount"])) + " Cr "));
                                // %5 is the settlement pay-in date as dd/MM/yyyy.
                                // Convert.ToDateTime throws on a null date, which ends in the
                                // catch handler.
                                lcBackupsms = lcBackupsms.Replace("%5", Convert.ToDateTime(loRsmst.Rows[lnFetch]["dSettlePaydate"]).ToString("dd/MM/yyyy"));
                                // %6 and %7 each expand to a full "Margin ... Dr" or "Margin ...
                                // Cr" phrase only when that margin is positive, and to nothing
                                // otherwise. A template can hold both and shows only those that
                                // apply.
                                lcBackupsms = lcBackupsms.Replace("%6", (Convert.ToDouble(loRsmst.Rows[lnFetch]["drmargin"]) > 0 ? "Margin " + Convert.ToString(Convert.ToDouble(loRsmst.Rows[lnFetch]["drmargin"])) + " Dr " : ""));
                                lcBackupsms = lcBackupsms.Replace("%7", (Convert.ToDouble(loRsmst.Rows[lnFetch]["crmargin"]) > 0 ? "Margin " + Convert.ToString(Convert.ToDouble(loRsmst.Rows[lnFetch]["crmargin"])) + " Cr " : ""));
                                // %8 and %9 are filled again for body templates that use the
                                // client code or the term code.
                                lcBackupsms = lcBackupsms.Replace("%8", Convert.ToString(loRsmst.Rows[lnFetch]["Oowncode"]).Trim());
                                lcBackupsms = lcBackupsms.Replace("%9", Convert.ToString(loRsmst.Rows[lnFetch]["cTermcode"]).Trim());
                            }
                        }
                    }
                    // The last client never meets a code change inside the loop, so its footer is
                    // added here. After the loop lnFetch equals the row count, so lnFetch - 1 is
                    // the final row.
                    if (!string.IsNullOrEmpty(lcBackupfibsacct))
                    {
                        // This balance test has no zero case: a balance of 0 prints as "0 Cr".
                        // Neither suffix carries the trailing space used inside the loop.
                        lcBackupsms += Convert.ToString(loRsSms.Rows[0]["cFooterSmsmessage"]).Replace("%10", Convert.ToString(loRsFirm.Rows[0]["cShortname"]).Trim()).
                            Replace("%11", Convert.ToDouble(loRsmst.Rows[lnFetch - 1]["nLedbalance"]) > 0 ? Convert.ToString(loRsmst.Rows[lnFetch - 1]["nLedbalance"]).Trim() + " Dr" : Convert.ToString(Math.Abs(Convert.ToDouble(loRsmst.Rows[lnFetch - 1]["nLedbalance"]))).Trim() + " Cr");
                        // Stored on the final row with '~' turned into '&', as for the other
                        // clients.
                        loRsmst.Rows[lnFetch - 1]["cSmsmessage"] = lcBackupsms.Replace('~', '&');
                    }
                    #endregion Smsgeneration
                }

                // Success code "99~" followed by the number of rows returned, for example "99~42".
                loVelmera.gcErrormessage = "99~" + loRsmst.Rows.Count.ToString();

                // The connection is closed even on success, so it must be opened again before the
                // next call, since the first check rejects a closed connection.
                if (loVelmera.gcConn.State == ConnectionState.Open)
                {
                    loVelmera.gcConn.Close();
                }
                return loRsmst;
            }
            catch (Exception loException)
            {
                // Any exception from the steps above ends here and yields null. This includes
                // failed queries and index or conversion errors in the SMS step.
                string lcStacktrace = string.Empty;
                if (Regex.IsMatch(loException.StackTrace, ":line") == true)
                {
                    if (Regex.Match(loException.StackTrace, ":line").Index > 0)
                    {
                        // Takes everything after the first ":line" marker, skipping the marker and
                        // its following space (6 characters). The text then starts with the line
                        // number of the first frame that has line information and runs on through
                        // the rest of the trace. It stays empty when the trace has no line
                        // information.
                        lcStacktrace = loException.StackTrace.Substring(Regex.Match(loException.StackTrace, ":line").Index + 6);
                    }
                }
                // The method name comes from reflection, so it reads "Billsummary". The message
                // keeps the "01~" failure prefix used by the other error paths.
                loVelmera.gcErrormessage = "01~Error Description : " + loException.Message + Environment.NewLine + "Method : " + System.Reflection.MethodBase.GetCurrentMethod().Name + "Line No : " + lcStacktrace;
                if (loVelmera.gcConn.State == ConnectionState.Open)
                {
                    loVelmera.gcConn.Close();
                }
                // WriteToErrorLog gets the method name, stack trace, message, firm number, user id
                // joined with the login IP address, and the last SQL text assigned to
                // lcSqlcommand.
                loVelmera.WriteToErrorLog(System.Reflection.MethodBase.GetCurrentMethod().Name, loException.StackTrace, loVelmera.gcErrormessage, loVelmera.gcFirmnumber, loVelmera.gcUserid + loVelmera.gcLoginipaddress, lcSqlcommand);
                // Null means failure; the details are only in loVelmera.gcErrormessage.
                return null;
            }
        }
    }
}
