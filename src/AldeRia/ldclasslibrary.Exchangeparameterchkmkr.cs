/*
 * Reads the exchange parameter settings for one firm and financial year from an Oracle database
 * into a DataTable. It reads from either a maker-checker table (tblExchangeparameterschqrmkr) or
 * the approved table (tblExchangeparameters). The public method builds the SQL text for the chosen
 * mode. It passes that text to the private helper, which binds the firm and year taken from
 * loVelmera and, if asked, the exchange code. The returned adapter is stored on
 * loVelmera.moDataadapter and filled into a table. Status goes back through
 * loVelmera.gcErrormessage rather than exceptions, and gcConn must already be open when the method
 * is called.
 */
using System;
using System.Data;
using System.Data.OleDb;
using Oracle.ManagedDataAccess;
using Oracle.ManagedDataAccess.Client;
using Velmera;
using Chilkat;
using System.Text.RegularExpressions;
using System.Linq.Expressions;


namespace AldeRia
{
    public partial class ldclasslibrary
    {
        /// <summary>
        /// Loads the exchange parameters for the firm and financial year held on loVelmera.
        /// tnAngleselection picks the mode by its absolute value. 1 returns one exchange,
        /// preferring a pending row over the approved one, or a default row when neither exists. 2
        /// returns every pending row for the year across all exchanges. On success gcErrormessage
        /// is "99~&lt;row count&gt;" and the table is returned. On failure it starts with "01~" and
        /// the result is null. Every path after the open-connection check closes gcConn, so callers
        /// must reopen it before the next call.
        /// </summary>
        public System.Data.DataTable getExchangeparameterchkmkr(int tnAngleselection, int tnDatasessionid, string tcMainstring, string tcSubstring, string tcBackend, string tcDbfalias, string tcExchangecode, string tcOperation, Velmera.ldclasslibrary loVelmera)
        {

            // Declared outside the try block so the catch handler can pass the most recently built
            // SQL text to the error log; on a failure before any SQL is built it is still the
            // empty string it starts with.
            string lcSqlcommand = string.Empty;
            // tempresult only holds the one-row count result in mode 1; loResult is the table
            // handed back to the caller in both modes.
            DataTable loResult, tempresult;
            DataRow loResultRow;


            try
            {


                // This check runs first, so a caller that forgot to open gcConn gets this message
                // and a null result before any query is built; nothing is closed here because the
                // connection is not open.
                if (loVelmera.gcConn.State != ConnectionState.Open)
                {
                    loVelmera.gcErrormessage = "01~Active Connection not Established. Establish using Initconnection method Active Connection Problem";
                    return null;
                }

                // A 32-bit process running on a 64-bit operating system is rejected up front; both
                // flags are read from the running environment, so the same build passes or fails
                // depending on how the host process was started.
                if (Environment.Is64BitOperatingSystem == true && Environment.Is64BitProcess == false)
                {

                    loVelmera.gcErrormessage = "01~64 Bit Dll is required to run on 64 bit Operating System.";

                    // Every close in this method is guarded by a State check, so calling Close on
                    // a connection that is already closed is never attempted here.
                    if (loVelmera.gcConn.State == ConnectionState.Open)
                    {
                        loVelmera.gcConn.Close();
                    }
                    return null;


                }



                // Created before the switch so it exists whatever the mode; if Math.Abs of the
                // selector is neither 1 nor 2, no case runs, the table stays with no columns and
                // no rows, and the method still reports "99~0" and returns it.
                loResult = new DataTable();

                // Math.Abs lets a negative selector act like its positive value, so -1 behaves as
                // 1 and -2 as 2; Math.Abs(int.MinValue) throws an OverflowException, which lands
                // in the catch block and yields a null result with an "01~" message.
                switch (Math.Abs(tnAngleselection))
                {
                    case 1:
                        // A fresh table for the count so its single column does not mix with the
                        // schema that loResult later receives from the main query.
                        tempresult = new DataTable();
                        lcSqlcommand = string.Empty;
                        // Counts rows in the maker-checker table for this firm, exchange and year
                        // whose dVerifieddate is null; the answer decides which of the two tables
                        // the main query below reads from.
                        lcSqlcommand = lcSqlcommand + "Select Count(*) as nTotalrecords From " + "tblExchangeparameterschqrmkr" + " tblExchangeparameterschqrmkr ";
                        lcSqlcommand = lcSqlcommand + "Where tblExchangeparameterschqrmkr.cFirmnumber=:pFirmnumber and tblExchangeparameterschqrmkr.cExchangecode=:pExchangecode ";
                        lcSqlcommand = lcSqlcommand + "and tblExchangeparameterschqrmkr.cFayear=:pFayear and tblExchangeparameterschqrmkr.dVerifieddate is null ";

                        // The count query contains :pExchangecode, so the helper is called with
                        // the exchange filter on; the three placeholders appear here in the order
                        // firm, exchange, year, unlike the main queries, which the helper handles
                        // by binding by name.
                        loVelmera.moDataadapter = getParameterizedadapter(lcSqlcommand, loVelmera, tcExchangecode, true);
                        // Fill on a connection that is already open leaves it open, so gcConn
                        // stays usable for the main query that follows.
                        loVelmera.moDataadapter.Fill(tempresult);

                        // A Count(*) query always returns exactly one row, so Rows[0] is present
                        // even when nothing matches; Convert.ToInt32 turns the numeric value
                        // Oracle returns into an int. A count of 2, for example, sends control to
                        // the maker-checker query, which then returns those two rows.
                        if (Convert.ToInt32(tempresult.Rows[0]["nTotalrecords"]) != 0)
                        {
                            lcSqlcommand = string.Empty;

                            // The aliases given in this select list become the DataTable column
                            // names that callers read and that the default row below writes, so
                            // renaming an alias here must be matched in the other two select lists
                            // and in the default row.
                            lcSqlcommand = lcSqlcommand + "Select tblExchangeparameterschqrmkr.cFirmnumber as Firm_code, ";
                            lcSqlcommand = lcSqlcommand + "tblExchangeparameterschqrmkr.cExchangecode as Exchange,tblExchangeparameterschqrmkr.cOperation as Operation, ";
                            lcSqlcommand = lcSqlcommand + "tblExchangeparameterschqrmkr.cReinitializedcontracton as Recontract, ";
                            lcSqlcommand = lcSqlcommand + "tblExchangeparameterschqrmkr.cReinitializedbill as Rebill, ";
                            lcSqlcommand = lcSqlcommand + "tblExchangeparameterschqrmkr.cMainmember as cMainmember, ";
                            lcSqlcommand = lcSqlcommand + "tblExchangeparameterschqrmkr.cMembershipcode as cMembercode, ";
                            lcSqlcommand = lcSqlcommand + "tblExchangeparameterschqrmkr.cAuthorizedsignatory1 as Authsign1, ";
                            lcSqlcommand = lcSqlcommand + "tblExchangeparameterschqrmkr.cAuthorizedsignatory2 as Authsign2, ";
                            lcSqlcommand = lcSqlcommand + "tblExchangeparameterschqrmkr.cSebiregistrationnumber as Sebino, ";
                            lcSqlcommand = lcSqlcommand + "tblExchangeparameterschqrmkr.nServicetax as Stax, ";
                            lcSqlcommand = lcSqlcommand + "tblExchangeparameterschqrmkr.nDeliveryTurnovertax as Dttax, ";
                            lcSqlcommand = lcSqlcommand + "tblExchangeparameterschqrmkr.nJobbingTurnovertax as Jttax, ";
                            lcSqlcommand = lcSqlcommand + "tblExchangeparameterschqrmkr.nOthercharges as Othercharge, ";
                            lcSqlcommand = lcSqlcommand + "tblExchangeparameterschqrmkr.cStampon as Stampon, ";
                            lcSqlcommand = lcSqlcommand + "tblExchangeparameterschqrmkr.nJobstampcharges as Stampchg, ";
                            // Decode maps 'Y' to 1 and every other value, including null, to 0, so
                            // flag columns built this way are always numeric 0 or 1; a stored 'N'
                            // or an empty column both come back as 0.
                            lcSqlcommand = lcSqlcommand + "Decode(tblExchangeparameterschqrmkr.cCarryForwardtaxes,'Y',1,0) as Carrytaxes, ";
                            lcSqlcommand = lcSqlcommand + "tblExchangeparameterschqrmkr.cServicetaxheader as Serviceheader, ";
                            lcSqlcommand = lcSqlcommand + "tblExchangeparameterschqrmkr.cTurnoverjobtaxheader as turnoverheaderj, ";
                            lcSqlcommand = lcSqlcommand + "tblExchangeparameterschqrmkr.cTurnoverdeltaxheader as turnoverheaderd, ";
                            lcSqlcommand = lcSqlcommand + "tblExchangeparameterschqrmkr.cOtherheader as Otherheader, ";
                            lcSqlcommand = lcSqlcommand + "tblExchangeparameterschqrmkr.cStampheader as Stampheader, ";
                            lcSqlcommand = lcSqlcommand + "tblExchangeparameterschqrmkr.cNsdlclientid as Dpid, ";
                            lcSqlcommand = lcSqlcommand + "Decode(tblExchangeparameterschqrmkr.cRoundofftax,'Y',1,0) as Roundofftax, ";
                            lcSqlcommand = lcSqlcommand + "tblExchangeparameterschqrmkr.cFayear as Fayear, ";
                            lcSqlcommand = lcSqlcommand + "tblExchangeparameterschqrmkr.cFuturesclearingcode as Futclearing, ";
                            lcSqlcommand = lcSqlcommand + "tblExchangeparameterschqrmkr.cBadlaonRealized as Badrealized, ";
                            lcSqlcommand = lcSqlcommand + "tblExchangeparameterschqrmkr.cNsdldpcode as Dpcode, ";
                            // Cdsldpid here and cCdsldpid further down are different column names,
                            // both read from this table from different source columns, so callers
                            // must pick the alias that matches the value they need.
                            lcSqlcommand = lcSqlcommand + "tblExchangeparameterschqrmkr.cCdsldpid as Cdsldpid, ";
                            lcSqlcommand = lcSqlcommand + "tblExchangeparameterschqrmkr.cCdsldpcode as Cdsldpcode, ";
                            lcSqlcommand = lcSqlcommand + "Decode(tblExchangeparameterschqrmkr.cBrokerageservtaxincl,'Y',1,0) as Brkservincl, ";
                            lcSqlcommand = lcSqlcommand + "Decode(tblExchangeparameterschqrmkr.cClubtrade,'Y',1,0) as Clubtrade, ";
                            lcSqlcommand = lcSqlcommand + "tblExchangeparameterschqrmkr.cClublevel as Clublevel, ";
                            lcSqlcommand = lcSqlcommand + "tblExchangeparameterschqrmkr.nPreftouse as Preftouse, ";
                            lcSqlcommand = lcSqlcommand + "Decode(tblExchangeparameterschqrmkr.cParentbrokerclubtrade,'Y',1,0) as Pclubtrade, ";
                            lcSqlcommand = lcSqlcommand + "tblExchangeparameterschqrmkr.nDerivativesothercharges as nDerTranchg, ";
                            lcSqlcommand = lcSqlcommand + "tblExchangeparameterschqrmkr.nDerivativesstampcharges as nDerstampchg, ";
                            // Several aliases do not follow their source column names, as
                            // nFuturescharges becoming nDerTot here; callers see only the alias,
                            // so searching for the source name in calling code will not find its
                            // uses.
                            lcSqlcommand = lcSqlcommand + "tblExchangeparameterschqrmkr.nFuturescharges as nDerTot, ";
                            lcSqlcommand = lcSqlcommand + "Decode(tblExchangeparameterschqrmkr.cOtherchargesinRs,'Y',1,0) as lDerTranRs, ";
                            lcSqlcommand = lcSqlcommand + "Decode(tblExchangeparameterschqrmkr.cStampchargesinRs,'Y',1,0) as lDerStamprs, ";
                            lcSqlcommand = lcSqlcommand + "Decode(tblExchangeparameterschqrmkr.cTochargesinRs,'Y',1,0) as lDerTotrs, ";
                            lcSqlcommand = lcSqlcommand + "tblExchangeparameterschqrmkr.cCbldpid as Cbldpid, ";
                            lcSqlcommand = lcSqlcommand + "Decode(tblExchangeparameterschqrmkr.cEnableAddition,'Y',1,0) as lEnableaddition, ";
                            lcSqlcommand = lcSqlcommand + "tblExchangeparameterschqrmkr.nDeliverystampcharges as dStampchg, ";
                            lcSqlcommand = lcSqlcommand + "Decode(tblExchangeparameterschqrmkr.cContractbillcombine,'Y',1,0) as lContbillcombine, ";
                            lcSqlcommand = lcSqlcommand + "Decode(tblExchangeparameterschqrmkr.cAutocreateseries,'Y',1,0) as lAutocreate, ";
                            lcSqlcommand = lcSqlcommand + "Decode(tblExchangeparameterschqrmkr.cTochargeonstkprem,'Y',1,0) as lOptturn, ";
                            lcSqlcommand = lcSqlcommand + "Decode(tblExchangeparameterschqrmkr.cPrintbalance,'Y',1,0) as lPrintbalance, ";
                            // Unlike most l-prefixed aliases, this one is read as the raw column
                            // without Decode, so its value is whatever the table stores rather
                            // than 0 or 1.
                            lcSqlcommand = lcSqlcommand + "tblExchangeparameterschqrmkr.cAutocreatescrip as lAutoscripcreate, ";
                            lcSqlcommand = lcSqlcommand + "tblExchangeparameterschqrmkr.cCdslprincipalaccount as cCdslprincipal, ";
                            lcSqlcommand = lcSqlcommand + "tblExchangeparameterschqrmkr.cNsdlcmbpid as cNsdlcmbpid, ";
                            lcSqlcommand = lcSqlcommand + "tblExchangeparameterschqrmkr.cOthercmbpid as cOthercmbpid, ";
                            lcSqlcommand = lcSqlcommand + "Decode(tblExchangeparameterschqrmkr.cTaxesonMarketrate,'Y',1,0) as lTaxesonMarket, ";
                            lcSqlcommand = lcSqlcommand + "Decode(tblExchangeparameterschqrmkr.cAllowcustodianmarkup,'Y',1,0) as lAllowcustodianmarkup, ";
                            lcSqlcommand = lcSqlcommand + "tblExchangeparameterschqrmkr.cServicetaxregistrationnumber as cServicetaxregistrationnumber, ";
                            lcSqlcommand = lcSqlcommand + "tblExchangeparameterschqrmkr.cEarlypayinaccountnumber as cEarlypayinno, ";
                            lcSqlcommand = lcSqlcommand + "tblExchangeparameterschqrmkr.cInternalTerminal as cIntTerminal, ";
                            lcSqlcommand = lcSqlcommand + "Decode(tblExchangeparameterschqrmkr.cIgnoretaxesoncloseout,'Y',1,0) as lIgnoreextrataxesoncloseout, ";
                            lcSqlcommand = lcSqlcommand + "tblExchangeparameterschqrmkr.nBatid as nBatid, ";
                            // cCdslclearingmemberid is exposed under the alias cCdsldpid, which
                            // sits next to the separate Cdsldpid column read from cCdsldpid above.
                            lcSqlcommand = lcSqlcommand + "tblExchangeparameterschqrmkr.cCdslclearingmemberid as cCdsldpid, ";
                            lcSqlcommand = lcSqlcommand + "tblExchangeparameterschqrmkr.nSttexcashjob as nSttexcashjob, ";
                            lcSqlcommand = lcSqlcommand + "tblExchangeparameterschqrmkr.nSttexcashdel as nSttexcashdel, ";
                            lcSqlcommand = lcSqlcommand + "tblExchangeparameterschqrmkr.nSttexfutjob as nSttexfutjob, ";
                            lcSqlcommand = lcSqlcommand + "tblExchangeparameterschqrmkr.cSttcashdelheader as cSttcashdelheader, ";
                            lcSqlcommand = lcSqlcommand + "tblExchangeparameterschqrmkr.cSttcashjobheader as cSttcashjobheader, ";
                            lcSqlcommand = lcSqlcommand + "tblExchangeparameterschqrmkr.cSttderjobheader as cSttderjobheader, ";
                            lcSqlcommand = lcSqlcommand + "Decode(tblExchangeparameterschqrmkr.cOddlotdelcharge,'Y',1,0) as lOddlotdelcharge, ";
                            lcSqlcommand = lcSqlcommand + "tblExchangeparameterschqrmkr.nTminus as nTminus, ";
                            lcSqlcommand = lcSqlcommand + "Decode(tblExchangeparameterschqrmkr.cGlobalmarginseperate,'Y',1,0) as lGlobalmarginseperate, ";
                            lcSqlcommand = lcSqlcommand + "tblExchangeparameterschqrmkr.cMapinid as cMapinid, ";
                            lcSqlcommand = lcSqlcommand + "tblExchangeparameterschqrmkr.cDirector1 as Director1, ";
                            lcSqlcommand = lcSqlcommand + "tblExchangeparameterschqrmkr.cDirector2 as Director2, ";
                            lcSqlcommand = lcSqlcommand + "tblExchangeparameterschqrmkr.cDirector3 as Director3, ";
                            lcSqlcommand = lcSqlcommand + "tblExchangeparameterschqrmkr.cDirector4 as Director4, ";
                            lcSqlcommand = lcSqlcommand + "tblExchangeparameterschqrmkr.cDirector5 as Director5, ";
                            lcSqlcommand = lcSqlcommand + "tblExchangeparameterschqrmkr.cAuthorizedSignatory3 as Authsign3, ";
                            lcSqlcommand = lcSqlcommand + "tblExchangeparameterschqrmkr.cAuthorizedSignatory4 as Authsign4, ";
                            lcSqlcommand = lcSqlcommand + "tblExchangeparameterschqrmkr.nJobstampocharges as Stampochg, ";
                            lcSqlcommand = lcSqlcommand + "tblExchangeparameterschqrmkr.nDeliverystampocharges as dStampochg, ";
                            lcSqlcommand = lcSqlcommand + "tblExchangeparameterschqrmkr.nFuturesowncharges as nDerstampochg, ";
                            lcSqlcommand = lcSqlcommand + "Decode(tblExchangeparameterschqrmkr.cIgnoreBillcharges,'Y',1,0) as lIgnoreBillcharges, ";
                            lcSqlcommand = lcSqlcommand + "tblExchangeparameterschqrmkr.nOpttot as nOpttot, ";
                            lcSqlcommand = lcSqlcommand + "Decode(tblExchangeparameterschqrmkr.cBookequalbrokerage,'Y',1,0) as lBookequalbrokerage, ";
                            lcSqlcommand = lcSqlcommand + "tblExchangeparameterschqrmkr.cFmcmembership as cFmcmembership, ";
                            lcSqlcommand = lcSqlcommand + "Decode(tblExchangeparameterschqrmkr.cTradingmemberexist,'Y',1,0) as lTradingmemberexist, ";
                            lcSqlcommand = lcSqlcommand + "tblExchangeparameterschqrmkr.nCesscharges as nCesscharges, ";
                            lcSqlcommand = lcSqlcommand + "tblExchangeparameterschqrmkr.nServtaxonTurn as nServtaxonTurn, ";
                            lcSqlcommand = lcSqlcommand + "tblExchangeparameterschqrmkr.nServtaxonothers as nServtaxonothers, ";
                            lcSqlcommand = lcSqlcommand + "tblExchangeparameterschqrmkr.cComplianceOfficer as cComplianceofficer, ";
                            lcSqlcommand = lcSqlcommand + "tblExchangeparameterschqrmkr.cComplianceEmailid as cComplianceEmailid, ";
                            lcSqlcommand = lcSqlcommand + "tblExchangeparameterschqrmkr.cComplianceContact as cCompalianceContract, ";
                            lcSqlcommand = lcSqlcommand + "tblExchangeparameterschqrmkr.cExchangeemailid as cExchangeemailid, ";
                            lcSqlcommand = lcSqlcommand + "tblExchangeparameterschqrmkr.nVatcharges as nVatcharges, ";
                            lcSqlcommand = lcSqlcommand + "tblExchangeparameterschqrmkr.cVatheader as cVatheader, ";
                            lcSqlcommand = lcSqlcommand + "tblExchangeparameterschqrmkr.cSqoffCtclTerminalid as cSqoffCtclTerminalid, ";
                            // Oracle treats unquoted identifiers case-insensitively, so the
                            // mixed-case qualifier tblExchangeParameterschqrmkr resolves to the
                            // same table alias declared in the From clause.
                            lcSqlcommand = lcSqlcommand + "tblExchangeParameterschqrmkr.nSttexOptjob as nSttexOptjob, ";
                            lcSqlcommand = lcSqlcommand + "tblExchangeParameterschqrmkr.cSttOptJobheader as cSttOptJobheader, ";
                            lcSqlcommand = lcSqlcommand + "tblExchangeParameterschqrmkr.nStteqOriented as nStteqOriented, ";
                            lcSqlcommand = lcSqlcommand + "tblExchangeParameterschqrmkr.cSttEqorientedheader as cSttEqorientedheader, ";
                            lcSqlcommand = lcSqlcommand + "tblExchangeParameterschqrmkr.nAgriFuturescharges as nAgriFuturescharges, ";
                            lcSqlcommand = lcSqlcommand + "tblExchangeParameterschqrmkr.nBondJobstampcharges as nBondJobstampcharges, ";
                            lcSqlcommand = lcSqlcommand + "tblExchangeParameterschqrmkr.nBondDeliverystampcharges as nBonddeliverystampcharges, ";
                            lcSqlcommand = lcSqlcommand + "tblExchangeParameterschqrmkr.nBondJobstampocharges as nBondJobstampocharges, ";
                            lcSqlcommand = lcSqlcommand + "tblExchangeParameterschqrmkr.nBondDeliverystampocharges as nBonddeliverystampocharges, ";
                            lcSqlcommand = lcSqlcommand + "tblExchangeParameterschqrmkr.nKkcesscharges as nKkcesscharges, ";
                            // In this select list the last columns run from
                            // cSlbmEarlypayinaccnumber straight to the rights-oriented columns
                            // with no cSlbmCdslpoolaccount, while the approved-table query and
                            // mode 2 both include it, so the result of this branch has one column
                            // fewer than theirs.
                            lcSqlcommand = lcSqlcommand + "tblExchangeParameterschqrmkr.cSlbmEarlypayinaccnumber as cSlbmEarlypayinaccnumber, ";
                            lcSqlcommand = lcSqlcommand + "Tblexchangeparameterschqrmkr.Nsttrightsoriented as nSttrightsoriented, ";
                            lcSqlcommand = lcSqlcommand + "Tblexchangeparameterschqrmkr.cSttrightsorientedheader as cSttrightsorientedheader, ";
                            lcSqlcommand = lcSqlcommand + "tblExchangeparameterschqrmkr.cSlbmcmbpid as cSlbmcmbpid, ";
                            lcSqlcommand = lcSqlcommand + "tblExchangeparameterschqrmkr.nCmtmIndicator as nCmtmIndicator, ";
                            lcSqlcommand = lcSqlcommand + "tblExchangeparameterschqrmkr.nOptionsstampcharges as nOptionsstampcharges, ";
                            // The final column carries no trailing comma because the From clause
                            // is appended next; adding a column after it means moving the comma as
                            // well.
                            lcSqlcommand = lcSqlcommand + "tblExchangeParameterschqrmkr.cPcmid as cPcmid ";
                            // The table name is concatenated as a literal and reused as its own
                            // alias, which is why every column in the list above is qualified with
                            // the same name.
                            lcSqlcommand = lcSqlcommand + "From " + "tblExchangeparameterschqrmkr" + " tblExchangeparameterschqrmkr Where tblExchangeparameterschqrmkr.cFirmnumber=:pFirmnumber ";
                            lcSqlcommand = lcSqlcommand + "and tblExchangeparameterschqrmkr.cFayear=:pFayear and tblExchangeparameterschqrmkr.cExchangecode=:pExchangecode ";
                            // Same filter as the count query, so this returns exactly the rows
                            // that were counted unless the table changes between the two
                            // statements.
                            lcSqlcommand = lcSqlcommand + "and tblExchangeparameterschqrmkr.dVerifieddate is null ";
                        }
                        else
                        {
                            lcSqlcommand = string.Empty;
                            // Reached when no unverified maker-checker row exists for this
                            // exchange. It reads the approved table with the same aliases so the
                            // caller gets the same column names from either branch. There is no
                            // dVerifieddate condition on this table.
                            lcSqlcommand = lcSqlcommand + "Select tblExchangeparameters.cFirmnumber as Firm_code, ";
                            lcSqlcommand = lcSqlcommand + "tblExchangeparameters.cExchangecode as Exchange,tblExchangeparameters.cOperation as Operation, ";
                            lcSqlcommand = lcSqlcommand + "tblExchangeparameters.cReinitializedcontracton as Recontract, ";
                            lcSqlcommand = lcSqlcommand + "tblExchangeparameters.cReinitializedbill as Rebill, ";
                            lcSqlcommand = lcSqlcommand + "tblExchangeparameters.cMainmember as cMainmember, ";
                            lcSqlcommand = lcSqlcommand + "tblExchangeparameters.cMembershipcode as cMembercode, ";
                            lcSqlcommand = lcSqlcommand + "tblExchangeparameters.cAuthorizedsignatory1 as Authsign1, ";
                            lcSqlcommand = lcSqlcommand + "tblExchangeparameters.cAuthorizedsignatory2 as Authsign2, ";
                            lcSqlcommand = lcSqlcommand + "tblExchangeparameters.cSebiregistrationnumber as Sebino, ";
                            lcSqlcommand = lcSqlcommand + "tblExchangeparameters.nServicetax as Stax, ";
                            lcSqlcommand = lcSqlcommand + "tblExchangeparameters.nDeliveryTurnovertax as Dttax, ";
                            lcSqlcommand = lcSqlcommand + "tblExchangeparameters.nJobbingTurnovertax as Jttax, ";
                            lcSqlcommand = lcSqlcommand + "tblExchangeparameters.nOthercharges as Othercharge, ";
                            lcSqlcommand = lcSqlcommand + "tblExchangeparameters.cStampon as Stampon, ";
                            lcSqlcommand = lcSqlcommand + "tblExchangeparameters.nJobstampcharges as Stampchg, ";
                            // The same Decode rule applies on this branch, so a flag read from the
                            // approved table has the same 0 or 1 form as one read from the
                            // maker-checker table.
                            lcSqlcommand = lcSqlcommand + "Decode(tblExchangeparameters.cCarryForwardtaxes,'Y',1,0) as Carrytaxes, ";
                            lcSqlcommand = lcSqlcommand + "tblExchangeparameters.cServicetaxheader as Serviceheader, ";
                            lcSqlcommand = lcSqlcommand + "tblExchangeparameters.cTurnoverjobtaxheader as turnoverheaderj, ";
                            lcSqlcommand = lcSqlcommand + "tblExchangeparameters.cTurnoverdeltaxheader as turnoverheaderd, ";
                            lcSqlcommand = lcSqlcommand + "tblExchangeparameters.cOtherheader as Otherheader, ";
                            lcSqlcommand = lcSqlcommand + "tblExchangeparameters.cStampheader as Stampheader, ";
                            lcSqlcommand = lcSqlcommand + "tblExchangeparameters.cNsdlclientid as Dpid, ";
                            lcSqlcommand = lcSqlcommand + "Decode(tblExchangeparameters.cRoundofftax,'Y',1,0) as Roundofftax, ";
                            lcSqlcommand = lcSqlcommand + "tblExchangeparameters.cFayear as Fayear, ";
                            lcSqlcommand = lcSqlcommand + "tblExchangeparameters.cFuturesclearingcode as Futclearing, ";
                            lcSqlcommand = lcSqlcommand + "tblExchangeparameters.cBadlaonRealized as Badrealized, ";
                            lcSqlcommand = lcSqlcommand + "tblExchangeparameters.cNsdldpcode as Dpcode, ";
                            lcSqlcommand = lcSqlcommand + "tblExchangeparameters.cCdsldpid as Cdsldpid, ";
                            lcSqlcommand = lcSqlcommand + "tblExchangeparameters.cCdsldpcode as Cdsldpcode, ";
                            lcSqlcommand = lcSqlcommand + "Decode(tblExchangeparameters.cBrokerageservtaxincl,'Y',1,0) as Brkservincl, ";
                            lcSqlcommand = lcSqlcommand + "Decode(tblExchangeparameters.cClubtrade,'Y',1,0) as Clubtrade, ";
                            lcSqlcommand = lcSqlcommand + "tblExchangeparameters.cClublevel as Clublevel, ";
                            lcSqlcommand = lcSqlcommand + "tblExchangeparameters.nPreftouse as Preftouse, ";
                            lcSqlcommand = lcSqlcommand + "Decode(tblExchangeparameters.cParentbrokerclubtrade,'Y',1,0) as Pclubtrade, ";
                            lcSqlcommand = lcSqlcommand + "tblExchangeparameters.nDerivativesothercharges as nDerTranchg, ";
                            lcSqlcommand = lcSqlcommand + "tblExchangeparameters.nDerivativesstampcharges as nDerstampchg, ";
                            lcSqlcommand = lcSqlcommand + "tblExchangeparameters.nFuturescharges as nDerTot, ";
                            lcSqlcommand = lcSqlcommand + "Decode(tblExchangeparameters.cOtherchargesinRs,'Y',1,0) as lDerTranRs, ";
                            lcSqlcommand = lcSqlcommand + "Decode(tblExchangeparameters.cStampchargesinRs,'Y',1,0) as lDerStamprs, ";
                            lcSqlcommand = lcSqlcommand + "Decode(tblExchangeparameters.cTochargesinRs,'Y',1,0) as lDerTotrs, ";
                            lcSqlcommand = lcSqlcommand + "tblExchangeparameters.cCbldpid as Cbldpid, ";
                            lcSqlcommand = lcSqlcommand + "Decode(tblExchangeparameters.cEnableAddition,'Y',1,0) as lEnableaddition, ";
                            lcSqlcommand = lcSqlcommand + "tblExchangeparameters.nDeliverystampcharges as dStampchg, ";
                            lcSqlcommand = lcSqlcommand + "Decode(tblExchangeparameters.cContractbillcombine,'Y',1,0) as lContbillcombine, ";
                            lcSqlcommand = lcSqlcommand + "Decode(tblExchangeparameters.cAutocreateseries,'Y',1,0) as lAutocreate, ";
                            lcSqlcommand = lcSqlcommand + "Decode(tblExchangeparameters.cTochargeonstkprem,'Y',1,0) as lOptturn, ";
                            lcSqlcommand = lcSqlcommand + "Decode(tblExchangeparameters.cPrintbalance,'Y',1,0) as lPrintbalance, ";
                            lcSqlcommand = lcSqlcommand + "tblExchangeparameters.cAutocreatescrip as lAutoscripcreate, ";
                            lcSqlcommand = lcSqlcommand + "tblExchangeparameters.cCdslprincipalaccount as cCdslprincipal, ";
                            lcSqlcommand = lcSqlcommand + "tblExchangeparameters.cNsdlcmbpid as cNsdlcmbpid, ";
                            lcSqlcommand = lcSqlcommand + "tblExchangeparameters.cOthercmbpid as cOthercmbpid, ";
                            lcSqlcommand = lcSqlcommand + "Decode(tblExchangeparameters.cTaxesonMarketrate,'Y',1,0) as lTaxesonMarket, ";
                            lcSqlcommand = lcSqlcommand + "Decode(tblExchangeparameters.cAllowcustodianmarkup,'Y',1,0) as lAllowcustodianmarkup, ";
                            lcSqlcommand = lcSqlcommand + "tblExchangeparameters.cServicetaxregistrationnumber as cServicetaxregistrationnumber, ";
                            lcSqlcommand = lcSqlcommand + "tblExchangeparameters.cEarlypayinaccountnumber as cEarlypayinno, ";
                            lcSqlcommand = lcSqlcommand + "tblExchangeparameters.cInternalTerminal as cIntTerminal, ";
                            lcSqlcommand = lcSqlcommand + "Decode(tblExchangeparameters.cIgnoretaxesoncloseout,'Y',1,0) as lIgnoreextrataxesoncloseout, ";
                            lcSqlcommand = lcSqlcommand + "tblExchangeparameters.nBatid as nBatid, ";
                            lcSqlcommand = lcSqlcommand + "tblExchangeparameters.cCdslclearingmemberid as cCdsldpid, ";
                            lcSqlcommand = lcSqlcommand + "tblExchangeparameters.nSttexcashjob as nSttexcashjob, ";
                            lcSqlcommand = lcSqlcommand + "tblExchangeparameters.nSttexcashdel as nSttexcashdel, ";
                            lcSqlcommand = lcSqlcommand + "tblExchangeparameters.nSttexfutjob as nSttexfutjob, ";
                            lcSqlcommand = lcSqlcommand + "tblExchangeparameters.cSttcashdelheader as cSttcashdelheader, ";
                            lcSqlcommand = lcSqlcommand + "tblExchangeparameters.cSttcashjobheader as cSttcashjobheader, ";
                            lcSqlcommand = lcSqlcommand + "tblExchangeparameters.cSttderjobheader as cSttderjobheader, ";
                            lcSqlcommand = lcSqlcommand + "Decode(tblExchangeparameters.cOddlotdelcharge,'Y',1,0) as lOddlotdelcharge, ";
                            lcSqlcommand = lcSqlcommand + "tblExchangeparameters.nTminus as nTminus, ";
                            lcSqlcommand = lcSqlcommand + "Decode(tblExchangeparameters.cGlobalmarginseperate,'Y',1,0) as lGlobalmarginseperate, ";
                            lcSqlcommand = lcSqlcommand + "tblExchangeparameters.cMapinid as cMapinid, ";
                            lcSqlcommand = lcSqlcommand + "tblExchangeparameters.cDirector1 as Director1, ";
                            lcSqlcommand = lcSqlcommand + "tblExchangeparameters.cDirector2 as Director2, ";
                            lcSqlcommand = lcSqlcommand + "tblExchangeparameters.cDirector3 as Director3, ";
                            lcSqlcommand = lcSqlcommand + "tblExchangeparameters.cDirector4 as Director4, ";
                            lcSqlcommand = lcSqlcommand + "tblExchangeparameters.cDirector5 as Director5, ";
                            lcSqlcommand = lcSqlcommand + "tblExchangeparameters.cAuthorizedSignatory3 as Authsign3, ";
                            lcSqlcommand = lcSqlcommand + "tblExchangeparameters.cAuthorizedSignatory4 as Authsign4, ";
                            lcSqlcommand = lcSqlcommand + "tblExchangeparameters.nJobstampocharges as Stampochg, ";
                            lcSqlcommand = lcSqlcommand + "tblExchangeparameters.nDeliverystampocharges as dStampochg, ";
                            lcSqlcommand = lcSqlcommand + "tblExchangeparameters.nFuturesowncharges as nDerstampochg, ";
                            lcSqlcommand = lcSqlcommand + "Decode(tblExchangeparameters.cIgnoreBillcharges,'Y',1,0) as lIgnoreBillcharges, ";
                            lcSqlcommand = lcSqlcommand + "tblExchangeparameters.nOpttot as nOpttot, ";
                            lcSqlcommand = lcSqlcommand + "Decode(tblExchangeparameters.cBookequalbrokerage,'Y',1,0) as lBookequalbrokerage, ";
                            lcSqlcommand = lcSqlcommand + "tblExchangeparameters.cFmcmembership as cFmcmembership, ";
                            lcSqlcommand = lcSqlcommand + "Decode(tblExchangeparameters.cTradingmemberexist,'Y',1,0) as lTradingmemberexist, ";
                            lcSqlcommand = lcSqlcommand + "tblExchangeparameters.nCesscharges as nCesscharges, ";
                            lcSqlcommand = lcSqlcommand + "tblExchangeparameters.nServtaxonTurn as nServtaxonTurn, ";
                            lcSqlcommand = lcSqlcommand + "tblExchangeparameters.nServtaxonothers as nServtaxonothers, ";
                            lcSqlcommand = lcSqlcommand + "tblExchangeparameters.cComplianceOfficer as cComplianceofficer, ";
                            lcSqlcommand = lcSqlcommand + "tblExchangeparameters.cComplianceEmailid as cComplianceEmailid, ";
                            lcSqlcommand = lcSqlcommand + "tblExchangeparameters.cComplianceContact as cCompalianceContract, ";
                            lcSqlcommand = lcSqlcommand + "tblExchangeparameters.cExchangeemailid as cExchangeemailid, ";
                            lcSqlcommand = lcSqlcommand + "tblExchangeparameters.nVatcharges as nVatcharges, ";
                            lcSqlcommand = lcSqlcommand + "tblExchangeparameters.cVatheader as cVatheader, ";
                            lcSqlcommand = lcSqlcommand + "tblExchangeparameters.cSqoffCtclTerminalid as cSqoffCtclTerminalid, ";
                            lcSqlcommand = lcSqlcommand + "tblExchangeParameters.nSttexOptjob as nSttexOptjob, ";
                            lcSqlcommand = lcSqlcommand + "tblExchangeParameters.cSttOptJobheader as cSttOptJobheader, ";
                            lcSqlcommand = lcSqlcommand + "tblExchangeParameters.nStteqOriented as nStteqOriented, ";
                            lcSqlcommand = lcSqlcommand + "tblExchangeParameters.cSttEqorientedheader as cSttEqorientedheader, ";
                            lcSqlcommand = lcSqlcommand + "tblExchangeParameters.nAgriFuturescharges as nAgriFuturescharges, ";
                            lcSqlcommand = lcSqlcommand + "tblExchangeparameters.nBondJobstampcharges as nBondJobstampcharges, ";
                            lcSqlcommand = lcSqlcommand + "tblExchangeparameters.nBondDeliverystampcharges as nBonddeliverystampcharges, ";
                            lcSqlcommand = lcSqlcommand + "tblExchangeparameters.nBondJobstampocharges as nBondJobstampocharges, ";
                            lcSqlcommand = lcSqlcommand + "tblExchangeparameters.nBondDeliverystampocharges as nBonddeliverystampocharges, ";
                            lcSqlcommand = lcSqlcommand + "tblExchangeparameters.nKkcesscharges as nKkcesscharges, ";
                            lcSqlcommand = lcSqlcommand + "tblExchangeparameters.cSlbmEarlypayinaccnumber as cSlbmEarlypayinaccnumber, ";
                            // cSlbmCdslpoolaccount appears in this list and in mode 2, and the
                            // default row below writes it, which requires this column to exist in
                            // the schema the approved-table query produces.
                            lcSqlcommand = lcSqlcommand + "tblExchangeparameters.cSlbmCdslpoolaccount as cSlbmCdslpoolaccount, ";
                            // The rights-oriented header and amount are listed in the opposite
                            // order from the maker-checker query; column order in the DataTable
                            // follows the select list, so callers that read these by position
                            // rather than name see different layouts per branch.
                            lcSqlcommand = lcSqlcommand + "Tblexchangeparameters.cSttrightsorientedheader as cSttrightsorientedheader , ";
                            lcSqlcommand = lcSqlcommand + "Tblexchangeparameters.nSttrightsoriented  as nSttrightsoriented, ";
                            lcSqlcommand = lcSqlcommand + "tblExchangeparameters.cSlbmcmbpid as cSlbmcmbpid, ";
                            lcSqlcommand = lcSqlcommand + "tblExchangeparameters.nCmtmIndicator as nCmtmIndicator, ";
                            lcSqlcommand = lcSqlcommand + "tblExchangeparameters.nOptionsstampcharges as nOptionsstampcharges, ";
                            lcSqlcommand = lcSqlcommand + "tblExchangeParameters.cPcmid as cPcmid ";
                            // The approved table is also aliased to its own name, so the qualified
                            // column references above resolve against it.
                            lcSqlcommand = lcSqlcommand + "From tblExchangeparameters tblExchangeparameters Where tblExchangeparameters.cFirmnumber=:pFirmnumber ";
                            lcSqlcommand = lcSqlcommand + "and tblExchangeparameters.cFayear=:pFayear ";
                            // This query also contains :pExchangecode, so the same helper call
                            // below with the exchange filter on serves both branches of mode 1.
                            lcSqlcommand = lcSqlcommand + "and tblExchangeparameters.cExchangecode=:pExchangecode ";

                        }


                        // The adapter is rebuilt for whichever query was chosen and replaces the
                        // one stored by the count step, so loVelmera.moDataadapter always holds
                        // the adapter of the last query run.
                        loVelmera.moDataadapter = getParameterizedadapter(lcSqlcommand, loVelmera, tcExchangecode, true);
                        // Fill adds the query's columns to loResult even when no rows come back,
                        // which is what lets the default row below address columns by alias.
                        loVelmera.moDataadapter.Fill(loResult);

                        // Mode 1 never returns an empty table. When neither table has a row for
                        // this firm, exchange and year, one default row is added, so a caller
                        // receives one row and the message "99~1".
                        if (loResult.Rows.Count == 0)
                        {

                            // NewRow takes its columns from the schema created by Fill; assigning
                            // a name that is not in that schema throws, which the catch block
                            // turns into a null result with an "01~" message.
                            loResultRow = loResult.NewRow();
                            // Text columns in the default row are filled with a single space and
                            // numeric and flag columns with 0, so the row carries no nulls in the
                            // columns assigned here.
                            loResultRow["Firm_code"] = " ";
                            // The exchange and operation passed by the caller fill the default
                            // row, and this is the only place tcOperation is read.
                            loResultRow["Exchange"] = tcExchangecode;
                            loResultRow["Operation"] = tcOperation;
                            loResultRow["Recontract"] = "Year";
                            loResultRow["Stampon"] = "Jobbing";
                            // The year comes from gcFinancialyear, the same value the helper binds
                            // as pFayear, so the default row matches the year that was searched
                            // for.
                            loResultRow["Fayear"] = loVelmera.gcFinancialyear;
                            loResultRow["Rebill"] = "N";
                            loResultRow["cMainmember"] = "Y";
                            loResultRow["cMembercode"] = " ";
                            // The DataRow name lookup falls back to a case-insensitive match, so
                            // AuthSign1 here finds the Authsign1 column; other assignments below,
                            // such as ClubTrade and lDerTranrs, rely on the same fallback.
                            loResultRow["AuthSign1"] = " ";
                            loResultRow["AuthSign2"] = " ";
                            loResultRow["Sebino"] = " ";
                            loResultRow["Stax"] = 0;
                            loResultRow["Dttax"] = 0;
                            loResultRow["Jttax"] = 0;
                            loResultRow["Othercharge"] = 0;
                            // This second assignment to Stampon replaces the Jobbing written
                            // above, so the default row leaves with Both.
                            loResultRow["Stampon"] = "Both";
                            loResultRow["Stampchg"] = 0;
                            loResultRow["Carrytaxes"] = 0;
                            loResultRow["Serviceheader"] = " ";
                            loResultRow["turnoverheaderj"] = " ";
                            loResultRow["turnoverheaderd"] = " ";
                            loResultRow["Otherheader"] = " ";
                            loResultRow["Stampheader"] = " ";
                            loResultRow["Dpid"] = " ";
                            loResultRow["Roundofftax"] = 0;
                            loResultRow["Futclearing"] = " ";
                            loResultRow["Badrealized"] = "N";
                            loResultRow["Dpcode"] = " ";
                            loResultRow["Cdsldpid"] = " ";
                            loResultRow["Cdsldpcode"] = " ";
                            loResultRow["Brkservincl"] = 0;
                            loResultRow["ClubTrade"] = 0;
                            loResultRow["Clublevel"] = "I";
                            loResultRow["Preftouse"] = 0;
                            loResultRow["Pclubtrade"] = 0;
                            loResultRow["nDerTranchg"] = 0;
                            loResultRow["nDerStampchg"] = 0;
                            loResultRow["nDerTot"] = 0;
                            loResultRow["lDerTranrs"] = 0;
                            loResultRow["lDerStamprs"] = 0;
                            loResultRow["lDerTotrs"] = 0;
                            loResultRow["Cbldpid"] = " ";
                            loResultRow["lEnableaddition"] = 0;
                            loResultRow["dStampchg"] = 0;
                            loResultRow["lContbillcombine"] = 0;
                            loResultRow["lAutocreate"] = 0;
                            loResultRow["lOptturn"] = 0;
                            loResultRow["lPrintbalance"] = 0;
                            // lAutoscripcreate is read without Decode in both mode 1 queries, so
                            // its column type comes from the table, and the 0 written here goes
                            // into that column.
                            loResultRow["lAutoscripcreate"] = 0;
                            loResultRow["cCdslprincipal"] = " ";
                            loResultRow["cNsdlcmbpid"] = " ";
                            loResultRow["cOthercmbpid"] = " ";
                            loResultRow["lTaxesonMarket"] = 0;
                            loResultRow["lAllowcustodianmarkup"] = 0;
                            loResultRow["cServicetaxregistrationnumber"] = " ";
                            loResultRow["cEarlypayinno"] = " ";
                            loResultRow["cIntTerminal"] = " ";
                            loResultRow["lIgnoreextrataxesoncloseout"] = 0;
                            loResultRow["nBatid"] = 0;
                            // cCdsldpid is given its own blank default separately from Cdsldpid,
                            // matching the two distinct aliases in the select lists.
                            loResultRow["cCdsldpid"] = " ";
                            loResultRow["nSttexcashjob"] = 0;
                            loResultRow["nSttexcashdel"] = 0;
                            loResultRow["nSttexfutjob"] = 0;
                            loResultRow["cSttcashdelheader"] = " ";
                            loResultRow["cSttcashjobheader"] = " ";
                            loResultRow["cSttderjobheader"] = " ";
                            loResultRow["lOddlotdelcharge"] = 0;
                            loResultRow["nTminus"] = 0;
                            loResultRow["lGlobalmarginseperate"] = 0;
                            loResultRow["cMapinid"] = " ";
                            loResultRow["Director1"] = " ";
                            loResultRow["Director2"] = " ";
                            loResultRow["Director3"] = " ";
                            loResultRow["Director4"] = " ";
                            loResultRow["Director5"] = " ";
                            loResultRow["Authsign3"] = " ";
                            loResultRow["Authsign4"] = " ";
                            loResultRow["Stampochg"] = 0;
                            loResultRow["dStampochg"] = 0;
                            loResultRow["nDerstampochg"] = 0;
                            loResultRow["lIgnoreBillcharges"] = 0;
                            loResultRow["nOpttot"] = 0;
                            loResultRow["lBookequalbrokerage"] = 0;
                            loResultRow["cFmcmembership"] = " ";
                            loResultRow["lTradingmemberexist"] = 0;
                            loResultRow["nCesscharges"] = 0;
                            loResultRow["nServtaxonTurn"] = 0;
                            loResultRow["nServtaxonothers"] = 0;
                            loResultRow["cComplianceofficer"] = " ";
                            loResultRow["cComplianceEmailid"] = " ";
                            loResultRow["cCompalianceContract"] = " ";
                            loResultRow["cExchangeemailid"] = " ";
                            loResultRow["nVatcharges"] = 0;
                            loResultRow["cVatheader"] = " ";
                            loResultRow["cSqoffCtclTerminalid"] = " ";
                            loResultRow["nSttexOptjob"] = 0;
                            loResultRow["cSttOptJobheader"] = " ";
                            loResultRow["nStteqOriented"] = 0;
                            // cStteqOrientedheader finds the cSttEqorientedheader column through
                            // the case-insensitive name lookup.
                            loResultRow["cStteqOrientedheader"] = " ";
                            loResultRow["nAgriFuturescharges"] = 0;
                            loResultRow["nBondjobstampcharges"] = 0;
                            loResultRow["nBonddeliverystampcharges"] = 0;
                            loResultRow["nBondjobstampocharges"] = 0;
                            loResultRow["nBonddeliverystampocharges"] = 0;
                            loResultRow["nKkcesscharges"] = 0;
                            loResultRow["cSlbmEarlypayinaccnumber"] = " ";
                            // This column exists only in the schema of the approved-table query,
                            // which is the query normally run when no row at all is found, so the
                            // default row is built against that schema.
                            loResultRow["cSlbmCdslpoolaccount"] = " ";
                            loResultRow["cSttrightsorientedheader"] = " ";
                            loResultRow["nSttrightsoriented"] = 0;
                            loResultRow["cSlbmcmbpid"] = " ";
                            loResultRow["nCmtmIndicator"] = 0;
                            loResultRow["nOptionsstampcharges"] = 0;
                            loResultRow["cPcmid"] = " ";
                            // Adding the row makes the count used in the success message 1.
                            loResult.Rows.Add(loResultRow);
                        }
                        // Mode 1 falls through to the shared success path below, which sets the
                        // row-count message and closes the connection.
                        break;

                    case 2:
                        // Mode 2 reads only the maker-checker table, with no exchange filter and
                        // no dVerifieddate condition, so every row stored there for this firm and
                        // year is returned whatever its exchange; tcExchangecode is not used in
                        // this mode.
                        lcSqlcommand = string.Empty;

                        lcSqlcommand = lcSqlcommand + "Select tblExchangeparameterschqrmkr.cFirmnumber as Firm_code, ";
                        lcSqlcommand = lcSqlcommand + "tblExchangeparameterschqrmkr.cExchangecode as Exchange,tblExchangeparameterschqrmkr.cOperation as Operation, ";
                        lcSqlcommand = lcSqlcommand + "tblExchangeparameterschqrmkr.cReinitializedcontracton as Recontract, ";
                        lcSqlcommand = lcSqlcommand + "tblExchangeparameterschqrmkr.cReinitializedbill as Rebill, ";
                        lcSqlcommand = lcSqlcommand + "tblExchangeparameterschqrmkr.cMainmember as cMainmember, ";
                        lcSqlcommand = lcSqlcommand + "tblExchangeparameterschqrmkr.cMembershipcode as cMembercode, ";
                        lcSqlcommand = lcSqlcommand + "tblExchangeparameterschqrmkr.cAuthorizedsignatory1 as Authsign1, ";
                        lcSqlcommand = lcSqlcommand + "tblExchangeparameterschqrmkr.cAuthorizedsignatory2 as Authsign2, ";
                        lcSqlcommand = lcSqlcommand + "tblExchangeparameterschqrmkr.cSebiregistrationnumber as Sebino, ";
                        lcSqlcommand = lcSqlcommand + "tblExchangeparameterschqrmkr.nServicetax as Stax, ";
                        lcSqlcommand = lcSqlcommand + "tblExchangeparameterschqrmkr.nDeliveryTurnovertax as Dttax, ";
                        lcSqlcommand = lcSqlcommand + "tblExchangeparameterschqrmkr.nJobbingTurnovertax as Jttax, ";
                        lcSqlcommand = lcSqlcommand + "tblExchangeparameterschqrmkr.nOthercharges as Othercharge, ";
                        lcSqlcommand = lcSqlcommand + "tblExchangeparameterschqrmkr.cStampon as Stampon, ";
                        lcSqlcommand = lcSqlcommand + "tblExchangeparameterschqrmkr.nJobstampcharges as Stampchg, ";
                        // The aliases and Decode conversions repeat those of mode 1 so that code
                        // reading either mode's table can use the same column names.
                        lcSqlcommand = lcSqlcommand + "Decode(tblExchangeparameterschqrmkr.cCarryForwardtaxes,'Y',1,0) as Carrytaxes, ";
                        lcSqlcommand = lcSqlcommand + "tblExchangeparameterschqrmkr.cServicetaxheader as Serviceheader, ";
                        lcSqlcommand = lcSqlcommand + "tblExchangeparameterschqrmkr.cTurnoverjobtaxheader as turnoverheaderj, ";
                        lcSqlcommand = lcSqlcommand + "tblExchangeparameterschqrmkr.cTurnoverdeltaxheader as turnoverheaderd, ";
                        lcSqlcommand = lcSqlcommand + "tblExchangeparameterschqrmkr.cOtherheader as Otherheader, ";
                        lcSqlcommand = lcSqlcommand + "tblExchangeparameterschqrmkr.cStampheader as Stampheader, ";
                        lcSqlcommand = lcSqlcommand + "tblExchangeparameterschqrmkr.cNsdlclientid as Dpid, ";
                        lcSqlcommand = lcSqlcommand + "Decode(tblExchangeparameterschqrmkr.cRoundofftax,'Y',1,0) as Roundofftax, ";
                        lcSqlcommand = lcSqlcommand + "tblExchangeparameterschqrmkr.cFayear as Fayear, ";
                        lcSqlcommand = lcSqlcommand + "tblExchangeparameterschqrmkr.cFuturesclearingcode as Futclearing, ";
                        lcSqlcommand = lcSqlcommand + "tblExchangeparameterschqrmkr.cBadlaonRealized as Badrealized, ";
                        lcSqlcommand = lcSqlcommand + "tblExchangeparameterschqrmkr.cNsdldpcode as Dpcode, ";
                        lcSqlcommand = lcSqlcommand + "tblExchangeparameterschqrmkr.cCdsldpid as Cdsldpid, ";
                        lcSqlcommand = lcSqlcommand + "tblExchangeparameterschqrmkr.cCdsldpcode as Cdsldpcode, ";
                        lcSqlcommand = lcSqlcommand + "Decode(tblExchangeparameterschqrmkr.cBrokerageservtaxincl,'Y',1,0) as Brkservincl, ";
                        lcSqlcommand = lcSqlcommand + "Decode(tblExchangeparameterschqrmkr.cClubtrade,'Y',1,0) as Clubtrade, ";
                        lcSqlcommand = lcSqlcommand + "tblExchangeparameterschqrmkr.cClublevel as Clublevel, ";
                        lcSqlcommand = lcSqlcommand + "tblExchangeparameterschqrmkr.nPreftouse as Preftouse, ";
                        lcSqlcommand = lcSqlcommand + "Decode(tblExchangeparameterschqrmkr.cParentbrokerclubtrade,'Y',1,0) as Pclubtrade, ";
                        lcSqlcommand = lcSqlcommand + "tblExchangeparameterschqrmkr.nDerivativesothercharges as nDerTranchg, ";
                        lcSqlcommand = lcSqlcommand + "tblExchangeparameterschqrmkr.nDerivativesstampcharges as nDerstampchg, ";
                        lcSqlcommand = lcSqlcommand + "tblExchangeparameterschqrmkr.nFuturescharges as nDerTot, ";
                        lcSqlcommand = lcSqlcommand + "Decode(tblExchangeparameterschqrmkr.cOtherchargesinRs,'Y',1,0) as lDerTranRs, ";
                        lcSqlcommand = lcSqlcommand + "Decode(tblExchangeparameterschqrmkr.cStampchargesinRs,'Y',1,0) as lDerStamprs, ";
                        lcSqlcommand = lcSqlcommand + "Decode(tblExchangeparameterschqrmkr.cTochargesinRs,'Y',1,0) as lDerTotrs, ";
                        lcSqlcommand = lcSqlcommand + "tblExchangeparameterschqrmkr.cCbldpid as Cbldpid, ";
                        lcSqlcommand = lcSqlcommand + "Decode(tblExchangeparameterschqrmkr.cEnableAddition,'Y',1,0) as lEnableaddition, ";
                        lcSqlcommand = lcSqlcommand + "tblExchangeparameterschqrmkr.nDeliverystampcharges as dStampchg, ";
                        lcSqlcommand = lcSqlcommand + "Decode(tblExchangeparameterschqrmkr.cContractbillcombine,'Y',1,0) as lContbillcombine, ";
                        lcSqlcommand = lcSqlcommand + "Decode(tblExchangeparameterschqrmkr.cAutocreateseries,'Y',1,0) as lAutocreate, ";
                        lcSqlcommand = lcSqlcommand + "Decode(tblExchangeparameterschqrmkr.cTochargeonstkprem,'Y',1,0) as lOptturn, ";
                        lcSqlcommand = lcSqlcommand + "Decode(tblExchangeparameterschqrmkr.cPrintbalance,'Y',1,0) as lPrintbalance, ";
                        lcSqlcommand = lcSqlcommand + "tblExchangeparameterschqrmkr.cAutocreatescrip as lAutoscripcreate, ";
                        lcSqlcommand = lcSqlcommand + "tblExchangeparameterschqrmkr.cCdslprincipalaccount as cCdslprincipal, ";
                        lcSqlcommand = lcSqlcommand + "tblExchangeparameterschqrmkr.cNsdlcmbpid as cNsdlcmbpid, ";
                        lcSqlcommand = lcSqlcommand + "tblExchangeparameterschqrmkr.cOthercmbpid as cOthercmbpid, ";
                        lcSqlcommand = lcSqlcommand + "Decode(tblExchangeparameterschqrmkr.cTaxesonMarketrate,'Y',1,0) as lTaxesonMarket, ";
                        lcSqlcommand = lcSqlcommand + "Decode(tblExchangeparameterschqrmkr.cAllowcustodianmarkup,'Y',1,0) as lAllowcustodianmarkup, ";
                        lcSqlcommand = lcSqlcommand + "tblExchangeparameterschqrmkr.cServicetaxregistrationnumber as cServicetaxregistrationnumber, ";
                        lcSqlcommand = lcSqlcommand + "tblExchangeparameterschqrmkr.cEarlypayinaccountnumber as cEarlypayinno, ";
                        lcSqlcommand = lcSqlcommand + "tblExchangeparameterschqrmkr.cInternalTerminal as cIntTerminal, ";
                        lcSqlcommand = lcSqlcommand + "Decode(tblExchangeparameterschqrmkr.cIgnoretaxesoncloseout,'Y',1,0) as lIgnoreextrataxesoncloseout, ";
                        lcSqlcommand = lcSqlcommand + "tblExchangeparameterschqrmkr.nBatid as nBatid, ";
                        lcSqlcommand = lcSqlcommand + "tblExchangeparameterschqrmkr.cCdslclearingmemberid as cCdsldpid, ";
                        lcSqlcommand = lcSqlcommand + "tblExchangeparameterschqrmkr.nSttexcashjob as nSttexcashjob, ";
                        lcSqlcommand = lcSqlcommand + "tblExchangeparameterschqrmkr.nSttexcashdel as nSttexcashdel, ";
                        lcSqlcommand = lcSqlcommand + "tblExchangeparameterschqrmkr.nSttexfutjob as nSttexfutjob, ";
                        lcSqlcommand = lcSqlcommand + "tblExchangeparameterschqrmkr.cSttcashdelheader as cSttcashdelheader, ";
                        lcSqlcommand = lcSqlcommand + "tblExchangeparameterschqrmkr.cSttcashjobheader as cSttcashjobheader, ";
                        lcSqlcommand = lcSqlcommand + "tblExchangeparameterschqrmkr.cSttderjobheader as cSttderjobheader, ";
                        lcSqlcommand = lcSqlcommand + "Decode(tblExchangeparameterschqrmkr.cOddlotdelcharge,'Y',1,0) as lOddlotdelcharge, ";
                        lcSqlcommand = lcSqlcommand + "tblExchangeparameterschqrmkr.nTminus as nTminus, ";
                        lcSqlcommand = lcSqlcommand + "Decode(tblExchangeparameterschqrmkr.cGlobalmarginseperate,'Y',1,0) as lGlobalmarginseperate, ";
                        lcSqlcommand = lcSqlcommand + "tblExchangeparameterschqrmkr.cMapinid as cMapinid, ";
                        lcSqlcommand = lcSqlcommand + "tblExchangeparameterschqrmkr.cDirector1 as Director1, ";
                        lcSqlcommand = lcSqlcommand + "tblExchangeparameterschqrmkr.cDirector2 as Director2, ";
                        lcSqlcommand = lcSqlcommand + "tblExchangeparameterschqrmkr.cDirector3 as Director3, ";
                        lcSqlcommand = lcSqlcommand + "tblExchangeparameterschqrmkr.cDirector4 as Director4, ";
                        lcSqlcommand = lcSqlcommand + "tblExchangeparameterschqrmkr.cDirector5 as Director5, ";
                        lcSqlcommand = lcSqlcommand + "tblExchangeparameterschqrmkr.cAuthorizedSignatory3 as Authsign3, ";
                        lcSqlcommand = lcSqlcommand + "tblExchangeparameterschqrmkr.cAuthorizedSignatory4 as Authsign4, ";
                        lcSqlcommand = lcSqlcommand + "tblExchangeparameterschqrmkr.nJobstampocharges as Stampochg, ";
                        lcSqlcommand = lcSqlcommand + "tblExchangeparameterschqrmkr.nDeliverystampocharges as dStampochg, ";
                        lcSqlcommand = lcSqlcommand + "tblExchangeparameterschqrmkr.nFuturesowncharges as nDerstampochg, ";
                        lcSqlcommand = lcSqlcommand + "Decode(tblExchangeparameterschqrmkr.cIgnoreBillcharges,'Y',1,0) as lIgnoreBillcharges, ";
                        lcSqlcommand = lcSqlcommand + "tblExchangeparameterschqrmkr.nOpttot as nOpttot, ";
                        lcSqlcommand = lcSqlcommand + "Decode(tblExchangeparameterschqrmkr.cBookequalbrokerage,'Y',1,0) as lBookequalbrokerage, ";
                        lcSqlcommand = lcSqlcommand + "tblExchangeparameterschqrmkr.cFmcmembership as cFmcmembership, ";
                        lcSqlcommand = lcSqlcommand + "Decode(tblExchangeparameterschqrmkr.cTradingmemberexist,'Y',1,0) as lTradingmemberexist, ";
                        lcSqlcommand = lcSqlcommand + "tblExchangeparameterschqrmkr.nCesscharges as nCesscharges, ";
                        lcSqlcommand = lcSqlcommand + "tblExchangeparameterschqrmkr.nServtaxonTurn as nServtaxonTurn, ";
                        lcSqlcommand = lcSqlcommand + "tblExchangeparameterschqrmkr.nServtaxonothers as nServtaxonothers, ";
                        lcSqlcommand = lcSqlcommand + "tblExchangeparameterschqrmkr.cComplianceOfficer as cComplianceofficer, ";
                        lcSqlcommand = lcSqlcommand + "tblExchangeparameterschqrmkr.cComplianceEmailid as cComplianceEmailid, ";
                        lcSqlcommand = lcSqlcommand + "tblExchangeparameterschqrmkr.cComplianceContact as cCompalianceContract, ";
                        lcSqlcommand = lcSqlcommand + "tblExchangeparameterschqrmkr.cExchangeemailid as cExchangeemailid, ";
                        lcSqlcommand = lcSqlcommand + "tblExchangeparameterschqrmkr.nVatcharges as nVatcharges, ";
                        lcSqlcommand = lcSqlcommand + "tblExchangeparameterschqrmkr.cVatheader as cVatheader, ";
                        lcSqlcommand = lcSqlcommand + "tblExchangeparameterschqrmkr.cSqoffCtclTerminalid as cSqoffCtclTerminalid, ";
                        lcSqlcommand = lcSqlcommand + "tblExchangeParameterschqrmkr.nSttexOptjob as nSttexOptjob, ";
                        lcSqlcommand = lcSqlcommand + "tblExchangeParameterschqrmkr.cSttOptJobheader as cSttOptJobheader, ";
                        // The lower-case nStteqoriented still resolves to the same column because
                        // unquoted Oracle identifiers are case-insensitive; the alias keeps the
                        // nStteqOriented spelling used elsewhere.
                        lcSqlcommand = lcSqlcommand + "tblExchangeParameterschqrmkr.nStteqoriented as nStteqOriented, ";
                        lcSqlcommand = lcSqlcommand + "tblExchangeParameterschqrmkr.cSttEqorientedheader as cSttEqorientedheader, ";
                        lcSqlcommand = lcSqlcommand + "tblExchangeParameterschqrmkr.nAgriFuturescharges as nAgriFuturescharges, ";
                        lcSqlcommand = lcSqlcommand + "tblExchangeParameterschqrmkr.nBondJobstampcharges as nBondJobstampcharges, ";
                        lcSqlcommand = lcSqlcommand + "tblExchangeParameterschqrmkr.nBondDeliverystampcharges as nBonddeliverystampcharges, ";
                        lcSqlcommand = lcSqlcommand + "tblExchangeParameterschqrmkr.nBondJobstampocharges as nBondJobstampocharges, ";
                        lcSqlcommand = lcSqlcommand + "tblExchangeParameterschqrmkr.nBondDeliverystampocharges as nBonddeliverystampocharges, ";
                        lcSqlcommand = lcSqlcommand + "tblExchangeParameterschqrmkr.nKkcesscharges as nKkcesscharges, ";
                        lcSqlcommand = lcSqlcommand + "tblExchangeParameterschqrmkr.cSlbmEarlypayinaccnumber as cSlbmEarlypayinaccnumber, ";
                        // Unlike the maker-checker query in mode 1, this list includes
                        // cSlbmCdslpoolaccount, so mode 2 results have the same columns as the
                        // approved-table query.
                        lcSqlcommand = lcSqlcommand + "tblExchangeParameterschqrmkr.cSlbmCdslpoolaccount as cSlbmCdslpoolaccount, ";
                        lcSqlcommand = lcSqlcommand + "tblExchangeParameterschqrmkr.cSttrightsorientedheader as cSttrightsorientedheader , ";
                        lcSqlcommand = lcSqlcommand + "tblExchangeParameterschqrmkr.nSttrightsoriented  as nSttrightsoriented, ";
                        lcSqlcommand = lcSqlcommand + "tblExchangeparameterschqrmkr.cSlbmcmbpid as cSlbmcmbpid, ";
                        lcSqlcommand = lcSqlcommand + "tblExchangeparameterschqrmkr.nCmtmIndicator as nCmtmIndicator, ";
                        lcSqlcommand = lcSqlcommand + "tblExchangeparameterschqrmkr.nOptionsstampcharges as nOptionsstampcharges, ";
                        lcSqlcommand = lcSqlcommand + "tblExchangeParameterschqrmkr.cPcmid as cPcmid ";
                        // Only two placeholders appear in this statement, firm and year.
                        lcSqlcommand = lcSqlcommand + "From " + "tblExchangeparameterschqrmkr" + " tblExchangeparameterschqrmkr ";
                        lcSqlcommand = lcSqlcommand + "     Where tblExchangeparameterschqrmkr.cFirmnumber=:pFirmnumber ";
                        lcSqlcommand = lcSqlcommand + "and tblExchangeparameterschqrmkr.cFayear=:pFayear ";

                        // The exchange filter flag is false because this SQL has no
                        // :pExchangecode; binding a parameter the statement does not contain would
                        // be rejected by the provider when binding by name.
                        loVelmera.moDataadapter = getParameterizedadapter(lcSqlcommand, loVelmera, tcExchangecode, false);
                        // The maker-checker adapter replaces any earlier one on
                        // loVelmera.moDataadapter, as in mode 1.
                        loVelmera.moDataadapter.Fill(loResult);

                        // Unlike mode 1, mode 2 builds no default row: an empty result is reported
                        // as an error and the caller gets null.
                        if (loResult.Rows.Count == 0)
                        {
                            // This message goes out before the close so that the caller sees it
                            // together with the null result.
                            loVelmera.gcErrormessage = "01~No Data Exist in the Exchange Parameters";
                            if (loVelmera.gcConn.State == ConnectionState.Open)
                            {
                                loVelmera.gcConn.Close();
                            }
                            return null;
                        }
                        // Mode 2 with rows continues to the shared success path below.
                        break;
                }






                // The status is "99~" followed by the row count, so three rows from mode 2 give
                // "99~3" and a default row from mode 1 gives "99~1".
                loVelmera.gcErrormessage = "99~" + loResult.Rows.Count.ToString();
                // The connection is closed on success too, so the caller must reopen gcConn before
                // calling this or any other method that needs it open.
                if (loVelmera.gcConn.State == ConnectionState.Open)
                {
                    loVelmera.gcConn.Close();
                }
                // The table returned here is the same object that was filled, and it may hold the
                // synthesized default row rather than database rows.
                return loResult;
            }
            catch (Exception ex)
            {

                // The line number is recovered from the stack trace text and stays 0 when the
                // trace carries no file and line information, which happens when debug symbols are
                // not deployed with the assembly.
                int nLinenumber = 0;
                // IsMatch only confirms that a ":line" marker is present anywhere in the trace
                // before the capture below is attempted.
                if (Regex.IsMatch(ex.StackTrace, ":line"))
                {
                    if (Regex.Match(ex.StackTrace, ":line").Index > 0) { nLinenumber = Convert.ToInt32(Regex.Match(ex.StackTrace, @":line (\d+)").Groups[1].Value); }
                }


                // The message joins the exception text, the method name from reflection and the
                // line number; the method name and "Line : " are joined with no separator, so the
                // text reads like getExchangeparameterchkmkrLine : 57.
                loVelmera.gcErrormessage = "01~Error Description : " + ex.Message + Environment.NewLine + "Method : " + System.Reflection.MethodBase.GetCurrentMethod().Name + "Line : " + nLinenumber;


                // The log entry carries the stack trace, the composed message, the firm from
                // loVelmera and lcSqlcommand, which holds the text of the last query built, either
                // the count query or the main query, so the failing statement can be traced.
                loVelmera.WriteToErrorLog("getExchangeParameterchkmkr", ex.StackTrace, loVelmera.gcErrormessage, loVelmera.gcFirmnumber, " ", lcSqlcommand);
                // The connection is closed on the error path as well, so every outcome after the
                // first check leaves gcConn closed.
                if (loVelmera.gcConn.State == ConnectionState.Open)
                {
                    loVelmera.gcConn.Close();
                }
                // The caller tells failure apart by the null result and the "01~" prefix on
                // gcErrormessage; no exception escapes this method.
                return null;

            }
        }

