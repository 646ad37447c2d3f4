/*
 * Provides helpers for the ldclasslibrary class: finding the local IP address, checking a date
 * range against a setup range, building an OR-joined SQL condition from a semicolon-separated list
 * of codes, mapping an operation type to a fixed-width code, and appending diagnostics to a text
 * log. Failures are reported through the instance field gcErrormessage, not by exceptions. Each
 * message written here starts with "01~". When getStockexchangecode fails, its catch block fills
 * that field, closes the shared connection gcConn if it is open, and passes the details to
 * WriteToErrorLog. WriteToErrorLog catches its own failures and stores them in the same field, so
 * a logging error replaces the caller's message.
 */
namespace Velmera
{
    using System;
    using System.Data;
    using Oracle.ManagedDataAccess.Client;
    using Microsoft.Win32;
    using System.IO;
    using System.Resources;
    using System.Security.Cryptography;

    using System.Net.NetworkInformation;

    using System.Diagnostics;
    using System.Net;


    public partial class ldclasslibrary
    {
        #region PublicVariable


        #endregion PublicVariable

        /// <summary>
        /// Resolves this machine's host name through DNS and returns the first entry of AddressList
        /// as DNS ordered it. No filter is applied by address family, so an IPv6 address can come
        /// back if it is listed first. Because the method is static, it uses no instance state.
        /// </summary>
        public static IPAddress GetLocalAddress()
        {
            IPHostEntry localAddress = Dns.GetHostEntry(Dns.GetHostName());
            // An entry with no addresses gives null rather than an IndexOutOfRangeException, so
            // callers must handle a null result.
            if ((localAddress == null) || (localAddress.AddressList.Length == 0))
            {
                return null;
            }
            else
            {
                return localAddress.AddressList[0];
            }
        }

        /// <summary>
        /// Returns 1 when the range tdStartdate..tdEnddate lies within
        /// tdComparestartdate..tdCompareenddate and does not run backwards. Otherwise it returns 0
        /// and sets gcErrormessage. The checks run in order, and the first failure decides the
        /// message. Example with a setup range of day 1 to day 10: start day 5 and end day 3 both
        /// pass the range checks, so only the third check fails, with "End Date cannot be less than
        /// Start Date".
        /// </summary>
        public int datecheck(DateTime tdStartdate, DateTime tdEnddate, DateTime tdComparestartdate, DateTime tdCompareenddate)
        {
            // Both bounds are inclusive, so a start date equal to either setup date passes. The
            // comparison uses the full DateTime, including any time part.
            if (tdStartdate < tdComparestartdate || tdStartdate > tdCompareenddate)
            {
                gcErrormessage = "01~Start Date does not fall within the dates specified in Setup Parameters";
                return 0;
            }

            // End dates are checked against the setup range before the ordering check. An end date
            // outside the range therefore reports the range message even when it also falls before
            // the start date.
            if (tdEnddate < tdComparestartdate || tdEnddate > tdCompareenddate)
            {
                gcErrormessage = "01~End Date does not fall within the dates specified in Setup Parameters";
                return 0;
            }

            // This is reached only when both dates lie inside the setup range. Equal start and end
            // dates are accepted.
            if (tdEnddate < tdStartdate)
            {
                gcErrormessage = "01~End Date cannot be less than Start Date";
                return 0;
            }

            return 1;
        }

