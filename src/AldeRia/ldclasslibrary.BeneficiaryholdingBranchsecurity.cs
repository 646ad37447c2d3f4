/*
 * Builds and runs Oracle queries on the connection held in loVelmera.gcConn, and returns the rows
 * as a DataTable. The result status goes into loVelmera.gcErrormessage: "99~" plus the row count
 * on success, or "01~" plus text on failure. beneficiaryholding puts together a net holdings query
 * from branch, sub-code and exchange filters, binding every value through CreateCharParameter.
 * Branchsecurity stacks the rows of four security tables for one firm. Both methods need gcConn
 * already open and close it after any query attempt, so the caller must reopen it between calls.
 * Caught exceptions are logged through WriteToErrorLog and turned into a null return.
 */
using Microsoft.VisualBasic;
using System;
using System.Collections.Generic;
using System.Data;
using System.Diagnostics;
using System.Linq;
using System.Reflection;
using System.Text.RegularExpressions;
using Oracle.ManagedDataAccess.Client;

namespace AldeRia
{
    public partial class ldclasslibrary
    {

        /// <summary>
        /// Returns net holdings per client, scrip and depository account, valued at the market rate
        /// of tdMarketdate. Only Math.Abs(tnAngleselection) == 8 builds SQL text, so 8 and -8
        /// behave the same. Returns null when there is an error, when no rows are found, or when
        /// the connection is not usable.
        /// </summary>
        public DataTable beneficiaryholding(int tnDatasessionid, int tnAngleselection, string tcDbfalias, string tcBackend, System.DateTime tdUptodate, string tcOperation, string tcDpcode, string tcDpid, int tnEntireexchange, string tcExchangecode, string tcMainstring, int tnHaircut, string tcClispecfilter, System.DateTime tdMarketdate, System.DateTime tdIllstartdate, Velmera.ldclasslibrary loVelmera, Int32 tnEconfirmFlag)
        {
            string lcSqlstr = string.Empty;
            DataTable tblBeneficiaryholding = default(DataTable);
            int lnX = 0;
            string lcBranch = "";
            string lcExchange = "";
            // Parameters are collected in the order their SQL fragments are built. This does not
            // match their order in the final text, so the command binds them by name. Each loop
            // adds an index suffix so every name stays unique.
            List<OracleParameter> loParams = new List<OracleParameter>();

            try
            {
                #region Connection Checking

                // A 32-bit process on a 64-bit OS is rejected before any SQL is built, and the
                // open connection is closed. The caller therefore has to reopen it before calling
                // again.
                if (Environment.Is64BitOperatingSystem && !Environment.Is64BitProcess)
                {
                    loVelmera.gcErrormessage = "01~64 Bit Dll is required to run on 64 bit Operating System.";
                    if (loVelmera.gcConn.State == ConnectionState.Open)
                    {
                        loVelmera.gcConn.Close();
                    }
                    return null;
                }
                // The caller must have opened the connection beforehand. This path returns without
                // closing, because nothing is open.
                if (loVelmera.gcConn.State != ConnectionState.Open)
                {
                    loVelmera.gcErrormessage = "01~Active Connection not Established. Establish using Initconnection method Active Connection Problem";
                    return null;
                }

                #endregion

                #region Client List
                tblBeneficiaryholding = new DataTable();
                lcBranch = "";
                // The branch restriction applies only when gcBranchid starts with "T" and is not
                // exactly "TCPIP". Otherwise lcBranch stays empty and every branch is included. An
                // empty gcBranchid makes Substring throw, which ends in the catch block.
                if ((loVelmera.gcBranchid.Substring(0, 1) == "T") && loVelmera.gcBranchid != "TCPIP")
                {
                    // With gnSubho == 1 the user is limited to the branches listed in
                    // gaSubbranchho. Otherwise the single gcBranchcode is used.
                    if (loVelmera.gnSubho == 1)
                    {
                        lnX = 0;
                        lcBranch = " and (";
                        // Builds an OR group that stops at the first blank entry after the current
                        // one. Example: {"B1","B2","",""} gives " and ( Demat.Brcode=:pBrho0  or
                        // Demat.Brcode=:pBrho1 )" with two parameters.
                        for (lnX = 0; lnX <= loVelmera.gaSubbranchho.Length - 1; lnX++)
                        {
                            lcBranch = lcBranch + " Demat.Brcode=:pBrho" + lnX + " ";
                            loParams.Add(CreateCharParameter("pBrho" + lnX, loVelmera.gaSubbranchho[lnX]));
                            if (lnX < loVelmera.gaSubbranchho.Length - 1)
                            {
                                // Trim makes whitespace-only entries count as the end of the list,
                                // the same as empty ones.
                                if (!String.IsNullOrEmpty(loVelmera.gaSubbranchho[lnX + 1].Trim()))
                                {
                                    lcBranch += " or ";
                                }
                                else
                                {
                                    lcBranch += ")";
                                    break;
                                }
                            }
                            else
                            {
                                lcBranch += ")";
                            }
                        }

                        // The non-short-circuit | evaluates every flag, but the result equals ||.
                        // Any one of the eight flags adds a second AND group built from
                        // gaSubbranchcode. This group is reached only for sub-HO users.
                        if (loVelmera.gnFamilyfilter == 1 | loVelmera.gnSubFamilyfilter == 1 | loVelmera.gnDealerfilter == 1 | loVelmera.gnTeamleaderfilter == 1 | loVelmera.gnIntroducerfilter == 1 | loVelmera.gnRelationshipfilter == 1 | loVelmera.gnCurDealerfilter == 1 | loVelmera.gnCrossdealerfilter == 1)
                        {
                            lnX = 0;
                            lcBranch += " and (";
                            for (lnX = 0; lnX <= loVelmera.gaSubbranchcode.Length - 1; lnX++)
                            {
                                // In the cross-dealer case the same placeholder appears twice.
                                // With BindByName, the one parameter added here supplies both.
                                string lcSubcodeparam = ":pSubcode" + lnX;
                                loParams.Add(CreateCharParameter("pSubcode" + lnX, loVelmera.gaSubbranchcode[lnX]));

                                // Only one column is compared per entry, chosen in this order:
                                // Family, SubFamily, Dealer, CurDealer, Crossdealer, Teamleader,
                                // Introducer. The final else is reached only when
                                // gnRelationshipfilter is the flag that let the block run.
                                if (loVelmera.gnFamilyfilter == 1)
                                    lcBranch = lcBranch + " Ldfibs.Family=" + lcSubcodeparam + " ";
                                else if (loVelmera.gnSubFamilyfilter == 1)
                                    lcBranch = lcBranch + " Ldfibs.Subfamily=" + lcSubcodeparam + " ";
                                else if (loVelmera.gnDealerfilter == 1)
                                    lcBranch = lcBranch + " Ldfibs.Dealercode=" + lcSubcodeparam + " ";
                                else if (loVelmera.gnCurDealerfilter == 1)
                                    lcBranch = lcBranch + " Ldfibs.cCurDealercode=" + lcSubcodeparam + " ";
                                else if (loVelmera.gnCrossdealerfilter == 1)
                                    lcBranch = lcBranch + " Ldfibs.Dealercode=" + lcSubcodeparam + " or Ldfibs.cCurDealercode=" + lcSubcodeparam + " ";
                                else if (loVelmera.gnTeamleaderfilter == 1)
                                    lcBranch = lcBranch + " Ldfibs.cTeamleader=" + lcSubcodeparam + " ";
                                else if (loVelmera.gnIntroducerfilter == 1)
                                    lcBranch = lcBranch + " Ldfibs.cIntroducercode=" + lcSubcodeparam + " ";
                                else
                                    lcBranch = lcBranch + " Ldfibs.cRelationshipcode=" + lcSubcodeparam + " ";

                                // Uses the same rule as the branch loop: the group closes at the
                                // first blank next entry or after the last entry.
                                if (lnX < loVelmera.gaSubbranchcode.Length - 1)
                                {
                                    if (!String.IsNullOrEmpty(loVelmera.gaSubbranchcode[lnX + 1].Trim()))
                                    {
                                        lcBranch += " or ";
                                    }
                                    else
                                    {
                                        lcBranch += ")";
                                        break;
                                    }
                                }
                                else
                                {
                                    lcBranch += ")";
                                }
                            }
                        }                        
                    }
                    else
                    {
                        lcBranch = " and Demat.Brcode=:pBranchcode ";
                        loParams.Add(CreateCharParameter("pBranchcode", loVelmera.gcBranchcode));
                    }
                }

                lcExchange = "";
                // tnEntireexchange == 1 skips the exchange filter. Otherwise tcExchangecode is
                // split on commas without trimming. Example: "NSE,BSE" gives " and
                // (Demat.Exchcode=:pExchange0 Or Demat.Exchcode=:pExchange1) ".
                if (tnEntireexchange != 1)
                {
                    string[] laExchange = tcExchangecode.Split(',');
                    lcExchange = " and (";
                    for (lnX = 0; lnX < laExchange.Length; lnX++)
                    {
                        lcExchange += (lnX > 0 ? " Or " : "") + "Demat.Exchcode=:pExchange" + lnX;
                        loParams.Add(CreateCharParameter("pExchange" + lnX, laExchange[lnX]));
                    }
                    lcExchange += ") ";
                }

                switch (Math.Abs(tnAngleselection))
                {
                    case 8: //MB001 - Shareholding Statement - Upto a specific Date
                        lcSqlstr += "Select  ";
                        lcSqlstr += "       Demat.Dpcode as Dpcode, ";
                        lcSqlstr += "       Demat.Dpid as Dpid, ";
                        lcSqlstr += "       Demat.Isincode as cIsincode, ";
                        lcSqlstr += "       Demat.Compcode as Compcode, ";
                        lcSqlstr += "       Demat.Clientocode as Clientocode,  ";
                        // Quantity is the net of Givqty minus Recqty over all matching transfers
                        // up to tdUptodate. Groups that net to zero are removed by the HAVING
                        // clause.
                        lcSqlstr += "       Sum(Demat.Givqty-Demat.Recqty) as Quantity, ";
                        lcSqlstr += "       Company.Fibsacct as Scripname, ";
                        // Market is outer-joined, so a scrip with no price on tdMarketdate gets a
                        // rate and value of 0 through Nvl rather than dropping out.
                        lcSqlstr += "       Nvl(Market.Market,0) as nMarketrate, ";
                        lcSqlstr += "       Nvl((Market.Market*Sum(Demat.Givqty-Demat.Recqty)),0) as nMarketvalue, ";
                        // A client-specific haircut in tblClispecval overrides the scrip's
                        // Company.nValfactor. Example: rate 100, haircut 0.5, quantity 10 gives
                        // nFactorvalue 500. Without a tblClispecval row, nValfactor is used
                        // instead of the haircut.
                        lcSqlstr += "       (Case ";
                        lcSqlstr += "           When tblClispecval.nHaircut is not null then ";
                        lcSqlstr += "                tblClispecval.nHaircut ";
                        lcSqlstr += "           else ";
                        lcSqlstr += "                Company.nValfactor ";
                        lcSqlstr += "       end) as nValfactor, ";
                        lcSqlstr += "       Nvl((Market.Market*(Case ";
                        lcSqlstr += "                              When tblClispecval.nHaircut is not null then ";
                        lcSqlstr += "                                   tblClispecval.nHaircut ";
                        lcSqlstr += "                              else ";
                        lcSqlstr += "                                   Company.nValfactor ";
                        lcSqlstr += "                           end)*Sum(Demat.Givqty-Demat.Recqty)),0) as nFactorvalue, ";
                        lcSqlstr += "       0 as nStockPickup ";
                        lcSqlstr += " From Demat Demat,Company Company,tblBenmaster tblBenmaster,Cldetail Cldetail, ";
                        // Inline view holding one price per code for this firm, taken only from
                        // the tdMarketdate rows of Markethistory.
                        lcSqlstr += "      (Select Markethistory.Code as Code, ";
                        lcSqlstr += "              Markethistory.Market as Market ";
                        lcSqlstr += "         From Markethistory Markethistory ";
                        lcSqlstr += "              Where Markethistory.Firmnumber=:pFirmnumber ";
                        // The date is written into the text as dd/MM/yyyy and read back with the
                        // matching to_date mask. Only the date part of tdMarketdate is used.
                        lcSqlstr += "                and Markethistory.dtoftran=to_date('" + tdMarketdate.ToString("dd/MM/yyyy") + "','dd/mm/yyyy')) Market,";
                        lcSqlstr += "      tblClispecval tblClispecval ";
                        lcSqlstr += "  Where Demat.Firmnumber=:pFirmnumber ";
                        lcSqlstr += lcExchange;
                        // tcMainstring is inserted as is, between the exchange group and the
                        // Company condition. It must be empty or a complete run of "and ..."
                        // conditions for the statement to parse.
                        lcSqlstr += " " + tcMainstring + " and Company.Firmnumber=:pFirmnumber ";
                        lcSqlstr += "    and Demat.Compcode=Company.Oowncode " + lcBranch + " ";
                        lcSqlstr += "    and Demat.Firmnumber=tblBenmaster.cFirmnumber ";
                        lcSqlstr += "    and Demat.Dpid=tblBenmaster.cBendpid ";
                        lcSqlstr += "    and Demat.Dpcode=tblBenmaster.cBendpcode ";
                        lcSqlstr += "    and Demat.Transferdate<=to_date('" + tdUptodate.ToString("dd/MM/yyyy") + "','dd/mm/yyyy') ";
                        // The (+) marks make Market and tblClispecval optional. tblBenmaster and
                        // Cldetail are inner joins, so a holding without a matching beneficiary
                        // master or client detail row is excluded.
                        lcSqlstr += "    and Demat.Compcode=Market.Code (+) ";
                        lcSqlstr += "    and Demat.Firmnumber=tblClispecval.cFirmnumber (+) ";
                        lcSqlstr += "    and Demat.Clientocode=tblClispecval.cClientcode (+) ";
                        lcSqlstr += "    and Demat.Compcode=tblClispecval.cScripcode (+) ";
                        lcSqlstr += "    and Demat.Firmnumber=Cldetail.Firmnumber ";
                        lcSqlstr += "    and Demat.Clientocode=Cldetail.Oowncode ";
                        // tnEconfirmFlag 1 keeps only 'Y' clients and 2 keeps only 'N' clients.
                        // Any other value applies no e-confirmation filter.
                        if (tnEconfirmFlag == 1)
                        {
                            lcSqlstr += "  and Cldetail.cEconfirmation = 'Y' ";
                        }
                        else if (tnEconfirmFlag == 2)
                        {
                            lcSqlstr += " and Cldetail.cEconfirmation = 'N' ";
                        }
                        lcSqlstr += "group by ";
                        lcSqlstr += "      Demat.Dpcode, ";
                        lcSqlstr += "      Demat.Dpid, ";
                        lcSqlstr += "      Demat.Compcode, ";
                        lcSqlstr += "      Demat.Clientocode, ";
                        lcSqlstr += "      Demat.Isincode, ";
                        lcSqlstr += "      Company.Fibsacct, ";
                        // The haircut CASE and Market.Market appear in SELECT without aggregation,
                        // so Oracle requires them to be repeated here as grouping expressions.
                        lcSqlstr += "      (Case ";
                        lcSqlstr += "          When tblClispecval.nHaircut is not null then ";
                        lcSqlstr += "               tblClispecval.nHaircut ";
                        lcSqlstr += "          else ";
                        lcSqlstr += "               Company.nValfactor ";
                        lcSqlstr += "       end), ";
                        lcSqlstr += "       Market.Market ";
                        lcSqlstr += "   having Sum(Demat.Givqty-Demat.Recqty)!=0 ";
                        // Rows come out grouped per client, then by scrip name, then by depository
                        // account.
                        lcSqlstr += "Order by ";
                        lcSqlstr += "      Demat.Clientocode, ";
                        lcSqlstr += "      Company.Fibsacct, ";
                        lcSqlstr += "      Demat.Dpcode, ";
                        lcSqlstr += "      Demat.Dpid ";
                        // pFirmnumber is added once but used three times in the text. Binding by
                        // name fills all three.
                        loParams.Add(CreateCharParameter("pFirmnumber", loVelmera.gcFirmnumber));
                        break;
                }

                OracleCommand loCommand = new OracleCommand(lcSqlstr, loVelmera.gcConn);
                // Needed because loParams holds the branch, exchange and firm parameters in that
                // order, while :pFirmnumber appears first in the SQL.
                loCommand.BindByName = true;
                loCommand.Parameters.AddRange(loParams.ToArray());
                // The adapter is stored on loVelmera and replaces any previous one.
                loVelmera.moDataadapter = new OracleDataAdapter(loCommand);
                loVelmera.moDataadapter.Fill(tblBeneficiaryholding);
                // An empty result is reported as a null return with an "01~" message, not as an
                // empty table.
                if (tblBeneficiaryholding.Rows.Count == 0)
                {
                    loVelmera.gcErrormessage = "01~No Details exist for the Period Selected by You.";
                    if (loVelmera.gcConn.State == ConnectionState.Open)
                    {
                        loVelmera.gcConn.Close();
                    }
                    return null;
                }

                // Example: 42 rows give "99~42".
                loVelmera.gcErrormessage = "99~" + (tblBeneficiaryholding.Rows.Count).ToString();


                #endregion


                if (loVelmera.gcConn.State == ConnectionState.Open)
                {
                    loVelmera.gcConn.Close();
                }

                return (tblBeneficiaryholding);
            }
            catch (System.Exception Excep)
            {

                // Takes the first ":line N" in the stack trace. The value stays 0 when the trace
                // carries no line numbers.
                int lnLinenumber = 0;
                if (Regex.IsMatch(Excep.StackTrace, ":line"))
                {
                    if (Regex.Match(Excep.StackTrace, ":line").Index > 0)
                    {
                        lnLinenumber = Convert.ToInt32(Regex.Match(Excep.StackTrace, @":line (\d+)").Groups[1].Value);
                    }
                }

                loVelmera.gcErrormessage = "01~Error Description : " + Excep.Message + System.Environment.NewLine + "Method : " + MethodBase.GetCurrentMethod().Name + "Line : " + lnLinenumber;

                if (loVelmera.gcConn.State == ConnectionState.Open)
                {
                    loVelmera.gcConn.Close();
                }

                // The log receives the user id joined directly to the login IP address, and the
                // SQL text built up to the point of failure.
                loVelmera.WriteToErrorLog("beneficiaryholding", Excep.StackTrace, loVelmera.gcErrormessage, loVelmera.gcFirmnumber, loVelmera.gcUserid + loVelmera.gcLoginipaddress, lcSqlstr);

                return null;
            }
        }      

