/*
 * Builds two Oracle report queries as SQL text and returns their results as DataTables: one totals
 * brokerage, transaction charges and levies per exchange and client over a date range and derives
 * tax amounts from the brokerage, the other lists client bank accounts under caller and session
 * filters. Both methods rely on the connection, data adapter, error-message field and error log
 * held by the passed library object, so that connection must already be open. Each reports its
 * status in gcErrormessage as "01~" plus a message on failure or "99~" plus the row count on
 * success. On failure each returns null.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;
using System.Data;
using System.Data.OleDb;
using System.Resources;
using System.Reflection;
using System.Web;
using Oracle.ManagedDataAccess.Client;
using Microsoft.VisualBasic;
using System.Net.NetworkInformation;
namespace AldeRia
{
    public partial class ldclasslibrary
    {
        /// <summary>
        /// To get the brokerage, charges and service tax payable clientwise and exchangewise for the given period
        /// </summary>
        /// <param name="tdFromdate">From date</param>
        /// <param name="tdTodate">Todate</param>
        /// <param name="tcScripcharges">Scrip Charges apply to Client(Y/N)</param> 
        /// <param name="tcTrxcharge">Trx Charge Companycodes</param>  
        /// <param name="tcSebiFees">Sebi Fees Companycodes</param>  
        /// <param name="tcMultiFirm">List of Multifirms to process</param> 
        /// <param name="tcFinancialyear">Financial Year</param> 
        /// <param name="loVelmera">Common Dll object reference</param>
        public DataTable getServicetaxPayable(DateTime tdFromdate, DateTime tdTodate, string tcScripcharges, string tcTrxcharge,
            string tcSebiFees, string tcMultiFirm, string tcFinancialyear, Velmera.ldclasslibrary loVelmera)
        {
         
            // Declared outside the try block so the catch handler can pass the exact SQL text that
            // failed to the error log.
            string lsSql = string.Empty;
            DataTable ldtbl;

            try
            {
                // The connection must be opened beforehand; a closed connection is reported
                // without touching the database and without trying to open it.
                if (loVelmera.gcConn.State != ConnectionState.Open)
                {
                    loVelmera.gcErrormessage = "01~Active Connection not Established. Establish using Initconnection method Active Connection Problem";
                    return null;
                }
                //check for process Is 64
                if (Environment.Is64BitOperatingSystem && !Environment.Is64BitProcess)
                {
                    // A 32-bit process on a 64-bit operating system is refused, and the connection
                    // is closed before null is returned.
                    loVelmera.gcErrormessage = "01~64 Bit Dll is required to run on 64 bit Operating System.";

                    if (loVelmera.gcConn.State == ConnectionState.Open)
                    {
                        loVelmera.gcConn.Close();
                    }
                    return null;
                }
                // Turns the comma-separated firm list into a quoted SQL IN list. The code expects
                // the list to end with a trailing comma: "A,B," becomes " 'A','B','", which trims
                // to "'A','B','", and removing its last two characters leaves "'A','B'".
                string lsMultifirm = "";

                if (tcMultiFirm.Trim() != string.Empty)
                {
                    // Single quotes inside the codes are doubled so that they stay inside their
                    // SQL literals.
                    lsMultifirm = lsMultifirm + " '" + tcMultiFirm.Replace("'", "''").Replace(",", "','");
                }
                // An empty list becomes a single quoted empty literal, so the IN clauses built
                // below stay syntactically complete.
                lsMultifirm = lsMultifirm.Trim() == string.Empty ? "''" : lsMultifirm.Trim().Substring(0, lsMultifirm.Trim().Length - 2);

                // Charge codes counted as transaction charges. The list goes through the same
                // trailing-comma quoting as the firm list.
                string lsTrxcharge = "";

                if (tcTrxcharge.Trim() != string.Empty)
                {
                    lsTrxcharge = lsTrxcharge + " '" + tcTrxcharge.Replace("'", "''").Replace(",", "','");
                }
                lsTrxcharge = lsTrxcharge.Trim() == string.Empty ? "''" : lsTrxcharge.Trim().Substring(0, lsTrxcharge.Trim().Length - 2);


                // Charge codes counted as regulator fees. The list is quoted the same way, and a
                // code that appears in both lists is counted in both columns.
                string lsSebifees = "";

                if (tcSebiFees.Trim() != string.Empty)
                {
                    lsSebifees = lsSebifees + " '" + tcSebiFees.Replace("'", "''").Replace(",", "','");
                }
                lsSebifees = lsSebifees.Trim() == string.Empty ? "''" : lsSebifees.Trim().Substring(0, lsSebifees.Trim().Length - 2);

                // A null financial year is treated as empty, and quotes are doubled because the
                // value is placed inside a quoted literal.
                string lsFinancialyear = (tcFinancialyear ?? string.Empty).Replace("'", "''");

                ldtbl = new DataTable();

                // Only the value "Y" takes this branch, which reads charges from
                // Billinclusivecharges. Any other value, including null or a lowercase "y", reads
                // charges from Billcharges instead.
                if (tcScripcharges == "Y")
                {
                    lsSql = "";
                    // The outer query adds up the three union parts for each exchange and client,
                    // then applies the year's rate for the exchange to the brokerage total.
                    lsSql = lsSql+"Select tblSauda.cExchcode as cExchangecode, ";
                    lsSql = lsSql+ "       tblSauda.cClientcode as cClientCode, ";
                    lsSql = lsSql+ "       Ldfibs.Fibsacct as cClientname, ";
                    lsSql = lsSql+ "       Sum(tblSauda.nBrokerage) as nBrokerage, ";
                    lsSql = lsSql+ "       Sum(tblSauda.nTxncharge) as nTxncharge, ";
                    lsSql = lsSql+ "       Sum(tblSauda.nSebifees) as nSebifees, ";
                    // Service tax is the brokerage times the exchange's percentage rate. For
                    // example, a brokerage of 1000 at a rate of 12 gives 120. Because there is one
                    // rate per exchange, applying it row by row before summing gives the same
                    // total as applying it after.
                    lsSql = lsSql+ "       Sum(tblSauda.nBrokerage*(tblExchangeparameters.nServicetax/100)) as nStax, ";
                    // Oracle divides NUMBER values without truncating, so 2/100 is 0.02 and 1/100
                    // is 0.01; a brokerage of 1000 gives 20 here and 10 in the next column.
                    lsSql = lsSql+ "       Sum(tblSauda.nBrokerage*(2/100)) as nEdcess, ";
                    lsSql = lsSql+ "       Sum(tblSauda.nBrokerage*(1/100)) as nShe ";
                    lsSql = lsSql+ "From ";
                    // Cash-segment trades. For each trade the brokerage is the gap between the
                    // final rate and the trade rate, signed by side. The trade rate is Oldrate
                    // when Saudatype is 'B/' and Market otherwise.
                    lsSql = lsSql + "   (Select Sauda.Exchcode as cExchcode, ";
                    lsSql = lsSql + "           Sauda.Oowncode as cClientcode, ";
                    // A buy earns Quantity*(Final_rat1 - rate) and a sell earns Quantity*(rate -
                    // Final_rat1); when Parentbroker is 'Y' both signs are reversed. For example,
                    // a buy of 100 at a Market rate of 50.00 with Final_rat1 of 50.50 gives 50, or
                    // -50 when Parentbroker is 'Y'.
                    lsSql = lsSql + "           Sum((Decode(Sauda.Parentbroker,'Y', ";
                    lsSql = lsSql + "                  Decode(Sauda.Buysell,'B',Decode(Sauda.Saudatype,'B/',";
                    lsSql = lsSql + "                       Sauda.Quantity * -1 *(Sauda.Oldrate - Sauda.Final_rat1),Sauda.Quantity * -1 *";
                    lsSql = lsSql + "                  (Sauda.Market - Sauda.Final_rat1)),Decode(Sauda.Saudatype,'B/',Sauda.Quantity * -1 * ";
                    lsSql = lsSql + "                       (Sauda.Final_rat1 - Sauda.Oldrate),Sauda.Quantity * -1 * ";
                    lsSql = lsSql + "                            (Sauda.Final_rat1 - Sauda.Market))),";
                    lsSql = lsSql + "                  Decode(Sauda.Buysell,'B',Decode(Sauda.Saudatype,'B/',";
                    lsSql = lsSql + "                       Sauda.Quantity *(Sauda.Final_rat1 - Sauda.Oldrate),";
                    lsSql = lsSql + "                            Sauda.Quantity *(Sauda.Final_rat1 - Sauda.Market)),";
                    lsSql = lsSql + "                  Decode(Sauda.Saudatype,'B/',Sauda.Quantity *";
                    lsSql = lsSql + "                       (Sauda.Oldrate - Sauda.Final_rat1),Sauda.Quantity * ";
                    lsSql = lsSql + "                            (Sauda.Market - Sauda.Final_rat1)))))+";
                    // The per-contract brokerage is added to each trade's rate-gap amount before
                    // summing, and it is not affected by the Parentbroker sign flip.
                    lsSql = lsSql + "                  Sauda.Brokpercontract) as nBrokerage, ";
                    lsSql = lsSql + "           0 as nTxncharge, ";
                    lsSql = lsSql + "           0 as nSebifees ";
                    lsSql = lsSql + "From Sauda Sauda ";
                    lsSql = lsSql + "     Where Sauda.Firmnumber in (" + lsMultifirm + ") ";
                    lsSql = lsSql + "       and Sauda.Dtoftran >= to_date('" + tdFromdate.ToString("dd/MM/yyyy") + "', 'dd/MM/yyyy') ";
                    lsSql = lsSql + "       and Sauda.Dtoftran <= to_date('" + tdTodate.ToString("dd/MM/yyyy") + "', 'dd/MM/yyyy') ";
                    // Keeps only trades whose Orignalno is zero, and the same filter is applied to
                    // the Fosauda part.
                    lsSql = lsSql + "       and Sauda.Orignalno = 0 ";
                    lsSql = lsSql + "group by ";
                    lsSql = lsSql + "      Sauda.Exchcode, ";
                    lsSql = lsSql + "      Sauda.Oowncode ";
                    lsSql = lsSql + "Union All ";
                    // Derivatives trades use the same signed rate-gap formula as the cash part.
                    // The value-based brokerage column nValuebrokerage is added on top, outside
                    // the sign flip.
                    lsSql = lsSql + "    Select Fosauda.Exchcode as cExchcode, ";
                    lsSql = lsSql + "           Fosauda.Oowncode as cClientcode, ";
                    lsSql = lsSql + "           Sum(((Decode(Fosauda.Parentbroker,'Y', ";
                    lsSql = lsSql + "                     Decode(Fosauda.Buysell,'B',Decode(Fosauda.Saudatype,";
                    lsSql = lsSql + "                          'B/',Fosauda.Quantity * -1 *(Fosauda.Oldrate - Fosauda.Final_rat1),Fosauda.Quantity * -1 *";
                    lsSql = lsSql + "                     (Fosauda.Market - Fosauda.Final_rat1)), ";
                    lsSql = lsSql + "                 Decode(Fosauda.Saudatype,'B/',Fosauda.Quantity * -1 *";
                    lsSql = lsSql + "                          (Fosauda.Final_rat1 - Fosauda.Oldrate),Fosauda.Quantity * -1 * ";
                    lsSql = lsSql + "                               (Fosauda.Final_rat1 - Fosauda.Market))),";
                    lsSql = lsSql + "                 Decode(Fosauda.Buysell,'B',Decode(Fosauda.Saudatype,'B/', ";
                    lsSql = lsSql + "                          Fosauda.Quantity *(Fosauda.Final_rat1 - Fosauda.Oldrate),";
                    lsSql = lsSql + "                                   Fosauda.Quantity *(Fosauda.Final_rat1 - Fosauda.Market)), ";
                    lsSql = lsSql + "                 Decode(Fosauda.Saudatype,'B/',";
                    lsSql = lsSql + "                     Fosauda.Quantity *(Fosauda.Oldrate - Fosauda.Final_rat1), ";
                    lsSql = lsSql + "                          Fosauda.Quantity *(Fosauda.Market - Fosauda.Final_rat1))))) +";
                    lsSql = lsSql + "                 Fosauda.Brokpercontract)+Fosauda.nValuebrokerage) as nBrokerage, ";
                    lsSql = lsSql + "            0 as nTxncharge, ";
                    lsSql = lsSql + "            0 as nSebifees ";
                    lsSql = lsSql + "From Fosauda Fosauda ";
                    lsSql = lsSql + "     Where Fosauda.Firmnumber in (" + lsMultifirm + ") ";
                    lsSql = lsSql + "       and Fosauda.Dtoftran >= to_date('" + tdFromdate.ToString("dd/MM/yyyy") + "', 'dd/MM/yyyy') ";
                    lsSql = lsSql + "       and Fosauda.Dtoftran <= to_date('" + tdTodate.ToString("dd/MM/yyyy") + "', 'dd/MM/yyyy') ";
                    lsSql = lsSql + "       and Fosauda.Orignalno = 0 ";
                    lsSql = lsSql + "group by Fosauda.Exchcode, ";
                    lsSql = lsSql + "         Fosauda.Oowncode ";
                    lsSql = lsSql + "Union All ";
                    // Charge rows produce zero brokerage. Each total goes into the
                    // transaction-charge column or the fee column depending on which code list its
                    // charge code appears in.
                    lsSql = lsSql + "    Select Billinclusivecharges.Exchcode as cExchcode, ";
                    lsSql = lsSql + "           Billinclusivecharges.Oowncode as cClientcode,";
                    lsSql = lsSql + "           0 as nBrokerage, ";
                    // This CASE can test cChargecode outside an aggregate only because the
                    // subquery also groups by cChargecode, so each group holds one code and its
                    // summed total.
                    lsSql = lsSql + "           (Case ";
                    lsSql = lsSql + "               When Billinclusivecharges.cChargecode in (" + lsTrxcharge + ") Then ";
                    lsSql = lsSql + "                    Sum(Billinclusivecharges.nTotalamount) ";
                    lsSql = lsSql + "               Else ";
                    lsSql = lsSql + "                    0 ";
                    lsSql = lsSql + "               End) as nTxncharge,";
                    lsSql = lsSql + "           (Case ";
                    lsSql = lsSql + "               When Billinclusivecharges.cChargecode in (" + lsSebifees + ") Then ";
                    lsSql = lsSql + "                    Sum(Billinclusivecharges.nTotalamount) ";
                    lsSql = lsSql + "               Else ";
                    lsSql = lsSql + "                    0 ";
                    lsSql = lsSql + "               End) as nSebifees ";
                    lsSql = lsSql + "From Billinclusivecharges Billinclusivecharges ";
                    lsSql = lsSql + "     Where Billinclusivecharges.Firmnumber in(" + lsMultifirm + ") ";
                    lsSql = lsSql + "       and Billinclusivecharges.Dtoftran >= to_date('" + tdFromdate.ToString("dd/MM/yyyy") + "', 'dd/MM/yyyy') ";
                    lsSql = lsSql + "       and Billinclusivecharges.Dtoftran <= to_date('" + tdTodate.ToString("dd/MM/yyyy") + "', 'dd/MM/yyyy') ";
                    lsSql = lsSql + "group by ";
                    lsSql = lsSql + "      Billinclusivecharges.Exchcode, ";
                    lsSql = lsSql + "      Billinclusivecharges.Oowncode, ";
                    // Comma joins with the where clause below act as inner joins. A client with no
                    // Ldfibs row, or an exchange with no parameter row for the year, is dropped
                    // from the result.
                    lsSql = lsSql + "      Billinclusivecharges.cChargecode) tblSauda, ";
                    // Max collapses Ldfibs to one name per client code across all listed firms, so
                    // the join cannot duplicate a client's totals.
                    lsSql = lsSql + "(Select Ldfibs.Oowncode as Oowncode, ";
                    lsSql = lsSql + "        Max(Ldfibs.Fibsacct) as Fibsacct ";
                    lsSql = lsSql + "From Ldfibs Ldfibs ";
                    lsSql = lsSql + "     Where Ldfibs.Firmnumber in (" + lsMultifirm + ") ";
                    lsSql = lsSql + "group by ";
                    lsSql = lsSql + "      Ldfibs.Oowncode) Ldfibs, ";
                    // Max likewise picks one service tax rate per exchange when several listed
                    // firms hold rows for the same financial year.
                    lsSql = lsSql + "(Select tblExchangeparameters.cExchangecode as cExchangecode, ";
                    lsSql = lsSql + "        Max(tblExchangeparameters.nServicetax) as nServicetax ";
                    lsSql = lsSql + "From tblExchangeparameters tblExchangeparameters ";
                    lsSql = lsSql + "     Where tblExchangeparameters.cFirmnumber in (" + lsMultifirm + ") and ";
                    lsSql = lsSql + "           tblExchangeparameters.cFayear = '" + lsFinancialyear + "' ";
                    lsSql = lsSql + "group by ";
                    lsSql = lsSql + "      tblExchangeparameters.cExchangecode) tblExchangeparameters ";
                    // Both join conditions must hold; the sum columns are regrouped with the
                    // client name so each exchange and client pair appears once.
                    lsSql = lsSql + "Where tblSauda.cClientcode=Ldfibs.Oowncode ";
                    lsSql = lsSql + "      and tblSauda.cExchcode = tblExchangeparameters.cExchangecode ";
                    lsSql = lsSql + "group by ";
                    lsSql = lsSql + "      tblSauda.cExchcode, ";
                    lsSql = lsSql + "      tblSauda.cClientcode, ";
                    lsSql = lsSql + "      Ldfibs.Fibsacct ";
                    // Sorts by the third select column, which is the client name.
                    lsSql = lsSql + "Order by 3 ";                   
                }
                else
                {
                    // Same calculation as the other branch, except charges come from Billcharges:
                    // the charge code column is Compcode and the amount is Quantity times Market.
                    // A few column aliases differ only in letter case, such as nSTax and nEDcess.
                    lsSql = "";
                    lsSql = lsSql + "Select tblSauda.cExchcode as cExchangeCode, ";
                    lsSql = lsSql + "       tblSauda.cClientcode as cClientcode, ";
                    lsSql = lsSql + "       Ldfibs.Fibsacct as cClientname, ";
                    lsSql = lsSql + "       Sum(tblSauda.nBrokerage) as nBrokerage, ";
                    lsSql = lsSql + "       Sum(tblSauda.nTxncharge) as nTxncharge, ";
                    lsSql = lsSql + "       Sum(tblSauda.nSebifees) as nSebifees,";
                    lsSql = lsSql + "       Sum(tblSauda.nBrokerage*(tblExchangeparameters.nServicetax/100)) as nSTax,";
                    lsSql = lsSql + "       Sum(tblSauda.nBrokerage*(2/100)) as nEDcess,";
                    lsSql = lsSql + "       Sum(tblSauda.nBrokerage*(1/100)) as nShe ";
                    lsSql = lsSql + "From ";
                    lsSql = lsSql + "   (Select Sauda.Exchcode as cExchcode, ";
                    lsSql = lsSql + "           Sauda.Oowncode as cClientcode,";
                    lsSql = lsSql + "           Sum((Decode(Sauda.Parentbroker,'Y', ";
                    lsSql = lsSql + "                   Decode(Sauda.Buysell,'B',Decode(Sauda.Saudatype,";
                    lsSql = lsSql + "                          'B/',Sauda.Quantity * -1 *(Sauda.Oldrate - Sauda.Final_rat1),Sauda.Quantity * -1 *";
                    lsSql = lsSql + "                                (Sauda.Market - Sauda.Final_rat1)), ";
                    lsSql = lsSql + "                   Decode(Sauda.Saudatype,'B/',Sauda.Quantity * -1 *";
                    lsSql = lsSql + "                         (Sauda.Final_rat1 - Sauda.Oldrate),Sauda.Quantity * -1 * ";
                    lsSql = lsSql + "                                (Sauda.Final_rat1 - Sauda.Market))),";
                    lsSql = lsSql + "                   Decode(Sauda.Buysell,'B',Decode(Sauda.Saudatype,'B/',Sauda.Quantity *";
                    lsSql = lsSql + "                         (Sauda.Final_rat1 - Sauda.Oldrate),Sauda.Quantity * ";
                    lsSql = lsSql + "                                (Sauda.Final_rat1 - Sauda.Market)),";
                    lsSql = lsSql + "                   Decode(Sauda.Saudatype,'B/',Sauda.Quantity *(Sauda.Oldrate - Sauda.Final_rat1),";
                    lsSql = lsSql + "                          Sauda.Quantity *(Sauda.Market - Sauda.Final_rat1)))))+ ";
                    lsSql = lsSql + "                   Sauda.Brokpercontract) as nBrokerage,";
                    lsSql = lsSql + "           0 as nTxncharge, ";
                    lsSql = lsSql + "           0 as nSebifees ";
                    lsSql = lsSql + "From Sauda Sauda ";
                    lsSql = lsSql + "     Where Sauda.Firmnumber in(" + lsMultifirm + ") ";
                    lsSql = lsSql + "       and Sauda.Dtoftran >= to_date('" + tdFromdate.ToString("dd/MM/yyyy") + "', 'dd/MM/yyyy') ";
                    lsSql = lsSql + "       and Sauda.Dtoftran <= to_date('" + tdTodate.ToString("dd/MM/yyyy") + "', 'dd/MM/yyyy') ";
                    lsSql = lsSql + "       and Sauda.Orignalno = 0 ";
                    lsSql = lsSql + "group by ";
                    lsSql = lsSql + "      Sauda.Exchcode, ";
                    lsSql = lsSql + "      Sauda.Oowncode ";
                    lsSql = lsSql + "Union All ";
                    lsSql = lsSql + "   Select Fosauda.Exchcode as cExchcode, ";
                    lsSql = lsSql + "          Fosauda.Oowncode as cClientcode, ";
                    lsSql = lsSql + "          Sum(((Decode(Fosauda.Parentbroker,'Y', ";
                    lsSql = lsSql + "                  Decode(Fosauda.Buysell,";
                    lsSql = lsSql + "                       'B',Decode(Fosauda.Saudatype,'B/',Fosauda.Quantity * -1 *";
                    lsSql = lsSql + "                             (Fosauda.Oldrate - Fosauda.Final_rat1),Fosauda.Quantity * -1 * ";
                    lsSql = lsSql + "                                 (Fosauda.Market - Fosauda.Final_rat1)),";
                    lsSql = lsSql + "                           Decode(Fosauda.Saudatype,'B/',Fosauda.Quantity * -1 * ";
                    lsSql = lsSql + "                                 (Fosauda.Final_rat1 - Fosauda.Oldrate),";
                    lsSql = lsSql + "                                     Fosauda.Quantity * -1 *(Fosauda.Final_rat1 - Fosauda.Market))),";
                    lsSql = lsSql + "                  Decode(Fosauda.Buysell,'B',";
                    lsSql = lsSql + "                           Decode(Fosauda.Saudatype,'B/',Fosauda.Quantity * ";
                    lsSql = lsSql + "                                 (Fosauda.Final_rat1 - Fosauda.Oldrate),";
                    lsSql = lsSql + "                                      Fosauda.Quantity *(Fosauda.Final_rat1 - Fosauda.Market)), ";
                    lsSql = lsSql + "                  Decode(Fosauda.Saudatype,'B/',";
                    lsSql = lsSql + "                           Fosauda.Quantity *(Fosauda.Oldrate - Fosauda.Final_rat1), ";
                    lsSql = lsSql + "                                Fosauda.Quantity *(Fosauda.Market - Fosauda.Final_rat1))))) +";
                    lsSql = lsSql + "                  Fosauda.Brokpercontract)+Fosauda.nValuebrokerage) as nBrokerage, ";
                    lsSql = lsSql + "          0 as nTxncharge, ";
                    lsSql = lsSql + "          0 as nSebifees ";
                    lsSql = lsSql + "from Fosauda Fosauda ";
                    lsSql = lsSql + "     Where Fosauda.Firmnumber in(" + lsMultifirm + ") ";
                    lsSql = lsSql + "       and Fosauda.Dtoftran >= to_date('" + tdFromdate.ToString("dd/MM/yyyy") + "', 'dd/MM/yyyy') ";
                    lsSql = lsSql + "       and Fosauda.Dtoftran <= to_date('" + tdTodate.ToString("dd/MM/yyyy") + "', 'dd/MM/yyyy') ";
                    lsSql = lsSql + "       and Fosauda.Orignalno = 0 ";
                    lsSql = lsSql + "group by ";
                    lsSql = lsSql + "      Fosauda.Exchcode, ";
                    lsSql = lsSql + "      Fosauda.Oowncode ";
                    lsSql = lsSql + "Union All ";
                    lsSql = lsSql + "    Select Billcharges.Exchcode as cExchcode, ";
                    lsSql = lsSql + "           Billcharges.Oowncode as cClientcode, ";
                    lsSql = lsSql + "           0 as nBrokerage,";
                    lsSql = lsSql + "           (Case ";
                    lsSql = lsSql + "               When Billcharges.Compcode in (" + lsTrxcharge + ") Then ";
                    // Each charge amount is computed as quantity times rate, and the query groups
                    // by Compcode so the CASE below can test the code per group.
                    lsSql = lsSql + "                    Sum(Billcharges.Quantity * Billcharges.Market) ";
                    lsSql = lsSql + "               Else ";
                    lsSql = lsSql + "                    0 ";
                    lsSql = lsSql + "               End) as nTxncharge,";
                    lsSql = lsSql + "           (Case ";
                    lsSql = lsSql + "               When Billcharges.Compcode in (" + lsSebifees + ") Then ";
                    lsSql = lsSql + "                    Sum(Billcharges.Quantity * Billcharges.Market) ";
                    lsSql = lsSql + "               Else ";
                    lsSql = lsSql + "                    0 ";
                    lsSql = lsSql + "               End) as nSebifees ";
                    lsSql = lsSql + "From Billcharges Billcharges ";
                    lsSql = lsSql + "     Where Billcharges.Firmnumber in(" + lsMultifirm + ") ";
                    lsSql = lsSql + "       and Billcharges.Dtoftran >= to_date('" + tdFromdate.ToString("dd/MM/yyyy") + "', 'dd/MM/yyyy') ";
                    lsSql = lsSql + "       and Billcharges.Dtoftran <= to_date('" + tdTodate.ToString("dd/MM/yyyy") + "', 'dd/MM/yyyy') ";
                    lsSql = lsSql + "group by ";
                    lsSql = lsSql + "      Billcharges.Exchcode, ";
                    lsSql = lsSql + "      Billcharges.Oowncode, ";
                    lsSql = lsSql + "      Billcharges.Compcode) tblSauda,";
                    lsSql = lsSql + "(Select Ldfibs.Oowncode as Oowncode, ";
                    lsSql = lsSql + "        Max(Ldfibs.Fibsacct) as Fibsacct ";
                    lsSql = lsSql + "From Ldfibs Ldfibs ";
                    lsSql = lsSql + "     Where Ldfibs.Firmnumber in (" + lsMultifirm + ") ";
                    lsSql = lsSql + "group by ";
                    lsSql = lsSql + "      Ldfibs.Oowncode) Ldfibs, ";
                    lsSql = lsSql + "(Select tblExchangeparameters.cExchangecode as cExchangecode, ";
                    lsSql = lsSql + "        Max(tblExchangeparameters.nServicetax) as nServicetax ";
                    lsSql = lsSql + "From tblExchangeparameters tblExchangeparameters ";
                    lsSql = lsSql + "     Where tblExchangeparameters.cFirmnumber in (" + lsMultifirm + ") and ";
                    lsSql = lsSql + "           tblExchangeparameters.cFayear = '" + lsFinancialyear + "' ";
                    lsSql = lsSql + "group by ";
                    lsSql = lsSql + "      tblExchangeparameters.cExchangecode) tblExchangeparameters ";
                    lsSql = lsSql + "Where tblSauda.cClientcode=Ldfibs.Oowncode ";
                    lsSql = lsSql + "      and tblSauda.cExchcode = tblExchangeparameters.cExchangecode ";
                    lsSql = lsSql + "group by ";
                    lsSql = lsSql + "      tblSauda.cExchcode, ";
                    lsSql = lsSql + "      tblSauda.cClientcode, ";
                    lsSql = lsSql + "      Ldfibs.Fibsacct ";
                    lsSql = lsSql + "Order by 3 ";
                }

                // The adapter is stored on the shared library object, so each call replaces the
                // previous one. Fill uses the already open connection.
                loVelmera.moDataadapter = new OracleDataAdapter(lsSql, loVelmera.gcConn);
                loVelmera.moDataadapter.Fill(ldtbl);
                // On success the message carries the row count, so "99~0" marks an empty result
                // rather than an error.
                loVelmera.gcErrormessage = "99~" + ldtbl.Rows.Count;
                if (loVelmera.gcConn.State == ConnectionState.Open)
                {
                    loVelmera.gcConn.Close();
                }
                // Returns a new table built from the default view. No sort or filter is set on the
                // view, so it holds the same rows in the query's order.
                return ldtbl.DefaultView.ToTable();
            }
            catch (Exception e)
            {
                // Stays empty when the stack trace has no line information, for example in a build
                // without debug symbols.
                string lcLinenumber = string.Empty;
                if (Regex.IsMatch(e.StackTrace, ":line"))
                {
                    if (Regex.Match(e.StackTrace, ":line").Index > 0)
                    {
                        // Takes everything after the first ":line " marker, so any following stack
                        // frames are included in the text, not just the number.
                        lcLinenumber = e.StackTrace.Substring(e.StackTrace.IndexOf(":line ", 0) + 6);
                    }
                }
                loVelmera.gcErrormessage = "01~Error Description : " + e.Message + Environment.NewLine + "Method : " + MethodBase.GetCurrentMethod().Name + "Line No : " + lcLinenumber;
                // The log gets the raw firm list and the full SQL text, and the connection is then
                // closed so a failed call does not leave it open.
                loVelmera.WriteToErrorLog("getServicetaxpayable", e.StackTrace, loVelmera.gcErrormessage, tcMultiFirm, " ", lsSql);
                if (loVelmera.gcConn.State == ConnectionState.Open)
                {
                    loVelmera.gcConn.Close();
                }
                return null;
            }
        }
        
        /// <summary>
        /// Returns client bank accounts for the session's firm, joined to their product description
        /// and client master row. tnAngleselection must be 1 or -1, tcMainstring supplies the
        /// filter text, and a branch or hierarchy filter is added from the session's settings. Only
        /// an angle of exactly 1 closes the connection on success.
        /// </summary>
        public DataTable getClientbankdetails(Int32 tnAngleselection, Int32 tnDatasessionid, string tcDbfalias, string tcMainstring, string tcSubstring, Velmera.ldclasslibrary loVelmera)
        {
            string lcSqltext = string.Empty;
            DataTable ldtbl;
            string lcSubbranch;
            Int32 nI;
            Int32 lnLine;
            try
            {
                //check for process Is 64
                if (Environment.Is64BitOperatingSystem && !Environment.Is64BitProcess)
                {
                    // Unlike the service tax method, this method checks the process bitness before
                    // it checks the connection.
                    loVelmera.gcErrormessage = "01~64 Bit Dll is required to run on 64 bit Operating System.";

                    if (loVelmera.gcConn.State == ConnectionState.Open)
                    {
                        loVelmera.gcConn.Close();
                    }
                    return null;
                }
                if (loVelmera.gcConn.State != ConnectionState.Open)
                {
                    loVelmera.gcErrormessage = "01~Active Connection not Established. Establish using Initconnection method Active Connection Problem";
                    return null;
                }
                // Stays empty, meaning no branch restriction, unless the branch id starts with "T"
                // and is not "TCPIP".
                ldtbl = new DataTable();
                lcSubbranch = string.Empty;
                if ((loVelmera.gcBranchid.Substring(0, 1) == "T") && (loVelmera.gcBranchid != "TCPIP"))
                {
                    // When gnSubho is 1, the filter covers the branch codes in gaSubbranchho, plus
                    // an optional hierarchy filter. Otherwise only the session's own branch code
                    // is used.
                    if (loVelmera.gnSubho == 1)
                    {
                        // Builds an OR list of branch codes that ends at the first blank entry.
                        // For example, ["01","02",""] gives " and ( Ldfibs.Brcode='01'  or
                        // Ldfibs.Brcode='02' )".
                        lcSubbranch = " and (";
                        for (nI = 0; nI <= loVelmera.gaSubbranchho.Length - 1; nI++)
                        {
                            lcSubbranch = lcSubbranch + " Ldfibs.Brcode='" + loVelmera.gaSubbranchho[nI] + "' ";
                            // Looks one entry ahead: a non-blank next entry adds "or", while a
                            // blank one closes the bracket and ends the loop, so the remaining
                            // entries are ignored.
                            if (nI + 1 <= loVelmera.gaSubbranchho.Length - 1)
                            {
                                if (loVelmera.gaSubbranchho[nI + 1].Trim() != string.Empty)
                                {
                                    lcSubbranch = lcSubbranch + " or ";
                                }
                                else
                                {
                                    lcSubbranch = lcSubbranch + ")";
                                    break;
                                }
                            }
                            else
                            {
                                // The last element of the array closes the bracket without a
                                // break, because the loop ends there anyway.
                                lcSubbranch = lcSubbranch + ")";
                            }

                        }
                        // Any set hierarchy flag adds a second bracketed OR group over
                        // gaSubbranchcode, joined to the branch group with "and".
                        if ((loVelmera.gnFamilyfilter == 1) || (loVelmera.gnSubFamilyfilter == 1) || (loVelmera.gnDealerfilter == 1) || (loVelmera.gnTeamleaderfilter == 1) || (loVelmera.gnIntroducerfilter == 1) || (loVelmera.gnRelationshipfilter == 1) || (loVelmera.gnCurDealerfilter == 1) || (loVelmera.gnCrossdealerfilter == 1))
                        {
                            lcSubbranch = lcSubbranch + " and (";
                            for (nI = 0; nI <= loVelmera.gaSubbranchcode.Length - 1; nI++)
                            {
                                // Only one column is used, chosen by the first set flag in this
                                // order: Family, Subfamily, Dealer, current dealer, cross dealer,
                                // team leader, introducer, then relationship.
                                if (loVelmera.gnFamilyfilter == 1)
                                {
                                    lcSubbranch = lcSubbranch + " Ldfibs.Family='" + loVelmera.gaSubbranchcode[nI] + "' ";
                                }
                                else if (loVelmera.gnSubFamilyfilter == 1)
                                {
                                    lcSubbranch = lcSubbranch + " Ldfibs.Subfamily='" + loVelmera.gaSubbranchcode[nI] + "' ";
                                }
                                else if (loVelmera.gnDealerfilter == 1)
                                {
                                    lcSubbranch = lcSubbranch + " Ldfibs.Dealercode='" + loVelmera.gaSubbranchcode[nI] + "' ";
                                }
                                else if (loVelmera.gnCurDealerfilter == 1)
                                {
                                    lcSubbranch = lcSubbranch + " Ldfibs.cCurDealercode='" + loVelmera.gaSubbranchcode[nI] + "' ";
                                }
                                else if (loVelmera.gnCrossdealerfilter == 1)
                                {
                                    // The cross-dealer filter matches a code as either the dealer
                                    // or the current dealer. The whole OR group is bracketed, so
                                    // "and" still binds the group as a unit.
                                    lcSubbranch = lcSubbranch + " Ldfibs.Dealercode='" + loVelmera.gaSubbranchcode[nI] + "' or " + "Ldfibs.cCurDealercode='" + loVelmera.gaSubbranchcode[nI] + "' ";
                                }
                                else if (loVelmera.gnTeamleaderfilter == 1)
                                {
                                    lcSubbranch = lcSubbranch + " Ldfibs.cTeamleader='" + loVelmera.gaSubbranchcode[nI] + "' ";
                                }
                                else if (loVelmera.gnIntroducerfilter == 1)
                                {
                                    lcSubbranch = lcSubbranch + " Ldfibs.cIntroducercode='" + loVelmera.gaSubbranchcode[nI] + "' ";
                                }
                                else
                                {
                                    lcSubbranch = lcSubbranch + " Ldfibs.cRelationshipcode='" + loVelmera.gaSubbranchcode[nI] + "' ";
                                }
                                // Uses the same look-ahead ending rule as the branch list: a blank
                                // next code closes the group early.
                                if (nI + 1 <= loVelmera.gaSubbranchcode.Length - 1)
                                {
                                    if (loVelmera.gaSubbranchcode[nI + 1].Trim() != string.Empty)
                                    {
                                        lcSubbranch = lcSubbranch + " or ";
                                    }
                                    else
                                    {
                                        lcSubbranch = lcSubbranch + ")";
                                        break;
                                    }
                                }
                                else
                                {
                                    lcSubbranch = lcSubbranch + ")";
                                }

                            }
                        }
                    }
                    else
                    {
                        // Restricts results to the session's own branch code.
                        lcSubbranch = " and Ldfibs.Brcode='" + loVelmera.gcBranchcode + "' ";
                    }
                }
                // Both 1 and -1 build the bank query, and the sign only decides the empty-result
                // and connection-closing behaviour further down.
                if (Math.Abs(tnAngleselection) == 1)
                {
                    // Without filter text the query would return every bank row for the firm, so
                    // an empty filter is refused and the connection is closed.
                    if (tcMainstring == string.Empty)
                    {
                        loVelmera.gcErrormessage = "01~Filter Condition has to be passed for this Angleselection to be used";
                        if (loVelmera.gcConn.State == ConnectionState.Open)
                        {
                            loVelmera.gcConn.Close();
                        }
                        return null;
                    }
                    // Field aliases such as Ifsccode and cPowerofAttorney define the column names
                    // the caller reads from the returned table.
                    lcSqltext = "Select Clientbank.Oowncode as Oowncode, ";
                    lcSqltext = lcSqltext + "      Clientbank.Bankcode as Bankcode, ";
                    lcSqltext = lcSqltext + "      Clientbank.Bankaccountnumber as Bankaccountnumber, ";
                    lcSqltext = lcSqltext + "      Clientbank.bankaccounttype as Bankaccounttype, ";
                    lcSqltext = lcSqltext + "      Clientbank.broktransactionno as BrokTransactionno, ";
                    lcSqltext = lcSqltext + "      Clientbank.bankname as Bankname, ";
                    lcSqltext = lcSqltext + "      Clientbank.bankbranchcode as Bankbranchcode, ";
                    lcSqltext = lcSqltext + "      Clientbank.cMicrbankcode as cMicrbankcode, ";
                    lcSqltext = lcSqltext + "      Clientbank.cPowerofattorney as cPowerofAttorney, ";
                    lcSqltext = lcSqltext + "      Clientbank.cChequeprintname as cChequeprintname, ";
                    lcSqltext = lcSqltext + "      Clientbank.cIfsccode as Ifsccode, ";
                    lcSqltext = lcSqltext + "      Clientbank.nProductcode as nProductcode, ";
                    lcSqltext = lcSqltext + "      tblproduct.cproductdescription as cProductdescription, ";
                    lcSqltext = lcSqltext + "      Clientbank.cDefaultmode as cDefaultmode, ";
                    lcSqltext = lcSqltext + "      Clientbank.cWmsFlag as cWmsFlag, ";
                    lcSqltext = lcSqltext + "      Clientbank.cNachUMRN as cNachUMRN, ";
                    lcSqltext = lcSqltext + "      Clientbank.cUpiid as cUpiid ";
                    lcSqltext = lcSqltext + "From Clientbank Clientbank ";
                    // Inner joins drop bank rows whose product code has no tblProduct entry for
                    // the same firm.
                    lcSqltext = lcSqltext + "     Inner Join tblProduct Tblproduct ";
                    lcSqltext = lcSqltext + "        On Clientbank.Firmnumber = tblproduct.cFirmnumber ";
                    lcSqltext = lcSqltext + "       and Clientbank.nProductcode = tblproduct.nproductcode ";
                    // The Ldfibs join drops bank rows with no client master record, and it is also
                    // what allows the branch and hierarchy filter text to refer to Ldfibs columns.
                    lcSqltext = lcSqltext + "     Inner Join Ldfibs Ldfibs ";
                    lcSqltext = lcSqltext + "        On Clientbank.Firmnumber = Ldfibs.Firmnumber ";
                    lcSqltext = lcSqltext + "       and Clientbank.Oowncode = Ldfibs.Oowncode ";
                    // The caller's filter text is added directly after the firm condition, so it
                    // must start with its own connective, such as "and".
                    lcSqltext = lcSqltext + "Where Clientbank.Firmnumber='" + loVelmera.gcFirmnumber + "' " + tcMainstring;
                    // An empty branch filter adds only spaces.
                    lcSqltext = lcSqltext + "  " + lcSubbranch;
                    // Rows come back in bank transaction number order.
                    lcSqltext = lcSqltext + " Order by ";
                    lcSqltext = lcSqltext + "       Clientbank.broktransactionno ";
                }
                loVelmera.moDataadapter = new OracleDataAdapter(lcSqltext, loVelmera.gcConn);
                loVelmera.moDataadapter.Fill(ldtbl);
                // An empty result is an error only when the angle is not 1. With -1, this returns
                // null and leaves the connection open.
                if (ldtbl.Rows.Count == 0 && tnAngleselection != 1)
                {
                    loVelmera.gcErrormessage = "01~No Details exist for the Period Selected by You.";
                    return null;
                }
                // A row count of zero with a "99~" status can only happen when the angle is 1.
                loVelmera.gcErrormessage = "99~" + ldtbl.Rows.Count.ToString();
                // With an angle of 1 the connection is closed here. With -1 it stays open for
                // further calls on the same connection.
                if (tnAngleselection == 1)
                {
                    if (loVelmera.gcConn.State == ConnectionState.Open)
                    {
                        loVelmera.gcConn.Close();
                    }
                }

                // Unlike the service tax method, the filled table is returned as it is, not as a
                // copy of its view.
                return ldtbl;
            }
            catch (Exception e)
            {
                lnLine = 0;
                if (Regex.IsMatch(e.StackTrace, ":line"))
                {
                    if (Regex.Match(e.StackTrace, ":line").Index > 0)
                    {
                        // Only the digits after the first ":line" marker are kept, so lnLine holds
                        // the line number of the innermost frame that has line information.
                        lnLine = Convert.ToInt32(Regex.Match(e.StackTrace, @":line (\d+)").Groups[1].Value);
                    }
                }
                loVelmera.gcErrormessage = "01~Error Description : " + e.Message + Environment.NewLine + "Method : " + MethodBase.GetCurrentMethod().Name + "Line : " + lnLine;
                if (loVelmera.gcConn.State == ConnectionState.Open)
                {
                    loVelmera.gcConn.Close();
                }
                // The log entry records the firm, the user id and login IP run together with no
                // separator, and the SQL text that failed.
                loVelmera.WriteToErrorLog("getClientbankdetails", e.StackTrace, loVelmera.gcErrormessage, loVelmera.gcFirmnumber, loVelmera.gcUserid + loVelmera.gcLoginipaddress, lcSqltext);
                return null;
            }
        }
    }
}