        /// <summary>
        /// Turns tcInputstring, a list such as "A,X;B,Y" of code pairs or single codes separated by
        /// ';', into a parenthesised SQL condition. Each entry adds one clause on the table and
        /// columns chosen by tnAngleselection, and the clauses are joined with " or ". Example with
        /// selection 1 and input "A,X;B,Y": the result is " and (  ( Sauda.Oowncode='A' and
        /// Sauda.Brcode='X' ) or ( Sauda.Oowncode='B' and Sauda.Brcode='Y' ) )".
        /// </summary>
        public string Inputstringsplitter(string tcInputstring, int tnAngleselection)
        {
            string lcInputstringsplitter = string.Empty;
            // Controls whether the next clause gets the " or " prefix. It is cleared only after a
            // non-blank entry, so leading blank entries such as in ";A,X" do not cause a dangling
            // "or".
            bool llFirstentry = true;

            string lcSplitinputstring = tcInputstring;
            // A null tcInputstring throws NullReferenceException here, and it is not caught in
            // this method. A trailing ';' produces an empty last element, which the blank check
            // below skips.
            string[] lcAssignvalue = lcSplitinputstring.Split(';');

            for (int i = 0; i < lcAssignvalue.Length; i++)
            {
                // Single quotes are doubled before the comma split, so "O'B,X" becomes the literal
                // 'O''B' inside the SQL text. Spaces around codes are not trimmed and end up
                // inside the quotes.
                string lcSinglelevel = lcAssignvalue[i].Replace("'", "''");
                if (string.IsNullOrWhiteSpace(lcSinglelevel))
                    continue;


                // Cases that use two values, such as 1–3, 8–12 and 20–25, read Split(',')[1]. An
                // entry without a comma throws IndexOutOfRangeException, which is not caught here.
                // Single-value cases read only the text before the first comma and ignore the
                // rest. A selection with no case, such as 13 or 31, adds nothing, so the result is
                // " and (  )".
                switch (tnAngleselection)
                {
                    // Selection 1 filters on the Sauda owner code plus branch code. Selection 2
                    // produces the same shape of clause on Fosauda.
                    case 1:
                        if (llFirstentry)
                        {
                            lcInputstringsplitter += string.Format(" ( Sauda.Oowncode='{0}' and Sauda.Brcode='{1}' )", lcSinglelevel.Split(',')[0], lcSinglelevel.Split(',')[1]);
                        }
                        else
                        {
                            lcInputstringsplitter += string.Format(" or ( Sauda.Oowncode='{0}' and Sauda.Brcode='{1}' )", lcSinglelevel.Split(',')[0], lcSinglelevel.Split(',')[1]);
                        }
                        break;
                    case 2:
                        if (llFirstentry)
                        {
                            lcInputstringsplitter += string.Format(" ( Fosauda.Oowncode='{0}' and Fosauda.Brcode='{1}' )", lcSinglelevel.Split(',')[0], lcSinglelevel.Split(',')[1]);
                        }
                        else
                        {
                            lcInputstringsplitter += string.Format(" or ( Fosauda.Oowncode='{0}' and Fosauda.Brcode='{1}' )", lcSinglelevel.Split(',')[0], lcSinglelevel.Split(',')[1]);
                        }
                        break;
                    // Selections 3 and 25 produce identical clauses on Demat. Selections 24 and 27
                    // also match each other on Ledger, and so do 5 with 35 and 6 with 36 on
                    // Shrinout. Within each of those pairs, only the final wrapping below can
                    // differ.
                    case 3:
                        if (llFirstentry)
                        {
                            lcInputstringsplitter += string.Format(" ( Demat.Clientocode='{0}' and Demat.Brcode='{1}' )", lcSinglelevel.Split(',')[0], lcSinglelevel.Split(',')[1]);
                        }
                        else
                        {
                            lcInputstringsplitter += string.Format(" or ( Demat.Clientocode='{0}' and Demat.Brcode='{1}' )", lcSinglelevel.Split(',')[0], lcSinglelevel.Split(',')[1]);

                        }
                        break;
                    // From here through case 7, each clause compares a single column, and any
                    // value after a comma in the entry is ignored.
                    case 4:
                        if (llFirstentry)
                        {
                            lcInputstringsplitter += string.Format(" ( Poastocks.Oowncode='{0}' )", lcSinglelevel.Split(',')[0]);
                        }
                        else
                        {
                            lcInputstringsplitter += string.Format(" or ( Poastocks.Oowncode='{0}' )", lcSinglelevel.Split(',')[0]);
                        }
                        break;
                    // Selection 5 and selection 35 give the same clause text. They differ only in
                    // the wrapping applied at the end of the method.
                    case 5:
                        if (llFirstentry)
                        {
                            lcInputstringsplitter += string.Format(" ( Shrinout.Reccode='{0}' )", lcSinglelevel.Split(',')[0]);
                        }
                        else
                        {
                            lcInputstringsplitter += string.Format(" or ( Shrinout.Reccode='{0}' )", lcSinglelevel.Split(',')[0]);
                        }
                        break;
                    case 6:
                        if (llFirstentry)
                        {
                            lcInputstringsplitter += string.Format(" ( Shrinout.Givecode='{0}' )", lcSinglelevel.Split(',')[0]);
                        }
                        else
                        {
                            lcInputstringsplitter += string.Format(" or ( Shrinout.Givecode='{0}' )", lcSinglelevel.Split(',')[0]);
                        }
                        break;
                    case 7:
                        if (llFirstentry)
                        {
                            lcInputstringsplitter += string.Format(" ( tblClispecval.cClientcode='{0}' )", lcSinglelevel.Split(',')[0]);
                        }
                        else
                        {
                            lcInputstringsplitter += string.Format(" or ( tblClispecval.cClientcode='{0}' )", lcSinglelevel.Split(',')[0]);
                        }
                        break;
                    case 8:
                        if (llFirstentry)
                        {
                            lcInputstringsplitter += string.Format(" ( Billcharges.Oowncode='{0}' and Billcharges.Brcode='{1}' )", lcSinglelevel.Split(',')[0], lcSinglelevel.Split(',')[1]);
                        }
                        else
                        {
                            lcInputstringsplitter += string.Format(" or ( Billcharges.Oowncode='{0}' and Billcharges.Brcode='{1}' )", lcSinglelevel.Split(',')[0], lcSinglelevel.Split(',')[1]);
                        }
                        break;
                    case 9:
                        if (llFirstentry)
                        {
                            lcInputstringsplitter += string.Format(" ( Dbill.Oowncode='{0}' and Dbill.Brcode='{1}' )", lcSinglelevel.Split(',')[0], lcSinglelevel.Split(',')[1]);
                        }
                        else
                        {
                            lcInputstringsplitter += string.Format(" or ( Dbill.Oowncode='{0}' and Dbill.Brcode='{1}' )", lcSinglelevel.Split(',')[0], lcSinglelevel.Split(',')[1]);
                        }
                        break;
                    case 10:
                        if (llFirstentry)
                        {
                            lcInputstringsplitter += string.Format(" ( Cbill.Oowncode='{0}' and Cbill.Brcode='{1}' )", lcSinglelevel.Split(',')[0], lcSinglelevel.Split(',')[1]);
                        }
                        else
                        {
                            lcInputstringsplitter += string.Format(" or ( Cbill.Oowncode='{0}' and Cbill.Brcode='{1}' )", lcSinglelevel.Split(',')[0], lcSinglelevel.Split(',')[1]);
                        }
                        break;
                    case 11:
                        if (llFirstentry)
                        {
                            lcInputstringsplitter += string.Format(" ( Fodbill.Oowncode='{0}' and Fodbill.Brcode='{1}' )", lcSinglelevel.Split(',')[0], lcSinglelevel.Split(',')[1]);
                        }
                        else
                        {
                            lcInputstringsplitter += string.Format(" or ( Fodbill.Oowncode='{0}' and Fodbill.Brcode='{1}' )", lcSinglelevel.Split(',')[0], lcSinglelevel.Split(',')[1]);
                        }
                        break;
                    case 12:
                        if (llFirstentry)
                        {
                            lcInputstringsplitter += string.Format(" ( Focbill.Oowncode='{0}' and Focbill.Brcode='{1}' )", lcSinglelevel.Split(',')[0], lcSinglelevel.Split(',')[1]);
                        }
                        else
                        {
                            lcInputstringsplitter += string.Format(" or ( Focbill.Oowncode='{0}' and Focbill.Brcode='{1}' )", lcSinglelevel.Split(',')[0], lcSinglelevel.Split(',')[1]);
                        }
                        break;
                    // The numbering jumps from 12 to 20, and later from 30 to 35. Numbers in those
                    // gaps match no case and add no clause.
                    case 20:
                        if (llFirstentry)
                        {
                            lcInputstringsplitter += string.Format(" ( Billinclusivecharges.Oowncode='{0}' and Billinclusivecharges.Brcode='{1}' )", lcSinglelevel.Split(',')[0], lcSinglelevel.Split(',')[1]);
                        }
                        else
                        {
                            lcInputstringsplitter += string.Format(" or ( Billinclusivecharges.Oowncode='{0}' and Billinclusivecharges.Brcode='{1}' )", lcSinglelevel.Split(',')[0], lcSinglelevel.Split(',')[1]);
                        }
                        break;
                    // Portopen, Subbrokerage, tblChargesinclusive and Ledger use their own branch
                    // column names in place of Brcode.
                    case 21:
                        if (llFirstentry)
                        {
                            lcInputstringsplitter += string.Format(" ( Portopen.Oowncode='{0}' and Portopen.Branch='{1}' )", lcSinglelevel.Split(',')[0], lcSinglelevel.Split(',')[1]);
                        }
                        else
                        {
                            lcInputstringsplitter += string.Format(" or ( Portopen.Oowncode='{0}' and Portopen.Branch='{1}' )", lcSinglelevel.Split(',')[0], lcSinglelevel.Split(',')[1]);
                        }
                        break;
                    case 22:
                        if (llFirstentry)
                        {
                            lcInputstringsplitter += string.Format(" ( Subbrokerage.Oowncode='{0}' and Subbrokerage.cForbranch='{1}' )", lcSinglelevel.Split(',')[0], lcSinglelevel.Split(',')[1]);
                        }
                        else
                        {
                            lcInputstringsplitter += string.Format(" or ( Subbrokerage.Oowncode='{0}' and Subbrokerage.cForbranch='{1}' )", lcSinglelevel.Split(',')[0], lcSinglelevel.Split(',')[1]);
                        }
                        break;
                    case 23:
                        if (llFirstentry)
                        {
                            lcInputstringsplitter += string.Format(" ( tblChargesinclusive.cClientcode='{0}' and tblChargesinclusive.cBrcode='{1}' )", lcSinglelevel.Split(',')[0], lcSinglelevel.Split(',')[1]);
                        }
                        else
                        {
                            lcInputstringsplitter += string.Format(" or ( tblChargesinclusive.cClientcode='{0}' and tblChargesinclusive.cBrcode='{1}' )", lcSinglelevel.Split(',')[0], lcSinglelevel.Split(',')[1]);
                        }
                        break;
                    case 24:
                        if (llFirstentry)
                        {
                            lcInputstringsplitter += string.Format(" ( Ledger.Oowncode='{0}' and Ledger.Branchcode='{1}' )", lcSinglelevel.Split(',')[0], lcSinglelevel.Split(',')[1]);
                        }
                        else
                        {
                            lcInputstringsplitter += string.Format(" or ( Ledger.Oowncode='{0}' and Ledger.Branchcode='{1}' )", lcSinglelevel.Split(',')[0], lcSinglelevel.Split(',')[1]);
                        }
                        break;
                    case 25:
                        if (llFirstentry)
                        {
                            lcInputstringsplitter += string.Format(" ( Demat.Clientocode='{0}' and Demat.Brcode='{1}' )", lcSinglelevel.Split(',')[0], lcSinglelevel.Split(',')[1]);
                        }
                        else
                        {
                            lcInputstringsplitter += string.Format(" or ( Demat.Clientocode='{0}' and Demat.Brcode='{1}' )", lcSinglelevel.Split(',')[0], lcSinglelevel.Split(',')[1]);
                        }
                        break;
                    case 26:
                        if (llFirstentry)
                        {
                            lcInputstringsplitter += string.Format(" ( tblPledgetransaction.cClientcode='{0}' )", lcSinglelevel.Split(',')[0]);
                        }
                        else
                        {
                            lcInputstringsplitter += string.Format(" or ( tblPledgetransaction.cClientcode='{0}' )", lcSinglelevel.Split(',')[0]);
                        }
                        break;
                    case 27:
                        if (llFirstentry)
                        {
                            lcInputstringsplitter += string.Format(" ( Ledger.Oowncode='{0}' and Ledger.Branchcode='{1}' )", lcSinglelevel.Split(',')[0], lcSinglelevel.Split(',')[1]);
                        }
                        else
                        {
                            lcInputstringsplitter += string.Format(" or ( Ledger.Oowncode='{0}' and Ledger.Branchcode='{1}' )", lcSinglelevel.Split(',')[0], lcSinglelevel.Split(',')[1]);
                        }
                        break;
                    // Selections 26, 28, 29, 30 and 37 to 40 each match one code column. Only the
                    // first comma-separated part of each entry is used.
                    case 28:
                        if (llFirstentry)
                        {
                            lcInputstringsplitter += string.Format(" ( Contract.Code='{0}' )", lcSinglelevel.Split(',')[0]);
                        }
                        else
                        {
                            lcInputstringsplitter += string.Format(" or ( Contract.Code='{0}' )", lcSinglelevel.Split(',')[0]);
                        }
                        break;
                    case 29:
                        if (llFirstentry)
                        {
                            lcInputstringsplitter += string.Format(" ( Journdc.Jvoowncode='{0}' )", lcSinglelevel.Split(',')[0]);
                        }
                        else
                        {
                            lcInputstringsplitter += string.Format(" or ( Journdc.Jvoowncode='{0}' )", lcSinglelevel.Split(',')[0]);
                        }
                        break;
                    case 30:
                        if (llFirstentry)
                        {
                            lcInputstringsplitter += string.Format(" ( Ldfibs.Oowncode='{0}' )", lcSinglelevel.Split(',')[0]);
                        }
                        else
                        {
                            lcInputstringsplitter += string.Format(" or ( Ldfibs.Oowncode='{0}' )", lcSinglelevel.Split(',')[0]);
                        }
                        break;
                    case 35:
                        if (llFirstentry)
                        {
                            lcInputstringsplitter += string.Format(" ( Shrinout.Reccode='{0}' )", lcSinglelevel.Split(',')[0]);
                        }
                        else
                        {
                            lcInputstringsplitter += string.Format(" or ( Shrinout.Reccode='{0}' )", lcSinglelevel.Split(',')[0]);
                        }
                        break;
                    case 36:
                        if (llFirstentry)
                        {
                            lcInputstringsplitter += string.Format(" ( Shrinout.Givecode='{0}' )", lcSinglelevel.Split(',')[0]);
                        }
                        else
                        {
                            lcInputstringsplitter += string.Format(" or ( Shrinout.Givecode='{0}' )", lcSinglelevel.Split(',')[0]);
                        }
                        break;
                    case 37:
                        if (llFirstentry)
                        {
                            lcInputstringsplitter += string.Format(" ( Collateral.Oowncode='{0}' )", lcSinglelevel.Split(',')[0]);
                        }
                        else
                        {
                            lcInputstringsplitter += string.Format(" or ( Collateral.Oowncode='{0}' )", lcSinglelevel.Split(',')[0]);
                        }
                        break;
                    case 38:
                        if (llFirstentry)
                        {
                            lcInputstringsplitter += string.Format(" ( Ldfibs.Family='{0}' )", lcSinglelevel.Split(',')[0]);
                        }
                        else
                        {
                            lcInputstringsplitter += string.Format(" or ( Ldfibs.Family='{0}' )", lcSinglelevel.Split(',')[0]);
                        }
                        break;
                    case 39:
                        if (llFirstentry)
                        {
                            lcInputstringsplitter += string.Format(" ( tblBencollpledgedetails.cClientcode='{0}' )", lcSinglelevel.Split(',')[0]);
                        }
                        else
                        {
                            lcInputstringsplitter += string.Format(" or ( tblBencollpledgedetails.cClientcode='{0}' )", lcSinglelevel.Split(',')[0]);
                        }
                        break;
                    case 40:
                        if (llFirstentry)
                        {
                            lcInputstringsplitter += string.Format(" ( tblNonPoastocks.cClientcode='{0}' )", lcSinglelevel.Split(',')[0]);
                        }
                        else
                        {
                            lcInputstringsplitter += string.Format(" or ( tblNonPoastocks.cClientcode='{0}' )", lcSinglelevel.Split(',')[0]);
                        }
                        break;
                }
                // This runs for every non-blank entry, even when the selection matched no case.
                llFirstentry = false;
            }

            // The wrapping depends on the selection. Selection 7 gets no leading " and ".
            // Selection 5 opens two parentheses and closes one, and selection 6 opens one and
            // closes two. Output from 5 and 6 is balanced only when both are used, with 5 placed
            // before 6. Every other selection gets " and ( … )".
            if (tnAngleselection == 7)
            {
                return string.Format(" ( {0} )", lcInputstringsplitter);
            }
            else if (tnAngleselection == 5)
            {
                // Example with input "A" and selection 5: the result is " and ((  (
                // Shrinout.Reccode='A' ) )", which leaves one parenthesis open.
                return string.Format(" and (( {0} )", lcInputstringsplitter);
            }
            else if (tnAngleselection == 6)
            {
                // Example with input "B" and selection 6: the result is " (  (
                // Shrinout.Givecode='B' ) ))", whose extra ')' closes the parenthesis left open by
                // selection 5.
                return string.Format(" ( {0} ))", lcInputstringsplitter);
            }
            else
            {
                return string.Format(" and ( {0} )", lcInputstringsplitter);
            }
        }

