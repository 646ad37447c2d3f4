/*
 * Reads the firm's setup parameters for one financial year from an Oracle database, and records
 * statistics about an imported file. There are two setup readers: getsetupparameters reads
 * tblSetupparameters and getsetupparameterschkrmkr reads tblSetupparameterchkrmkr. Both select the
 * same aliases in the same order, so callers can read either result by the same column names. All
 * three methods use the shared connection gcConn and the shared adapter field moDataadapter. They
 * report status through gcErrormessage, or through their return value, as a "code~text" string
 * where "01~" means failure and "99~" means success.
 */
using System;
using System.Data;
using System.Linq;
using System.Text.RegularExpressions;

using System.Reflection;
using Oracle.ManagedDataAccess.Client;


namespace Velmera
{
    public partial class ldclasslibrary
    {
        /// <summary>
        /// Holds the status text of the last call as "code~text". "01~..." marks a failure or an
        /// empty result, and "99~" followed by a row count marks a successful setup read.
        /// setUserImportFilesstat writes it only when it fails.
        /// </summary>
        public string gcErrormessage;
        /// <summary>
        /// Firm key bound as :cFirmnumber in both setup queries and passed to WriteToErrorLog. It
        /// must be set before either setup reader is called; if it is null, DBNull is bound and the
        /// equality filter matches no row.
        /// </summary>
        public string gcFirmnumber;