        /// <summary>
        /// Builds an adapter for tcSqlcommand on gcConn, binding the firm and financial year from
        /// loVelmera. The exchange code is bound only when tlExchangefilter is true, so the SQL
        /// must contain :pExchangecode exactly when the flag is set.
        /// </summary>
        private OracleDataAdapter getParameterizedadapter(string tcSqlcommand, Velmera.ldclasslibrary loVelmera, string tcExchangecode, bool tlExchangefilter)
        {
            // The command runs on the caller's shared gcConn, so it uses whatever state that
            // connection is in when Fill runs; the helper neither opens nor closes it.
            OracleCommand loCommand = new OracleCommand(tcSqlcommand, loVelmera.gcConn);
            // ODP.NET binds by position unless BindByName is set. The count query lists firm,
            // exchange and year in that order, while the main mode 1 queries list firm, year and
            // exchange. Binding by name lets one parameter order fit both.
            loCommand.BindByName = true;
            // The cast to object lets the null-coalescing operator supply DBNull.Value when the
            // firm is null; in SQL a comparison with null matches no row, so mode 1 then yields
            // the default row and mode 2 the no-data error.
            loCommand.Parameters.Add("pFirmnumber", OracleDbType.Char).Value = (object)loVelmera.gcFirmnumber ?? DBNull.Value;
            // The year is bound from loVelmera rather than passed in, so both modes always search
            // the financial year currently set on that object.
            loCommand.Parameters.Add("pFayear", OracleDbType.Char).Value = (object)loVelmera.gcFinancialyear ?? DBNull.Value;
            // The flag has to agree with the SQL text: true for both mode 1 statements, which
            // contain :pExchangecode, and false for mode 2, which does not.
            if (tlExchangefilter)
            {
                // A null exchange code becomes DBNull, so the equality test in the query matches
                // nothing and mode 1 takes the approved-table branch and then builds the default
                // row.
                loCommand.Parameters.Add("pExchangecode", OracleDbType.Char).Value = (object)tcExchangecode ?? DBNull.Value;
            }
            // The adapter wraps the command without executing it; the query runs only when the
            // caller calls Fill, which is why the caller stores the adapter and fills it right
            // away.
            return new OracleDataAdapter(loCommand);
        }
    }
}