        /// <summary>
        /// Maps an operation type, after trimming, to a code. Matching is case-sensitive, so "b"
        /// falls to the default. Some types share a code: B, FX and FC map to SYS14, N, XC and XO
        /// map to SYS18, and M, MC, MS and SX map to SYS68. An unmatched type returns an empty
        /// string. The method returns null only from the catch block, for example when
        /// tcOperationtype is null and Trim throws.
        /// </summary>
        public string getStockexchangecode(string tcOperationtype)
        {
            try
            {
                string lcStockexchangecode = string.Empty;
                // Trimming lets " B " or "B   " match case "B".
                switch (tcOperationtype.Trim())
                {
                    case "B":
                    case "FX":
                    case "FC":
                        // The trailing spaces are part of the returned value. Each code in this
                        // switch is five characters followed by five spaces, ten characters in
                        // all, so callers comparing the result must keep the padding or trim both
                        // sides.
                        lcStockexchangecode = "SYS14     ";
                        break;
                    case "N":
                        lcStockexchangecode = "SYS18     ";
                        break;
                    case "C":
                        lcStockexchangecode = "SYS22     ";
                        break;
                    case "A":
                        lcStockexchangecode = "SYS17     ";
                        break;
                    case "P":
                        lcStockexchangecode = "SYS16     ";
                        break;
                    case "O":
                        lcStockexchangecode = "SYS29     ";
                        break;
                    case "IG":
                        lcStockexchangecode = "SYS70     ";
                        break;
                    case "KE":
                        lcStockexchangecode = "SYS75     ";
                        break;
                    case "I":
                        lcStockexchangecode = "SYS30     ";
                        break;
                    case "G":
                        lcStockexchangecode = "SYS28     ";
                        break;
                    case "S":
                        lcStockexchangecode = "SYS50     ";
                        break;
                    case "H":
                        lcStockexchangecode = "SYS52     ";
                        break;
                    case "D":
                        lcStockexchangecode = "SYS53     ";
                        break;
                    case "UC":
                        lcStockexchangecode = "SYS73     ";
                        break;
                    case "XC":
                        lcStockexchangecode = "SYS18     ";
                        break;
                    case "XO":
                        lcStockexchangecode = "SYS18     ";
                        break;
                    case "X":
                        lcStockexchangecode = "SYS65     ";
                        break;
                    case "Z":
                        lcStockexchangecode = "SYS67     ";
                        break;
                    case "MC":
                    case "MS":
                    case "M":
                        lcStockexchangecode = "SYS68     ";
                        break;
                    case "MG":
                        lcStockexchangecode = "SYS72     ";
                        break;
                    case "UT":
                        lcStockexchangecode = "SYS76     ";
                        break;
                    case "U":
                        lcStockexchangecode = "SYS69     ";
                        break;
                    case "EZ":
                        lcStockexchangecode = "SYS74     ";
                        break;
                    case "E":
                        lcStockexchangecode = "SYS71     ";
                        break;
                    case "SX":
                        lcStockexchangecode = "SYS68     ";
                        break;
                    default:
                        // An unknown type gives "" and leaves gcErrormessage untouched, which is
                        // distinct from the null returned after an exception.
                        lcStockexchangecode = "";
                        break;
                }
                return lcStockexchangecode;
            }
            catch (Exception ex)
            {
                // lnLine stays 0 when the stack trace has no ":line" marker, as happens when no
                // line information is available.
                int lnLine = 0;
                if (System.Text.RegularExpressions.Regex.IsMatch(ex.StackTrace, @":line"))
                {
                    if (System.Text.RegularExpressions.Regex.Match(ex.StackTrace, @":line").Index > 0)
                    {
                        // Only the digits after ":line " are passed to Convert.ToInt32.
                        lnLine = Convert.ToInt32(System.Text.RegularExpressions.Regex.Match(ex.StackTrace, @":line (\d+)").Groups[1].Value);
                    }
                }
                gcErrormessage = "01~Error Description : " + ex.Message + System.Environment.NewLine + "Method : " + System.Reflection.MethodBase.GetCurrentMethod().Name + "Line : " + lnLine;
                // Closing gcConn here affects every caller that shares the connection. Any open
                // connection is ended whenever this lookup fails.
                if (gcConn.State == ConnectionState.Open)
                {
                    gcConn.Close();
                }
                // The parameters are filled in a different order than their names suggest. The
                // method name goes to tcMessage and the built error text to tcTitle. User id and
                // login IP are joined with no separator into tcUserlogin, and the SQL query is
                // empty. WriteToErrorLog may overwrite gcErrormessage if logging itself fails.
                WriteToErrorLog(System.Reflection.MethodBase.GetCurrentMethod().Name, ex.StackTrace, gcErrormessage, gcFirmnumber, gcUserid + gcLoginipaddress, "");
                // Callers can tell an error (null) from an unknown type (""), but only by checking
                // for null.
                return null;
            }
        }

