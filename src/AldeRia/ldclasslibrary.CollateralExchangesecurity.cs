/*
 * Builds and runs Oracle SELECT statements that return collateral records and exchange security
 * code rows as DataTables. Both methods use the open connection, firm number, branch data and
 * error members of the Velmera.ldclasslibrary object passed in. Each method first checks that the
 * shared connection is open and that a 64-bit operating system is not running a 32-bit process; if
 * either check fails it returns null with an "01~" message in gcErrormessage. getCollateraldetails
 * builds a branch or hierarchy filter and a date filter, then picks one of two column sets by
 * collateral type before filling the table. Any exception sets gcErrormessage, closes the shared
 * connection, logs the SQL text and returns null, so callers must test for null and read
 * gcErrormessage.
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
        /// Returns collateral rows for the firm in loVelmera.gcFirmnumber, or null on failure with
        /// the reason in loVelmera.gcErrormessage. A tnAngleselection of 1 returns collateral with
        /// nColtype 0 and instrument columns. Any other value returns nColtype 1 with scrip,
        /// quantity, haircut and market valuation columns. tcCollateralstatus and tnEntiredates
        /// choose how tdStartdate and tdEnddate limit the rows. On success gcErrormessage is left
        /// as it was before the call.
        /// </summary>
        public DataTable getCollateraldetails(int tnAngleselection, string tcMainstring, string tcSubstring, string tcCollateralstatus, int tnEntiredates, DateTime tdStartdate, DateTime tdEnddate, Velmera.ldclasslibrary loVelmera)
        {
            // Starts empty so the catch block can still pass it to WriteToErrorLog when the
            // failure happens before any SQL is built.
            string lcSqlStatement = string.Empty;
            // Holds the extra WHERE text for branch and hierarchy limits. It stays empty, so no
            // such limit applies, unless the branch id starts with "T" and is not "TCPIP".
            string lcCondition = string.Empty;
            int lnCtr;
            DataTable loTable;
            string lcExpirydate;
            int lnLineNumber;
            try
            {
                // A closed connection is reported without touching anything else; the message
                // tells the caller to open the connection first.
                if (loVelmera.gcConn.State != ConnectionState.Open)
                {
                    loVelmera.gcErrormessage = "01~Active Connection not Established. Establish using Initconnection method Active Connection Problem";
                    return null;
                }
                else if (Environment.Is64BitOperatingSystem == true && Environment.Is64BitProcess == false)
                {
                    // A 32-bit process on a 64-bit OS is refused and the open connection is closed
                    // too, so the caller has to open it again before the next call.
                    loVelmera.gcErrormessage = "01~64 Bit Dll is required to run on 64 bit Operating System.";
                    if (loVelmera.gcConn.State == ConnectionState.Open)
                    {
                        loVelmera.gcConn.Close();
                    }
                    return null;
                }
                else
                {
                    // Only branch ids that begin with "T", other than exactly "TCPIP", get a
                    // branch restriction. An empty gcBranchid makes Substring throw, which lands
                    // in the catch block and returns null.
                    if (loVelmera.gcBranchid.Substring(0, 1) == "T" && loVelmera.gcBranchid != "TCPIP")
                    {
                        // A gnSubho of 1 allows every branch code listed in gaSubbranchho; any
                        // other value limits rows to the single code in gcBranchcode.
                        if (loVelmera.gnSubho == 1)
                        {
                            // Starts a parenthesised OR group that is appended after the firm
                            // number condition, so a row must match the firm and any one listed
                            // branch.
                            lcCondition = " and (";
                            // Adds one comparison per code and closes the group at the last
                            // element, or at the first blank element after the current one,
                            // whichever comes first. For gaSubbranchho {"A","B",""}: index 0 adds
                            // Brcode='A' and, because "B" is not blank, " or ". Index 1 adds
                            // Brcode='B', finds the blank at index 2 and closes with ")". The
                            // result is and ( Ldfibs.Brcode='A'  or  Ldfibs.Brcode='B' ). Each
                            // code goes through EscapeSqlvalue before it is placed inside quotes.
                            for (lnCtr = 0; lnCtr <= loVelmera.gaSubbranchho.Length - 1; lnCtr++)
                            {
                                lcCondition = lcCondition + " Ldfibs.Brcode='" + EscapeSqlvalue(loVelmera.gaSubbranchho[lnCtr]) + "' ";
                                // lnCtr + 1 beyond the last index means this was the final
                                // element, so the group is closed here and the loop ends.
                                if (lnCtr + 1 > loVelmera.gaSubbranchho.Length - 1)
                                {
                                    lcCondition = lcCondition + ")";
                                    break;
                                }
                                else if (loVelmera.gaSubbranchho[lnCtr + 1].Trim() != string.Empty)
                                {
                                    lcCondition = lcCondition + " or ";
                                }
                                else
                                {
                                    lcCondition = lcCondition + ")";
                                    break;
                                }
                            }
                            // When any hierarchy flag is 1, a second OR group is appended after
                            // the branch group, so a row must match both a listed branch and a
                            // listed hierarchy code. This group is only built on the gnSubho 1
                            // path, never when gcBranchcode alone is used.
                            if (loVelmera.gnFamilyfilter == 1 || loVelmera.gnSubFamilyfilter == 1 || loVelmera.gnDealerfilter == 1 || loVelmera.gnTeamleaderfilter == 1 || loVelmera.gnIntroducerfilter == 1 || loVelmera.gnRelationshipfilter == 1 || loVelmera.gnCurDealerfilter == 1 || loVelmera.gnCrossdealerfilter == 1)
                            {
                                // The second group is joined to the first with and, not or.
                                lcCondition = lcCondition + " and (";
                                for (lnCtr = 0; lnCtr <= loVelmera.gaSubbranchcode.Length - 1; lnCtr++)
                                {
                                    // One column is used for every code in gaSubbranchcode. It is
                                    // chosen by the first flag that is 1, in this order: family,
                                    // subfamily, dealer, current dealer, cross dealer, team
                                    // leader, introducer. The final else covers relationship,
                                    // which the outer test makes the set flag when none of the
                                    // others are. The cross dealer case compares one code against
                                    // both Dealercode and cCurDealercode joined by or, so it
                                    // matches a client whose original or current dealer is that
                                    // code.
                                    if (loVelmera.gnFamilyfilter == 1)
                                        lcCondition = lcCondition + " Ldfibs.Family='" + EscapeSqlvalue(loVelmera.gaSubbranchcode[lnCtr]) + "' ";
                                    else if (loVelmera.gnSubFamilyfilter == 1)
                                        lcCondition = lcCondition + " Ldfibs.Subfamily='" + EscapeSqlvalue(loVelmera.gaSubbranchcode[lnCtr]) + "' ";
                                    else if (loVelmera.gnDealerfilter == 1)
                                        lcCondition = lcCondition + " Ldfibs.Dealercode='" + EscapeSqlvalue(loVelmera.gaSubbranchcode[lnCtr]) + "' ";
                                    else if (loVelmera.gnCurDealerfilter == 1)
                                        lcCondition = lcCondition + " Ldfibs.cCurDealercode='" + EscapeSqlvalue(loVelmera.gaSubbranchcode[lnCtr]) + "' ";
                                    else if (loVelmera.gnCrossdealerfilter == 1)
                                        lcCondition = lcCondition + " Ldfibs.Dealercode='" + EscapeSqlvalue(loVelmera.gaSubbranchcode[lnCtr]) + "' or Ldfibs.cCurDealercode='" + EscapeSqlvalue(loVelmera.gaSubbranchcode[lnCtr]) + "' ";
                                    else if (loVelmera.gnTeamleaderfilter == 1)
                                        lcCondition = lcCondition + " Ldfibs.cTeamleader='" + EscapeSqlvalue(loVelmera.gaSubbranchcode[lnCtr]) + "' ";
                                    else if (loVelmera.gnIntroducerfilter == 1)
                                        lcCondition = lcCondition + " Ldfibs.cIntroducercode='" + EscapeSqlvalue(loVelmera.gaSubbranchcode[lnCtr]) + "' ";
                                    else
                                        lcCondition = lcCondition + " Ldfibs.cRelationshipcode='" + EscapeSqlvalue(loVelmera.gaSubbranchcode[lnCtr]) + "' ";
                                    // Uses the same closing rule as the branch list: stop at the
                                    // last element or at the first blank entry that follows.
                                    if (lnCtr + 1 > loVelmera.gaSubbranchcode.Length - 1)
                                    {
                                        lcCondition = lcCondition + ")";
                                        break;
                                    }
                                    else if (loVelmera.gaSubbranchcode[lnCtr + 1].Trim() != string.Empty)
                                    {
                                        lcCondition = lcCondition + " or ";
                                    }
                                    else
                                    {
                                        lcCondition = lcCondition + ")";
                                        break;
                                    }
                                }
                            }
                        }
                        else
                        {
                            // When gnSubho is not 1, a single equality on gcBranchcode is added
                            // and no hierarchy filter is applied.
                            lcCondition = " and Ldfibs.Brcode='" + EscapeSqlvalue(loVelmera.gcBranchcode) + "' ";
                        }
                    }
                    loTable = new DataTable();

                    // Holds the date part of the WHERE clause. It stays empty, so no date limit
                    // applies, when the status is not one of the two named values and
                    // tnEntiredates is not 0.
                    lcExpirydate = string.Empty;
                    // The status text is trimmed and then compared exactly, including case, so any
                    // other spelling falls through to the default branch.
                    switch (tcCollateralstatus.Trim())
                    {
                        // Non-expired means the expiry date is null or strictly after the end
                        // date, and the received date lies between start and end inclusive. Dates
                        // enter the SQL as day/month/year text, which to_date reads back with the
                        // matching 'dd/mm/yyyy' mask. Any time of day on tdStartdate and tdEnddate
                        // is dropped, so comparisons are made against midnight of those days.
                        case "Non-Expired Collateral":
                            lcExpirydate = " and (Collateral.Expirydate is null or Collateral.Expirydate>to_date('" + tdEnddate.ToString("dd/MM/yyyy") + "','dd/mm/yyyy')) ";
                            lcExpirydate = lcExpirydate + " and Collateral.Colrecdate>=to_date('" + tdStartdate.ToString("dd/MM/yyyy") + "','dd/mm/yyyy') ";
                            lcExpirydate = lcExpirydate + " and Collateral.Colrecdate<=to_date('" + tdEnddate.ToString("dd/MM/yyyy") + "','dd/mm/yyyy') ";
                            break;
                        // Expired means the expiry date falls between start and end inclusive; the
                        // received date is not limited in this case.
                        case "Expired Collateral":
                            lcExpirydate = lcExpirydate + "and Collateral.Expirydate>=to_date('" + tdStartdate.ToString("dd/MM/yyyy") + "','dd/mm/yyyy') ";
                            lcExpirydate = lcExpirydate + " and Collateral.Expirydate<=to_date('" + tdEnddate.ToString("dd/MM/yyyy") + "','dd/mm/yyyy') ";
                            break;
                        default:
                            // Any other status filters on the received date only, and only when
                            // tnEntiredates is 0; a non-zero value returns rows from all dates.
                            // tnEntiredates has no effect on the two named statuses.
                            if (tnEntiredates == 0)
                            {
                                lcExpirydate = lcExpirydate + " and Collateral.Colrecdate>=to_date('" + tdStartdate.ToString("dd/MM/yyyy") + "','dd/mm/yyyy') ";
                                lcExpirydate = lcExpirydate + " and Collateral.Colrecdate<=to_date('" + tdEnddate.ToString("dd/MM/yyyy") + "','dd/mm/yyyy') ";
                            }
                            break;
                    }
                    // Both branches share the joins for client, branch, region, zone and the
                    // management chain. They differ in the nColtype value, in the collateral
                    // columns and, in the else branch, in the added Company and Market joins.
                    if (tnAngleselection == 1)
                    {
                        // Text columns wrapped in nvl(trim(...),' ') come back as a single space
                        // instead of null. The hierarchy name columns use Trim alone and can be
                        // null when their outer join finds no row.
                        lcSqlStatement = "Select Collateral.Oowncode as cClientcode, ";
                        lcSqlStatement = lcSqlStatement + "      trim(Ldfibs.Fibsacct) as cClientname, ";
                        lcSqlStatement = lcSqlStatement + "      nvl(trim(Ldfibs.Family),' ') as cFamilycode, ";
                        lcSqlStatement = lcSqlStatement + "      nvl(trim(Ldfibs.Brcode),' ') as cBranchcode, ";
                        lcSqlStatement = lcSqlStatement + "      nvl(trim(Ldfibs.cTermcode),' ') as cTermcode, ";
                        lcSqlStatement = lcSqlStatement + "      nvl(trim(Ldfibs.Dealercode),' ') as cDealercode, ";
                        lcSqlStatement = lcSqlStatement + "      nvl(trim(Ldfibs.cTeamleader),' ') as cTeamleader,";
                        lcSqlStatement = lcSqlStatement + "      nvl(trim(Ldfibs.cIntroducercode),' ') as cIntroducercode, ";
                        lcSqlStatement = lcSqlStatement + "      nvl(trim(Ldfibs.cRelationshipcode),' ') as cRelationshipcode, ";
                        lcSqlStatement = lcSqlStatement + "      nvl(trim(Ldfibs.Subfamily),' ') as cSubfamily, ";
                        lcSqlStatement = lcSqlStatement + "      Trim(tblRegionmaster.cRocode) as cRegioncode, ";
                        lcSqlStatement = lcSqlStatement + "      Trim(tblRegionmaster.cRoname) as cRegionname, ";
                        lcSqlStatement = lcSqlStatement + "      Trim(tblZonalmaster.cZocode) as cZonalcode, ";
                        lcSqlStatement = lcSqlStatement + "      Trim(tblZonalmaster.cZoname) as cZonalname, ";
                        lcSqlStatement = lcSqlStatement + "      Trim(Branch.Branchname) as cBranchname, ";
                        lcSqlStatement = lcSqlStatement + "      Trim(Family.Fibsacct) as cFamilyname, ";
                        lcSqlStatement = lcSqlStatement + "      Trim(SubFamily.Fibsacct) as cSubFamilyname, ";
                        lcSqlStatement = lcSqlStatement + "      Trim(Dealer.Fibsacct) as cDealername, ";
                        // The alias is written tblTeamLeader here and tblTeamleader in the join.
                        // Oracle folds unquoted identifiers to upper case, so both refer to the
                        // same joined table.
                        lcSqlStatement = lcSqlStatement + "      Trim(tblTeamLeader.cTeamleadername) as cTeamleadername, ";
                        lcSqlStatement = lcSqlStatement + "      Trim(tblIntroducer.cIntroducername) as cIntroducername, ";
                        lcSqlStatement = lcSqlStatement + "      Trim(tblRelationship.cRelationshipname) as cRelationshipname, ";
                        lcSqlStatement = lcSqlStatement + "      Trim(tblNationalhead.cNationalheadcode) as cNationalheadcode, ";
                        lcSqlStatement = lcSqlStatement + "      Trim(tblNationalhead.cNationalheadname) as cNationalheadname, ";
                        lcSqlStatement = lcSqlStatement + "      Trim(tblRegionalhead.cRegionalheadcode) as cRegionalheadcode, ";
                        lcSqlStatement = lcSqlStatement + "      Trim(tblRegionalhead.cRegionalheadname) as cRegionalheadname, ";
                        lcSqlStatement = lcSqlStatement + "      Trim(tblRegionalmanager.cRegionalmanagercode) as cRegionalmanagercode, ";
                        lcSqlStatement = lcSqlStatement + "      Trim(tblRegionalmanager.cRegionalmanagername) as cRegionalmanagername, ";
                        lcSqlStatement = lcSqlStatement + "      Trim(tblAreamanager.cAreamanagercode) as cAreamanagercode, ";
                        lcSqlStatement = lcSqlStatement + "      Trim(tblAreamanager.cAreamanagername) as cAreamanagername, ";
                        lcSqlStatement = lcSqlStatement + "      Trim(tblBranchmanager.cBranchmanagercode) as cBranchmanagercode, ";
                        lcSqlStatement = lcSqlStatement + "      Trim(tblBranchmanager.cBranchmanagername) as cBranchmanagername, ";
                        lcSqlStatement = lcSqlStatement + "      Trim(tblClusterhead.cClusterheadcode) as cClusterheadcode, ";
                        lcSqlStatement = lcSqlStatement + "      Trim(tblClusterhead.cClusterheadname) as cClusterheadname, ";
                        lcSqlStatement = lcSqlStatement + "      Trim(tblTeammanager.cTeammanagercode) as cTeammanagercode, ";
                        lcSqlStatement = lcSqlStatement + "      Trim(tblTeammanager.cTeammanagername) as cTeammanagername, ";
                        lcSqlStatement = lcSqlStatement + "      Collateral.Colrecdate as dColrecdate, ";
                        lcSqlStatement = lcSqlStatement + "      Collateral.Exchcode as cExchcode, ";
                        lcSqlStatement = lcSqlStatement + "      nvl(trim(Exgroup.Booktype),' ') as cBooktype, ";
                        lcSqlStatement = lcSqlStatement + "      nvl(trim(Collateral.Instrumenttype),' ') as cInstrumenttype, ";
                        lcSqlStatement = lcSqlStatement + "      nvl(trim(Collateral.Instnumber),' ') as cInstnumber, ";
                        lcSqlStatement = lcSqlStatement + "      Collateral.Instdate as dInstdate, ";
                        lcSqlStatement = lcSqlStatement + "      Collateral.Collvalue as nCollvalue, ";
                        lcSqlStatement = lcSqlStatement + "      Collateral.Expirydate as dExpirydate, ";
                        lcSqlStatement = lcSqlStatement + "      nvl(trim(Collateral.Issuebank),' ') as cIssuebank, ";
                        lcSqlStatement = lcSqlStatement + "      Collateral.Estvalue as nEstvalue, ";
                        lcSqlStatement = lcSqlStatement + "      nvl(trim(Collateral.Collateralremarks),' ') as cCollateralremarks ";
                        // The inner joins drop any collateral whose client has no Ldfibs row or
                        // whose exchange and group have no Exgroup row.
                        lcSqlStatement = lcSqlStatement + "From Collateral Collateral ";
                        lcSqlStatement = lcSqlStatement + "     Inner Join Ldfibs Ldfibs ";
                        lcSqlStatement = lcSqlStatement + "        On Collateral.Firmnumber=Ldfibs.Firmnumber ";
                        lcSqlStatement = lcSqlStatement + "       and Collateral.Oowncode=Ldfibs.Oowncode ";
                        lcSqlStatement = lcSqlStatement + "     Inner Join Exgroup Exgroup ";
                        lcSqlStatement = lcSqlStatement + "        On Collateral.Firmnumber=Exgroup.Firmnumber ";
                        lcSqlStatement = lcSqlStatement + "       and Collateral.Exchcode=Exgroup.Code ";
                        lcSqlStatement = lcSqlStatement + "       and Collateral.Egroup=Exgroup.Groupcode ";
                        // The branch is found through the client's Brcode, not through any column
                        // of Collateral, so branch names and branch filters follow the client
                        // record.
                        lcSqlStatement = lcSqlStatement + "     Inner Join Branch Branch ";
                        lcSqlStatement = lcSqlStatement + "        On Ldfibs.Firmnumber=Branch.Firmnumber ";
                        lcSqlStatement = lcSqlStatement + "       and Ldfibs.Brcode=Branch.Branchcode ";
                        // Region and zone come from the branch's cRocode and the region's cZocode.
                        // A branch with no region row, or a region with no zone row, removes the
                        // collateral from the result.
                        lcSqlStatement = lcSqlStatement + "     Inner Join tblRegionmaster tblRegionmaster ";
                        lcSqlStatement = lcSqlStatement + "        On Branch.Firmnumber=tblRegionmaster.cFirmnumber ";
                        lcSqlStatement = lcSqlStatement + "       and Branch.cRocode=tblRegionmaster.cRocode ";
                        lcSqlStatement = lcSqlStatement + "     Inner Join tblZonalmaster tblZonalmaster ";
                        lcSqlStatement = lcSqlStatement + "        On tblRegionmaster.cFirmnumber=tblZonalmaster.cFirmnumber ";
                        lcSqlStatement = lcSqlStatement + "       and tblRegionmaster.cZocode=tblZonalmaster.cZocode ";
                        // Outer joins keep the collateral row when family, subfamily, dealer, team
                        // leader, introducer or relationship data is missing; the matching name
                        // columns are then null.
                        lcSqlStatement = lcSqlStatement + "     Left Outer Join Family Family ";
                        lcSqlStatement = lcSqlStatement + "        On Ldfibs.Firmnumber=Family.Firmnumber ";
                        lcSqlStatement = lcSqlStatement + "       and Ldfibs.Family=Family.Oowncode ";
                        lcSqlStatement = lcSqlStatement + "     Left Outer Join SubFamily SubFamily ";
                        lcSqlStatement = lcSqlStatement + "        On Ldfibs.Firmnumber=SubFamily.Firmnumber ";
                        lcSqlStatement = lcSqlStatement + "       and Ldfibs.SubFamily=SubFamily.Oowncode ";
                        lcSqlStatement = lcSqlStatement + "     Left Outer Join Dealer Dealer ";
                        lcSqlStatement = lcSqlStatement + "        On Ldfibs.Firmnumber=Dealer.Firmnumber ";
                        lcSqlStatement = lcSqlStatement + "       and Ldfibs.Dealercode=Dealer.Oowncode ";
                        lcSqlStatement = lcSqlStatement + "     Left Outer Join tblTeamleader tblTeamleader ";
                        lcSqlStatement = lcSqlStatement + "        On Ldfibs.Firmnumber=tblTeamleader.cFirmnumber ";
                        lcSqlStatement = lcSqlStatement + "       and Ldfibs.cTeamleader=tblTeamleader.cTeamleadercode ";
                        lcSqlStatement = lcSqlStatement + "     Left Outer Join tblIntroducer tblIntroducer ";
                        lcSqlStatement = lcSqlStatement + "        On Ldfibs.Firmnumber=tblIntroducer.cFirmnumber ";
                        lcSqlStatement = lcSqlStatement + "       and Ldfibs.cIntroducercode=tblIntroducer.cIntroducercode ";
                        lcSqlStatement = lcSqlStatement + "     Left Outer Join tblRelationship tblRelationship ";
                        lcSqlStatement = lcSqlStatement + "        On Ldfibs.Firmnumber=tblRelationship.cFirmnumber ";
                        lcSqlStatement = lcSqlStatement + "       and Ldfibs.cRelationshipcode=tblRelationship.cRelationshipcode ";
                        // The management chain is joined link by link: relationship to team
                        // manager, then cluster head, branch manager, area manager, regional
                        // manager, regional head and national head. Each join keys on the table
                        // before it, so a missing link leaves every later level null as well.
                        lcSqlStatement = lcSqlStatement + "     Left Outer Join tblTeamManager tblTeammanager ";
                        lcSqlStatement = lcSqlStatement + "        On tblRelationship.cFirmnumber=tblTeammanager.cFirmnumber ";
                        lcSqlStatement = lcSqlStatement + "       and tblRelationship.cTeammanagercode=tblTeammanager.cTeammanagercode ";
                        lcSqlStatement = lcSqlStatement + "     Left Outer Join tblClusterhead tblClusterhead ";
                        lcSqlStatement = lcSqlStatement + "        On tblClusterhead.cFirmnumber=tblTeammanager.cFirmnumber ";
                        lcSqlStatement = lcSqlStatement + "       and tblClusterhead.cClusterheadcode=tblTeammanager.cClusterheadcode ";
                        lcSqlStatement = lcSqlStatement + "     Left Outer Join tblBranchmanager tblBranchmanager ";
                        lcSqlStatement = lcSqlStatement + "        On tblClusterhead.cFirmnumber=tblBranchmanager.cFirmnumber ";
                        lcSqlStatement = lcSqlStatement + "       and tblClusterhead.cBranchmanagercode=tblBranchmanager.cBranchmanagercode ";
                        lcSqlStatement = lcSqlStatement + "     Left Outer Join tblAreamanager tblAreamanager ";
                        lcSqlStatement = lcSqlStatement + "        On tblAreamanager.cFirmnumber=tblBranchmanager.cFirmnumber ";
                        lcSqlStatement = lcSqlStatement + "       and tblAreamanager.cAreamanagercode=tblBranchmanager.cAreamanagercode ";
                        lcSqlStatement = lcSqlStatement + "     Left Outer Join tblRegionalmanager tblRegionalmanager ";
                        lcSqlStatement = lcSqlStatement + "        On tblRegionalmanager.cFirmnumber=tblAreamanager.cFirmnumber ";
                        lcSqlStatement = lcSqlStatement + "       and tblRegionalmanager.cRegionalmanagercode=tblAreamanager.cRegionalmanagercode ";
                        lcSqlStatement = lcSqlStatement + "     Left Outer Join tblRegionalhead tblRegionalhead ";
                        lcSqlStatement = lcSqlStatement + "        On tblRegionalmanager.cFirmnumber=tblRegionalhead.cFirmnumber ";
                        lcSqlStatement = lcSqlStatement + "       and tblRegionalmanager.cRegionalhead=tblRegionalhead.cRegionalheadcode ";
                        lcSqlStatement = lcSqlStatement + "     Left Outer Join tblNationalhead tblNationalhead ";
                        lcSqlStatement = lcSqlStatement + "        On tblNationalhead.cFirmnumber=tblRegionalhead.cFirmnumber ";
                        lcSqlStatement = lcSqlStatement + "       and tblNationalhead.cNationalheadcode=tblRegionalhead.cNationalhead ";
                        // The firm number is always the first WHERE condition. lcCondition and
                        // lcExpirydate are either empty or start with an and clause, so they are
                        // appended straight after it.
                        lcSqlStatement = lcSqlStatement + "     Where Collateral.Firmnumber='" + EscapeSqlvalue(loVelmera.gcFirmnumber) + "' ";
                        // This branch returns only nColtype 0 rows, matching the instrument, bank
                        // and estimated value columns selected above.
                        lcSqlStatement = lcSqlStatement + "       and Collateral.nColtype=0 ";
                        // The branch or hierarchy filter comes first and the date filter second;
                        // either one may be empty.
                        lcSqlStatement = lcSqlStatement + " " + lcCondition + lcExpirydate;
                    }
                    else
                    {
                        // Selects the same client, branch and hierarchy columns as the first
                        // branch, with the same aliases, so callers can read them by the same
                        // names whatever tnAngleselection they pass.
                        lcSqlStatement = "Select Collateral.Oowncode as cClientcode, ";
                        lcSqlStatement = lcSqlStatement + "      trim(Ldfibs.Fibsacct) as cClientname, ";
                        lcSqlStatement = lcSqlStatement + "      nvl(trim(Ldfibs.Family),' ') as cFamilycode, ";
                        lcSqlStatement = lcSqlStatement + "      nvl(trim(Ldfibs.Brcode),' ') as cBranchcode, ";
                        lcSqlStatement = lcSqlStatement + "      nvl(trim(Ldfibs.cTermcode),' ') as cTermcode, ";
                        lcSqlStatement = lcSqlStatement + "      nvl(trim(Ldfibs.Dealercode),' ') as cDealercode, ";
                        lcSqlStatement = lcSqlStatement + "      nvl(trim(Ldfibs.cTeamleader),' ') as cTeamleader,";
                        lcSqlStatement = lcSqlStatement + "      nvl(trim(Ldfibs.cIntroducercode),' ') as cIntroducercode, ";
                        lcSqlStatement = lcSqlStatement + "      nvl(trim(Ldfibs.cRelationshipcode),' ') as cRelationshipcode, ";
                        lcSqlStatement = lcSqlStatement + "      nvl(trim(Ldfibs.Subfamily),' ') as cSubfamily, ";
                        lcSqlStatement = lcSqlStatement + "      Trim(tblRegionmaster.cRocode) as cRegioncode, ";
                        lcSqlStatement = lcSqlStatement + "      Trim(tblRegionmaster.cRoname) as cRegionname, ";
                        lcSqlStatement = lcSqlStatement + "      Trim(tblZonalmaster.cZocode) as cZonalcode, ";
                        lcSqlStatement = lcSqlStatement + "      Trim(tblZonalmaster.cZoname) as cZonalname, ";
                        lcSqlStatement = lcSqlStatement + "      Trim(Branch.Branchname) as cBranchname, ";
                        lcSqlStatement = lcSqlStatement + "      Trim(Family.Fibsacct) as cFamilyname, ";
                        lcSqlStatement = lcSqlStatement + "      Trim(SubFamily.Fibsacct) as cSubFamilyname, ";
                        lcSqlStatement = lcSqlStatement + "      Trim(Dealer.Fibsacct) as cDealername, ";
                        lcSqlStatement = lcSqlStatement + "      Trim(tblTeamLeader.cTeamleadername) as cTeamleadername, ";
                        lcSqlStatement = lcSqlStatement + "      Trim(tblIntroducer.cIntroducername) as cIntroducername, ";
                        lcSqlStatement = lcSqlStatement + "      Trim(tblRelationship.cRelationshipname) as cRelationshipname, ";
                        lcSqlStatement = lcSqlStatement + "      Trim(tblNationalhead.cNationalheadcode) as cNationalheadcode, ";
                        lcSqlStatement = lcSqlStatement + "      Trim(tblNationalhead.cNationalheadname) as cNationalheadname, ";
                        lcSqlStatement = lcSqlStatement + "      Trim(tblRegionalhead.cRegionalheadcode) as cRegionalheadcode, ";
                        lcSqlStatement = lcSqlStatement + "      Trim(tblRegionalhead.cRegionalheadname) as cRegionalheadname, ";
                        lcSqlStatement = lcSqlStatement + "      Trim(tblRegionalmanager.cRegionalmanagercode) as cRegionalmanagercode, ";
                        lcSqlStatement = lcSqlStatement + "      Trim(tblRegionalmanager.cRegionalmanagername) as cRegionalmanagername, ";
                        lcSqlStatement = lcSqlStatement + "      Trim(tblAreamanager.cAreamanagercode) as cAreamanagercode, ";
                        lcSqlStatement = lcSqlStatement + "      Trim(tblAreamanager.cAreamanagername) as cAreamanagername, ";
                        lcSqlStatement = lcSqlStatement + "      Trim(tblBranchmanager.cBranchmanagercode) as cBranchmanagercode, ";
                        lcSqlStatement = lcSqlStatement + "      Trim(tblBranchmanager.cBranchmanagername) as cBranchmanagername, ";
                        lcSqlStatement = lcSqlStatement + "      Trim(tblClusterhead.cClusterheadcode) as cClusterheadcode, ";
                        lcSqlStatement = lcSqlStatement + "      Trim(tblClusterhead.cClusterheadname) as cClusterheadname, ";
                        lcSqlStatement = lcSqlStatement + "      Trim(tblTeammanager.cTeammanagercode) as cTeammanagercode, ";
                        lcSqlStatement = lcSqlStatement + "      Trim(tblTeammanager.cTeammanagername) as cTeammanagername, ";
                        lcSqlStatement = lcSqlStatement + "      Collateral.Colrecdate as dColrecdate, ";
                        lcSqlStatement = lcSqlStatement + "      Collateral.Exchcode as cExchcode, ";
                        // Unlike the first branch, Booktype and Collateralremarks are not wrapped
                        // in nvl here, so they can come back as null.
                        lcSqlStatement = lcSqlStatement + "      Exgroup.Booktype as cBooktype, ";
                        lcSqlStatement = lcSqlStatement + "      Collateral.cScripcode as cScripcode, ";
                        lcSqlStatement = lcSqlStatement + "      Company.Fibsacct as cScripname, ";
                        lcSqlStatement = lcSqlStatement + "      Collateral.nQuantity as nQuantity, ";
                        lcSqlStatement = lcSqlStatement + "      Collateral.nHaircut as nHaircut, ";
                        lcSqlStatement = lcSqlStatement + "      Collateral.Expirydate as dExpirydate, ";
                        lcSqlStatement = lcSqlStatement + "      Collateral.Collateralremarks as cCollateralremarks, ";
                        // The market rate is 0 when no Market row matches the scrip code, because
                        // Market is outer joined.
                        lcSqlStatement = lcSqlStatement + "      Nvl(Market.Market,0) as nMktRate, ";
                        // The total collateral value is quantity times market rate, reduced by the
                        // haircut percentage. For 200 units at a rate of 50 with a haircut of 20:
                        // 200 * 50 * (100 - 20) / 100 = 8000. A null in any factor, including a
                        // missing Market row, gives 0 through Nvl.
                        lcSqlStatement = lcSqlStatement + "      Nvl(Collateral.nQuantity*Market.Market*(100-Collateral.nHaircut)/100,0) as nTotcollval ";
                        lcSqlStatement = lcSqlStatement + "From Collateral Collateral ";
                        lcSqlStatement = lcSqlStatement + "     Inner Join Ldfibs Ldfibs ";
                        lcSqlStatement = lcSqlStatement + "        On Collateral.Firmnumber=Ldfibs.Firmnumber ";
                        lcSqlStatement = lcSqlStatement + "       and Collateral.Oowncode=Ldfibs.Oowncode ";
                        // Company is an inner join, so security collateral whose scrip code has no
                        // Company row is left out. Market is an outer join, so a missing price
                        // keeps the row.
                        lcSqlStatement = lcSqlStatement + "     Inner Join Company Company ";
                        lcSqlStatement = lcSqlStatement + "        On Collateral.Firmnumber=Company.Firmnumber ";
                        lcSqlStatement = lcSqlStatement + "       and Collateral.cScripcode=Company.Oowncode ";
                        lcSqlStatement = lcSqlStatement + "     Left Outer Join Market Market ";
                        lcSqlStatement = lcSqlStatement + "        On Collateral.Firmnumber=Market.Firmnumber ";
                        lcSqlStatement = lcSqlStatement + "       and Collateral.cScripcode=Market.Code ";
                        lcSqlStatement = lcSqlStatement + "     Inner Join Exgroup Exgroup ";
                        lcSqlStatement = lcSqlStatement + "        On Collateral.Firmnumber=Exgroup.Firmnumber ";
                        lcSqlStatement = lcSqlStatement + "       and Collateral.Exchcode=Exgroup.Code ";
                        lcSqlStatement = lcSqlStatement + "       and Collateral.Egroup=Exgroup.Groupcode ";
                        lcSqlStatement = lcSqlStatement + "     Inner Join Branch Branch ";
                        lcSqlStatement = lcSqlStatement + "        On Ldfibs.Firmnumber=Branch.Firmnumber ";
                        lcSqlStatement = lcSqlStatement + "       and Ldfibs.Brcode=Branch.Branchcode ";
                        lcSqlStatement = lcSqlStatement + "     Inner Join tblRegionmaster tblRegionmaster ";
                        lcSqlStatement = lcSqlStatement + "        On Branch.Firmnumber=tblRegionmaster.cFirmnumber ";
                        lcSqlStatement = lcSqlStatement + "       and Branch.cRocode=tblRegionmaster.cRocode ";
                        lcSqlStatement = lcSqlStatement + "     Inner Join tblZonalmaster tblZonalmaster ";
                        lcSqlStatement = lcSqlStatement + "        On tblRegionmaster.cFirmnumber=tblZonalmaster.cFirmnumber ";
                        lcSqlStatement = lcSqlStatement + "       and tblRegionmaster.cZocode=tblZonalmaster.cZocode ";
                        lcSqlStatement = lcSqlStatement + "     Left Outer Join Family Family ";
                        lcSqlStatement = lcSqlStatement + "        On Ldfibs.Firmnumber=Family.Firmnumber ";
                        lcSqlStatement = lcSqlStatement + "       and Ldfibs.Family=Family.Oowncode ";
                        lcSqlStatement = lcSqlStatement + "     Left Outer Join SubFamily SubFamily ";
                        lcSqlStatement = lcSqlStatement + "        On Ldfibs.Firmnumber=SubFamily.Firmnumber ";
                        lcSqlStatement = lcSqlStatement + "       and Ldfibs.SubFamily=SubFamily.Oowncode ";
                        lcSqlStatement = lcSqlStatement + "     Left Outer Join Dealer Dealer ";
                        lcSqlStatement = lcSqlStatement + "        On Ldfibs.Firmnumber=Dealer.Firmnumber ";
                        lcSqlStatement = lcSqlStatement + "       and Ldfibs.Dealercode=Dealer.Oowncode ";
                        lcSqlStatement = lcSqlStatement + "     Left Outer Join tblTeamleader tblTeamleader ";
                        lcSqlStatement = lcSqlStatement + "        On Ldfibs.Firmnumber=tblTeamleader.cFirmnumber ";
                        lcSqlStatement = lcSqlStatement + "       and Ldfibs.cTeamleader=tblTeamleader.cTeamleadercode ";
                        lcSqlStatement = lcSqlStatement + "     Left Outer Join tblIntroducer tblIntroducer ";
                        lcSqlStatement = lcSqlStatement + "        On Ldfibs.Firmnumber=tblIntroducer.cFirmnumber ";
                        lcSqlStatement = lcSqlStatement + "       and Ldfibs.cIntroducercode=tblIntroducer.cIntroducercode ";
                        lcSqlStatement = lcSqlStatement + "     Left Outer Join tblRelationship tblRelationship ";
                        lcSqlStatement = lcSqlStatement + "        On Ldfibs.Firmnumber=tblRelationship.cFirmnumber ";
                        lcSqlStatement = lcSqlStatement + "       and Ldfibs.cRelationshipcode=tblRelationship.cRelationshipcode ";
                        lcSqlStatement = lcSqlStatement + "     Left Outer Join tblTeamManager tblTeammanager ";
                        lcSqlStatement = lcSqlStatement + "        On tblRelationship.cFirmnumber=tblTeammanager.cFirmnumber ";
                        lcSqlStatement = lcSqlStatement + "       and tblRelationship.cTeammanagercode=tblTeammanager.cTeammanagercode ";
                        lcSqlStatement = lcSqlStatement + "     Left Outer Join tblClusterhead tblClusterhead ";
                        lcSqlStatement = lcSqlStatement + "        On tblClusterhead.cFirmnumber=tblTeammanager.cFirmnumber ";
                        lcSqlStatement = lcSqlStatement + "       and tblClusterhead.cClusterheadcode=tblTeammanager.cClusterheadcode ";
                        lcSqlStatement = lcSqlStatement + "     Left Outer Join tblBranchmanager tblBranchmanager ";
                        lcSqlStatement = lcSqlStatement + "        On tblClusterhead.cFirmnumber=tblBranchmanager.cFirmnumber ";
                        lcSqlStatement = lcSqlStatement + "       and tblClusterhead.cBranchmanagercode=tblBranchmanager.cBranchmanagercode ";
                        lcSqlStatement = lcSqlStatement + "     Left Outer Join tblAreamanager tblAreamanager ";
                        lcSqlStatement = lcSqlStatement + "        On tblAreamanager.cFirmnumber=tblBranchmanager.cFirmnumber ";
                        lcSqlStatement = lcSqlStatement + "       and tblAreamanager.cAreamanagercode=tblBranchmanager.cAreamanagercode ";
                        lcSqlStatement = lcSqlStatement + "     Left Outer Join tblRegionalmanager tblRegionalmanager ";
                        lcSqlStatement = lcSqlStatement + "        On tblRegionalmanager.cFirmnumber=tblAreamanager.cFirmnumber ";
                        lcSqlStatement = lcSqlStatement + "       and tblRegionalmanager.cRegionalmanagercode=tblAreamanager.cRegionalmanagercode ";
                        lcSqlStatement = lcSqlStatement + "     Left Outer Join tblRegionalhead tblRegionalhead ";
                        lcSqlStatement = lcSqlStatement + "        On tblRegionalmanager.cFirmnumber=tblRegionalhead.cFirmnumber ";
                        lcSqlStatement = lcSqlStatement + "       and tblRegionalmanager.cRegionalhead=tblRegionalhead.cRegionalheadcode ";
                        lcSqlStatement = lcSqlStatement + "     Left Outer Join tblNationalhead tblNationalhead ";
                        lcSqlStatement = lcSqlStatement + "        On tblNationalhead.cFirmnumber=tblRegionalhead.cFirmnumber ";
                        lcSqlStatement = lcSqlStatement + "       and tblNationalhead.cNationalheadcode=tblRegionalhead.cNationalhead ";
                        lcSqlStatement = lcSqlStatement + "     Where Collateral.Firmnumber='" + EscapeSqlvalue(loVelmera.gcFirmnumber) + "' ";
                        // This branch returns only nColtype 1 rows, which carry the scrip,
                        // quantity and haircut values used in the columns above.
                        lcSqlStatement = lcSqlStatement + "       and Collateral.nColtype=1 ";
                        // Appends the same branch or hierarchy filter and date filter as the first
                        // branch.
                        lcSqlStatement = lcSqlStatement + " " + lcCondition + lcExpirydate;
                    }
                    // The new adapter is stored on loVelmera.moDataadapter, replacing any adapter
                    // already there, and runs on the shared connection.
                    loVelmera.moDataadapter = new OracleDataAdapter(lcSqlStatement, loVelmera.gcConn);
                    // Fill creates one column per SELECT alias. Because the connection is already
                    // open, the adapter leaves it open afterwards.
                    loVelmera.moDataadapter.Fill(loTable);
                    return loTable;
                }
            }
            catch (Exception loError)
            {
                // The line number stays 0 when the stack trace has no ":line" text, which is the
                // case when no debug symbols are available.
                lnLineNumber = 0;
                if (Regex.IsMatch(loError.StackTrace, ":line"))
                {
                    if (Regex.Match(loError.StackTrace, ":line").Index > 0)
                    {
                        // Takes the digits after the first ":line " in the trace, which belong to
                        // the innermost frame that carries line information.
                        lnLineNumber = Convert.ToInt32(Regex.Match(loError.StackTrace, @":line (\d+)").Groups[1].Value);
                    }
                }
                // Builds the "01~" message from the exception text, this method's name found
                // through reflection, and the line number. The method name and "Line :" are joined
                // with no separator between them.
                loVelmera.gcErrormessage = "01~Error Description : " + loError.Message + Environment.NewLine + "Method : " + System.Reflection.MethodBase.GetCurrentMethod().Name + "Line : " + lnLineNumber;
                // The shared connection is closed on any error. Later calls on the same loVelmera
                // object then report the not-established message until the connection is opened
                // again.
                if (loVelmera.gcConn.State == ConnectionState.Open)
                {
                    loVelmera.gcConn.Close();
                }
                // Logs under the method name, together with the stack trace, the message, the firm
                // number, the user id joined directly to the login IP address, and the SQL text
                // built so far. That text is empty if the failure came before the query was
                // assembled.
                loVelmera.WriteToErrorLog("getCollateraldetails", loError.StackTrace, loVelmera.gcErrormessage, loVelmera.gcFirmnumber, loVelmera.gcUserid + loVelmera.gcLoginipaddress, lcSqlStatement);
                // Null is the only failure signal in the return value; gcErrormessage carries the
                // reason.
                return null;
            }
        }

        /// <summary>
        /// Returns Compcomb rows for the firm in loVelmera.gcFirmnumber, narrowed by the SQL text
        /// in tcMainstring. On success it sets gcErrormessage to "99~" followed by the row count.
        /// Failures are handled as in getCollateraldetails: the method returns null and
        /// gcErrormessage starts with "01~".
        /// </summary>
        public DataTable getExchangesecuritycode(int tnAngleselection,int tnDatasessionid, string tcDbfalias, string tcMainstring, string tcSubstring, string tcBackend, Velmera.ldclasslibrary loVelmera)
        {
            // Empty until the query is built, so the catch block can log it whatever point the
            // failure is reached at.
            string lcSqlStatement = string.Empty;
            DataTable loTable;
            int lnLineNumber;

            try
            {
                // Applies the same connection and 64-bit process checks as getCollateraldetails,
                // with the same messages and a null return.
                if (loVelmera.gcConn.State != ConnectionState.Open)
                {
                    loVelmera.gcErrormessage = "01~Active Connection not Established. Establish using Initconnection method Active Connection Problem";
                    return null;
                }
                else if (Environment.Is64BitOperatingSystem == true && Environment.Is64BitProcess == false)
                {
                    // As in getCollateraldetails, the connection is closed here and must be opened
                    // again by the caller.
                    loVelmera.gcErrormessage = "01~64 Bit Dll is required to run on 64 bit Operating System.";
                    if (loVelmera.gcConn.State == ConnectionState.Open)
                    {
                        loVelmera.gcConn.Close();
                    }
                    return null;
                }
                else
                {
                    loTable = new DataTable();
                    lcSqlStatement = "Select Compcomb.Code as Code, ";
                    lcSqlStatement = lcSqlStatement + "      Compcomb.Exchcode as Exchcode, ";
                    lcSqlStatement = lcSqlStatement + "      Compcomb.Markettype as Markettype, ";
                    lcSqlStatement = lcSqlStatement + "      Compcomb.Stkcode as Stkcode, ";
                    lcSqlStatement = lcSqlStatement + "      Compcomb.Symbol as Symbol, ";
                    lcSqlStatement = lcSqlStatement + "      Compcomb.Series as Series, ";
                    // Every row gets a constant nOldrecord column with the value 0.
                    lcSqlStatement = lcSqlStatement + "      0 as nOldrecord ";
                    lcSqlStatement = lcSqlStatement + "From Compcomb Compcomb ";
                    // tcMainstring is appended to the statement unchanged, so it must be empty or
                    // begin with a space and an and clause to keep the SQL valid.
                    lcSqlStatement = lcSqlStatement + "     Where Compcomb.Firmnumber='" + EscapeSqlvalue(loVelmera.gcFirmnumber) + "' " + tcMainstring;
                    // Replaces loVelmera.moDataadapter with a new adapter on the shared
                    // connection, as getCollateraldetails does.
                    loVelmera.moDataadapter = new OracleDataAdapter(lcSqlStatement, loVelmera.gcConn);
                    loVelmera.moDataadapter.Fill(loTable);
                    // On success the message carries code 99 and the row count, for example
                    // "99~12" for twelve rows; an empty result gives "99~0".
                    loVelmera.gcErrormessage = "99~" + loTable.Rows.Count;
                    return loTable;
                }
            }
            catch (Exception loError)
            {
                // Line number extraction works as in getCollateraldetails and stays 0 when the
                // trace has no line information.
                lnLineNumber = 0;
                if (Regex.IsMatch(loError.StackTrace, ":line"))
                {
                    if (Regex.Match(loError.StackTrace, ":line").Index > 0)
                    {
                        lnLineNumber = Convert.ToInt32(Regex.Match(loError.StackTrace, @":line (\d+)").Groups[1].Value);
                    }
                }
                // Uses the same "01~" message layout as the other catch block, with this method's
                // name filled in through reflection.
                loVelmera.gcErrormessage = "01~Error Description : " + loError.Message + Environment.NewLine + "Method : " + System.Reflection.MethodBase.GetCurrentMethod().Name + "Line : " + lnLineNumber;
                if (loVelmera.gcConn.State == ConnectionState.Open)
                {
                    // Closing the shared connection here affects every later call made through the
                    // same loVelmera object.
                    loVelmera.gcConn.Close();
                }
                // Logged under this method's name, with the statement built so far, which is empty
                // if the failure happened during the checks.
                loVelmera.WriteToErrorLog("getExchangesecuritycode", loError.StackTrace, loVelmera.gcErrormessage, loVelmera.gcFirmnumber, loVelmera.gcUserid + loVelmera.gcLoginipaddress, lcSqlStatement);
                return null;
            }
        }
    }
}
