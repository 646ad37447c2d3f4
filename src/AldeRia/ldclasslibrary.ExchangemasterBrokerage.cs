/*
 * Reads exchange and exchange-group master rows and per-client, per-scrip brokerage summaries from
 * Oracle for the firm held on the passed Velmera.ldclasslibrary object. Both public methods need
 * its gcConn already open and close it on every path past that check, so callers must reopen it
 * before each call. Each query replaces the shared moDataadapter on that object. Outcomes are
 * reported through gcErrormessage, and failures are also passed to WriteToErrorLog. Queries that
 * filter by firm carry a :Firmnumber placeholder, which AddFirmnumberParameter binds to
 * gcFirmnumber.
 */
using System;
using System.Data;
using System.Diagnostics;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;
using System.Reflection;
using System.Text.RegularExpressions;
using Oracle.ManagedDataAccess.Client;
// Namespace Decleration 
namespace AldeRia
{
    // Class Decleration 
    public partial class ldclasslibrary
    {
        /// <summary>
        /// Fills the DataSet's tables in a fixed order, so callers read them by position. For
        /// tnAngleselection 2 it returns two tables: firm-filtered Exchange rows, then
        /// firm-filtered Exgroup rows. A value of 3 adds four more firm-filtered tables, six in
        /// all. Any other value gives two tables of distinct codes taken across every firm. It
        /// returns null, with the reason in gcErrormessage, when the connection is not open, when a
        /// 32-bit process runs on a 64-bit OS, or when a query throws.
        /// </summary>
        public DataSet getExchangemaster(Int32 tnDatasessionid, Int32 tnAngleselection, Velmera.ldclasslibrary loVelmera)
        {
            // Declared outside the try so the catch block can log the text of the last query that
            // was built.
            string lcSqlstring = String.Empty;
            DataSet loDataset = new DataSet();
            //Exchange Table Decleration Here
            DataTable loExchangetable = new DataTable();
            // Only loExchangetable and loExggrouptable are filled unless tnAngleselection is 3;
            // the other four are added to the set only on that path.
            DataTable loExggrouptable = new DataTable();
            DataTable loExadmin = new DataTable();
            DataTable loExclient = new DataTable();
            DataTable loExfinaltable = new DataTable();
            DataTable loExadjtable = new DataTable();
            try
            {
                // The method does not open the connection itself; on this path nothing is closed
                // because the connection is not open.
                if (loVelmera.gcConn.State != ConnectionState.Open)
                {
                    loVelmera.gcErrormessage = "01~Active Connection not Established. Establish using Initconnection method Active Connection Problem";
                    return null;
                }
                //Start Line No 3 for 64 bit Dll Check
                if (Environment.Is64BitOperatingSystem == true && Environment.Is64BitProcess == false)
                {
                    loVelmera.gcErrormessage = "01~64 Bit Dll is required to run on 64 bit Operating System.";
                    // The connection is closed before returning, so this early exit leaves it in
                    // the same state as the other exits.
                    if (loVelmera.gcConn.State == ConnectionState.Open)
                        loVelmera.gcConn.Close();
                    return null;
                }
                //End Line No 3 for 64 bit Dll Check

                string condition = string.Empty;

                // condition stays empty for every angle except 2 and 3. Its length later decides
                // whether the Firmnumber parameter is bound, so the other angles read rows for
                // every firm.
                if (tnAngleselection == 2 || tnAngleselection == 3)
                {
                    condition = " Where Exchange.Firmnumber=:Firmnumber ";
                }

                if (tnAngleselection == 2 || tnAngleselection == 3)
                {
                    lcSqlstring = "";
                    // Angles 2 and 3 get the full Exchange column list, ordered by Code.
                    lcSqlstring = lcSqlstring + "Select Exchange.Code as Code,Exchange.Exchange as Exchange, ";
                    lcSqlstring = lcSqlstring + "Exchange.Operation as Operation,Exchange.Codetype as Codetype,";
                    lcSqlstring = lcSqlstring + "Exchange.Wapoperation as Wapoperation, ";
                    lcSqlstring = lcSqlstring + "Exchange.cSegmentPermitted as cSegmentPermitted,Exchange.nPreference as nPreference ";
                    lcSqlstring = lcSqlstring + "From Exchange Exchange " + condition + " Order by Code";
                }
                else
                {
                    // Other angles get only distinct codes, so a code present under several firms
                    // comes back once.
                    lcSqlstring = "Select Distinct Exchange.Code as Code From Exchange Exchange ";
                    lcSqlstring = lcSqlstring + " " + condition + " Order by Code";
                }
                // Each query gets a new adapter stored on loVelmera. After the call, moDataadapter
                // holds the adapter of the last query run.
                loVelmera.moDataadapter = new OracleDataAdapter(lcSqlstring, loVelmera.gcConn);
                // The parameter is bound only when the placeholder is in the text. A query that
                // contains :Firmnumber but has no bound value would fail in Fill.
                if (condition.Length > 0)
                    AddFirmnumberParameter(loVelmera.moDataadapter, loVelmera.gcFirmnumber);
                // Fill creates the table's columns from the select list, for example Code,
                // Exchange, Operation, Codetype, Wapoperation, cSegmentPermitted and nPreference
                // for angles 2 and 3.
                loVelmera.moDataadapter.Fill(loExchangetable);
                loDataset.Tables.Add(loExchangetable);

                if (tnAngleselection == 2 || tnAngleselection == 3)
                {
                    // condition is reassigned to the Exgroup alias because the earlier value names
                    // Exchange. For other angles it is still the empty string.
                    condition = " Where Exgroup.Firmnumber=:Firmnumber ";
                }

                if (tnAngleselection == 2 || tnAngleselection == 3)
                {
                    lcSqlstring = "Select Exgroup.Code as Code,Exgroup.Booktype as Booktype, ";
                    lcSqlstring = lcSqlstring + "Exgroup.Groupcode as Groupcode,Exgroup.Downcode as Downcode,Exgroup.Demprint as Demprint, ";
                    // The constant column Editrecord is 0 on every row. It gives this table one
                    // column more than the sixth table built for angle 3.
                    lcSqlstring = lcSqlstring + "Exgroup.Cdslbook as Cdslbook,Exgroup.Equider as Equider,0 as Editrecord From Exgroup Exgroup " + condition;
                }
                else
                {
                    // Distinct runs over Code, Booktype and Groupcode together, so each unique
                    // combination gives one row.
                    lcSqlstring = "Select Distinct Exgroup.Code as Code,Exgroup.Booktype as Booktype, ";
                    lcSqlstring = lcSqlstring + "Exgroup.Groupcode as Groupcode From Exgroup Exgroup " + condition;
                }
                loVelmera.moDataadapter = new OracleDataAdapter(lcSqlstring, loVelmera.gcConn);
                if (condition.Length > 0)
                    AddFirmnumberParameter(loVelmera.moDataadapter, loVelmera.gcFirmnumber);
                loVelmera.moDataadapter.Fill(loExggrouptable);
                loDataset.Tables.Add(loExggrouptable);

                // Angle 3 adds four separately filled tables. Tables 3 and 5 repeat the Exchange
                // select of table 1, table 4 repeats the Exgroup select of table 2, and table 6 is
                // that Exgroup select without Editrecord. Because each is its own DataTable,
                // changes to one do not touch the others.
                if (tnAngleselection == 3)
                {
                    condition = " Where Exchange.Firmnumber=:Firmnumber ";
                    lcSqlstring = string.Empty;
                    lcSqlstring = lcSqlstring + "Select Exchange.Code as Code,Exchange.Exchange as Exchange, ";
                    lcSqlstring = lcSqlstring + "Exchange.Operation as Operation,Exchange.Codetype as Codetype,";
                    lcSqlstring = lcSqlstring + "Exchange.Wapoperation as Wapoperation, ";
                    lcSqlstring = lcSqlstring + "Exchange.cSegmentPermitted as cSegmentPermitted,Exchange.nPreference as nPreference ";
                    lcSqlstring = lcSqlstring + "From Exchange Exchange " + condition + " Order by Code";
                    loVelmera.moDataadapter = new OracleDataAdapter(lcSqlstring, loVelmera.gcConn);
                    // Each new adapter starts with an empty parameter collection, so the firm
                    // number is bound again for every query.
                    AddFirmnumberParameter(loVelmera.moDataadapter, loVelmera.gcFirmnumber);
                    loVelmera.moDataadapter.Fill(loExadmin);
                    loDataset.Tables.Add(loExadmin);

                    lcSqlstring = string.Empty;
                    condition = " Where Exgroup.Firmnumber=:Firmnumber ";
                    lcSqlstring = "Select Exgroup.Code as Code,Exgroup.Booktype as Booktype, ";
                    lcSqlstring = lcSqlstring + "Exgroup.Groupcode as Groupcode,Exgroup.Downcode as Downcode,Exgroup.Demprint as Demprint, ";
                    lcSqlstring = lcSqlstring + "Exgroup.Cdslbook as Cdslbook,Exgroup.Equider as Equider,0 as Editrecord From Exgroup Exgroup " + condition;
                    loVelmera.moDataadapter = new OracleDataAdapter(lcSqlstring, loVelmera.gcConn);
                    AddFirmnumberParameter(loVelmera.moDataadapter, loVelmera.gcFirmnumber);
                    loVelmera.moDataadapter.Fill(loExclient);
                    loDataset.Tables.Add(loExclient);

                    condition = " Where Exchange.Firmnumber=:Firmnumber ";
                    lcSqlstring = "Select Exchange.Code as Code,Exchange.Exchange as Exchange, ";
                    lcSqlstring = lcSqlstring + "Exchange.Operation as Operation,Exchange.Codetype as Codetype,Exchange.Wapoperation as Wapoperation, ";
                    lcSqlstring = lcSqlstring + "Exchange.cSegmentPermitted as cSegmentPermitted,Exchange.nPreference as nPreference From Exchange Exchange ";
                    lcSqlstring = lcSqlstring + " " + condition + " Order by Code";
                    loVelmera.moDataadapter = new OracleDataAdapter(lcSqlstring, loVelmera.gcConn);
                    AddFirmnumberParameter(loVelmera.moDataadapter, loVelmera.gcFirmnumber);
                    loVelmera.moDataadapter.Fill(loExfinaltable);
                    loDataset.Tables.Add(loExfinaltable);

                    condition = " Where Exgroup.Firmnumber=:Firmnumber ";
                    lcSqlstring = "Select Exgroup.Code as Code,Exgroup.Booktype as Booktype, ";
                    lcSqlstring = lcSqlstring + "Exgroup.Groupcode as Groupcode,Exgroup.Downcode as Downcode,Exgroup.Demprint as Demprint, ";
                    // Editrecord is absent here, so this table has one column fewer than table 4.
                    lcSqlstring = lcSqlstring + "Exgroup.Cdslbook as Cdslbook,Exgroup.Equider as Equider From Exgroup Exgroup " + condition;
                    loVelmera.moDataadapter = new OracleDataAdapter(lcSqlstring, loVelmera.gcConn);
                    AddFirmnumberParameter(loVelmera.moDataadapter, loVelmera.gcFirmnumber);
                    loVelmera.moDataadapter.Fill(loExadjtable);
                    loDataset.Tables.Add(loExadjtable);
                }

                // Only this path sets "99~" with nothing after it; Clientscripbrokerage appends
                // its row count instead.
                loVelmera.gcErrormessage = "99~";
                // Closing here means the caller must reopen gcConn before calling either method
                // again.
                if (loVelmera.gcConn.State == ConnectionState.Open)
                    loVelmera.gcConn.Close();
                return loDataset;
            }
            catch (Exception e)
            {
                string lcLineNo = string.Empty;
                if (Regex.IsMatch(e.StackTrace, ":line"))
                {
                    if (Regex.Match(e.StackTrace, ":line").Index > 0)
                    {
                        lcLineNo = e.StackTrace.Substring(e.StackTrace.IndexOf(":line ", 0) + 6);
                    }
                }
                // The message joins the exception text, the name of the running method taken
                // through reflection (getExchangemaster here) and the extracted line text.
                loVelmera.gcErrormessage = "01~Error Description : " + e.Message + Environment.NewLine + "Method : " + MethodBase.GetCurrentMethod().Name + "Line No : " + lcLineNo;
                // lcSqlstring is always built before its Fill runs. When a Fill throws, the log
                // therefore records the SQL that was being filled.
                loVelmera.WriteToErrorLog("getExchangemaster", e.StackTrace, loVelmera.gcErrormessage, loVelmera.gcFirmnumber, " ", lcSqlstring);
                if (loVelmera.gcConn.State == ConnectionState.Open)
                    loVelmera.gcConn.Close();
                // Callers tell failure from success by the null return and the "01~" prefix in
                // gcErrormessage.
                return null;
            }
        }

