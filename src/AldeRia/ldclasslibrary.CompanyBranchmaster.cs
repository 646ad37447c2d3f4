/*
 * Reads company and branch master rows for one firm from an Oracle database into DataTables. Both
 * methods work through the shared loVelmera object. They need its connection gcConn to be open
 * already, filter each built query by its gcFirmnumber, and store their adapter in moDataadapter.
 * Status goes to gcErrormessage as "99~" plus the row count on success, or as "01~" plus text on
 * failure, when null is returned. A numeric selection picks one hand-built SELECT, to which caller
 * fragments or a login operator filter are appended. Failures are logged with the query text and
 * close the connection; getBranchmaster also closes it after a successful read, while
 * getcompanylisttable leaves it open.
 */
using System;
using System.Windows;
using System.Data;
using System.Web.Services;
using System.Text.RegularExpressions;
using Oracle.ManagedDataAccess.Client;
using System.Reflection;
using System.Linq;
using Microsoft.VisualBasic;


namespace AldeRia
{
    #region CLASS LIBRARY DEFINITIONS

    public partial class ldclasslibrary
    {

       



        /// <summary>
        /// Returns Company rows for the current firm, with the column set chosen by the absolute
        /// value of tnAngleselection, so -3 and 3 run the same query. tcMainstring and tcSubstring
        /// are raw SQL appended in that order right after the built conditions, so each non-empty
        /// fragment has to start with its own connective such as " and ..." or an order clause. Two
        /// empty strings leave just the firm and category filter.
        /// </summary>
        public System.Data.DataTable getcompanylisttable(int tnAngleselection, int tnDatasessionid, string tcDbfalias, string tcOrdercriteria, string tcMainstring, string tcSubstring, Velmera.ldclasslibrary loVelmera)
        {
            // Declared outside the try so the catch block can pass whatever query text was built
            // to the error log; it is still String.Empty if the failure comes before the switch.
            string lcQuery = String.Empty;
            try
            {
                // The caller must open the connection beforehand; this method never opens it and
                // only reports "01~" and returns null, leaving the closed connection as it is.
                if (loVelmera.gcConn.State != System.Data.ConnectionState.Open)
                {
                    loVelmera.gcErrormessage = "01~Active Connection not Established. Establish using Initconnection method Active Connection Problem";
                    return null;
                }
                else
                {
                    // A 32-bit process on a 64-bit OS is rejected; unlike the closed-connection
                    // case, the open connection is closed before returning null, so a later call
                    // needs it reopened.
                    if (Environment.Is64BitOperatingSystem == true)
                    {
                        if (Environment.Is64BitProcess == false)
                        {
                            loVelmera.gcErrormessage = "01~64 Bit Dll is required to run on 64 bit Operating System.";
                            if (loVelmera.gcConn.State == System.Data.ConnectionState.Open)
                            {
                                loVelmera.gcConn.Close();
                            }
                            return null;
                        }
                    }
                }

                string lcConstr = string.Empty;
                DataTable dbTable = new DataTable();
                // Category value used by the equity selections: 1, 2, 10, 11 and 12 test Category
                // equal to it, while 3, 9, 5 and 7 test not equal. Selections 4, 6, 8 and 13 do
                // not filter by category at all.
                lcConstr = "EQUITY";
                // Math.Abs folds negative selections onto the positive cases. A value matching no
                // case leaves lcQuery as String.Empty, and that empty text is what the adapter
                // below receives; any exception it raises ends in the catch block.
                switch (Math.Abs(tnAngleselection))
                {
                    // Selections 1 and 2 share one query: equity companies with bond, demat,
                    // haircut, valuation factor and book date columns, Bookdate being renamed
                    // Book_date.
                    case 1:
                    case 2:
                        lcQuery = "Select Company.Oowncode as Oowncode,Company.Fibsacct as Fibsacct, ";
                        lcQuery = lcQuery + "Company.cBondscrip as cBondscrip,Company.Demat as Demat,Company.nHaircut as nHaircut, ";
                        lcQuery = lcQuery + "Company.nValfactor as nValfactor,Company.Bookdate as Book_date,Company.cNbfceligible as cNbfceligible ";
                        // The firm number is placed between single quotes, so the comparison is on
                        // text; the trailing space keeps an appended fragment from running into
                        // the closing quote.
                        lcQuery = lcQuery + "From Company Company Where Company.Firmnumber='" + loVelmera.gcFirmnumber + "' and Company.Category='" + lcConstr + "' ";
                        lcQuery = lcQuery + tcMainstring + tcSubstring;
                        break;
                    // Selections 3 and 9 share the non-equity list with instrument type and expiry
                    // date.
                    case 3:
                    case 9:
                        lcQuery = "Select Company.Oowncode as Oowncode,Company.Fibsacct as Fibsacct, ";
                        lcQuery = lcQuery + "Company.Instrutyp as Instrutyp,Company.Expirydate as Expirydate From Company Company ";
                        lcQuery = lcQuery + "Where Company.Firmnumber='" + loVelmera.gcFirmnumber + "' and Company.Category!='" + lcConstr + "' ";
                        lcQuery = lcQuery + tcMainstring + tcSubstring;
                        break;
                    // Selection 4 spans all categories and adds the cash search code to the expiry
                    // date.
                    case 4:
                        lcQuery = "Select Company.Oowncode as Oowncode,Company.Fibsacct as Fibsacct, ";
                        lcQuery = lcQuery + "Company.cCashsearchcode as cCashsearchcode,Company.Expirydate as Expirydate ";
                        lcQuery = lcQuery + "From Company Company Where Company.Firmnumber='" + loVelmera.gcFirmnumber + "' ";
                        lcQuery = lcQuery + tcMainstring + tcSubstring;
                        break;
                    // Selection 5 is non-equity with the unit columns (base unit, unit of trading,
                    // unit of measurement).
                    case 5:
                        lcQuery = "Select Company.Oowncode as Oowncode,Company.Fibsacct as Fibsacct, ";
                        lcQuery = lcQuery + " Company.Instrutyp as Instrutyp,Company.Expirydate as Expirydate,Company.nBaseunit as nBaseunit, ";
                        lcQuery = lcQuery + "Company.cUnitofTrading as cUnitofTrading,Company.cUnitofMeasurement as cUnitofMeasurement From Company Company ";
                        lcQuery = lcQuery + "Where Company.Firmnumber='" + loVelmera.gcFirmnumber + "' and Company.Category!='" + lcConstr + "' ";
                        lcQuery = lcQuery + tcMainstring + tcSubstring;
                        break;
                    // Selection 6 spans all categories and returns only the code, the account and
                    // the valuation factor.
                    case 6:
                        lcQuery = "Select Company.Oowncode as Oowncode,Company.Fibsacct as Fibsacct, ";
                        lcQuery = lcQuery + " Company.nValfactor as nValfactor From Company Company ";
                        lcQuery = lcQuery + "  Where Company.Firmnumber='" + loVelmera.gcFirmnumber + "' ";
                        lcQuery = lcQuery + tcMainstring + tcSubstring;
                        break;
                    // Selection 7 is non-equity with multiplier, unit, numerator/denominator,
                    // tradeable lot and bond columns.
                    case 7:
                        lcQuery = "Select Company.Oowncode as Oowncode,Company.Fibsacct as Fibsacct, ";
                        lcQuery = lcQuery + " Company.Instrutyp as Instrutyp,Company.Expirydate as Expirydate,Company.Multiplier as Multiplier, ";
                        lcQuery = lcQuery + " Company.nBaseunit as nBaseunit,Company.cUnitofTrading as cUnitofTrading, ";
                        lcQuery = lcQuery + " Company.cUnitofMeasurement as cUnitofMeasurement,Company.cCashsearchcode as cCashsearchcode, ";
                        lcQuery = lcQuery + "Company.nGeneralnumerator as nGeneralnumerator,Company.nGeneraldenominator as nGeneraldenominator, ";
                        lcQuery = lcQuery + "Company.nTradeablelot as nTradeablelot,Company.cBondscrip as cBondscrip From Company Company Where ";
                        lcQuery = lcQuery + "Company.Firmnumber='" + loVelmera.gcFirmnumber + "' and Company.Category!='" + lcConstr + "' ";
                        lcQuery = lcQuery + tcMainstring + tcSubstring;
                        break;
                    // Selection 8 spans all categories and returns most numeric and unit columns
                    // plus Category and sector code, with Bookdate and Marklot renamed Book_date
                    // and Mark_lot.
                    case 8:
                        lcQuery = "Select Company.Oowncode as Oowncode,Company.Fibsacct as Fibsacct, ";
                        lcQuery = lcQuery + "Company.Instrutyp as Instrutyp,Company.Expirydate as Expirydate,Company.nBaseunit as nBaseunit,Company.Bookdate as Book_date, ";
                        lcQuery = lcQuery + "Company.cUnitofTrading as cUnitofTrading,Company.cUnitofMeasurement as cUnitofMeasurement,Company.nHaircut as nHaircut, ";
                        lcQuery = lcQuery + "Company.nGeneralnumerator as nGeneralnumerator,Company.nGeneraldenominator as nGeneraldenominator, ";
                        lcQuery = lcQuery + "Company.nPricenumerator as nPricenumerator,Company.nPricedenominator as nPricedenominator,Company.Dividend as Dividend, ";
                        lcQuery = lcQuery + "Company.nTradeablelot as nTradeablelot,Company.Multiplier as Multiplier,Company.cCashsearchcode as cCashsearchcode, ";
                        lcQuery = lcQuery + "Company.cBondscrip as cBondscrip,Company.Demat as Demat,Company.Marklot as Mark_lot,Company.nValfactor as nValfactor, ";
                        lcQuery = lcQuery + "Company.Category as Category,Company.cNbfcEligible as cNbfcEligible,Company.nSectorcode as nSectorcode ";
                        lcQuery = lcQuery + "From Company Company Where Company.Firmnumber='" + loVelmera.gcFirmnumber + "' "; ;
                        lcQuery = lcQuery + tcMainstring + tcSubstring;
                        break;
                    // Selection 10 adds Dividend and Mark_lot to the equity columns of selections
                    // 1 and 2, replacing the NBFC flag.
                    case 10:
                        lcQuery = "Select Company.Oowncode as Oowncode,Company.Fibsacct as Fibsacct, ";
                        lcQuery = lcQuery + "Company.cBondscrip as cBondscrip,Company.Demat as Demat,Company.nHaircut as nHaircut, ";
                        lcQuery = lcQuery + "Company.nValfactor as nValfactor,Company.Bookdate as Book_date,Company.Dividend as Dividend,Company.Marklot as Mark_lot ";
                        lcQuery = lcQuery + "From Company Company Where Company.Firmnumber='" + loVelmera.gcFirmnumber + "' and Company.Category='" + lcConstr + "' ";
                        lcQuery = lcQuery + tcMainstring + tcSubstring;
                        break;
                    // Selection 11 adds the issue size, exposed under the alias nIssueSize.
                    case 11:
                        lcQuery = "Select Company.Oowncode as Oowncode,Company.Fibsacct as Fibsacct, ";
                        lcQuery = lcQuery + "Company.cBondscrip as cBondscrip,Company.Demat as Demat,Company.nHaircut as nHaircut, ";
                        lcQuery = lcQuery + "Company.nValfactor as nValfactor,Company.nIssuesize as nIssueSize ";
                        lcQuery = lcQuery + "From Company Company Where Company.Firmnumber='" + loVelmera.gcFirmnumber + "' and Company.Category='" + lcConstr + "' ";
                        lcQuery = lcQuery + tcMainstring + tcSubstring;
                        break;
                    case 12:
                        lcQuery = "Select Company.Oowncode as Oowncode,Company.Fibsacct as Fibsacct, ";
                        lcQuery = lcQuery + "Company.cBondscrip as cBondscrip,Company.Demat as Demat,Company.nHaircut as nHaircut, ";
                        // The '  ' literal gives each row a two-space text column named Report
                        // that has no database source.
                        lcQuery = lcQuery + "Company.nValfactor as nValfactor,'  ' as Report ";
                        lcQuery = lcQuery + "From Company Company Where Company.Firmnumber='" + loVelmera.gcFirmnumber + "' and Company.Category='" + lcConstr + "' ";
                        lcQuery = lcQuery + tcMainstring + tcSubstring;
                        break;
                    // Selection 13 is the full Company record for all categories, including
                    // corporate action, rights, bonus and external code columns.
                    case 13:
                        lcQuery = "Select Company.Code as Code,Company.Oowncode as Oowncode,Company.Fibsacct as Fibsacct, ";
                        lcQuery = lcQuery + "Company.Facevalue as Face_value,Company.Marklot as Mark_lot,Company.Bookdate as Book_date,Company.Recorddate as Record_date, ";
                        lcQuery = lcQuery + "Company.Cut_date as Cut_date,Company.Dividend as Dividend,Company.Right1 as Right1,Company.Right2 as Right2, ";
                        lcQuery = lcQuery + "Company.Bonus1 as Bonus1,Company.Bonus2 as Bonus2,Company.Rate as Rate,Company.Premium as Premium, ";
                        lcQuery = lcQuery + "Company.Corporateaction as Corporateaction,Company.Demat as Demat,Company.Instrutyp as Instrutyp, ";
                        lcQuery = lcQuery + "Company.Category as Category,Company.Multiplier as Multiplier,Company.Expirydate as Expirydate, ";
                        lcQuery = lcQuery + "Company.Foperiod as Foperiod,Company.cCashsearchcode as cCashsearchcode, ";
                        lcQuery = lcQuery + "Company.nHaircut as nHaircut,Company.nValfactor as nValfactor,Company.nBaseunit as nBaseunit, ";
                        lcQuery = lcQuery + "Company.cUnitofTrading as cUnitofTrading,Company.cUnitofMeasurement as cUnitofMeasurement, ";
                        lcQuery = lcQuery + "Company.nIssuesize as nIssuesize,Company.cBondscrip as cBondscrip,Company.nTradeablelot as nTradeablelot, ";
                        lcQuery = lcQuery + "Company.nGeneralnumerator as nGeneralnumerator,Company.nGeneraldenominator as nGeneraldenominator, ";
                        lcQuery = lcQuery + "Company.nPricenumerator as nPricenumerator,Company.nPricedenominator as nPricedenominator, ";
                        lcQuery = lcQuery + "Company.cNbfcEligible as cNbfcEligible,Company.nNbfcratio as nNbfcratio,Company.cBloombergcode as cBloombergcode, ";
                        lcQuery = lcQuery + "Company.cCusipcode as cCusipcode,Company.cSeedolcode as cSeedolcode,Company.cReuterscode as cReuterscode, ";
                        lcQuery = lcQuery + "Company.nSectorcode as nSectorcode,Company.cAnalystcode as cAnalystcode, ";
                        // Decode turns cBondscrip 'Y' into 1 and any other value, null included,
                        // into 0, so lBondscrip is a numeric flag beside the raw text column;
                        // Rpad(' ',2) yields the same two-space Report column as selection 12.
                        lcQuery = lcQuery + "Decode(Company.cBondscrip,'Y',1,0) as lBondscrip,Rpad(' ',2) as Report From Company Company ";
                        lcQuery = lcQuery + "Where Company.Firmnumber='" + loVelmera.gcFirmnumber + "' ";
                        lcQuery = lcQuery + tcMainstring + tcSubstring;
                        break;
                    // Selection 98 joins non-equity companies to one symbol each: the inline view
                    // groups Compexist rows by Oowncode and keeps Max(Symbol), so symbols 'ABC'
                    // and 'ABD' under one code give 'ABD'. The join is inner, so a company with no
                    // Compexist row for the firm is dropped.
                    case 98:
                        lcQuery = "Select Company.Code as Code, ";
                        lcQuery = lcQuery + "      Company.Oowncode as Oowncode, ";
                        lcQuery = lcQuery + "      Company.Fibsacct as Fibsacct, ";
                        lcQuery = lcQuery + "      tblComp.cSymbol as cSymbol ";
                        lcQuery = lcQuery + " From Company Company,";
                        lcQuery = lcQuery + "      (Select Compexist.Oowncode as cScripcode, ";
                        lcQuery = lcQuery + "              Max(Compexist.Symbol) as cSymbol ";
                        lcQuery = lcQuery + "         From Compexist Compexist ";
                        // The firm filter is applied inside the view as well as on Company, so
                        // symbols recorded under other firms never join in.
                        lcQuery = lcQuery + "              Where Compexist.Firmnumber = '" + loVelmera.gcFirmnumber + "' ";
                        lcQuery = lcQuery + "         group by ";
                        lcQuery = lcQuery + "               Compexist.Oowncode) tblComp ";
                        lcQuery = lcQuery + "  Where Company.Oowncode=tblComp.cScripcode ";
                        lcQuery = lcQuery + "    and Company.Firmnumber='" + loVelmera.gcFirmnumber + "' ";
                        lcQuery = lcQuery + "    and Company.Category!='EQUITY' ";
                        // Spaces are added around both fragments here, so they need no leading
                        // space of their own, though they still need a connective.
                        lcQuery = lcQuery + " " + tcMainstring + " " + tcSubstring + " ";
                        break;
                    // Selection 99 joins equity companies to a default ISIN: only Isin rows
                    // flagged 'Y' whose code is exactly 12 characters count, and Max picks one if
                    // several remain. The inner join drops companies without such a row.
                    case 99:
                        lcQuery = "Select Company.Code as Code, ";
                        lcQuery = lcQuery + "      Company.Oowncode as Oowncode, ";
                        lcQuery = lcQuery + "      Company.Fibsacct as Fibsacct, ";
                        lcQuery = lcQuery + "      tblIsin.cIsincode as cIsincode ";
                        lcQuery = lcQuery + " From Company Company,";
                        lcQuery = lcQuery + "      (Select Isin.Oowncode as cScripcode,        ";
                        lcQuery = lcQuery + "              Max(Isin.Isincode) as cIsincode         ";
                        lcQuery = lcQuery + "         From Isin Isin ";
                        lcQuery = lcQuery + "              Where Isin.Firmnumber = '" + loVelmera.gcFirmnumber + "' ";
                        lcQuery = lcQuery + "                and Isin.Isindefault = 'Y' ";
                        lcQuery = lcQuery + "                and Length(Isin.Isincode)=12 ";
                        lcQuery = lcQuery + "         group by ";
                        lcQuery = lcQuery + "               Isin.Oowncode) tblIsin ";
                        lcQuery = lcQuery + "  Where Company.Oowncode=tblIsin.cScripcode ";
                        lcQuery = lcQuery + "    and Company.Firmnumber='" + loVelmera.gcFirmnumber + "' ";
                        lcQuery = lcQuery + "    and Company.Category='EQUITY' ";
                        lcQuery = lcQuery + " " + tcMainstring + " " + tcSubstring + " ";
                        break;
                }

                // The adapter is kept on the shared loVelmera object, replacing any adapter an
                // earlier call left there; it runs on the already open connection and leaves it
                // open.
                loVelmera.moDataadapter = new OracleDataAdapter(lcQuery, loVelmera.gcConn);
                // Fill names the table columns by the SQL aliases, so callers read Book_date and
                // Mark_lot rather than the database column names.
                loVelmera.moDataadapter.Fill(dbTable);
                // For example 42 rows give "99~42"; zero rows still count as success and return an
                // empty table, not null.
                loVelmera.gcErrormessage = "99~" + dbTable.Rows.Count.ToString();
                return dbTable;
            }
            catch (System.Exception excep)
            {
                // Line number shown in the message; it stays 0 when the stack trace carries no
                // line information.
                int lnLinenumber = 0;
                if (Regex.IsMatch(excep.StackTrace, ":line"))
                {
                    if (Regex.Match(excep.StackTrace, ":line").Index > 0)
                    {
                        lnLinenumber = System.Convert.ToInt32(Regex.Match(excep.StackTrace, @":line (\d+)").Groups[1].Value);
                    }
                }
                // The "01~" prefix matches the other failure paths, so callers can split the
                // status code from the text at the tilde.
                loVelmera.gcErrormessage = "01~Error Description : " + excep.Message + Environment.NewLine + "Method : " + MethodBase.GetCurrentMethod().Name + "Line : " + lnLinenumber;
                // The connection is closed only on the failure paths; a successful read leaves it
                // open.
                if (loVelmera.gcConn.State == System.Data.ConnectionState.Open)
                {
                    loVelmera.gcConn.Close();
                }
                // Logs the method name, full trace, message and firm, the user id joined directly
                // to the login IP address, and the query text that failed (empty if the failure
                // came before the switch).
                loVelmera.WriteToErrorLog(MethodBase.GetCurrentMethod().Name, excep.StackTrace, loVelmera.gcErrormessage, loVelmera.gcFirmnumber, loVelmera.gcUserid + loVelmera.gcLoginipaddress, lcQuery);
                // Null is the failure signal; gcErrormessage carries the reason.
                return null;
            }
        }

