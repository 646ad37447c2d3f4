/*
 * Builds an Oracle query over one firm's demat movement rows, runs it through the adapter and
 * connection held by the Velmera object, and returns the matching rows typed and sorted, or null.
 * Arguments and Velmera session flags are first turned into SQL condition fragments for exchange,
 * book type, settlement, date, branch, user and quantity direction. The absolute value of the
 * angle selection then picks one of two SELECT shapes, which columns get tagged afterwards and the
 * sort order. Every exit writes a status into gcErrormessage as a code, a tilde and text, and
 * closes the shared connection if it is still open.
 */
using System;
using System.Data;
using System.Reflection;
using System.Text.RegularExpressions;

namespace AldeRia
{
    public partial class ldclasslibrary
    {
        #region Transaction
        /// <summary>
        /// Only the absolute value of tnAngleSelection is ever tested, so a negative selection
        /// behaves like its positive twin. tcMainString and tcSubString are appended verbatim after
        /// the generated conditions, so each must be empty or begin with a connective such as and.
        /// Null is returned both when nothing matches and on an exception; the two cases differ
        /// only in the text after the 01~ code in gcErrormessage.
        /// </summary>
        public DataTable demattransaction(int tnEntireexchange, string tcExchangecode, int tnEntireBooktype, string tcBooktypecode, int tnStartSettlement, int tnEndsettlement, int tnIgnoreFirmnumber, int tnAngleSelection, int tnDatasessionid, string tcBackend, string tcDbfalias, string tcMainString, string tcSubString, DateTime tdStartDate, DateTime tdEnddate, string tcDatacriteria, int tnIncludebendetails, Velmera.ldclasslibrary loVelmera)
        {
            string lcSqlstatement = string.Empty;
            DataTable loDatatable;

            // Each fragment starts empty and, when used, begins with " and " so it can be
            // concatenated straight onto the WHERE clause.
            string exchangefilter, booktypefilter, settlementfilter, datefilter, userfilter, positionfilter, branchfilter;
            // Origin codes that both query shapes exclude through their nOriginatedfrom
            // conditions.
            int INTRODUCER_DEMAT = 7;
            int SETTLEMENT_FILTER_DEMAT = 17;

            try
            {
                loDatatable = new DataTable();

                exchangefilter = "";
                booktypefilter = "";
                settlementfilter = "";
                datefilter = "";
                userfilter = "";
                positionfilter = "";
                branchfilter = "";

                // A nonzero tnEntireexchange drops both the exchange and book type filters, so a
                // book type can only narrow a single chosen exchange; values are passed through
                // EscapeSqlvalue before being quoted.
                exchangefilter = tnEntireexchange == 0 ? " and Demat.Exchcode='" + EscapeSqlvalue(tcExchangecode) + "' " : "";
                booktypefilter = ((tnEntireexchange == 0 && tnEntireBooktype == 0)) ? " and Demat.Egroup='" + EscapeSqlvalue(tcBooktypecode) + "' " : "";

                settlementfilter = "";
                // Settlement numbers narrow only a single exchange, and a zero at either end
                // disables the filter. For example 100 and 100 give " and Demat.Vallan=100", while
                // 100 and 105 give the inclusive range Vallan>=100 and Vallan<=105.
                if (tnEntireexchange == 0 && tnStartSettlement != 0 && tnEndsettlement != 0)
                {
                    if (tnStartSettlement == tnEndsettlement)
                    {
                        settlementfilter = " and Demat.Vallan=" + tnStartSettlement;
                    }
                    else
                    {
                        settlementfilter = " and Demat.Vallan>=" + tnStartSettlement + " and Demat.Vallan<=" + tnEndsettlement;
                    }
                }

                // Selections 3, 4, 7 and 8 filter on Transferdate. The equality test compares full
                // DateTime values including time of day, but only the day, month and year are
                // formatted, so two times on the same day take the range branch and still match
                // that one day. .NET MM and Oracle mm both mean month here.
                if (Math.Abs(tnAngleSelection) == 4 || Math.Abs(tnAngleSelection) == 3 || Math.Abs(tnAngleSelection) == 7 || Math.Abs(tnAngleSelection) == 8)
                {
                    if (tdStartDate == tdEnddate)
                    {
                        datefilter = " and Demat.Transferdate=to_Date('" + tdStartDate.ToString("dd/MM/yyyy") + "','dd/mm/yyyy')";
                    }
                    else
                    {
                        datefilter = " and Demat.Transferdate>=to_date('" + tdStartDate.ToString("dd/MM/yyyy") + "','dd/mm/yyyy') and Demat.Transferdate<=to_date('" + tdEnddate.ToString("dd/MM/yyyy") + "','dd/mm/yyyy') ";
                    }
                }

                // Selections 5 and 6 filter on Dtoftran instead; the two date blocks are
                // exclusive, so at most one date filter is ever built.
                if (Math.Abs(tnAngleSelection) == 5 || Math.Abs(tnAngleSelection) == 6)
                {
                    if (tdStartDate == tdEnddate)
                    {
                        datefilter = " and Demat.Dtoftran=to_date('" + tdStartDate.ToString("dd/MM/yyyy") + "','dd/mm/yyyy') ";
                    }
                    else
                    {
                        datefilter = " and Demat.Dtoftran>=to_date('" + tdStartDate.ToString("dd/MM/yyyy") + "','dd/mm/yyyy') and Demat.Dtoftran<=to_date('" + tdEnddate.ToString("dd/MM/yyyy") + "','dd/mm/yyyy') ";
                    }
                }

                userfilter = "";
                positionfilter = "";
                // Branch and user restrictions apply only when gcBranchid starts with T and is not
                // TCPIP; otherwise both filters stay empty and every branch of the firm is
                // returned.
                if (loVelmera.gcBranchid.Substring(0, 1) == "T" && loVelmera.gcBranchid != "TCPIP")
                {
                    if (loVelmera.gnSubho == 1)
                    {
                        int lnCount;

                        lnCount = 1;
                        branchfilter = " and (";
                        // Builds an OR group over gaSubbranchho, stopping at the first blank entry
                        // after the current one. For example {"B1","B2",""} yields " and (
                        // Demat.Brcode='B1'  or  Demat.Brcode='B2' )": the blank third entry
                        // closes the group and breaks out of the loop. Index 0 is emitted without
                        // a blank check.
                        for (lnCount = 0; lnCount <= loVelmera.gaSubbranchho.Length - 1; lnCount++)
                        {
                            branchfilter = branchfilter + " Demat.Brcode='" + EscapeSqlvalue(loVelmera.gaSubbranchho[lnCount]) + "' ";
                            if (lnCount + 1 <= loVelmera.gaSubbranchho.Length - 1)
                            {
                                if (loVelmera.gaSubbranchho[lnCount + 1].Trim() != string.Empty)
                                {
                                    branchfilter += " or ";
                                }
                                else
                                {
                                    branchfilter += ")";
                                    break;
                                }
                            }
                            else
                            {
                                branchfilter += ")";
                            }
                        }

                        // The user filter is built only when at least one of these flags is set.
                        // Inside the loop the first set flag in the chain below wins, in the order
                        // family, sub-family, dealer, current dealer, cross dealer, team leader,
                        // introducer and finally relationship, so only one Ldfibs column is ever
                        // compared per run.
                        if (loVelmera.gnFamilyfilter == 1 || loVelmera.gnSubFamilyfilter == 1 || loVelmera.gnDealerfilter == 1 || loVelmera.gnTeamleaderfilter == 1 || loVelmera.gnIntroducerfilter == 1 || loVelmera.gnRelationshipfilter == 1 || loVelmera.gnCurDealerfilter == 1 || loVelmera.gnCrossdealerfilter == 1)
                        {
                            lnCount = 0;
                            userfilter += " and (";
                            for (lnCount = 0; lnCount <= loVelmera.gaSubbranchcode.Length - 1; lnCount++)
                            {
                                if (loVelmera.gnFamilyfilter == 1)
                                    userfilter = userfilter + " Ldfibs.Family='" + EscapeSqlvalue(loVelmera.gaSubbranchcode[lnCount]) + "' ";
                                else if (loVelmera.gnSubFamilyfilter == 1)
                                    userfilter = userfilter + " Ldfibs.Subfamily='" + EscapeSqlvalue(loVelmera.gaSubbranchcode[lnCount]) + "' ";
                                else if (loVelmera.gnDealerfilter == 1)
                                    userfilter = userfilter + " Ldfibs.Dealercode='" + EscapeSqlvalue(loVelmera.gaSubbranchcode[lnCount]) + "' ";
                                else if (loVelmera.gnCurDealerfilter == 1)
                                    userfilter = userfilter + " Ldfibs.cCurDealercode='" + EscapeSqlvalue(loVelmera.gaSubbranchcode[lnCount]) + "' ";
                                else if (loVelmera.gnCrossdealerfilter == 1)
                                    userfilter = userfilter + " Ldfibs.Dealercode='" + EscapeSqlvalue(loVelmera.gaSubbranchcode[lnCount]) + "' or Ldfibs.cCurDealercode='" + EscapeSqlvalue(loVelmera.gaSubbranchcode[lnCount]) + "' ";
                                else if (loVelmera.gnTeamleaderfilter == 1)
                                    userfilter = userfilter + " Ldfibs.cTeamleader='" + EscapeSqlvalue(loVelmera.gaSubbranchcode[lnCount]) + "' ";
                                else if (loVelmera.gnIntroducerfilter == 1)
                                    userfilter = userfilter + " Ldfibs.cIntroducercode='" + EscapeSqlvalue(loVelmera.gaSubbranchcode[lnCount]) + "' ";
                                else
                                    userfilter = userfilter + " Ldfibs.cRelationshipcode='" + EscapeSqlvalue(loVelmera.gaSubbranchcode[lnCount]) + "' ";

                                // Same grouping and early stop on a blank next entry as the branch
                                // loop above, applied to gaSubbranchcode.
                                if (lnCount + 1 <= loVelmera.gaSubbranchcode.Length - 1)
                                {
                                    if (loVelmera.gaSubbranchcode[lnCount + 1].Trim() != string.Empty)
                                    {
                                        userfilter += " or ";
                                    }
                                    else
                                    {
                                        userfilter += ")";
                                        break;
                                    }
                                }
                                else
                                {
                                    userfilter += ")";
                                }
                            }
                        }
                    }
                    else
                    {
                        // Without sub-branch HO mode the user is held to one branch, gcBranchcode,
                        // and no user filter is added.
                        branchfilter = " and Demat.Brcode='" + EscapeSqlvalue(loVelmera.gcBranchcode) + "' ";
                    }
                }

                // Escaped once and reused for every Firmnumber condition in either query shape.
                string lcFirmnumber = EscapeSqlvalue(loVelmera.gcFirmnumber);

                // Selections 4, 5 and 6 share the first shape, 7 and 8 the second; the shapes
                // differ mainly in where Ldfibs is joined and in the extra nStockexchange
                // condition of the second.
                switch (Math.Abs(tnAngleSelection))
                {
                    case 4:
                    case 5:
                    case 6:
                        positionfilter = "";

                        // Any value other than Inward or Outward leaves positionfilter empty, so
                        // both directions are returned.
                        switch (tcDatacriteria)
                        {
                            case "Inward":
                                positionfilter = " and Demat.Recqty>0 ";
                                break;
                            case "Outward":
                                positionfilter = " and Demat.Givqty>0 ";
                                break;
                        }

                        lcSqlstatement += " Select Demat.Clientocode as Oowncode, ";
                        lcSqlstatement += "        Demat.Demat as Demat, ";
                        lcSqlstatement += "        Demat.Exchcode as Exchcode, ";
                        lcSqlstatement += "        Demat.Egroup as Egroup, ";
                        lcSqlstatement += "        Demat.Transferdate as Transferdate, ";
                        lcSqlstatement += "        Demat.Vallan as Vallan, ";
                        lcSqlstatement += "        Demat.Compcode as Compcode, ";
                        lcSqlstatement += "        Company.Fibsacct as Shortscrip, ";
                        lcSqlstatement += "        Ldfibs.Fibsacct as Clientname, ";
                        lcSqlstatement += "        Demat.Isincode as Isincode, ";
                        lcSqlstatement += "        Demat.Dirclint as Dirclint, ";
                        lcSqlstatement += "        Directclient.Fibsacct as Dirname, ";
                        lcSqlstatement += "        Demat.Recqty as Recqty, ";
                        lcSqlstatement += "        Demat.Givqty as Givqty, ";
                        lcSqlstatement += "        Demat.Serial as Serial, ";
                        lcSqlstatement += "        Demat.Givdepository as Givdepository, ";
                        lcSqlstatement += "        Demat.Recdepository as Recdepository, ";
                        lcSqlstatement += "        Demat.Dpcode as Dpcode, ";
                        lcSqlstatement += "        Demat.Dpid as Dpid, ";
                        lcSqlstatement += "        Demat.Transferflag as Transferflag, ";
                        lcSqlstatement += "        Demat.Trfegroup as Trfegroup, ";
                        lcSqlstatement += "        Demat.TrfVallan as TrfVallan, ";
                        lcSqlstatement += "        Demat.PooltoPool as PooltoPool, ";
                        // nDemattype is selected as the constant 0 so that the column exists for
                        // the type tagging after Fill; TrfBooktype and cDirectPayout are blank
                        // padded strings of width 20 and 2 that this method never fills.
                        lcSqlstatement += "        0 as nDemattype, ";
                        lcSqlstatement += "        Demat.Newtransaction as NewTransaction, ";
                        lcSqlstatement += "        Demat.nOriginatedfrom as nOriginatedfrom, ";
                        lcSqlstatement += "        Exgroup.Booktype as Booktype, ";
                        lcSqlstatement += "        Rpad(' ',20) as TrfBooktype, ";
                        lcSqlstatement += "        Rpad(' ',2) as cDirectPayout ";
                        lcSqlstatement += " From Demat Demat,Company Company,Ldfibs Ldfibs,Directclient Directclient,Exgroup Exgroup ";
                        lcSqlstatement += "      Where Demat.Firmnumber='" + lcFirmnumber + "' and ";
                        lcSqlstatement += "            Company.Firmnumber='" + lcFirmnumber + "' and ";
                        lcSqlstatement += "            Ldfibs.Firmnumber='" + lcFirmnumber + "' and ";
                        lcSqlstatement += "            Demat.Clientocode=Ldfibs.Oowncode and ";
                        lcSqlstatement += "            Exgroup.Firmnumber='" + lcFirmnumber + "' and ";
                        lcSqlstatement += "            Exgroup.Code=Demat.Exchcode and ";
                        lcSqlstatement += "            Exgroup.Groupcode=Demat.Egroup and ";
                        // The Oracle (+) marks make Directclient an outer join, so rows without a
                        // direct client are kept and Dirname comes back null.
                        lcSqlstatement += "            (Demat.Firmnumber=Directclient.Firmnumber (+) and ";
                        lcSqlstatement += "             Demat.Dirclint=Directclient.Oowncode (+)) and ";
                        lcSqlstatement += "            Demat.Compcode=Company.Oowncode " + exchangefilter + booktypefilter + settlementfilter + datefilter;
                        // Filters from the arguments come first, then the caller's strings, then
                        // branch, user and direction filters; the trailing " and " is required
                        // because the origin conditions follow.
                        lcSqlstatement = lcSqlstatement + tcMainString + tcSubString + branchfilter + userfilter + " " + positionfilter + " and ";

                        lcSqlstatement = lcSqlstatement + "            Demat.nOriginatedfrom!=" + INTRODUCER_DEMAT + " and " + "            Demat.nOriginatedfrom!=" + SETTLEMENT_FILTER_DEMAT + " and ";

                        lcSqlstatement += "           (Demat.Transferflag='Y' or Demat.Transferflag='I') ";
                        break;
                    case 7:
                    case 8:
                        positionfilter = "";
                        switch (tcDatacriteria)
                        {
                            case "Inward":
                                positionfilter = " and Demat.Recqty>0 ";
                                break;
                            case "Outward":
                                positionfilter = " and Demat.Givqty>0 ";
                                break;
                        }

                        string lcMulComp = "";
                        // For selection 8 the firm column is compared as Demat.Firmnumber||''.
                        // Oracle treats the empty string as null and concatenating null leaves the
                        // value unchanged, so the same rows match as for selection 7.
                        string lcConcatString = Math.Abs(tnAngleSelection) == 8 ? "||''" : "";
                        lcSqlstatement += " Select Demat.Clientocode as Oowncode, ";
                        lcSqlstatement += "        Demat.Demat as Demat, ";
                        lcSqlstatement += "        Demat.Exchcode as Exchcode, ";
                        lcSqlstatement += "        Demat.Egroup as Egroup, ";
                        lcSqlstatement += "        Demat.Transferdate as Transferdate, ";
                        lcSqlstatement += "        Demat.Vallan as Vallan, ";
                        lcSqlstatement += "        Demat.Compcode as Compcode, ";
                        lcSqlstatement += "        Company.Fibsacct as Shortscrip, " + lcMulComp;
                        lcSqlstatement += "        Demat.Isincode as Isincode, ";
                        lcSqlstatement += "        Demat.Dirclint as Dirclint, ";
                        lcSqlstatement += "        Directclient.Fibsacct as Dirname, ";
                        lcSqlstatement += "        Demat.Recqty as Recqty, ";
                        lcSqlstatement += "        Demat.Givqty as Givqty, ";
                        lcSqlstatement += "        Demat.Serial as Serial, ";
                        lcSqlstatement += "        Demat.Givdepository as Givdepository, ";
                        lcSqlstatement += "        Demat.Recdepository as Recdepository, ";
                        lcSqlstatement += "        Demat.Dpcode as Dpcode, ";
                        lcSqlstatement += "        Demat.Dpid as Dpid, ";
                        lcSqlstatement += "        Demat.Transferflag as Transferflag, ";
                        lcSqlstatement += "        Demat.Trfegroup as Trfegroup, ";
                        lcSqlstatement += "        Demat.TrfVallan as Trfvallan, ";
                        lcSqlstatement += "        Demat.PooltoPool as PooltoPool, ";
                        lcSqlstatement += "        0 as nDemattype, ";
                        lcSqlstatement += "        Demat.Newtransaction, ";
                        lcSqlstatement += "        Demat.nOriginatedfrom, ";
                        lcSqlstatement += "        Exgroup.Booktype as Booktype, ";
                        lcSqlstatement += "        Rpad(' ',20) as TrfBooktype, ";
                        lcSqlstatement += "        Rpad(' ',2) as cDirectPayout ";
                        // Ldfibs has no Clientname column in this shape; its join conditions are
                        // placed at the end of the WHERE clause, and clients whose nStockexchange
                        // equals 1 are dropped.
                        lcSqlstatement += " From Demat Demat,Company Company,Directclient Directclient,Exgroup Exgroup,Ldfibs Ldfibs ";
                        lcSqlstatement += "      Where Demat.Firmnumber" + lcConcatString + "='" + lcFirmnumber + "' and ";
                        lcSqlstatement += "            Company.Firmnumber='" + lcFirmnumber + "' and ";
                        lcSqlstatement += "            Exgroup.Firmnumber='" + lcFirmnumber + "' and ";
                        lcSqlstatement += "            Exgroup.Code=Demat.Exchcode and ";
                        lcSqlstatement += "            Exgroup.Groupcode=Demat.Egroup and ";
                        lcSqlstatement += "            (Demat.Firmnumber=Directclient.Firmnumber (+) and ";
                        lcSqlstatement += "            Demat.Dirclint=Directclient.Oowncode (+)) and ";
                        lcSqlstatement += "            Demat.Compcode=Company.Oowncode " + exchangefilter + booktypefilter + settlementfilter + datefilter + " ";
                        lcSqlstatement = lcSqlstatement + tcMainString + tcSubString + branchfilter + userfilter + " " + positionfilter + " ";

                        lcSqlstatement = lcSqlstatement + "        and Demat.nOriginatedfrom!=" + INTRODUCER_DEMAT + " and " + "            Demat.nOriginatedfrom!=" + SETTLEMENT_FILTER_DEMAT + " and ";
                        lcSqlstatement += "            (Demat.Transferflag='Y' or Demat.Transferflag='I') and ";
                        lcSqlstatement += "            Demat.Firmnumber=Ldfibs.Firmnumber and ";
                        lcSqlstatement += "            Demat.Clientocode=Ldfibs.Oowncode and ";
                        lcSqlstatement += "            Ldfibs.nStockexchange!=1 ";
                        break;
                }

                // The adapter is stored on the shared Velmera object and replaces any previous
                // one. Fill opens the connection if it is closed and closes it again afterwards,
                // so the later Close calls only matter when the connection was already open.
                loVelmera.moDataadapter = new Oracle.ManagedDataAccess.Client.OracleDataAdapter(lcSqlstatement, loVelmera.gcConn);
                loVelmera.moDataadapter.Fill(loDatatable);

                // An empty result is reported as an error-coded message and null rather than as an
                // empty table.
                if (loDatatable.Rows.Count == 0)
                {
                    loVelmera.gcErrormessage = "01~ No Details Exist for Criteria Selected";
                    if (loVelmera.gcConn.State == ConnectionState.Open)
                    {
                        loVelmera.gcConn.Close();
                    }
                    return null;
                }
                else
                {
                    switch (Math.Abs(tnAngleSelection))
                    {
                        case 4:
                        case 5:
                        case 7:
                        case 8:
                            // Selections 4, 5, 7 and 8 get a movement type; selection 6 keeps the
                            // 0 from the query. The tests run in order and later ones overwrite
                            // earlier ones: 2 for flag I, or flag Y with a nonzero Newtransaction;
                            // then 3 for pool-to-pool rows or transfer rows; then 6 when the
                            // absolute nOriginatedfrom is 8, otherwise 1 for any positive Givqty.
                            // For example a row with flag I, Givqty 10 and origin 0 ends as 1, not
                            // 2.
                            for (int lnCount = 0; lnCount <= loDatatable.Rows.Count - 1; lnCount++)
                            {
                                if (Convert.ToString(loDatatable.Rows[lnCount]["Transferflag"]) == "I" || (Convert.ToString(loDatatable.Rows[lnCount]["Transferflag"]) == "Y" && Convert.ToInt32(loDatatable.Rows[lnCount]["Newtransaction"]) != 0))
                                {
                                    loDatatable.Rows[lnCount]["nDemattype"] = 2;
                                }

                                // A row counts as a transfer when its flag is Y, Trfvallan is
                                // present and nonzero, Trfegroup and Dpid are present and Dpcode
                                // is null. Lookups such as Trfvallan find the TrfVallan alias
                                // because DataTable column lookup ignores case when only one
                                // column matches.
                                if (loDatatable.Rows[lnCount]["PooltoPool"] != System.DBNull.Value || (Convert.ToString(loDatatable.Rows[lnCount]["Transferflag"]) == "Y" && loDatatable.Rows[lnCount]["Trfvallan"] != System.DBNull.Value && Convert.ToInt32(loDatatable.Rows[lnCount]["Trfvallan"]) != 0 && loDatatable.Rows[lnCount]["Trfegroup"] != System.DBNull.Value && loDatatable.Rows[lnCount]["Dpid"] != System.DBNull.Value && loDatatable.Rows[lnCount]["Dpcode"] == System.DBNull.Value))
                                {
                                    loDatatable.Rows[lnCount]["nDemattype"] = 3;
                                }

                                if (Math.Abs(Convert.ToInt32(loDatatable.Rows[lnCount]["nOriginatedfrom"])) == 8)
                                {
                                    loDatatable.Rows[lnCount]["nDemattype"] = 6;
                                }
                                else
                                {
                                    if (Convert.ToDouble(loDatatable.Rows[lnCount]["Givqty"]) > 0)
                                    {
                                        loDatatable.Rows[lnCount]["nDemattype"] = 1;
                                    }
                                }
                            }
                            break;
                    }

                    switch (Math.Abs(tnAngleSelection))
                    {
                        case 4:
                        case 7:
                        case 8:
                            // Selections 4, 7 and 8 group rows by type within each client; ToTable
                            // copies the rows in view order, so the returned table is the sorted
                            // copy, not the filled one.
                            loDatatable.DefaultView.Sort = "Oowncode,nDemattype,Transferdate,Exchcode,Egroup,Vallan,Shortscrip";
                            loDatatable = loDatatable.DefaultView.ToTable();
                            break;
                        case 5:
                        case 6:
                            // Selections 5 and 6 are sorted without the type column, the same
                            // order the default branch uses.
                            loDatatable.DefaultView.Sort = "Oowncode,Transferdate,Exchcode,Egroup,Vallan,Shortscrip";
                            loDatatable = loDatatable.DefaultView.ToTable();
                            break;
                        default:
                            loDatatable.DefaultView.Sort = "Oowncode,Transferdate,Exchcode,Egroup,Vallan,Shortscrip";
                            loDatatable = loDatatable.DefaultView.ToTable();
                            break;
                    }

                    // On success the message carries code 99 and the row count, so a caller can
                    // read the number of rows without the table.
                    loVelmera.gcErrormessage = "99~" + (loDatatable.Rows.Count).ToString();
                    if (loVelmera.gcConn.State == ConnectionState.Open)
                    {
                        loVelmera.gcConn.Close();
                    }
                    return loDatatable;
                }
            }
            catch (Exception loEx)
            {
                // The source line is read from the first ":line N" in the stack trace; without
                // that text, or when the match sits at index 0, it stays 0.
                int lnLinenumber = 0;
                if (Regex.IsMatch(loEx.StackTrace, ":line"))
                {
                    if (Regex.Match(loEx.StackTrace, ":line").Index > 0)
                    {
                        lnLinenumber = Convert.ToInt32(Regex.Match(loEx.StackTrace, @":line (\d+)").Groups[1].Value);
                    }
                }
                // Method name comes from reflection, so the message stays right if the method is
                // renamed.
                loVelmera.gcErrormessage = "01~Error Description : " + loEx.Message + Environment.NewLine + "Method : " + MethodBase.GetCurrentMethod().Name + "Line : " + lnLinenumber;
                if (loVelmera.gcConn.State == ConnectionState.Open)
                {
                    loVelmera.gcConn.Close();
                }
                // The log entry includes the SQL text built so far, which is empty when the
                // failure happened before any SELECT text was appended.
                loVelmera.WriteToErrorLog("demattransaction", loEx.StackTrace, loVelmera.gcErrormessage, loVelmera.gcFirmnumber, loVelmera.gcUserid + loVelmera.gcLoginipaddress, lcSqlstatement);
                return null;
            }
        }
        #endregion
    }
}