        /// <summary>
        /// Appends one block of diagnostics to Errors\alderiaerrlog.txt under the application base
        /// directory. Any exception is caught and stored in gcErrormessage. It is never rethrown,
        /// so logging failures reach the caller only through that field.
        /// </summary>
        public void WriteToErrorLog(string tcMessage, string tcStkTrace, string tcTitle, string tcFirmnumber, string tcUserlogin, string tcSqlquery)
        {
            // Any exception from the directory, the file, the environment reads or the registry
            // lands in the catch at the end. It does not reach the caller.
            try
            {
                // The log folder is built from the application base directory plus "\\Errors\\"
                // and is created when absent. The same concatenation is repeated for every path
                // below.
                if (!System.IO.Directory.Exists(System.AppDomain.CurrentDomain.BaseDirectory + "\\" + "Errors" + "\\"))
                {
                    System.IO.Directory.CreateDirectory(AppDomain.CurrentDomain.BaseDirectory + "\\" + "Errors" + "\\");
                }
                // The file is opened with OpenOrCreate and closed at once, with nothing written,
                // so it exists before the append below.
                FileStream loFilestream = new FileStream(System.AppDomain.CurrentDomain.BaseDirectory + "\\" + "Errors" + "\\" + "alderiaerrlog.txt", FileMode.OpenOrCreate, FileAccess.ReadWrite, FileShare.ReadWrite);
                StreamWriter loFilewriter = new StreamWriter(loFilestream);
                loFilewriter.Close();
                loFilestream.Close();

                // These values describe the machine and process at the moment of logging.
                // Environment.WorkingSet and the process's WorkingSet64 are both byte counts,
                // written under two separate "Memory" labels.
                string computerName = Environment.MachineName;
                int cpuCount = Environment.ProcessorCount;
                string osVersion = Environment.OSVersion.ToString();
                long memory = Environment.WorkingSet;
                bool shutDownStatus = Environment.HasShutdownStarted;
                string osUserName = Environment.UserName;


                long memUsage = Process.GetCurrentProcess().WorkingSet64;

                // Opened in Append mode, so each call adds to the end of the file.
                // FileShare.ReadWrite lets other handles keep the file open at the same time.
                FileStream loLogstream = new FileStream(System.AppDomain.CurrentDomain.BaseDirectory + "\\" + "Errors" + "\\" + "alderiaerrlog.txt", FileMode.Append, FileAccess.Write, FileShare.ReadWrite);
                StreamWriter loLogwriter = new StreamWriter(loLogstream);
                // Every entry starts with this Begin line. The closing "=====" rule and the
                // Date/Time line are written only in the last registry branch, so an entry can
                // lack them.
                loLogwriter.WriteLine("$-------------------------------------- Begin ---------------------------------------------$");
                loLogwriter.WriteLine("Login User  : " + tcUserlogin);
                loLogwriter.WriteLine("Title       : " + tcTitle);
                loLogwriter.WriteLine("Message     : " + tcMessage);
                loLogwriter.WriteLine("StackTrace  : " + tcStkTrace);
                loLogwriter.WriteLine("Computer    : " + computerName);
                loLogwriter.WriteLine("Processor   : " + cpuCount);
                loLogwriter.WriteLine("OS Version  : " + osVersion);
                loLogwriter.WriteLine("Memory      : " + memory);
                loLogwriter.WriteLine("Shut down   : " + ((shutDownStatus) ? "Y" : "N"));
                loLogwriter.WriteLine("Username    : " + osUserName);
                loLogwriter.WriteLine("Sql Query   : " + tcSqlquery);
                loLogwriter.WriteLine("Memory      : " + memUsage.ToString());

                // This processor key is used without a null check. If it is absent, GetValue
                // throws, control goes to the catch, and none of the later lines of the entry are
                // written.
                RegistryKey loRegistrykey = Microsoft.Win32.Registry.LocalMachine.OpenSubKey("HARDWARE\\DESCRIPTION\\System\\CentralProcessor\\0");
                object loProcessoridentifier = loRegistrykey.GetValue("Identifier");
                // Uses the format-string overload of WriteLine, so the registry object is printed
                // through its ToString.
                loLogwriter.WriteLine("Processor Identifier : {0}", loProcessoridentifier);

               // Each key is closed before the variable is reused, and the null-conditional call
               // keeps a missing key from throwing at this step.
               loRegistrykey?.Close();
               loRegistrykey = Microsoft.Win32.Registry.LocalMachine.OpenSubKey("HARDWARE\\DESCRIPTION\\System\\CentralProcessor\\0");
                object loVendoridentifier = loRegistrykey.GetValue("VendorIdentifier");
                loLogwriter.WriteLine("Vendor Identifier    : {0}", loVendoridentifier);

                loRegistrykey?.Close();
                // The adapter key and its value are optional. The "Bios Status" line is written
                // only when both exist.
                loRegistrykey = Microsoft.Win32.Registry.LocalMachine.OpenSubKey("HARDWARE\\DESCRIPTION\\System\\MultiFunctionAdapter\\4");
                if (loRegistrykey != null)
                {
                    object loBiosstatus = loRegistrykey.GetValue("Identifier");
                    if (loBiosstatus != null)
                    {
                        loLogwriter.WriteLine("Bios Status          : {0}", loBiosstatus);
                    }
                }

                loRegistrykey?.Close();
                // SystemBiosDate is optional. Its line is skipped when the key or the value is
                // missing.
                loRegistrykey = Microsoft.Win32.Registry.LocalMachine.OpenSubKey("HARDWARE\\DESCRIPTION\\System\\");
                if (loRegistrykey != null)
                {
                    object loBiosdate = loRegistrykey.GetValue("SystemBiosDate");
                    if (loBiosdate != null)
                    {
                        loLogwriter.WriteLine("Bios Date            : {0}", loBiosdate);
                    }
                }

                loRegistrykey?.Close();
                // The Date/Time line and the closing separator depend on the system Identifier
                // value being present. Without it, the entry ends after the BIOS lines.
                loRegistrykey = Microsoft.Win32.Registry.LocalMachine.OpenSubKey("HARDWARE\\DESCRIPTION\\System\\");
                if (loRegistrykey != null)
                {
                    object loSystemidentifier = loRegistrykey.GetValue("Identifier");
                    if (loSystemidentifier != null)
                    {
                        loLogwriter.WriteLine("System Identifer     : {0}", loSystemidentifier);
                        loLogwriter.WriteLine("Date/Time   : " + System.DateTime.Now.ToString());

                        loLogwriter.WriteLine("===========================================================================================");
                    }
                }
                loRegistrykey?.Close();

                // Closing the writer flushes its buffered lines to the file. Until this point, the
                // entry is held in memory.
                loLogwriter.Close();
                loLogstream.Close();
            }
            catch (Exception ex)
            {
                string strLine = string.Empty;
                if (System.Text.RegularExpressions.Regex.IsMatch(ex.StackTrace, @":line"))
                {
                    if (System.Text.RegularExpressions.Regex.Match(ex.StackTrace, @":line").Index > 0)
                    {
                        strLine = ex.StackTrace.Substring(ex.StackTrace.IndexOf(":line ", 0) + 6);
                    }
                }
                // This replaces any message the caller stored in gcErrormessage before calling,
                // such as the one built in getStockexchangecode. It is the only sign that logging
                // failed.
                gcErrormessage = "01~Error Description : " + ex.Message + System.Environment.NewLine + "Method : " + System.Reflection.MethodBase.GetCurrentMethod().Name + "Line No : " + strLine;
            }
        }
    }
}