        /// <summary>
        /// Returns one table of trade totals and brokerage for one firm. tnAngleselection 4 reads
        /// Sauda with Cashorderdetails, 5 reads Fosauda with Foorderdetails, and 6 stacks both with
        /// Union All. Any other value leaves the SQL text empty. tcMainstring and tcSubstring are
        /// appended as raw SQL right after the fixed filters, so each must be empty or a fragment
        /// that continues the WHERE clause, such as one starting with "and". It returns null, with
        /// the reason in gcErrormessage, on the same conditions as getExchangemaster.
        /// </summary>
        public DataTable Clientscripbrokerage(Int32 tnAngleselection, Int32 tnDatasessionid, string tcDbfalias, string tcOrdercriteria, string tcMainstring, string tcSubstring, string tcMainstring1, string tcBackend, DateTime tdStartdate, DateTime tdEnddate, Velmera.ldclasslibrary loVelmera)
        {
            string lcSqlstring = string.Empty;
            DataTable loCliscript;
            try
            {
                if (loVelmera.gcConn.State != ConnectionState.Open)
                {
                    loVelmera.gcErrormessage = "01~Active Connection not Established. Establish using Initconnection method Active Connection Problem";
                    return null;
                }
                //Start Line No 3 for 64 bit Dll Check
                if (Environment.Is64BitOperatingSystem == true && Environment.Is64BitProcess == false)
                {
                    loVelmera.gcErrormessage = "01~64 Bit Dll is required to run on 64 bit Operating System.";
                    if (loVelmera.gcConn.State == ConnectionState.Open)
                        loVelmera.gcConn.Close();
                    return null;
                }
                //End Line No 3 for 64 bit Dll Check
                loCliscript = new DataTable();
                // Each case only appends to the empty lcSqlstring. Values not listed skip every
                // case.
                switch (tnAngleselection)
                {
                    // The comma joins act as inner joins, so a Sauda row without a matching
                    // order-detail, contract, exchange-group, company or ldfibs row for the same
                    // firm is dropped.
                    case 4:
                        lcSqlstring = lcSqlstring + "Select ";
                        lcSqlstring = lcSqlstring + "     Sauda.dtoftran as dDtoftran, ";
                        lcSqlstring = lcSqlstring + "     Sauda.oowncode as cClientcode, ";
                        lcSqlstring = lcSqlstring + "     ldfibs.fibsacct as cClientname,";
                        lcSqlstring = lcSqlstring + "     Sauda.compcode as cScripcode,Company.Fibsacct as cScripname, ";
                        // nPurchase sums quantity*market over buy rows and nSales over sell rows;
                        // gross turnover sums both. A buy of 100 at 50 adds 5000 to nPurchase and
                        // nGrossturnover and 0 to nSales.
                        lcSqlstring = lcSqlstring + "Sum(Decode(sauda.buysell,'B',Sauda.quantity*Sauda.market,0)) as nPurchase,";
                        lcSqlstring = lcSqlstring + "Sum(decode(sauda.buysell,'S',Sauda.quantity*Sauda.market,0)) as nSales, ";
                        lcSqlstring = lcSqlstring + "Sum(sauda.quantity*Sauda.market) as nGrossturnover,";
                        // For each row, Decode chooses by Parentbroker, Buysell and Saudatype, and
                        // Brokpercontract is added before summing. For rows other than 'B/', a buy
                        // gives quantity*(Final_rat1-Market) and a sell gives
                        // quantity*(Market-Final_rat1) under either Parentbroker value, because
                        // the 'Y' branch negates both the factor and the difference. For example,
                        // a buy of 100 with Market 50, Final_rat1 50.5 and Brokpercontract 2 gives
                        // 100*0.5+2 = 52.
                        lcSqlstring = lcSqlstring + "Sum((Decode(Sauda.Parentbroker,'Y',Decode(Sauda.Buysell,'B',Decode(Sauda.Saudatype, ";
                        lcSqlstring = lcSqlstring + "'B/',Sauda.Quantity*-1*(Sauda.Oldrate-Sauda.Final_rat1), ";
                        lcSqlstring = lcSqlstring + "Sauda.Quantity*-1*(Sauda.Market-Sauda.Final_rat1)),";
                        lcSqlstring = lcSqlstring + "Decode(Sauda.Saudatype,'B/',Sauda.Quantity*-1*(Sauda.Final_rat1-Sauda.Oldrate), ";
                        lcSqlstring = lcSqlstring + "Sauda.Quantity*-1*(Sauda.Final_rat1-Sauda.Market))), ";
                        lcSqlstring = lcSqlstring + "Decode(Sauda.Buysell,'B',Decode(Sauda.Saudatype,'B/',";
                        lcSqlstring = lcSqlstring + "Sauda.Quantity*(Sauda.Final_rat1-Sauda.Oldrate), ";
                        lcSqlstring = lcSqlstring + "Sauda.Quantity*(Sauda.Final_rat1-Sauda.Market)), ";
                        lcSqlstring = lcSqlstring + "Decode(Sauda.Saudatype,'B/',Sauda.Quantity*(Sauda.Oldrate-Sauda.Final_rat1), ";
                        lcSqlstring = lcSqlstring + "Sauda.Quantity*(Sauda.Market-Sauda.Final_rat1)))))+Sauda.Brokpercontract) as nBrokerage, ";
                        // Both Decode branches return quantity, so nQuantity is the plain sum of
                        // quantity for the group.
                        lcSqlstring = lcSqlstring + "Sum(Decode(sauda.buysell,'B',sauda.quantity,sauda.quantity)) as nQuantity,";
                        lcSqlstring = lcSqlstring + "Cashorderdetails.cOrdernumber as cOrdernumber,Cashorderdetails.cOrdertime as cOrdertime,";
                        lcSqlstring = lcSqlstring + "Cashorderdetails.cTradenumber as cTradenumber,Cashorderdetails.cTradetime as cTradetime,";
                        lcSqlstring = lcSqlstring + "Contract.contract as nContract,Sauda.Exchcode as cExchcode,Exgroup.Booktype as cBookype,";
                        lcSqlstring = lcSqlstring + "Sauda.Vallan as nSettlement,Ldfibs.cTermcode as cTerminalcode ";
                        lcSqlstring = lcSqlstring + "From Sauda Sauda,ldfibs ldfibs,Company Company,Cashorderdetails Cashorderdetails,";
                        lcSqlstring = lcSqlstring + "Contract Contract,Exgroup Exgroup ";
                        lcSqlstring = lcSqlstring + "Where Sauda.Firmnumber=Contract.firmnumber and Sauda.exchcode=Exgroup.code ";
                        lcSqlstring = lcSqlstring + "and Sauda.Firmnumber=Exgroup.firmnumber and Sauda.Egroup=exgroup.groupcode ";
                        lcSqlstring = lcSqlstring + "and Sauda.Firmnumber=Cashorderdetails.cfirmnumber and ";
                        lcSqlstring = lcSqlstring + "Sauda.Firmnumber=Company.Firmnumber and Sauda.firmnumber=ldfibs.firmnumber ";
                        lcSqlstring = lcSqlstring + "and Sauda.oowncode=ldfibs.oowncode and Sauda.Compcode=Company.oowncode and ";
                        lcSqlstring = lcSqlstring + "Sauda.Transaction=Cashorderdetails.ntransactionno and ";
                        lcSqlstring = lcSqlstring + "Sauda.Exchcode=Contract.exchange and Sauda.vallan=Contract.vallan and ";
                        lcSqlstring = lcSqlstring + "Sauda.Egroup=Contract.Egroup and Sauda.Oowncode=contract.code ";
                        // :Firmnumber limits the rows to gcFirmnumber. The caller's fragments
                        // follow the 'B/' exclusion directly, which is why they need their own
                        // leading conjunction.
                        lcSqlstring = lcSqlstring + "and Sauda.Firmnumber=:Firmnumber and Sauda.Saudatype!='B/' " + tcMainstring + tcSubstring + " ";
                        // Sauda.quantity is part of the grouping, so trades that share an order
                        // and trade number but differ in quantity come out as separate rows.
                        lcSqlstring = lcSqlstring + "group by Sauda.dtoftran,Sauda.oowncode,Ldfibs.cTermcode, ";
                        lcSqlstring = lcSqlstring + "ldfibs.fibsacct,Sauda.compcode,Company.fibsacct,Cashorderdetails.cordernumber,";
                        lcSqlstring = lcSqlstring + "Cashorderdetails.cOrdertime,Cashorderdetails.ctradenumber, ";
                        lcSqlstring = lcSqlstring + "Cashorderdetails.cTradetime,Contract.contract,Sauda.quantity, ";
                        lcSqlstring = lcSqlstring + "Sauda.Exchcode,Exgroup.Booktype,Sauda.Vallan";
                        break;
                    // Same shape as case 4, over Fosauda and Foorderdetails, with a different
                    // brokerage rule.
                    case 5:
                        lcSqlstring = lcSqlstring + "Select Fosauda.dtoftran as dDtoftran,Fosauda.oowncode as cClientcode,ldfibs.fibsacct as cClientname, ";
                        lcSqlstring = lcSqlstring + "Fosauda.compcode as cScripcode,Company.fibsacct as cScripname, ";
                        lcSqlstring = lcSqlstring + "Sum(Decode(Fosauda.buysell,'B',Fosauda.quantity*market,0)) as nPurchase,";
                        lcSqlstring = lcSqlstring + "Sum(decode(Fosauda.buysell,'S',Fosauda.quantity*Fosauda.market,0)) as nSales, ";
                        lcSqlstring = lcSqlstring + "Sum(Fosauda.quantity*Fosauda.market) as nGrossTurnover, ";
                        // When Brokpercontract is 0, a row adds 0 if Final_rat1 is 0. Otherwise it
                        // adds quantity times the rate difference, with the same signs as case 4.
                        // A nonzero Brokpercontract replaces the rate difference and is negated
                        // under Parentbroker 'Y'. nValueBrokerage is then added. For example, a
                        // sell of 10 with Market 201, Final_rat1 200, Brokpercontract 0 and
                        // nValueBrokerage 5 gives 10*1+5 = 15. With Brokpercontract 3 and
                        // Parentbroker 'Y', it gives -3+5 = 2.
                        lcSqlstring = lcSqlstring + "Sum((Decode(Fosauda.Parentbroker,'Y',Decode(Fosauda.Buysell,'B',Decode(Fosauda.Saudatype, ";
                        lcSqlstring = lcSqlstring + "'B/',Fosauda.Quantity*-1*(Fosauda.Oldrate-Fosauda.Final_rat1),Decode(Fosauda.Brokpercontract,0, ";
                        lcSqlstring = lcSqlstring + "Decode(Fosauda.Final_rat1,0,0,Fosauda.Quantity*-1*(Fosauda.Market-Fosauda.Final_rat1)),Fosauda.Brokpercontract*-1)),";
                        lcSqlstring = lcSqlstring + "Decode(Fosauda.Saudatype,'B/',Fosauda.Quantity*-1*(Fosauda.Final_rat1-Fosauda.Oldrate), ";
                        lcSqlstring = lcSqlstring + "Decode(Fosauda.Brokpercontract,0,Decode(Fosauda.Final_rat1,0,0,Fosauda.Quantity*-1*(Fosauda.Final_rat1-Fosauda.Market)),Fosauda.Brokpercontract*-1))), ";
                        lcSqlstring = lcSqlstring + "Decode(Fosauda.Buysell,'B',Decode(Fosauda.Saudatype,'B/',Fosauda.Quantity*(Fosauda.Final_rat1-Fosauda.Oldrate), ";
                        lcSqlstring = lcSqlstring + "Decode(Fosauda.Brokpercontract,0,Decode(Fosauda.Final_rat1,0,0,Fosauda.Quantity*(Fosauda.Final_rat1-Fosauda.Market)),Fosauda.Brokpercontract)), ";
                        lcSqlstring = lcSqlstring + "Decode(Fosauda.Saudatype,'B/',Fosauda.Quantity*(Fosauda.Oldrate-Fosauda.Final_rat1), ";
                        lcSqlstring = lcSqlstring + "Decode(Fosauda.Brokpercontract,0,Decode(Fosauda.Final_rat1,0,0,Fosauda.Quantity*(Fosauda.Market-Fosauda.Final_rat1)), ";
                        lcSqlstring = lcSqlstring + "Fosauda.Brokpercontract)))))+Fosauda.nValueBrokerage) as nBrokerage, ";
                        lcSqlstring = lcSqlstring + "sum(Decode(Fosauda.buysell,'B',Fosauda.quantity,Fosauda.quantity)) as nQuantity,";
                        lcSqlstring = lcSqlstring + "Foorderdetails.cOrdernumber as cOrdernumber,Foorderdetails.cOrdertime as cOrdertime,";
                        lcSqlstring = lcSqlstring + "Foorderdetails.ctradenumber as cTradenumber,Foorderdetails.ctradetime as ctradetime,";
                        // The aliases here are cBooktype and cTermcode, where case 4 uses cBookype
                        // and cTerminalcode, so code reading columns by name must pick the names
                        // by angle.
                        lcSqlstring = lcSqlstring + "contract.contract as nContract,FoSauda.Exchcode as cExchcode,Exgroup.Booktype as cBooktype,";
                        lcSqlstring = lcSqlstring + "Fosauda.Vallan as nSettlement,Ldfibs.cTermcode as cTermcode From Fosauda Fosauda,";
                        lcSqlstring = lcSqlstring + "ldfibs Ldfibs,Company Company,Foorderdetails FoOrderdetails,contract Contract,Exgroup Exgroup ";
                        lcSqlstring = lcSqlstring + "Where Fosauda.Firmnumber=Contract.firmnumber and Fosauda.exchcode=Exgroup.code ";
                        lcSqlstring = lcSqlstring + "and Fosauda.Firmnumber=Exgroup.firmnumber and Fosauda.Egroup=exgroup.groupcode ";
                        lcSqlstring = lcSqlstring + "and Fosauda.Firmnumber=Foorderdetails.cfirmnumber and ";
                        lcSqlstring = lcSqlstring + "Fosauda.Firmnumber=Company.Firmnumber and Fosauda.firmnumber=ldfibs.firmnumber ";
                        lcSqlstring = lcSqlstring + "and Fosauda.oowncode=ldfibs.oowncode and Fosauda.Compcode=Company.oowncode and ";
                        lcSqlstring = lcSqlstring + "Fosauda.Transaction=FoOrderdetails.ntransactionno and ";
                        lcSqlstring = lcSqlstring + "Fosauda.Exchcode=Contract.exchange and Fosauda.vallan=Contract.vallan and ";
                        lcSqlstring = lcSqlstring + "Fosauda.Egroup=Contract.Egroup and Fosauda.Oowncode=contract.code ";
                        lcSqlstring = lcSqlstring + "and Fosauda.Firmnumber=:Firmnumber and Fosauda.Saudatype!='B/' " + tcMainstring + tcSubstring + " ";
                        lcSqlstring = lcSqlstring + "group by Fosauda.dtoftran,Fosauda.oowncode,Ldfibs.cTermcode, ";
                        lcSqlstring = lcSqlstring + "ldfibs.fibsacct,Fosauda.compcode,company.fibsacct,Foorderdetails.cordernumber,Foorderdetails.cordertime,Foorderdetails.ctradenumber, ";
                        lcSqlstring = lcSqlstring + "Foorderdetails.ctradetime,contract.contract,Fosauda.quantity,Fosauda.Exchcode,Exgroup.Booktype, FoSauda.Vallan ";
                        break;
                    // Union All keeps duplicate rows and takes column names from its first select.
                    // The combined table therefore uses the Sauda aliases, such as cBookype and
                    // cTerminalcode, for the Fosauda rows as well.
                    case 6:
                        lcSqlstring = lcSqlstring + "Select Sauda.dtoftran as dDtoftran,Sauda.oowncode as cClientcode,ldfibs.fibsacct as cClientname,";
                        lcSqlstring = lcSqlstring + "Sauda.compcode as cScripcode,Company.Fibsacct as cScripname, ";
                        lcSqlstring = lcSqlstring + "Sum(Decode(sauda.buysell,'B',Sauda.quantity*Sauda.market,0)) as nPurchase,";
                        lcSqlstring = lcSqlstring + "Sum(decode(sauda.buysell,'S',Sauda.quantity*Sauda.market,0)) as nSales, ";
                        lcSqlstring = lcSqlstring + "Sum(sauda.quantity*Sauda.market) as nGrossturnover,";
                        lcSqlstring = lcSqlstring + "Sum((Decode(Sauda.Parentbroker,'Y',Decode(Sauda.Buysell,'B',Decode(Sauda.Saudatype, ";
                        lcSqlstring = lcSqlstring + "'B/',Sauda.Quantity*-1*(Sauda.Oldrate-Sauda.Final_rat1), ";
                        lcSqlstring = lcSqlstring + "Sauda.Quantity*-1*(Sauda.Market-Sauda.Final_rat1)),";
                        lcSqlstring = lcSqlstring + "Decode(Sauda.Saudatype,'B/',Sauda.Quantity*-1*(Sauda.Final_rat1-Sauda.Oldrate), ";
                        lcSqlstring = lcSqlstring + "Sauda.Quantity*-1*(Sauda.Final_rat1-Sauda.Market))), ";
                        lcSqlstring = lcSqlstring + "Decode(Sauda.Buysell,'B',Decode(Sauda.Saudatype,'B/',";
                        lcSqlstring = lcSqlstring + "Sauda.Quantity*(Sauda.Final_rat1-Sauda.Oldrate), ";
                        lcSqlstring = lcSqlstring + "Sauda.Quantity*(Sauda.Final_rat1-Sauda.Market)), ";
                        lcSqlstring = lcSqlstring + "Decode(Sauda.Saudatype,'B/',Sauda.Quantity*(Sauda.Oldrate-Sauda.Final_rat1), ";
                        lcSqlstring = lcSqlstring + "Sauda.Quantity*(Sauda.Market-Sauda.Final_rat1)))))+Sauda.Brokpercontract) as nBrokerage, ";
                        lcSqlstring = lcSqlstring + "Sum(Decode(sauda.buysell,'B',sauda.quantity,sauda.quantity)) as nQuantity,";
                        lcSqlstring = lcSqlstring + "Cashorderdetails.cOrdernumber as cOrdernumber,Cashorderdetails.cOrdertime as cOrdertime,";
                        lcSqlstring = lcSqlstring + "Cashorderdetails.cTradenumber as cTradenumber,Cashorderdetails.cTradetime as cTradetime,";
                        lcSqlstring = lcSqlstring + "Contract.contract as nContract,Sauda.Exchcode as cExchcode,Exgroup.Booktype as cBookype,";
                        lcSqlstring = lcSqlstring + "Sauda.Vallan as nSettlement,Ldfibs.cTermcode as cTerminalcode ";
                        lcSqlstring = lcSqlstring + "From Sauda Sauda,ldfibs ldfibs,Company Company,Cashorderdetails Cashorderdetails,";
                        lcSqlstring = lcSqlstring + "Contract Contract,Exgroup Exgroup ";
                        lcSqlstring = lcSqlstring + "Where Sauda.Firmnumber=Contract.firmnumber and Sauda.exchcode=Exgroup.code ";
                        lcSqlstring = lcSqlstring + "and Sauda.Firmnumber=Exgroup.firmnumber and Sauda.Egroup=exgroup.groupcode ";
                        lcSqlstring = lcSqlstring + "and Sauda.Firmnumber=Cashorderdetails.cfirmnumber and ";
                        lcSqlstring = lcSqlstring + "Sauda.Firmnumber=Company.Firmnumber and Sauda.firmnumber=ldfibs.firmnumber ";
                        lcSqlstring = lcSqlstring + "and Sauda.oowncode=ldfibs.oowncode and Sauda.Compcode=Company.oowncode and ";
                        lcSqlstring = lcSqlstring + "Sauda.Transaction=Cashorderdetails.ntransactionno and ";
                        lcSqlstring = lcSqlstring + "Sauda.Exchcode=Contract.exchange and Sauda.vallan=Contract.vallan and ";
                        lcSqlstring = lcSqlstring + "Sauda.Egroup=Contract.Egroup and Sauda.Oowncode=contract.code ";
                        lcSqlstring = lcSqlstring + "and Sauda.Firmnumber=:Firmnumber and Sauda.Saudatype!='B/' " + tcMainstring + tcSubstring + " ";
                        lcSqlstring = lcSqlstring + "group by Sauda.dtoftran,Sauda.oowncode,Ldfibs.cTermcode, ";
                        lcSqlstring = lcSqlstring + "ldfibs.fibsacct,Sauda.compcode,Company.fibsacct,Cashorderdetails.cordernumber,";
                        lcSqlstring = lcSqlstring + "Cashorderdetails.cOrdertime,Cashorderdetails.ctradenumber, ";
                        lcSqlstring = lcSqlstring + "Cashorderdetails.cTradetime,Contract.contract,Sauda.quantity, ";
                        lcSqlstring = lcSqlstring + "Sauda.Exchcode,Exgroup.Booktype,Sauda.Vallan ";
                        // Both halves must return the same number of columns in the same order for
                        // the union to run.
                        lcSqlstring = lcSqlstring + "Union All ";
                        lcSqlstring = lcSqlstring + "Select Fosauda.dtoftran as dDtoftran,Fosauda.oowncode as cClientcode,ldfibs.fibsacct as cClientname, ";
                        lcSqlstring = lcSqlstring + "Fosauda.compcode as cScripcode,Company.fibsacct as cScripname, ";
                        lcSqlstring = lcSqlstring + "Sum(Decode(Fosauda.buysell,'B',Fosauda.quantity*market,0)) as nPurchase,";
                        lcSqlstring = lcSqlstring + "Sum(decode(Fosauda.buysell,'S',Fosauda.quantity*Fosauda.market,0)) as nSales, ";
                        lcSqlstring = lcSqlstring + "Sum(Fosauda.quantity*Fosauda.market) as nGrossTurnover, ";
                        lcSqlstring = lcSqlstring + "Sum((Decode(Fosauda.Parentbroker,'Y',Decode(Fosauda.Buysell,'B',Decode(Fosauda.Saudatype, ";
                        lcSqlstring = lcSqlstring + "'B/',Fosauda.Quantity*-1*(Fosauda.Oldrate-Fosauda.Final_rat1),Decode(Fosauda.Brokpercontract,0, ";
                        lcSqlstring = lcSqlstring + "Decode(Fosauda.Final_rat1,0,0,Fosauda.Quantity*-1*(Fosauda.Market-Fosauda.Final_rat1)),Fosauda.Brokpercontract*-1)),";
                        lcSqlstring = lcSqlstring + "Decode(Fosauda.Saudatype,'B/',Fosauda.Quantity*-1*(Fosauda.Final_rat1-Fosauda.Oldrate), ";
                        lcSqlstring = lcSqlstring + "Decode(Fosauda.Brokpercontract,0,Decode(Fosauda.Final_rat1,0,0,Fosauda.Quantity*-1*(Fosauda.Final_rat1-Fosauda.Market)),Fosauda.Brokpercontract*-1))), ";
                        lcSqlstring = lcSqlstring + "Decode(Fosauda.Buysell,'B',Decode(Fosauda.Saudatype,'B/',Fosauda.Quantity*(Fosauda.Final_rat1-Fosauda.Oldrate), ";
                        lcSqlstring = lcSqlstring + "Decode(Fosauda.Brokpercontract,0,Decode(Fosauda.Final_rat1,0,0,Fosauda.Quantity*(Fosauda.Final_rat1-Fosauda.Market)),Fosauda.Brokpercontract)), ";
                        lcSqlstring = lcSqlstring + "Decode(Fosauda.Saudatype,'B/',Fosauda.Quantity*(Fosauda.Oldrate-Fosauda.Final_rat1), ";
                        lcSqlstring = lcSqlstring + "Decode(Fosauda.Brokpercontract,0,Decode(Fosauda.Final_rat1,0,0,Fosauda.Quantity*(Fosauda.Market-Fosauda.Final_rat1)), ";
                        lcSqlstring = lcSqlstring + "Fosauda.Brokpercontract)))))+Fosauda.nValueBrokerage) as nBrokerage, ";
                        lcSqlstring = lcSqlstring + "sum(Decode(Fosauda.buysell,'B',Fosauda.quantity,Fosauda.quantity)) as nQuantity,";
                        lcSqlstring = lcSqlstring + "Foorderdetails.cOrdernumber as cOrdernumber,Foorderdetails.cOrdertime as cOrdertime,";
                        lcSqlstring = lcSqlstring + "Foorderdetails.ctradenumber as cTradenumber,Foorderdetails.ctradetime as ctradetime,";
                        lcSqlstring = lcSqlstring + "contract.contract as nContract,FoSauda.Exchcode as cExchcode,Exgroup.Booktype as cBooktype,";
                        lcSqlstring = lcSqlstring + "Fosauda.Vallan as nSettlement,Ldfibs.cTermcode as cTermcode From Fosauda Fosauda,";
                        lcSqlstring = lcSqlstring + "ldfibs Ldfibs,Company Company,Foorderdetails FoOrderdetails,contract Contract,Exgroup Exgroup ";
                        lcSqlstring = lcSqlstring + "Where Fosauda.Firmnumber=Contract.firmnumber and Fosauda.exchcode=Exgroup.code ";
                        lcSqlstring = lcSqlstring + "and Fosauda.Firmnumber=Exgroup.firmnumber and Fosauda.Egroup=exgroup.groupcode ";
                        lcSqlstring = lcSqlstring + "and Fosauda.Firmnumber=Foorderdetails.cfirmnumber and ";
                        lcSqlstring = lcSqlstring + "Fosauda.Firmnumber=Company.Firmnumber and Fosauda.firmnumber=ldfibs.firmnumber ";
                        lcSqlstring = lcSqlstring + "and Fosauda.oowncode=ldfibs.oowncode and Fosauda.Compcode=Company.oowncode and ";
                        lcSqlstring = lcSqlstring + "Fosauda.Transaction=FoOrderdetails.ntransactionno and ";
                        lcSqlstring = lcSqlstring + "Fosauda.Exchcode=Contract.exchange and Fosauda.vallan=Contract.vallan and ";
                        lcSqlstring = lcSqlstring + "Fosauda.Egroup=Contract.Egroup and Fosauda.Oowncode=contract.code ";
                        // The second :Firmnumber placeholder is here, and the caller's fragments
                        // are appended again. A fragment naming Sauda or Fosauda columns is valid
                        // in only one half, so fragments for this angle must use the shared
                        // tables.
                        lcSqlstring = lcSqlstring + "and Fosauda.Firmnumber=:Firmnumber and Fosauda.Saudatype!='B/' " + tcMainstring + tcSubstring + " ";
                        lcSqlstring = lcSqlstring + "group by Fosauda.dtoftran,Fosauda.oowncode,Ldfibs.cTermcode, ";
                        lcSqlstring = lcSqlstring + "ldfibs.fibsacct,Fosauda.compcode,company.fibsacct,Foorderdetails.cordernumber,Foorderdetails.cordertime,Foorderdetails.ctradenumber, ";
                        lcSqlstring = lcSqlstring + "Foorderdetails.ctradetime,contract.contract,Fosauda.quantity,Fosauda.Exchcode,Exgroup.Booktype, FoSauda.Vallan ";
                        break;
                }

                // The single Firmnumber parameter covers both placeholders in case 6 because
                // AddFirmnumberParameter binds by name.
                loVelmera.moDataadapter = new OracleDataAdapter(lcSqlstring, loVelmera.gcConn);
                // The check is false only when no case matched and the text is empty.
                if (lcSqlstring.Contains(":Firmnumber"))
                    AddFirmnumberParameter(loVelmera.moDataadapter, loVelmera.gcFirmnumber);
                loVelmera.moDataadapter.Fill(loCliscript);
                // The connection is closed before the message is set. The message carries the row
                // count, for example "99~12" for twelve rows.
                if (loVelmera.gcConn.State == ConnectionState.Open)
                    loVelmera.gcConn.Close();
                loVelmera.gcErrormessage = "99~" + loCliscript.Rows.Count.ToString();
                return loCliscript;
            }
            catch (Exception ex)
            {
                string lcLineNo = string.Empty;
                if (Regex.IsMatch(ex.StackTrace, ":line"))
                {
                    if (Regex.Match(ex.StackTrace, ":line").Index > 0)
                    {
                        // Same extraction as in getExchangemaster: the text after the first ":line
                        // " runs to the end of the trace.
                        lcLineNo = ex.StackTrace.Substring(ex.StackTrace.IndexOf(":line ", 0) + 6);
                    }
                }
                loVelmera.gcErrormessage = "01~Error Description : " + ex.Message + Environment.NewLine + "Method : " + MethodBase.GetCurrentMethod().Name + "Line No : " + lcLineNo;
                // The logged SQL includes the caller's appended fragments exactly as they were
                // joined.
                loVelmera.WriteToErrorLog("Clientscripbrokerage", ex.StackTrace, loVelmera.gcErrormessage, loVelmera.gcFirmnumber, " ", lcSqlstring);
                if (loVelmera.gcConn.State == ConnectionState.Open)
                    loVelmera.gcConn.Close();
                return null;
            }
        }

        // Binds the firm number to the :Firmnumber placeholder of the adapter's select command
        private static void AddFirmnumberParameter(OracleDataAdapter toAdapter, string tcFirmnumber)
        {
            // Binding by name ties the parameter to every :Firmnumber occurrence. Positional
            // binding would need one parameter per placeholder, and the case 6 union has two.
            toAdapter.SelectCommand.BindByName = true;
            // A null firm number is sent as DBNull.Value. Since Firmnumber = NULL is never true in
            // SQL, every firm-filtered query then returns no rows.
            toAdapter.SelectCommand.Parameters.Add(new OracleParameter("Firmnumber", (object)tcFirmnumber ?? DBNull.Value));
        }
    }
}