        /// <summary>
        /// Returns the tblSetupparameters rows for gcFirmnumber and gcFinancialyear, or null when
        /// the connection is not open, the process bitness check fails or the query throws. An
        /// empty table comes back non-null, with an "01~" message. On success this method leaves
        /// gcConn open, unlike getsetupparameterschkrmkr, which closes it before returning.
        /// </summary>
        public System.Data.DataTable getsetupparameters(int tnDatasessionid, int tnAngleselection)
        {
            string lcFirmnumber = string.Empty;
            System.Data.DataTable loDatatable;
            string lcQry;
            int lnLinenumber;

            try
            {
                // Checked before anything else so that a closed connection gives a readable "01~"
                // message instead of an exception from the adapter.
                if (gcConn.State != System.Data.ConnectionState.Open)
                {
                    gcErrormessage = "01~Active Connection not Established. Establish using Initconnection method Active Connection Problem";
                    return null;
                }

                // Rejects a 32-bit process on a 64-bit OS. In that case the connection is also
                // closed, so later calls fail the open-connection check until it is reopened.
                if (Environment.Is64BitOperatingSystem == true && Environment.Is64BitProcess == false)
                {
                    gcErrormessage = "01~64 Bit Dll is required to run on 64 bit Operating System.";
                    if (gcConn.State == System.Data.ConnectionState.Open)
                    {
                        gcConn.Close();

                    }

                    return null;
                }



                // A fresh table per call, so the rows and columns of a previous read are never
                // mixed into this result.
                loDatatable = new System.Data.DataTable();

                lcQry = string.Empty;

                // The column aliases become the DataTable column names that callers read. Renaming
                // an alias here, or in the checker/maker query, breaks lookups by that name.
                lcQry += "Select tblSetupparameters.cfirmnumber as Firm_Code, ";
                lcQry += "       tblSetupparameters.cbackupdrive as Backupdrive, ";
                lcQry += "       tblSetupparameters.cRundate as Rundate, ";
                lcQry += "       tblSetupparameters.cRuntime as Runtime, ";
                lcQry += "       tblSetupparameters.chelpon as Helpon, ";
                lcQry += "       tblSetupparameters.cCity as City, ";
                lcQry += "       tblSetupparameters.cjurisdiction as Jurisdiction, ";
                lcQry += "       tblSetupparameters.cContractbillheader as Contbillhead, ";
                lcQry += "       tblSetupparameters.cTradetimeprint as Tradetimeprint, ";
                lcQry += "       tblSetupparameters.dfinancialstartdate as Finstartdate, ";
                lcQry += "       tblSetupparameters.dFinancialenddate as Finenddate, ";
                lcQry += "       tblSetupparameters.cPrt80132 as Prt80132, ";
                lcQry += "       tblSetupparameters.dldstartdate as Ldstartdate,";
                lcQry += "       tblSetupparameters.dldenddate as Ldenddate, ";
                lcQry += "       tblSetupparameters.cDosprintout as Dosprintout, ";
                lcQry += "       tblSetupparameters.cfayear as Fayear,";
                lcQry += "       tblSetupparameters.cPangir as Pangir, ";
                lcQry += "       tblSetupparameters.clastpage as Llastpage, ";
                // In Oracle, trim of an all-blank value yields NULL, and nvl turns that NULL into
                // a single space. These columns therefore come back as at least " " rather than
                // DBNull. Columns selected without nvl can still be DBNull.
                lcQry += "       nvl(trim(tblSetupparameters.cFinstatement1),' ') as cfinstatement1, ";
                lcQry += "       nvl(trim(tblSetupparameters.cFinstatement2),' ') as cfinstatement2, ";
                lcQry += "       nvl(trim(tblSetupparameters.cfinstatement3),' ') as cfinstatement3, ";
                lcQry += "       nvl(trim(tblSetupparameters.cfinstatement4),' ') as cfinstatement4,";
                lcQry += "       nvl(trim(tblSetupparameters.cFinstatement5),' ') as cfinstatement5, ";
                lcQry += "       tblSetupparameters.cSpecial as Lspecial, ";
                lcQry += "       tblSetupparameters.caspemail as caspemail,";
                lcQry += "       tblSetupparameters.cNewversion as Lnewversion, ";
                lcQry += "       nvl(trim(tblSetupparameters.cfinstatement6),' ') as cfinstatement6, ";
                lcQry += "       nvl(trim(tblSetupparameters.cfinstatement7),' ') as cfinstatement7, ";
                lcQry += "       nvl(trim(tblSetupparameters.cFinstatement8),' ') as Cfinstatement8, ";
                lcQry += "       tblSetupparameters.cdmarksame as Ldmarksame, ";
                lcQry += "       tblSetupparameters.croundoffnetamount as Lroundoffnetamount, ";
                lcQry += "       tblSetupparameters.cTurnoverbrokjv as Lturnoverbrokjv, ";
                lcQry += "       tblSetupparameters.cExcludeauction as Lexcludeauction, ";
                lcQry += "       tblSetupparameters.cContractgenerationatend as Lcontractgenerationatend,";
                lcQry += "       tblSetupparameters.cHdfcepay as Chdfcepay, ";
                lcQry += "       tblSetupparameters.cignoreprodr as Lignoreprodr, ";
                lcQry += "       tblSetupparameters.cmarginacrosscompanies as Lmarginacrosscompanies,";
                lcQry += "       tblSetupparameters.cHyperthreadedmode as Lhyperthreadedmode, ";
                lcQry += "       nvl(trim(tblSetupparameters.cwebsite),' ') as cwebsite, ";
                lcQry += "       tblSetupparameters.callowspecialjv as Lallowspecialjv,";
                lcQry += "       tblSetupparameters.cPoastockacrosscompanies as Lpoastockacrosscompanies, ";
                lcQry += "       tblSetupparameters.cpartnershipfirm as Lpartnershipfirm, ";
                lcQry += "       tblSetupparameters.cldcdslbackoffice as Lldcdslbackoffice,";
                lcQry += "       tblSetupparameters.cLdnsdlbackoffice as Lldnsdlbackoffice, ";
                lcQry += "       tblSetupparameters.cbillabove10000 as Lbillabove10000, ";
                lcQry += "       nvl(trim(tblSetupparameters.cdemstatement1),' ') as cdemstatement1,";
                lcQry += "       nvl(trim(tblSetupparameters.cDemstatement2),' ') as cdemstatement2, ";
                lcQry += "       nvl(trim(tblSetupparameters.cdemstatement3),' ') as cdemstatement3, ";
                lcQry += "       tblSetupparameters.cproductseperatebrokerage as Lproductseperatebrokerage,";
                lcQry += "       tblSetupparameters.nNbfcnetworth as Nnbfcnetworth, ";
                lcQry += "       tblSetupparameters.Nnbfcclientlimit as Nnbfcclientlimit, ";
                lcQry += "       tblSetupparameters.Nnbfcminimumbalance as Nnbfcminimumbalance,";
                lcQry += "       tblSetupparameters.nNbfcbreakupvalue as Nnbfcbreakupvalue, ";
                lcQry += "       tblSetupparameters.cnfdstarttime as cnfdstarttime, ";
                lcQry += "       tblSetupparameters.cnfdendtime as cnfdendtime,";
                lcQry += "       tblSetupparameters.dglobalstartdate as dglobalstartdate, ";
                lcQry += "       tblSetupparameters.Dglobalenddate as dglobalenddate, ";
                lcQry += "       tblSetupparameters.casiansegmentaccount as casiansegmentaccount,";
                lcQry += "       tblSetupparameters.cChangemasteracctposting as Lchangemasteracctposting, ";
                lcQry += "       tblSetupparameters.cmaintainscripwisecharges as Lmaintainscripwisecharges, ";
                lcQry += "       nvl(trim(tblSetupparameters.cemailid),' ') as cemailid,";
                lcQry += "       tblSetupparameters.cInstitutionbrokercode as cinstitutionbrokercode, ";
                lcQry += "       nvl(trim(tblSetupparameters.cstppathforft),' ') as cstppathforft, ";
                lcQry += "       nvl(trim(tblSetupparameters.cstppathfornsdl),' ') as cstppathfornsdl,";
                lcQry += "       nvl(trim(tblSetupparameters.cStppathfornseit),' ') as cstppathfornseit, ";
                lcQry += "       nvl(trim(tblSetupparameters.ccountryname),' ') as cCountryname, ";
                lcQry += "       tblSetupparameters.nAllowmultilogin as nAllowmultilogin,";
                lcQry += "       tblSetupparameters.nAllowsinglesignon as nallowsinglesignon, ";
                lcQry += "       tblSetupparameters.nallowsinglesession as nallowsinglesession, ";
                lcQry += "       tblSetupparameters.Nsmsprovider as Nsmsprovider,";
                lcQry += "       nvl(trim(tblSetupparameters.cAsianfosegmentaccount),' ') as casianfosegmentaccount, ";
                lcQry += "       nvl(trim(tblSetupparameters.casiancursegmentaccount),' ') as casiancursegmentaccount,";
                lcQry += "       tblSetupparameters.ckracompanycode as cKracompanycode, ";
                lcQry += "       nvl(trim(tblSetupparameters.cMarstatement1),' ') as cMarstatement1, ";
                lcQry += "       nvl(trim(tblSetupparameters.cMarstatement2),' ') as cMarstatement2, ";
                lcQry += "       nvl(trim(tblSetupparameters.cMarstatement3),' ') as cMarstatement3, ";
                lcQry += "       nvl(trim(tblSetupparameters.cMarstatement4),' ') as cMarstatement4, ";
                lcQry += "       nvl(trim(tblSetupparameters.cMarstatement5),' ') as cMarstatement5, ";
                lcQry += "       tblSetupparameters.cOmgeobrokeracronym as cOmgeobrokeracronym, ";
                lcQry += "       nvl(trim(tblSetupparameters.cStppathforderft),' ') as cStppathforderft, ";
                lcQry += "       nvl(trim(tblSetupparameters.cStppathfordernsdl),' ') as cStppathfordernsdl, ";
                lcQry += "       nvl(trim(tblSetupparameters.cStppathfordernseit),' ') as cStppathfordernseit, ";
                lcQry += "       nvl(trim(tblSetupparameters.cStppathforomgeoder),' ') as cStppathforomgeoder, ";
                lcQry += "       nvl(trim(tblSetupparameters.cStppathforomgeocash),' ') as cStppathforomgeocash, ";
                lcQry += "       nvl(trim(tblSetupparameters.cOmgeomachineid),' ') as cOmgeomachineid, ";
                lcQry += "       tblSetupparameters.cNsdlKracompanycode as cNsdlKracompanycode, ";
                lcQry += "       tblSetupparameters.cDotexKracompanycode as cDotexKracompanycode, ";
                lcQry += "       tblSetupparameters.cPathforcams as cPathforcams, ";
                lcQry += "       tblSetupparameters.cCinnumber as cCinnumber, ";
                lcQry += "       tblSetupparameters.cDelrequestendtime as cDelrequestendtime, ";
                lcQry += "       tblSetupparameters.cChequepath as cChequePath, ";
                lcQry += "       tblSetupparameters.cNeftPath as cNeftPath, ";
                lcQry += "       tblSetupparameters.cTransferpath as cTransferPath, ";
                lcQry += "       tblSetupparameters.cFicode as cFicode, ";
                lcQry += "       tblSetupparameters.cRegioncode as cRegioncode, ";
                lcQry += "       tblSetupparameters.cBranchcode as cBranchcode, ";
                lcQry += "       tblSetupparameters.cIpvorgcode as cIpvorgcode, ";
                lcQry += "       tblSetupparameters.cEmpcode as cEmpcode, ";
                lcQry += "       tblSetupparameters.cDemstatement4 as cDemstatement4, ";
                lcQry += "       tblSetupparameters.nSebimtfnetworth as nSebimtfnetworth, ";
                lcQry += "       tblSetupparameters.cIgnorepanverification as cIgnorePanverification, ";
                lcQry += "       tblSetupparameters.cPledgerequeststarttime as cPledgerequeststarttime, ";
                lcQry += "       tblSetupparameters.cPledgerequestendtime as cPledgerequestendtime ";
                lcQry += "From tblSetupparameters tblSetupparameters ";
                // Both filters are bind variables, so the firm and year values are never spliced
                // into the SQL text. A firm and year pair normally gives one row, but every
                // matching row is returned.
                lcQry += "     Where tblSetupparameters.cFirmnumber=:cFirmnumber ";
                lcQry += "       and tblSetupparameters.cFayear=:cFayear ";

                // Replaces the shared adapter field. Any other method that later uses
                // moDataadapter sees this adapter until it assigns a new one.
                moDataadapter = new OracleDataAdapter(lcQry, gcConn);
                // Without BindByName, Oracle binds these parameters by position. The Add order
                // must match the order of :cFirmnumber and :cFayear in the SQL text.
                moDataadapter.SelectCommand.Parameters.Add("cFirmnumber", OracleDbType.Char).Value = (object)this.gcFirmnumber ?? DBNull.Value;
                moDataadapter.SelectCommand.Parameters.Add("cFayear", OracleDbType.Char).Value = (object)this.gcFinancialyear ?? DBNull.Value;
                // Fill opens no transaction and adds one column per alias. The connection is
                // already open, so Fill leaves it open afterwards.
                moDataadapter.Fill(loDatatable);

                // Zero rows still returns the empty table, so callers must check gcErrormessage or
                // Rows.Count, not just null. For example, one row gives "99~1" and no rows gives
                // "01~Setup Parameters has not been Specified".
                if (loDatatable.Rows.Count == 0)
                    gcErrormessage = "01~Setup Parameters has not been Specified";
                else
                    gcErrormessage = "99~" + loDatatable.Rows.Count.ToString();

                // The caller gets the table together with the status in gcErrormessage; the return
                // value alone does not distinguish a found row from an empty result.
                return loDatatable;
            }
            catch (Exception loException)
            {
                // The reported line stays 0 unless the stack trace carries line information.
                lnLinenumber = 0;

                // The line number is taken from the digits after the first ":line ". A trace with
                // ":line 42" gives 42. Without line info in the trace it stays 0.
                if (Regex.IsMatch(loException.StackTrace, ":line"))
                {
                    // A match at index 0, meaning the trace starts with ":line", is skipped and
                    // leaves the line at 0.
                    if (Regex.Match(loException.StackTrace, ":line").Index > 0)
                    {
                        lnLinenumber = Convert.ToInt32(Regex.Match(loException.StackTrace, @":line (\d+)").Groups[1].Value);
                    }
                }

                // The pieces are joined without a separator before "Line", so the text reads for
                // example "Method : getsetupparametersLine : 161". The method name comes from
                // reflection at run time.
                gcErrormessage = "01~Error Description : " + loException.Message
                                 + System.Environment.NewLine
                                 + "Method : " + System.Reflection.MethodBase.GetCurrentMethod().Name
                                 + "Line : " + lnLinenumber;

                // The last argument is lcFirmnumber, which is never assigned in this method and so
                // is always the empty string here.
                WriteToErrorLog("getSetupParameters", loException.StackTrace, gcErrormessage, gcFirmnumber, " ", lcFirmnumber);
                // An exception closes the connection, so the next call of any of these methods
                // needs the connection reopened first.
                if (gcConn.State == System.Data.ConnectionState.Open)
                {
                    gcConn.Close();

                }

                return null;
            }

        }


