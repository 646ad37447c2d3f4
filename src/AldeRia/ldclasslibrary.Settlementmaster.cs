/*
 * Builds and runs one settlement-master query against the Oracle connection held by the passed-in
 * loVelmera object, and returns the rows as a DataTable. A numeric selector chooses the columns,
 * joins and filters. Filter fragments for exchange code, book type, settlement number and
 * transaction date are first gathered into one string, then spliced into a SELECT chosen by the
 * selector's absolute value. Results and errors go back through loVelmera: gcErrormessage gets a
 * two-character status prefix, "99~" plus the row count on success or "01~" plus text on failure,
 * and every failure returns null. Every failure path after the bitness check closes gcConn if it
 * is open, while the success path leaves the connection's state alone. The adapter used is also
 * left on loVelmera.moDataadapter.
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
        /// Empty tcExchangecode or tcBooktypecode means "no filter on that column", though some
        /// selectors reject empties. tnSettlement is only used by signed selector 5, by case 10 and
        /// in one error message. tdTransactiondate drives the open/close date window.
        /// tnDatasessionid is only forwarded to getbooktypelookup when a lookup for the error
        /// message is needed. Callers must read gcErrormessage rather than rely on the return value
        /// alone, because selector 60 can return an empty table as success.
        /// </summary>
        public DataTable getSettlementmaster(int tnDatasessionid, int tnAngleselection, string tcExchangecode,
                                                    string tcBooktypecode, int tnSettlement, DateTime tdTransactiondate,
                                                    Velmera.ldclasslibrary loVelmera)
        {
            // The bitness check runs only on a 64-bit operating system; there a 32-bit process
            // gets "01~" and null before any SQL is built. This return sits outside the try, so
            // gcConn is not touched and nothing is logged. On a 32-bit operating system the check
            // is skipped entirely.
            if (Environment.Is64BitOperatingSystem == true)
            {
                if (Environment.Is64BitProcess == false)
                {
                    loVelmera.gcErrormessage = "01~64 Bit Dll is required to run on 64 bit Operating System.";
                    return null;
                }
            }

            // Declared outside the try so the catch can log whatever SQL had been built when the
            // exception happened. It stays empty if the exception comes before the switch, or if
            // the selector's absolute value matches no case.
            string lcSqlstring = string.Empty;
            // Created up front so the adapter can fill it. On success it is returned as is, and
            // with selector 60 it may come back with zero rows.
            DataTable loSettlementtable = new DataTable();
            string lcTempstring;
            // Only used on the no-rows path, to fetch a group name for the error text.
            DataTable loBooktypetable;
            // Stays 0 unless the catch finds a line marker in the exception's stack trace.
            int lnLinenumber;
            try
            {
                // Accumulates WHERE conditions that each begin with " and". Every query text ends
                // its base condition with either "Where 1=1" or the firm-number test, so the
                // fragments can be appended without tracking which one comes first.
                lcTempstring = string.Empty;
                // Only string.Empty is tested, so a null code counts as given and its placeholder
                // is still written. The :cExchangecode placeholder is later given a value under
                // this same test.
                if (tcExchangecode != string.Empty)
                {
                    lcTempstring = " and Settle.Exchcode=:cExchangecode ";
                }
                if (tcBooktypecode != string.Empty)
                {
                    // The selector test is signed, so only +7 with book type "NN" also accepts
                    // rows whose group code is 'RN'. The parentheses keep the OR inside one AND
                    // term. Without them, 'RN' rows would match regardless of the exchange and
                    // date conditions. For example, +7 with both codes given begins " and
                    // Settle.Exchcode=:cExchangecode  and (Settle.Groupcode=:cBooktypecode  or
                    // Settle.Groupcode='RN') ".
                    if (tnAngleselection == 7 && tcBooktypecode == "NN")
                    {
                        lcTempstring = lcTempstring + " and (Settle.Groupcode=:cBooktypecode" +
                                                            "  or Settle.Groupcode='RN') ";
                    }
                    else
                        lcTempstring = lcTempstring + " and Settle.Groupcode=:cBooktypecode ";
                }

                // Selector 10 needs both codes. Although the message names Settlement too, only
                // the two codes are tested here, and a negative -10 skips this check even though
                // it later runs the same case 10 query.
                if ((tcExchangecode == string.Empty || tcBooktypecode == string.Empty) && tnAngleselection == 10)
                {
                    loVelmera.gcErrormessage = "01~ Exchange , Booktype and Settlement cannot be left empty ";
                    if (loVelmera.gcConn.State == ConnectionState.Open)
                    {
                        loVelmera.gcConn.Close();
                    }
                    return null;
                }

                // Only these signed selectors get the settlement or date filters below. Selectors
                // 1, 2, 3, 4, 10, any negative value and anything else skip this block, so they
                // are filtered only by the exchange and book type fragments plus what their own
                // case adds.
                if (tnAngleselection == 5 || tnAngleselection == 6 || tnAngleselection == 7 || tnAngleselection == 8 ||
                    tnAngleselection == 9 || tnAngleselection == 99 || tnAngleselection == 11 ||
                    tnAngleselection == 60 || tnAngleselection == 88 || tnAngleselection == 89 || tnAngleselection == 98 ||
                    tnAngleselection == 509 || tnAngleselection == 61)
                {
                    // Selector 5 narrows to one settlement number, but only when both codes are
                    // given. The number is concatenated as an integer literal, so tnSettlement 12
                    // adds " and Settle.Vallan=12 ".
                    if (tnAngleselection == 5)
                    {
                        if (tcExchangecode != string.Empty && tcBooktypecode != string.Empty)
                        {
                            lcTempstring = lcTempstring + " and Settle.Vallan=" + tnSettlement + " ";
                        }
                    }
                    else
                    {
                        // When both codes are given, keeps settlements whose open-to-close window
                        // contains the transaction date: Op_date on or before it and Cl_date on or
                        // after it. The date is written as a literal through to_date with the same
                        // 'dd/MM/yyyy' mask used to format it.
                        if (tcExchangecode != string.Empty && tcBooktypecode != string.Empty)
                        {
                            lcTempstring = lcTempstring + " and Settle.Op_date <=to_date('" +
                                            tdTransactiondate.ToString("dd/MM/yyyy") + "', 'dd/MM/yyyy') ";
                            lcTempstring = lcTempstring + " and Settle.Cl_date >=to_date('" +
                                            tdTransactiondate.ToString("dd/MM/yyyy") + "', 'dd/MM/yyyy') ";
                        }

                        // Of the selectors in this branch, only 6, 7, 8 and 60 pass this test. The
                        // rest (9, 99, 11, 88, 89, 98, 509, 61) go to the else below.
                        if (tnAngleselection != 9 && tnAngleselection != 99 && tnAngleselection != 11 &&
                            tnAngleselection != 88 && tnAngleselection != 89 && tnAngleselection != 98 &&
                            tnAngleselection != 509 && tnAngleselection != 61)
                        {
                            // Selector 7 excludes the four group codes YA, YF, FU and FB, while 6,
                            // 8 and 60 keep only those four. In both arms the date window is
                            // appended again without checking the codes, so these selectors are
                            // always date-bounded even when a code is empty. When both codes were
                            // given, the same two date conditions appear twice, which selects the
                            // same rows.
                            if (tnAngleselection == 7)
                            {
                                lcTempstring = lcTempstring +
                                                " and Settle.Groupcode!='YA' and Settle.Groupcode!='YF' and Settle.Groupcode!='FU' and Settle.Groupcode!='FB' ";

                                lcTempstring = lcTempstring + " and Settle.Op_date <=to_date('" +
                                                tdTransactiondate.ToString("dd/MM/yyyy") + "', 'dd/MM/yyyy') ";

                                lcTempstring = lcTempstring + " and Settle.Cl_date >=to_date('" +
                                                tdTransactiondate.ToString("dd/MM/yyyy") + "', 'dd/MM/yyyy') ";
                            }
                            else
                            {
                                // Used by 6, 8 and 60. The OR list is wrapped in parentheses so it
                                // forms one AND term alongside the date conditions.
                                lcTempstring = lcTempstring +
                                                " and (Settle.Groupcode='YA' or Settle.Groupcode='YF' or Settle.Groupcode='FU' or Settle.Groupcode='FB') ";
                                lcTempstring = lcTempstring + " and Settle.Op_date <=to_date('" +
                                                tdTransactiondate.ToString("dd/MM/yyyy") + "', 'dd/MM/yyyy') ";
                                lcTempstring = lcTempstring + " and Settle.Cl_date >=to_date('" +
                                                tdTransactiondate.ToString("dd/MM/yyyy") + "', 'dd/MM/yyyy') ";
                            }
                        }
                        else
                        {
                            // Selector 11 passes a row if either it is within the date window with
                            // group code OU, TE, DL or FU, or it opened exactly on the transaction
                            // date. The two opening parentheses are closed after the group list
                            // and after the last to_date, so the whole OR stays a single AND term.
                            if (tnAngleselection == 11)
                            {
                                // When both codes were given, the plain window added earlier is
                                // also in force. The "opened on the date" arm then still needs
                                // Cl_date on or after the date, which leaves only the
                                // window-plus-group arm as the extra restriction.
                                lcTempstring = lcTempstring + " and ((Settle.Op_date <=to_date('" +
                                                tdTransactiondate.ToString("dd/MM/yyyy") + "', 'dd/MM/yyyy') ";
                                lcTempstring = lcTempstring + " and Settle.Cl_date >=to_date('" +
                                                tdTransactiondate.ToString("dd/MM/yyyy") + "', 'dd/MM/yyyy') ";
                                lcTempstring =
                                    lcTempstring + " and Settle.Groupcode in ('OU','TE','DL','FU')) or ";
                                lcTempstring = lcTempstring + " Settle.Op_date=to_date('" +
                                                tdTransactiondate.ToString("dd/MM/yyyy") + "', 'dd/MM/yyyy')) ";
                            }
                            else if (tnAngleselection == 61)
                            {
                                // Selector 61 gets the plain date window whatever the codes are.
                                // When both codes are given, these conditions repeat the ones
                                // added earlier.
                                lcTempstring = lcTempstring + " and Settle.Op_date <=to_date('" +
                                                tdTransactiondate.ToString("dd/MM/yyyy") + "', 'dd/MM/yyyy') ";
                                lcTempstring = lcTempstring + " and Settle.Cl_date >=to_date('" +
                                                tdTransactiondate.ToString("dd/MM/yyyy") + "', 'dd/MM/yyyy') ";
                            }
                            else
                            {
                                // Selectors 9, 99, 88, 89, 98 and 509 share selector 11's compound
                                // condition: in the window with group code OU, TE, DL or FU, or
                                // opened exactly on the date.
                                lcTempstring = lcTempstring + " and ((Settle.Op_date <=to_date('" +
                                                tdTransactiondate.ToString("dd/MM/yyyy") + "', 'dd/MM/yyyy') ";
                                lcTempstring = lcTempstring + " and Settle.Cl_date >=to_date('" +
                                                tdTransactiondate.ToString("dd/MM/yyyy") + "', 'dd/MM/yyyy') ";
                                lcTempstring =
                                    lcTempstring + " and Settle.Groupcode in ('OU','TE','DL','FU')) or ";
                                lcTempstring = lcTempstring + " Settle.Op_date=to_date('" +
                                                tdTransactiondate.ToString("dd/MM/yyyy") + "', 'dd/MM/yyyy')) ";
                            }
                        }
                    }

                    // Among the listed selectors, only 5, 6 and 60 reach this error, so those
                    // three require both codes while the rest accept a missing code. The check
                    // comes after the fragments are built, but the early return discards them, so
                    // the order has no effect on the result.
                    if ((tcExchangecode == string.Empty || tcBooktypecode == string.Empty) &&
                        tnAngleselection != 7 && tnAngleselection != 8 && tnAngleselection != 9 &&
                        tnAngleselection != 99 && tnAngleselection != 11 && tnAngleselection != 88 &&
                        tnAngleselection != 89 && tnAngleselection != 98 && tnAngleselection != 509 &&
                        tnAngleselection != 61)
                    {
                        loVelmera.gcErrormessage =
                            "01~ Exchange , Booktype and Settlement cannot be left empty ";
                        if (loVelmera.gcConn.State == ConnectionState.Open)
                        {
                            loVelmera.gcConn.Close();
                        }
                        return null;
                    }
                }

                // The switch uses the absolute value, so a negative selector runs the same query
                // as its positive, while every signed test above and below sees the negative
                // value. For example, -11 skips the date filters yet lands in the shared case,
                // where the signed test then adds Vallan!=0. Values with no case here, such as 0
                // or 12, leave lcSqlstring empty.
                switch (Math.Abs(tnAngleselection))
                {
                    case 1:
                        // Selector 1 reads Settle alone: no Exchange join, no firm-number
                        // restriction and no ORDER BY, so rows from every firm come back in an
                        // order the database chooses.
                        lcSqlstring = lcSqlstring + "Select Settle.Firmnumber as Firmnumber, ";
                        lcSqlstring = lcSqlstring + "       Settle.Exchcode as Exchcode, ";
                        lcSqlstring = lcSqlstring + "       Settle.Groupname as Groupname, ";
                        lcSqlstring = lcSqlstring + "       Settle.Groupcode as Groupcode,";
                        lcSqlstring = lcSqlstring + "       Settle.Vallan as Vallan, ";
                        lcSqlstring = lcSqlstring + "       Settle.Op_date as Op_date, ";
                        lcSqlstring = lcSqlstring + "       Settle.Cl_date as Cl_date, ";
                        lcSqlstring = lcSqlstring + "       Settle.cClearexchcode as cClearexchcode, ";
                        lcSqlstring = lcSqlstring + "       Settle.cClearbooktype as cClearbooktype, ";
                        lcSqlstring = lcSqlstring +
                                            "       Settle.cClearbooktypecode as cClearbooktypecode, ";
                        lcSqlstring = lcSqlstring + "       Settle.nClearvallan as nClearvallan ";
                        lcSqlstring = lcSqlstring + "From Settle Settle ";
                        // "1=1" gives the " and"-prefixed fragments something to attach to when
                        // there is no firm condition.
                        lcSqlstring = lcSqlstring + "     Where 1=1 " + lcTempstring;
                        // Excludes rows whose Vallan is 0.
                        lcSqlstring = lcSqlstring + "       and Settle.Vallan!=0 ";
                        break;
                    case 2:
                    case 3:
                    case 4:
                    case 5:
                    case 6:
                    case 7:
                    case 8:
                    case 9:
                    case 11:
                    case 60:
                    case 61:
                        // Shared query for 2–9, 11, 60 and 61. It adds the exchange's Operation,
                        // Wapoperation and cSegmentPermitted columns through a join with Exchange,
                        // and returns the full set of Settle columns including the pay-in/pay-out
                        // dates, batch numbers and clearing fields.
                        lcSqlstring = lcSqlstring + "Select Settle.Exchcode as Exchcode, ";
                        lcSqlstring = lcSqlstring + "       Exchange.Operation as Operation, ";
                        lcSqlstring = lcSqlstring + "       Exchange.Wapoperation as Wapoperation, ";
                        lcSqlstring = lcSqlstring +
                                            "       Exchange.cSegmentPermitted as cSegmentPermitted, ";
                        lcSqlstring = lcSqlstring + "       Settle.Groupname as Groupname, ";
                        lcSqlstring = lcSqlstring + "       Settle.Groupcode as Groupcode, ";
                        lcSqlstring = lcSqlstring + "       Settle.Vallan as Vallan,";
                        lcSqlstring = lcSqlstring + "       Settle.Settlevallan as Settlevallan, ";
                        lcSqlstring = lcSqlstring + "       Settle.Op_date as Op_date, ";
                        lcSqlstring = lcSqlstring + "       Settle.Cl_date as Cl_date, ";
                        lcSqlstring = lcSqlstring + "       Settle.Payin_date_s as Payin_date_s, ";
                        lcSqlstring = lcSqlstring + "       Settle.Payout_date_s as Payout_date_s, ";
                        lcSqlstring = lcSqlstring + "       Settle.Payin_date_f as Payin_date_f, ";
                        lcSqlstring = lcSqlstring + "       Settle.Payout_date_f as Payout_date_f, ";
                        lcSqlstring = lcSqlstring + "       Settle.Billprocessed as Billprocessed, ";
                        lcSqlstring = lcSqlstring + "       Settle.Setasdefault as Setasdefault, ";
                        lcSqlstring = lcSqlstring + "       Settle.Setvallan1 as Setvallan1, ";
                        lcSqlstring = lcSqlstring + "       Settle.Setvallan2 as Setvallan2, ";
                        lcSqlstring = lcSqlstring + "       Settle.Setvallan3 as Setvallan3, ";
                        lcSqlstring = lcSqlstring + "       Settle.Setvallan4 as Setvallan4, ";
                        lcSqlstring = lcSqlstring + "       Settle.Setvallan5 as Setvallan5, ";
                        lcSqlstring = lcSqlstring + "       Settle.Payauto as Payauto, ";
                        lcSqlstring = lcSqlstring +
                                            "       Settle.Contractprocessed as Contractprocessed, ";
                        lcSqlstring = lcSqlstring + "       Settle.nClichnbatchno as nClichnbatchno, ";
                        lcSqlstring = lcSqlstring + "       Settle.nCpdealbatchno as nCpdealbatchno, ";
                        lcSqlstring = lcSqlstring + "       Settle.nOtrbatchno as nOtrbatchno, ";
                        lcSqlstring = lcSqlstring + "       Settle.n6a7abatchno as n6a7abatchno, ";
                        lcSqlstring = lcSqlstring + "       Settle.cClearexchcode as cClearexchcode, ";
                        lcSqlstring = lcSqlstring + "       Settle.cClearbooktype as cClearbooktype, ";
                        lcSqlstring = lcSqlstring +
                                            "       Settle.cClearbooktypecode as cClearbooktypecode, ";
                        lcSqlstring = lcSqlstring + "       Settle.nClearvallan as nClearvallan ";
                        lcSqlstring = lcSqlstring + "From Settle Settle,Exchange Exchange ";
                        // Restricts to the current firm. The firm number from loVelmera is
                        // concatenated as a quoted literal rather than bound, and lcTempstring
                        // follows straight after it.
                        lcSqlstring = lcSqlstring + "     Where Settle.Firmnumber='" +
                                            loVelmera.gcFirmnumber + "' " + lcTempstring + " ";
                        // Inner join with Exchange on firm and code, so a Settle row with no
                        // matching Exchange row is dropped.
                        lcSqlstring = lcSqlstring +
                                            "       and Settle.Firmnumber=Exchange.Firmnumber ";
                        lcSqlstring = lcSqlstring + "       and Settle.Exchcode=Exchange.Code ";
                        // Only signed +11 keeps rows whose Vallan is 0. Every other selector in
                        // this case, including -11, gets Vallan!=0.
                        if (tnAngleselection != 11)
                        {
                            lcSqlstring = lcSqlstring + "       and Settle.Vallan!=0 ";
                        }

                        // Sorted by exchange code, then group name, then Vallan. This ordering is
                        // shared by every case except selector 1.
                        lcSqlstring = lcSqlstring + "Order by ";
                        lcSqlstring = lcSqlstring + "      Settle.Exchcode, ";
                        lcSqlstring = lcSqlstring + "      Settle.Groupname, ";
                        lcSqlstring = lcSqlstring + "      Settle.Vallan";
                        break;
                    case 10:
                        // Selector 10 returns the same columns as the shared case but targets one
                        // exact settlement.
                        lcSqlstring = lcSqlstring + "Select Settle.Exchcode as Exchcode, ";
                        lcSqlstring = lcSqlstring + "       Exchange.Operation as Operation, ";
                        lcSqlstring = lcSqlstring + "       Exchange.Wapoperation as Wapoperation, ";
                        lcSqlstring = lcSqlstring +
                                            "       Exchange.cSegmentPermitted as cSegmentPermitted, ";
                        lcSqlstring = lcSqlstring + "       Settle.Groupname as Groupname, ";
                        lcSqlstring = lcSqlstring + "       Settle.Groupcode as Groupcode, ";
                        lcSqlstring = lcSqlstring + "       Settle.Vallan as Vallan,";
                        lcSqlstring = lcSqlstring + "       Settle.Settlevallan as Settlevallan, ";
                        lcSqlstring = lcSqlstring + "       Settle.Op_date as Op_date, ";
                        lcSqlstring = lcSqlstring + "       Settle.Cl_date as Cl_date, ";
                        lcSqlstring = lcSqlstring + "       Settle.Payin_date_s as Payin_date_s, ";
                        lcSqlstring = lcSqlstring + "       Settle.Payout_date_s as Payout_date_s, ";
                        lcSqlstring = lcSqlstring + "       Settle.Payin_date_f as Payin_date_f, ";
                        lcSqlstring = lcSqlstring + "       Settle.Payout_date_f as Payout_date_f, ";
                        lcSqlstring = lcSqlstring + "       Settle.Billprocessed as Billprocessed, ";
                        lcSqlstring = lcSqlstring + "       Settle.Setasdefault as Setasdefault, ";
                        lcSqlstring = lcSqlstring + "       Settle.Setvallan1 as Setvallan1, ";
                        lcSqlstring = lcSqlstring + "       Settle.Setvallan2 as Setvallan2, ";
                        lcSqlstring = lcSqlstring + "       Settle.Setvallan3 as Setvallan3, ";
                        lcSqlstring = lcSqlstring + "       Settle.Setvallan4 as Setvallan4, ";
                        lcSqlstring = lcSqlstring + "       Settle.Setvallan5 as Setvallan5, ";
                        lcSqlstring = lcSqlstring + "       Settle.Payauto as Payauto, ";
                        lcSqlstring = lcSqlstring +
                                            "       Settle.Contractprocessed as Contractprocessed, ";
                        lcSqlstring = lcSqlstring + "       Settle.nClichnbatchno as nClichnbatchno, ";
                        lcSqlstring = lcSqlstring + "       Settle.nCpdealbatchno as nCpdealbatchno, ";
                        lcSqlstring = lcSqlstring + "       Settle.nOtrbatchno as nOtrbatchno, ";
                        lcSqlstring = lcSqlstring + "       Settle.n6a7abatchno as n6a7abatchno, ";
                        lcSqlstring = lcSqlstring + "       Settle.cClearexchcode as cClearexchcode, ";
                        lcSqlstring = lcSqlstring + "       Settle.cClearbooktype as cClearbooktype, ";
                        lcSqlstring = lcSqlstring +
                                            "       Settle.cClearbooktypecode as cClearbooktypecode, ";
                        lcSqlstring = lcSqlstring + "       Settle.nClearvallan as nClearvallan ";
                        lcSqlstring = lcSqlstring + "From Settle Settle,Exchange Exchange ";
                        lcSqlstring = lcSqlstring + "     Where Settle.Firmnumber='" +
                                            loVelmera.gcFirmnumber + "' " + lcTempstring + " ";
                        lcSqlstring = lcSqlstring +
                                            "       and Settle.Firmnumber=Exchange.Firmnumber ";
                        lcSqlstring = lcSqlstring + "       and Settle.Exchcode=Exchange.Code ";
                        // This replaces the Vallan!=0 test. A tnSettlement of 0 would therefore
                        // match only rows whose Vallan is 0, and 5 matches only Vallan 5.
                        lcSqlstring = lcSqlstring + "       and Settle.Vallan=" + tnSettlement + " ";
                        lcSqlstring = lcSqlstring + "Order by ";
                        lcSqlstring = lcSqlstring + "      Settle.Exchcode, ";
                        lcSqlstring = lcSqlstring + "      Settle.Groupname, ";
                        lcSqlstring = lcSqlstring + "      Settle.Vallan";
                        break;
                    case 509:
                        // Selector 509 has the same columns and join as the shared case but no
                        // firm-number condition, so it can return settlements of every firm. Each
                        // row is still joined to the Exchange row of its own firm.
                        lcSqlstring = lcSqlstring + "Select Settle.Exchcode as Exchcode, ";
                        lcSqlstring = lcSqlstring + "       Exchange.Operation as Operation, ";
                        lcSqlstring = lcSqlstring + "       Exchange.Wapoperation as Wapoperation, ";
                        lcSqlstring = lcSqlstring +
                                            "       Exchange.cSegmentPermitted as cSegmentPermitted, ";
                        lcSqlstring = lcSqlstring + "       Settle.Groupname as Groupname, ";
                        lcSqlstring = lcSqlstring + "       Settle.Groupcode as Groupcode, ";
                        lcSqlstring = lcSqlstring + "       Settle.Vallan as Vallan,";
                        lcSqlstring = lcSqlstring + "       Settle.Settlevallan as Settlevallan, ";
                        lcSqlstring = lcSqlstring + "       Settle.Op_date as Op_date, ";
                        lcSqlstring = lcSqlstring + "       Settle.Cl_date as Cl_date, ";
                        lcSqlstring = lcSqlstring + "       Settle.Payin_date_s as Payin_date_s, ";
                        lcSqlstring = lcSqlstring + "       Settle.Payout_date_s as Payout_date_s, ";
                        lcSqlstring = lcSqlstring + "       Settle.Payin_date_f as Payin_date_f, ";
                        lcSqlstring = lcSqlstring + "       Settle.Payout_date_f as Payout_date_f, ";
                        lcSqlstring = lcSqlstring + "       Settle.Billprocessed as Billprocessed, ";
                        lcSqlstring = lcSqlstring + "       Settle.Setasdefault as Setasdefault, ";
                        lcSqlstring = lcSqlstring + "       Settle.Setvallan1 as Setvallan1, ";
                        lcSqlstring = lcSqlstring + "       Settle.Setvallan2 as Setvallan2, ";
                        lcSqlstring = lcSqlstring + "       Settle.Setvallan3 as Setvallan3, ";
                        lcSqlstring = lcSqlstring + "       Settle.Setvallan4 as Setvallan4, ";
                        lcSqlstring = lcSqlstring + "       Settle.Setvallan5 as Setvallan5, ";
                        lcSqlstring = lcSqlstring + "       Settle.Payauto as Payauto, ";
                        lcSqlstring = lcSqlstring +
                                            "       Settle.Contractprocessed as Contractprocessed, ";
                        lcSqlstring = lcSqlstring + "       Settle.nClichnbatchno as nClichnbatchno, ";
                        lcSqlstring = lcSqlstring + "       Settle.nCpdealbatchno as nCpdealbatchno, ";
                        lcSqlstring = lcSqlstring + "       Settle.nOtrbatchno as nOtrbatchno, ";
                        lcSqlstring = lcSqlstring + "       Settle.n6a7abatchno as n6a7abatchno, ";
                        lcSqlstring = lcSqlstring + "       Settle.cClearexchcode as cClearexchcode, ";
                        lcSqlstring = lcSqlstring + "       Settle.cClearbooktype as cClearbooktype, ";
                        lcSqlstring = lcSqlstring +
                                            "       Settle.cClearbooktypecode as cClearbooktypecode, ";
                        lcSqlstring = lcSqlstring + "       Settle.nClearvallan as nClearvallan ";
                        lcSqlstring = lcSqlstring + "From Settle Settle,Exchange Exchange ";
                        // No firm condition here; "1=1" just anchors the appended fragments.
                        lcSqlstring = lcSqlstring + "     Where 1=1 " + lcTempstring + " ";
                        lcSqlstring = lcSqlstring +
                                            "       and Settle.Firmnumber=Exchange.Firmnumber ";
                        lcSqlstring = lcSqlstring + "       and Settle.Exchcode=Exchange.Code ";
                        // Inside this case the selector is 509 or -509, so this test always passes
                        // and Vallan!=0 is always appended.
                        if (tnAngleselection != 11)
                        {
                            lcSqlstring = lcSqlstring + "       and Settle.Vallan!=0 ";
                        }

                        lcSqlstring = lcSqlstring + "Order by ";
                        lcSqlstring = lcSqlstring + "      Settle.Exchcode, ";
                        lcSqlstring = lcSqlstring + "      Settle.Groupname, ";
                        lcSqlstring = lcSqlstring + "      Settle.Vallan";
                        break;
                    case 98:
                        // Selector 98 adds the exchange-parameters flag cMainmember, which Nvl
                        // turns into 'N' when no parameters row matches the firm, exchange and
                        // financial year.
                        lcSqlstring = lcSqlstring + "Select Settle.Exchcode as Exchcode, ";
                        lcSqlstring = lcSqlstring + "       Exchange.Operation as Operation, ";
                        lcSqlstring = lcSqlstring + "       Exchange.Wapoperation as Wapoperation, ";
                        lcSqlstring = lcSqlstring +
                                            "       Exchange.cSegmentPermitted as cSegmentPermitted, ";
                        lcSqlstring = lcSqlstring + "       Settle.Groupname as Groupname, ";
                        lcSqlstring = lcSqlstring + "       Settle.Groupcode as Groupcode, ";
                        lcSqlstring = lcSqlstring + "       Settle.Vallan as Vallan,";
                        lcSqlstring = lcSqlstring + "       Settle.Settlevallan as Settlevallan, ";
                        lcSqlstring = lcSqlstring + "       Settle.Op_date as Op_date, ";
                        lcSqlstring = lcSqlstring + "       Settle.Cl_date as Cl_date, ";
                        lcSqlstring = lcSqlstring + "       Settle.Payin_date_s as Payin_date_s, ";
                        lcSqlstring = lcSqlstring + "       Settle.Payout_date_s as Payout_date_s, ";
                        lcSqlstring = lcSqlstring + "       Settle.Payin_date_f as Payin_date_f, ";
                        lcSqlstring = lcSqlstring + "       Settle.Payout_date_f as Payout_date_f, ";
                        lcSqlstring = lcSqlstring + "       Settle.Billprocessed as Billprocessed, ";
                        lcSqlstring = lcSqlstring + "       Settle.Setasdefault as Setasdefault, ";
                        lcSqlstring = lcSqlstring + "       Settle.Setvallan1 as Setvallan1, ";
                        lcSqlstring = lcSqlstring + "       Settle.Setvallan2 as Setvallan2, ";
                        lcSqlstring = lcSqlstring + "       Settle.Setvallan3 as Setvallan3, ";
                        lcSqlstring = lcSqlstring + "       Settle.Setvallan4 as Setvallan4, ";
                        lcSqlstring = lcSqlstring + "       Settle.Setvallan5 as Setvallan5, ";
                        lcSqlstring = lcSqlstring + "       Settle.Payauto as Payauto, ";
                        lcSqlstring = lcSqlstring +
                                            "       Settle.Contractprocessed as Contractprocessed, ";
                        lcSqlstring = lcSqlstring + "       Settle.nClichnbatchno as nClichnbatchno, ";
                        lcSqlstring = lcSqlstring + "       Settle.nCpdealbatchno as nCpdealbatchno, ";
                        lcSqlstring = lcSqlstring + "       Settle.nOtrbatchno as nOtrbatchno, ";
                        lcSqlstring = lcSqlstring + "       Settle.n6a7abatchno as n6a7abatchno, ";
                        lcSqlstring = lcSqlstring +
                                            "       Nvl(tblExchangeparameters.cMainmember,'N') as cMainmember, ";
                        lcSqlstring = lcSqlstring + "       Settle.cClearexchcode as cClearexchcode, ";
                        lcSqlstring = lcSqlstring + "       Settle.cClearbooktype as cClearbooktype, ";
                        lcSqlstring = lcSqlstring +
                                            "       Settle.cClearbooktypecode as cClearbooktypecode, ";
                        lcSqlstring = lcSqlstring + "       Settle.nClearvallan as nClearvallan ";
                        // tblExchangeparameters is joined with Oracle's (+) outer-join marker on
                        // every condition, so Settle rows without a parameters row are kept.
                        lcSqlstring =
                            lcSqlstring +
                            "From Settle Settle,Exchange Exchange,tblExchangeparameters tblExchangeparameters ";
                        lcSqlstring = lcSqlstring + "     Where Settle.Firmnumber='" +
                                            loVelmera.gcFirmnumber + "' " + lcTempstring + " ";
                        lcSqlstring = lcSqlstring +
                                            "           and Settle.Firmnumber=Exchange.Firmnumber ";
                        lcSqlstring = lcSqlstring + "           and Settle.Exchcode=Exchange.Code ";
                        lcSqlstring = lcSqlstring + "           and Settle.Vallan!=0 ";
                        lcSqlstring =
                            lcSqlstring +
                            "           and Settle.Firmnumber=tblExchangeparameters.cFirmnumber (+) ";
                        lcSqlstring =
                            lcSqlstring +
                            "           and Settle.Exchcode=tblExchangeparameters.cExchangecode (+) ";
                        // The (+) on cFayear keeps the year test inside the outer join. Written as
                        // a plain filter, it would drop the Settle rows that have no parameters
                        // row for that year. The year comes from loVelmera as a quoted literal.
                        lcSqlstring = lcSqlstring + "           and tblExchangeparameters.cFayear(+) = '" +
                                            loVelmera.gcFinancialyear + "' ";
                        lcSqlstring = lcSqlstring + "Order by ";
                        lcSqlstring = lcSqlstring + "      Settle.Exchcode, ";
                        lcSqlstring = lcSqlstring + "      Settle.Groupname, ";
                        lcSqlstring = lcSqlstring + "      Settle.Vallan";
                        break;
                    case 88:
                        // Selector 88 inner-joins Sauda on firm, exchange, group code to Egroup,
                        // and Vallan. Only settlements with at least one matching Sauda row are
                        // returned. Distinct collapses the repeated rows that several Sauda rows
                        // for one settlement would otherwise produce, since no Sauda column is
                        // selected.
                        lcSqlstring = lcSqlstring + "Select Distinct ";
                        lcSqlstring = lcSqlstring + "       Settle.Exchcode as Exchcode, ";
                        lcSqlstring = lcSqlstring + "       Exchange.Operation as Operation, ";
                        lcSqlstring = lcSqlstring + "       Exchange.Wapoperation as Wapoperation, ";
                        lcSqlstring = lcSqlstring +
                                            "       Exchange.cSegmentPermitted as cSegmentPermitted, ";
                        lcSqlstring = lcSqlstring + "       Settle.Groupname as Groupname, ";
                        lcSqlstring = lcSqlstring + "       Settle.Groupcode as Groupcode, ";
                        lcSqlstring = lcSqlstring + "       Settle.Vallan as Vallan,";
                        lcSqlstring = lcSqlstring + "       Settle.Settlevallan as Settlevallan, ";
                        lcSqlstring = lcSqlstring + "       Settle.Op_date as Op_date, ";
                        lcSqlstring = lcSqlstring + "       Settle.Cl_date as Cl_date, ";
                        lcSqlstring = lcSqlstring + "       Settle.Payin_date_s as Payin_date_s, ";
                        lcSqlstring = lcSqlstring + "       Settle.Payout_date_s as Payout_date_s, ";
                        lcSqlstring = lcSqlstring + "       Settle.Payin_date_f as Payin_date_f, ";
                        lcSqlstring = lcSqlstring + "       Settle.Payout_date_f as Payout_date_f, ";
                        lcSqlstring = lcSqlstring + "       Settle.Billprocessed as Billprocessed, ";
                        lcSqlstring = lcSqlstring + "       Settle.Setasdefault as Setasdefault, ";
                        lcSqlstring = lcSqlstring + "       Settle.Setvallan1 as Setvallan1, ";
                        lcSqlstring = lcSqlstring + "       Settle.Setvallan2 as Setvallan2, ";
                        lcSqlstring = lcSqlstring + "       Settle.Setvallan3 as Setvallan3, ";
                        lcSqlstring = lcSqlstring + "       Settle.Setvallan4 as Setvallan4, ";
                        lcSqlstring = lcSqlstring + "       Settle.Setvallan5 as Setvallan5, ";
                        lcSqlstring = lcSqlstring + "       Settle.Payauto as Payauto, ";
                        lcSqlstring = lcSqlstring +
                                            "       Settle.Contractprocessed as Contractprocessed, ";
                        lcSqlstring = lcSqlstring + "       Settle.nClichnbatchno as nClichnbatchno, ";
                        lcSqlstring = lcSqlstring + "       Settle.nCpdealbatchno as nCpdealbatchno, ";
                        lcSqlstring = lcSqlstring + "       Settle.nOtrbatchno as nOtrbatchno, ";
                        lcSqlstring = lcSqlstring + "       Settle.n6a7abatchno as n6a7abatchno, ";
                        lcSqlstring = lcSqlstring + "       Settle.cClearexchcode as cClearexchcode, ";
                        lcSqlstring = lcSqlstring + "       Settle.cClearbooktype as cClearbooktype, ";
                        lcSqlstring = lcSqlstring +
                                            "       Settle.cClearbooktypecode as cClearbooktypecode, ";
                        lcSqlstring = lcSqlstring + "       Settle.nClearvallan as nClearvallan ";
                        lcSqlstring = lcSqlstring +
                                            "From Settle Settle,Exchange Exchange,Sauda Sauda ";
                        lcSqlstring = lcSqlstring + "     Where Settle.Firmnumber='" +
                                            loVelmera.gcFirmnumber + "' " + lcTempstring + " ";
                        lcSqlstring = lcSqlstring +
                                            "       and Settle.Firmnumber=Exchange.Firmnumber ";
                        lcSqlstring = lcSqlstring + "       and Settle.Exchcode=Exchange.Code ";
                        lcSqlstring = lcSqlstring +
                                            "       and Settle.Firmnumber=Sauda.Firmnumber ";
                        lcSqlstring = lcSqlstring + "       and Settle.Exchcode=Sauda.Exchcode ";
                        lcSqlstring = lcSqlstring + "       and Settle.Groupcode=Sauda.Egroup ";
                        lcSqlstring = lcSqlstring + "       and Settle.Vallan=Sauda.Vallan ";
                        // This list holds 22 group codes. Selector 89 uses the identical list with
                        // "not in", so on group code 88 and 89 cover opposite sides. A list edit
                        // has to be made in both places to keep them complementary.
                        lcSqlstring =
                            lcSqlstring +
                            "       and Settle.Groupcode in ('ML','LL','EL','MU','BF','B3','M2','M3','E6','F1','F3','F5','F7','L1','L0','T3','T4','T2','T5','T6','T7','T8') ";
                        lcSqlstring = lcSqlstring + "Order by ";
                        lcSqlstring = lcSqlstring + "      Settle.Exchcode, ";
                        lcSqlstring = lcSqlstring + "      Settle.Groupname, ";
                        lcSqlstring = lcSqlstring + "      Settle.Vallan";
                        break;
                    case 89:
                        // Selector 89 has the same columns as the shared case and excludes the
                        // listed group codes. It has neither a Sauda join nor a Vallan!=0 test, so
                        // settlements with Vallan 0 are included.
                        lcSqlstring = lcSqlstring + "Select Settle.Exchcode as Exchcode, ";
                        lcSqlstring = lcSqlstring + "       Exchange.Operation as Operation, ";
                        lcSqlstring = lcSqlstring + "       Exchange.Wapoperation as Wapoperation, ";
                        lcSqlstring = lcSqlstring +
                                            "       Exchange.cSegmentPermitted as cSegmentPermitted, ";
                        lcSqlstring = lcSqlstring + "       Settle.Groupname as Groupname, ";
                        lcSqlstring = lcSqlstring + "       Settle.Groupcode as Groupcode, ";
                        lcSqlstring = lcSqlstring + "       Settle.Vallan as Vallan,";
                        lcSqlstring = lcSqlstring + "       Settle.Settlevallan as Settlevallan, ";
                        lcSqlstring = lcSqlstring + "       Settle.Op_date as Op_date, ";
                        lcSqlstring = lcSqlstring + "       Settle.Cl_date as Cl_date, ";
                        lcSqlstring = lcSqlstring + "       Settle.Payin_date_s as Payin_date_s, ";
                        lcSqlstring = lcSqlstring + "       Settle.Payout_date_s as Payout_date_s, ";
                        lcSqlstring = lcSqlstring + "       Settle.Payin_date_f as Payin_date_f, ";
                        lcSqlstring = lcSqlstring + "       Settle.Payout_date_f as Payout_date_f, ";
                        lcSqlstring = lcSqlstring + "       Settle.Billprocessed as Billprocessed, ";
                        lcSqlstring = lcSqlstring + "       Settle.Setasdefault as Setasdefault, ";
                        lcSqlstring = lcSqlstring + "       Settle.Setvallan1 as Setvallan1, ";
                        lcSqlstring = lcSqlstring + "       Settle.Setvallan2 as Setvallan2, ";
                        lcSqlstring = lcSqlstring + "       Settle.Setvallan3 as Setvallan3, ";
                        lcSqlstring = lcSqlstring + "       Settle.Setvallan4 as Setvallan4, ";
                        lcSqlstring = lcSqlstring + "       Settle.Setvallan5 as Setvallan5, ";
                        lcSqlstring = lcSqlstring + "       Settle.Payauto as Payauto, ";
                        lcSqlstring = lcSqlstring +
                                            "       Settle.Contractprocessed as Contractprocessed, ";
                        lcSqlstring = lcSqlstring + "       Settle.nClichnbatchno as nClichnbatchno, ";
                        lcSqlstring = lcSqlstring + "       Settle.nCpdealbatchno as nCpdealbatchno, ";
                        lcSqlstring = lcSqlstring + "       Settle.nOtrbatchno as nOtrbatchno, ";
                        lcSqlstring = lcSqlstring + "       Settle.n6a7abatchno as n6a7abatchno, ";
                        lcSqlstring = lcSqlstring + "       Settle.cClearexchcode as cClearexchcode, ";
                        lcSqlstring = lcSqlstring + "       Settle.cClearbooktype as cClearbooktype, ";
                        lcSqlstring = lcSqlstring +
                                            "       Settle.cClearbooktypecode as cClearbooktypecode, ";
                        lcSqlstring = lcSqlstring + "       Settle.nClearvallan as nClearvallan ";
                        lcSqlstring = lcSqlstring + "From Settle Settle,Exchange Exchange ";
                        lcSqlstring = lcSqlstring + "     Where Settle.Firmnumber='" +
                                            loVelmera.gcFirmnumber + "' " + lcTempstring + " ";
                        lcSqlstring = lcSqlstring +
                                            "       and Settle.Firmnumber=Exchange.Firmnumber ";
                        lcSqlstring = lcSqlstring + "       and Settle.Exchcode=Exchange.Code ";
                        lcSqlstring =
                            lcSqlstring +
                            "       and Settle.Groupcode not in ('ML','LL','EL','MU','BF','B3','M2','M3','E6','F1','F3','F5','F7','L1','L0','T3','T4','T2','T5','T6','T7','T8') ";
                        lcSqlstring = lcSqlstring + "Order by ";
                        lcSqlstring = lcSqlstring + "      Settle.Exchcode, ";
                        lcSqlstring = lcSqlstring + "      Settle.Groupname, ";
                        lcSqlstring = lcSqlstring + "      Settle.Vallan";
                        break;
                    case 99:
                        // Selector 99 adds nine lock flags from tblLockdetails. Each is turned
                        // into 'N' by Nvl when the settlement has no lock row.
                        lcSqlstring = lcSqlstring + "Select Settle.Exchcode as Exchcode, ";
                        lcSqlstring = lcSqlstring + "       Exchange.Operation as Operation, ";
                        lcSqlstring = lcSqlstring + "       Exchange.Wapoperation as Wapoperation, ";
                        lcSqlstring = lcSqlstring +
                                            "       Exchange.cSegmentPermitted as cSegmentPermitted, ";
                        lcSqlstring = lcSqlstring + "       Settle.Groupname as Groupname, ";
                        lcSqlstring = lcSqlstring + "       Settle.Groupcode as Groupcode, ";
                        lcSqlstring = lcSqlstring + "       Settle.Vallan as Vallan,";
                        lcSqlstring = lcSqlstring + "       Settle.Settlevallan as Settlevallan, ";
                        lcSqlstring = lcSqlstring + "       Settle.Op_date as Op_date, ";
                        lcSqlstring = lcSqlstring + "       Settle.Cl_date as Cl_date, ";
                        lcSqlstring = lcSqlstring + "       Settle.Payin_date_s as Payin_date_s, ";
                        lcSqlstring = lcSqlstring + "       Settle.Payout_date_s as Payout_date_s, ";
                        lcSqlstring = lcSqlstring + "       Settle.Payin_date_f as Payin_date_f, ";
                        lcSqlstring = lcSqlstring + "       Settle.Payout_date_f as Payout_date_f, ";
                        lcSqlstring = lcSqlstring + "       Settle.Billprocessed as Billprocessed, ";
                        lcSqlstring = lcSqlstring + "       Settle.Setasdefault as Setasdefault, ";
                        lcSqlstring = lcSqlstring + "       Settle.Setvallan1 as Setvallan1, ";
                        lcSqlstring = lcSqlstring + "       Settle.Setvallan2 as Setvallan2, ";
                        lcSqlstring = lcSqlstring + "       Settle.Setvallan3 as Setvallan3, ";
                        lcSqlstring = lcSqlstring + "       Settle.Setvallan4 as Setvallan4, ";
                        lcSqlstring = lcSqlstring + "       Settle.Setvallan5 as Setvallan5, ";
                        lcSqlstring = lcSqlstring + "       Settle.Payauto as Payauto, ";
                        lcSqlstring = lcSqlstring +
                                            "       Settle.Contractprocessed as Contractprocessed, ";
                        lcSqlstring = lcSqlstring + "       Settle.nClichnbatchno as nClichnbatchno, ";
                        lcSqlstring = lcSqlstring + "       Settle.nCpdealbatchno as nCpdealbatchno, ";
                        lcSqlstring = lcSqlstring + "       Settle.nOtrbatchno as nOtrbatchno, ";
                        lcSqlstring = lcSqlstring + "       Settle.n6a7abatchno as n6a7abatchno, ";
                        lcSqlstring = lcSqlstring +
                                            "       Nvl(tblLockdetails.cSaudafile,'N') as cSaudafile, ";
                        lcSqlstring = lcSqlstring +
                                            "       Nvl(tblLockdetails.cNodeliveryfile,'N') as cNodeliveryfile, ";
                        lcSqlstring = lcSqlstring +
                                            "       Nvl(tblLockdetails.cHavalafile,'N') as cHavalafile, ";
                        lcSqlstring = lcSqlstring +
                                            "       Nvl(tblLockdetails.cDailymarginfile,'N') as cDailymarginfile, ";
                        lcSqlstring = lcSqlstring +
                                            "       Nvl(tblLockdetails.cVolatilityfile,'N') as cVolatilityfile, ";
                        lcSqlstring = lcSqlstring + "       Nvl(tblLockdetails.cBillfile,'N') as cBillfile, ";
                        lcSqlstring = lcSqlstring +
                                            "       Nvl(tblLockdetails.cShareiofile,'N') as cShareiofile, ";
                        lcSqlstring = lcSqlstring +
                                            "       Nvl(tblLockdetails.cFinancialposting,'N') as cFinancialposting, ";
                        lcSqlstring = lcSqlstring +
                                            "       Nvl(tblLockdetails.cDematiofile,'N') as cDematiofile, ";
                        lcSqlstring = lcSqlstring + "       Settle.cClearexchcode as cClearexchcode, ";
                        lcSqlstring = lcSqlstring + "       Settle.cClearbooktype as cClearbooktype, ";
                        lcSqlstring = lcSqlstring +
                                            "       Settle.cClearbooktypecode as cClearbooktypecode, ";
                        lcSqlstring = lcSqlstring + "       Settle.nClearvallan as nClearvallan ";
                        // tblLockdetails is outer-joined with (+) on firm, exchange, book type
                        // code and Vallan, so every matching Settle row appears once per matching
                        // lock row, or once with all flags 'N' when there is none.
                        lcSqlstring = lcSqlstring +
                                            "From Settle Settle,Exchange Exchange, tblLockdetails tblLockdetails ";
                        lcSqlstring = lcSqlstring + "     Where Settle.Firmnumber='" +
                                            loVelmera.gcFirmnumber + "' " + lcTempstring + " ";
                        lcSqlstring = lcSqlstring +
                                            "       and Settle.Firmnumber=Exchange.Firmnumber ";
                        lcSqlstring = lcSqlstring + "       and Settle.Exchcode=Exchange.Code ";
                        lcSqlstring = lcSqlstring + "       and Settle.firmnumber = tblLockdetails.cfirmnumber(+) ";
                        lcSqlstring = lcSqlstring + "       and Settle.exchcode = tblLockdetails.cexchange(+) ";
                        lcSqlstring = lcSqlstring + "       and Settle.groupcode = tblLockdetails.cbooktypecode(+) ";
                        lcSqlstring = lcSqlstring + "       and Settle.vallan = tblLockdetails.nvallan(+) ";
                        lcSqlstring = lcSqlstring + "       and Settle.Vallan!=0 ";
                        lcSqlstring = lcSqlstring + "Order by ";
                        lcSqlstring = lcSqlstring + "      Settle.Exchcode, ";
                        lcSqlstring = lcSqlstring + "      Settle.Groupname, ";
                        lcSqlstring = lcSqlstring + "      Settle.Vallan";
                        break;
                }

                // The adapter is stored on loVelmera.moDataadapter, replacing whatever adapter was
                // there, and runs lcSqlstring on the shared gcConn.
                loVelmera.moDataadapter = new OracleDataAdapter(lcSqlstring, loVelmera.gcConn);
                // Name binding makes each added value reach the placeholder of the same name,
                // whatever order the placeholders appear in within the text.
                loVelmera.moDataadapter.SelectCommand.BindByName = true;
                // Values are added under the same emptiness tests that wrote the :cExchangecode
                // and :cBooktypecode placeholders, so each placeholder present has exactly one
                // value and none is added for an absent placeholder.
                if (tcExchangecode != string.Empty)
                {
                    loVelmera.moDataadapter.SelectCommand.Parameters.Add("cExchangecode", tcExchangecode);
                }
                if (tcBooktypecode != string.Empty)
                {
                    loVelmera.moDataadapter.SelectCommand.Parameters.Add("cBooktypecode", tcBooktypecode);
                }
                // Executes the query. Any exception raised while running it goes to the catch
                // below, which logs the SQL text.
                loVelmera.moDataadapter.Fill(loSettlementtable);
                // Signed +60 treats an empty result as success and returns the empty table with
                // "99~0". Every other selector, including -60, treats no rows as a failure.
                if (loSettlementtable.Rows.Count == 0 && tnAngleselection != 60)
                {
                    // With both codes given, the message names the book type's group. The group
                    // name is fetched with a Where clause whose quotes are doubled, so a quote
                    // inside the code stays within the SQL string literal.
                    if (tcExchangecode != string.Empty && tcBooktypecode != string.Empty)
                    {
                        loBooktypetable = getbooktypelookup(1, tnDatasessionid, "tblBooktype",
                                                              "Where tblBooktypelookup.cGroupcode='" + tcBooktypecode.Replace("'", "''") +
                                                              "' ", "", "Oracle", 1, loVelmera);
                        // getbooktypelookup reports through the same gcErrormessage field. Any
                        // prefix other than "99" means the lookup failed, and its own message is
                        // left in place for the caller.
                        if (loVelmera.gcErrormessage.Substring(0, 2) != "99")
                        {
                            if (loVelmera.gcConn.State == ConnectionState.Open)
                            {
                                loVelmera.gcConn.Close();
                            }
                            return null;
                        }
                        else
                        {
                            // For |6| the message shows the transaction date through the default
                            // DateTime.ToString, which includes the time. Other selectors show
                            // tnSettlement instead. Both use the trimmed Groupname of the first
                            // row the lookup returned.
                            if (Math.Abs(tnAngleselection) == 6)
                            {
                                loVelmera.gcErrormessage = "01~" + tcExchangecode + " " +
                                                         Convert.ToString(loBooktypetable.Rows[0]["Groupname"]).Trim() + " " +
                                                         tdTransactiondate.ToString() +
                                                         " does not exist in Settlement master.";
                            }
                            else
                            {
                                loVelmera.gcErrormessage = "01~" + tcExchangecode + " " +
                                                    Convert.ToString(loBooktypetable.Rows[0]["Groupname"]).Trim() +
                                                    " " + tnSettlement +
                                                    " does not exist in Settlement master.";
                            }
                            if (loVelmera.gcConn.State == ConnectionState.Open)
                            {
                                loVelmera.gcConn.Close();
                            }
                        }
                    }
                    else
                    {
                        // With a code missing, only 9, 88 and 89 append the transaction date to
                        // the message, formatted dd/MM/yyyy. The other selectors get the generic
                        // text.
                        if (tnAngleselection == 9 || tnAngleselection == 88 || tnAngleselection == 89)
                        {
                            loVelmera.gcErrormessage = "01~Settlement Details does not exist for the Criteria Selected by You. " +
                                                        tdTransactiondate.ToString("dd/MM/yyyy");
                        }
                        else
                        {
                            loVelmera.gcErrormessage =
                                "01~Settlement Details does not exist for the Criteria Selected by You.";
                        }
                        if (loVelmera.gcConn.State == ConnectionState.Open)
                        {
                            loVelmera.gcConn.Close();
                        }
                    }
                    // Both no-rows branches end here with null after setting the message and
                    // closing the connection.
                    return null;
                }
                // Success reports the row count after the "99~" prefix, so three rows give "99~3".
                // The connection's state is not changed on this path.
                loVelmera.gcErrormessage = "99~" + Convert.ToString(loSettlementtable.Rows.Count);
                return loSettlementtable;
            }
            catch (Exception ex)
            {
                // If the stack trace carries no ":line" text, or the match sits at index 0, the
                // reported line stays 0.
                lnLinenumber = 0;
                // The digits after the first ":line " are parsed as the line number.
                if (Regex.IsMatch(ex.StackTrace, ":line") && Regex.Match(ex.StackTrace, ":line").Index > 0)
                {
                    lnLinenumber =
                        Convert.ToInt32(Regex.Match(ex.StackTrace, @":line (\d+)").Groups[1].Value);
                }

                // The error text has the form "01~Error Description : <message>", a newline, then
                // "Method : getSettlementmasterLine : 0". The method name and the "Line" label run
                // together because no separator is added between them.
                loVelmera.gcErrormessage = "01~" + "Error Description : " + ex.Message + Environment.NewLine +
                                         "Method : " + MethodBase.GetCurrentMethod().Name + "Line : " + lnLinenumber;
                // Logs the stack trace, the composed message, the firm number and the SQL text
                // built so far. The SQL is empty if the exception came before the switch.
                loVelmera.WriteToErrorLog("getSettlementmaster", ex.StackTrace,
                                            loVelmera.gcErrormessage, loVelmera.gcFirmnumber,
                                            " ", lcSqlstring);
                // As on the other failure paths, closes the shared connection only when it is
                // open, then signals failure with null.
                if (loVelmera.gcConn.State == ConnectionState.Open)
                {
                    loVelmera.gcConn.Close();
                }
                return null;
            }
        }
    }
}