        /// <summary>
        /// Returns Branch rows for the current firm, restricted by the login operator filter and
        /// always sorted, with the column set chosen by tnAngleselection used as given. Unlike
        /// getcompanylisttable, this method closes the connection after a successful read.
        /// </summary>
        public System.Data.DataTable getBranchmaster(int tnAngleselection, int tnDatasessionid, string tcDbfalias, string tcMainstring, string tcSubstring, string tcBackend, Velmera.ldclasslibrary loVelmera)
        {
            // Created before the try, so one table instance is filled and returned.
            DataTable dbTable = new DataTable();
            string lcConstr = string.Empty;
            // Holds the text returned by Loginoperatorfilter; each of the eight cases appends it
            // after the firm condition.
            string lcFilter = string.Empty;
            try
            {
                // Same contract as the company list: the connection must already be open, and a
                // closed one gives "01~" and null.
                if (loVelmera.gcConn.State != System.Data.ConnectionState.Open)
                {
                    loVelmera.gcErrormessage = "01~Active Connection not Established. Establish using Initconnection method Active Connection Problem";
                    return null;
                }
                else
                {
                    // A 32-bit process on a 64-bit OS is refused, and the open connection is
                    // closed first.
                    if (Environment.Is64BitOperatingSystem == true)
                    {
                        if (Environment.Is64BitProcess == false)
                        {
                            loVelmera.gcErrormessage = "01~64 Bit Dll is required to run on 64 bit Operating System.";
                            if (loVelmera.gcConn.State == System.Data.ConnectionState.Open)
                            {
                                loVelmera.gcConn.Close();
                            }
                            return null;
                        }
                    }
                }

                // The returned text is spliced into the SQL as is, after the firm condition and
                // before Order by, in each case; its content is decided by loVelmera, and an empty
                // string leaves only the firm filter.
                lcFilter = loVelmera.Loginoperatorfilter("Branch", "Branchcode", 0, true);

                // There is no Math.Abs here, so a negative selection matches no case and lcConstr
                // stays String.Empty when handed to the adapter.
                switch (tnAngleselection)
                {
                    // Selection 1 adds region and zone names through Oracle (+) outer joins:
                    // Branch to tblRegionmaster on firm and cRocode, then tblRegionmaster to
                    // tblZonalmaster on firm and cZocode. A branch with no matching region still
                    // appears with null region and zone columns, and a region with no zone gets a
                    // null zone name.
                    case 1:
                        lcConstr = "Select Branch.Branchcode as Branchcode, ";
                        lcConstr = lcConstr + "      Branch.Branchname as Branchname, ";
                        lcConstr = lcConstr + "      Branch.cRocode as cRocode, ";
                        lcConstr = lcConstr + "      tblRegionmaster.cRocode as cRocode, ";
                        lcConstr = lcConstr + "      tblRegionmaster.cRoname as cRoname, ";
                        lcConstr = lcConstr + "      tblRegionmaster.cZocode as cZocode, ";
                        lcConstr = lcConstr + "      tblZonalmaster.cZoname as cZoname ";
                        lcConstr = lcConstr + "From Branch Branch,tblRegionmaster tblRegionmaster,tblZonalmaster tblZonalmaster ";
                        lcConstr = lcConstr + "     Where Branch.Firmnumber='" + loVelmera.gcFirmnumber + "' ";
                        lcConstr = lcConstr + "       and Branch.Firmnumber=tblRegionmaster.cFirmnumber (+) and ";
                        lcConstr = lcConstr + "           Branch.cRocode=tblRegionmaster.cRocode (+) and ";
                        lcConstr = lcConstr + "           tblRegionmaster.cFirmnumber=tblZonalmaster.cFirmnumber (+) and ";
                        lcConstr = lcConstr + "           tblRegionmaster.cZocode=tblZonalmaster.cZocode (+) " + lcFilter + "";
                        // Selections 1 to 7 sort by branch name; selection 8 sorts by CTCL branch
                        // code.
                        lcConstr = lcConstr + "Order by ";
                        lcConstr = lcConstr + "      Branchname ";
                        break;
                    // Selection 2 is the full branch record: contact, address, signatory, bank
                    // print location, CTCL and region columns.
                    case 2:
                        lcConstr = "Select Branch.Branchcode as Branchcode, ";
                        lcConstr = lcConstr + "      Branch.Branchname as Branchname, ";
                        // Decode maps Defaultcode 'Y' to 1 and any other value, null included, to
                        // 0; Active below is mapped the same way.
                        lcConstr = lcConstr + "      Decode(Branch.Defaultcode,'Y',1,0) as Defaultcode, ";
                        lcConstr = lcConstr + "      Branch.Email as Email, ";
                        lcConstr = lcConstr + "      Branch.Ftpdir as Ftpdir, ";
                        lcConstr = lcConstr + "      Branch.Authsign1 as Authsign1, ";
                        lcConstr = lcConstr + "      Branch.Authsign2 as Authsign2, ";
                        lcConstr = lcConstr + "      Branch.Address1 as Address1, ";
                        lcConstr = lcConstr + "      Branch.Address2 as Address2, ";
                        lcConstr = lcConstr + "      Branch.Address3 as Address3, ";
                        lcConstr = lcConstr + "      Branch.Ctclbranchcode as CtclBranchcode, ";
                        lcConstr = lcConstr + "      Branch.CtclDealercode as CtclDealercode, ";
                        lcConstr = lcConstr + "      Branch.cRocode as cRocode, ";
                        lcConstr = lcConstr + "      Branch.cHdfcPrintlocation as cHdfcPrintlocation, ";
                        lcConstr = lcConstr + "      Branch.cUtiPrintlocation as cUtiPrintlocation, ";
                        lcConstr = lcConstr + "      Branch.cCitiPrintlocation as cCitiPrintlocation, ";
                        lcConstr = lcConstr + "      Decode(Branch.Active,'Y',1,0) as Active, ";
                        lcConstr = lcConstr + "      Branch.Tel1 as Tel1, ";
                        lcConstr = lcConstr + "      Branch.Branchtype as Branchtype, ";
                        lcConstr = lcConstr + "      Branch.ContactPerson as ContactPerson, ";
                        lcConstr = lcConstr + "      Branch.Opendate as Opendate, ";
                        lcConstr = lcConstr + "      Branch.Closedate as Closedate, ";
                        lcConstr = lcConstr + "      Branch.cIciciPrintlocation as cIciciPrintlocation, ";
                        lcConstr = lcConstr + "      Branch.cScbPrintlocation as cScbPrintlocation, ";
                        lcConstr = lcConstr + "      Branch.cIdbiPrintlocation as cIdbiPrintlocation, ";
                        lcConstr = lcConstr + "      Branch.cMobileno as cMobileno, ";
                        lcConstr = lcConstr + "      Branch.cCtclIpaddress as cCtclIpaddress, ";
                        lcConstr = lcConstr + "      Branch.cServiceBranch as cServiceBranch ";
                        lcConstr = lcConstr + "From Branch Branch Where Branch.Firmnumber='" + loVelmera.gcFirmnumber + "' ";
                        lcConstr = lcConstr + " " + lcFilter + " ";
                        lcConstr = lcConstr + "Order by ";
                        lcConstr = lcConstr + "      Branchname ";
                        break;
                    // Selection 3 returns the active flag with the open and close dates.
                    case 3:
                        lcConstr = "Select Branch.Branchcode as Branchcode, ";
                        lcConstr = lcConstr + "      Branch.Branchname as Branchname, ";
                        lcConstr = lcConstr + "      Decode(Branch.Active,'Y',1,0) as Active, ";
                        lcConstr = lcConstr + "      Branch.Opendate as Opendate, ";
                        lcConstr = lcConstr + "      Branch.Closedate as Closedate ";
                        lcConstr = lcConstr + "From Branch Branch Where Branch.Firmnumber='" + loVelmera.gcFirmnumber + "' ";
                        lcConstr = lcConstr + " " + lcFilter + " ";
                        lcConstr = lcConstr + "Order by ";
                        lcConstr = lcConstr + "      Branchname ";
                        break;
                    // Selection 4 returns the CTCL branch code, dealer code and IP address.
                    case 4:
                        lcConstr = "Select Branch.Branchcode as Branchcode, ";
                        lcConstr = lcConstr + "      Branch.Branchname as Branchname, ";
                        lcConstr = lcConstr + "      Branch.Ctclbranchcode as CtclBranchcode, ";
                        lcConstr = lcConstr + "      Branch.Ctcldealercode as Ctcldealercode, ";
                        lcConstr = lcConstr + "      Branch.cCtclIpaddress as cCtclIpaddress ";
                        lcConstr = lcConstr + "From Branch Branch Where ";
                        lcConstr = lcConstr + "     Branch.Firmnumber='" + loVelmera.gcFirmnumber + "' " + lcFilter + " ";
                        lcConstr = lcConstr + "Order by ";
                        lcConstr = lcConstr + "      Branchname ";
                        break;
                    // Selection 5 returns each branch with its region code only.
                    case 5:
                        lcConstr = "Select Branch.Branchcode as Branchcode, ";
                        lcConstr = lcConstr + "      Branch.Branchname as Branchname, ";
                        lcConstr = lcConstr + "      Branch.cRocode as cRocode ";
                        lcConstr = lcConstr + "From Branch Branch ";
                        lcConstr = lcConstr + "     Where Branch.Firmnumber='" + loVelmera.gcFirmnumber + "' ";
                        lcConstr = lcConstr + " " + lcFilter + " ";
                        lcConstr = lcConstr + "Order by ";
                        lcConstr = lcConstr + "      Branchname ";
                        break;
                    // Selections 6 and 7 repeat Branchcode and Branchname under the aliases
                    // Oowncode and Fibsacct, the same column names the company list returns, next
                    // to the original names.
                    case 6:
                        lcConstr = "Select Branch.Branchcode as Branchcode, ";
                        lcConstr = lcConstr + "      Branch.Branchname as Branchname, ";
                        lcConstr = lcConstr + "      Branch.Branchcode as Oowncode, ";
                        lcConstr = lcConstr + "      Branch.Branchname as Fibsacct, ";
                        lcConstr = lcConstr + "      Branch.Authsign1 as Authsign1 ";
                        lcConstr = lcConstr + "From Branch Branch ";
                        lcConstr = lcConstr + "     Where Branch.Firmnumber='" + loVelmera.gcFirmnumber + "' ";
                        lcConstr = lcConstr + " " + lcFilter + " ";
                        lcConstr = lcConstr + "Order by ";
                        lcConstr = lcConstr + "      Branchname";
                        break;

                    // Selection 7 matches selection 6 but carries Email instead of Authsign1.
                    case 7:
                        lcConstr = "Select Branch.Branchcode as Branchcode, ";
                        lcConstr = lcConstr + "      Branch.Branchname as Branchname, ";
                        lcConstr = lcConstr + "      Branch.Branchcode as Oowncode, ";
                        lcConstr = lcConstr + "      Branch.Branchname as Fibsacct, ";
                        lcConstr = lcConstr + "      Branch.Email as Email ";
                        lcConstr = lcConstr + "From Branch Branch ";
                        lcConstr = lcConstr + "     Where Branch.Firmnumber='" + loVelmera.gcFirmnumber + "' ";
                        lcConstr = lcConstr + " " + lcFilter + " ";
                        lcConstr = lcConstr + "Order by ";
                        lcConstr = lcConstr + "      Branchname ";
                        break;

                    // Selection 8 returns one row per distinct CTCL branch code; Distinct folds
                    // null codes into a single row.
                    case 8:
                        lcConstr = "Select Distinct ";
                        lcConstr = lcConstr + "     Branch.CtclBranchcode as cCtclBranchcode ";
                        lcConstr = lcConstr + "From Branch Branch ";
                        lcConstr = lcConstr + "    Where Branch.Firmnumber='" + loVelmera.gcFirmnumber + "' ";
                        lcConstr = lcConstr + " " + lcFilter + " ";
                        lcConstr = lcConstr + "Order by ";
                        lcConstr = lcConstr + "     CtclBranchcode ";
                        break;
                }

                // As in the company list, this replaces the adapter held on the shared object.
                loVelmera.moDataadapter = new OracleDataAdapter(lcConstr, loVelmera.gcConn);

                loVelmera.moDataadapter.Fill(dbTable);

                // Closing after a successful read means a caller running another of these methods
                // on the same loVelmera must reopen gcConn first, because both methods return null
                // on a closed connection.
                if (loVelmera.gcConn.State == System.Data.ConnectionState.Open)
                {
                    loVelmera.gcConn.Close();
                }
                // The same status format as the company list, for example "99~12" for twelve
                // branches; an empty result is still a success.
                loVelmera.gcErrormessage = "99~" + dbTable.Rows.Count.ToString();
                return dbTable;

            }
            catch (System.Exception excep)
            {
                // Kept as text here, not parsed as a number as in the company list.
                string lcLinenumber = string.Empty;
                if (Regex.IsMatch(excep.StackTrace, ":line"))
                {
                    if (Regex.Match(excep.StackTrace, ":line").Index > 0)
                    {
                        // Everything after the first ":line " up to the end of the trace is taken,
                        // so for a multi-frame trace the message gets the line number followed by
                        // the remaining frames.
                        lcLinenumber = excep.StackTrace.Substring(excep.StackTrace.IndexOf(":line ", 0) + 6);
                    }
                }

                // The "01~" prefix marks failure in the same way as the guards above.
                loVelmera.gcErrormessage = "01~Error Description : " + excep.Message + Environment.NewLine + "Method : " + System.Reflection.MethodBase.GetCurrentMethod().Name + "Line No : " + lcLinenumber;
                // The method name is passed as a literal, and the user field is a single space
                // rather than user id and IP address; lcConstr is the query that failed, or empty.
                loVelmera.WriteToErrorLog("getBranchmaster", excep.StackTrace, loVelmera.gcErrormessage, loVelmera.gcFirmnumber, " ", lcConstr);
                // Here the connection is closed after logging, and the method then returns null.
                if (loVelmera.gcConn.State == System.Data.ConnectionState.Open)
                {
                    loVelmera.gcConn.Close();
                }
                return null;
            }
        }
       
       }
    #endregion
}
