/*
 * Builds one Oracle SELECT over the Billsum table from a numeric selector plus exchange,
 * book-type, settlement-range, date and branch filters, runs it on the shared connection held by
 * loVelmera, and returns the rows as a DataTable. getBillsummaryInformation first checks that the
 * process is 64-bit and that the connection is open. It then assembles reusable WHERE fragments
 * for branch, exchange, book type and Vallan. Math.Abs(tnAngleselection) picks which query text
 * those fragments go into. Results and failures are reported through loVelmera.gcErrormessage,
 * whose text starts with "99~" and a row count on success or "01~" on failure.
 */
using System;
using System.Data;
using System.Reflection;
using System.Text.RegularExpressions;
using Oracle.ManagedDataAccess.Client;

namespace AldeRia
{
    public partial class ldclasslibrary
    {
        /// <summary>
        /// Doubles every single quote so a value can sit inside a quoted SQL literal, e.g. O'Neil
        /// becomes O''Neil; null passes through as null. Each string the method quotes into the
        /// query goes through this helper, but tcMainstring is appended verbatim and is never
        /// escaped.
        /// </summary>
        private static string EscapeSqlvalue(string tcValue)
        {
            return tcValue == null ? null : tcValue.Replace("'", "''");
        }

        /// <summary>
        /// Returns the filled DataTable on success, or null after writing a "01~" message to
        /// loVelmera.gcErrormessage. The Entire flags are compared against 0 and 1, and the
        /// start/end Vallan pair gives either an equality test or an inclusive range. tcMainstring
        /// is spliced as raw SQL text right after the Vallan condition, so it must be empty or a
        /// complete condition fragment. tdStartdate and tdEnddate are used only by selections 4 and
        /// 12.
        /// </summary>
        public DataTable getBillsummaryInformation(int tnEntireexchange, string tcExchangecode, int tnEntirebooktype, string tcBooktypecode, int tnStartvallan, int tnEndvallan, int tnAngleselection, int tnDatasessionid, string tcBackend, string tcDbfalias, string tcMainstring, Velmera.ldclasslibrary loVelmera, DateTime tdStartdate, DateTime tdEnddate)
        {
            string lcSqlcmd = String.Empty;
            string lcExchangecode;
            string lcBooktypecode;
            string lcVallan;
            DataTable loDatatable = new DataTable();

            try
            {
                // A 64-bit OS running this code in a 32-bit process is rejected before any SQL is
                // built. The connection is closed on this path, so the caller has to reconnect
                // before calling again.
                if (Environment.Is64BitOperatingSystem == true & Environment.Is64BitProcess == false)
                {
                    loVelmera.gcErrormessage = "01~64 Bit Dll is required to run on 64 bit Operating System.";
                    // The state check keeps Close from being called on a connection that is not
                    // open.
                    if (loVelmera.gcConn.State == ConnectionState.Open) { loVelmera.gcConn.Close(); }
                    return null;
                }

                // Nothing here opens the connection; the caller must already have opened gcConn.
                // Unlike the failure paths, this exit does not close the connection.
                if (loVelmera.gcConn.State != ConnectionState.Open)
                {
                    loVelmera.gcErrormessage = "01~Active Connection not Established. Establish using Initconnection method Active Connection Problem";
                    return null;
                }

                // The two codes are escaped once here, before any query text is built. Both the
                // shared filter fragments and the per-case queries then reuse the escaped values,
                // so none of them escapes again.
                tcExchangecode = EscapeSqlvalue(tcExchangecode);
                tcBooktypecode = EscapeSqlvalue(tcBooktypecode);

                lcExchangecode = String.Empty;
                lcBooktypecode = String.Empty;
                lcVallan = String.Empty;

                // lcBrCond stays empty unless gcBranchid starts with "T" and is not exactly
                // "TCPIP". An empty gcBranchid makes Substring(0, 1) throw, and the catch block
                // turns that into a "01~" error.
                String lcBrCond;
                lcBrCond = "";
                if (loVelmera.gcBranchid.Substring(0, 1) == "T" && loVelmera.gcBranchid != "TCPIP")
                {
                    // For these selections the branch filter targets Billsum.Brcode. Every other
                    // selection gets the Ldfibs.Brcode form, because those queries join Ldfibs.
                    // Only positive 12 is listed here, so -12 takes the Ldfibs form; the
                    // selection-12 query also joins Ldfibs, so that column still exists.
                    if (Math.Abs(tnAngleselection) == 1 || Math.Abs(tnAngleselection) == 4 || Math.Abs(tnAngleselection) == 5 || Math.Abs(tnAngleselection) == 9 || Math.Abs(tnAngleselection) == 6 || Math.Abs(tnAngleselection) == 7 || tnAngleselection == 12)
                    {
                        // With gnSubho equal to 1, the filter lists every sub-branch in
                        // gaSubbranchho. Otherwise it matches only gcBranchcode.
                        if (loVelmera.gnSubho == 1)
                        {
                            int i = 0;
                            lcBrCond = " and ( ";
                            // Builds an OR list and stops at the first blank entry after the
                            // current one. Example: {"A","B",""} gives " and (  Billsum.Brcode
                            // ='A'  or  Billsum.Brcode ='B' )". The loop closes the parenthesis
                            // and breaks when it sees the blank third entry.
                            for (i = 0; i <= (loVelmera.gaSubbranchho).Length - 1; i++)
                            {
                                lcBrCond = lcBrCond + " Billsum.Brcode ='" + EscapeSqlvalue(loVelmera.gaSubbranchho[i]) + "' ";
                                // If a next entry exists, its content decides between " or " and
                                // closing the list. Only the following entry is tested for
                                // blankness, never the current one.
                                if ((i + 1) <= (loVelmera.gaSubbranchho).Length - 1)
                                {
                                    if ((loVelmera.gaSubbranchho[i + 1]).Trim() != string.Empty)
                                    {
                                        lcBrCond += " or ";
                                    }
                                    else
                                    {
                                        // A blank entry ends the list, so anything after the first
                                        // blank is ignored.
                                        lcBrCond += ")";
                                        break;
                                    }
                                }
                                else
                                {
                                    // The last array element has no successor, so the parenthesis
                                    // is closed here instead.
                                    lcBrCond += ")";
                                }
                            }
                        }
                        else
                        {
                            // With a single branch, the filter is a plain equality on the escaped
                            // branch code.
                            lcBrCond = " and Billsum.Brcode='" + EscapeSqlvalue(loVelmera.gcBranchcode) + "' ";
                        }
                    }
                    else
                    {
                        // Same OR-list construction as above, but against Ldfibs.Brcode. It is
                        // used by the selections whose queries include the Ldfibs table.
                        if (loVelmera.gnSubho == 1)
                        {
                            int i = 0;
                            lcBrCond = " and ( ";
                            for (i = 0; i <= (loVelmera.gaSubbranchho).Length - 1; i++)
                            {
                                lcBrCond = lcBrCond + " Ldfibs.Brcode ='" + EscapeSqlvalue(loVelmera.gaSubbranchho[i]) + "' ";
                                if ((i + 1) <= (loVelmera.gaSubbranchho).Length - 1)
                                {
                                    if ((loVelmera.gaSubbranchho[i + 1]).Trim() != string.Empty)
                                    {
                                        lcBrCond += " or ";
                                    }
                                    else
                                    {
                                        lcBrCond += ")";
                                        break;
                                    }
                                }
                                else
                                {
                                    lcBrCond += ")";
                                }
                            }
                        }
                        else
                        {
                            // The single-branch form against Ldfibs, with the same escaping as the
                            // Billsum version.
                            lcBrCond = " and ldfibs.Brcode='" + EscapeSqlvalue(loVelmera.gcBranchcode) + "' ";
                        }
                    }
                }

                // The exchange filter applies only when tnEntireexchange is 0; with 1 every
                // exchange is kept. Only selections 4, 5, 6, 7 and 12 use this fragment. The
                // others put tcExchangecode into their WHERE clauses directly.
                lcExchangecode = tnEntireexchange == 0 ? " and Billsum.Exchcode='" + tcExchangecode + "' " : "";
                // The book-type filter needs both Entire flags at 0, or selection ±7. For ±7 it
                // applies even when all exchanges are requested. Example: tnEntireexchange=1 with
                // selection 7 still adds " and Billsum.Egroup='<code>' ".
                lcBooktypecode = ((tnEntireexchange == 0 && tnEntirebooktype == 0) || Math.Abs(tnAngleselection) == 7) ? " and Billsum.Egroup='" + tcBooktypecode + "' " : "";

                // This overrides the fragment set just above: for ±6, whenever either Entire flag
                // is 1, rows with group codes 'FU' or 'FB' are excluded instead of matching one
                // code.
                if (Math.Abs(tnAngleselection) == 6 && (tnEntireexchange == 1 || tnEntirebooktype == 1))
                {
                    lcBooktypecode = " and Billsum.Egroup!='FU' and Billsum.Egroup!='FB' ";
                }

                lcVallan = "";
                // && binds tighter than ||, so the condition reads (exchange fixed and both Vallan
                // bounds non-zero) or selection ±7. Selection ±7 therefore filters on Vallan even
                // when the bounds are 0, e.g. " and Billsum.Vallan=0 ".
                if (tnEntireexchange == 0 && tnStartvallan != 0 && tnEndvallan != 0 || Math.Abs(tnAngleselection) == 7)
                {
                    // Equal bounds give an equality test, e.g. 5 and 5 give " and Billsum.Vallan=5
                    // ".
                    if (tnStartvallan == tnEndvallan)
                    {
                        lcVallan = " and Billsum.Vallan=" + tnStartvallan + " ";
                    }
                    else
                    {
                        // Unequal bounds give an inclusive range, e.g. 3 and 8 give Vallan>=3 and
                        // Vallan<=8. The values are used in the order given, so if start is above
                        // end no rows can match.
                        lcVallan = " and Billsum.Vallan>=" + tnStartvallan + " and Billsum.Vallan<=" + tnEndvallan + " ";
                    }
                }

                // The sign of tnAngleselection is dropped when choosing the query, so 4 and -4
                // build the same text. The sign still matters at the "== 12" test above. A
                // selector with no case here leaves lcSqlcmd as String.Empty, and that empty text
                // is what reaches the adapter.
                switch (Math.Abs(tnAngleselection))
                {
                    // Selections 1 and 9 list one row per bill with its code, number, date and
                    // Lastnumber. They ignore the Entire flags and tnEndvallan and always filter
                    // on the given exchange, book type and start Vallan.
                    case 1:
                    case 9:

                        lcSqlcmd = "Select Billsum.Code as Code, ";
                        lcSqlcmd += "      Billsum.Billnumber as Billnumber,  ";
                        lcSqlcmd += "      Billsum.Billdate as Billdate, ";
                        lcSqlcmd += "      Billsum.Lastnumber as Lastnumber ";
                        lcSqlcmd += "From Billsum Billsum  ";
                        // gcFirmnumber scopes every query in this method to one firm and is
                        // escaped like the other quoted values.
                        lcSqlcmd = lcSqlcmd + "     Where Billsum.Firmnumber='" + EscapeSqlvalue(loVelmera.gcFirmnumber) + "'  ";
                        lcSqlcmd = lcSqlcmd + "       and Billsum.Exchcode='" + tcExchangecode + "' ";
                        lcSqlcmd = lcSqlcmd + "       and Billsum.Egroup='" + tcBooktypecode + "' ";
                        // tcMainstring follows directly after the Vallan value and a space, and
                        // the branch fragment is appended after it. Each fragment therefore has to
                        // begin with its own " and".
                        lcSqlcmd = lcSqlcmd + "       and Billsum.Vallan=" + tnStartvallan + " " + tcMainstring + lcBrCond ;                   

                        break;

                    // Selection 2 pairs each bill with its Ldfibs row and returns Ldfibs.Subcode
                    // as Subcode.
                    case 2:

                        // The Ldfibs and Billsum tables are comma-joined. The join condition and
                        // the Ldfibs firm test come later in the WHERE clause, so removing them
                        // would produce a cross product.
                        lcSqlcmd = "Select Ldfibs.Subcode as Subcode,  ";
                        lcSqlcmd += "Billsum.Code as Oowncode,Ldfibs.Fibsacct as Fibsacct,  ";
                        lcSqlcmd += "Billsum.Billnumber as Billnumber,Billsum.Billdamount as Billdamount,  ";                   
                        lcSqlcmd += "Billsum.Billcamount as Billcamount,Billsum.Drmargin as Drmargin,Billsum.Crmargin as Crmargin,  ";
                        lcSqlcmd += "Billsum.Billdate as Billdate,Billsum.nProductcode as nProductcode  ";
                        lcSqlcmd = lcSqlcmd + "from Ldfibs Ldfibs,Billsum Billsum Where Billsum.Firmnumber='" + EscapeSqlvalue(loVelmera.gcFirmnumber) + "'  ";
                        lcSqlcmd = lcSqlcmd + "And Billsum.Exchcode='" + tcExchangecode + "' and Billsum.Egroup='" + tcBooktypecode + "'  ";
                        lcSqlcmd = lcSqlcmd + "And Billsum.Vallan=" + tnStartvallan + " " + tcMainstring + "";
                        // Rows whose Subcode is exactly ten spaces are excluded, so only bills
                        // with a non-blank fixed-width sub code are returned.
                        lcSqlcmd += "and Billsum.Code=Ldfibs.Oowncode and Ldfibs.Subcode!='          '  ";
                        lcSqlcmd = lcSqlcmd + "and Ldfibs.Firmnumber='" + EscapeSqlvalue(loVelmera.gcFirmnumber) + "' " + lcBrCond + "";

                        break;
                    // Selection 3 has the same shape as 2, but it reports Ldfibs.Family under the
                    // Subcode alias and skips rows where Family is ten spaces.
                    case 3:

                        lcSqlcmd = "Select Ldfibs.Family as Subcode,  ";
                        lcSqlcmd += "Billsum.Code as Oowncode,Ldfibs.Fibsacct as Fibsacct,  ";
                        lcSqlcmd += "Billsum.Billnumber as Billnumber,Billsum.Billdamount as Billdamount,  ";                    
                        lcSqlcmd += " Billsum.Billcamount as Billcamount,Billsum.Drmargin as Drmargin,Billsum.Crmargin as Crmargin,  ";
                        lcSqlcmd += "Billsum.Billdate as Billdate,Billsum.nProductcode as nProductcode  ";
                        lcSqlcmd = lcSqlcmd + " from Ldfibs Ldfibs,Billsum Billsum Where Billsum.Firmnumber='" + EscapeSqlvalue(loVelmera.gcFirmnumber) + "'  ";
                        lcSqlcmd = lcSqlcmd + "And Billsum.Exchcode='" + tcExchangecode + "' and Billsum.Egroup='" + tcBooktypecode + "'  ";
                        lcSqlcmd = lcSqlcmd + "And Billsum.Vallan=" + tnStartvallan + " " + tcMainstring + "";
                        lcSqlcmd += "and Billsum.Code=Ldfibs.Oowncode and Ldfibs.Family!='          '  ";
                        lcSqlcmd = lcSqlcmd + "and Ldfibs.Firmnumber='" + EscapeSqlvalue(loVelmera.gcFirmnumber) + "' " + lcBrCond + "";
                        break;

                    // Selection 4 is the detailed report. It adds client, branch, region, zone,
                    // family, dealer and management-chain names to each bill, uses the shared
                    // exchange, book-type and Vallan fragments, and limits rows to settlements
                    // inside the date window.
                    case 4:

                        lcSqlcmd = "Select Billsum.Code as cClientcode, ";
                        lcSqlcmd += "      Ldfibs.Fibsacct as cCliename, ";
                        lcSqlcmd += "      Ldfibs.Brcode as cBrcode, ";
                        lcSqlcmd += "      Ldfibs.cTermcode as cTermcode, ";
                        lcSqlcmd += "      Ldfibs.Dealercode as cDealercode, ";
                        lcSqlcmd += "      Ldfibs.Family as cFamily, ";
                        lcSqlcmd += "      Ldfibs.cTeamleader as cTeamleader, ";
                        lcSqlcmd += "      Ldfibs.cIntroducercode as cIntroducercode, ";
                        lcSqlcmd += "      Ldfibs.cRelationshipcode as cRelationshipcode, ";
                        lcSqlcmd += "      Trim(tblRegionmaster.cRocode) as cRegioncode, ";
                        lcSqlcmd += "      Trim(tblRegionmaster.cRoname) as cRegionname, ";
                        lcSqlcmd += "      Trim(tblZonalmaster.cZocode) as cZonalcode, ";
                        lcSqlcmd += "      Trim(tblZonalmaster.cZoname) as cZonalname, ";
                        lcSqlcmd += "      Trim(Branch.Branchname) as cBranchname, ";
                        lcSqlcmd += "      Trim(Family.Fibsacct) as cFamilyname, ";
                        lcSqlcmd += "      Trim(SubFamily.Fibsacct) as cSubFamilyname, ";
                        lcSqlcmd += "      Trim(Dealer.Fibsacct) as cDealername, ";
                        lcSqlcmd += "      Trim(tblTeamLeader.cTeamleadername) as cTeamleadername, ";
                        lcSqlcmd += "      Trim(tblIntroducer.cIntroducername) as cIntroducername, ";
                        lcSqlcmd += "      Trim(tblRelationship.cRelationshipname) as cRelationshipname, ";
                        lcSqlcmd += "      Trim(tblNationalhead.cNationalheadcode) as cNationalheadcode, ";
                        lcSqlcmd += "      Trim(tblNationalhead.cNationalheadname) as cNationalheadname, ";
                        lcSqlcmd += "      Trim(tblRegionalhead.cRegionalheadcode) as cRegionalheadcode, ";
                        lcSqlcmd += "      Trim(tblRegionalhead.cRegionalheadname) as cRegionalheadname, ";
                        lcSqlcmd += "      Trim(tblRegionalmanager.cRegionalmanagercode) as cRegionalmanagercode, ";
                        lcSqlcmd += "      Trim(tblRegionalmanager.cRegionalmanagername) as cRegionalmanagername, ";
                        lcSqlcmd += "      Trim(tblAreamanager.cAreamanagercode) as cAreamanagercode, ";
                        lcSqlcmd += "      Trim(tblAreamanager.cAreamanagername) as cAreamanagername, ";
                        lcSqlcmd += "      Trim(tblBranchmanager.cBranchmanagercode) as cBranchmanagercode, ";
                        lcSqlcmd += "      Trim(tblBranchmanager.cBranchmanagername) as cBranchmanagername, ";
                        lcSqlcmd += "      Trim(tblClusterhead.cClusterheadcode) as cClusterheadcode, ";
                        lcSqlcmd += "      Trim(tblClusterhead.cClusterheadname) as cClusterheadname, ";
                        lcSqlcmd += "      Trim(tblTeammanager.cTeammanagercode) as cTeammanagercode, ";
                        lcSqlcmd += "      Trim(tblTeammanager.cTeammanagername) as cTeammanagername, ";
                        lcSqlcmd += "      Billsum.Exchcode as cExchcode,  ";
                        lcSqlcmd += "      Exgroup.Booktype as cBooktype, ";
                        lcSqlcmd += "      Billsum.Egroup as cBooktypecode,  ";
                        lcSqlcmd += "      Billsum.Vallan as nVallan, ";
                        lcSqlcmd += "      Billsum.Billnumber as cBillnumber, ";
                        lcSqlcmd += "      Billsum.Billdate as dBilldate,  ";
                        lcSqlcmd += "      Settle.Op_date as dOpeningdate, ";
                        lcSqlcmd += "      Billsum.Billdamount as nBilldamount, ";
                        lcSqlcmd += "      Billsum.Billcamount as nBillcamount,  ";
                        lcSqlcmd += "      Billsum.Drmargin as nDrmargin, ";
                        lcSqlcmd += "      Billsum.Crmargin as nCrmargin, ";
                        lcSqlcmd += "      Billsum.nProductcode as nProductcode, ";
                        lcSqlcmd += "      tblProduct.cProductdescription as cProductdescription ";
                        // Exgroup, Ldfibs and Settle are inner joins, so a bill with no matching
                        // group, client or settlement row is dropped. All lookup tables for names
                        // are left outer joins, so a missing lookup yields nulls rather than
                        // losing the bill.
                        lcSqlcmd += "From Billsum Billsum ";
                        lcSqlcmd += "     Inner Join Exgroup Exgroup ";
                        lcSqlcmd += "        On Billsum.Firmnumber=Exgroup.Firmnumber ";
                        lcSqlcmd += "       and Billsum.Exchcode=Exgroup.Code ";
                        lcSqlcmd += "       and Billsum.Egroup=Exgroup.Groupcode ";
                        // Ldfibs is matched on Oowncode equal to Billsum.Code within the same
                        // firm. The client columns and all later hierarchy joins depend on it.
                        lcSqlcmd += "     Inner Join Ldfibs Ldfibs ";
                        lcSqlcmd += "        On Billsum.Firmnumber=Ldfibs.Firmnumber ";
                        lcSqlcmd += "       and Billsum.Code=Ldfibs.Oowncode ";
                        lcSqlcmd += "     Left Outer Join tblProduct tblProduct ";
                        lcSqlcmd += "        On Billsum.Firmnumber=tblProduct.cFirmnumber ";
                        lcSqlcmd += "       and Billsum.nProductcode=tblProduct.nProductcode ";
                        // Settle is matched on exchange, group and Vallan. Its Op_date and Cl_date
                        // feed both the dOpeningdate column and the date-window filter.
                        lcSqlcmd += "     Inner Join Settle Settle ";
                        lcSqlcmd += "        On Billsum.Firmnumber=Settle.Firmnumber ";
                        lcSqlcmd += "       and Billsum.Exchcode=Settle.Exchcode ";
                        lcSqlcmd += "       and Billsum.Egroup=Settle.Groupcode ";
                        lcSqlcmd += "       and Billsum.Vallan=Settle.Vallan ";
                        // Branch leads on to tblRegionmaster and then tblZonalmaster, each keyed
                        // on the previous table. A branch without a region therefore also gets
                        // null zone columns.
                        lcSqlcmd += "     Left Outer join Branch Branch ";
                        lcSqlcmd += "        On Ldfibs.Firmnumber=Branch.Firmnumber ";
                        lcSqlcmd += "       and Ldfibs.Brcode=Branch.Branchcode ";
                        lcSqlcmd += "     Left Outer join tblRegionmaster tblRegionmaster ";
                        lcSqlcmd += "        On Branch.Firmnumber=tblRegionmaster.cFirmnumber ";
                        lcSqlcmd += "       and Branch.cRocode=tblRegionmaster.cRocode ";
                        lcSqlcmd += "     Left Outer join tblZonalmaster tblZonalmaster ";
                        lcSqlcmd += "        On tblRegionmaster.cFirmnumber=tblZonalmaster.cFirmnumber ";
                        lcSqlcmd += "       and tblRegionmaster.cZocode=tblZonalmaster.cZocode ";
                        lcSqlcmd += "     Left Outer Join Family Family ";
                        lcSqlcmd += "        On Ldfibs.Firmnumber=Family.Firmnumber ";
                        lcSqlcmd += "       and Ldfibs.Family=Family.Oowncode ";
                        lcSqlcmd += "     Left Outer Join SubFamily SubFamily ";
                        lcSqlcmd += "        On Ldfibs.Firmnumber=SubFamily.Firmnumber ";
                        lcSqlcmd += "       and Ldfibs.SubFamily=SubFamily.Oowncode ";
                        lcSqlcmd += "     Left Outer Join Dealer Dealer ";
                        lcSqlcmd += "        On Ldfibs.Firmnumber=Dealer.Firmnumber ";
                        lcSqlcmd += "       and Ldfibs.Dealercode=Dealer.Oowncode ";
                        lcSqlcmd += "     Left Outer Join tblTeamleader tblTeamleader ";
                        lcSqlcmd += "        On Ldfibs.Firmnumber=tblTeamleader.cFirmnumber ";
                        lcSqlcmd += "       and Ldfibs.cTeamleader=tblTeamleader.cTeamleadercode ";
                        lcSqlcmd += "     Left Outer Join tblIntroducer tblIntroducer ";
                        lcSqlcmd += "        On Ldfibs.Firmnumber=tblIntroducer.cFirmnumber ";
                        lcSqlcmd += "       and Ldfibs.cIntroducercode=tblIntroducer.cIntroducercode ";
                        lcSqlcmd += "     Left Outer Join tblRelationship tblRelationship ";
                        lcSqlcmd += "        On Ldfibs.Firmnumber=tblRelationship.cFirmnumber ";
                        lcSqlcmd += "       and Ldfibs.cRelationshipcode=tblRelationship.cRelationshipcode ";
                        // The management chain runs relationship, team manager, cluster head,
                        // branch manager, area manager, regional manager, regional head, national
                        // head. Each step is left-joined on the one before it, so one missing link
                        // leaves every later name null.
                        lcSqlcmd += "     Left Outer Join tblTeamManager tblTeammanager ";
                        lcSqlcmd += "        On tblRelationship.cFirmnumber=tblTeammanager.cFirmnumber ";
                        lcSqlcmd += "       and tblRelationship.cTeammanagercode=tblTeammanager.cTeammanagercode ";
                        lcSqlcmd += "     Left Outer Join tblClusterhead tblClusterhead ";
                        lcSqlcmd += "        On tblClusterhead.cFirmnumber=tblTeammanager.cFirmnumber ";
                        lcSqlcmd += "       and tblClusterhead.cClusterheadcode=tblTeammanager.cClusterheadcode ";
                        lcSqlcmd += "     Left Outer Join tblBranchmanager tblBranchmanager ";
                        lcSqlcmd += "        On tblClusterhead.cFirmnumber=tblBranchmanager.cFirmnumber ";
                        lcSqlcmd += "       and tblClusterhead.cBranchmanagercode=tblBranchmanager.cBranchmanagercode ";
                        lcSqlcmd += "     Left Outer Join tblAreamanager tblAreamanager ";
                        lcSqlcmd += "        On tblAreamanager.cFirmnumber=tblBranchmanager.cFirmnumber ";
                        lcSqlcmd += "       and tblAreamanager.cAreamanagercode=tblBranchmanager.cAreamanagercode ";
                        lcSqlcmd += "     Left Outer Join tblRegionalmanager tblRegionalmanager ";
                        lcSqlcmd += "        On tblRegionalmanager.cFirmnumber=tblAreamanager.cFirmnumber ";
                        lcSqlcmd += "       and tblRegionalmanager.cRegionalmanagercode=tblAreamanager.cRegionalmanagercode ";
                        lcSqlcmd += "     Left Outer Join tblRegionalhead tblRegionalhead ";
                        lcSqlcmd += "        On tblRegionalmanager.cFirmnumber=tblRegionalhead.cFirmnumber ";
                        lcSqlcmd += "       and tblRegionalmanager.cRegionalhead=tblRegionalhead.cRegionalheadcode ";
                        lcSqlcmd += "     Left Outer Join tblNationalhead tblNationalhead ";
                        lcSqlcmd += "        On tblNationalhead.cFirmnumber=tblRegionalhead.cFirmnumber ";
                        lcSqlcmd += "       and tblNationalhead.cNationalheadcode=tblRegionalhead.cNationalhead ";
                        // When glEnablesecurity is on, each bill is left-joined to the current
                        // operator's access entry for its client. The access-table join and its
                        // WHERE test further down are added under the same flag and must stay
                        // paired.
                        if (loVelmera.glEnablesecurity)
                        {
                            lcSqlcmd += "       Left Outer Join tblClientaccess tblClientaccess ";
                            lcSqlcmd = lcSqlcmd + "            On tblClientaccess.cFirmnumber='" + EscapeSqlvalue(loVelmera.gcFirmnumber) + "' ";
                            lcSqlcmd = lcSqlcmd + "           and tblClientaccess.cOperator='" + EscapeSqlvalue(loVelmera.gcUserid) + "' ";
                            // Matching on Billsum.Code gives at most the access rows for this
                            // client and operator. If none exist, the tblClientaccess columns are
                            // null.
                            lcSqlcmd += "           and Billsum.Code=tblClientaccess.cClientcode ";
                        } 
                        // The WHERE clause opens with the firm test, so every fragment added after
                        // it can begin with " and".
                        lcSqlcmd = lcSqlcmd + "   Where Billsum.Firmnumber='" + EscapeSqlvalue(loVelmera.gcFirmnumber) + "' " + lcBrCond + "";
                        lcSqlcmd = lcSqlcmd + "" + lcExchangecode + "" + lcBooktypecode + "" + lcVallan + "" + tcMainstring + "  ";
                        // Dates are written as dd/MM/yyyy text and parsed back by to_date with the
                        // same mask. Settlements must open on or after tdStartdate and close on or
                        // before tdEnddate, so any time-of-day part of either argument is dropped.
                        lcSqlcmd = lcSqlcmd + "       and Settle.Op_date>=to_date('" + tdStartdate.ToString("dd/MM/yyyy") + "', 'dd/MM/yyyy') ";
                        lcSqlcmd = lcSqlcmd + "       and Settle.Cl_date<=to_date('" + tdEnddate.ToString("dd/MM/yyyy") + "', 'dd/MM/yyyy') ";
                        // A bill is kept when the operator has no access entry for the client, or
                        // the entry's cViewdetails is 'N'. Selection 12 has no such test.
                        if (loVelmera.glEnablesecurity)
                        {
                            lcSqlcmd += "   and (tblClientaccess.cClientcode is null or tblClientaccess.cViewdetails='N') ";
                        }                 
                        // Rows are sorted by the Ldfibs.Fibsacct value, then exchange, book type
                        // and Vallan. Selection 12 uses the same order.
                        lcSqlcmd += "   Order by ";
                        lcSqlcmd += "         Ldfibs.Fibsacct, ";
                        lcSqlcmd += "         Billsum.Exchcode, ";
                        lcSqlcmd += "         Exgroup.Booktype, ";
                        lcSqlcmd += "         Billsum.Vallan ";


                        break;

                    // Selection 5 returns bills with their exchange and book type taken from
                    // Exgroup, and applies the shared exchange, book-type and Vallan fragments.
                    case 5:

                        lcSqlcmd = "Select Billsum.Code as Oowncode,Billsum.Exchcode as Exchcode,  ";
                        lcSqlcmd += "Exgroup.Booktype as Booktype,Billsum.Egroup as Egroup,  ";
                        lcSqlcmd += "Billsum.Vallan as Vallan,Billsum.Billnumber as Billnumber,Billsum.Billdate as Billdate,  ";
                        lcSqlcmd += "Billsum.Billdamount as Billdamount,Billsum.Billcamount as Billcamount,  ";
                        // Amtalloc and Dueint are zero-valued constants added to every row. The
                        // numeric literals give them their column types in the result.
                        lcSqlcmd += "0000000000.00 as Amtalloc,00000000.00 as Dueint,Billsum.nProductcode as nProductcode  ";
                        lcSqlcmd = lcSqlcmd + "From Billsum Billsum,Exgroup Exgroup Where Billsum.Firmnumber='" + EscapeSqlvalue(loVelmera.gcFirmnumber) + "' " + lcBrCond + "";
                        lcSqlcmd = lcSqlcmd + "" + lcExchangecode + "" + lcBooktypecode + "" + lcVallan + "" + tcMainstring + "  ";
                        // This is the comma-join condition to Exgroup. It keeps one group row per
                        // bill and limits Exgroup to the same firm.
                        lcSqlcmd = lcSqlcmd + " and Exgroup.Firmnumber='" + EscapeSqlvalue(loVelmera.gcFirmnumber) + "' and Billsum.Exchcode=Exgroup.Code and Billsum.Egroup=Exgroup.Groupcode ";

                        break;

                    // Selections 6 and 7 share one query. They differ only in the book-type and
                    // Vallan fragments chosen earlier: 7 always filters by book code and Vallan,
                    // and 6 excludes 'FU' and 'FB' when a flag is 1.
                    case 6:
                    case 7:

                        lcSqlcmd = "Select Billsum.Exchcode as Exchcode,  ";
                        lcSqlcmd += "Billsum.Egroup as Egroup,Billsum.Vallan as Vallan,Billsum.Billnumber as Billnumber,Exgroup.Booktype as Booktype,  ";
                        lcSqlcmd += "Billsum.Drmargin as Drmargin,Billsum.Crmargin as Crmargin,Billsum.Billdamount as Billdamount,  ";
                        // Newdamount, Newcamount, Newdrmargin and Newcrmargin are selected as
                        // constant 0 beside the stored amounts and margins.
                        lcSqlcmd += "Billsum.Billcamount as Billcamount,Billsum.Billdate as Billdate,0 as Newdamount,  ";
                        lcSqlcmd += "0 as Newcamount,0 as Newdrmargin,0 as Newcrmargin,Billsum.Code as Oowncode,  ";
                        lcSqlcmd += "Billsum.nProductcode as nProductcode From Billsum Billsum,Exgroup Exgroup  ";
                        lcSqlcmd = lcSqlcmd + "Where Billsum.Firmnumber='" + EscapeSqlvalue(loVelmera.gcFirmnumber) + "' " + lcBrCond + "";
                        lcSqlcmd = lcSqlcmd + "" + lcExchangecode + "" + lcBooktypecode + "" + lcVallan + "" + tcMainstring + "  ";
                        lcSqlcmd = lcSqlcmd + "and Exgroup.Firmnumber='" + EscapeSqlvalue(loVelmera.gcFirmnumber) + "' and Billsum.Exchcode=Exgroup.Code and Billsum.Egroup=Exgroup.Groupcode ";
                        break;

                    // Selection 8 returns Ldfibs.SubFamily as Subcode, with the same fixed
                    // exchange, book-type and start-Vallan filters as 2 and 3.
                    case 8:
                        lcSqlcmd = "Select Ldfibs.SubFamily as Subcode, ";
                        lcSqlcmd += "Billsum.Code as Oowncode,Ldfibs.Fibsacct as Fibsacct, ";
                        lcSqlcmd += "Billsum.Billnumber as Billnumber,Billsum.Billdamount as Billdamount, ";
                        lcSqlcmd += "Billsum.Billcamount as Billcamount, ";
                        lcSqlcmd += "Billsum.Drmargin as Drmargin,Billsum.Crmargin as Crmargin, ";
                        lcSqlcmd += "Billsum.Billdate as Billdate,Billsum.nProductcode as nProductcode ";
                        lcSqlcmd = lcSqlcmd + "from Ldfibs Ldfibs,Billsum Billsum Where Billsum.Firmnumber='" + EscapeSqlvalue(loVelmera.gcFirmnumber) + "' ";
                        lcSqlcmd = lcSqlcmd + "And Billsum.Exchcode='" + tcExchangecode + "' and Billsum.Egroup='" + tcBooktypecode + "' ";
                        lcSqlcmd = lcSqlcmd + "And Billsum.Vallan=" + tnStartvallan + " " + tcMainstring + "" ;
                        // Bills whose client has a SubFamily of exactly ten spaces are left out.
                        lcSqlcmd += "and Billsum.Code=Ldfibs.Oowncode and Ldfibs.SubFamily!='          '  ";
                        lcSqlcmd = lcSqlcmd + "and Ldfibs.Firmnumber='" + EscapeSqlvalue(loVelmera.gcFirmnumber) + "' " + lcBrCond + "";
                        break;

                    // Selection 10 reports Ldfibs.Family as Subcode like selection 3, but it has
                    // no blank-value exclusion, so clients with an empty Family are kept.
                    case 10:
                        lcSqlcmd = "Select Ldfibs.Family as Subcode,  ";
                        lcSqlcmd += "Billsum.Code as Oowncode,Ldfibs.Fibsacct as Fibsacct,  ";
                        lcSqlcmd += "Billsum.Billnumber as Billnumber,Billsum.Billdamount as Billdamount,  ";
                        lcSqlcmd += " Billsum.Billcamount as Billcamount,Billsum.Drmargin as Drmargin,Billsum.Crmargin as Crmargin,  ";
                        lcSqlcmd += "Billsum.Billdate as Billdate,Billsum.nProductcode as nProductcode  ";
                        lcSqlcmd = lcSqlcmd + "From Ldfibs Ldfibs,Billsum Billsum Where Billsum.Firmnumber='" + EscapeSqlvalue(loVelmera.gcFirmnumber) + "'  ";
                        lcSqlcmd = lcSqlcmd + "And Billsum.Exchcode='" + tcExchangecode + "' and Billsum.Egroup='" + tcBooktypecode + "'  ";
                        lcSqlcmd = lcSqlcmd + "And Billsum.Vallan=" + tnStartvallan + " " + tcMainstring + "";
                        // The Billsum-to-Ldfibs join condition and the Ldfibs firm test both sit
                        // in the WHERE clause here because the tables are comma-joined.
                        lcSqlcmd += "and Billsum.Code=Ldfibs.Oowncode and Ldfibs.Firmnumber='" + EscapeSqlvalue(loVelmera.gcFirmnumber) + "' " + lcBrCond + "";
                        break;

                    // Selection 11 reports SubFamily like selection 8, but without the blank-value
                    // exclusion.
                    case 11:

                        lcSqlcmd = "Select Ldfibs.SubFamily as Subcode,  ";
                        lcSqlcmd += "Billsum.Code as Oowncode,Ldfibs.Fibsacct as Fibsacct,  ";
                        lcSqlcmd += "Billsum.Billnumber as Billnumber,Billsum.Billdamount as Billdamount,  ";
                        lcSqlcmd += "Billsum.Billcamount as Billcamount,Billsum.Drmargin as Drmargin,Billsum.Crmargin as Crmargin,  ";
                        lcSqlcmd += "Billsum.Billdate as Billdate,Billsum.nProductcode as nProductcode  ";
                        lcSqlcmd = lcSqlcmd + "from Ldfibs Ldfibs,Billsum Billsum Where Billsum.Firmnumber='" + EscapeSqlvalue(loVelmera.gcFirmnumber) + "'  ";
                        lcSqlcmd = lcSqlcmd + "And Billsum.Exchcode='" + tcExchangecode + "' and Billsum.Egroup='" + tcBooktypecode + "'  ";
                        lcSqlcmd = lcSqlcmd + "And Billsum.Vallan=" + tnStartvallan + " " + tcMainstring + "" ;
                        // Without a Subcode test, every bill with a matching client row is
                        // returned.
                        lcSqlcmd += "and Billsum.Code=Ldfibs.Oowncode   ";
                        lcSqlcmd = lcSqlcmd + "and Ldfibs.Firmnumber='" + EscapeSqlvalue(loVelmera.gcFirmnumber) + "' " + lcBrCond + "";

                        break;

                    // Selection 12 returns the same core bill, client and settlement columns as
                    // selection 4, but without the hierarchy names or the security filter. Its
                    // joins are written in the WHERE clause instead of with JOIN syntax.
                    case 12:

                        lcSqlcmd = "Select Billsum.Code as cClientcode, ";
                        lcSqlcmd += "      Ldfibs.Fibsacct as cCliename, ";
                        lcSqlcmd += "      Ldfibs.Brcode as cBrcode, ";
                        lcSqlcmd += "      Ldfibs.cTermcode as cTermcode, ";
                        lcSqlcmd += "      Ldfibs.Dealercode as cDealercode, ";
                        lcSqlcmd += "      Ldfibs.Family as cFamily, ";
                        lcSqlcmd += "      Ldfibs.cTeamleader as cTeamleader, ";
                        lcSqlcmd += "      Ldfibs.cIntroducercode as cIntroducercode, ";
                        lcSqlcmd += "      Ldfibs.cRelationshipcode as cRelationshipcode, ";
                        lcSqlcmd += "      Billsum.Exchcode as cExchcode,  ";
                        lcSqlcmd += "      Exgroup.Booktype as cBooktype, ";
                        lcSqlcmd += "      Billsum.Egroup as cBooktypecode,  ";
                        lcSqlcmd += "      Billsum.Vallan as nVallan, ";
                        lcSqlcmd += "      Billsum.Billnumber as cBillnumber, ";
                        lcSqlcmd += "      Billsum.Billdate as dBilldate,  ";
                        lcSqlcmd += "      Settle.Op_date as dOpeningdate, ";
                        lcSqlcmd += "      Billsum.Billdamount as nBilldamount, ";
                        lcSqlcmd += "      Billsum.Billcamount as nBillcamount,  ";
                        lcSqlcmd += "      Billsum.Drmargin as nDrmargin, ";
                        lcSqlcmd += "      Billsum.Crmargin as nCrmargin, ";
                        lcSqlcmd += "      Billsum.nProductcode as nProductcode, ";
                        lcSqlcmd += "      tblProduct.cProductdescription as cProductdescription ";
                        // Exgroup, Ldfibs and Settle are comma-joined and must match, like the
                        // inner joins in selection 4. tblProduct is made optional by the (+)
                        // markers below.
                        lcSqlcmd += "From Billsum Billsum,Exgroup Exgroup,Ldfibs Ldfibs,tblProduct tblProduct,Settle Settle ";
                        lcSqlcmd += "     Where Billsum.Firmnumber='" + EscapeSqlvalue(loVelmera.gcFirmnumber) + "' " + lcBrCond + "";
                        lcSqlcmd += "" + lcExchangecode + "" + lcBooktypecode + "" + lcVallan + "" + tcMainstring + "  ";
                        lcSqlcmd += "       and Billsum.Firmnumber=Exgroup.Firmnumber ";
                        lcSqlcmd += "       and Billsum.Exchcode=Exgroup.Code ";
                        lcSqlcmd += "       and Billsum.Egroup=Exgroup.Groupcode ";
                        lcSqlcmd += "       and Billsum.Firmnumber=Ldfibs.Firmnumber ";
                        lcSqlcmd += "       and Billsum.Code=Ldfibs.Oowncode ";
                        // The Oracle (+) marker on both tblProduct conditions keeps a bill whose
                        // product code has no tblProduct row, with a null description. If the
                        // marker is dropped from either line, those bills disappear.
                        lcSqlcmd += "       and Billsum.Firmnumber=tblProduct.cFirmnumber (+) ";
                        lcSqlcmd += "       and Billsum.nProductcode=tblProduct.nProductcode (+) ";
                        lcSqlcmd += "       and Billsum.Firmnumber=Settle.Firmnumber ";
                        lcSqlcmd += "       and Billsum.Exchcode=Settle.Exchcode ";
                        lcSqlcmd += "       and Billsum.Egroup=Settle.Groupcode ";
                        lcSqlcmd += "       and Billsum.Vallan=Settle.Vallan ";
                        // The same dd/MM/yyyy round-trip and open/close window as selection 4.
                        lcSqlcmd = lcSqlcmd + "       and Settle.Op_date>=to_date('" + tdStartdate.ToString("dd/MM/yyyy") + "', 'dd/MM/yyyy') ";
                        lcSqlcmd = lcSqlcmd + "       and Settle.Cl_date<=to_date('" + tdEnddate.ToString("dd/MM/yyyy") + "', 'dd/MM/yyyy') ";
                        lcSqlcmd += "   Order by ";
                        lcSqlcmd += "         Ldfibs.Fibsacct, ";
                        lcSqlcmd += "         Billsum.Exchcode, ";
                        lcSqlcmd += "         Exgroup.Booktype, ";
                        lcSqlcmd += "         Billsum.Vallan ";

                        break;

                }

                // The adapter is stored on loVelmera, so each call replaces the previous one. It
                // runs against the already-open shared connection.
                loVelmera.moDataadapter = new OracleDataAdapter(lcSqlcmd, loVelmera.gcConn);           
                // Fill on an already-open connection leaves it open, so the caller keeps using
                // gcConn after success.
                loVelmera.moDataadapter.Fill(loDatatable);
                // On success the message is "99~" followed by the row count, e.g. "99~0" when
                // nothing matched, and the table is still returned.
                loVelmera.gcErrormessage = "99~" + loDatatable.Rows.Count.ToString();
                return loDatatable;

            }
            catch (Exception loex)
            {
                // line stays 0 unless the stack trace contains a ":line N" marker.
                int line = 0;
                // The Index > 0 test needs the marker to appear after the start of the trace. Only
                // the first ":line" number found is used.
                if (Regex.IsMatch(loex.StackTrace, ":line"))
                {
                    if (Regex.Match(loex.StackTrace, ":line").Index > 0)
                    {
                        line = Convert.ToInt32(Regex.Match(loex.StackTrace, @":line (\d+)").Groups[1].Value);
                    }
                }
                // The message holds the exception text, the method name from reflection, and the
                // extracted line number, behind the "01~" prefix.
                loVelmera.gcErrormessage = "01~Error Description : " + loex.Message + Environment.NewLine + "Method : " + MethodBase.GetCurrentMethod().Name + "Line : " + line;
                // The connection is closed on every exception, so after a failure the caller must
                // reconnect before the next query.
                if (loVelmera.gcConn.State == ConnectionState.Open) { loVelmera.gcConn.Close(); }
                // The log entry gets the stack trace, the formatted message, the firm, the user id
                // joined with the login IP address, and the SQL text built so far. If the failure
                // happened before a case ran, that SQL text is empty.
                loVelmera.WriteToErrorLog("getBillsummaryinformation", loex.StackTrace, loVelmera.gcErrormessage, loVelmera.gcFirmnumber, loVelmera.gcUserid + loVelmera.gcLoginipaddress, lcSqlcmd);
                // Callers tell failure from success by the null return together with the "01~"
                // message.
                return null;
            }
        }
    }
}