        /// <summary>
        /// Returns the per-firm security rows of branch, sub-branch, sub-code and brokerage
        /// settings, or null. Unlike beneficiaryholding, it checks the connection before the
        /// process bitness.
        /// </summary>
        public DataTable Branchsecurity(string tcfirmnumber, string tcUserId, Velmera.ldclasslibrary loVelmera)
        {
            string lcSql = null;
            DataTable tblBranchsecuritydetails;
            string lcLinenumber = string.Empty;

            try
            {
                tblBranchsecuritydetails = new DataTable();
                // Returns without closing, because the connection is not open.
                if (loVelmera.gcConn.State != System.Data.ConnectionState.Open)
                {
                    loVelmera.gcErrormessage = "01~Active Connection not Established. Establish using Initconnection method Active Connection Problem";
                    return null;
                }

                if (Environment.Is64BitOperatingSystem && !Environment.Is64BitProcess)
                {
                    loVelmera.gcErrormessage = "01~64 Bit Dll is required to run on 64 bit Operating System.";
                    if (loVelmera.gcConn.State == System.Data.ConnectionState.Open)
                    {
                        loVelmera.gcConn.Close();
                    }
                    return null;
                }

                // Each output row comes from exactly one source table, so COALESCE picks that
                // table's firm number and operator.
                lcSql = "Select coalesce(tblIebranch.cFirmnumber, tblsubbranch.cfirmnumber,tblsubcodes.cfirmnumber,tbliebrok.cfirmnumber ) as cfirmnumber, ";
                lcSql += "       coalesce(tblIebranch.cOperator,tblsubbranch.coperator,tblsubcodes.coperator,tbliebrok.coperator) as cOperator, ";
                // In Oracle, trimming a blank string yields NULL, so blank or missing text columns
                // come back as a single space.
                lcSql += "             nvl(trim(tblSubcodes.cAccountcode),' ') as cAccountcode, ";
                lcSql += "             nvl(trim(tblSubBranch.cBranchcode),' ') as cBranchcode, ";
                lcSql += "             nvl(trim(tblIebranch.cAllowldlogin),' ') as Branchlogin, ";
                lcSql += "             nvl(trim(tblIebranch.cIpcheck),' ') as cIPCheck, ";
                lcSql += "             nvl(trim(tblIebranch.cIpaddress),' ') as cIPAddress, ";
                lcSql += "             nvl(trim(tblIebranch.cAccountcodeprefix),' ') as cAccountcodeprefix, ";
                lcSql += "             nvl(trim(tblIebranch.cFileextension),' ') as cFileextension, ";
                lcSql += "             nvl(trim(tblIebranch.cComputername),' ') as cComputername, ";
                lcSql += "             nvl(trim(tblIebranch.cDnsserveripaddress),' ') as cDnsserveripaddress, ";
                lcSql += "             nvl(trim(tblIebranch.cMacaddress),' ') as cMacaddress, ";
                lcSql += "             nvl(trim(tblIebranch.cVpnlogin),' ') as cVpnlogin, ";
                lcSql += "             nvl(trim(tblIebranch.cLogincreatedby),' ') as cLogincreatedby, ";
                lcSql += "             nvl(trim(tblIebranch.nProcessid),0) as nProcessid, ";
                lcSql += "             nvl(trim(tblIebranch.cFloppydriveno),' ') as cFloppydriveno, ";
                lcSql += "             nvl(trim(tblIebranch.nProcessorspeed),0) as nProcessorspeed, ";
                lcSql += "             nvl(trim(tblIebranch.cNetworkcarddescription),' ') as cNetworkcarddescription, ";
                lcSql += "             nvl(trim(tblIebranch.nLargediskspace),0) as nLargediskspace, ";
                lcSql += "             nvl(trim(tblIebranch.nMemorysize),0) as nMemorysize, ";
                lcSql += "             nvl(trim(tblIebranch.nOstype),0) as nOstype, ";
                lcSql += "             nvl(trim(tblIebranch.nOsversion),0) as nOsversion, ";
                lcSql += "             nvl(trim(tblIebranch.nOsbuild),0) as nOsbuild, ";
                lcSql += "             nvl(trim(tblIebranch.nSubho),0) as nSubho, ";
                lcSql += "             nvl(trim(tblIebranch.nDrivecapacity),0) as nDrivecapacity, ";
                lcSql += "             nvl(trim(tblIebranch.nLogicaldrivecapacity),0) as nLogicaldrivecapacity, ";
                lcSql += "             nvl(trim(tblIebranch.nCdrompresent),0) as nCdrompresent, ";
                lcSql += "             nvl(trim(tblIebranch.cBiosversion),' ') as cBiosversion, ";
                lcSql += "             nvl(trim(tblIebranch.cBiosvendor),' ') as cBiosvendor, ";
                lcSql += "             nvl(trim(tblIebranch.dBiosdate),'') as dBiosdate, ";
                lcSql += "             nvl(trim(tblIebranch.cMotherboardmanufacturer),' ') as cMotherboardmanufacturer, ";
                lcSql += "             nvl(trim(tblIebranch.cMainboardname),' ') as cMainboardname, ";
                lcSql += "             nvl(trim(tblIebranch.cMainboardversion),' ') as cMainboardversion, ";
                lcSql += "             nvl(trim(tblIebranch.cMainboardserialno),' ') as cMainboardserialno, ";
                // The first flag equal to 1 decides the label. Rows from the other three tables
                // have NULL tblIebranch flags, so none match and they are labelled 'Branch'.
                lcSql += "             (case   when tblIebranch.nLddiet=1 then ";
                lcSql += "                         'LDDiet' ";
                lcSql += "                     when tblIebranch.nFamily=1 then  ";
                lcSql += "                         'Family' ";
                lcSql += "                     when tblIebranch.nSubfamily=1 then ";
                lcSql += "                         'SubFamily' ";
                lcSql += "                     when tblIebranch.nDealer=1 then ";
                lcSql += "                         'Dealer' ";
                lcSql += "                     when tblIebranch.nTeamleader=1 then ";
                lcSql += "                         'TeamLeader' ";
                lcSql += "                     when tblIebranch.nIntroducer=1 then  ";
                lcSql += "                         'Introducer' ";
                lcSql += "                     when tblIebranch.nRelationshipcode=1 then  ";
                lcSql += "                         'Relationship' ";
                lcSql += "                     else 'Branch' ";
                lcSql += "                     end ) as Viewdetail,      ";
                lcSql += "             nvl(trim(tblIebrok.cBrokstring),' ') as cBrokstring, ";
                lcSql += "             nvl(trim(tbliebrok.cbrokcode),' ') as cbrokcode ";
                lcSql += "     From tbliebranch  ";
                // An ON 1=2 condition never matches, so each full outer join keeps every row of
                // both sides unpaired. Example: 3 tbliebranch rows and 2 tblSubBranch rows give 5
                // rows, each with NULLs for the other table's columns.
                lcSql += "          Full Outer Join tblSubBranch On 1=2 ";
                lcSql += "          Full Outer  Join tblSubcodes on 1=2 ";
                lcSql += "          Full Outer  Join tblIebrok On 1=2  ";
                // Filtering on the COALESCE applies the firm restriction to rows from every source
                // table.
                lcSql += "     Where coalesce(tblIebranch.cFirmnumber,tblsubbranch.cfirmnumber,tblsubcodes.cfirmnumber,tbliebrok.cfirmnumber)=:pFirmnumber ";
                // The "is null" test keeps rows from the other tables, whose tblsubbranch columns
                // are NULL. A sub-branch row is dropped unless callowldlogin is 'Y' or NULL. The
                // next condition works the same way for tbliebrok.cbrokyesno.
                lcSql += "       and (tblsubbranch.callowldlogin='Y' or tblsubbranch.callowldlogin is null) ";
                lcSql += "       and (tbliebrok.cbrokyesno='Y' or tbliebrok.cbrokyesno is null) ";

                OracleCommand loCommand = new OracleCommand(lcSql, loVelmera.gcConn);
                loCommand.BindByName = true;
                loCommand.Parameters.Add(CreateCharParameter("pFirmnumber", tcfirmnumber));
                loVelmera.moDataadapter = new OracleDataAdapter(loCommand);

                loVelmera.moDataadapter.Fill(tblBranchsecuritydetails);
                // The table name is set before the copy below is made.
                tblBranchsecuritydetails.TableName = "Branchsecuritydetails";

                // Zero rows still count as success here, giving "99~0".
                loVelmera.gcErrormessage = "99~" + (tblBranchsecuritydetails.Rows.Count).ToString();

                if (loVelmera.gcConn.State == ConnectionState.Open)
                {
                    loVelmera.gcConn.Close();
                }

                // Returns a new table built from the default view. No filter or sort is set on
                // that view, so it holds every fetched row.
                return tblBranchsecuritydetails.DefaultView.ToTable();
            }
            catch (System.Exception Excep)
            {
                lcLinenumber = string.Empty;
                if (Regex.IsMatch(Excep.StackTrace, ":line"))
                {
                    if (Regex.Match(Excep.StackTrace, ":line").Index > 0)
                    {
                        lcLinenumber = Excep.StackTrace.Substring(Excep.StackTrace.IndexOf(":line ", 0) + 6);
                    }
                }

                loVelmera.gcErrormessage = "01~Error Description : " + Excep.Message + System.Environment.NewLine + "Method : " + MethodInfo.GetCurrentMethod().Name + "Line No : " + lcLinenumber;

                // Unlike beneficiaryholding, this log call passes a blank firm and user.
                loVelmera.WriteToErrorLog(MethodInfo.GetCurrentMethod().Name, Excep.StackTrace, loVelmera.gcErrormessage, "", " ", lcSql);

                if (loVelmera.gcConn.State == ConnectionState.Open)
                {
                    loVelmera.gcConn.Close();
                }

                return null;
            }

        }

        /// <summary>
        /// Every parameter in this class is created as OracleDbType.Char. The cast to object lets
        /// ?? mix string and DBNull, so a null value binds as SQL NULL.
        /// </summary>
        private static OracleParameter CreateCharParameter(string tcName, string tcValue)
        {
            OracleParameter loParameter = new OracleParameter(tcName, OracleDbType.Char);
            loParameter.Value = (object)tcValue ?? DBNull.Value;
            return loParameter;
        }

    }
}