        /// <summary>
        /// Same read as getsetupparameters, but from tblSetupparameterchkrmkr, with the same
        /// aliases in the same order, so callers can treat both results alike. It differs in
        /// closing gcConn after a successful read, and in selecting most text columns without
        /// nvl/trim, so those can come back as DBNull or with padding. Its error log receives the
        /// query text instead of a firm value.
        /// </summary>
        public System.Data.DataTable getsetupparameterschkrmkr(int tnDatasessionid, int tnAngleselection)
        {
            System.Data.DataTable loDatatable;
            string lcQry = string.Empty;
            int lnLinenumber;

            try
            {
                if (gcConn.State != System.Data.ConnectionState.Open)
                {
                    gcErrormessage = "01~Active Connection not Established. Establish using Initconnection method Active Connection Problem";
                    return null;
                }

                // Same bitness rule as the first reader: a 32-bit process on a 64-bit OS closes
                // the connection and returns null.
                if (Environment.Is64BitOperatingSystem == true && Environment.Is64BitProcess == false)
                {
                    gcErrormessage = "01~64 Bit Dll is required to run on 64 bit Operating System.";
                    if (gcConn.State == System.Data.ConnectionState.Open)
                    {
                        gcConn.Close();

                    }

                    return null;
                }


                loDatatable = new System.Data.DataTable();

                // lcQry starts as string.Empty, so the query is built by appending from the first
                // line.
                lcQry += "Select tblSetupparameterchkrmkr.cfirmnumber as Firm_Code, ";
                lcQry += "       tblSetupparameterchkrmkr.cbackupdrive as Backupdrive, ";
                lcQry += "       tblSetupparameterchkrmkr.cRundate as Rundate, ";
                lcQry += "       tblSetupparameterchkrmkr.cRuntime as Runtime, ";
                lcQry += "       tblSetupparameterchkrmkr.chelpon as Helpon, ";
                lcQry += "       tblSetupparameterchkrmkr.cCity as City, ";
                lcQry += "       tblSetupparameterchkrmkr.cjurisdiction as Jurisdiction, ";
                lcQry += "       tblSetupparameterchkrmkr.cContractbillheader as Contbillhead, ";
                lcQry += "       tblSetupparameterchkrmkr.ctradetimeprint as Tradetimeprint, ";
                lcQry += "       tblSetupparameterchkrmkr.dfinancialstartdate as Finstartdate, ";
                lcQry += "       tblSetupparameterchkrmkr.dfinancialenddate as Finenddate, ";
                lcQry += "       tblSetupparameterchkrmkr.cPrt80132 as Prt80132, ";
                lcQry += "       tblSetupparameterchkrmkr.dldstartdate as Ldstartdate, ";
                lcQry += "       tblSetupparameterchkrmkr.dldenddate as Ldenddate, ";
                lcQry += "       tblSetupparameterchkrmkr.cDosprintout as Dosprintout, ";
                lcQry += "       tblSetupparameterchkrmkr.cFayear as Fayear, ";
                lcQry += "       tblSetupparameterchkrmkr.cPangir as Pangir, ";
                lcQry += "       tblSetupparameterchkrmkr.cLastpage as Llastpage, ";
                // Unlike the first reader, these statement columns are not wrapped in
                // nvl(trim(...)), so a caller may see DBNull or trailing blanks where the other
                // reader gives " " or trimmed text.
                lcQry += "       tblSetupparameterchkrmkr.cFinstatement1 as cFinstatement1, ";
                lcQry += "       tblSetupparameterchkrmkr.cFinstatement2 as cfinstatement2, ";
                lcQry += "       tblSetupparameterchkrmkr.cFinstatement3 as cFinstatement3, ";
                lcQry += "       tblSetupparameterchkrmkr.cFinstatement4 as cFinstatement4, ";
                lcQry += "       tblSetupparameterchkrmkr.cFinstatement5 as Cfinstatement5, ";
                lcQry += "       tblSetupparameterchkrmkr.cSpecial as Lspecial, ";
                lcQry += "       tblSetupparameterchkrmkr.cAspemail as cAspemail, ";
                lcQry += "       tblSetupparameterchkrmkr.cNewversion as Lnewversion, ";
                lcQry += "       tblSetupparameterchkrmkr.cFinstatement6 as cFinstatement6, ";
                lcQry += "       tblSetupparameterchkrmkr.cFinstatement7 as cFinstatement7, ";
                lcQry += "       tblSetupparameterchkrmkr.cFinstatement8 as Cfinstatement8, ";
                lcQry += "       tblSetupparameterchkrmkr.cDmarksame as Ldmarksame, ";
                lcQry += "       tblSetupparameterchkrmkr.Croundoffnetamount as Lroundoffnetamount,";
                // Several aliases here differ in case from the first reader, for example Cwebsite
                // against cwebsite. DataTable column lookup by name falls back to case-insensitive
                // matching, so name-based reads still resolve.
                lcQry += "tblSetupparameterchkrmkr.cTurnoverbrokjv as Lturnoverbrokjv,tblSetupparameterchkrmkr.Cexcludeauction as Lexcludeauction,tblSetupparameterchkrmkr.Ccontractgenerationatend as Lcontractgenerationatend,";
                lcQry += "tblSetupparameterchkrmkr.cHdfcepay as Chdfcepay,tblSetupparameterchkrmkr.Cignoreprodr as Lignoreprodr,tblSetupparameterchkrmkr.Cmarginacrosscompanies as Lmarginacrosscompanies,";
                lcQry += "tblSetupparameterchkrmkr.cHyperthreadedmode as Lhyperthreadedmode,tblSetupparameterchkrmkr.Cwebsite as Cwebsite,tblSetupparameterchkrmkr.Callowspecialjv as Lallowspecialjv,";
                lcQry += "tblSetupparameterchkrmkr.cPoastockacrosscompanies as Lpoastockacrosscompanies,tblSetupparameterchkrmkr.Cpartnershipfirm as Lpartnershipfirm,tblSetupparameterchkrmkr.Cldcdslbackoffice as Lldcdslbackoffice,";
                lcQry += "tblSetupparameterchkrmkr.cLdnsdlbackoffice as Lldnsdlbackoffice,tblSetupparameterchkrmkr.Cbillabove10000 as Lbillabove10000,tblSetupparameterchkrmkr.Cdemstatement1 as Cdemstatement1,";
                lcQry += "tblSetupparameterchkrmkr.cDemstatement2 as Cdemstatement2,tblSetupparameterchkrmkr.Cdemstatement3 as Cdemstatement3,tblSetupparameterchkrmkr.Cproductseperatebrokerage as Lproductseperatebrokerage,";
                lcQry += "tblSetupparameterchkrmkr.nNbfcnetworth as Nnbfcnetworth,tblSetupparameterchkrmkr.Nnbfcclientlimit as Nnbfcclientlimit,tblSetupparameterchkrmkr.Nnbfcminimumbalance as Nnbfcminimumbalance,";
                lcQry += "tblSetupparameterchkrmkr.nNbfcbreakupvalue as Nnbfcbreakupvalue,tblSetupparameterchkrmkr.Cnfdstarttime as Cnfdstarttime,tblSetupparameterchkrmkr.Cnfdendtime as Cnfdendtime,";
                lcQry += "tblSetupparameterchkrmkr.dglobalstartdate as Dglobalstartdate,tblSetupparameterchkrmkr.Dglobalenddate as Dglobalenddate,tblSetupparameterchkrmkr.Casiansegmentaccount as Casiansegmentaccount,";
                lcQry += "tblSetupparameterchkrmkr.cChangemasteracctposting as Lchangemasteracctposting,tblSetupparameterchkrmkr.Cmaintainscripwisecharges as Lmaintainscripwisecharges,tblSetupparameterchkrmkr.Cemailid as Cemailid,";
                lcQry += "tblSetupparameterchkrmkr.cInstitutionbrokercode as Cinstitutionbrokercode,tblSetupparameterchkrmkr.Cstppathforft as Cstppathforft,tblSetupparameterchkrmkr.Cstppathfornsdl as Cstppathfornsdl,";
                lcQry += "tblSetupparameterchkrmkr.cStppathfornseit as Cstppathfornseit,tblSetupparameterchkrmkr.Ccountryname as Ccountryname,tblSetupparameterchkrmkr.Nallowmultilogin as Nallowmultilogin,";
                lcQry += "tblSetupparameterchkrmkr.nAllowsinglesignon as Nallowsinglesignon,tblSetupparameterchkrmkr.Nallowsinglesession as Nallowsinglesession,tblSetupparameterchkrmkr.Nsmsprovider as Nsmsprovider,";
                lcQry += "tblSetupparameterchkrmkr.cAsianfosegmentaccount as Casianfosegmentaccount,tblSetupparameterchkrmkr.Casiancursegmentaccount as Casiancursegmentaccount,";
                // From here on, the Mar statement and STP path columns use nvl(trim(...)) as in
                // the first reader, so these come back as at least a single space.
                lcQry += "tblSetupparameterchkrmkr.ckracompanycode as cKracompanycode, ";
                lcQry += "       nvl(trim(tblSetupparameterchkrmkr.cMarstatement1),' ') as cMarstatement1, ";
                lcQry += "       nvl(trim(tblSetupparameterchkrmkr.cMarstatement2),' ') as cMarstatement2, ";
                lcQry += "       nvl(trim(tblSetupparameterchkrmkr.cMarstatement3),' ') as cMarstatement3, ";
                lcQry += "       nvl(trim(tblSetupparameterchkrmkr.cMarstatement4),' ') as cMarstatement4, ";
                lcQry += "       nvl(trim(tblSetupparameterchkrmkr.cMarstatement5),' ') as cMarstatement5, ";
                lcQry += "       tblSetupparameterchkrmkr.cOmgeobrokeracronym as cOmgeobrokeracronym, ";
                lcQry += "       nvl(trim(tblSetupparameterchkrmkr.cStppathforderft),' ') as cStppathforderft, ";
                lcQry += "       nvl(trim(tblSetupparameterchkrmkr.cStppathfordernsdl),' ') as cStppathfordernsdl, ";
                lcQry += "       nvl(trim(tblSetupparameterchkrmkr.cStppathfordernseit),' ') as cStppathfordernseit, ";
                lcQry += "       nvl(trim(tblSetupparameterchkrmkr.cStppathforomgeoder),' ') as cStppathforomgeoder, ";
                lcQry += "       nvl(trim(tblSetupparameterchkrmkr.cStppathforomgeocash),' ') as cStppathforomgeocash, ";
                lcQry += "       nvl(trim(tblSetupparameterchkrmkr.cOmgeomachineid),' ') as cOmgeomachineid, ";
                lcQry += "       tblSetupparameterchkrmkr.cNsdlKracompanycode as cNsdlKracompanycode, ";
                lcQry += "       tblSetupparameterchkrmkr.cDotexKracompanycode as cDotexKracompanycode, ";
                lcQry += "       tblSetupparameterchkrmkr.cPathforcams as cPathforcams, ";
                lcQry += "       tblSetupparameterchkrmkr.cCinnumber as cCinnumber, ";
                lcQry += "       tblSetupparameterchkrmkr.cDelrequestendtime as cDelrequestendtime, ";
                lcQry += "       tblSetupparameterchkrmkr.cChequepath as cChequePath, ";
                lcQry += "       tblSetupparameterchkrmkr.cNeftPath as cNeftPath, ";
                lcQry += "       tblSetupparameterchkrmkr.cTransferpath as cTransferPath, ";
                lcQry += "       tblSetupparameterchkrmkr.cFicode as cFicode, ";
                lcQry += "       tblSetupparameterchkrmkr.cRegioncode as cRegioncode, ";
                lcQry += "       tblSetupparameterchkrmkr.cBranchcode as cBranchcode, ";
                lcQry += "       tblSetupparameterchkrmkr.cIpvorgcode as cIpvorgcode, ";
                lcQry += "       tblSetupparameterchkrmkr.cEmpcode as cEmpcode, ";
                lcQry += "       tblSetupparameterchkrmkr.cDemstatement4 as cDemstatement4, ";
                lcQry += "       tblSetupparameterchkrmkr.nSebimtfnetworth as nSebimtfnetworth, ";
                lcQry += "       tblSetupparameterchkrmkr.cIgnorepanverification as cIgnorePanverification, ";
                lcQry += "       tblSetupparameterchkrmkr.cPledgerequeststarttime as cPledgerequeststarttime, ";
                lcQry += "       tblSetupparameterchkrmkr.cPledgerequestendtime as cPledgerequestendtime ";
                lcQry += "From tblSetupparameterchkrmkr tblSetupparameterchkrmkr ";
                lcQry += "     Where tblSetupparameterchkrmkr.cFirmnumber=:cFirmnumber ";
                lcQry += "       and tblSetupparameterchkrmkr.cFayear=:cFayear ";

                // Positional binding again, so the parameter order must follow the placeholder
                // order in the query.
                moDataadapter = new OracleDataAdapter(lcQry, gcConn);
                moDataadapter.SelectCommand.Parameters.Add("cFirmnumber", OracleDbType.Char).Value = (object)this.gcFirmnumber ?? DBNull.Value;
                moDataadapter.SelectCommand.Parameters.Add("cFayear", OracleDbType.Char).Value = (object)this.gcFinancialyear ?? DBNull.Value;
                moDataadapter.Fill(loDatatable);

                // Same status rule as the first reader: "01~" for no rows, and "99~" plus the
                // count otherwise.
                if (loDatatable.Rows.Count == 0)
                    gcErrormessage = "01~Setup Parameters has not been Specified";
                else
                    gcErrormessage = "99~" + loDatatable.Rows.Count.ToString();

                // Closing here means the caller gets a filled, disconnected table, but every later
                // call that requires an open gcConn returns null until the connection is reopened.
                if (gcConn.State == System.Data.ConnectionState.Open)
                {
                    gcConn.Close();
                }

                return loDatatable;
            }
            catch (Exception loException)
            {
                // Same line-number extraction as in getsetupparameters.
                lnLinenumber = 0;

                if (Regex.IsMatch(loException.StackTrace, ":line"))
                {
                    if (Regex.Match(loException.StackTrace, ":line").Index > 0)
                    {
                        lnLinenumber = Convert.ToInt32(Regex.Match(loException.StackTrace, @":line (\d+)").Groups[1].Value);
                    }
                }

                gcErrormessage = "01~Error Description : " + loException.Message
                                 + System.Environment.NewLine
                                 + "Method : " + System.Reflection.MethodBase.GetCurrentMethod().Name
                                 + "Line : " + lnLinenumber;

                // The query text built so far is logged, which shows how far the string was
                // assembled when the exception hit.
                WriteToErrorLog("getSetupParameterschkrmkr", loException.StackTrace, gcErrormessage, gcFirmnumber, " ", lcQry);
                if (gcConn.State == System.Data.ConnectionState.Open)
                {
                    gcConn.Close();

                }

                return null;
            }

        }

