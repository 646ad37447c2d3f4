/*
 * Reads exchange parameter settings for the current firm and financial year from an Oracle
 * database and returns them as a DataTable. getExchangeparameter first checks that the shared
 * connection on loVelmera is open and that a 64-bit OS is running a 64-bit process. It then builds
 * one of two SELECT statements, binds the firm, year and optional exchange code by name, and fills
 * the table through an OracleDataAdapter. For the profile query it adds a row of defaults when
 * nothing is stored. Outcomes are reported through loVelmera.gcErrormessage, with a "99~" prefix
 * plus row count on success and "01~" on failure, where the method also returns null.
 */
using System;
using System.Data;
using System.Data.Common;
using System.Reflection;
using Oracle.ManagedDataAccess.Client;
using System.Text.RegularExpressions;
using System.Data.SqlClient;



namespace AldeRia
{
    public partial class ldclasslibrary
    {
        /// <summary>
        /// This function returns datatable having regular information for required exchange
        /// </summary>
        /// <param name="tnAngleselection">1 for profile and 2 for getting selective information</param>
        /// <param name="tnDatasessionid">tn1DataSession Value</param>
        /// <param name="tcMainstring">additional clause appended to the query</param>
        /// <param name="tcSubstring">which variables</param>
        /// <param name="tcBackend">oracle or mssql</param>
        /// <param name="tcDbfalias">database aliases</param>
        /// <param name="tcExchangecode">3 letter exchange code</param>
        /// <param name="tcOperation">CM - Cash Market, FU or FO - Futures and Options, CU - Currency Derivatives</param>
        public System.Data.DataTable getExchangeparameter(int tnAngleselection, int tnDatasessionid, string tcMainstring, string tcSubstring, string tcBackend, string tcDbfalias, string tcExchangecode, string tcOperation, Velmera.ldclasslibrary loVelmera)
        {
            // Declared outside the try so the catch block can pass whatever SQL was built so far
            // to the error log.
            string lcSqlString = "";
            try
            {

                // Precondition: the caller must have opened loVelmera.gcConn beforehand. On
                // failure the method returns null and leaves the connection untouched, so callers
                // must test for null and read gcErrormessage.
                if (loVelmera.gcConn.State != ConnectionState.Open)
                {
                    loVelmera.gcErrormessage = "01~Active Connection not Established. Establish using Initconnection method Active Connection Problem";
                    return null;
                }

                // A 32-bit process on a 64-bit OS is rejected. Unlike the check above, this path
                // closes an open connection before returning null, so the caller has to reopen it
                // before any further call.
                if (Environment.Is64BitOperatingSystem == true && Environment.Is64BitProcess == false)
                {
                    loVelmera.gcErrormessage = "01~64 Bit Dll is required to run on 64 bit Operating System.";
                    if (loVelmera.gcConn.State == ConnectionState.Open)
                    {
                        loVelmera.gcConn.Close();
                    }
                    return null;
                }

                System.Data.DataTable loDatatable;
                System.Data.DataRow loNewrow;

                loDatatable = new System.Data.DataTable();
                // Set only when the exchange-code placeholder is added to the SQL, so the
                // :cExchangecode bind parameter is added later exactly when the text contains it.
                bool llFilterExchange = false;

                // Selection 1 builds the full profile query and 2 a smaller set joined with
                // Exchange. For any other value the SQL stays empty and no parameters are bound,
                // so the outcome depends on how the adapter treats empty command text.
                switch (tnAngleselection)
                {
                    case 1:





                        // Each column is aliased. The aliases are the names the default-row code
                        // below writes to and the names callers read from the returned table.
                        lcSqlString += "Select tblExchangeparameters.cFirmnumber as Firm_code, ";
                        lcSqlString += "       tblExchangeparameters.cExchangecode as Exchange, ";
                        lcSqlString += "       tblExchangeparameters.cOperation as Operation, ";
                        lcSqlString += "       tblExchangeparameters.cReinitializedcontracton as Recontract, ";
                        lcSqlString += "       tblExchangeparameters.cReinitializedbill as Rebill, ";
                        lcSqlString += "       tblExchangeparameters.cMainmember as cMainmember, ";
                        lcSqlString += "       tblExchangeparameters.cMembershipcode as cMembercode, ";
                        lcSqlString += "       tblExchangeparameters.cAuthorizedsignatory1 as Authsign1, ";
                        lcSqlString += "       tblExchangeparameters.cAuthorizedsignatory2 as Authsign2, ";
                        lcSqlString += "       tblExchangeparameters.cSebiregistrationnumber as Sebino, ";
                        lcSqlString += "       tblExchangeparameters.nServicetax as Stax, ";
                        lcSqlString += "       tblExchangeparameters.nDeliveryTurnovertax as Dttax, ";
                        lcSqlString += "       tblExchangeparameters.nJobbingTurnovertax as Jttax, ";
                        lcSqlString += "       tblExchangeparameters.nOthercharges as Othercharge, ";
                        lcSqlString += "       tblExchangeparameters.cStampon as Stampon, ";
                        lcSqlString += "       tblExchangeparameters.nJobstampcharges as Stampchg, ";
                        // Oracle DECODE returns 1 when the flag is 'Y' and 0 for anything else,
                        // including NULL. For example, cCarryForwardtaxes = 'N' or NULL gives
                        // Carrytaxes = 0. Every Decode column in both queries follows this
                        // pattern.
                        lcSqlString += "       Decode(tblExchangeparameters.cCarryForwardtaxes,'Y',1,0) as Carrytaxes, ";
                        lcSqlString += "       tblExchangeparameters.cServicetaxheader as Serviceheader, ";
                        lcSqlString += "       tblExchangeparameters.cTurnoverjobtaxheader as turnoverheaderj, ";
                        lcSqlString += "       tblExchangeparameters.cTurnoverdeltaxheader as turnoverheaderd, ";
                        lcSqlString += "       tblExchangeparameters.cOtherheader as Otherheader, ";
                        lcSqlString += "       tblExchangeparameters.cStampheader as Stampheader, ";
                        lcSqlString += "       tblExchangeparameters.cNsdlclientid as Dpid, ";
                        lcSqlString += "       Decode(tblExchangeparameters.cRoundofftax,'Y',1,0) as Roundofftax, ";
                        lcSqlString += "       tblExchangeparameters.cFayear as Fayear, ";
                        lcSqlString += "       tblExchangeparameters.cFuturesclearingcode as Futclearing, ";
                        lcSqlString += "       tblExchangeparameters.cBadlaonRealized as Badrealized, ";
                        lcSqlString += "       tblExchangeparameters.cNsdldpcode as Dpcode, ";
                        lcSqlString += "       tblExchangeparameters.cCdsldpid as Cdsldpid, ";
                        lcSqlString += "       tblExchangeparameters.cCdsldpcode as Cdsldpcode, ";
                        lcSqlString += "       Decode(tblExchangeparameters.cBrokerageservtaxincl,'Y',1,0) as Brkservincl, ";
                        lcSqlString += "       Decode(tblExchangeparameters.cClubtrade,'Y',1,0) as Clubtrade, ";
                        lcSqlString += "       tblExchangeparameters.cClublevel as Clublevel, ";
                        lcSqlString += "       tblExchangeparameters.nPreftouse as Preftouse, ";
                        lcSqlString += "       Decode(tblExchangeparameters.cParentbrokerclubtrade,'Y',1,0) as Pclubtrade, ";
                        lcSqlString += "       tblExchangeparameters.nDerivativesothercharges as nDerTranchg, ";
                        lcSqlString += "       tblExchangeparameters.nDerivativesstampcharges as nDerstampchg, ";
                        lcSqlString += "       tblExchangeparameters.nFuturescharges as nDerTot, ";
                        lcSqlString += "       Decode(tblExchangeparameters.cOtherchargesinRs,'Y',1,0) as lDerTranRs, ";
                        lcSqlString += "       Decode(tblExchangeparameters.cStampchargesinRs,'Y',1,0) as lDerStamprs, ";
                        lcSqlString += "       Decode(tblExchangeparameters.cTochargesinRs,'Y',1,0) as lDerTotrs, ";
                        lcSqlString += "       tblExchangeparameters.cCbldpid as Cbldpid, ";
                        lcSqlString += "       Decode(tblExchangeparameters.cEnableAddition,'Y',1,0) as lEnableaddition, ";
                        lcSqlString += "       tblExchangeparameters.nDeliverystampcharges as dStampchg, ";
                        lcSqlString += "       Decode(tblExchangeparameters.cContractbillcombine,'Y',1,0) as lContbillcombine, ";
                        lcSqlString += "       Decode(tblExchangeparameters.cAutocreateseries,'Y',1,0) as lAutocreate, ";
                        lcSqlString += "       Decode(tblExchangeparameters.cTochargeonstkprem,'Y',1,0) as lOptturn, ";
                        lcSqlString += "       Decode(tblExchangeparameters.cPrintbalance,'Y',1,0) as lPrintbalance, ";
                        lcSqlString += "       tblExchangeparameters.cAutocreatescrip as lAutoscripcreate, ";
                        lcSqlString += "       tblExchangeparameters.cCdslprincipalaccount as cCdslprincipal, ";
                        lcSqlString += "       tblExchangeparameters.cNsdlcmbpid as cNsdlcmbpid, ";
                        lcSqlString += "       tblExchangeparameters.cOthercmbpid as cOthercmbpid, ";
                        lcSqlString += "       Decode(tblExchangeparameters.cTaxesonMarketrate,'Y',1,0) as lTaxesonMarket, ";
                        lcSqlString += "       Decode(tblExchangeparameters.cAllowcustodianmarkup,'Y',1,0) as lAllowcustodianmarkup, ";
                        lcSqlString += "       tblExchangeparameters.cServicetaxregistrationnumber as cServicetaxregistrationnumber, ";
                        lcSqlString += "       tblExchangeparameters.cEarlypayinaccountnumber as cEarlypayinno, ";
                        lcSqlString += "       tblExchangeparameters.cInternalTerminal as cIntTerminal, ";
                        lcSqlString += "       Decode(tblExchangeparameters.cIgnoretaxesoncloseout,'Y',1,0) as lIgnoreextrataxesoncloseout, ";
                        lcSqlString += "       tblExchangeparameters.nBatid as nBatid, ";
                        lcSqlString += "       tblExchangeparameters.cCdslclearingmemberid as cCdsldpid, ";
                        lcSqlString += "       tblExchangeparameters.nSttexcashjob as nSttexcashjob, ";
                        lcSqlString += "       tblExchangeparameters.nSttexcashdel as nSttexcashdel, ";
                        lcSqlString += "       tblExchangeparameters.nSttexfutjob as nSttexfutjob, ";
                        lcSqlString += "       tblExchangeparameters.cSttcashdelheader as cSttcashdelheader, ";
                        lcSqlString += "       tblExchangeparameters.cSttcashjobheader as cSttcashjobheader, ";
                        lcSqlString += "       tblExchangeparameters.cSttderjobheader as cSttderjobheader, ";
                        lcSqlString += "       Decode(tblExchangeparameters.cOddlotdelcharge,'Y',1,0) as lOddlotdelcharge, ";
                        lcSqlString += "       tblExchangeparameters.nTminus as nTminus, ";
                        lcSqlString += "       Decode(tblExchangeparameters.cGlobalmarginseperate,'Y',1,0) as lGlobalmarginseperate, ";
                        lcSqlString += "       tblExchangeparameters.cMapinid as cMapinid, ";
                        lcSqlString += "       tblExchangeparameters.cDirector1 as Director1, ";
                        lcSqlString += "       tblExchangeparameters.cDirector2 as Director2, ";
                        lcSqlString += "       tblExchangeparameters.cDirector3 as Director3, ";
                        lcSqlString += "       tblExchangeparameters.cDirector4 as Director4, ";
                        lcSqlString += "       tblExchangeparameters.cDirector5 as Director5, ";
                        lcSqlString += "       tblExchangeparameters.cAuthorizedSignatory3 as Authsign3, ";
                        lcSqlString += "       tblExchangeparameters.cAuthorizedSignatory4 as Authsign4, ";
                        lcSqlString += "       tblExchangeparameters.nJobstampocharges as Stampochg, ";
                        lcSqlString += "       tblExchangeparameters.nDeliverystampocharges as dStampochg, ";
                        lcSqlString += "       tblExchangeparameters.nFuturesowncharges as nDerstampochg, ";
                        lcSqlString += "       Decode(tblExchangeparameters.cIgnoreBillcharges,'Y',1,0) as lIgnoreBillcharges, ";
                        lcSqlString += "       tblExchangeparameters.nOpttot as nOpttot, ";
                        lcSqlString += "       Decode(tblExchangeparameters.cBookequalbrokerage,'Y',1,0) as lBookequalbrokerage, ";
                        lcSqlString += "       tblExchangeparameters.cFmcmembership as cFmcmembership, ";
                        lcSqlString += "       Decode(tblExchangeparameters.cTradingmemberexist,'Y',1,0) as lTradingmemberexist, ";
                        lcSqlString += "       tblExchangeparameters.nCesscharges as nCesscharges, ";
                        lcSqlString += "       tblExchangeparameters.nServtaxonTurn as nServtaxonTurn, ";
                        lcSqlString += "       tblExchangeparameters.nServtaxonothers as nServtaxonothers, ";
                        lcSqlString += "       tblExchangeparameters.cComplianceOfficer as cComplianceofficer, ";
                        lcSqlString += "       tblExchangeparameters.cComplianceEmailid as cComplianceEmailid, ";
                        lcSqlString += "       tblExchangeparameters.cComplianceContact as cCompalianceContract, ";
                        lcSqlString += "       tblExchangeparameters.cExchangeemailid as cExchangeemailid, ";
                        lcSqlString += "       tblExchangeparameters.nVatcharges as nVatcharges, ";
                        lcSqlString += "       tblExchangeparameters.cVatheader as cVatheader, ";
                        lcSqlString += "       tblExchangeparameters.cSqoffCtclTerminalid as cSqoffCtclTerminalid, ";
                        lcSqlString += "       tblExchangeParameters.nSttexOptjob as nSttexOptjob, ";
                        lcSqlString += "       tblExchangeParameters.cSttOptJobheader as cSttOptJobheader, ";
                        lcSqlString += "       tblExchangeParameters.nStteqOriented as nStteqOriented, ";
                        lcSqlString += "       tblExchangeParameters.cStteqOrientedheader as cSttEqOrientedheader, ";
                        lcSqlString += "       tblExchangeParameters.nAgriFuturescharges as nAgriFuturescharges, ";
                        lcSqlString += "       tblExchangeparameters.nBondJobstampcharges as nBondJobstampcharges, ";
                        lcSqlString += "       tblExchangeparameters.nBondDeliverystampcharges as nBonddeliverystampcharges, ";
                        lcSqlString += "       tblExchangeparameters.nBondJobstampocharges as nBondJobstampocharges, ";
                        lcSqlString += "       tblExchangeparameters.nBondDeliverystampocharges as nBonddeliverystampocharges, ";
                        lcSqlString += "       tblExchangeparameters.nKkcesscharges as nKkcesscharges, ";
                        lcSqlString += "       tblExchangeparameters.cSlbmEarlypayinaccnumber as cSlbmEarlypayinaccnumber, ";
                        lcSqlString += "       tblExchangeparameters.cSlbmCdslpoolaccount as cSlbmCdslpoolaccount, ";
                        lcSqlString += "       Tblexchangeparameters.cSttrightsorientedheader as cSttrightsorientedheader , ";
                        lcSqlString += "       Tblexchangeparameters.nSttrightsoriented  as nSttrightsoriented, ";
                        lcSqlString += "       tblExchangeparameters.cSlbmcmbpid as cSlbmcmbpid, ";
                        lcSqlString += "       tblExchangeparameters.nCmtmIndicator as nCmtmIndicator, ";
                        lcSqlString += "       tblExchangeparameters.nOptionsstampcharges as nOptionsstampcharges, ";
                        lcSqlString += "       tblExchangeparameters.cPcmid as cPcmid ";
                        // The table is aliased to its own name, so the qualified column references
                        // above resolve against this alias.
                        lcSqlString += "From tblExchangeparameters tblExchangeparameters ";
                        // :cFirmnumber and :cFayear are Oracle named placeholders. Both appear in
                        // each case, and their values are bound after the switch.
                        lcSqlString += "     Where tblExchangeparameters.cFirmnumber=:cFirmnumber ";
                        lcSqlString += "       and tblExchangeparameters.cFayear=:cFayear ";
                        // A blank or all-space code adds no exchange filter, so every exchange row
                        // for the firm and year is returned. A null code throws on Trim and ends
                        // in the catch block.
                        if (tcExchangecode.Trim() != string.Empty)
                        {
                            lcSqlString += "and tblExchangeparameters.cExchangecode=:cExchangecode ";
                            llFilterExchange = true;
                        }
                        // tcMainstring is appended verbatim after the filters. The previous
                        // fragment ends with a space, so the caller's text can start directly with
                        // further conditions or an ORDER BY, and an empty string leaves the query
                        // unchanged.
                        lcSqlString += tcMainstring;
                        break;

                    case 2:
                        // Returns a smaller set of columns for each exchange, plus a contract
                        // segment derived from the Exchange table.
                        lcSqlString += "Select tblExchangeparameters.cExchangecode as Exchange, ";
                        lcSqlString += "       tblExchangeparameters.cOperation as Operation, ";
                        // The WHEN branches are tested in order. A permitted segment of 'C' yields
                        // 'CM' even when Operation is 'MC'. Otherwise Operation MC, XC, UC or FX
                        // yields 'CDS', and everything else yields 'FO'. For example, segment 'F'
                        // with Operation 'FX' gives 'CDS'.
                        lcSqlString += "       Case ";
                        lcSqlString += "          When Exchange.cSegmentPermitted='C' then ";
                        lcSqlString += "               'CM' ";
                        lcSqlString += "          When Exchange.Operation='MC' or Exchange.Operation='XC' or Exchange.Operation='UC' or Exchange.Operation='FX' then ";
                        lcSqlString += "               'CDS' ";
                        lcSqlString += "          else ";
                        lcSqlString += "               'FO' ";
                        lcSqlString += "       end as cContsegment, ";
                        lcSqlString += "       tblExchangeparameters.cDirector1 as Director1, ";
                        lcSqlString += "       tblExchangeparameters.cDirector2 as Director2, ";
                        lcSqlString += "       tblExchangeparameters.cDirector3 as Director3, ";
                        lcSqlString += "       tblExchangeparameters.cDirector4 as Director4, ";
                        lcSqlString += "       tblExchangeparameters.cDirector5 as Director5, ";
                        lcSqlString += "       tblExchangeparameters.cFmcmembership as cFmcmembership, ";
                        lcSqlString += "       tblExchangeparameters.cMembershipcode as cMembercode, ";
                        lcSqlString += "       tblExchangeparameters.cAuthorizedsignatory1 as Authsign1, ";
                        lcSqlString += "       tblExchangeparameters.cAuthorizedsignatory2 as Authsign2, ";
                        lcSqlString += "       tblExchangeparameters.cSebiregistrationnumber as Sebino, ";
                        lcSqlString += "       tblExchangeparameters.cFuturesclearingcode as Futclearing, ";
                        lcSqlString += "       Decode(tblExchangeparameters.cPrintbalance,'Y',1,0) as lPrintbalance, ";
                        lcSqlString += "       tblExchangeparameters.cServicetaxregistrationnumber as cServicetaxregistrationnumber, ";
                        lcSqlString += "       tblExchangeparameters.cNsdlcmbpid as cNsdlcmbpid, ";
                        lcSqlString += "       tblExchangeparameters.cAuthorizedSignatory3 as Authsign3, ";
                        lcSqlString += "       tblExchangeparameters.cAuthorizedSignatory4 as Authsign4, ";
                        lcSqlString += "       tblExchangeparameters.nServicetax as Servicetax, ";
                        lcSqlString += "       tblExchangeparameters.nCesscharges as nCesscharges, ";
                        lcSqlString += "       tblExchangeparameters.nKkcesscharges as nKkcesscharges ";
                        // The comma join together with the two equality conditions below acts as
                        // an inner join. Parameter rows without a matching Exchange row on firm
                        // number and code are left out of the result.
                        lcSqlString += "From tblExchangeparameters tblExchangeparameters,Exchange Exchange ";
                        lcSqlString += "     Where tblExchangeparameters.cFirmnumber=:cFirmnumber ";
                        lcSqlString += "       and tblExchangeparameters.cFayear=:cFayear ";
                        lcSqlString += "       and tblExchangeparameters.cFirmnumber=Exchange.Firmnumber ";
                        lcSqlString += "       and tblExchangeparameters.cExchangecode=Exchange.Code ";
                        if (tcExchangecode.Trim() != string.Empty)
                        {
                            lcSqlString += "and tblExchangeparameters.cExchangecode=:cExchangecode ";
                            llFilterExchange = true;
                        }
                        lcSqlString += tcMainstring;
                        break;
                }
                // The query uses Oracle syntax (DECODE, :name placeholders), and the adapter runs
                // it on the shared connection held by loVelmera.
                OracleDataAdapter loDataadapter = new OracleDataAdapter(lcSqlString, loVelmera.gcConn);
                if (tnAngleselection == 1 || tnAngleselection == 2)
                {
                    // ODP.NET binds by position by default. With BindByName each value goes to its
                    // placeholder by name, so the order of the Add calls does not matter, and the
                    // optional exchange parameter can be added last.
                    loDataadapter.SelectCommand.BindByName = true;
                    // Firm number and financial year come from the session state on loVelmera, not
                    // from the method arguments. Both are bound as Oracle CHAR.
                    loDataadapter.SelectCommand.Parameters.Add("cFirmnumber", OracleDbType.Char).Value = loVelmera.gcFirmnumber;
                    loDataadapter.SelectCommand.Parameters.Add("cFayear", OracleDbType.Char).Value = loVelmera.gcFinancialyear;
                    if (llFilterExchange)
                    {
                        // The value bound is the argument as passed. Only the emptiness test above
                        // uses the trimmed form.
                        loDataadapter.SelectCommand.Parameters.Add("cExchangecode", OracleDbType.Char).Value = tcExchangecode;
                    }
                }
                // The adapter is stored on loVelmera before Fill runs, so it is already assigned
                // even if Fill throws.
                loVelmera.moDataadapter = loDataadapter;

                // With the default MissingSchemaAction.Add, Fill creates the table's columns from
                // the result schema even when no rows come back, and the default row below depends
                // on this. Oracle upper-cases unquoted aliases, so columns arrive with names such
                // as FIRM_CODE.
                loDataadapter.Fill(loDatatable);

                // Only the profile selection gets a default row. For selection 2, an empty result
                // is returned as an empty table with "99~0".
                if (loDatatable.Rows.Count == 0 && tnAngleselection == 1)
                {
                    // Assignments below use mixed-case names such as "Firm_code" and "AuthSign1".
                    // DataColumnCollection falls back to a case-insensitive match when there is no
                    // exact one, so they resolve to the upper-case Oracle columns.
                    loNewrow = loDatatable.NewRow();
                    loNewrow["Firm_code"] = " ";
                    // Exchange and Operation echo the requested arguments, and Fayear takes the
                    // session financial year, so the placeholder row still carries the key that
                    // was asked for.
                    loNewrow["Exchange"] = tcExchangecode;
                    loNewrow["Operation"] = tcOperation;
                    loNewrow["Recontract"] = "Year";
                    // Stampon is assigned again further down. The row keeps the later value,
                    // "Both".
                    loNewrow["Stampon"] = "Jobbing";
                    loNewrow["Fayear"] = loVelmera.gcFinancialyear;
                    loNewrow["Rebill"] = "N";
                    loNewrow["cMainmember"] = "Y";
                    // Text columns get a single space and numeric or flag columns get 0. DataRow
                    // converts each value to the column's type when it is assigned.
                    loNewrow["cMembercode"] = " ";
                    loNewrow["AuthSign1"] = " ";
                    loNewrow["AuthSign2"] = " ";
                    loNewrow["Sebino"] = " ";
                    // The integer 0 is converted to the column's numeric type, for example the
                    // decimal Oracle NUMBER columns return.
                    loNewrow["Stax"] = 0;
                    loNewrow["Dttax"] = 0;
                    loNewrow["Jttax"] = 0;
                    loNewrow["Othercharge"] = 0;
                    loNewrow["Stampon"] = "Both";
                    loNewrow["Stampchg"] = 0;
                    loNewrow["Carrytaxes"] = 0;
                    loNewrow["Serviceheader"] = " ";
                    loNewrow["turnoverheaderj"] = " ";
                    loNewrow["turnoverheaderd"] = " ";
                    loNewrow["Otherheader"] = " ";
                    loNewrow["Stampheader"] = " ";
                    loNewrow["Dpid"] = " ";
                    loNewrow["Roundofftax"] = 0;
                    loNewrow["Futclearing"] = " ";
                    loNewrow["Badrealized"] = "N";
                    loNewrow["Dpcode"] = " ";
                    loNewrow["Cdsldpid"] = " ";
                    loNewrow["Cdsldpcode"] = " ";
                    loNewrow["Brkservincl"] = 0;
                    loNewrow["ClubTrade"] = 0;
                    loNewrow["Clublevel"] = "I";
                    loNewrow["Preftouse"] = 0;
                    loNewrow["Pclubtrade"] = 0;
                    loNewrow["nDerTranchg"] = 0;
                    loNewrow["nDerStampchg"] = 0;
                    loNewrow["nDerTot"] = 0;
                    loNewrow["lDerTranrs"] = 0;
                    loNewrow["lDerStamprs"] = 0;
                    loNewrow["lDerTotrs"] = 0;
                    loNewrow["Cbldpid"] = " ";
                    loNewrow["lEnableaddition"] = 0;
                    loNewrow["dStampchg"] = 0;
                    loNewrow["lContbillcombine"] = 0;
                    loNewrow["lAutocreate"] = 0;
                    loNewrow["lOptturn"] = 0;
                    loNewrow["lPrintbalance"] = 0;
                    loNewrow["lAutoscripcreate"] = 0;
                    loNewrow["cCdslprincipal"] = " ";
                    loNewrow["cNsdlcmbpid"] = " ";
                    loNewrow["cOthercmbpid"] = " ";
                    loNewrow["lTaxesonMarket"] = 0;
                    loNewrow["lAllowcustodianmarkup"] = 0;
                    loNewrow["cServicetaxregistrationnumber"] = " ";
                    loNewrow["cEarlypayinno"] = " ";
                    loNewrow["cIntTerminal"] = " ";
                    loNewrow["lIgnoreextrataxesoncloseout"] = 0;
                    loNewrow["nBatid"] = 0;
                    loNewrow["cCdsldpid"] = " ";
                    loNewrow["nSttexcashjob"] = 0;
                    loNewrow["nSttexcashdel"] = 0;
                    loNewrow["nSttexfutjob"] = 0;
                    loNewrow["cSttcashdelheader"] = " ";
                    loNewrow["cSttcashjobheader"] = " ";
                    loNewrow["cSttderjobheader"] = " ";
                    loNewrow["lOddlotdelcharge"] = 0;
                    loNewrow["nTminus"] = 0;
                    loNewrow["lGlobalmarginseperate"] = 0;
                    loNewrow["cMapinid"] = " ";
                    loNewrow["Director1"] = " ";
                    loNewrow["Director2"] = " ";
                    loNewrow["Director3"] = " ";
                    loNewrow["Director4"] = " ";
                    loNewrow["Director5"] = " ";
                    loNewrow["Authsign3"] = " ";
                    loNewrow["Authsign4"] = " ";
                    loNewrow["Stampochg"] = 0;
                    loNewrow["dStampochg"] = 0;
                    loNewrow["nDerstampochg"] = 0;
                    loNewrow["lIgnoreBillcharges"] = 0;
                    loNewrow["nOpttot"] = 0;
                    loNewrow["lBookequalbrokerage"] = 0;
                    loNewrow["cFmcmembership"] = " ";
                    loNewrow["lTradingmemberexist"] = 0;
                    loNewrow["nCesscharges"] = 0;
                    loNewrow["nServtaxonTurn"] = 0;
                    loNewrow["nServtaxonothers"] = 0;
                    loNewrow["cComplianceofficer"] = " ";
                    loNewrow["cComplianceEmailid"] = " ";
                    loNewrow["cCompalianceContract"] = " ";
                    loNewrow["cExchangeemailid"] = " ";
                    loNewrow["nVatcharges"] = 0;
                    loNewrow["cVatheader"] = " ";
                    loNewrow["cSqoffCtclTerminalid"] = " ";
                    loNewrow["nSttexOptjob"] = 0;
                    loNewrow["cSttOptJobheader"] = " ";
                    loNewrow["nStteqOriented"] = 0;
                    loNewrow["cStteqOrientedheader"] = " ";
                    loNewrow["nAgriFuturescharges"] = 0;
                    loNewrow["nBondjobstampcharges"] = 0;
                    loNewrow["nBonddeliverystampcharges"] = 0;
                    loNewrow["nBondjobstampocharges"] = 0;
                    loNewrow["nBonddeliverystampocharges"] = 0;
                    loNewrow["nKkcesscharges"] = 0;
                    loNewrow["cSlbmEarlypayinaccnumber"] = " ";
                    loNewrow["cSlbmCdslpoolaccount"] = " ";
                    loNewrow["cSttrightsorientedheader"] = " ";
                    loNewrow["nSttrightsoriented"] = 0;
                    loNewrow["cSlbmcmbpid"] = " ";
                    loNewrow["nCmtmIndicator"] = 0;
                    loNewrow["nOptionsstampcharges"] = 0;
                    // Any column not named in these assignments stays DBNull in the default row.
                    loNewrow["cPcmid"] = " ";



                    // After this Add the table holds exactly one row, so the success message below
                    // reads "99~1" for a firm and year with no stored parameters.
                    loDatatable.Rows.Add(loNewrow);
                }
                // Success report: for example, three exchanges found for the firm and year gives
                // "99~3".
                loVelmera.gcErrormessage = "99~" + loDatatable.Rows.Count.ToString();
                return loDatatable;
            }
            catch (Exception ex)
            {
                // Stays 0 when the stack trace carries no ":line" text, for example when no symbol
                // information is available.
                int lnLine = 0;
                if (Regex.IsMatch(ex.StackTrace, ":line"))
                {
                    // Index is the position of the first ":line" occurrence. A trace line always
                    // has frame text before it, so a real match is at a position above 0.
                    if (Regex.Match(ex.StackTrace, ":line").Index > 0)
                    {
                        lnLine = Convert.ToInt32(Regex.Match(ex.StackTrace, @":line (\d+)").Groups[1].Value);
                    }
                }
                // Builds the "01~" failure text. The method name and "Line :" are joined with no
                // separator, for example "Method : getExchangeparameterLine : 243".
                loVelmera.gcErrormessage = "01~Error Description : " + ex.Message + Environment.NewLine + "Method : " + System.Reflection.MethodBase.GetCurrentMethod().Name + "Line : " + lnLine;

                // The log receives the stack trace, the composed message, the firm number and the
                // SQL text as built at the moment of failure.
                loVelmera.WriteToErrorLog("getExchangeParameter", ex.StackTrace, loVelmera.gcErrormessage, loVelmera.gcFirmnumber, " ", lcSqlString);
                // The connection is closed on any exception. Later calls then stop at the
                // open-connection check until the caller reconnects.
                if (loVelmera.gcConn.State == ConnectionState.Open)
                {
                    loVelmera.gcConn.Close();
                }
                // Callers get null on every failure path and must read gcErrormessage for the
                // reason.
                return null;
            }
        }
    }
}
