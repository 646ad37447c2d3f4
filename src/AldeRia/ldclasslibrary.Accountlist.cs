/*
 * Builds one Oracle SELECT over the Cldetail table for the firm in Velmera.gcFirmnumber and runs
 * it on the shared connection, returning the rows as a DataTable. The absolute value of a numeric
 * selection code picks the column list and any joined Sauda, Fosauda, Ldfibs, Intmkshort, Fodbill
 * or Focbill table. Caller condition text and an optional branch/client restriction are pasted
 * into the WHERE clause. All state lives on the Velmera object passed in: its connection must
 * already be open, and its gcErrormessage and moDataadapter are overwritten on each call. Each
 * failure path returns null, and the exception path also closes the connection and logs the error.
 */
using System;
using System.Data;

using Oracle.ManagedDataAccess.Client;
using Microsoft.VisualBasic;
using System.Text.RegularExpressions;


namespace AldeRia
{
    public partial class ldclasslibrary
    {

        /// <summary>
        /// tnAngleselection picks the query shape, and only its magnitude matters, so -12 and 12
        /// run the same query. tcMainstring and tcSubstring are inserted into the SQL exactly as
        /// given. Each table, connection and error slot used below comes from the Velmera argument,
        /// whose type sits in another namespace under the same class name. Inside the body, the
        /// simple name Velmera resolves to this parameter, so every Velmera.xxx below reads a
        /// member of the passed-in object, not a type in that namespace.
        /// </summary>
        public DataTable getAccountlisttable(int tnAngleselection, int tnDatasessionid, string tcDbfalias, string tcOrdercriteria, string tcMainstring, string tcSubstring,
             Velmera.ldclasslibrary Velmera)
        {

            // The table is created up front and filled only by the adapter near the end. Callers
            // see it only on success; each failure path returns null instead, never a half-filled
            // table.
            DataTable loDatatable = new DataTable();
            // Declared outside the try so the catch block can hand whatever SQL text was built to
            // the error log. If the failure happens before the selection switch, the logged text
            // is still empty.
            string lcSql = string.Empty;
            // The branch/client restriction is kept separately from lcSql so it can be spliced
            // into whichever query is chosen later. It is either empty or a fragment that starts
            // with " and ", so it can follow any condition directly.
            string lcFilter = "";
            // Written only in the catch block, where it takes the source line number parsed from
            // the exception's stack trace, or 0 when none can be found.
            int lnLinenumber;

            // The precondition checks sit inside the try as well, so an exception raised while
            // reading the Velmera members is caught and reported the same way as a query failure.
            try
            {
                // The caller must have opened Velmera.gcConn beforehand. On this path the method
                // neither closes anything nor writes to the error log; it only sets the message
                // and returns null.
                if (Velmera.gcConn.State != ConnectionState.Open)
                {
                    // Each failure message starts with "01~", both on these early returns and in
                    // the catch block. The success path writes "99~" followed by the row count, so
                    // a caller can tell the outcomes apart by the text before the tilde.
                    Velmera.gcErrormessage = "01~Active Connection not Established. ";
                    Velmera.gcErrormessage += "Establish using Initconnection method Active Connection Problem";
                    return null;
                }

                // Rejects a 32-bit process running on a 64-bit operating system, for example an
                // x86 build on 64-bit Windows. A 64-bit process, or any process on a 32-bit OS,
                // passes.
                if (Environment.Is64BitOperatingSystem && !Environment.Is64BitProcess)
                {
                    Velmera.gcErrormessage = "01~64 Bit Dll is required to run on 64 bit Operating System.";
                    // Unlike the connection check above, this path also closes the shared
                    // connection before returning null. A later call on the same object therefore
                    // fails the first check until the connection is opened again.
                    if (Velmera.gcConn.State == ConnectionState.Open)
                        Velmera.gcConn.Close();
                    return null;
                }

                // Starts from no restriction. It stays empty unless the branch id passes the test
                // below, in which case the query returns rows for every branch of the firm.
                lcFilter = "";
                // Restriction applies only when gcBranchid begins with "T" and is not exactly
                // "TCPIP". For example, "T07" is filtered while "TCPIP" and "H01" are not. An
                // empty gcBranchid makes Substring throw, which lands in the catch block and
                // returns null.
                if (Velmera.gcBranchid.Substring(0, 1) == "T" && Velmera.gcBranchid != "TCPIP")
                {
                    // gnSubho equal to 1 builds an OR list over every code in gaSubbranchho. Any
                    // other value restricts to the single code in gcBranchcode, handled in the
                    // else branch below.
                    if (Velmera.gnSubho == 1)
                    {
                        int i;
                        // Opens the parenthesised OR group. It is closed either where a blank next
                        // entry stops the loop or at the last array element, so each exit path of
                        // the loop closes the group.
                        lcFilter = " and (";
                        // Walks gaSubbranchho from the start. A blank entry marks the end of the
                        // list, so the array may be padded with empty strings after its real
                        // codes.
                        for (i = 0; i <= Velmera.gaSubbranchho.Length - 1; i++)
                        {
                            // The table prefix on Brcode must match a table that the query built
                            // below names, so it is chosen by the same selection code. Taking
                            // Math.Abs here keeps negative codes consistent with the main switch.
                            switch (Math.Abs(tnAngleselection))
                            {
                                // Selections 1, 3 and 27 build queries over Sauda, so the branch
                                // column is written as Sauda.Brcode.
                                case 1://#DEFINE ANGLESAUDAADDVCLIENT              1
                                case 3://#DEFINE ANGLESAUDAEDITVCLIENT              3
                                case 27://#DEFINE ANGLESAUDAFFSCLIENT                27
                                    lcFilter = lcFilter + " Sauda.Brcode='" + Velmera.gaSubbranchho[i] + "' ";
                                    break;
                                // The remis and interest selections (5, 6, 7, 47) join Ldfibs, so
                                // the branch test is written against Ldfibs.Brcode.
                                case 5://#DEFINE ANGLEREMISADDVCLIENT               5
                                case 6://#DEFINE ANGLEREMISEDITVCLIENT              6
                                case 7://#DEFINE ANGLEINTERESTEDITVCLIENT           7
                                case 47://#DEFINE ANGLEREMISFFSCLIENT                47
                                    lcFilter = lcFilter + " Ldfibs.Brcode='" + Velmera.gaSubbranchho[i] + "' ";
                                    break;
                                // Selection 17 has its own case label, but it appends the same
                                // Ldfibs text as the group above.
                                case 17://#DEFINE ANGLEREMIS_DESK_ILLIQUIDYN_NOTYET 17
                                    lcFilter = lcFilter + " Ldfibs.Brcode='" + Velmera.gaSubbranchho[i] + "' ";
                                    break;
                                // Every selection not listed above, including codes with no query
                                // in the main switch, gets the Fosauda prefix.
                                default:
                                    lcFilter = lcFilter + " Fosauda.Brcode='" + Velmera.gaSubbranchho[i] + "' ";
                                    break;
                            }

                            // Looks ahead one element to decide how to end this term. That needs
                            // the next index to exist, so the last element goes to the else branch
                            // instead.
                            if (i + 1 <= Velmera.gaSubbranchho.Length - 1)
                            {

                                // Trim makes a whitespace-only entry count as blank. Only a
                                // non-blank next entry earns an " or " joiner.
                                if (Velmera.gaSubbranchho[i + 1].Trim() != string.Empty)
                                {
                                    lcFilter = lcFilter + " or ";

                                }
                                else
                                {
                                    // A blank next entry closes the group and leaves the loop, so
                                    // entries after the first blank are ignored even if they hold
                                    // codes. Example: {"B1","B2","","B9"} with selection 1 gives "
                                    // and ( Sauda.Brcode='B1'  or  Sauda.Brcode='B2' )", and B9 is
                                    // dropped.
                                    lcFilter = lcFilter + ")";
                                    break;
                                }
                            }
                            else
                            {
                                // Reached only at the final array element, when no blank entry has
                                // cut the list short. It closes the group, and the for condition
                                // then ends the loop.
                                lcFilter = lcFilter + ")";
                            }
                        }

                        // The client restriction is only possible in multi-branch mode. When it is
                        // on, a second parenthesised group is ANDed after the branch group, so a
                        // row must match one listed branch and one listed client code.
                        if (Velmera.gnClientfilter == 1)
                        {
                            int j;
                            // Opens the client OR group. It is closed by the same two exits as the
                            // branch group above.
                            lcFilter = lcFilter + " and (";
                            for (j = 0; j <= Velmera.gaSubbranchclient.Length - 1; j++)
                            {
                                // The prefix choice matches the branch loop's, except that
                                // selection 17 shares one case label with the other Ldfibs
                                // selections here.
                                switch (Math.Abs(tnAngleselection))
                                {
                                    case 1://#DEFINE ANGLESAUDAADDVCLIENT              1
                                    case 3://#DEFINE ANGLESAUDAEDITVCLIENT              3
                                    case 27://#DEFINE ANGLESAUDAFFSCLIENT                27
                                        // Example: gaSubbranchclient {"C1","C2"} with selection 3
                                        // adds " and ( Sauda.Oowncode='C1'  or
                                        // Sauda.Oowncode='C2' )".
                                        lcFilter = lcFilter + " Sauda.Oowncode='" + Velmera.gaSubbranchclient[j] + "' ";
                                        break;
                                    case 5://#DEFINE ANGLEREMISADDVCLIENT               5
                                    case 6://#DEFINE ANGLEREMISEDITVCLIENT              6
                                    case 7://#DEFINE ANGLEINTERESTEDITVCLIENT           7
                                    case 47://#DEFINE ANGLEREMISFFSCLIENT                47
                                    case 17://#DEFINE ANGLEREMIS_DESK_ILLIQUIDYN_NOTYET 17
                                        lcFilter = lcFilter + " Ldfibs.Oowncode='" + Velmera.gaSubbranchclient[j] + "' ";
                                        break;
                                    default:
                                        lcFilter = lcFilter + " Fosauda.Oowncode='" + Velmera.gaSubbranchclient[j] + "' ";
                                        break;
                                }

                                // Same one-element look-ahead as the branch loop. The last array
                                // element goes to the else branch, which closes the group.
                                if (j + 1 <= Velmera.gaSubbranchclient.Length - 1)
                                {

                                    // A whitespace-only next entry counts as blank here too and
                                    // ends the list.
                                    if (Velmera.gaSubbranchclient[j + 1].Trim() != string.Empty)
                                    {
                                        lcFilter = lcFilter + " or ";

                                    }
                                    else
                                    {
                                        // A blank next client code closes the group and stops the
                                        // loop, so any later codes are skipped.
                                        lcFilter = lcFilter + ")";
                                        break;
                                    }
                                }
                                else
                                {
                                    // The final element closes the group when no blank entry came
                                    // first.
                                    lcFilter = lcFilter + ")";
                                }
                            }
                        }

                    }

                    else
                    {
                        // Single-branch mode writes one equality against gcBranchcode, with no
                        // parentheses because there is nothing to OR together.
                        switch (Math.Abs(tnAngleselection))
                        {
                            case 1://#DEFINE ANGLESAUDAADDVCLIENT              1
                            case 3://#DEFINE ANGLESAUDAEDITVCLIENT              3
                            case 27://#DEFINE ANGLESAUDAFFSCLIENT                27
                                // Example: gcBranchcode "T07" with selection 27 gives " and
                                // Sauda.Brcode='T07'".
                                lcFilter = " and Sauda.Brcode='" + Velmera.gcBranchcode + "'";
                                break;
                            case 5://#DEFINE ANGLEREMISADDVCLIENT               5
                            case 6://#DEFINE ANGLEREMISEDITVCLIENT              6
                            case 7://#DEFINE ANGLEINTERESTEDITVCLIENT           7
                            case 47://#DEFINE ANGLEREMISFFSCLIENT                47
                            case 17://#DEFINE ANGLEREMIS_DESK_ILLIQUIDYN_NOTYET 17
                                // Same Ldfibs mapping as the multi-branch switch, including
                                // selection 17.
                                lcFilter = " and Ldfibs.Brcode='" + Velmera.gcBranchcode + "' ";
                                break;
                            default:
                                // Every other selection code tests Fosauda.Brcode.
                                lcFilter = " and Fosauda.Brcode='" + Velmera.gcBranchcode + "'";
                                break;
                        }
                    }
                }

                // Chooses the SELECT text by the absolute code. The switch has no default, so a
                // code with no case here, such as 60, reaches the adapter with lcSql still empty.
                // Caller strings are appended directly after a condition with no connective added,
                // so each must be empty or begin with a connective such as " and ".
                switch (Math.Abs(tnAngleselection))
                {
                    // The Sauda table appears only inside an EXISTS subquery, so each matching
                    // Cldetail row is returned once however many Sauda rows it has. The caller
                    // strings and lcFilter land inside that subquery, so they decide which Sauda
                    // rows count as a match.
                    case 1://#DEFINE ANGLESAUDAADDVCLIENT              1
                        lcSql = lcSql + "Select Cldetail.Oowncode as Oowncode,  ";
                        lcSql = lcSql + "Cldetail.Fii as Fii,Cldetail.Institute as Institute,Cldetail.Warehousing as Warehousing,  ";
                        lcSql = lcSql + "Cldetail.Bround as Bround,Cldetail.Roundamt as Roundamt,Cldetail.cDerbroktype as cDerbroktype,  ";
                        lcSql = lcSql + "Cldetail.cDersbroktype as cDersbroktype,Cldetail.Delivery as Delivery,Cldetail.Active as Active,  ";
                        lcSql = lcSql + "Cldetail.cContractbrokerage as cContractbrokerage,Cldetail.cAthoPrintcontract as cAthoPrintcontract,  ";
                        lcSql = lcSql + "Cldetail.cEconfirmation as cEconfirmation,Cldetail.cContpagebreak as cContpagebreak,Cldetail.cPostmargintomarginaccount as cPostmargintomarginaccount,  ";
                        lcSql = lcSql + "Cldetail.Parent as Parent,Cldetail.Servicetax as Servicetax,Cldetail.Turnovertax as Turnovertax,  ";
                        lcSql = lcSql + "Cldetail.Stampcharges as Stampcharges,Cldetail.Othercharges as Othercharges,Cldetail.cDerbfbrok as cDerbfbrok,  ";
                        lcSql = lcSql + "Cldetail.cChargestt as cChargestt,Cldetail.cTradebreakup as cTradebreakup,Cldetail.Oownac as Oownac,  ";
                        lcSql = lcSql + "Cldetail.cTurnbrok as cTurnbrok,Cldetail.nNriclient as nNriclient From Cldetail Cldetail  ";
                        lcSql = lcSql + "Where Exists ( Select /*+ INDEX(Sauda Idxclientsauda) */ 1 From Sauda Sauda Where  ";
                        lcSql = lcSql + "Cldetail.Firmnumber='" + Velmera.gcFirmnumber + "' and Cldetail.Oowncode=Sauda.Oowncode and  ";
                        // The trailing ") " closes the EXISTS, so the caller strings and filter
                        // must not leave an unbalanced parenthesis.
                        lcSql = lcSql + "Sauda.Firmnumber='" + Velmera.gcFirmnumber + "' " + tcMainstring + tcSubstring + lcFilter + ") ";
                        break;
                    case 2://#DEFINE ANGLESAUDAEDITVCLIENT              2
                        // A plain join with Fosauda would repeat a Cldetail row once per matching
                        // trade row, and Distinct collapses those repeats into one row per
                        // distinct column set.
                        lcSql = lcSql + "Select Distinct Cldetail.Oowncode as Oowncode,  ";
                        lcSql = lcSql + "Cldetail.Fii as Fii,Cldetail.Institute as Institute,Cldetail.Warehousing as Warehousing,  ";
                        lcSql = lcSql + "Cldetail.Bround as Bround,Cldetail.Roundamt as Roundamt,Cldetail.cDerbroktype as cDerbroktype,  ";
                        lcSql = lcSql + "Cldetail.cDersbroktype as cDersbroktype,Cldetail.Delivery as Delivery,Cldetail.Oownac as Oownac,  ";
                        lcSql = lcSql + "Cldetail.cContractbrokerage as cContractbrokerage,Cldetail.cAthoPrintcontract as cAthoPrintcontract,  ";
                        lcSql = lcSql + "Cldetail.cEconfirmation as cEconfirmation,Cldetail.cContpagebreak as cContpagebreak,Cldetail.cDerbfbrok as cDerbfbrok,  ";
                        lcSql = lcSql + "Cldetail.Parent as Parent,Cldetail.Servicetax as Servicetax,Cldetail.Turnovertax as Turnovertax,  ";
                        lcSql = lcSql + "Cldetail.Stampcharges as Stampcharges,Cldetail.Othercharges as Othercharges,Cldetail.Active as Active,  ";
                        lcSql = lcSql + "Cldetail.cChargestt as cChargestt,Cldetail.cDerivativesnetrate4digit as cDerivativesnetrate4digit,  ";
                        lcSql = lcSql + "Cldetail.cTurnbrok as cTurnbrok,Cldetail.cPostmargintomarginaccount as cPostmargintomarginaccount,  ";
                        lcSql = lcSql + "Cldetail.cTradebreakup as cTradebreakup,Cldetail.cFoTurnbrok as cFoTurnbrok From Cldetail Cldetail,Fosauda Fosauda Where  ";
                        // The join ties the two tables on Oowncode, and each table is pinned to
                        // the firm number separately.
                        lcSql = lcSql + "Cldetail.Firmnumber='" + Velmera.gcFirmnumber + "' and Cldetail.Oowncode=Fosauda.Oowncode ";
                        lcSql = lcSql + "and Fosauda.Firmnumber='" + Velmera.gcFirmnumber + "' " + tcMainstring + tcSubstring + lcFilter;
                        break;
                    case 3://#DEFINE ANGLESAUDAEDITVCLIENT              3
                        // Same Sauda join and Distinct pattern as case 2, but the column list is
                        // the bill-printing set.
                        lcSql = lcSql + "Select Distinct Cldetail.Oowncode as Oowncode,  ";
                        lcSql = lcSql + "Cldetail.Billprint as Billprint,Cldetail.Fii as Fii,Cldetail.Institute as Institute,  ";
                        lcSql = lcSql + "Cldetail.Warehousing as Warehousing,Cldetail.cAthoprintbill as cAthoprintbill,  ";
                        lcSql = lcSql + "Cldetail.Scripbill as Scripbill,Cldetail.Consbill as Consbill,Cldetail.Badlasep as Badlasep,  ";
                        lcSql = lcSql + "Cldetail.cDerivativesNetrate4digit as cDerivativesNetrate4digit,  ";
                        lcSql = lcSql + "Cldetail.Marginsep as Marginsep,Cldetail.cPostMargintoMarginaccount as cPostMargintoMarginaccount ";
                        lcSql = lcSql + "From Cldetail Cldetail,Sauda Sauda Where Cldetail.Firmnumber='" + Velmera.gcFirmnumber + "'  ";
                        lcSql = lcSql + "and Cldetail.Oowncode=Sauda.Oowncode and Sauda.Firmnumber='" + Velmera.gcFirmnumber + "' " + tcMainstring + tcSubstring + lcFilter;
                        break;
                    case 4://#DEFINE ANGLEFOSAUDAEDITVBILLPRINT         4
                        // Same columns as case 3, joined to Fosauda instead of Sauda.
                        lcSql = lcSql + "Select Distinct Cldetail.Oowncode as Oowncode,  ";
                        lcSql = lcSql + "Cldetail.Billprint as Billprint,Cldetail.Fii as Fii,Cldetail.Institute as Institute,  ";
                        lcSql = lcSql + "Cldetail.Warehousing as Warehousing,Cldetail.cAthoprintbill as cAthoprintbill,  ";
                        lcSql = lcSql + "Cldetail.Scripbill as Scripbill,Cldetail.Consbill as Consbill,Cldetail.Badlasep as Badlasep,  ";
                        lcSql = lcSql + "Cldetail.cDerivativesNetrate4digit as cDerivativesNetrate4digit,  ";
                        lcSql = lcSql + "Cldetail.Marginsep as Marginsep,Cldetail.cPostMargintoMarginaccount as cPostMargintoMarginaccount  ";
                        lcSql = lcSql + "From Cldetail Cldetail,Fosauda Fosauda Where Cldetail.Firmnumber='" + Velmera.gcFirmnumber + "'  ";
                        lcSql = lcSql + "and Cldetail.Oowncode=Fosauda.Oowncode and Fosauda.Firmnumber='" + Velmera.gcFirmnumber + "' " + tcMainstring + tcSubstring + lcFilter;
                        break;
                    case 5://#DEFINE ANGLEREMISADDVCLIENT               5
                        // Here lcFilter comes before the caller strings. Because each piece is an
                        // AND term, that order does not change which rows match.
                        lcSql = lcSql + "Select Distinct Cldetail.Oowncode as Oowncode,Cldetail.Oownac as Oownac,  ";
                        lcSql = lcSql + "Cldetail.Institute as Institute,Cldetail.Warehousing as Warehousing,Cldetail.Fii as Fii  ";
                        lcSql = lcSql + "From Cldetail Cldetail,Ldfibs Ldfibs Where Cldetail.Firmnumber='" + Velmera.gcFirmnumber + "' ";
                        lcSql = lcSql + "and Ldfibs.Firmnumber='" + Velmera.gcFirmnumber + "' ";
                        lcSql = lcSql + "and Cldetail.Oowncode=Ldfibs.Oowncode " + lcFilter + tcMainstring + tcSubstring;
                        break;
                    case 6://#DEFINE ANGLEREMISEDITVCLIENT              6
                        // Same Ldfibs join as case 5, with the contract-printing flags added to
                        // the columns.
                        lcSql = lcSql + "Select Distinct Cldetail.Oowncode as Oowncode,Cldetail.Oownac as Oownac,  ";
                        lcSql = lcSql + "Cldetail.Fii as Fii,Cldetail.Institute as Institute,Cldetail.Warehousing as Warehousing,  ";
                        lcSql = lcSql + "Cldetail.cAthoprintContract as cAthoPrintContract,Cldetail.cContPagebreak as cContPagebreak  ";
                        lcSql = lcSql + "From Cldetail Cldetail,Ldfibs Ldfibs Where Cldetail.Firmnumber='" + Velmera.gcFirmnumber + "' ";
                        lcSql = lcSql + "and Ldfibs.Firmnumber='" + Velmera.gcFirmnumber + "' ";
                        lcSql = lcSql + "and Cldetail.Oowncode=Ldfibs.Oowncode " + lcFilter + tcMainstring + tcSubstring;
                        break;
                    case 7://#DEFINE ANGLEINTERESTEDITVCLIENT           7
                        // This join has no Distinct, so a Cldetail row comes back once per
                        // matching Ldfibs row. Three Ldfibs rows for one code give three identical
                        // result rows.
                        lcSql = lcSql + "Select Cldetail.Oowncode as Oowncode,  ";
                        lcSql = lcSql + "Cldetail.ChargeInterest as ChargeInterest,Cldetail.Graceperiod as Graceperiod,  ";
                        lcSql = lcSql + "Cldetail.nCreditInterest as nCreditInterest ";
                        lcSql = lcSql + "From Cldetail Cldetail,Ldfibs Ldfibs Where Cldetail.Firmnumber='" + Velmera.gcFirmnumber + "' and  ";
                        lcSql = lcSql + "Ldfibs.Firmnumber='" + Velmera.gcFirmnumber + "' and Cldetail.Oowncode=Ldfibs.Oowncode ";
                        lcSql = lcSql + lcFilter + tcMainstring + tcSubstring;
                        break;
                    case 8://#DEFINE ANGLESAUDAEDITVLASTATUS            8
                        // Reads Cldetail alone, with no trade table joined, so each matching
                        // Cldetail row appears once.
                        lcSql = lcSql + "Select Cldetail.Oowncode as Oowncode,  ";
                        lcSql = lcSql + "Cldetail.cPayoutstatusquo as cPayoutstatusquo,Cldetail.Dematgrade as Dematgrade,Cldetail.Parent as Parent,  ";
                        lcSql = lcSql + "Cldetail.Chargecf as Chargecf,Cldetail.cPostmargintomarginaccount as cPostmargintomarginaccount,Cldetail.cLasclient as cLasclient  ";
                        lcSql = lcSql + "From Cldetail Cldetail Where Cldetail.Firmnumber='" + Velmera.gcFirmnumber + "' " + lcFilter + tcMainstring + tcSubstring;
                        break;
                    case 9://#DEFINE ANGLEGETSCRIPCATEGORY              9
                        // The smallest rounding query: the code plus Bround and Roundamt from
                        // Cldetail only.
                        lcSql = lcSql + "Select Cldetail.Oowncode as Oowncode,  ";
                        lcSql = lcSql + "Cldetail.Bround as Bround,Cldetail.Roundamt as Roundamt  ";
                        lcSql = lcSql + "From Cldetail Cldetail Where Cldetail.Firmnumber='" + Velmera.gcFirmnumber + "' " + lcFilter + tcMainstring + tcSubstring;
                        break;
                    case 10://#DEFINE ANGLELASTATUS                     10
                        // Cldetail-only query for Dematgrade and cLasclient alongside the code and
                        // Oownac.
                        lcSql = lcSql + "Select Cldetail.Oowncode as Oowncode,Cldetail.Oownac as Oownac,  ";
                        lcSql = lcSql + "Cldetail.Dematgrade as Dematgrade,Cldetail.cLasclient as cLasclient ";
                        lcSql = lcSql + "From Cldetail Cldetail Where Cldetail.Firmnumber='" + Velmera.gcFirmnumber + "' " + lcFilter + tcMainstring + tcSubstring;
                        break;
                    case 11://#DEFINE ANGLEPARENT                       11
                        // Cldetail-only query returning parent, active and pay-category columns.
                        // lcFilter follows an extra space, which does not change the SQL.
                        lcSql = lcSql + "Select Cldetail.Oowncode as Oowncode,Cldetail.Parent as Parent, ";
                        lcSql = lcSql + "Cldetail.Active as Active,Cldetail.cClientpaycategory as cClientpaycategory  ";
                        lcSql = lcSql + "From Cldetail Cldetail Where Cldetail.Firmnumber='" + Velmera.gcFirmnumber + "' ";
                        lcSql = lcSql + " " + lcFilter + tcMainstring + tcSubstring;
                        break;
                    case 12://#DEFINE ANGLECLIENTDETAIL                 12
                        // lcFilter is never appended in this case, so the branch and client
                        // settings have no effect on the rows returned. Only the firm number and
                        // the caller strings restrict them.
                        lcSql = lcSql + "Select Cldetail.Oowncode as Oowncode,  ";
                        lcSql = lcSql + "Cldetail.Fii as Fii,Cldetail.Institute as Institute,Cldetail.Warehousing as Warehousing,  ";
                        lcSql = lcSql + "Cldetail.Bround as Bround,Cldetail.Roundamt as Roundamt,Cldetail.cDerbroktype as cDerbroktype,  ";
                        lcSql = lcSql + "Cldetail.cDersbroktype as cDersbroktype,Cldetail.Delivery as Delivery,  ";
                        lcSql = lcSql + "Cldetail.cContractbrokerage as cContractbrokerage,Cldetail.cAthoPrintcontract as cAthoPrintcontract,  ";
                        lcSql = lcSql + "Cldetail.cEconfirmation as cEconfirmation,Cldetail.cContpagebreak as cContpagebreak,  ";
                        lcSql = lcSql + "Cldetail.Parent as Parent,Cldetail.Servicetax as Servicetax,Cldetail.Turnovertax as Turnovertax,  ";
                        lcSql = lcSql + "Cldetail.Stampcharges as Stampcharges,Cldetail.Othercharges as Othercharges,  ";
                        lcSql = lcSql + "Cldetail.cChargestt as cChargestt,Cldetail.cTradebreakup as cTradebreakup,  ";
                        lcSql = lcSql + "Cldetail.cDerivativesnetrate4digit as cDerivativesnetrate4digit,Cldetail.Oownac as Oownac,  ";
                        lcSql = lcSql + "Cldetail.cPortfolio as cPortfolio,Cldetail.cTradebreakup as cTradebreakup,Cldetail.cTurnbrok as cTurnbrok,  ";
                        lcSql = lcSql + "Cldetail.cFoTurnbrok as cFoTurnbrok,Cldetail.nNriclient as nNriclient ";
                        lcSql = lcSql + "From Cldetail Cldetail Where Cldetail.Firmnumber='" + Velmera.gcFirmnumber + "'  ";
                        lcSql = lcSql + " " + tcMainstring + tcSubstring;
                        break;
                    case 13://#DEFINE ANGLESTTCHARGABLE                 13
                        // Adds its own fixed condition Parent='Y' ahead of the caller strings, so
                        // only rows flagged as parents are listed.
                        lcSql = lcSql + "Select Cldetail.Oowncode as Oowncode  ";
                        lcSql = lcSql + " From Cldetail Cldetail Where Cldetail.Firmnumber='" + Velmera.gcFirmnumber + "'  ";
                        lcSql = lcSql + " and Cldetail.Parent='Y' " + tcMainstring + tcSubstring + lcFilter;
                        break;
                    case 14://#DEFINE ANGLEREALTRADINGCLIENT            14
                        // Has fixed conditions requiring cInternetTradingclient='Y' and
                        // Active='Y', so inactive rows are excluded whatever the caller passes.
                        lcSql = lcSql + "Select Cldetail.Oowncode as Oowncode,Cldetail.nNriclient as nNriclient  ";
                        lcSql = lcSql + " From Cldetail Cldetail Where Cldetail.Firmnumber='" + Velmera.gcFirmnumber + "'  ";
                        lcSql = lcSql + " and Cldetail.cInternetTradingclient='Y' and Cldetail.Active='Y' " + tcMainstring + tcSubstring + lcFilter;
                        break;
                    case 15://#DEFINE ANGLEINTERNATRADINGCLIENT        15
                        // Requires Active='Y' but returns cInternetTradingclient as a column
                        // rather than filtering on it.
                        lcSql = lcSql + "Select Cldetail.Oowncode as Oowncode, ";
                        lcSql = lcSql + "Cldetail.cInternetTradingclient as cInternetTradingclient ";
                        lcSql = lcSql + "From Cldetail Cldetail Where Cldetail.Firmnumber='" + Velmera.gcFirmnumber + "' ";
                        lcSql = lcSql + "and Cldetail.Active='Y' " + tcMainstring + tcSubstring + lcFilter;
                        break;
                    case 16://#DEFINE ANGLEADDVCLIENTCAPTION           16
                        // Cldetail-only query carrying the caption-related flags, such as
                        // cLasclient, cPortfolio and nMarginalclient.
                        lcSql = lcSql + "Select Cldetail.Oowncode as Oowncode,Cldetail.Oownac as Oownac,  ";
                        lcSql = lcSql + "Cldetail.Institute as Institute,Cldetail.Warehousing as Warehousing,Cldetail.Fii as Fii,  ";
                        lcSql = lcSql + "Cldetail.cLasclient as cLasclient,Cldetail.cPortfolio as cPortfolio,Cldetail.nMarginalclient as nMarginalclient,  ";
                        lcSql = lcSql + "Cldetail.cInternetTradingclient as cInternetTradingclient,Cldetail.nIgnoreOfflineactivity as nIgnoreOfflineactivity,  ";
                        lcSql = lcSql + "Cldetail.nInstitutionParent as nInstitutionParent  ";
                        lcSql = lcSql + "From Cldetail Cldetail Where Cldetail.Firmnumber='" + Velmera.gcFirmnumber + "' " + lcFilter + tcMainstring + tcSubstring;
                        break;
                    case 17://#DEFINE ANGLEREMIS_DESK_ILLIQUIDYN_NOTYET 17
                        // Joins Ldfibs through the firm number column itself
                        // (Cldetail.Firmnumber=Ldfibs.Firmnumber) instead of repeating the
                        // literal. The effect is the same, since Cldetail is already pinned to the
                        // firm. There is no Distinct, so rows repeat per matching Ldfibs row.
                        lcSql = lcSql + "Select Cldetail.Oowncode as Oowncode, ";
                        lcSql = lcSql + "       Cldetail.Active as Active,  ";
                        lcSql = lcSql + "       Cldetail.cDelexas as cDelexas, ";
                        lcSql = lcSql + "       Cldetail.Bround as Bround, ";
                        lcSql = lcSql + "       Cldetail.Roundamt as Roundamt, ";
                        lcSql = lcSql + "       Cldetail.cDerbroktype as cDerbroktype,  ";
                        lcSql = lcSql + "       Cldetail.cDersbroktype as cDersbroktype, ";
                        lcSql = lcSql + "       Cldetail.cContractbrokerage as cContractbrokerage,  ";
                        lcSql = lcSql + "       Cldetail.cDerivativesnetrate4digit as cDerivativesnetrate4digit, ";
                        lcSql = lcSql + "       Cldetail.Parent as Parent,  ";
                        lcSql = lcSql + "       Cldetail.cTurnbrok as cTurnbrok, ";
                        lcSql = lcSql + "       Cldetail.cFoTurnbrok as cFoTurnbrok  ";
                        lcSql = lcSql + " From Cldetail Cldetail,Ldfibs Ldfibs ";
                        lcSql = lcSql + "      Where Cldetail.Firmnumber='" + Velmera.gcFirmnumber + "' ";
                        lcSql = lcSql + "        and Cldetail.Firmnumber=Ldfibs.Firmnumber ";
                        lcSql = lcSql + "        and Cldetail.Oowncode=Ldfibs.Oowncode ";
                        lcSql = lcSql + lcFilter + tcMainstring + tcSubstring;
                        break;
                    case 18://#DEFINE ANGLEILLIQUIDPARENT               18
                        // Distinct over the Fosauda join gives one row per code and Parent pair.
                        lcSql = lcSql + "Select Distinct Cldetail.Oowncode as Oowncode,  ";
                        lcSql = lcSql + "Cldetail.Parent as Parent From Cldetail Cldetail,Fosauda Fosauda Where  ";
                        lcSql = lcSql + "Cldetail.Firmnumber='" + Velmera.gcFirmnumber + "' and Cldetail.Oowncode=Fosauda.Oowncode ";
                        lcSql = lcSql + "and Fosauda.Firmnumber='" + Velmera.gcFirmnumber + "' " + tcMainstring + tcSubstring + lcFilter;
                        break;
                    case 19://#DEFINE ANGLEILLIQUIDSPANEXTRA           19
                        // Same Fosauda join as case 18, adding the span, MTM-margin and
                        // carry-forward flags.
                        lcSql = lcSql + "Select Distinct Cldetail.Oowncode as Oowncode,  ";
                        lcSql = lcSql + "Cldetail.Parent as Parent,Cldetail.cSpanextra as cSpanextra,Cldetail.cIncludemtmmargin as cIncludemtmmargin,  ";
                        lcSql = lcSql + "Cldetail.Chargecf as Chargecf From Cldetail Cldetail,Fosauda Fosauda Where  ";
                        lcSql = lcSql + "Cldetail.Firmnumber='" + Velmera.gcFirmnumber + "' and Cldetail.Oowncode=Fosauda.Oowncode ";
                        lcSql = lcSql + "and Fosauda.Firmnumber='" + Velmera.gcFirmnumber + "' " + tcMainstring + tcSubstring + lcFilter;
                        break;
                    case 20://#DEFINE ANGLEILLIQUIDSPANEXTRADP         20
                        // Same columns as case 19, but read from Cldetail alone with no Fosauda
                        // join.
                        lcSql = lcSql + "Select Distinct Cldetail.Oowncode as Oowncode,  ";
                        lcSql = lcSql + "Cldetail.Parent as Parent,Cldetail.cSpanextra as cSpanextra,Cldetail.cIncludemtmmargin as cIncludemtmmargin,  ";
                        lcSql = lcSql + "Cldetail.Chargecf as Chargecf From Cldetail Cldetail Where  ";
                        lcSql = lcSql + "Cldetail.Firmnumber='" + Velmera.gcFirmnumber + "' " + tcMainstring + tcSubstring + lcFilter;
                        break;
                    case 21://#DEFINE ANGLESTATUSOFPAYOUT              21
                        // Distinct over the Sauda join. The payout column has no alias, so the
                        // result column takes the column's own name.
                        lcSql = lcSql + "Select Distinct Cldetail.Oowncode as Oowncode,  ";
                        lcSql = lcSql + "Cldetail.cPayoutstatusquo From Cldetail Cldetail,Sauda Sauda ";
                        lcSql = lcSql + "Where Cldetail.Firmnumber='" + Velmera.gcFirmnumber + "'  ";
                        lcSql = lcSql + "and Cldetail.Oowncode=Sauda.Oowncode and Sauda.Firmnumber='" + Velmera.gcFirmnumber + "' " + tcMainstring + tcSubstring + lcFilter;
                        break;
                    case 22://#DEFINE ANGLEINTERESTPARAM               22
                        // Same interest columns as case 7, but from Cldetail alone, so there is
                        // one row per matching Cldetail row and no repeats.
                        lcSql = lcSql + "Select Cldetail.Oowncode as Oowncode,  ";
                        lcSql = lcSql + "Cldetail.ChargeInterest as ChargeInterest,Cldetail.Graceperiod as Graceperiod,  ";
                        lcSql = lcSql + "Cldetail.nCreditInterest as nCreditInterest  ";
                        lcSql = lcSql + "From Cldetail Cldetail Where Cldetail.Firmnumber='" + Velmera.gcFirmnumber + "'  ";
                        lcSql = lcSql + " " + tcMainstring + tcSubstring + lcFilter;
                        break;
                    case 23://#DEFINE ANGLESTATUSCLIENTLIST            23
                        // Distinct code and Active pairs for codes that have Sauda rows.
                        lcSql = lcSql + "Select Distinct Cldetail.Oowncode as Oowncode,Cldetail.Active as Active  ";
                        lcSql = lcSql + "From Cldetail Cldetail,Sauda Sauda Where Cldetail.Firmnumber='" + Velmera.gcFirmnumber + "'  ";
                        lcSql = lcSql + "and Cldetail.Oowncode=Sauda.Oowncode and Sauda.Firmnumber='" + Velmera.gcFirmnumber + "' " + tcMainstring + tcSubstring + lcFilter;
                        break;
                    case 24://#DEFINE ANGLESTATUSCLIENTLIST_FO         24
                        // Same as case 23, but driven by Fosauda rows.
                        lcSql = lcSql + "Select Distinct Cldetail.Oowncode as Oowncode,Cldetail.Active as Active  ";
                        lcSql = lcSql + "From Cldetail Cldetail,Fosauda Fosauda Where Cldetail.Firmnumber='" + Velmera.gcFirmnumber + "'  ";
                        lcSql = lcSql + "and Cldetail.Oowncode=Fosauda.Oowncode and Fosauda.Firmnumber='" + Velmera.gcFirmnumber + "' " + tcMainstring + tcSubstring + lcFilter;
                        break;
                    case 25://#DEFINE ANGLEPORTFOLIO                   25
                        // Portfolio and institution flags for codes that have Sauda rows, with
                        // join repeats removed by Distinct.
                        lcSql = lcSql + "Select Distinct Cldetail.Oowncode as Oowncode,  ";
                        lcSql = lcSql + "Cldetail.Fii as Fii,Cldetail.Institute as Institute,Cldetail.Warehousing as Warehousing, ";
                        lcSql = lcSql + "Cldetail.cPortfolio as cPortfolio,Cldetail.nMarginalclient as nMarginalclient,  ";
                        lcSql = lcSql + "Cldetail.nInstitutionParent as nInstitutionParent  ";
                        lcSql = lcSql + "From Cldetail Cldetail,Sauda Sauda Where Cldetail.Firmnumber='" + Velmera.gcFirmnumber + "'  ";
                        lcSql = lcSql + "and Cldetail.Oowncode=Sauda.Oowncode and Sauda.Firmnumber='" + Velmera.gcFirmnumber + "' " + tcMainstring + tcSubstring + lcFilter;
                        break;
                    case 26://#DEFINE ANGLESTATUSBSECASH               26
                        // Cldetail-only status query. Bround and Roundamt have no alias, so the
                        // result columns take the columns' own names.
                        lcSql = lcSql + "Select Cldetail.Oowncode as Oowncode,Cldetail.Active as Active,  ";
                        lcSql = lcSql + "Cldetail.cDelexas as cDelexas,Cldetail.Bround,Cldetail.Roundamt,Cldetail.cDerbroktype as cDerbroktype,  ";
                        lcSql = lcSql + "Cldetail.cDersbroktype as cDersbroktype,Cldetail.cContractbrokerage as cContractbrokerage,  ";
                        lcSql = lcSql + "Cldetail.cDerivativesnetrate4digit as cDerivativesnetrate4digit,Cldetail.Parent as Parent  ";
                        lcSql = lcSql + "From Cldetail Cldetail Where Cldetail.Firmnumber='" + Velmera.gcFirmnumber + "' ";
                        lcSql = lcSql + lcFilter + tcMainstring + tcSubstring;
                        break;
                    case 27://#DEFINE ANGLESTATUSFFS                   27
                        // Same status columns as case 26 plus the one-side, delivery, turnover and
                        // service-tax flags, restricted to codes with Sauda rows and deduplicated.
                        lcSql = lcSql + "Select Distinct Cldetail.Oowncode as Oowncode,Cldetail.Active as Active,  ";
                        lcSql = lcSql + "Cldetail.cDelexas as cDelexas,Cldetail.Bround,Cldetail.Roundamt,Cldetail.cDerbroktype as cDerbroktype,  ";
                        lcSql = lcSql + "Cldetail.cDersbroktype as cDersbroktype,Cldetail.cContractbrokerage as cContractbrokerage,  ";
                        lcSql = lcSql + "Cldetail.cDerivativesnetrate4digit as cDerivativesnetrate4digit,Cldetail.Parent as Parent,  ";
                        lcSql = lcSql + "Cldetail.Oneside as Oneside,Cldetail.Delivery as Delivery,Cldetail.cOnesidebrokon as cOnesidebrokon,  ";
                        lcSql = lcSql + "Cldetail.cTurnbrok as cTurnbrok,Cldetail.Servicetax as Servicetax  ";
                        lcSql = lcSql + "From Cldetail Cldetail,Sauda Sauda Where Cldetail.Firmnumber='" + Velmera.gcFirmnumber + "' and   ";
                        lcSql = lcSql + "Sauda.Firmnumber='" + Velmera.gcFirmnumber + "' and Cldetail.Oowncode=Sauda.Oowncode " + lcFilter + tcMainstring + tcSubstring;
                        break;
                    case 28://#DEFINE ANGLESTATUSFO                    28
                        // The Fosauda counterpart of case 27, adding option-writer brokerage and
                        // the Fii, Institute and Warehousing flags.
                        lcSql = lcSql + "Select Distinct Cldetail.Oowncode as Oowncode,Cldetail.Active as Active,  ";
                        lcSql = lcSql + "Cldetail.cDelexas as cDelexas,Cldetail.Bround,Cldetail.Roundamt,Cldetail.cDerbroktype as cDerbroktype,  ";
                        lcSql = lcSql + "Cldetail.cDersbroktype as cDersbroktype,Cldetail.cContractbrokerage as cContractbrokerage,  ";
                        lcSql = lcSql + "Cldetail.cDerivativesnetrate4digit as cDerivativesnetrate4digit,Cldetail.Parent as Parent,  ";
                        lcSql = lcSql + "Cldetail.Oneside as Oneside,Cldetail.Delivery as Delivery,Cldetail.cOnesidebrokon as cOnesidebrokon,  ";
                        lcSql = lcSql + "Cldetail.cTurnbrok as cTurnbrok,Cldetail.cOptionwriterBrokerage as cOptionwriterBrokerage,  ";
                        lcSql = lcSql + "Cldetail.Servicetax as Servicetax,Cldetail.Fii as Fii,Cldetail.Institute as Institute,  ";
                        lcSql = lcSql + "Cldetail.Warehousing as Warehousing From Cldetail Cldetail,Fosauda Fosauda Where Cldetail.Firmnumber='" + Velmera.gcFirmnumber + "'  ";
                        lcSql = lcSql + "and Fosauda.Firmnumber='" + Velmera.gcFirmnumber + "' and Cldetail.Oowncode=Fosauda.Oowncode " + lcFilter + tcMainstring + tcSubstring;
                        break;
                    case 29://#DEFINE ANGLEFOSTATUS                    29
                        // Cldetail-only bill-status columns. Here the caller strings come before
                        // lcFilter.
                        lcSql = lcSql + "Select Cldetail.Oowncode as Oowncode,  ";
                        lcSql = lcSql + "Cldetail.Consbill as Consbill,Cldetail.Marginsep as Marginsep,Cldetail.Badlasep as Badlasep,  ";
                        lcSql = lcSql + "Cldetail.cDerivativesNetrate4digit as cDerivativesNetrate4digit,Cldetail.Billprint as Billprint,  ";
                        lcSql = lcSql + "Cldetail.cPostmargintomarginaccount as cPostmargintomarginaccount  ";
                        lcSql = lcSql + "From Cldetail Cldetail Where Cldetail.Firmnumber='" + Velmera.gcFirmnumber + "' " + tcMainstring + tcSubstring + lcFilter;
                        break;
                    case 30://#DEFINE ANGLEFOSTATUSEXTRA               30
                        // Margin-rule flags for codes with Fosauda rows, deduplicated by Distinct.
                        lcSql = lcSql + "Select Distinct Cldetail.Oowncode as Oowncode,  ";
                        lcSql = lcSql + "Cldetail.cPostmargintomarginaccount as cPostmargintomarginaccount,  ";
                        lcSql = lcSql + "Cldetail.cEnableexchangemarginrules as cEnableexchangemarginrules,  ";
                        lcSql = lcSql + "Cldetail.cIncludemtmmargin as cIncludemtmmargin,Cldetail.nCashpercentage as nCashpercentage  ";
                        lcSql = lcSql + "From Cldetail Cldetail,Fosauda Fosauda Where Cldetail.Firmnumber='" + Velmera.gcFirmnumber + "'  ";
                        lcSql = lcSql + "and Fosauda.Firmnumber='" + Velmera.gcFirmnumber + "' and Cldetail.Oowncode=Fosauda.Oowncode " + lcFilter + tcMainstring + tcSubstring;
                        break;
                    case 31://#DEFINE ANGLEFOSTATUSEXTRASAUDA          31
                        // Sauda is reached through an IN subquery. The caller strings and lcFilter
                        // sit inside that subquery and restrict which Sauda rows supply codes, and
                        // the outer query then lists each matching Cldetail row once.
                        lcSql = lcSql + "Select Distinct Cldetail.Oowncode as Oowncode,  ";
                        lcSql = lcSql + "Cldetail.Consbill as Consbill,Cldetail.Marginsep as Marginsep,Cldetail.Badlasep as Badlasep  ";
                        lcSql = lcSql + "From Cldetail Cldetail Where Cldetail.Firmnumber='" + Velmera.gcFirmnumber + "' and  ";
                        lcSql = lcSql + "Cldetail.Oowncode in (Select Distinct Sauda.Oowncode From Sauda Sauda Where Sauda.Firmnumber='" + Velmera.gcFirmnumber + "' ";
                        lcSql = lcSql + tcMainstring + tcSubstring + lcFilter + " )";
                        break;
                    case 32://#DEFINE ANGLEFOSTATUSEXTRAFOSAUDA        32
                        // Same IN-subquery form as case 31, drawing the codes from Fosauda
                        // instead.
                        lcSql = lcSql + "Select Distinct Cldetail.Oowncode as Oowncode,  ";
                        lcSql = lcSql + "Cldetail.Consbill as Consbill,Cldetail.Marginsep as Marginsep,Cldetail.Badlasep as Badlasep  ";
                        lcSql = lcSql + "From Cldetail Cldetail Where Cldetail.Firmnumber='" + Velmera.gcFirmnumber + "' and  ";
                        lcSql = lcSql + "Cldetail.Oowncode in (Select Distinct Fosauda.Oowncode From Fosauda Fosauda Where  ";
                        lcSql = lcSql + "Fosauda.Firmnumber='" + Velmera.gcFirmnumber + "' " + tcMainstring + tcSubstring + lcFilter + ") ";
                        break;
                    case 33://#DEFINE ANGLEADDVCONTPRINTFLAG           33
                        // Same columns as case 6, but from Cldetail alone with no Ldfibs join.
                        lcSql = lcSql + "Select Distinct Cldetail.Oowncode as Oowncode,Cldetail.Oownac as Oownac,  ";
                        lcSql = lcSql + "Cldetail.Fii as Fii,Cldetail.Institute as Institute,Cldetail.Warehousing as Warehousing,  ";
                        lcSql = lcSql + "Cldetail.cAthoprintContract as cAthoPrintContract,Cldetail.cContPagebreak as cContPagebreak  ";
                        lcSql = lcSql + "From Cldetail Cldetail Where Cldetail.Firmnumber='" + Velmera.gcFirmnumber + "' ";
                        lcSql = lcSql + " " + lcFilter + tcMainstring + tcSubstring;
                        break;
                    case 34://#DEFINE ANGLECHARGESLA                   34
                        // Charge and tax columns from Cldetail alone, including nCesstax.
                        lcSql = lcSql + "Select Cldetail.Oowncode as Oowncode,  ";
                        lcSql = lcSql + "Cldetail.Servicetax as Servicetax,Cldetail.cPortfolio as cPortfolio,Cldetail.Othercharges as Othercharges,  ";
                        lcSql = lcSql + "Cldetail.Turnovertax as Turnovertax,Cldetail.Stampcharges as Stampcharges,Cldetail.nCesstax as nCesstax,  ";
                        lcSql = lcSql + "Cldetail.cChargestt as cChargestt From Cldetail Cldetail Where Cldetail.Firmnumber='" + Velmera.gcFirmnumber + "' ";
                        lcSql = lcSql + tcMainstring + tcSubstring + lcFilter;
                        break;
                    case 35://#DEFINE ANGLEGETINTMKSHORT               35
                        // Joins the Intmkshort table on code and firm. Distinct gives one row per
                        // code.
                        lcSql = lcSql + "Select Distinct Cldetail.Oowncode as Oowncode,Cldetail.Bround as Bround,  ";
                        lcSql = lcSql + "Cldetail.Roundamt as Roundamt From Cldetail Cldetail,Intmkshort Intmkshort Where  ";
                        lcSql = lcSql + "Cldetail.Firmnumber='" + Velmera.gcFirmnumber + "' and Intmkshort.Firmnumber='" + Velmera.gcFirmnumber + "' and  ";
                        lcSql = lcSql + "Cldetail.Oowncode=Intmkshort.Oowncode " + lcFilter + tcMainstring + tcSubstring;
                        break;
                    case 36://#DEFINE ANGLEFOCONTRACTBRKON             36
                        // Only the code and cContractbrokerage for codes with Fosauda rows.
                        lcSql = lcSql + "Select Distinct Cldetail.Oowncode as Oowncode,  ";
                        lcSql = lcSql + "Cldetail.cContractbrokerage as cContractbrokerage  ";
                        lcSql = lcSql + "From Cldetail Cldetail,Fosauda Fosauda Where Cldetail.Firmnumber='" + Velmera.gcFirmnumber + "'  ";
                        lcSql = lcSql + "and Fosauda.Firmnumber='" + Velmera.gcFirmnumber + "' and Cldetail.Oowncode=Fosauda.Oowncode " + lcFilter + tcMainstring + tcSubstring;
                        break;
                    case 37://#DEFINE ANGLESTATUSEXTRA                  37
                        // Cldetail-only margin flags together with nNriclient.
                        lcSql = lcSql + "Select Cldetail.Oowncode as Oowncode,  ";
                        lcSql = lcSql + "Cldetail.cPostmargintomarginaccount as cPostmargintomarginaccount,  ";
                        lcSql = lcSql + "Cldetail.cEnableexchangemarginrules as cEnableexchangemarginrules,Cldetail.nNriclient as nNriclient  ";
                        lcSql = lcSql + "From Cldetail Cldetail Where Cldetail.Firmnumber='" + Velmera.gcFirmnumber + "'  ";
                        lcSql = lcSql + " " + lcFilter + tcMainstring + tcSubstring;
                        break;
                    case 38://#DEFINE ANGLEEXPORTFOSAUDATRADELEDGEREXL 38
                        // A wide column set for codes with Sauda rows, deduplicated by Distinct.
                        lcSql = lcSql + "Select Distinct Cldetail.Oowncode as Oowncode,  ";
                        lcSql = lcSql + "Cldetail.Fii as Fii,Cldetail.Institute as Institute,Cldetail.Warehousing as Warehousing,  ";
                        lcSql = lcSql + "Cldetail.Active as Active,Cldetail.cContractbrokerage as cContractbrokerage,Cldetail.Chargevolmarg as Chargevolmarg,  ";
                        lcSql = lcSql + "Cldetail.cPostmargintomarginaccount as cPostmargintomarginaccount,Cldetail.Chargecf as Chargecf,  ";
                        lcSql = lcSql + "Cldetail.Parent as Parent,Cldetail.Servicetax as Servicetax,Cldetail.Turnovertax as Turnovertax,  ";
                        lcSql = lcSql + "Cldetail.Stampcharges as Stampcharges,Cldetail.Othercharges as Othercharges,Cldetail.cDerbfbrok as cDerbfbrok,  ";
                        lcSql = lcSql + "Cldetail.cChargestt as cChargestt,Cldetail.Oownac as Oownac,Cldetail.Chargedailmarg as Chargedailmarg,  ";
                        lcSql = lcSql + "Cldetail.cTurnbrok as cTurnbrok,Cldetail.Scripbill as Scripbill,Cldetail.cBsealltaxes as cBsealltaxes,  ";
                        lcSql = lcSql + "Cldetail.cDelexas as cDelexas,Cldetail.Bround as Bround,Cldetail.Roundamt as Roundamt,  ";
                        lcSql = lcSql + "Cldetail.cDerbroktype as cDerbroktype,Cldetail.cDersbroktype as cDersbroktype,  ";
                        lcSql = lcSql + "Cldetail.cDerivativesnetrate4digit as cDerivativesnetrate4digit,Cldetail.Oneside as Oneside,  ";
                        lcSql = lcSql + "Cldetail.Delivery as Delivery,Cldetail.cOnesidebrokon as cOnesidebrokon  ";
                        lcSql = lcSql + "From Cldetail Cldetail,Sauda Sauda Where Cldetail.Firmnumber='" + Velmera.gcFirmnumber + "'  ";
                        lcSql = lcSql + "and Cldetail.Oowncode=Sauda.Oowncode and Sauda.Firmnumber='" + Velmera.gcFirmnumber + "' " + tcMainstring + tcSubstring + lcFilter;
                        break;
                    case 39://#DEFINE ANGLEEXPORTFOSAUDAOLD_TRADELEDGEREXL 39
                        // A wide column set for codes with Fosauda rows. It lacks the delivery and
                        // rounding columns that case 38 has.
                        lcSql = lcSql + "Select Distinct Cldetail.Oowncode as Oowncode,  ";
                        lcSql = lcSql + "Cldetail.Fii as Fii,Cldetail.Institute as Institute,Cldetail.Warehousing as Warehousing,  ";
                        lcSql = lcSql + "Cldetail.Active as Active,Cldetail.cContractbrokerage as cContractbrokerage,  ";
                        lcSql = lcSql + "Cldetail.cPostmargintomarginaccount as cPostmargintomarginaccount,Cldetail.Chargedailmarg as Chargedailmarg,  ";
                        lcSql = lcSql + "Cldetail.Parent as Parent,Cldetail.Servicetax as Servicetax,Cldetail.Turnovertax as Turnovertax,  ";
                        lcSql = lcSql + "Cldetail.Stampcharges as Stampcharges,Cldetail.Othercharges as Othercharges,Cldetail.cDerbfbrok as cDerbfbrok,  ";
                        lcSql = lcSql + "Cldetail.cChargestt as cChargestt,Cldetail.Oownac as Oownac,Cldetail.Chargevolmarg as Chargevolmarg,  ";
                        lcSql = lcSql + "Cldetail.cTurnbrok as cTurnbrok,Cldetail.Scripbill as Scripbill,Cldetail.cBsealltaxes as cBsealltaxes,  ";
                        lcSql = lcSql + "Cldetail.Chargecf as Chargecf From Cldetail Cldetail,Fosauda Fosauda Where  ";
                        lcSql = lcSql + "Cldetail.Firmnumber='" + Velmera.gcFirmnumber + "' and Cldetail.Oowncode=Fosauda.Oowncode ";
                        lcSql = lcSql + "and Fosauda.Firmnumber='" + Velmera.gcFirmnumber + "' " + tcMainstring + tcSubstring + lcFilter;
                        break;
                    case 40://#DEFINE ANGLESAUDAEDITVCLIENTFO          40
                    case 50://#DEFINE ANGLESAUDAEDITVCLIENTFOLMTS      50
                        // Codes 40 and 50 share one query. It reads Cldetail alone, so neither
                        // code depends on trade rows existing.
                        lcSql = lcSql + "Select Cldetail.Oowncode as Oowncode,Cldetail.Active as Active,  ";
                        lcSql = lcSql + "Cldetail.cDelexas as cDelexas,Cldetail.Bround,Cldetail.Roundamt,Cldetail.cDerbroktype as cDerbroktype,  ";
                        lcSql = lcSql + "Cldetail.cDersbroktype as cDersbroktype,Cldetail.cContractbrokerage as cContractbrokerage,  ";
                        lcSql = lcSql + "Cldetail.cDerivativesnetrate4digit as cDerivativesnetrate4digit,Cldetail.Parent as Parent,  ";
                        lcSql = lcSql + "Cldetail.Oneside as Oneside,Cldetail.Delivery as Delivery,Cldetail.cOnesidebrokon as cOnesidebrokon,  ";
                        lcSql = lcSql + "Cldetail.cTurnbrok as cTurnbrok,Cldetail.Servicetax as Servicetax,Cldetail.Fii as Fii,Cldetail.Institute as Institute,  ";
                        lcSql = lcSql + "Cldetail.Warehousing as Warehousing  ";
                        lcSql = lcSql + "From Cldetail Cldetail Where Cldetail.Firmnumber='" + Velmera.gcFirmnumber + "' " + lcFilter + tcMainstring + tcSubstring;
                        break;
                    case 41://#DEFINE ANGLESAUDAEDITVCLIENTFDIRV       41
                    case 51://#DEFINE ANGLESAUDAEDITVCLIENTFDIRVLMTS   51
                        // Codes 41 and 51 share one query. It matches case 40's columns plus
                        // cOptionwriterBrokerage.
                        lcSql = lcSql + "Select Cldetail.Oowncode as Oowncode,Cldetail.Active as Active,  ";
                        lcSql = lcSql + "Cldetail.cDelexas as cDelexas,Cldetail.Bround,Cldetail.Roundamt,Cldetail.cDerbroktype as cDerbroktype,  ";
                        lcSql = lcSql + "Cldetail.cDersbroktype as cDersbroktype,Cldetail.cContractbrokerage as cContractbrokerage,  ";
                        lcSql = lcSql + "Cldetail.cDerivativesnetrate4digit as cDerivativesnetrate4digit,Cldetail.Parent as Parent,  ";
                        lcSql = lcSql + "Cldetail.Oneside as Oneside,Cldetail.Delivery as Delivery,Cldetail.cOnesidebrokon as cOnesidebrokon,  ";
                        lcSql = lcSql + "Cldetail.cTurnbrok as cTurnbrok,Cldetail.cOptionwriterBrokerage as cOptionwriterBrokerage,  ";
                        lcSql = lcSql + "Cldetail.Servicetax as Servicetax,Cldetail.Fii as Fii,Cldetail.Institute as Institute,  ";
                        lcSql = lcSql + "Cldetail.Warehousing as Warehousing From Cldetail Cldetail Where  ";
                        lcSql = lcSql + "Cldetail.Firmnumber='" + Velmera.gcFirmnumber + "' " + lcFilter + tcMainstring + tcSubstring;
                        break;
                    case 42://#DEFINE ANGLEFOSAUDAEDITVCLIENTFO        42
                        // Same wide column set as case 52, but from Cldetail alone, so there is no
                        // Distinct and no join.
                        lcSql = lcSql + "Select Cldetail.Oowncode as Oowncode,  ";
                        lcSql = lcSql + "Cldetail.Fii as Fii,Cldetail.Institute as Institute,Cldetail.Warehousing as Warehousing,  ";
                        lcSql = lcSql + "Cldetail.Active as Active,Cldetail.cContractbrokerage as cContractbrokerage,Cldetail.Chargevolmarg as Chargevolmarg,  ";
                        lcSql = lcSql + "Cldetail.cPostmargintomarginaccount as cPostmargintomarginaccount,Cldetail.Chargecf as Chargecf,  ";
                        lcSql = lcSql + "Cldetail.Parent as Parent,Cldetail.Servicetax as Servicetax,Cldetail.Turnovertax as Turnovertax,  ";
                        lcSql = lcSql + "Cldetail.Stampcharges as Stampcharges,Cldetail.Othercharges as Othercharges,Cldetail.cDerbfbrok as cDerbfbrok,  ";
                        lcSql = lcSql + "Cldetail.cChargestt as cChargestt,Cldetail.Oownac as Oownac,Cldetail.Chargedailmarg as Chargedailmarg,  ";
                        lcSql = lcSql + "Cldetail.cTurnbrok as cTurnbrok,Cldetail.Scripbill as Scripbill,Cldetail.cBsealltaxes as cBsealltaxes,  ";
                        lcSql = lcSql + "Cldetail.cDelexas as cDelexas,Cldetail.Bround as Bround,Cldetail.Roundamt as Roundamt,  ";
                        lcSql = lcSql + "Cldetail.cDerbroktype as cDerbroktype,Cldetail.cDersbroktype as cDersbroktype,  ";
                        lcSql = lcSql + "Cldetail.cDerivativesnetrate4digit as cDerivativesnetrate4digit,Cldetail.Oneside as Oneside,  ";
                        lcSql = lcSql + "Cldetail.Delivery as Delivery,Cldetail.cOnesidebrokon as cOnesidebrokon,Cldetail.cOptionwriterbrokerage as cOptionwriterbrokerage  ";
                        lcSql = lcSql + "From Cldetail Cldetail Where Cldetail.Firmnumber='" + Velmera.gcFirmnumber + "'  ";
                        lcSql = lcSql + " " + tcMainstring + tcSubstring + lcFilter;
                        break;
                    case 43://#DEFINE ANGLELAUNCHFRLEDGERTXT           43
                        lcSql = lcSql + "Select Cldetail.Oowncode as Oowncode,  ";
                        lcSql = lcSql + "Cldetail.Fii as Fii,Cldetail.Institute as Institute,Cldetail.Warehousing as Warehousing,  ";
                        lcSql = lcSql + "Cldetail.Active as Active,Cldetail.cContractbrokerage as cContractbrokerage,  ";
                        lcSql = lcSql + "Cldetail.cPostmargintomarginaccount as cPostmargintomarginaccount,Cldetail.Chargedailmarg as Chargedailmarg,  ";
                        lcSql = lcSql + "Cldetail.Parent as Parent,Cldetail.Servicetax as Servicetax,Cldetail.Turnovertax as Turnovertax,  ";
                        lcSql = lcSql + "Cldetail.Stampcharges as Stampcharges,Cldetail.Othercharges as Othercharges,Cldetail.cDerbfbrok as cDerbfbrok,  ";
                        lcSql = lcSql + "Cldetail.cChargestt as cChargestt,Cldetail.Oownac as Oownac,Cldetail.Chargevolmarg as Chargevolmarg,  ";
                        lcSql = lcSql + "Cldetail.cTurnbrok as cTurnbrok,Cldetail.Scripbill as Scripbill,Cldetail.cBsealltaxes as cBsealltaxes,  ";
                        lcSql = lcSql + "Cldetail.Chargecf as Chargecf From Cldetail Cldetail Where  ";
                        lcSql = lcSql + "Cldetail.Firmnumber='" + Velmera.gcFirmnumber + "' " + tcMainstring + tcSubstring + lcFilter;
                        break;
                    case 44://#DEFINE ANGLELA_FRBILLPRINT              44
                        // Like case 3's columns, but from Cldetail alone. As in case 12, lcFilter
                        // is not appended, so branch and client restrictions do not apply.
                        lcSql = lcSql + "Select Cldetail.Oowncode as Oowncode,  ";
                        lcSql = lcSql + "Cldetail.Billprint as Billprint,Cldetail.Fii as Fii,Cldetail.Institute as Institute,  ";
                        lcSql = lcSql + "Cldetail.Warehousing as Warehousing,Cldetail.cAthoprintbill as cAthoprintbill,  ";
                        lcSql = lcSql + "Cldetail.Scripbill as Scripbill,Cldetail.Consbill as Consbill,Cldetail.Badlasep as Badlasep,  ";
                        lcSql = lcSql + "Cldetail.cDerivativesNetrate4digit as cDerivativesNetrate4digit,  ";
                        lcSql = lcSql + "Cldetail.Marginsep as Marginsep,Cldetail.cPostMargintoMarginaccount as cPostMargintoMarginaccount  ";
                        lcSql = lcSql + "From Cldetail Cldetail Where Cldetail.Firmnumber='" + Velmera.gcFirmnumber + "'  ";
                        lcSql = lcSql + " " + tcMainstring + tcSubstring;
                        break;
                    case 45://#DEFINE ANGLELA_STATUSSAUDA              45
                        // Dematgrade and cLasclient for codes with Sauda rows.
                        lcSql = lcSql + "Select Distinct Cldetail.Oowncode as Oowncode,Cldetail.Dematgrade as Dematgrade,Cldetail.cLasclient as cLasclient  ";
                        lcSql = lcSql + "From Cldetail Cldetail,Sauda Sauda Where Cldetail.Firmnumber='" + Velmera.gcFirmnumber + "'  ";
                        lcSql = lcSql + "and Cldetail.Oowncode=Sauda.Oowncode and Sauda.Firmnumber='" + Velmera.gcFirmnumber + "' " + tcMainstring + tcSubstring + lcFilter;
                        break;
                    case 46://#DEFINE ANGLELA_STATUSFOSAUDA            46
                        // Same as case 45, but driven by Fosauda rows.
                        lcSql = lcSql + "Select Distinct Cldetail.Oowncode as Oowncode,  ";
                        lcSql = lcSql + "Cldetail.Dematgrade as Dematgrade,Cldetail.cLasclient as cLasclient  ";
                        lcSql = lcSql + "From Cldetail Cldetail,Fosauda Fosauda Where Cldetail.Firmnumber='" + Velmera.gcFirmnumber + "'  ";
                        lcSql = lcSql + "and Cldetail.Oowncode=Fosauda.Oowncode and Fosauda.Firmnumber='" + Velmera.gcFirmnumber + "' " + tcMainstring + tcSubstring + lcFilter;
                        break;
                    case 47://#DEFINE ANGLEBILLPRINTFFS                47
                        // This Ldfibs join has no Distinct, so a code with several Ldfibs rows
                        // appears several times.
                        lcSql = lcSql + "Select Cldetail.Oowncode as Oowncode,  ";
                        lcSql = lcSql + "Cldetail.Consbill as Consbill,Cldetail.Marginsep as Marginsep,Cldetail.Badlasep as Badlasep,  ";
                        lcSql = lcSql + "Cldetail.cDerivativesNetrate4digit as cDerivativesNetrate4digit,Cldetail.Billprint as Billprint,  ";
                        lcSql = lcSql + "Cldetail.cPostmargintomarginaccount as cPostmargintomarginaccount  ";
                        lcSql = lcSql + "From Cldetail Cldetail,Ldfibs Ldfibs Where Cldetail.Firmnumber='" + Velmera.gcFirmnumber + "'  ";
                        lcSql = lcSql + "and Ldfibs.Firmnumber='" + Velmera.gcFirmnumber + "' ";
                        lcSql = lcSql + "and Cldetail.Oowncode=Ldfibs.Oowncode " + tcMainstring + tcSubstring + lcFilter;
                        break;
                    case 48://#DEFINE ANGLESAUDAEDITVCLIENTFOLAB       48
                        // Same columns as case 2, but from Cldetail alone, so it has no Distinct
                        // and no trade join.
                        lcSql = lcSql + "Select Cldetail.Oowncode as Oowncode,  ";
                        lcSql = lcSql + "Cldetail.Fii as Fii,Cldetail.Institute as Institute,Cldetail.Warehousing as Warehousing,  ";
                        lcSql = lcSql + "Cldetail.Bround as Bround,Cldetail.Roundamt as Roundamt,Cldetail.cDerbroktype as cDerbroktype,  ";
                        lcSql = lcSql + "Cldetail.cDersbroktype as cDersbroktype,Cldetail.Delivery as Delivery,Cldetail.Oownac as Oownac,  ";
                        lcSql = lcSql + "Cldetail.cContractbrokerage as cContractbrokerage,Cldetail.cAthoPrintcontract as cAthoPrintcontract,  ";
                        lcSql = lcSql + "Cldetail.cEconfirmation as cEconfirmation,Cldetail.cContpagebreak as cContpagebreak,Cldetail.cDerbfbrok as cDerbfbrok,  ";
                        lcSql = lcSql + "Cldetail.Parent as Parent,Cldetail.Servicetax as Servicetax,Cldetail.Turnovertax as Turnovertax,  ";
                        lcSql = lcSql + "Cldetail.Stampcharges as Stampcharges,Cldetail.Othercharges as Othercharges,Cldetail.Active as Active,  ";
                        lcSql = lcSql + "Cldetail.cChargestt as cChargestt,Cldetail.cDerivativesnetrate4digit as cDerivativesnetrate4digit,  ";
                        lcSql = lcSql + "Cldetail.cTurnbrok as cTurnbrok,Cldetail.cPostmargintomarginaccount as cPostmargintomarginaccount From Cldetail Cldetail Where  ";
                        lcSql = lcSql + "Cldetail.Firmnumber='" + Velmera.gcFirmnumber + "' " + tcMainstring + tcSubstring + lcFilter;
                        break;
                    case 49://#DEFINE ANGLEGETLASTATUS                 49
                        // Cldetail-only query that also returns Cldetail.Code next to Oowncode.
                        lcSql = lcSql + "Select Cldetail.Oowncode as Oowncode,Cldetail.Dematgrade as Dematgrade,  ";
                        lcSql = lcSql + "Cldetail.cEnableexchangemarginrules as cEnableexchangemarginrules,Cldetail.cIncludemtmmargin as cIncludemtmmargin,  ";
                        lcSql = lcSql + "Cldetail.cPostmargintomarginaccount as cPostmargintomarginaccount,Cldetail.Code as Code,Cldetail.cLasclient as cLasclient  ";
                        lcSql = lcSql + "From Cldetail Cldetail Where Cldetail.Firmnumber='" + Velmera.gcFirmnumber + "' " + tcMainstring + tcSubstring + lcFilter;
                        break;
                    case 52://#DEFINE ANGLESAUDAEDITVCLIENTFOLMTSALL   52
                        // The widest Fosauda-joined column set, deduplicated by Distinct.
                        lcSql = lcSql + "Select Distinct Cldetail.Oowncode as Oowncode,  ";
                        lcSql = lcSql + "Cldetail.Fii as Fii,Cldetail.Institute as Institute,Cldetail.Warehousing as Warehousing,  ";
                        lcSql = lcSql + "Cldetail.Active as Active,Cldetail.cContractbrokerage as cContractbrokerage,Cldetail.Chargevolmarg as Chargevolmarg,  ";
                        lcSql = lcSql + "Cldetail.cPostmargintomarginaccount as cPostmargintomarginaccount,Cldetail.Chargecf as Chargecf,  ";
                        lcSql = lcSql + "Cldetail.Parent as Parent,Cldetail.Servicetax as Servicetax,Cldetail.Turnovertax as Turnovertax,  ";
                        lcSql = lcSql + "Cldetail.Stampcharges as Stampcharges,Cldetail.Othercharges as Othercharges,Cldetail.cDerbfbrok as cDerbfbrok,  ";
                        lcSql = lcSql + "Cldetail.cChargestt as cChargestt,Cldetail.Oownac as Oownac,Cldetail.Chargedailmarg as Chargedailmarg,  ";
                        lcSql = lcSql + "Cldetail.cTurnbrok as cTurnbrok,Cldetail.Scripbill as Scripbill,Cldetail.cBsealltaxes as cBsealltaxes,  ";
                        lcSql = lcSql + "Cldetail.cDelexas as cDelexas,Cldetail.Bround as Bround,Cldetail.Roundamt as Roundamt,  ";
                        lcSql = lcSql + "Cldetail.cDerbroktype as cDerbroktype,Cldetail.cDersbroktype as cDersbroktype,  ";
                        lcSql = lcSql + "Cldetail.cDerivativesnetrate4digit as cDerivativesnetrate4digit,Cldetail.Oneside as Oneside,  ";
                        lcSql = lcSql + "Cldetail.Delivery as Delivery,Cldetail.cOnesidebrokon as cOnesidebrokon,Cldetail.cOptionwriterbrokerage as cOptionwriterbrokerage  ";
                        lcSql = lcSql + "From Cldetail Cldetail,Fosauda Fosauda Where Cldetail.Firmnumber='" + Velmera.gcFirmnumber + "'  ";
                        lcSql = lcSql + "and Fosauda.Firmnumber='" + Velmera.gcFirmnumber + "' and Cldetail.Oowncode=Fosauda.Oowncode " + tcMainstring + tcSubstring + lcFilter;
                        break;
                    case 53://#DEFINE ANGLESAUDAEDITVCLIENTFOBUYSELL   53
                        // Same column set as case 52, but codes must have rows in Fodbill rather
                        // than Fosauda.
                        lcSql = lcSql + "Select Distinct Cldetail.Oowncode as Oowncode,  ";
                        lcSql = lcSql + "Cldetail.Fii as Fii,Cldetail.Institute as Institute,Cldetail.Warehousing as Warehousing,  ";
                        lcSql = lcSql + "Cldetail.Active as Active,Cldetail.cContractbrokerage as cContractbrokerage,Cldetail.Chargevolmarg as Chargevolmarg,  ";
                        lcSql = lcSql + "Cldetail.cPostmargintomarginaccount as cPostmargintomarginaccount,Cldetail.Chargecf as Chargecf,  ";
                        lcSql = lcSql + "Cldetail.Parent as Parent,Cldetail.Servicetax as Servicetax,Cldetail.Turnovertax as Turnovertax,  ";
                        lcSql = lcSql + "Cldetail.Stampcharges as Stampcharges,Cldetail.Othercharges as Othercharges,Cldetail.cDerbfbrok as cDerbfbrok,  ";
                        lcSql = lcSql + "Cldetail.cChargestt as cChargestt,Cldetail.Oownac as Oownac,Cldetail.Chargedailmarg as Chargedailmarg,  ";
                        lcSql = lcSql + "Cldetail.cTurnbrok as cTurnbrok,Cldetail.Scripbill as Scripbill,Cldetail.cBsealltaxes as cBsealltaxes,  ";
                        lcSql = lcSql + "Cldetail.cDelexas as cDelexas,Cldetail.Bround as Bround,Cldetail.Roundamt as Roundamt,  ";
                        lcSql = lcSql + "Cldetail.cDerbroktype as cDerbroktype,Cldetail.cDersbroktype as cDersbroktype,  ";
                        lcSql = lcSql + "Cldetail.cDerivativesnetrate4digit as cDerivativesnetrate4digit,Cldetail.Oneside as Oneside,  ";
                        lcSql = lcSql + "Cldetail.Delivery as Delivery,Cldetail.cOnesidebrokon as cOnesidebrokon,Cldetail.cOptionwriterbrokerage as cOptionwriterbrokerage  ";
                        lcSql = lcSql + "From Cldetail Cldetail,Fodbill Fodbill Where Cldetail.Firmnumber='" + Velmera.gcFirmnumber + "'  ";
                        lcSql = lcSql + "and Fodbill.Firmnumber='" + Velmera.gcFirmnumber + "' and Cldetail.Oowncode=Fodbill.Oowncode " + tcMainstring + tcSubstring + lcFilter;
                        break;
                    case 54://#DEFINE ANGLESAUDAEDITVCLIENTFOCALA
                        // Same column set again, with codes drawn from Focbill.
                        lcSql = lcSql + "Select Distinct Cldetail.Oowncode as Oowncode,  ";
                        lcSql = lcSql + "Cldetail.Fii as Fii,Cldetail.Institute as Institute,Cldetail.Warehousing as Warehousing,  ";
                        lcSql = lcSql + "Cldetail.Active as Active,Cldetail.cContractbrokerage as cContractbrokerage,Cldetail.Chargevolmarg as Chargevolmarg,  ";
                        lcSql = lcSql + "Cldetail.cPostmargintomarginaccount as cPostmargintomarginaccount,Cldetail.Chargecf as Chargecf,  ";
                        lcSql = lcSql + "Cldetail.Parent as Parent,Cldetail.Servicetax as Servicetax,Cldetail.Turnovertax as Turnovertax,  ";
                        lcSql = lcSql + "Cldetail.Stampcharges as Stampcharges,Cldetail.Othercharges as Othercharges,Cldetail.cDerbfbrok as cDerbfbrok,  ";
                        lcSql = lcSql + "Cldetail.cChargestt as cChargestt,Cldetail.Oownac as Oownac,Cldetail.Chargedailmarg as Chargedailmarg,  ";
                        lcSql = lcSql + "Cldetail.cTurnbrok as cTurnbrok,Cldetail.Scripbill as Scripbill,Cldetail.cBsealltaxes as cBsealltaxes,  ";
                        lcSql = lcSql + "Cldetail.cDelexas as cDelexas,Cldetail.Bround as Bround,Cldetail.Roundamt as Roundamt,  ";
                        lcSql = lcSql + "Cldetail.cDerbroktype as cDerbroktype,Cldetail.cDersbroktype as cDersbroktype,  ";
                        lcSql = lcSql + "Cldetail.cDerivativesnetrate4digit as cDerivativesnetrate4digit,Cldetail.Oneside as Oneside,  ";
                        lcSql = lcSql + "Cldetail.Delivery as Delivery,Cldetail.cOnesidebrokon as cOnesidebrokon,Cldetail.cOptionwriterbrokerage as cOptionwriterbrokerage  ";
                        lcSql = lcSql + "From Cldetail Cldetail,Focbill Focbill Where Cldetail.Firmnumber='" + Velmera.gcFirmnumber + "' ";
                        lcSql = lcSql + "and Focbill.Firmnumber='" + Velmera.gcFirmnumber + "' and Cldetail.Oowncode=Focbill.Oowncode " + tcMainstring + tcSubstring + lcFilter;
                        break;
                    case 55:
                        // Requires Active='Y' and returns the Internet-trading and lBtstclient
                        // flags.
                        lcSql = lcSql + "Select Cldetail.Oowncode as Oowncode,  ";
                        lcSql = lcSql + "Cldetail.cInternetTradingclient as cInternetTradingclient,Cldetail.lBtstclient as lBtstclient  ";
                        lcSql = lcSql + "From Cldetail Cldetail Where Cldetail.Firmnumber='" + Velmera.gcFirmnumber + "'  ";
                        lcSql = lcSql + "and Cldetail.Active='Y' " + tcMainstring + tcSubstring + lcFilter;
                        break;
                    case 56://#DEFINE ANGLEREMISRPCDP
                        // Cldetail-only query for the remis columns plus cSebimtf. lcFilter comes
                        // before the caller strings.
                        lcSql = lcSql + "Select Cldetail.Oowncode as Oowncode,Cldetail.Oownac as Oownac,  ";
                        lcSql = lcSql + "Cldetail.Institute as Institute,Cldetail.Warehousing as Warehousing,Cldetail.Fii as Fii,  ";
                        lcSql = lcSql + "Cldetail.cSebimtf as cSebimtf From Cldetail Cldetail Where Cldetail.Firmnumber='" + Velmera.gcFirmnumber + "'  ";
                        lcSql = lcSql + lcFilter + tcMainstring + tcSubstring;
                        break;
                    case 57://#DEFINE ANGLETRADINGMEMBERCLIENTS
                        // Returns only the code and nTradingmember from Cldetail.
                        lcSql = lcSql + "Select Cldetail.Oowncode as Oowncode,Cldetail.nTradingmember as nTradingmember ";
                        lcSql = lcSql + "From Cldetail Cldetail Where Cldetail.Firmnumber='" + Velmera.gcFirmnumber + "' ";
                        lcSql = lcSql + " " + tcMainstring + tcSubstring + lcFilter;
                        break;
                    case 58://#DEFINE ANGLEFIINSTWHAVE
                        // The outer WHERE only tests that Fii, Warehousing or Institute is 'Y'.
                        // The firm test on Cldetail sits inside the correlated EXISTS, which still
                        // limits rows to the firm, because a Cldetail row from another firm can
                        // never satisfy it.
                        lcSql = lcSql + "Select Cldetail.Oowncode as Oowncode,  ";
                        lcSql = lcSql + "Cldetail.Fii as Fii,Cldetail.Institute as Institute,Cldetail.Warehousing as Warehousing,  ";
                        lcSql = lcSql + "Cldetail.Bround as Bround,Cldetail.Roundamt as Roundamt,Cldetail.cDerbroktype as cDerbroktype,  ";
                        lcSql = lcSql + "Cldetail.cDersbroktype as cDersbroktype,Cldetail.Delivery as Delivery,Cldetail.Active as Active,  ";
                        lcSql = lcSql + "Cldetail.cContractbrokerage as cContractbrokerage,Cldetail.cAthoPrintcontract as cAthoPrintcontract,  ";
                        lcSql = lcSql + "Cldetail.cEconfirmation as cEconfirmation,Cldetail.cContpagebreak as cContpagebreak,Cldetail.cPostmargintomarginaccount as cPostmargintomarginaccount,  ";
                        lcSql = lcSql + "Cldetail.Parent as Parent,Cldetail.Servicetax as Servicetax,Cldetail.Turnovertax as Turnovertax,  ";
                        lcSql = lcSql + "Cldetail.Stampcharges as Stampcharges,Cldetail.Othercharges as Othercharges,Cldetail.cDerbfbrok as cDerbfbrok,  ";
                        lcSql = lcSql + "Cldetail.cChargestt as cChargestt,Cldetail.cTradebreakup as cTradebreakup,Cldetail.Oownac as Oownac,  ";
                        lcSql = lcSql + "Cldetail.cTurnbrok as cTurnbrok From Cldetail Cldetail Where (Cldetail.Fii='Y' or Cldetail.Warehousing='Y' or  ";
                        lcSql = lcSql + "Cldetail.Institute='Y') and Exists ( Select 1 From Sauda Sauda Where  ";
                        lcSql = lcSql + "Cldetail.Firmnumber='" + Velmera.gcFirmnumber + "' and Cldetail.Oowncode=Sauda.Oowncode and  ";
                        lcSql = lcSql + "Sauda.Firmnumber='" + Velmera.gcFirmnumber + "' " + tcMainstring + tcSubstring + lcFilter + ") ";
                        break;
                    case 59://#DEFINE ANGLELALASTPASSWORDINFO
                        // The smallest query: only the code of each active Cldetail row.
                        lcSql = lcSql + "Select Cldetail.Oowncode as Oowncode ";
                        lcSql = lcSql + "From Cldetail Cldetail Where Cldetail.Firmnumber='" + Velmera.gcFirmnumber + "' ";
                        lcSql = lcSql + "and Cldetail.Active='Y' " + tcMainstring + tcSubstring + lcFilter;
                        break;
                }

                // The adapter is stored on the shared Velmera object, replacing any adapter an
                // earlier call left there. It runs lcSql on the already open connection.
                Velmera.moDataadapter = new OracleDataAdapter(lcSql, Velmera.gcConn);
                // Fill creates one DataTable column per selected column and one row per result
                // row. Because the connection was already open, Fill leaves it open for the
                // caller.
                Velmera.moDataadapter.Fill(loDatatable);

                // A successful call reports the row count after "99~", so 25 rows give "99~25". An
                // empty result still counts as success: it returns an empty table and writes
                // "99~0", not null.
                Velmera.gcErrormessage = "99~" + loDatatable.Rows.Count.ToString();
                return loDatatable;
            }

            catch (Exception ex)
            {
                // Starts from 0 so the message still carries a number when the stack trace has no
                // line information.
                lnLinenumber = 0;
                if (Regex.IsMatch(ex.StackTrace, ":line"))
                    if (Regex.Match(ex.StackTrace, ":line").Index > 0)
                        lnLinenumber = Convert.ToInt32(Regex.Match(ex.StackTrace, @":line (\d+)").Groups[1].Value);

                Velmera.gcErrormessage = "01~Error Description : " + ex.Message + Environment.NewLine  + "Method : " + System.Reflection.MethodBase.GetCurrentMethod().Name + "Line : " + lnLinenumber;

                // Closes the shared connection after any exception. Later calls on the same
                // Velmera object then get the connection-not-established message until it is
                // opened again.
                if (Velmera.gcConn.State == ConnectionState.Open)
                    Velmera.gcConn.Close();
                // Logs the stack trace, the message just built, the firm, the user id joined
                // directly to the login IP address, and the SQL text as far as it was built. That
                // text is empty when the failure came before the switch.
                Velmera.WriteToErrorLog("getAccountlisttable", ex.StackTrace, Velmera.gcErrormessage, Velmera.gcFirmnumber, Velmera.gcUserid + Velmera.gcLoginipaddress, lcSql);

                // Returns null as the early checks do. The caller reads the reason from
                // gcErrormessage, which starts with "01~".
                return null;
            }

        }
    }
}