        /// <summary>
        /// Inserts one row into tblUserImportFilesstat describing an imported file, then reads back
        /// that row's Oracle ROWID. It returns "99~" followed by the ROWID on success, and null
        /// after an exception with the details in gcErrormessage. The session's IP, user and
        /// module, taken from Oracle's userenv context, are stored with the counts.
        /// </summary>
        public string setUserImportFilesstat(System.DateTime tdTransactiondate, string tcFiletype, string tcMainFilename,
                                            string tcExchange, string tcBooktypecode, int tnSettlement,
                                            Int64 tnTotapprovedrecords, Int64 tnTotapprovedsucess, Int64 tnlengthoffile,
                                            System.DateTime tdFiledate)
        {
            string lcQry = string.Empty;
            string lcStrIp = string.Empty;
            string lcStrModule = string.Empty;
            string lcStrUser = string.Empty;
            // Reused for two queries: first the session context row, then the ROWID lookup, after
            // its rows are cleared.
            DataTable ltblTemp = new DataTable();
            // Created before the try block, so an exception raised here reaches the caller rather
            // than the catch below. Unlike the setup readers, this method does not check the
            // connection state first.
            OracleCommand loCommand = gcConn.CreateCommand();
            Int64 lnFailedRecords;
            string lcRowid;
            string lcLinenumber;

            try
            {
                // Selecting from dual yields exactly one row with the session's IP address,
                // session user and module name.
                lcQry = " Select sys_context('userenv','ip_address') as cIpaddress, ";
                lcQry = lcQry + "       sys_context('userenv','Session_user') as cUsername, ";
                lcQry = lcQry + "       sys_context('userenv','MODULE') as cModulename ";
                lcQry = lcQry + " From dual ";
                moDataadapter = new OracleDataAdapter(lcQry, gcConn);
                moDataadapter.Fill(ltblTemp);
                // If no row came back, the three values stay empty strings. Convert.ToString turns
                // a DBNull context value into the empty string as well.
                if (ltblTemp.Rows.Count > 0)
                {
                    lcStrIp = Convert.ToString(ltblTemp.Rows[0]["cIpaddress"]);
                    lcStrModule = Convert.ToString(ltblTemp.Rows[0]["cModulename"]);
                    lcStrUser = Convert.ToString(ltblTemp.Rows[0]["cUsername"]);
                }

                // Failures are derived rather than passed in: for example, 120 approved records
                // with 115 successes store nFailure = 5.
                lnFailedRecords = tnTotapprovedrecords - tnTotapprovedsucess;

                // Numbers and dates are written into the SQL text directly, while the text values
                // go through bind variables.
                lcQry = "Insert into tblUserImportFilesstat ";
                lcQry = lcQry + "     (dTransactiondate,cFiletype,cFilename,cExchcode,cBooktypecode,nSettlement, ";
                lcQry = lcQry + "       nTotalrecords,nSuccess,nFailure,dFiledate,cUsername,cMachineip,nLengthofFile,cModulename) ";
                lcQry = lcQry + " Values ";
                // The transaction date is formatted to the day only, and the format string matches
                // the Oracle to_date mask. The time part of tdTransactiondate is therefore
                // dropped, for example 05/03/2024 14:20 is stored as 05/03/2024.
                lcQry = lcQry + "     ( to_date('" + tdTransactiondate.ToString("dd/MM/yyyy") + "', 'dd/MM/yyyy'),:cFiletype,:cFilename, ";
                lcQry = lcQry + "     :cExchcode,:cBooktypecode," + tnSettlement + "," + tnTotapprovedrecords + "," + tnTotapprovedsucess + "," + lnFailedRecords + ", ";
                // The file date keeps its time: .NET "HH:mm:ss" is 24-hour, which matches Oracle's
                // hh24:mi:ss mask.
                lcQry = lcQry + "     to_date('" + tdFiledate.ToString("dd/MM/yyyy HH:mm:ss") + "', 'dd/MM/yyyy hh24:mi:ss'),:cUsername,:cMachineip," + tnlengthoffile + ",:cModulename) ";

                // The insert runs on gcConn without an explicit transaction in this method, so
                // whether it is committed depends on the connection's transaction state.
                loCommand.CommandText = lcQry;
                loCommand.CommandType = CommandType.Text;
                // With BindByName false, the seven parameters bind by position. Their Add order
                // must match the placeholders in the SQL: cFiletype, cFilename, cExchcode,
                // cBooktypecode, cUsername, cMachineip, cModulename.
                loCommand.BindByName = false;
                // An ArrayBindCount of 0 executes the insert once with scalar values instead of
                // binding arrays of rows.
                loCommand.ArrayBindCount = 0;
                loCommand.Parameters.Clear();
                // A null argument is bound as DBNull, which stores NULL in that column.
                loCommand.Parameters.Add("cFiletype", OracleDbType.Char).Value = (object)tcFiletype ?? DBNull.Value;
                loCommand.Parameters.Add("cFilename", OracleDbType.Char).Value = (object)tcMainFilename ?? DBNull.Value;
                loCommand.Parameters.Add("cExchcode", OracleDbType.Char).Value = (object)tcExchange ?? DBNull.Value;
                loCommand.Parameters.Add("cBooktypecode", OracleDbType.Char).Value = (object)tcBooktypecode ?? DBNull.Value;
                loCommand.Parameters.Add("cUsername", OracleDbType.Char).Value = (object)lcStrUser ?? DBNull.Value;
                loCommand.Parameters.Add("cMachineip", OracleDbType.Char).Value = (object)lcStrIp ?? DBNull.Value;
                loCommand.Parameters.Add("cModulename", OracleDbType.Char).Value = (object)lcStrModule ?? DBNull.Value;

                // The affected-row count is not checked; an insert error surfaces as an exception
                // in the catch block.
                loCommand.ExecuteNonQuery();

                // Clear removes the rows but keeps the columns from the context query. Fill then
                // adds the Rowid column, so Rows[0] refers only to the lookup result.
                ltblTemp.Clear();

                // Finds the inserted row by its descriptive values rather than by a returned key.
                // If earlier rows share the same date, type, name, exchange, book type and
                // settlement, the query returns several rows and the code uses the first one,
                // since the query has no ORDER BY.
                lcQry = "Select Rowid ";
                lcQry += "      From tblUserImportFilesstat tblUserImportFilesstat ";
                lcQry = lcQry + "   Where tblUserImportFilesstat.dTransactiondate= to_date('" + tdTransactiondate.ToString("dd/MM/yyyy") + "', 'dd/MM/yyyy') ";
                lcQry = lcQry + "     and tblUserImportFilesstat.cFiletype=:cFiletype ";
                lcQry = lcQry + "     and tblUserImportFilesstat.cFilename=:cFilename ";
                lcQry = lcQry + "     and tblUserImportFilesstat.cExchcode = :cExchcode ";
                lcQry = lcQry + "     and tblUserImportFilesstat.cBooktypecode = :cBooktypecode ";
                // The settlement number is concatenated as an integer literal, and the date is
                // matched to the day, as in the insert.
                lcQry = lcQry + "     and tblUserImportFilesstat.nSettlement = " + tnSettlement + " ";

                moDataadapter = new OracleDataAdapter(lcQry, gcConn);
                moDataadapter.SelectCommand.Parameters.Add("cFiletype", OracleDbType.Char).Value = (object)tcFiletype ?? DBNull.Value;
                moDataadapter.SelectCommand.Parameters.Add("cFilename", OracleDbType.Char).Value = (object)tcMainFilename ?? DBNull.Value;
                moDataadapter.SelectCommand.Parameters.Add("cExchcode", OracleDbType.Char).Value = (object)tcExchange ?? DBNull.Value;
                moDataadapter.SelectCommand.Parameters.Add("cBooktypecode", OracleDbType.Char).Value = (object)tcBooktypecode ?? DBNull.Value;
                // The four text filters bind by position in the order they appear in the WHERE
                // clause.
                moDataadapter.Fill(ltblTemp);

                // With no matching row, the method still returns "99~" with nothing after the
                // tilde.
                lcRowid = string.Empty;
                if (ltblTemp.Rows.Count > 0)
                {
                    lcRowid = Convert.ToString(ltblTemp.Rows[0]["Rowid"]);
                }

                // The caller receives the ROWID after the tilde, for example "99~" plus the ROWID
                // string, and can use it to address this row later.
                return "99~" + lcRowid;
            }
            catch (Exception loException)
            {
                // Here the line number is kept as text instead of being parsed into an integer.
                lcLinenumber = string.Empty;

                if (Regex.IsMatch(loException.StackTrace, ":line"))
                {
                    if (Regex.Match(loException.StackTrace, ":line").Index > 0)
                    {
                        // Takes everything after the first ":line " up to the end of the trace.
                        // The text therefore starts with the line number, and any later stack
                        // frames follow it.
                        lcLinenumber = loException.StackTrace.Substring(loException.StackTrace.IndexOf(":line ", 0) + 6);
                    }
                }
                // Only the failure path writes gcErrormessage in this method; the success path
                // reports through the return value.
                gcErrormessage = "01~Error Description : " + loException.Message + System.Environment.NewLine + "Method : " + System.Reflection.MethodBase.GetCurrentMethod().Name + "Line No : " + lcLinenumber;
                // The method name comes from reflection, and the log receives the last query text
                // built before the exception.
                WriteToErrorLog(MethodBase.GetCurrentMethod().Name, loException.StackTrace, gcErrormessage, gcFirmnumber, " ", lcQry);
                // A failure here closes the shared connection, so the setup readers then return
                // null until it is reopened.
                if (gcConn.State == System.Data.ConnectionState.Open)
                {
                    gcConn.Close();

                }

                // Null, rather than an "01~" string, is the failure signal from this method; the
                // reason is in gcErrormessage.
                return null;
            }
        }

        
    }
}
