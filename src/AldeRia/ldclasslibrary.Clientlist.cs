/*
 * Builds one Oracle SELECT statement from a numeric angle selection, runs it on the caller's open
 * connection and returns the rows as a DataTable. Before the query is chosen, the branch and
 * restriction settings held on the Velmera object become two SQL fragments, lcSaudalevel and
 * lcSaudatype, which only some angle cases splice in. The caller's tcMainstring and tcSubstring
 * fragments are added to the text exactly as given, at places each case chooses. A positional
 * Order by may be added afterwards. The statement is filled through an adapter kept on the Velmera
 * object, and the outcome is reported in gcErrormessage with a '99~' or '01~' prefix.
 */
using System;
using System.Data;
using System.Text.RegularExpressions;
using Oracle.ManagedDataAccess.Client;

namespace AldeRia
{
    /// <summary>
    /// <para>Returns a list of client accounts from Ldfibs. The rows are chosen by the angle selection and
    /// narrowed by the branch, family, dealer or client restrictions of the logged-in user and by the filter
    /// fragments passed in.</para>
    /// </summary>
    /// <param name="tnAngleselection">The type of client list to retrieve</param>
    /// <param name="tnDatasessionid">The data session id</param>
    /// <param name="tcDbfalias">The database alias</param>
    /// <param name="tcOrdercriteria">'FIBSACCT' or 'OOWNCODE' to order the result by fibs account or client code</param>
    /// <param name="tcMainstring">SQL filter fragment appended to the main condition</param>
    /// <param name="tcSubstring">SQL filter fragment used to refine the search</param>
    /// <param name="tcBackend">Technical ID of Backend e.g. ORACLE</param>
    /// <returns>Returns the datatable of client details, or null on error</returns>
    public partial class ldclasslibrary
    {
        /// <summary>
        /// Needs loVelmera.gcConn to be open already; the method never opens it. It closes the
        /// connection on the 64-bit mismatch path and on any exception, so after a null result the
        /// caller must reconnect before calling again. Results come back two ways: the returned
        /// table, which is null on failure, and loVelmera.gcErrormessage. The text before '~' in
        /// that message is '99' with the row count on success, or '01' with a description on
        /// failure. The angle is matched by its absolute value, so -26 builds the same statement as
        /// 26.
        /// </summary>
        public DataTable getClientlisttable(int tnAngleselection, int tnDatasessionid, string tcDbfalias, string tcOrdercriteria, string tcMainstring, string tcSubstring, string tcBackend, Velmera.ldclasslibrary loVelmera)
        {
            // lcSqlcmd is declared outside the try so the catch block can log the statement that
            // was being built or run. It starts as string.Empty, so a case that begins with +=
            // produces the same text as one that begins with a plain assignment. lcDbfalias is a
            // scratch string that some cases use to hold an optional extra condition.
            string lcSqlcmd = string.Empty, lcDbfalias;

            try
            {
                // The open-connection test comes first and leaves the connection as it is.
                // Returning null with an '01~' message here gives the caller the same result as a
                // failure caught in the catch block.
                if (loVelmera.gcConn.State != ConnectionState.Open)
                {
                    loVelmera.gcErrormessage = "01~Active Connection not Established. Establish using Initconnection method Active Connection Problem";
                    return null;
                }
                // The only combination rejected is a 32-bit process on a 64-bit operating system;
                // a 64-bit process, or any process on a 32-bit system, passes. Unlike the
                // connection test above, this path closes the open connection before it returns
                // null, so the caller has to reconnect afterwards.
                if (Environment.Is64BitOperatingSystem && (false == Environment.Is64BitProcess))
                {
                    // 64 bit Dll is required to run on 64 bit Operating System.
                    loVelmera.gcErrormessage = "01~64 Bit Dll is required to run on 64 bit Operating System.";
                    if (loVelmera.gcConn.State == ConnectionState.Open)
                    {
                        loVelmera.gcConn.Close();
                    }
                    return null;
                }

                // The table is created before the query is known and is filled only at the end. On
                // any failure the table is dropped and null is returned instead of a partly filled
                // table.
                DataTable loDataTable = new DataTable();
                // lcSaudatype collects a family, subfamily, dealer, team leader, introducer or
                // relationship restriction. lcSaudalevel collects the branch restriction and the
                // client restriction. Both start empty, so a user who does not reach the
                // restriction logic below adds nothing to any query. Cases that do not splice
                // these fragments in are unrestricted, whatever the user's settings.
                string lcSaudatype, lcSaudalevel;
                int lnIndex = 0;

                lcSaudatype = "";
                lcSaudalevel = "";

                // Restrictions apply only when gcBranchid starts with an uppercase 'T' and is not
                // exactly 'TCPIP'. An empty gcBranchid makes Substring(0, 1) throw, which sends
                // the call to the catch block and gives a null result.
                if (loVelmera.gcBranchid.Substring(0, 1) == "T" && loVelmera.gcBranchid != "TCPIP")
                {
                    // When gnSubho is 1, the restriction is built from the gaSubbranchho,
                    // gaSubbranchcode and gaSubbranchclient arrays and the filter flags. Any other
                    // value takes the else branch, which limits rows to the single gcBranchcode
                    // and ignores those arrays and all the family, dealer and client flags.
                    if (loVelmera.gnSubho == 1)
                    {
                        lnIndex = 0;
                        // The branch list becomes one parenthesised OR group. Example for a
                        // default angle: with gaSubbranchho = {"B1", "B2", ""} the result is " and
                        // ( Ldfibs.Brcode='B1'  or  Ldfibs.Brcode='B2' )". B1 is followed by a
                        // non-blank entry, so ' or ' is added. B2 is followed by a blank entry, so
                        // ')' closes the group and the loop stops. A blank entry therefore ends
                        // the list.
                        lcSaudalevel = " and (";
                        for (lnIndex = 0; lnIndex <= loVelmera.gaSubbranchho.Length - 1; lnIndex++)
                        {
                            // The branch column depends on the table that the angle's query
                            // filters. Cases 26 and 27 splice lcSaudalevel into a subquery over
                            // Sauda or Fosauda. The tblfintable angles use that table's
                            // cBranchcode. Every other angle uses Ldfibs.Brcode. If an angle moves
                            // into or out of one of these groups, this switch and the client
                            // switch further down must be changed to match the FROM list of its
                            // query.
                            switch (Math.Abs(tnAngleselection))
                            {
                                case 26:
                                    {
                                        lcSaudalevel = lcSaudalevel + " Sauda.Brcode='" + loVelmera.gaSubbranchho[lnIndex] + "' ";
                                        break;
                                    }

                                case 27:
                                    {
                                        lcSaudalevel = lcSaudalevel + " Fosauda.Brcode='" + loVelmera.gaSubbranchho[lnIndex] + "' ";
                                        break;
                                    }

                                case 8:
                                case 18:
                                case 19:
                                case 20:
                                case 21:
                                    {
                                        lcSaudalevel = lcSaudalevel + " tblfintable.cBranchcode='" + loVelmera.gaSubbranchho[lnIndex] + "' ";
                                        break;
                                    }

                                default:
                                    {
                                        lcSaudalevel = lcSaudalevel + " Ldfibs.Brcode='" + loVelmera.gaSubbranchho[lnIndex] + "' ";
                                        break;
                                    }
                            }
                            // This looks one entry ahead to choose between adding ' or ' and
                            // closing the group. When the current entry is the last element, the
                            // else branch closes the group without a break, and the loop ends on
                            // its own condition. The next entry is trimmed before the blank test,
                            // so a null element there throws and ends in the catch block.
                            if ((lnIndex + 1) <= (loVelmera.gaSubbranchho.Length - 1))
                            {
                                // Outer if logical block
                                if (string.IsNullOrEmpty(loVelmera.gaSubbranchho[lnIndex + 1].Trim()) == false)
                                {
                                    lcSaudalevel = lcSaudalevel + " or ";
                                }
                                else
                                {
                                    lcSaudalevel = lcSaudalevel + ")";
                                    // Breaking right after closing the group keeps the blank entry
                                    // and anything after it out of the SQL. Without the break, the
                                    // next pass would add a condition for the blank code after the
                                    // group had already been closed.
                                    break;
                                }
                                // Outer if logical block end                               
                            }                           
                            else
                            {
                                // Reached only while handling the last array element. The group is
                                // closed, and the for condition then ends the loop with no break
                                // needed.
                                lcSaudalevel = lcSaudalevel + ")";
                            }
                        }

                        // The family-style restriction is built only when at least one of the
                        // eight filter flags is 1. It goes into lcSaudatype, which only angles 18
                        // and 23 splice in, so for every other angle these flags have no effect on
                        // the query.
                        if ((loVelmera.gnFamilyfilter == 1) || (loVelmera.gnSubFamilyfilter == 1) || (loVelmera.gnDealerfilter == 1) || (loVelmera.gnTeamleaderfilter == 1) || (loVelmera.gnIntroducerfilter == 1) || (loVelmera.gnRelationshipfilter == 1) || (loVelmera.gnCurDealerfilter == 1) || (loVelmera.gnCrossdealerfilter == 1))
                        {
                            lnIndex = 0;
                            lcSaudatype = lcSaudatype + " and (";
                            // Each gaSubbranchcode entry is compared with one column, chosen by
                            // the first flag set in this order: family, subfamily, dealer, current
                            // dealer, dealer-or-current-dealer, team leader, introducer, and
                            // otherwise relationship manager. The outer test guarantees that some
                            // flag is 1, so the final else is reached only when the relationship
                            // flag is the one set. Example: if gnFamilyfilter and gnDealerfilter
                            // are both 1, every code is compared with Ldfibs.Family only.
                            for (lnIndex = 0; lnIndex <= loVelmera.gaSubbranchcode.Length - 1; lnIndex++)
                            {
                                if (loVelmera.gnFamilyfilter == 1)
                                    // filters records based on Family Angle
                                    lcSaudatype = lcSaudatype + " Ldfibs.Family='" + loVelmera.gaSubbranchcode[lnIndex] + "' ";
                                else if (loVelmera.gnSubFamilyfilter == 1)
                                    // filters records based on SubFamily Angle
                                    lcSaudatype = lcSaudatype + " Ldfibs.Subfamily='" + loVelmera.gaSubbranchcode[lnIndex] + "' ";
                                else if (loVelmera.gnDealerfilter == 1)
                                    // filters records based on Dealer Angle
                                    lcSaudatype = lcSaudatype + " Ldfibs.Dealercode='" + loVelmera.gaSubbranchcode[lnIndex] + "' ";
                                else if (loVelmera.gnCurDealerfilter == 1)
                                    // filters records based on Current Dealer Angle
                                    lcSaudatype = lcSaudatype + " Ldfibs.cCurDealercode='" + loVelmera.gaSubbranchcode[lnIndex] + "' ";
                                else if (loVelmera.gnCrossdealerfilter == 1)
                                    // filters records based on Dealer Or Curdealer Angle
                                    lcSaudatype = lcSaudatype + " Ldfibs.Dealercode='" + loVelmera.gaSubbranchcode[lnIndex] + "' or Ldfibs.cCurDealercode='" + loVelmera.gaSubbranchcode[lnIndex] + "' ";
                                else if (loVelmera.gnTeamleaderfilter == 1)
                                    // filters records based on Teamleader Angle
                                    lcSaudatype = lcSaudatype + " Ldfibs.cTeamleader='" + loVelmera.gaSubbranchcode[lnIndex] + "' ";
                                else if (loVelmera.gnIntroducerfilter == 1)
                                    // filters records based on Introducer Angle
                                    lcSaudatype = lcSaudatype + " Ldfibs.cIntroducercode='" + loVelmera.gaSubbranchcode[lnIndex] + "' ";
                                else
                                    // filters records based on Relationship Manager Angle
                                    lcSaudatype = lcSaudatype + " Ldfibs.cRelationshipcode='" + loVelmera.gaSubbranchcode[lnIndex] + "' ";
                                // The look-ahead works as in the branch list: a blank next entry
                                // closes the group and stops the loop, and the array end closes
                                // the group without a break. For the dealer-or-current-dealer
                                // choice, each entry adds "Dealercode=... or cCurDealercode=..."
                                // inside the same parenthesised OR group, so the whole group still
                                // acts as one list of alternatives.
                                if ((lnIndex + 1) <= (loVelmera.gaSubbranchcode.Length - 1))
                                {
                                    // Outer if logical block
                                    if (string.IsNullOrEmpty(loVelmera.gaSubbranchcode[lnIndex + 1].Trim()) == false)
                                    {
                                        lcSaudatype = lcSaudatype + " or ";
                                    }
                                    else
                                    {
                                        lcSaudatype = lcSaudatype + ")";
                                        break;
                                    }
                                    // Outer if logical block end                                   
                                }                               
                                else
                                {
                                    lcSaudatype = lcSaudatype + ")";
                                }
                            }
                        }

                        // The client list is appended to lcSaudalevel after the branch group,
                        // giving " and (branches) and (clients)". A row must therefore match one
                        // listed branch and one listed client. This list is built only when
                        // gnSubho is 1.
                        if (loVelmera.gnClientfilter == 1)
                        {
                            // filters records based on Oowncode Angle must be last filter
                            lnIndex = 0;
                            // The client group opens its own ' and ('. It relies on the branch
                            // group above already being closed, which happens either at a blank
                            // entry or at the array end.
                            lcSaudalevel = lcSaudalevel + " and (";
                            for (lnIndex = 0; lnIndex <= loVelmera.gaSubbranchclient.Length - 1; lnIndex++)
                            {
                                // The client column follows the angle in the same way as the
                                // branch column: Sauda.Oowncode for 26, Fosauda.Oowncode for 27,
                                // tblfintable.cClientcode for angles 8 and 18 to 21, and
                                // Ldfibs.Oowncode for every other angle.
                                switch (Math.Abs(tnAngleselection))
                                {
                                    case 26:
                                        {
                                            lcSaudalevel = lcSaudalevel + " Sauda.Oowncode='" + loVelmera.gaSubbranchclient[lnIndex] + "' ";
                                            break;
                                        }

                                    case 27:
                                        {
                                            lcSaudalevel = lcSaudalevel + " Fosauda.Oowncode='" + loVelmera.gaSubbranchclient[lnIndex] + "' ";
                                            break;
                                        }

                                    case 8:
                                    case 18:
                                    case 19:
                                    case 20:
                                    case 21:
                                        {
                                            lcSaudalevel = lcSaudalevel + " tblfintable.cClientcode='" + loVelmera.gaSubbranchclient[lnIndex] + "' ";
                                            break;
                                        }

                                    default:
                                        {
                                            lcSaudalevel = lcSaudalevel + " Ldfibs.Oowncode='" + loVelmera.gaSubbranchclient[lnIndex] + "' ";
                                            break;
                                        }
                                }
                                // The same look-ahead rule closes the client group. A blank entry
                                // after the last real client code keeps the remaining array slots
                                // out of the statement.
                                if ((lnIndex + 1) <= (loVelmera.gaSubbranchclient.Length - 1))
                                {
                                    // Outer if logical block
                                    if (string.IsNullOrEmpty(loVelmera.gaSubbranchclient[lnIndex + 1].Trim()) == false)
                                    {
                                        lcSaudalevel = lcSaudalevel + " or ";
                                    }
                                    else
                                    {
                                        lcSaudalevel = lcSaudalevel + ")";
                                        break;
                                    }
                                    // Outer if logical block end                                   
                                }                               
                                else
                                {
                                    lcSaudalevel = lcSaudalevel + ")";
                                }
                            }
                        }
                    }
                    else
                    {
                        // Single-branch restriction for users without the sub-branch lists.
                        // lcSaudalevel is still empty at this point, so the concatenation used for
                        // the tblfintable angles gives the same text as the plain assignments in
                        // the other cases. Example: gcBranchcode 'B1' with angle 26 gives " and
                        // Sauda.Brcode='B1'".
                        switch (Math.Abs(tnAngleselection))
                        {
                            case 26:
                                {
                                    lcSaudalevel = " and Sauda.Brcode='" + loVelmera.gcBranchcode + "'";
                                    break;
                                }

                            case 27:
                                {
                                    lcSaudalevel = " and Fosauda.Brcode='" + loVelmera.gcBranchcode + "'";
                                    break;
                                }

                            case 8:
                            case 18:
                            case 19:
                            case 20:
                            case 21:
                                {
                                    lcSaudalevel = lcSaudalevel + " and tblfintable.cBranchcode='" + loVelmera.gcBranchcode + "' ";
                                    break;
                                }

                            default:
                                {
                                    lcSaudalevel = " and Ldfibs.Brcode='" + loVelmera.gcBranchcode + "'";
                                    break;
                                }
                        }
                    }
                }
                // Each case builds the whole statement for one angle. Most cases are a Ldfibs
                // query pinned to gcFirmnumber, followed by tcMainstring, tcSubstring and
                // lcSaudalevel in an order that differs from case to case. These fragments are
                // added with no separator, so each must bring its own leading connective such as '
                // and '. An angle not listed here leaves lcSqlcmd empty, and the adapter below is
                // then given no statement text.
                switch (Math.Abs(tnAngleselection))
                {
                    // Uses the fixed firm value held in sysmaster instead of gcFirmnumber, and
                    // keeps only rows whose Code starts with 'In'. Neither tcMainstring nor
                    // tcSubstring is used here; only lcSaudalevel narrows the result.
                    case 0: // Client details with fibs account and client code having '111111111111' pattern 
                        {
                            string sysmaster = "LAKK!-=012";
                            lcSqlcmd = "Select Ldfibs.Oowncode as Oowncode,Ldfibs.Fibsacct as Fibsacct, ";
                            lcSqlcmd = lcSqlcmd + "Ldfibs.Brcode as Brcode,Ldfibs.cTermcode as cTermcode ";
                            lcSqlcmd = lcSqlcmd + "From Ldfibs Ldfibs Where Ldfibs.Firmnumber='" + sysmaster + "' and Substr(Ldfibs.code,1,2)='In' " + lcSaudalevel;
                            break;
                        }

                    case 1: // All Client details
                    case 17:
                        {
                            // Angles 1 and 17 share the firm filter, the 'In' filter and the
                            // fragment order, tcMainstring then lcSaudalevel. Angle 1 returns Code
                            // under the alias cInternalcode and adds Dealercode. Angle 17 returns
                            // it as Code and has no Dealercode, so a consumer reading a column
                            // named Code gets it only from angle 17.
                            if (Math.Abs(tnAngleselection) == 1)
                            {
                                lcSqlcmd = "Select Ldfibs.Oowncode as Oowncode, ";
                                lcSqlcmd += "      Trim(Ldfibs.Fibsacct) as Fibsacct, ";
                                lcSqlcmd += "      Ldfibs.Code as cInternalcode, ";
                                lcSqlcmd += "      Ldfibs.Brcode as Brcode, ";
                                lcSqlcmd += "      Ldfibs.cTermcode as cTermcode, ";
                                lcSqlcmd += "      Ldfibs.Dealercode as Dealercode, ";
                                lcSqlcmd += "      Ldfibs.Family as Family ";
                                lcSqlcmd += "From Ldfibs Ldfibs ";
                                lcSqlcmd = lcSqlcmd + "     Where Ldfibs.Firmnumber='" + loVelmera.gcFirmnumber + "' ";
                                lcSqlcmd = lcSqlcmd + "       and Substr(Ldfibs.code,1,2)='In' " + tcMainstring + lcSaudalevel;
                            }
                            else
                            {
                                lcSqlcmd = "Select Ldfibs.Oowncode as Oowncode, ";
                                lcSqlcmd += "      Trim(Ldfibs.Fibsacct) as Fibsacct, ";
                                lcSqlcmd += "      Ldfibs.Brcode as Brcode, ";
                                lcSqlcmd += "      Ldfibs.cTermcode as cTermcode, ";
                                lcSqlcmd += "      Ldfibs.Code as Code, ";
                                lcSqlcmd += "      Ldfibs.Family as Family ";
                                lcSqlcmd += "From Ldfibs Ldfibs ";
                                lcSqlcmd = lcSqlcmd + "     Where Ldfibs.Firmnumber='" + loVelmera.gcFirmnumber + "' ";
                                lcSqlcmd = lcSqlcmd + "       and Substr(Ldfibs.code,1,2)='In' " + tcMainstring + lcSaudalevel;
                            }

                            break;
                        }

                    // Excludes rows whose Code starts with 'TM' instead of requiring 'In'. No
                    // restriction fragment is added, so the user's branch and client limits do not
                    // apply to this angle.
                    case 2: // All Client details
                        {
                            lcSqlcmd = "Select Ldfibs.Oowncode as Oowncode,Ldfibs.Fibsacct as Fibsacct, ";
                            lcSqlcmd = lcSqlcmd + "Ldfibs.Brcode as Brcode,Ldfibs.cTermcode as cTermcode,Ldfibs.Code as Code ";
                            lcSqlcmd = lcSqlcmd + "From Ldfibs Ldfibs Where Ldfibs.Firmnumber='" + loVelmera.gcFirmnumber + "' and Substr(Ldfibs.Code,1,2)!='TM' " + tcMainstring;
                            break;
                        }

                    case 3: // All Client details
                    case 6:
                        {
                            // Both angles keep Code prefix 'Fa'. Angle 3 appends tcSubstring after
                            // tcMainstring. Angle 6 ignores tcSubstring but adds Fibstype to the
                            // columns. Neither adds lcSaudalevel, so branch limits do not apply.
                            if (Math.Abs(tnAngleselection) == 3)
                            {
                                lcSqlcmd = "Select Ldfibs.Oowncode as Oowncode,Ldfibs.Fibsacct as Fibsacct, ";
                                lcSqlcmd = lcSqlcmd + "Ldfibs.Brcode as Brcode,Ldfibs.cTermcode as cTermcode ";
                                lcSqlcmd = lcSqlcmd + "From Ldfibs Ldfibs Where Ldfibs.Firmnumber='" + loVelmera.gcFirmnumber + "' and Substr(Ldfibs.Code,1,2)='Fa' " + tcMainstring + tcSubstring;
                            }
                            else
                            {
                                lcSqlcmd = "Select Ldfibs.Oowncode as Oowncode,Ldfibs.Fibsacct as Fibsacct, ";
                                lcSqlcmd = lcSqlcmd + "Ldfibs.Brcode as Brcode,Ldfibs.cTermcode as cTermcode,Ldfibs.Fibstype as Fibstype ";
                                lcSqlcmd = lcSqlcmd + "From Ldfibs Ldfibs Where Ldfibs.Firmnumber='" + loVelmera.gcFirmnumber + "' and Substr(Ldfibs.Code,1,2)='Fa' " + tcMainstring;
                            }

                            break;
                        }

                    // The left outer join keeps clients that have no Accountbank row, with
                    // cSourcebank null for them. There is no Distinct, so a client with several
                    // Accountbank rows for the firm appears once per bank row. The caller's
                    // fragments follow the 'Fa' filter.
                    case 300: // All Client details by Ldfibs.Oowncode
                        {
                            // Outer Join with table Accountbank to get Source Bank Flag
                            lcSqlcmd = "Select Ldfibs.Oowncode as Oowncode, ";
                            lcSqlcmd += "      Ldfibs.Fibsacct as Fibsacct, ";
                            lcSqlcmd += "      Ldfibs.Brcode as Brcode, ";
                            lcSqlcmd += "      Ldfibs.cTermcode as cTermcode, ";
                            lcSqlcmd += "      Accountbank.cSourcebank as cSourcebank ";
                            lcSqlcmd += "From Ldfibs Ldfibs ";
                            lcSqlcmd += "     Left Outer Join Accountbank ";
                            lcSqlcmd += "       On Ldfibs.Firmnumber=Accountbank.Firmnumber ";
                            lcSqlcmd += "      and Ldfibs.Oowncode=Accountbank.Oowncode ";
                            lcSqlcmd += "     Where Ldfibs.Firmnumber='" + loVelmera.gcFirmnumber + "' ";
                            lcSqlcmd += "       and Substr(Ldfibs.Code,1,2)='Fa' ";
                            lcSqlcmd += tcMainstring + tcSubstring;
                            break;
                        }

                    // tcMainstring, tcSubstring and lcSaudalevel all sit inside the EXISTS
                    // subquery, so they may refer to Sauda columns as well as to the outer Ldfibs
                    // row. EXISTS only checks for at least one match, so a client comes back once
                    // however many Sauda rows it has.
                    case 4: // Client details of Ldfibs which exist in Sauda
                        {
                            lcSqlcmd = "Select Ldfibs.Oowncode as Oowncode,Ldfibs.Fibsacct as Fibsacct, ";
                            lcSqlcmd = lcSqlcmd + "Ldfibs.Brcode as Brcode,Ldfibs.cTermcode as cTermcode From Ldfibs Ldfibs Where Ldfibs.Firmnumber='" + loVelmera.gcFirmnumber + "' ";
                            lcSqlcmd = lcSqlcmd + "and exists (Select 1 From Sauda Sauda Where Sauda.Firmnumber='" + loVelmera.gcFirmnumber + "'  ";
                            lcSqlcmd = lcSqlcmd + "and Ldfibs.Firmnumber='" + loVelmera.gcFirmnumber + "' and Sauda.Oowncode=Ldfibs.Oowncode " + tcMainstring + tcSubstring + lcSaudalevel + ") ";
                            break;
                        }

                    case 5: // Client details of Ldfibs which exist in Fosauda or tblVarmargindetails
                        {
                            // Two halves joined by Union. The first half returns clients found in
                            // Fosauda and takes tcMainstring. The second returns clients found in
                            // tblVarmargindetails and takes tcSubstring. lcSaudalevel is added to
                            // both halves. Each half uses Distinct because its join repeats a
                            // client for every source row. Union then merges a client found in
                            // both sources when its selected columns match.
                            lcSqlcmd = "Select Distinct ";
                            lcSqlcmd += "      Ldfibs.Oowncode as Oowncode, ";
                            lcSqlcmd += "      Ldfibs.Fibsacct as Fibsacct, ";
                            lcSqlcmd += "      Ldfibs.Brcode as Brcode, ";
                            lcSqlcmd += "      Ldfibs.cTermcode as cTermcode, ";
                            lcSqlcmd += "      Ldfibs.Dealercode as Dealercode, ";
                            lcSqlcmd += "      Ldfibs.Family as Family, ";
                            lcSqlcmd += "      Ldfibs.cTeamleader as cTeamleader, ";
                            lcSqlcmd += "      Ldfibs.cIntroducercode as cIntroducercode, ";
                            lcSqlcmd += "      Ldfibs.cRelationshipcode as cRelationshipcode ";
                            lcSqlcmd += "From Ldfibs Ldfibs,Fosauda Fosauda ";
                            lcSqlcmd = lcSqlcmd + "     Where Ldfibs.Firmnumber='" + loVelmera.gcFirmnumber + "' ";
                            lcSqlcmd += "       and Ldfibs.Firmnumber=Fosauda.Firmnumber  ";
                            lcSqlcmd = lcSqlcmd + "       and Ldfibs.Oowncode=Fosauda.Oowncode " + tcMainstring + lcSaudalevel + " ";
                            lcSqlcmd += " Union ";
                            lcSqlcmd += "Select Distinct ";
                            lcSqlcmd += "      Ldfibs.Oowncode as Oowncode, ";
                            lcSqlcmd += "      Ldfibs.Fibsacct as Fibsacct, ";
                            lcSqlcmd += "      Ldfibs.Brcode as Brcode, ";
                            lcSqlcmd += "      Ldfibs.cTermcode as cTermcode, ";
                            lcSqlcmd += "      Ldfibs.Dealercode as Dealercode, ";
                            lcSqlcmd += "      Ldfibs.Family as Family, ";
                            lcSqlcmd += "      Ldfibs.cTeamleader as cTeamleader, ";
                            lcSqlcmd += "      Ldfibs.cIntroducercode as cIntroducercode, ";
                            lcSqlcmd += "      Ldfibs.cRelationshipcode as cRelationshipcode ";
                            lcSqlcmd += "From Ldfibs Ldfibs,tblVarmargindetails tblVarmargindetails ";
                            lcSqlcmd = lcSqlcmd + "     Where Ldfibs.Firmnumber='" + loVelmera.gcFirmnumber + "' ";
                            lcSqlcmd += "       and Ldfibs.Firmnumber=tblVarmargindetails.cFirmnumber  ";
                            lcSqlcmd = lcSqlcmd + "       and Ldfibs.Oowncode=tblVarmargindetails.cClientcode " + tcSubstring + lcSaudalevel + " ";
                            break;
                        }
                    case 500: // Client details of Ldfibs which exist in tbltempClientcode
                        {
                            // Compares tbltempClientcode.cClientcode with Ldfibs.cTermcode rather
                            // than Oowncode, and the temp table is not limited by firm. Distinct
                            // removes the repeats that the join creates.
                            lcSqlcmd = "Select Distinct ";
                            lcSqlcmd += "      Ldfibs.Oowncode as Oowncode, ";
                            lcSqlcmd += "      Ldfibs.Fibsacct as Fibsacct, ";
                            lcSqlcmd += "      Ldfibs.Brcode as Brcode, ";
                            lcSqlcmd += "      Ldfibs.cTermcode as cTermcode, ";
                            lcSqlcmd += "      Ldfibs.Dealercode as Dealercode, ";
                            lcSqlcmd += "      Ldfibs.Family as Family, ";
                            lcSqlcmd += "      Ldfibs.cTeamleader as cTeamleader, ";
                            lcSqlcmd += "      Ldfibs.cIntroducercode as cIntroducercode, ";
                            lcSqlcmd += "      Ldfibs.cRelationshipcode as cRelationshipcode ";
                            lcSqlcmd += "From Ldfibs Ldfibs,tbltempClientcode tbltempclientcode ";
                            lcSqlcmd = lcSqlcmd + "     Where Ldfibs.Firmnumber='" + loVelmera.gcFirmnumber + "' ";
                            lcSqlcmd += "      and Ldfibs.cTermcode=tbltempClientcode.cClientcode " + tcMainstring + tcSubstring + lcSaudalevel + " ";
                            break;
                        }
                    case 501: // Client details of status.In in Cldp that are not firm beneficiaries
                        {
                            // The inner join with cldp keeps only clients that have a cldp row
                            // with the same firm and Oowncode. This case writes its own Order by
                            // on the trimmed Fibsacct, and the tcOrdercriteria switch after the
                            // main switch skips angle 501.
                            lcSqlcmd = "Select distinct Ldfibs.Oowncode as Oowncode, ";
                            lcSqlcmd += "       Trim(Ldfibs.Fibsacct) as Fibsacct, ";
                            lcSqlcmd += "       Ldfibs.Brcode as Brcode, ";
                            lcSqlcmd += "       Ldfibs.cTermcode as cTermcode, ";
                            lcSqlcmd += "       Ldfibs.Code as Code, ";
                            lcSqlcmd += "       Ldfibs.Family as Family ";
                            lcSqlcmd += " From Ldfibs Ldfibs ";
                            lcSqlcmd += "      Inner Join cldp cldp";
                            lcSqlcmd += "         on Ldfibs.Oowncode= cldp.oowncode ";
                            lcSqlcmd += "        and Ldfibs.Firmnumber= cldp.firmnumber ";
                            lcSqlcmd = lcSqlcmd + " Where Ldfibs.Firmnumber = '" + loVelmera.gcFirmnumber + "' ";
                            lcSqlcmd += "   and Substr(Ldfibs.code, 1, 2) = 'In' ";
                            lcSqlcmd += "   and cldp.cfirmbenificiary! = 'Y' ";

                            lcSqlcmd = lcSqlcmd + tcMainstring + tcSubstring + lcSaudalevel + " ";
                            lcSqlcmd += " order by Trim(Ldfibs.Fibsacct) ";
                            break;
                        }
                    case 7: // Client details of Ldfibs which exist in Demat
                        {
                            // Demat is joined on Clientocode and can hold several rows for one
                            // client. Distinct cuts the result down to one row per client and
                            // column set.
                            lcSqlcmd = "Select Distinct Ldfibs.Oowncode as Oowncode,Ldfibs.Fibsacct as Fibsacct, ";
                            lcSqlcmd += "Ldfibs.Brcode as Brcode,Ldfibs.cTermcode as cTermcode ";
                            lcSqlcmd = lcSqlcmd + "From Ldfibs Ldfibs,Demat Demat Where Ldfibs.Firmnumber='" + loVelmera.gcFirmnumber + "' and Ldfibs.Oowncode=Demat.Clientocode ";
                            lcSqlcmd = lcSqlcmd + "and Demat.Firmnumber='" + loVelmera.gcFirmnumber + "' " + tcMainstring + tcSubstring + lcSaudalevel;
                            break;
                        }

                    case 8: // All Client details  Source Table tblFintable
                        {
                            // This join is why the restriction builder maps angle 8 to
                            // tblfintable.cBranchcode and cClientcode: lcSaudalevel limits the
                            // fin-table rows, and a client is listed when any of its rows passes.
                            // Several Ldfibs columns are renamed with a leading 'c'; for example,
                            // Dealercode becomes cDealercode.
                            lcSqlcmd = "Select Distinct Ldfibs.Oowncode as Oowncode,Ldfibs.Fibsacct as Fibsacct, ";
                            lcSqlcmd += "Ldfibs.Brcode as Brcode,Ldfibs.cTermcode as cTermcode,Ldfibs.Fibstype as Fibstype, ";
                            lcSqlcmd += "Ldfibs.Code as Code,Ldfibs.Dealercode as cDealercode,Ldfibs.Family as cFamilycode, ";
                            lcSqlcmd += "Ldfibs.SubFamily as cSubFamily,Ldfibs.Subcode as cSubcode, ";
                            lcSqlcmd += "Ldfibs.cIntroducercode as cIntroducercode,Ldfibs.cRelationshipcode as cRelationshipcode, ";
                            lcSqlcmd += "Ldfibs.cTeamleader as cTeamleader ";
                            lcSqlcmd = lcSqlcmd + "From Ldfibs Ldfibs,tblfintable tblfintable Where Ldfibs.Firmnumber='" + loVelmera.gcFirmnumber + "' and ";
                            lcSqlcmd = lcSqlcmd + "tblfintable.cFirmnumber='" + loVelmera.gcFirmnumber + "' and Ldfibs.Oowncode=tblFintable.cClientcode " + tcMainstring + lcSaudalevel;
                            break;
                        }

                    case 9: // All Client details except TM
                        {
                            // Uses the same 'TM' exclusion as angle 2 but adds Fibstype and Code.
                            // Here lcSaudalevel comes before tcMainstring, which only changes the
                            // order of the ANDed conditions in the text.
                            lcSqlcmd = "Select Ldfibs.Oowncode as Oowncode,Ldfibs.Fibsacct as Fibsacct, ";
                            lcSqlcmd += "Ldfibs.Brcode as Brcode,Ldfibs.cTermcode as cTermcode,Ldfibs.Fibstype as Fibstype,Ldfibs.Code as Code ";
                            lcSqlcmd = lcSqlcmd + "From Ldfibs Ldfibs Where Ldfibs.Firmnumber='" + loVelmera.gcFirmnumber + "' and Substr(Ldfibs.Code,1,2)!='TM' " + lcSaudalevel + tcMainstring;
                            break;
                        }

                    case 10: // All Client details except client of group 'TM'
                    case 34:
                    case 37:
                        {
                            // Angles 10, 34 and 37 build the same statement: clients not in the
                            // 'TM' group, narrowed by tcMainstring and then lcSaudalevel.
                            lcSqlcmd = "Select Ldfibs.Oowncode as Oowncode,Ldfibs.Fibsacct as Fibsacct, ";
                            lcSqlcmd += "Ldfibs.Brcode as Brcode,Ldfibs.cTermcode as cTermcode,Ldfibs.Subcode as Subcode,Ldfibs.Family as Family, ";
                            lcSqlcmd += "Ldfibs.Code as Code,Ldfibs.Dealercode as Dealercode,Ldfibs.Subfamily as Subfamily ";
                            lcSqlcmd = lcSqlcmd + "From Ldfibs Ldfibs Where Ldfibs.Firmnumber='" + loVelmera.gcFirmnumber + "' and Substr(Ldfibs.Code,1,2)!='TM' " + tcMainstring + lcSaudalevel;
                            break;
                        }

                    case 11: // Client codes and names except client of group 'TM'
                        {
                            // Returns only Oowncode and Fibsacct. tcMainstring is not used, so
                            // lcSaudalevel is the only narrowing that depends on the caller's
                            // settings.
                            lcSqlcmd = lcSqlcmd + "Select Ldfibs.Oowncode as Oowncode,Ldfibs.Fibsacct as Fibsacct ";
                            lcSqlcmd = lcSqlcmd + " From Ldfibs Ldfibs Where Ldfibs.Firmnumber='" + loVelmera.gcFirmnumber + "' and Substr(Ldfibs.Code,1,2)!='TM' " + lcSaudalevel;
                            break;
                        }

                    case 12: // Lets us know about the client of Ldfibs for which there exists transaction in Sauda and Demat                	
                        {
                            // A Union of two EXISTS queries. The Sauda half takes tcMainstring and
                            // the Demat half takes tcSubstring, so a caller can filter each source
                            // separately; lcSaudalevel goes into both subqueries. The firm test on
                            // Ldfibs sits inside each subquery, which has the same effect as an
                            // outer filter because EXISTS is false when that test fails.
                            lcSqlcmd = "Select Ldfibs.Oowncode as Oowncode,Ldfibs.Fibsacct as Fibsacct, ";
                            lcSqlcmd = lcSqlcmd + "Ldfibs.Brcode as Brcode,Ldfibs.cTermcode as cTermcode From Ldfibs Ldfibs Where Exists (Select 1 From ";
                            lcSqlcmd = lcSqlcmd + "Sauda Sauda Where Ldfibs.Firmnumber='" + loVelmera.gcFirmnumber + "' and Ldfibs.Oowncode=Sauda.Oowncode ";
                            lcSqlcmd = lcSqlcmd + "and Sauda.Firmnumber='" + loVelmera.gcFirmnumber + "' " + tcMainstring + lcSaudalevel + " ) ";
                            lcSqlcmd += " Union ";
                            lcSqlcmd += "Select Ldfibs.Oowncode as Oowncode,Ldfibs.Fibsacct as Fibsacct,Ldfibs.Brcode as Brcode,Ldfibs.cTermcode ";
                            lcSqlcmd += "as cTermcode From Ldfibs Ldfibs Where Exists ( Select 1 From Demat Demat Where ";
                            lcSqlcmd = lcSqlcmd + "Ldfibs.Firmnumber='" + loVelmera.gcFirmnumber + "' and Ldfibs.Oowncode=Demat.Clientocode ";
                            lcSqlcmd = lcSqlcmd + "and Demat.Firmnumber='" + loVelmera.gcFirmnumber + "' " + tcSubstring + lcSaudalevel + " ) ";
                            break;
                        }

                    case 13: // Lets us know about the client of Ldfibs for which there exists transaction in Fosauda and Demat
                        {
                            // Same layout as angle 12, with Fosauda in place of Sauda. No branch
                            // or client restriction is added to either half.
                            lcSqlcmd = "Select Ldfibs.Oowncode as Oowncode,Ldfibs.Fibsacct as Fibsacct, ";
                            lcSqlcmd = lcSqlcmd + "Ldfibs.Brcode as Brcode,Ldfibs.cTermcode as cTermcode From Ldfibs Ldfibs Where Exists (Select 1 From ";
                            lcSqlcmd = lcSqlcmd + "Fosauda Fosauda Where Ldfibs.Firmnumber='" + loVelmera.gcFirmnumber + "' and Ldfibs.Oowncode=Fosauda.Oowncode ";
                            lcSqlcmd = lcSqlcmd + "and Fosauda.Firmnumber='" + loVelmera.gcFirmnumber + "' " + tcMainstring + " ) ";
                            lcSqlcmd += " Union ";
                            lcSqlcmd += "Select Ldfibs.Oowncode as Oowncode,Ldfibs.Fibsacct as Fibsacct,Ldfibs.Brcode as Brcode, ";
                            lcSqlcmd += "Ldfibs.cTermcode as cTermcode From Ldfibs Ldfibs Where Exists (Select 1 From ";
                            lcSqlcmd = lcSqlcmd + "Demat Demat Where Ldfibs.Firmnumber='" + loVelmera.gcFirmnumber + "' and Ldfibs.Oowncode=Demat.Clientocode ";
                            lcSqlcmd = lcSqlcmd + "and Demat.Firmnumber='" + loVelmera.gcFirmnumber + "' " + tcSubstring + " ) ";
                            break;
                        }

                    case 14: // Lets us know about the client of Sauda for which there exists mainstring in Ldfibs
                        {
                            // Uses a join rather than EXISTS, so Distinct is needed to remove the
                            // repeat rows that come from each Sauda trade. Neither restriction
                            // fragment is used.
                            lcSqlcmd = "Select Distinct Ldfibs.Oowncode as Oowncode,Ldfibs.Fibsacct as Fibsacct, ";
                            lcSqlcmd += "Ldfibs.Brcode as Brcode,Ldfibs.cTermcode as cTermcode,Ldfibs.Code as Code ";
                            lcSqlcmd = lcSqlcmd + "From Ldfibs Ldfibs,Sauda Sauda Where Ldfibs.Firmnumber='" + loVelmera.gcFirmnumber + "' and Ldfibs.Oowncode=Sauda.Oowncode ";
                            lcSqlcmd = lcSqlcmd + "and Sauda.Firmnumber='" + loVelmera.gcFirmnumber + "' " + tcMainstring + tcSubstring;
                            break;
                        }

                    case 15: // Lets us know about the client of Fosauda for which there exists mainstring in Ldfibs
                        {
                            // The Fosauda counterpart of angle 14. Both caller fragments follow
                            // the Fosauda firm test, and no user restriction is added.
                            lcSqlcmd = "Select Distinct Ldfibs.Oowncode as Oowncode,Ldfibs.Fibsacct as Fibsacct, ";
                            lcSqlcmd += "Ldfibs.Brcode as Brcode,Ldfibs.cTermcode as cTermcode,Ldfibs.Code as Code ";
                            lcSqlcmd = lcSqlcmd + "From Ldfibs Ldfibs,Fosauda Fosauda Where Ldfibs.Firmnumber='" + loVelmera.gcFirmnumber + "' and Ldfibs.Oowncode=Fosauda.Oowncode ";
                            lcSqlcmd = lcSqlcmd + "and Fosauda.Firmnumber='" + loVelmera.gcFirmnumber + "' " + tcMainstring + tcSubstring;
                            break;
                        }

                    case 16: // Client details of Ldfibs which exist in Shrinout as receiver or giver
                        {
                            // The first half matches the client as receiver through Reccode, and
                            // the second as giver through Givecode. Both halves get the same
                            // tcMainstring and tcSubstring, and Union merges a client that appears
                            // on both sides.
                            lcSqlcmd = "Select Distinct Ldfibs.Oowncode as Oowncode,Ldfibs.Fibsacct as Fibsacct, ";
                            lcSqlcmd += "Ldfibs.Brcode as Brcode,Ldfibs.cTermcode as cTermcode ";
                            lcSqlcmd = lcSqlcmd + "From Ldfibs Ldfibs,Shrinout Shrinout Where Ldfibs.Firmnumber='" + loVelmera.gcFirmnumber + "' and Ldfibs.Oowncode=Shrinout.Reccode ";
                            lcSqlcmd = lcSqlcmd + "and Shrinout.Firmnumber='" + loVelmera.gcFirmnumber + "' " + tcMainstring + tcSubstring;
                            lcSqlcmd += " Union ";
                            lcSqlcmd += "Select Distinct Ldfibs.Oowncode as Oowncode,Ldfibs.Fibsacct as Fibsacct, ";
                            lcSqlcmd += "Ldfibs.Brcode as Brcode,Ldfibs.cTermcode as cTermcode ";
                            lcSqlcmd = lcSqlcmd + "From Ldfibs Ldfibs,Shrinout Shrinout Where Ldfibs.Firmnumber='" + loVelmera.gcFirmnumber + "' and Ldfibs.Oowncode=Shrinout.Givecode ";
                            lcSqlcmd = lcSqlcmd + "and Shrinout.Firmnumber='" + loVelmera.gcFirmnumber + "' " + tcMainstring + tcSubstring;
                            break;
                        }

                    case 18: // All Client details  Source Table tblFintable Branch wise
                        {
                            // The only angle that adds both lcSaudalevel and lcSaudatype. Branch
                            // and client limits point at tblFintable columns, while the
                            // family-style limits point at Ldfibs columns. Example: branch list
                            // {B1} with dealer list {D7} adds " and ( tblfintable.cBranchcode='B1'
                            // ) and ( Ldfibs.Dealercode='D7' )". The alias is written tblFintable
                            // here and tblfintable in the builder; Oracle treats unquoted
                            // identifiers without regard to case, so both refer to the same alias.
                            lcSqlcmd = "Select Distinct Ldfibs.Oowncode as Oowncode,Ldfibs.Fibsacct as Fibsacct ";
                            lcSqlcmd = lcSqlcmd + "From Ldfibs Ldfibs,tblFintable tblFintable Where Ldfibs.Firmnumber='" + loVelmera.gcFirmnumber + "' and Ldfibs.Oowncode=tblFintable.cClientcode ";
                            lcSqlcmd = lcSqlcmd + "and tblFintable.cFirmnumber='" + loVelmera.gcFirmnumber + "' " + tcMainstring + tcSubstring + lcSaudalevel + lcSaudatype;
                            break;
                        }

                    case 19: // Client details only of group 'Fa' Source Table tblFintable
                        {
                            // Angles 19, 20 and 22 share this shape and differ only in the Code
                            // prefix, 'Fa' or 'In', and in the columns. Angle 22 is not in the
                            // builder's tblfintable group, so its lcSaudalevel compares
                            // Ldfibs.Brcode even though tblFintable is joined.
                            lcSqlcmd = "Select Distinct Ldfibs.Oowncode as Oowncode,Ldfibs.Fibsacct as Fibsacct ";
                            lcSqlcmd = lcSqlcmd + "From Ldfibs Ldfibs,tblFintable tblFintable Where Ldfibs.Firmnumber='" + loVelmera.gcFirmnumber + "' and Ldfibs.Oowncode=tblFintable.cClientcode ";
                            lcSqlcmd = lcSqlcmd + "and tblFintable.cFirmnumber='" + loVelmera.gcFirmnumber + "' and Substr(Ldfibs.Code,1,2)='Fa' " + tcMainstring + tcSubstring + lcSaudalevel;
                            break;
                        }

                    case 20: // Client details of status.In Source Table tblFintable
                        {
                            lcSqlcmd = "Select Distinct Ldfibs.Oowncode as Oowncode,Ldfibs.Fibsacct as Fibsacct ";
                            lcSqlcmd = lcSqlcmd + "From Ldfibs Ldfibs,tblFintable tblFintable Where Ldfibs.Firmnumber='" + loVelmera.gcFirmnumber + "' and Ldfibs.Oowncode=tblFintable.cClientcode ";
                            lcSqlcmd = lcSqlcmd + "and tblFintable.cFirmnumber='" + loVelmera.gcFirmnumber + "' and Substr(Ldfibs.Code,1,2)='In' " + tcMainstring + tcSubstring + lcSaudalevel;
                            break;
                        }

                    case 21: // Bank account details with city and account number, Source Table tblFintable
                        {
                            // Joins Accountaddressdetail and Accountbank on firm and Oowncode, and
                            // keeps only Fibstype 'Bank Accounts'. Distinct works on the whole
                            // column set, so a client with several address or bank rows gives
                            // several rows unless their City and Acnumber match.
                            lcSqlcmd = "Select Distinct ";
                            lcSqlcmd += "      Ldfibs.Oowncode as Oowncode, ";
                            lcSqlcmd += "      Ldfibs.Fibsacct as Fibsacct, ";
                            lcSqlcmd += "      Ldfibs.Code as Code, ";
                            lcSqlcmd += "      Ldfibs.Fibstype as Fibstype, ";
                            lcSqlcmd += "      Accountaddressdetail.City as City, ";
                            lcSqlcmd += "      Accountbank.Acnumber as Acnumber ";
                            lcSqlcmd += " From Ldfibs Ldfibs,tblFintable tblFintable,Accountaddressdetail Accountaddressdetail, Accountbank Accountbank ";
                            lcSqlcmd += "      Where Ldfibs.Firmnumber='" + loVelmera.gcFirmnumber + "' ";
                            lcSqlcmd += "        and Ldfibs.Oowncode=tblFintable.cClientcode ";
                            lcSqlcmd += "        and tblFintable.cFirmnumber='" + loVelmera.gcFirmnumber + "' ";
                            lcSqlcmd += "        and Ldfibs.Firmnumber=Accountaddressdetail.Firmnumber ";
                            lcSqlcmd += "        and Ldfibs.Oowncode=Accountaddressdetail.Oowncode ";
                            lcSqlcmd += "        and Ldfibs.Firmnumber=Accountbank.Firmnumber ";
                            lcSqlcmd += "        and Ldfibs.Oowncode=Accountbank.Oowncode ";
                            lcSqlcmd += "        and Ldfibs.Fibstype='Bank Accounts' " + tcMainstring + tcSubstring + lcSaudalevel;
                            // The default Fibsacct sort is added only when no order criteria are
                            // given. With 'FIBSACCT' or 'OOWNCODE', the switch after the main
                            // switch supplies the Order by instead, so the clause is not written
                            // twice. Any other non-blank value leaves the result unsorted.
                            if (string.IsNullOrWhiteSpace(tcOrdercriteria))
                            {
                                lcSqlcmd += "Order by ";
                                lcSqlcmd += "      Ldfibs.Fibsacct ";
                            }
                            break;
                        }

                    case 22: // All Client details Source Table tblFintable
                        {
                            lcSqlcmd = "Select Distinct Ldfibs.Oowncode as Oowncode,Ldfibs.Fibsacct as Fibsacct,Ldfibs.Code as Code ";
                            lcSqlcmd = lcSqlcmd + "From Ldfibs Ldfibs,tblFintable tblFintable Where Ldfibs.Firmnumber='" + loVelmera.gcFirmnumber + "' and Ldfibs.Oowncode=tblFintable.cClientcode ";
                            lcSqlcmd = lcSqlcmd + "and tblFintable.cFirmnumber='" + loVelmera.gcFirmnumber + "' and Substr(Ldfibs.Code,1,2)='In' " + tcMainstring + tcSubstring + lcSaudalevel;
                            break;
                        }

                    case 23: // All Client details
                        {
                            // The two-space Report column is a constant placeholder that comes
                            // back with every row. Only rows whose Code starts with 'In' are kept.
                            lcSqlcmd = "Select Ldfibs.Oowncode as Oowncode, ";
                            lcSqlcmd += "      Ldfibs.Fibsacct as Fibsacct, ";
                            lcSqlcmd += "      Ldfibs.Brcode as Brcode, ";
                            lcSqlcmd += "      Ldfibs.Family as Family, ";
                            lcSqlcmd += "      Ldfibs.Subcode as Subcode, ";
                            lcSqlcmd += "      Ldfibs.Subfamily as Subfamily, ";
                            lcSqlcmd += "      Ldfibs.cTermcode as cTermcode, ";
                            lcSqlcmd += "      '  ' as Report, ";
                            lcSqlcmd += "      Ldfibs.Code as Code, ";
                            lcSqlcmd += "      Ldfibs.Dealercode as Dealercode ";
                            lcSqlcmd += "From Ldfibs Ldfibs ";
                            lcSqlcmd = lcSqlcmd + "     Where Ldfibs.Firmnumber='" + loVelmera.gcFirmnumber + "' ";
                            // lcSaudatype comes before lcSaudalevel, so the family-style limits
                            // and then the branch and client limits are ANDed after tcMainstring.
                            // Angle 23 is not one of the builder's special groups, so all of these
                            // compare Ldfibs columns.
                            lcSqlcmd += "       and Substr(Ldfibs.Code,1,2)='In' " + tcMainstring + lcSaudatype + lcSaudalevel;
                            if (string.IsNullOrWhiteSpace(tcOrdercriteria))
                            {
                                lcSqlcmd += "  Order by ";
                                lcSqlcmd += "        Ldfibs.Fibsacct ";
                            }
                            break;
                        }

                    case 24: // Equity Client details in source table Sauda
                        {
                            lcSqlcmd = "Select Ldfibs.Oowncode as Oowncode,Ldfibs.Fibsacct as Fibsacct, ";
                            lcSqlcmd += "Ldfibs.Brcode as Brcode,Ldfibs.cTermcode as cTermcode,Ldfibs.Fibstype as Fibstype,Ldfibs.Code as Code, ";
                            lcSqlcmd += "Ldfibs.Family as Family,Ldfibs.Subcode as Subcode,Ldfibs.Groupcode as Groupcode,Ldfibs.Subfamily as Subfamily ";
                            lcSqlcmd = lcSqlcmd + "From Ldfibs Ldfibs Where Ldfibs.Firmnumber='" + loVelmera.gcFirmnumber + "' ";
                            // The parenthesis opened before Ldfibs.Oowncode is not closed by this
                            // case. The Sauda subquery is closed after tcMainstring, then ' or '
                            // is added. tcSubstring must supply the other condition and the
                            // closing ')'; an empty tcSubstring leaves the statement incomplete.
                            lcSqlcmd = lcSqlcmd + "and (Ldfibs.Oowncode in (Select Distinct Sauda.Oowncode From Sauda Sauda Where Sauda.Firmnumber='" + loVelmera.gcFirmnumber + "'  ";
                            lcSqlcmd = lcSqlcmd + " " + tcMainstring + ") or " + tcSubstring;
                            break;
                        }

                    case 25: // FO Client details in source table Fosauda, cash (Fodbill) and cash (Focbill)
                        {
                            // Four Union branches return clients found in Fosauda, in Fodbill, in
                            // Focbill, or matching tcSubstring alone. tcMainstring is placed
                            // inside each of the first three subqueries, and the two bill tables
                            // are further limited to rows with Ordnum 'ZZ'.
                            lcSqlcmd = "Select Ldfibs.Oowncode as Oowncode,Ldfibs.Fibsacct as Fibsacct, ";
                            lcSqlcmd += "Ldfibs.Brcode as Brcode,Ldfibs.cTermcode as cTermcode,Ldfibs.Fibstype as Fibstype,Ldfibs.Code as Code, ";
                            lcSqlcmd += "Ldfibs.Family as Family,Ldfibs.Subcode as Subcode,Ldfibs.Groupcode as Groupcode,Ldfibs.Subfamily as Subfamily ";
                            lcSqlcmd = lcSqlcmd + "From Ldfibs Ldfibs Where Ldfibs.Firmnumber='" + loVelmera.gcFirmnumber + "' ";
                            lcSqlcmd = lcSqlcmd + "and Ldfibs.Oowncode in (Select Distinct Fosauda.Oowncode From Fosauda Fosauda Where Fosauda.Firmnumber='" + loVelmera.gcFirmnumber + "'  ";
                            lcSqlcmd = lcSqlcmd + " " + tcMainstring + ") ";
                            lcSqlcmd += " Union ";
                            lcSqlcmd += "Select Ldfibs.Oowncode as Oowncode,Ldfibs.Fibsacct as Fibsacct, ";
                            lcSqlcmd += "Ldfibs.Brcode as Brcode,Ldfibs.cTermcode as cTermcode,Ldfibs.Fibstype as Fibstype,Ldfibs.Code as Code, ";
                            lcSqlcmd += "Ldfibs.Family as Family,Ldfibs.Subcode as Subcode,Ldfibs.Groupcode as Groupcode,Ldfibs.Subfamily as Subfamily ";
                            lcSqlcmd = lcSqlcmd + "From Ldfibs Ldfibs Where Ldfibs.Firmnumber='" + loVelmera.gcFirmnumber + "' ";
                            lcSqlcmd = lcSqlcmd + "and Ldfibs.Oowncode in (Select Distinct Fodbill.Oowncode From Fodbill Fodbill Where Fodbill.Firmnumber='" + loVelmera.gcFirmnumber + "'  ";
                            lcSqlcmd = lcSqlcmd + "and Ordnum='ZZ' " + tcMainstring + ") ";
                            lcSqlcmd += " Union ";
                            lcSqlcmd += "Select Ldfibs.Oowncode as Oowncode,Ldfibs.Fibsacct as Fibsacct, ";
                            lcSqlcmd += "Ldfibs.Brcode as Brcode,Ldfibs.cTermcode as cTermcode,Ldfibs.Fibstype as Fibstype,Ldfibs.Code as Code, ";
                            lcSqlcmd += "Ldfibs.Family as Family,Ldfibs.Subcode as Subcode,Ldfibs.Groupcode as Groupcode,Ldfibs.Subfamily as Subfamily ";
                            lcSqlcmd = lcSqlcmd + "From Ldfibs Ldfibs Where Ldfibs.Firmnumber='" + loVelmera.gcFirmnumber + "' ";
                            lcSqlcmd = lcSqlcmd + "and Ldfibs.Oowncode in (Select Distinct Focbill.Oowncode From Focbill Focbill Where Focbill.Firmnumber='" + loVelmera.gcFirmnumber + "'  ";
                            lcSqlcmd = lcSqlcmd + "and Ordnum='ZZ' " + tcMainstring + ") ";
                            lcSqlcmd += " Union ";
                            lcSqlcmd += "Select Ldfibs.Oowncode as Oowncode,Ldfibs.Fibsacct as Fibsacct, ";
                            lcSqlcmd += "Ldfibs.Brcode as Brcode,Ldfibs.cTermcode as cTermcode,Ldfibs.Fibstype as Fibstype,Ldfibs.Code as Code, ";
                            lcSqlcmd += "Ldfibs.Family as Family,Ldfibs.Subcode as Subcode,Ldfibs.Groupcode as Groupcode,Ldfibs.Subfamily as Subfamily ";
                            lcSqlcmd = lcSqlcmd + "From Ldfibs Ldfibs Where Ldfibs.Firmnumber='" + loVelmera.gcFirmnumber + "' ";
                            // This last branch ends with 'and ' followed by tcSubstring. For this
                            // angle, tcSubstring must therefore be a complete condition without
                            // its own leading connective, unlike the fragments in most other
                            // cases.
                            lcSqlcmd = lcSqlcmd + "and " + tcSubstring;
                            break;
                        }

                    case 26: // Equity Client details in source table Sauda
                        {
                            // lcSaudalevel is spliced into the Sauda subquery. That is why the
                            // builder uses Sauda.Brcode and Sauda.Oowncode for angle 26: the
                            // limits select Sauda rows, and a client is listed when any of its
                            // trades passes them.
                            lcSqlcmd = "Select Ldfibs.Oowncode as Oowncode,Ldfibs.Fibsacct as Fibsacct, ";
                            lcSqlcmd += "Ldfibs.Brcode as Brcode,Ldfibs.cTermcode as cTermcode,Ldfibs.Fibstype as Fibstype,Ldfibs.Code as Code, ";
                            lcSqlcmd += "Ldfibs.Family as Family,Ldfibs.Subcode as Subcode,Ldfibs.Groupcode as Groupcode,Ldfibs.Subfamily as Subfamily ";
                            lcSqlcmd = lcSqlcmd + "From Ldfibs Ldfibs Where Ldfibs.Firmnumber='" + loVelmera.gcFirmnumber + "' ";
                            lcSqlcmd = lcSqlcmd + "and Ldfibs.Oowncode in (Select Distinct Sauda.Oowncode From Sauda Sauda Where Sauda.Firmnumber='" + loVelmera.gcFirmnumber + "'  ";
                            lcSqlcmd = lcSqlcmd + " " + tcMainstring + lcSaudalevel + ") ";
                            break;
                        }

                    case 27: // FO Client details in source table Fosauda
                        {
                            // The Fosauda version of angle 26. Here tcSubstring also goes inside
                            // the subquery, and the builder's case 27 columns Fosauda.Brcode and
                            // Fosauda.Oowncode make lcSaudalevel filter Fosauda rows.
                            lcSqlcmd = "Select Ldfibs.Oowncode as Oowncode,Ldfibs.Fibsacct as Fibsacct, ";
                            lcSqlcmd += "Ldfibs.Brcode as Brcode,Ldfibs.cTermcode as cTermcode,Ldfibs.Fibstype as Fibstype,Ldfibs.Code as Code, ";
                            lcSqlcmd += "Ldfibs.Family as Family,Ldfibs.Subcode as Subcode,Ldfibs.Groupcode as Groupcode,Ldfibs.Subfamily as Subfamily ";
                            lcSqlcmd = lcSqlcmd + "From Ldfibs Ldfibs Where Ldfibs.Firmnumber='" + loVelmera.gcFirmnumber + "' ";
                            lcSqlcmd = lcSqlcmd + "and Ldfibs.Oowncode in (Select Distinct Fosauda.Oowncode From Fosauda Fosauda Where Fosauda.Firmnumber='" + loVelmera.gcFirmnumber + "'  ";
                            lcSqlcmd = lcSqlcmd + " " + tcMainstring + tcSubstring + lcSaudalevel + ") ";
                            break;
                        }

                    case 28: // Client details of status.In
                        {
                            // Only tcMainstring narrows this 'In' list. lcSaudalevel is not
                            // applied, so the user's branch limits do not reach this angle.
                            lcSqlcmd += "Select Ldfibs.Oowncode as Oowncode,Ldfibs.Fibsacct as Fibsacct, ";
                            lcSqlcmd += "Ldfibs.Brcode as Brcode,Ldfibs.cTermcode as cTermcode,Ldfibs.Fibstype as Fibstype,Ldfibs.Code as Code, ";
                            lcSqlcmd += "Ldfibs.Family as Family,Ldfibs.Subcode as Subcode,Ldfibs.Groupcode as Groupcode,Ldfibs.Subfamily as Subfamily ";
                            lcSqlcmd = lcSqlcmd + "From Ldfibs Ldfibs Where Ldfibs.Firmnumber='" + loVelmera.gcFirmnumber + "' and Substr(Ldfibs.Code,1,2)='In' ";
                            lcSqlcmd = lcSqlcmd + "" + tcMainstring;
                            break;
                        }
                    case 29: // Client details of all the clients in tblFintable
                        {
                            // Joins tblFintable but is not in the builder's tblfintable group, so
                            // its lcSaudalevel compares Ldfibs.Brcode and Ldfibs.Oowncode instead
                            // of the fin-table columns. Distinct removes the repeats from the
                            // join.
                            lcSqlcmd += "Select Distinct Ldfibs.Oowncode as Oowncode,Ldfibs.Fibsacct as Fibsacct, ";
                            lcSqlcmd += "Ldfibs.Brcode as Brcode,Ldfibs.cTermcode as cTermcode,Ldfibs.Subcode as Subcode,Ldfibs.Family as Family, ";
                            lcSqlcmd = lcSqlcmd + "Ldfibs.Dealercode as Dealercode,Ldfibs.Subfamily as Subfamily From Ldfibs Ldfibs,tblFintable tblFintable Where Ldfibs.Firmnumber='" + loVelmera.gcFirmnumber + "' and ";
                            lcSqlcmd = lcSqlcmd + "tblFintable.cFirmnumber='" + loVelmera.gcFirmnumber + "' and Ldfibs.Oowncode=tblFintable.cClientcode ";
                            lcSqlcmd = lcSqlcmd + tcMainstring + lcSaudalevel;
                            break;
                        }
                    case 30: // Client details of all the clients in Ldfibs Mainstring argument
                        {
                            // Plain firm-wide list. tcMainstring is the main filter, followed by
                            // the branch and client restriction.
                            lcSqlcmd += "Select Ldfibs.Oowncode as Oowncode,Ldfibs.Fibsacct as Fibsacct, ";
                            lcSqlcmd += "Ldfibs.Brcode as Brcode,Ldfibs.cTermcode as cTermcode,Ldfibs.Subcode as Subcode,Ldfibs.Family as Family, ";
                            lcSqlcmd = lcSqlcmd + "Ldfibs.Dealercode as Dealercode From Ldfibs Ldfibs Where Ldfibs.Firmnumber='" + loVelmera.gcFirmnumber + "' ";
                            lcSqlcmd = lcSqlcmd + "" + tcMainstring + lcSaudalevel;
                            break;
                        }
                    case 31:
                    case 33:
                    case 36: // Client details of all the clients in tblSaudatable
                        {
                            // Angles 31, 33 and 36 read tblSaudatable client codes through an IN
                            // subquery limited to the firm. tcMainstring is added to the outer
                            // Ldfibs query, not to the subquery, so it cannot refer to
                            // tblSaudatable columns.
                            lcSqlcmd += "Select Ldfibs.Oowncode as Oowncode,Ldfibs.Fibsacct as Fibsacct, ";
                            lcSqlcmd += "Ldfibs.Brcode as Brcode,Ldfibs.cTermcode as cTermcode,Ldfibs.Family as Family,Ldfibs.Subcode as Subcode, ";
                            lcSqlcmd += "Ldfibs.Dealercode as Dealercode,Ldfibs.Subfamily as Subfamily ";
                            lcSqlcmd = lcSqlcmd + "From Ldfibs Ldfibs Where Ldfibs.Firmnumber='" + loVelmera.gcFirmnumber + "' and Ldfibs.Oowncode in ";
                            lcSqlcmd = lcSqlcmd + "( Select Distinct tblSaudatable.cClientcode from tblSaudatable tblSaudatable Where tblSaudatable.cFirmnumber='" + loVelmera.gcFirmnumber + "') ";
                            lcSqlcmd = lcSqlcmd + tcMainstring;
                            break;
                        }

                    case 32: // Client details of all the clients in tblDemtableentry
                        {
                            // Distinct is needed because tblDemtableentry can hold several entries
                            // for one client; only tcMainstring narrows the result.
                            lcSqlcmd += "Select distinct Ldfibs.Oowncode as Oowncode,Ldfibs.Fibsacct as Fibsacct, ";
                            lcSqlcmd += "Ldfibs.Brcode as Brcode,Ldfibs.cTermcode as cTermcode,Ldfibs.Family as Family,Ldfibs.Subcode as Subcode ";
                            lcSqlcmd = lcSqlcmd + "From Ldfibs Ldfibs,tblDemtableentry tblDemtableentry Where Ldfibs.Firmnumber='" + loVelmera.gcFirmnumber + "' and ";
                            lcSqlcmd = lcSqlcmd + "tblDemtableentry.cFirmnumber='" + loVelmera.gcFirmnumber + "' and Ldfibs.Oowncode=tblDemtableentry.cClientcode ";
                            lcSqlcmd = lcSqlcmd + "" + tcMainstring;
                            break;
                        }

                    case 35:
                    case 39: // All Client details ordered by the report order
                        {
                            // Builds its own Order by from gcReportorder. A blank value gives
                            // Fibsacct, exactly 'Codewise' after trimming gives Oowncode, and
                            // anything else falls back to Fibsacct. The tcOrdercriteria switch
                            // after the main switch skips angles 35 and 39, so their sort comes
                            // only from here.
                            lcSqlcmd += "Select Ldfibs.Oowncode as Oowncode, ";
                            lcSqlcmd += "       Ldfibs.Fibsacct as Fibsacct, ";
                            lcSqlcmd += "       Ldfibs.Brcode as Brcode, ";
                            lcSqlcmd += "       Ldfibs.cTermcode as cTermcode, ";
                            lcSqlcmd += "       Ldfibs.Fibstype as Fibstype, ";
                            lcSqlcmd += "       Ldfibs.Code as Code, ";
                            lcSqlcmd += "       Ldfibs.Family as Family, ";
                            lcSqlcmd += "       Ldfibs.Subcode as Subcode, ";
                            lcSqlcmd += "       Ldfibs.Groupcode as Groupcode, ";
                            lcSqlcmd += "       Ldfibs.Subfamily as Subfamily ";
                            lcSqlcmd += "From Ldfibs Ldfibs ";
                            lcSqlcmd = lcSqlcmd + "     Where Ldfibs.Firmnumber='" + loVelmera.gcFirmnumber + "' ";
                            lcSqlcmd = lcSqlcmd + "" + tcMainstring + tcSubstring;
                            lcSqlcmd += " Order by ";
                            if (string.IsNullOrWhiteSpace(loVelmera.gcReportorder))
                            {
                                lcSqlcmd += "      Ldfibs.Fibsacct ";
                            }
                            else if (loVelmera.gcReportorder.Trim() == "Codewise")
                            {
                                lcSqlcmd += "  Ldfibs.Oowncode ";
                            }
                            else
                            {
                                lcSqlcmd += "  Ldfibs.Fibsacct ";
                            }

                            break;
                        }

                    case 38: // Client details of client belonging to clients classified as institutions during calculation or extraction of stampduty on ledger
                        {
                            // Cldetail rows need 'Y' in Fii, Institute or Warehousing, and any one
                            // flag is enough. The 'TM' code prefix is excluded, as in angle 10.
                            lcSqlcmd += "Select Ldfibs.Oowncode as Oowncode,Ldfibs.Fibsacct as Fibsacct, ";
                            lcSqlcmd += "Ldfibs.Brcode as Brcode,Ldfibs.cTermcode as cTermcode,Ldfibs.Subcode as Subcode,Ldfibs.Family as Family, ";
                            lcSqlcmd += "Ldfibs.Code as Code,Ldfibs.Dealercode as Dealercode,Ldfibs.Subfamily as Subfamily ";
                            lcSqlcmd = lcSqlcmd + "From Ldfibs Ldfibs,Cldetail Cldetail Where Ldfibs.Firmnumber='" + loVelmera.gcFirmnumber + "' and Substr(Ldfibs.Code,1,2)!='TM' and ";
                            lcSqlcmd = lcSqlcmd + "Cldetail.Firmnumber='" + loVelmera.gcFirmnumber + "' and Ldfibs.Oowncode=Cldetail.Oowncode and (Cldetail.Fii='Y' or ";
                            lcSqlcmd = lcSqlcmd + "Cldetail.Institute='Y' or Cldetail.Warehousing='Y') " + tcMainstring + lcSaudalevel;
                            break;
                        }

                    case 40: // Client details of Ldfibs which exist in Intmkshort
                        {
                            // The IN subquery lists distinct Intmkshort client codes for the firm,
                            // and tcMainstring is placed inside it.
                            lcSqlcmd += "Select Ldfibs.Oowncode as Oowncode,Ldfibs.Fibsacct as Fibsacct, ";
                            lcSqlcmd += "Ldfibs.Brcode as Brcode,Ldfibs.cTermcode as cTermcode,Ldfibs.Fibstype as Fibstype,Ldfibs.Code as Code, ";
                            lcSqlcmd += "Ldfibs.Family as Family,Ldfibs.Subcode as Subcode,Ldfibs.Groupcode as Groupcode,Ldfibs.Subfamily as Subfamily ";
                            lcSqlcmd = lcSqlcmd + "From Ldfibs Ldfibs Where Ldfibs.Firmnumber='" + loVelmera.gcFirmnumber + "' ";
                            lcSqlcmd = lcSqlcmd + "and Ldfibs.Oowncode in (Select Distinct Intmkshort.Oowncode From Intmkshort Intmkshort Where Intmkshort.Firmnumber='" + loVelmera.gcFirmnumber + "'  ";
                            lcSqlcmd = lcSqlcmd + " " + tcMainstring + ") ";
                            break;
                        }
                    case 41: // Client details of status.In and 'SYS%' clients
                        {
                            // Keeps 'In' clients and any Oowncode beginning with 'SYS'. The
                            // default Fibsacct sort follows the same rule as angles 21 and 23: it
                            // is written only when tcOrdercriteria is blank.
                            lcSqlcmd += "Select Ldfibs.Oowncode as Oowncode,Ldfibs.Fibsacct as Fibsacct, ";
                            lcSqlcmd += "Ldfibs.Brcode as Brcode,Ldfibs.Family as Family,Ldfibs.Subcode as Subcode,Ldfibs.Subfamily as Subfamily, ";
                            lcSqlcmd += "Ldfibs.cTermcode as cTermcode,'  ' as Report,Ldfibs.Code as Code ";
                            lcSqlcmd += "From Ldfibs Ldfibs Where Ldfibs.Firmnumber='" + loVelmera.gcFirmnumber + "' and (Substr(Ldfibs.Code,1,2)='In' or Ldfibs.Oowncode like 'SYS%') ";
                            lcSqlcmd = lcSqlcmd + lcSaudalevel + tcMainstring;
                            if (string.IsNullOrWhiteSpace(tcOrdercriteria))
                            {
                                lcSqlcmd += " Order by ";
                                lcSqlcmd += "       Ldfibs.Fibsacct ";
                            }
                            break;
                        }

                    case 42: // Client details in Fosauda or matching the substring
                        {
                            // Angles 42 and 46 build identical statements with the same
                            // open-parenthesis pattern as angle 24, using Fosauda. tcSubstring
                            // must supply the other condition and the closing ')'.
                            lcSqlcmd += "Select Ldfibs.Oowncode as Oowncode,Ldfibs.Fibsacct as Fibsacct, ";
                            lcSqlcmd += "Ldfibs.Brcode as Brcode,Ldfibs.cTermcode as cTermcode,Ldfibs.Fibstype as Fibstype,Ldfibs.Code as Code, ";
                            lcSqlcmd += "Ldfibs.Family as Family,Ldfibs.Subcode as Subcode,Ldfibs.Groupcode as Groupcode,Ldfibs.Subfamily as Subfamily ";
                            lcSqlcmd = lcSqlcmd + "From Ldfibs Ldfibs Where Ldfibs.Firmnumber='" + loVelmera.gcFirmnumber + "' ";
                            lcSqlcmd = lcSqlcmd + "and (Ldfibs.Oowncode in (Select Distinct Fosauda.Oowncode From Fosauda Fosauda Where Fosauda.Firmnumber='" + loVelmera.gcFirmnumber + "'  ";
                            lcSqlcmd = lcSqlcmd + " " + tcMainstring + ") or " + tcSubstring;
                            break;
                        }

                    case 43: // Client details of status.In
                        {
                            // The 'In' filter is followed by lcSaudalevel and then tcMainstring.
                            lcSqlcmd += "Select Ldfibs.Oowncode as Oowncode,Ldfibs.Fibsacct as Fibsacct, ";
                            lcSqlcmd += "Ldfibs.Brcode as Brcode,Ldfibs.cTermcode as cTermcode,Ldfibs.Fibstype as Fibstype,Ldfibs.Code as Code ";
                            lcSqlcmd = lcSqlcmd + "From Ldfibs Ldfibs Where Ldfibs.Firmnumber='" + loVelmera.gcFirmnumber + "' and Substr(Ldfibs.Code,1,2)='In' " + lcSaudalevel + tcMainstring;
                            break;
                        }

                    case 44: // Client details of status.In
                        {
                            // Same columns as angle 123 and the same 'In' filter. No restriction
                            // fragment is added.
                            lcSqlcmd += "Select Ldfibs.Oowncode as Oowncode,Ldfibs.Fibsacct as Fibsacct, ";
                            lcSqlcmd += "Ldfibs.Brcode as Brcode,Ldfibs.Family as Family,Ldfibs.Subcode as Subcode,Ldfibs.Subfamily as Subfamily, ";
                            lcSqlcmd += "Ldfibs.cTermcode as cTermcode,'  ' as Report,Ldfibs.Code as Code ";
                            lcSqlcmd += "From Ldfibs Ldfibs Where Ldfibs.Firmnumber='" + loVelmera.gcFirmnumber + "' and Substr(Ldfibs.Code,1,2)='In' " + tcMainstring;
                            break;
                        }

                    case 45: // Client codes, branch, family and subfamily of status.In
                        {
                            // Column 2 here is Brcode, not Fibsacct. Because the later switch
                            // sorts by position, 'FIBSACCT' in tcOrdercriteria sorts this list by
                            // branch code.
                            lcSqlcmd += "Select Ldfibs.Oowncode as Oowncode,Ldfibs.Brcode as Brcode, ";
                            lcSqlcmd += "Ldfibs.Family as Family,Ldfibs.SubFamily as Subfamily ";
                            lcSqlcmd += "From Ldfibs Ldfibs Where Ldfibs.Firmnumber='" + loVelmera.gcFirmnumber + "' and Substr(Ldfibs.Code,1,2)='In' " + tcMainstring;
                            break;
                        }

                    case 46: // Client details in Fosauda or matching the substring
                        {
                            lcSqlcmd += "Select Ldfibs.Oowncode as Oowncode,Ldfibs.Fibsacct as Fibsacct, ";
                            lcSqlcmd += "Ldfibs.Brcode as Brcode,Ldfibs.cTermcode as cTermcode,Ldfibs.Fibstype as Fibstype,Ldfibs.Code as Code, ";
                            lcSqlcmd += "Ldfibs.Family as Family,Ldfibs.Subcode as Subcode,Ldfibs.Groupcode as Groupcode,Ldfibs.Subfamily as Subfamily ";
                            lcSqlcmd = lcSqlcmd + "From Ldfibs Ldfibs Where Ldfibs.Firmnumber='" + loVelmera.gcFirmnumber + "' ";
                            lcSqlcmd = lcSqlcmd + "and (Ldfibs.Oowncode in (Select Distinct Fosauda.Oowncode From Fosauda Fosauda Where Fosauda.Firmnumber='" + loVelmera.gcFirmnumber + "'  ";
                            lcSqlcmd = lcSqlcmd + " " + tcMainstring + ") or " + tcSubstring;
                            break;
                        }
                    case 47: // Client codes with their status code
                        {
                            // Only two columns come back. With 'FIBSACCT', the positional 'Order
                            // by 2' sorts by Code.
                            lcSqlcmd += "Select Ldfibs.Oowncode as Oowncode,Ldfibs.Code as Code ";
                            lcSqlcmd = lcSqlcmd + "From Ldfibs Ldfibs Where Ldfibs.Firmnumber='" + loVelmera.gcFirmnumber + "' " + tcMainstring;
                            break;
                        }
                    case 49: // All Client details, case 49 only of status.In
                    case 51:
                        {
                            // lcDbfalias holds the optional Code condition. For angle 49 it
                            // becomes " and Substr(Ldfibs.Code,1,2)='In' ". For angle 51 it is
                            // empty, so every Code prefix is returned.
                            if (tnAngleselection == 49)
                            {
                                lcDbfalias = " and Substr(Ldfibs.Code,1,2)='In' ";
                            }
                            else
                            {
                                lcDbfalias = "";
                            }

                            lcSqlcmd += "Select Ldfibs.Oowncode as Oowncode,Ldfibs.Fibsacct as Fibsacct, ";
                            lcSqlcmd += "Ldfibs.Brcode as Brcode,Ldfibs.Family as Family,Ldfibs.Subcode as Subcode,Ldfibs.Subfamily as Subfamily, ";
                            lcSqlcmd += "Ldfibs.cTermcode as cTermcode,Ldfibs.Fibstype as Fibstype,Ldfibs.Code as Code,Ldfibs.Groupcode as Groupcode ";
                            lcSqlcmd = lcSqlcmd + "From Ldfibs Ldfibs Where Ldfibs.Firmnumber='" + loVelmera.gcFirmnumber + "' " + lcDbfalias;
                            lcSqlcmd = lcSqlcmd + "" + tcMainstring;
                            break;
                        }

                    case 50: // Client details, case 50 limited to one row
                    case 52: // All Client details
                    case 55:
                    case 58:
                        {
                            // For angle 50, Rownum<=1 cuts the result to one row. Oracle numbers
                            // rows before any Order by is applied, so a later Order by sorts that
                            // single row rather than picking the first row of a sorted list.
                            if (tnAngleselection == 50)
                            {
                                lcDbfalias = " and Rownum<=1 ";
                            }
                            else
                            {
                                lcDbfalias = "";
                            }

                            lcSqlcmd += "Select Ldfibs.Oowncode as Oowncode,Ldfibs.Fibsacct as Fibsacct, ";
                            lcSqlcmd += "Ldfibs.Brcode as Brcode,Ldfibs.Family as Family,Ldfibs.Subcode as Subcode,Ldfibs.Subfamily as Subfamily, ";
                            lcSqlcmd += "Ldfibs.cTermcode as cTermcode,Ldfibs.Fibstype as Fibstype,Ldfibs.Code as Code,Ldfibs.Groupcode as Groupcode, ";
                            lcSqlcmd += "Ldfibs.Dealercode as Dealercode,'  ' as Report,Ldfibs.cTeamleader as cTeamleader, ";
                            lcSqlcmd += "Ldfibs.cIntroducercode as cIntroducercode,Ldfibs.cRelationshipcode as cRelationshipcode ";
                            lcSqlcmd = lcSqlcmd + "From Ldfibs Ldfibs Where Ldfibs.Firmnumber='" + loVelmera.gcFirmnumber + "' " + lcDbfalias;
                            lcSqlcmd = lcSqlcmd + "" + lcSaudalevel + tcMainstring + " ";
                            break;
                        }
                    case 53: // All Client details of systematic clients
                        {
                            // These Oowncode values are matched exactly as written, trailing
                            // spaces included, and are joined into one parenthesised OR list. No
                            // restriction fragment and no tcSubstring is added.
                            string lcSySTradestp = "SYS14     ";
                            string lcSySCofee = "SYS18     ";
                            string lcSySTaradtpSb = "SYS68     ";
                            string lcSySFlexisip = "SYS65     ";
                            string lcSySTstpicicipr = "SYS69     ";
                            string lcSySTradestpidbiinav = "SYS70     ";
                            string lcSySTradestphdfcinav = "SYS71     ";
                            string lcSySTradestpbirla = "SYS72     ";
                            string lcSySTradestpICICIPRU = "SYS75     ";
                            lcSqlcmd += "Select Ldfibs.Oowncode as Oowncode,Ldfibs.Fibsacct as Fibsacct, ";
                            lcSqlcmd += "Ldfibs.Brcode as Brcode,Ldfibs.Family as Family,Ldfibs.Subcode as Subcode,Ldfibs.Subfamily as Subfamily, ";
                            lcSqlcmd += "Ldfibs.cTermcode as cTermcode,Ldfibs.Fibstype as Fibstype,Ldfibs.Code as Code,Ldfibs.Groupcode as Groupcode,'  ' as Report ";
                            lcSqlcmd += "From Ldfibs Ldfibs Where Ldfibs.Firmnumber='" + loVelmera.gcFirmnumber + "' and (Ldfibs.Oowncode='" + lcSySTradestp + "' or ";
                            lcSqlcmd += "Ldfibs.Oowncode='" + lcSySCofee + "' or Ldfibs.Oowncode='" + lcSySTaradtpSb + "' or Ldfibs.Oowncode='" + lcSySTstpicicipr + "' or ";
                            lcSqlcmd += "Ldfibs.Oowncode='" + lcSySFlexisip + "' or Ldfibs.Oowncode='" + lcSySTradestpidbiinav + "' or Ldfibs.Oowncode='" + lcSySTradestphdfcinav + "' or ";
                            lcSqlcmd += "Ldfibs.Oowncode='" + lcSySTradestpbirla + "' or Ldfibs.Oowncode='" + lcSySTradestpICICIPRU + "') " + tcMainstring;
                            break;
                        }

                    case 54: // Client details whose oowncode is in Spanbreak
                        {
                            // Distinct is needed because Spanbreak is joined directly and may hold
                            // several rows for one client.
                            lcSqlcmd += "Select Distinct Ldfibs.Oowncode as Oowncode,Ldfibs.Fibsacct as Fibsacct, ";
                            lcSqlcmd += "Ldfibs.Brcode as Brcode,Ldfibs.cTermcode as cTermcode ";
                            lcSqlcmd = lcSqlcmd + "From Ldfibs Ldfibs,Spanbreak Spanbreak Where Ldfibs.Firmnumber='" + loVelmera.gcFirmnumber + "' and ";
                            lcSqlcmd = lcSqlcmd + "Spanbreak.Firmnumber='" + loVelmera.gcFirmnumber + "' and Ldfibs.Oowncode=Spanbreak.Oowncode ";
                            lcSqlcmd = lcSqlcmd + tcMainstring;
                            break;
                        }

                    case 56: // Client details of status.In, 'SYS%' clients and 'STKADJUST'
                        {
                            // Adds the literal 'STKADJUST ', trailing space included, to the 'In'
                            // and 'SYS%' set.
                            lcSqlcmd += "Select Ldfibs.Oowncode as Oowncode,Ldfibs.Fibsacct as Fibsacct, ";
                            lcSqlcmd += "Ldfibs.Brcode as Brcode,Ldfibs.Family as Family,Ldfibs.Subcode as Subcode,Ldfibs.Subfamily as Subfamily, ";
                            lcSqlcmd += "Ldfibs.cTermcode as cTermcode,'  ' as Report,Ldfibs.Code as Code ";
                            lcSqlcmd = lcSqlcmd + "From Ldfibs Ldfibs Where Ldfibs.Firmnumber='" + loVelmera.gcFirmnumber + "' and (Substr(Ldfibs.Code,1,2)='In' or ";
                            lcSqlcmd = lcSqlcmd + "Ldfibs.Oowncode like 'SYS%' or Ldfibs.Oowncode='STKADJUST ') " + tcMainstring;
                            break;
                        }

                    case 57: // Client details of table Ldfibs which exists in table Demat
                        {
                            // Same as the Demat half of angle 12, but both caller fragments go
                            // into the one subquery and no restriction is applied.
                            lcSqlcmd += "Select Ldfibs.Oowncode as Oowncode,Ldfibs.Fibsacct as Fibsacct,Ldfibs.Brcode as Brcode,Ldfibs.cTermcode ";
                            lcSqlcmd += "as cTermcode From Ldfibs Ldfibs Where Exists ( Select 1 From Demat Demat Where ";
                            lcSqlcmd = lcSqlcmd + "Ldfibs.Firmnumber='" + loVelmera.gcFirmnumber + "' and Ldfibs.Oowncode=Demat.Clientocode ";
                            lcSqlcmd = lcSqlcmd + "and Demat.Firmnumber='" + loVelmera.gcFirmnumber + "' " + tcMainstring + tcSubstring + " ) ";
                            break;
                        }

                    case 59: // Client details of status.Fa and also lets us know about finance client falls under restricted cash list
                        {
                            lcDbfalias = "";
                            // Decode turns cRestrict into a number: 'Y' gives 1, and any other
                            // value, including null, gives 0. lcDbfalias is set to empty, so
                            // tcMainstring follows the firm and 'Fa' filters directly. Angle 61
                            // builds the same statement.
                            lcSqlcmd += "Select Ldfibs.Oowncode as Oowncode,Ldfibs.Fibsacct as Fibsacct, ";
                            lcSqlcmd += "Ldfibs.Brcode as Brcode,Ldfibs.Family as Family,Ldfibs.Subcode as Subcode,Ldfibs.Subfamily as Subfamily, ";
                            lcSqlcmd += "Ldfibs.cTermcode as cTermcode,Ldfibs.Fibstype as Fibstype,Ldfibs.Code as Code,Ldfibs.Groupcode as Groupcode, ";
                            lcSqlcmd += "Ldfibs.Dealercode as Dealercode,'  ' as Report,Decode(Ldfibs.cRestrict,'Y',1,0) as cRestrict ";
                            lcSqlcmd = lcSqlcmd + "From Ldfibs Ldfibs Where Ldfibs.Firmnumber='" + loVelmera.gcFirmnumber + "' and Substr(Ldfibs.Code,1,2)='Fa' " + lcDbfalias;
                            lcSqlcmd = lcSqlcmd + "" + tcMainstring;
                            break;
                        }

                    case 60: // Client details electing to trade in Internet environment
                        {
                            // The EXISTS subquery needs a Sauda row, a Cldetail row with
                            // cInternetTradingclient 'Y', and an Accountgensub row for the same
                            // Oowncode and firm. tcMainstring and lcSaudalevel go inside it, where
                            // the default lcSaudalevel compares the outer Ldfibs columns.
                            lcSqlcmd += "Select Ldfibs.Oowncode as Oowncode,Ldfibs.Fibsacct as Fibsacct, ";
                            lcSqlcmd += "Ldfibs.Brcode as Brcode,Ldfibs.cTermcode as cTermcode ";
                            lcSqlcmd += "From Ldfibs Ldfibs Where Exists (Select 1 From Sauda Sauda,Cldetail Cldetail,Accountgensub Accountgensub ";
                            lcSqlcmd = lcSqlcmd + "Where Sauda.Firmnumber='" + loVelmera.gcFirmnumber + "' and Cldetail.Firmnumber='" + loVelmera.gcFirmnumber + "' ";
                            lcSqlcmd = lcSqlcmd + "and Accountgensub.Firmnumber='" + loVelmera.gcFirmnumber + "' ";
                            lcSqlcmd += "and Sauda.Oowncode=Cldetail.Oowncode and Sauda.Oowncode=Accountgensub.Oowncode and Cldetail.cInternetTradingclient='Y' ";
                            lcSqlcmd = lcSqlcmd + "and Sauda.Oowncode=Ldfibs.Oowncode " + tcMainstring + lcSaudalevel + ") ";
                            break;
                        }
                    case 61: // Client details of status.Fa and also lets us know about finance client falls under restricted cash list
                        {
                            lcDbfalias = "";
                            lcSqlcmd += "Select Ldfibs.Oowncode as Oowncode,Ldfibs.Fibsacct as Fibsacct, ";
                            lcSqlcmd += "Ldfibs.Brcode as Brcode,Ldfibs.Family as Family,Ldfibs.Subcode as Subcode,Ldfibs.Subfamily as Subfamily, ";
                            lcSqlcmd += "Ldfibs.cTermcode as cTermcode,Ldfibs.Fibstype as Fibstype,Ldfibs.Code as Code,Ldfibs.Groupcode as Groupcode, ";
                            lcSqlcmd += "Ldfibs.Dealercode as Dealercode,'  ' as Report,Decode(Ldfibs.cRestrict,'Y',1,0) as cRestrict ";
                            lcSqlcmd = lcSqlcmd + "From Ldfibs Ldfibs Where Ldfibs.Firmnumber='" + loVelmera.gcFirmnumber + "' and Substr(Ldfibs.Code,1,2)='Fa' " + lcDbfalias;
                            lcSqlcmd = lcSqlcmd + "" + tcMainstring;
                            break;
                        }
                    case 64: // Client details of Ldfibs which exist in Sauda
                        {
                            // IN subquery on Sauda with both caller fragments inside. Unlike angle
                            // 4, no branch or client restriction is added.
                            lcSqlcmd = "Select Ldfibs.Oowncode as Oowncode,Ldfibs.Fibsacct as Fibsacct, ";
                            lcSqlcmd = lcSqlcmd + "Ldfibs.Brcode as Brcode,Ldfibs.cTermcode as cTermcode From Ldfibs Ldfibs Where Ldfibs.Firmnumber='" + loVelmera.gcFirmnumber + "' ";
                            lcSqlcmd = lcSqlcmd + "and Ldfibs.Oowncode in (Select Distinct Sauda.Oowncode From Sauda Sauda Where Sauda.Firmnumber='" + loVelmera.gcFirmnumber + "'  ";
                            lcSqlcmd = lcSqlcmd + " " + tcMainstring + tcSubstring + ") ";
                            break;
                        }
                    case 65:  // Client details of Ldfibs which exist in Fosauda
                        {
                            // The Fosauda version of angle 64, with Dealercode added to the
                            // columns.
                            lcSqlcmd = "Select Ldfibs.Oowncode as Oowncode,Ldfibs.Fibsacct as Fibsacct, ";
                            lcSqlcmd = lcSqlcmd + "Ldfibs.Brcode as Brcode,Ldfibs.cTermcode as cTermcode,Ldfibs.Dealercode as Dealercode ";
                            lcSqlcmd = lcSqlcmd + "From Ldfibs Ldfibs Where Ldfibs.Firmnumber='" + loVelmera.gcFirmnumber + "' ";
                            lcSqlcmd = lcSqlcmd + "and Ldfibs.Oowncode in (Select Distinct Fosauda.Oowncode From Fosauda Fosauda Where Fosauda.Firmnumber='" + loVelmera.gcFirmnumber + "'  ";
                            lcSqlcmd = lcSqlcmd + " " + tcMainstring + tcSubstring + ") ";
                            break;
                        }

                    case 66: // Client details of table Ldfibs which exists in table Sauda or Demat 
                        {
                            // Union of a Sauda IN query and a Demat IN query. tcMainstring filters
                            // the Sauda half and tcSubstring the Demat half, and Union merges
                            // clients found in both.
                            lcSqlcmd = "Select Ldfibs.Oowncode as Oowncode,Ldfibs.Fibsacct as Fibsacct, ";
                            lcSqlcmd = lcSqlcmd + "Ldfibs.Brcode as Brcode,Ldfibs.cTermcode as cTermcode From Ldfibs Ldfibs Where Ldfibs.Firmnumber='" + loVelmera.gcFirmnumber + "' ";
                            lcSqlcmd += "and Ldfibs.Oowncode in (Select Distinct Sauda.Oowncode  From ";
                            lcSqlcmd = lcSqlcmd + "Sauda Sauda Where Sauda.Firmnumber='" + loVelmera.gcFirmnumber + "' " + tcMainstring + " ) ";
                            lcSqlcmd += "Union ";
                            lcSqlcmd += "Select Ldfibs.Oowncode as Oowncode,Ldfibs.Fibsacct as Fibsacct,Ldfibs.Brcode as Brcode,Ldfibs.cTermcode ";
                            lcSqlcmd = lcSqlcmd + "as cTermcode From Ldfibs Ldfibs Where Ldfibs.Firmnumber='" + loVelmera.gcFirmnumber + "' and Ldfibs.Oowncode in  ";
                            lcSqlcmd = lcSqlcmd + "( Select Distinct Demat.Clientocode From Demat Demat Where Demat.Firmnumber='" + loVelmera.gcFirmnumber + "' " + tcSubstring + " ) ";
                            break;
                        }

                    case 67: // Client details of table Ldfibs which exists in table Demat without mainstring advantage
                        {
                            // Both caller fragments go into the Demat subquery, so only Demat
                            // columns and the outer Ldfibs row are in reach.
                            lcSqlcmd = "Select Ldfibs.Oowncode as Oowncode,Ldfibs.Fibsacct as Fibsacct,Ldfibs.Brcode as Brcode,Ldfibs.cTermcode ";
                            lcSqlcmd = lcSqlcmd + "as cTermcode From Ldfibs Ldfibs Where Ldfibs.Firmnumber='" + loVelmera.gcFirmnumber + "' and Ldfibs.Oowncode in ";
                            lcSqlcmd = lcSqlcmd + "( Select Distinct Demat.Clientocode From Demat Demat Where Demat.Firmnumber='" + loVelmera.gcFirmnumber + "' ";
                            lcSqlcmd = lcSqlcmd + "" + tcMainstring + tcSubstring + " ) ";
                            break;
                        }
                    case 68: // Client details electing to trade in Internet environment
                        {
                            // lnInternetsoftware is an int added by string concatenation, so the
                            // condition is written into the text as nInternetsoftware=1.
                            int lnInternetsoftware = 1;
                            lcSqlcmd += "Select Ldfibs.Oowncode as Oowncode,Ldfibs.Fibsacct as Fibsacct, ";
                            lcSqlcmd += "Ldfibs.Brcode as Brcode,Ldfibs.Family as Family,Ldfibs.Subcode as Subcode,Ldfibs.Subfamily as Subfamily, ";
                            lcSqlcmd += "Ldfibs.cTermcode as cTermcode,'  ' as Report,Ldfibs.Code as Code ";
                            lcSqlcmd += "From Ldfibs Ldfibs,Cldetail Cldetail,Accountgensub Accountgensub ";
                            lcSqlcmd += "Where Ldfibs.Firmnumber='" + loVelmera.gcFirmnumber + "' and Cldetail.Firmnumber='" + loVelmera.gcFirmnumber + "' ";
                            lcSqlcmd += "and Ldfibs.Oowncode=Cldetail.Oowncode and Cldetail.cInternetTradingClient='Y' and ";
                            lcSqlcmd += "Accountgensub.Firmnumber='" + loVelmera.gcFirmnumber + "' and Accountgensub.nInternetsoftware=" + lnInternetsoftware;
                            lcSqlcmd = lcSqlcmd + "and Ldfibs.Oowncode=Accountgensub.Oowncode " + tcMainstring;
                            break;
                        }

                    case 101: // Client details of status.In and status.Fa
                    case 117:
                        {
                            // Angles 101 and 117 accept both the 'In' and the 'Fa' Code prefixes
                            // and use only tcMainstring.
                            lcSqlcmd = "Select Ldfibs.Oowncode as Oowncode,Ldfibs.Fibsacct as Fibsacct, ";
                            lcSqlcmd += "Ldfibs.Brcode as Brcode,Ldfibs.cTermcode as cTermcode,Ldfibs.Code as Code ";
                            lcSqlcmd = lcSqlcmd + "From Ldfibs Ldfibs Where Ldfibs.Firmnumber='" + loVelmera.gcFirmnumber + "' ";
                            lcSqlcmd = lcSqlcmd + "and (Substr(Ldfibs.code, 1, 2) = 'In' or Substr(Ldfibs.code, 1, 2) = 'Fa')" + tcMainstring;
                            break;
                        }

                    case 103: // Client details of status.Fa
                    case 106:
                        {
                            if (tnAngleselection == 103)
                            {
                                // Angle 103 uses tcMainstring and tcSubstring. Angle 106 uses
                                // tcMainstring only and adds Fibstype.
                                lcSqlcmd = "Select Ldfibs.Oowncode as Oowncode,Ldfibs.Fibsacct as Fibsacct, ";
                                lcSqlcmd = lcSqlcmd + "Ldfibs.Brcode as Brcode,Ldfibs.cTermcode as cTermcode ";
                                lcSqlcmd = lcSqlcmd + "From Ldfibs Ldfibs Where Ldfibs.Firmnumber='" + loVelmera.gcFirmnumber + "' and Substr(Ldfibs.Code,1,2)='Fa' " + tcMainstring + tcSubstring;
                            }
                            else
                            {
                                lcSqlcmd = "Select Ldfibs.Oowncode as Oowncode,Ldfibs.Fibsacct as Fibsacct, ";
                                lcSqlcmd = lcSqlcmd + "Ldfibs.Brcode as Brcode,Ldfibs.cTermcode as cTermcode,Ldfibs.Fibstype as Fibstype ";
                                lcSqlcmd = lcSqlcmd + "From Ldfibs Ldfibs Where Ldfibs.Firmnumber='" + loVelmera.gcFirmnumber + "' and Substr(Ldfibs.Code,1,2)='Fa' " + tcMainstring;
                            }

                            break;
                        }

                    case 123: // Client details of status.In
                        {
                            // Same 'In' filter and columns as angle 44. Only tcMainstring narrows
                            // the result.
                            lcSqlcmd = "Select Ldfibs.Oowncode as Oowncode,Ldfibs.Fibsacct as Fibsacct, ";
                            lcSqlcmd += "Ldfibs.Brcode as Brcode,Ldfibs.Family as Family,Ldfibs.Subcode as Subcode,Ldfibs.Subfamily as Subfamily, ";
                            lcSqlcmd += "Ldfibs.cTermcode as cTermcode,'  ' as Report,Ldfibs.Code as Code ";
                            lcSqlcmd += "From Ldfibs Ldfibs Where Ldfibs.Firmnumber='" + loVelmera.gcFirmnumber + "' and Substr(Ldfibs.Code,1,2)='In' " + tcMainstring;
                            break;
                        }

                    case 69: // All Client details excluding Firmnumber='KAH!-90112'
                        {
                            // Selects every firm except the one held in lcsysmaster, instead of
                            // filtering on gcFirmnumber, so rows from several firms can come back.
                            // tcMainstring is the only other filter.
                            lcDbfalias = "";
                            string lcsysmaster = "KAH!-90112";
                            lcSqlcmd += "Select Ldfibs.Oowncode as Oowncode,Ldfibs.Fibsacct as Fibsacct, ";
                            lcSqlcmd += "Ldfibs.Brcode as Brcode,Ldfibs.Family as Family,Ldfibs.Subcode as Subcode,Ldfibs.Subfamily as Subfamily, ";
                            lcSqlcmd += "Ldfibs.cTermcode as cTermcode,Ldfibs.Fibstype as Fibstype,Ldfibs.Code as Code,Ldfibs.Groupcode as Groupcode ";
                            lcSqlcmd = lcSqlcmd + "From Ldfibs Ldfibs Where Ldfibs.Firmnumber!='" + lcsysmaster + "' " + lcDbfalias;
                            lcSqlcmd = lcSqlcmd + "" + tcMainstring;
                            break;
                        }

                    case 70: // Client details that are institute with in Cldetail
                        {
                            // Any one of the Institute, Fii or Warehousing flags set to 'Y' in
                            // Cldetail qualifies the client.
                            lcSqlcmd += "Select Ldfibs.Oowncode as Oowncode,Ldfibs.Fibsacct as Fibsacct, ";
                            lcSqlcmd += "Ldfibs.Brcode as Brcode,Ldfibs.Family as Family,Ldfibs.Subcode as Subcode,Ldfibs.Subfamily as Subfamily, ";
                            lcSqlcmd += "Ldfibs.cTermcode as cTermcode,'  ' as Report,Ldfibs.Code as Code ";
                            lcSqlcmd = lcSqlcmd + "From Ldfibs Ldfibs,Cldetail Cldetail Where Ldfibs.Firmnumber='" + loVelmera.gcFirmnumber + "' and Cldetail.Firmnumber='" + loVelmera.gcFirmnumber + "' ";
                            lcSqlcmd = lcSqlcmd + "and Ldfibs.Oowncode=Cldetail.Oowncode and (Cldetail.Institute='Y' or Cldetail.Fii='Y' or Cldetail.Warehousing='Y') " + tcMainstring;
                            break;
                        }

                    case 71: // Client details electing to receive ECN and Economic confirmation
                        {
                            // The IN subquery is a MINUS: client codes for the firm with a digital
                            // report row where nStatus is 3 or 4 or nBouncestatus is 1, minus
                            // codes with a row where nStatus is 2. tcMainstring appears in both
                            // halves of the MINUS, lcSaudalevel only in the subtracted half. The
                            // client must also have cEconfirmation 'Y' in Cldetail.
                            lcSqlcmd += "Select Ldfibs.Oowncode as Oowncode,Ldfibs.Fibsacct as Fibsacct, ";
                            lcSqlcmd += "Ldfibs.Brcode as Brcode,Ldfibs.cTermcode as cTermcode,Ldfibs.Fibstype as Fibstype,Ldfibs.Code as Code, ";
                            lcSqlcmd += "Ldfibs.Family as Family,Ldfibs.Subcode as Subcode,Ldfibs.Groupcode as Groupcode,Ldfibs.Subfamily as Subfamily ";
                            lcSqlcmd = lcSqlcmd + "From Ldfibs Ldfibs,Cldetail Cldetail Where Ldfibs.Firmnumber='" + loVelmera.gcFirmnumber + "' and Ldfibs.Firmnumber=Cldetail.Firmnumber ";
                            lcSqlcmd += "and Ldfibs.Oowncode=Cldetail.Oowncode and Cldetail.cEconfirmation='Y' and Ldfibs.Oowncode in (Select Distinct tbldigitalreports.cClientcode From tblDigitalreports tblDigitalreports ";
                            lcSqlcmd = lcSqlcmd + "Where tblDigitalreports.cFirmnumber='" + loVelmera.gcFirmnumber + "' and (tblDigitalreports.nStatus=3 or ";
                            lcSqlcmd = lcSqlcmd + "tblDigitalreports.nStatus=4 or tblDigitalreports.nBouncestatus=1) " + tcMainstring + " minus ";
                            lcSqlcmd += "Select Distinct tblDigitalreports.cClientcode From tblDigitalreports tblDigitalreports Where ";
                            lcSqlcmd = lcSqlcmd + "tblDigitalreports.cFirmnumber='" + loVelmera.gcFirmnumber + "' and tblDigitalreports.nStatus=2 " + tcMainstring + lcSaudalevel + ") ";
                            break;
                        }

                    case 72: // Client details along with Pan number(replacing client code)
                        {
                            // The first Union half replaces cTermcode with the first ten
                            // characters of Accountaddressdetail.Pangir, keeping the alias
                            // cTermcode. The second half adds 'SYS%' clients with their own
                            // cTermcode. A 'SYS%' client that also has an address row can come
                            // back twice, because the two rows differ in that column.
                            lcSqlcmd += "Select Ldfibs.Oowncode as Oowncode,Ldfibs.Fibsacct as Fibsacct, ";
                            lcSqlcmd += "Ldfibs.Brcode as Brcode,Ldfibs.Family as Family,Ldfibs.Subcode as Subcode,Ldfibs.Subfamily as Subfamily, ";
                            lcSqlcmd += "Substr(Accountaddressdetail.Pangir,1,10) as cTermcode,'  ' as Report,Ldfibs.Code as Code ";
                            lcSqlcmd = lcSqlcmd + "From Ldfibs Ldfibs,Accountaddressdetail Accountaddressdetail Where Ldfibs.Firmnumber='" + loVelmera.gcFirmnumber + "' ";
                            lcSqlcmd = lcSqlcmd + "and Accountaddressdetail.Firmnumber='" + loVelmera.gcFirmnumber + "' and Ldfibs.Oowncode=Accountaddressdetail.Oowncode ";
                            lcSqlcmd = lcSqlcmd + " " + tcMainstring + " Union ";
                            lcSqlcmd += "Select Ldfibs.Oowncode as Oowncode,Ldfibs.Fibsacct as Fibsacct, ";
                            lcSqlcmd += "Ldfibs.Brcode as Brcode,Ldfibs.Family as Family,Ldfibs.Subcode as Subcode,Ldfibs.Subfamily as Subfamily, ";
                            lcSqlcmd += "Ldfibs.cTermcode as cTermcode,'  ' as Report,Ldfibs.Code as Code ";
                            lcSqlcmd += "From Ldfibs Ldfibs Where Ldfibs.Firmnumber='" + loVelmera.gcFirmnumber + "' and Ldfibs.Oowncode like 'SYS%' " + tcMainstring;
                            break;
                        }

                    case 73: // Client details along with their precode and family code from Sauda and PIN Code from Accountaddressdetail
                        {
                            // Angles 73 and 74 add Pincode from Accountaddressdetail. The Sauda or
                            // Fosauda subquery takes tcMainstring and lcSaudalevel, and the
                            // default lcSaudalevel there compares the outer Ldfibs columns.
                            lcSqlcmd += "Select Ldfibs.Oowncode as Oowncode,Ldfibs.Fibsacct as Fibsacct, ";
                            lcSqlcmd += "Ldfibs.Brcode as Brcode,Ldfibs.cTermcode as cTermcode,Ldfibs.Fibstype as Fibstype,Ldfibs.Code as Code, ";
                            lcSqlcmd += "Ldfibs.Family as Family,Ldfibs.Subcode as Subcode,Ldfibs.Groupcode as Groupcode,Ldfibs.Subfamily as Subfamily, ";
                            lcSqlcmd += "AccountAddressdetail.Pincode as Pincode ";
                            lcSqlcmd = lcSqlcmd + "From Ldfibs Ldfibs,Accountaddressdetail Accountaddressdetail Where Ldfibs.Firmnumber='" + loVelmera.gcFirmnumber + "' ";
                            lcSqlcmd = lcSqlcmd + "and AccountAddressdetail.Firmnumber='" + loVelmera.gcFirmnumber + "' and Ldfibs.Oowncode=Accountaddressdetail.Oowncode ";
                            lcSqlcmd += " and Ldfibs.Oowncode ";
                            lcSqlcmd = lcSqlcmd + "in (Select Distinct Sauda.Oowncode From Sauda Sauda Where Sauda.Firmnumber='" + loVelmera.gcFirmnumber + "'  ";
                            lcSqlcmd = lcSqlcmd + " " + tcMainstring + lcSaudalevel + ") ";
                            break;
                        }

                    case 74: // Client details along with their precode and family code from Fosauda and PIN Code from Accountaddressdetail
                        {
                            lcSqlcmd += "Select Ldfibs.Oowncode as Oowncode,Ldfibs.Fibsacct as Fibsacct, ";
                            lcSqlcmd += "Ldfibs.Brcode as Brcode,Ldfibs.cTermcode as cTermcode,Ldfibs.Fibstype as Fibstype,Ldfibs.Code as Code, ";
                            lcSqlcmd += "Ldfibs.Family as Family,Ldfibs.Subcode as Subcode,Ldfibs.Groupcode as Groupcode,Ldfibs.Subfamily as Subfamily, ";
                            lcSqlcmd += "AccountAddressdetail.Pincode as Pincode ";
                            lcSqlcmd = lcSqlcmd + "From Ldfibs Ldfibs,Accountaddressdetail Accountaddressdetail Where Ldfibs.Firmnumber='" + loVelmera.gcFirmnumber + "' ";
                            lcSqlcmd = lcSqlcmd + "and AccountAddressdetail.Firmnumber='" + loVelmera.gcFirmnumber + "' and Ldfibs.Oowncode=Accountaddressdetail.Oowncode ";
                            lcSqlcmd += " and Ldfibs.Oowncode ";
                            lcSqlcmd = lcSqlcmd + "in (Select Distinct Fosauda.Oowncode From Fosauda Fosauda Where Fosauda.Firmnumber='" + loVelmera.gcFirmnumber + "'  ";
                            lcSqlcmd = lcSqlcmd + " " + tcMainstring + lcSaudalevel + ") ";
                            break;
                        }

                    case 75: // All Client details
                        {
                            // Writes no Where keyword and no firm filter, and lcDbfalias is empty.
                            // tcMainstring must therefore start with 'Where' to filter anything;
                            // an empty tcMainstring returns every Ldfibs row.
                            lcDbfalias = "";
                            lcSqlcmd += "Select Ldfibs.Oowncode as Oowncode,Ldfibs.Fibsacct as Fibsacct, ";
                            lcSqlcmd += "Ldfibs.Brcode as Brcode,Ldfibs.Family as Family,Ldfibs.Subcode as Subcode,Ldfibs.Subfamily as Subfamily, ";
                            lcSqlcmd += "Ldfibs.cTermcode as cTermcode,Ldfibs.Fibstype as Fibstype,Ldfibs.Code as Code,Ldfibs.Groupcode as Groupcode, ";
                            lcSqlcmd += "Ldfibs.Dealercode as Dealercode,'  ' as Report,Ldfibs.cTeamleader as cTeamleader,Ldfibs.cIntroducercode as cIntroducercode ";
                            lcSqlcmd = lcSqlcmd + "From Ldfibs Ldfibs " + lcDbfalias + tcMainstring;
                            break;
                        }

                    case 76: // Client details that are institutions (Instit,FII,WHouse in cldetail) and present in Sauda
                        {
                            // Three-way join with Distinct. Cldetail must carry one of the
                            // institute flags, and the client needs at least one Sauda row for the
                            // firm in angle 76, or one Fosauda row in angle 77.
                            lcSqlcmd += "Select Distinct Ldfibs.Oowncode as Oowncode,Ldfibs.Fibsacct as Fibsacct, ";
                            lcSqlcmd += "Ldfibs.Brcode as Brcode,Ldfibs.cTermcode as cTermcode,Ldfibs.Code as Code,Ldfibs.Fibstype as Fibstype, ";
                            lcSqlcmd += "Ldfibs.Family as Family,Ldfibs.Subcode as Subcode,Ldfibs.Groupcode as Groupcode,Ldfibs.Subfamily as Subfamily ";
                            lcSqlcmd = lcSqlcmd + "From Ldfibs Ldfibs,Sauda Sauda,Cldetail Cldetail Where Ldfibs.Firmnumber='" + loVelmera.gcFirmnumber + "' and Ldfibs.Oowncode=Sauda.Oowncode ";
                            lcSqlcmd = lcSqlcmd + "and Sauda.Firmnumber='" + loVelmera.gcFirmnumber + "' and Ldfibs.Firmnumber=Cldetail.Firmnumber and Ldfibs.Oowncode=Cldetail.Oowncode ";
                            lcSqlcmd = lcSqlcmd + "and (Cldetail.Institute='Y' or Cldetail.Fii='Y' or Cldetail.Warehousing='Y') " + tcMainstring + tcSubstring;
                            break;
                        }

                    case 77: // Client details that are institutions (Instit,FII,WHouse in cldetail) and present in Fosauda
                        {
                            lcSqlcmd += "Select Distinct Ldfibs.Oowncode as Oowncode,Ldfibs.Fibsacct as Fibsacct, ";
                            lcSqlcmd += "Ldfibs.Brcode as Brcode,Ldfibs.cTermcode as cTermcode,Ldfibs.Code as Code,Ldfibs.Fibstype as Fibstype, ";
                            lcSqlcmd += "Ldfibs.Family as Family,Ldfibs.Subcode as Subcode,Ldfibs.Groupcode as Groupcode,Ldfibs.Subfamily as Subfamily ";
                            lcSqlcmd = lcSqlcmd + "From Ldfibs Ldfibs,Fosauda Fosauda,Cldetail Cldetail Where Ldfibs.Firmnumber='" + loVelmera.gcFirmnumber + "' and Ldfibs.Oowncode=Fosauda.Oowncode ";
                            lcSqlcmd = lcSqlcmd + "and Fosauda.Firmnumber='" + loVelmera.gcFirmnumber + "' and Ldfibs.Firmnumber=Cldetail.Firmnumber and Ldfibs.Oowncode=Cldetail.Oowncode ";
                            lcSqlcmd = lcSqlcmd + "and (Cldetail.Institute='Y' or Cldetail.Fii='Y' or Cldetail.Warehousing='Y') " + tcMainstring + tcSubstring;
                            break;
                        }

                    case 78: // Client details of portfolio clients
                        {
                            // Clients whose Cldetail row has cPortfolio 'Y', excluding the 'TM'
                            // code prefix. tcMainstring comes before lcSaudalevel.
                            lcSqlcmd += "Select Ldfibs.Oowncode as Oowncode,Ldfibs.Fibsacct as Fibsacct, ";
                            lcSqlcmd += "Ldfibs.Brcode as Brcode,Ldfibs.cTermcode as cTermcode,Ldfibs.Subcode as Subcode,Ldfibs.Family as Family, ";
                            lcSqlcmd += "Ldfibs.Code as Code,Ldfibs.Dealercode as Dealercode,Ldfibs.Subfamily as Subfamily ";
                            lcSqlcmd = lcSqlcmd + "From Ldfibs Ldfibs,Cldetail Cldetail Where Ldfibs.Firmnumber='" + loVelmera.gcFirmnumber + "' and Substr(Ldfibs.Code,1,2)!='TM' and ";
                            lcSqlcmd = lcSqlcmd + "Cldetail.Firmnumber='" + loVelmera.gcFirmnumber + "' and Ldfibs.Oowncode=Cldetail.Oowncode and Cldetail.cPortfolio='Y' ";
                            lcSqlcmd = lcSqlcmd + " " + tcMainstring + lcSaudalevel;
                            break;
                        }

                    case 79: // Client details of status.In with the short dealer name from Accountaddressdetail
                        {
                            // Adds cShortdealername from Accountaddressdetail. A client with no
                            // address row for the firm is left out, because this is an inner join.
                            lcSqlcmd += "Select Ldfibs.Oowncode as Oowncode,Ldfibs.Fibsacct as Fibsacct, ";
                            lcSqlcmd += "Ldfibs.Brcode as Brcode,Ldfibs.cTermcode as cTermcode,Ldfibs.Dealercode as Dealercode,Ldfibs.Family as Family, ";
                            lcSqlcmd += "Accountaddressdetail.cShortdealername as cShortdealername From Ldfibs Ldfibs,";
                            lcSqlcmd = lcSqlcmd + "Accountaddressdetail Accountaddressdetail Where Ldfibs.Firmnumber='" + loVelmera.gcFirmnumber + "' and ";
                            lcSqlcmd += "Substr(Ldfibs.code,1,2)='In' and Ldfibs.Firmnumber=Accountaddressdetail.Firmnumber and ";
                            lcSqlcmd += "Ldfibs.Oowncode=Accountaddressdetail.Oowncode  ";
                            lcSqlcmd = lcSqlcmd + " " + tcMainstring;
                            break;
                        }

                    case 80: // Client details of table Ldfibs which exists in table cldp. This is used to display the list of nonpowerofattorney and nonfirmbenificiary client
                        {
                            // Joins Cldp on firm and Code rather than Oowncode. tcMainstring sits
                            // between the join and the two Cldp flag tests, so it must be a
                            // complete condition with its own leading connective.
                            lcSqlcmd = "Select Distinct ";
                            lcSqlcmd += "      Ldfibs.Oowncode as Oowncode, ";
                            lcSqlcmd += "      Ldfibs.Fibsacct as Fibsacct, ";
                            lcSqlcmd += "      Ldfibs.Brcode as Brcode, ";
                            lcSqlcmd += "      Ldfibs.Family as Family, ";
                            lcSqlcmd += "      Ldfibs.Subcode as Subcode, ";
                            lcSqlcmd += "      Ldfibs.Subfamily as Subfamily, ";
                            lcSqlcmd += "      Ldfibs.cTermcode as cTermcode, ";
                            lcSqlcmd += "      Ldfibs.Code as Code ";
                            lcSqlcmd += "From Ldfibs Ldfibs,Cldp Cldp ";
                            lcSqlcmd = lcSqlcmd + "     Where Ldfibs.Firmnumber='" + loVelmera.gcFirmnumber + "' ";
                            lcSqlcmd += "       and Ldfibs.Firmnumber=Cldp.Firmnumber ";
                            lcSqlcmd = lcSqlcmd + "       and Ldfibs.Code=Cldp.Code " + tcMainstring;
                            // In Oracle a null flag fails a != test, so only Cldp rows with a
                            // non-null value other than 'Y' in both flags pass.
                            lcSqlcmd += "       and Cldp.cPowerofAttorney!='Y' ";
                            lcSqlcmd += "       and Cldp.cFirmbenificiary!='Y' ";
                            break;
                        }

                    case 81: // Client details in Sauda with ECN=N
                        {
                            // Angle 81 needs exactly 'N' in cEconfirmation. tcMainstring and
                            // lcSaudalevel sit inside the EXISTS subquery.
                            lcSqlcmd += "Select Ldfibs.Oowncode as Oowncode,Ldfibs.Fibsacct as Fibsacct, ";
                            lcSqlcmd += "Ldfibs.Brcode as Brcode,Ldfibs.cTermcode as cTermcode ";
                            lcSqlcmd += "From Ldfibs Ldfibs Where Exists (Select 1 From Sauda Sauda,Cldetail Cldetail ";
                            lcSqlcmd = lcSqlcmd + "Where Sauda.Firmnumber='" + loVelmera.gcFirmnumber + "' and Cldetail.Firmnumber='" + loVelmera.gcFirmnumber + "' ";
                            lcSqlcmd += "and Sauda.Oowncode=Cldetail.Oowncode and Cldetail.cEconfirmation='N' ";
                            lcSqlcmd = lcSqlcmd + "and Sauda.Oowncode=Ldfibs.Oowncode " + tcMainstring + lcSaudalevel + ") ";
                            break;
                        }

                    case 82: // Client details for extracting electronic confirmation file for ECN=N
                        {
                            // cEconfirmation!='Y' keeps any non-null value other than 'Y', which
                            // is wider than angle 81's exact 'N'. Under Oracle's null rules, a
                            // null flag fails both tests.
                            lcSqlcmd += "Select Ldfibs.Oowncode as Oowncode,Ldfibs.Fibsacct as Fibsacct, ";
                            lcSqlcmd += "Ldfibs.Brcode as Brcode,Ldfibs.cTermcode as cTermcode,Ldfibs.Fibstype as Fibstype,Ldfibs.Code as Code, ";
                            lcSqlcmd = lcSqlcmd + "Ldfibs.Family as Family,Ldfibs.Subcode as Subcode,Ldfibs.Groupcode as Groupcode,Ldfibs.Subfamily as Subfamily From Ldfibs Ldfibs Where Ldfibs.Firmnumber='" + loVelmera.gcFirmnumber + "' ";
                            lcSqlcmd = lcSqlcmd + "and Ldfibs.Oowncode in (Select Distinct Sauda.Oowncode From Sauda Sauda,Cldetail Cldetail Where Sauda.Firmnumber='" + loVelmera.gcFirmnumber + "'  ";
                            lcSqlcmd = lcSqlcmd + "and Sauda.Firmnumber=Cldetail.Firmnumber and Sauda.Oowncode=Cldetail.Oowncode and Cldetail.cEconfirmation!='Y' ";
                            lcSqlcmd = lcSqlcmd + tcMainstring + tcSubstring + ") ";
                            break;
                        }

                    case 83: // Client details for extracting paper confirmation file for ECN=N
                        {
                            // Same ECN rule as angle 81, but checked against Fosauda trades.
                            lcSqlcmd += "Select Ldfibs.Oowncode as Oowncode,Ldfibs.Fibsacct as Fibsacct, ";
                            lcSqlcmd += "Ldfibs.Brcode as Brcode,Ldfibs.cTermcode as cTermcode,Ldfibs.Fibstype as Fibstype,Ldfibs.Code as Code, ";
                            lcSqlcmd += "Ldfibs.Family as Family,Ldfibs.Subcode as Subcode,Ldfibs.Groupcode as Groupcode,Ldfibs.Subfamily as Subfamily ";
                            lcSqlcmd += "From Ldfibs Ldfibs Where Exists (Select 1 From Fosauda Fosauda,Cldetail Cldetail ";
                            lcSqlcmd = lcSqlcmd + "Where Fosauda.Firmnumber='" + loVelmera.gcFirmnumber + "' and Cldetail.Firmnumber='" + loVelmera.gcFirmnumber + "' ";
                            lcSqlcmd += "and Fosauda.Oowncode=Cldetail.Oowncode and Cldetail.cEconfirmation='N' ";
                            lcSqlcmd = lcSqlcmd + " and Fosauda.Oowncode=Ldfibs.Oowncode " + tcMainstring + lcSaudalevel + ") ";
                            break;
                        }

                    case 84: // Client details for extracting electronic confirmation file for ECN=Y
                        {
                            // The Fosauda counterpart of angle 82, but it keeps only clients whose
                            // cEconfirmation is 'Y'.
                            lcSqlcmd = "Select Ldfibs.Oowncode as Oowncode,Ldfibs.Fibsacct as Fibsacct, ";
                            lcSqlcmd = lcSqlcmd + "Ldfibs.Brcode as Brcode,Ldfibs.cTermcode as cTermcode From Ldfibs Ldfibs Where Ldfibs.Firmnumber='" + loVelmera.gcFirmnumber + "' ";
                            lcSqlcmd = lcSqlcmd + "and Ldfibs.Oowncode in (Select Distinct Fosauda.Oowncode From Fosauda Fosauda,Cldetail Cldetail Where Fosauda.Firmnumber='" + loVelmera.gcFirmnumber + "'  ";
                            lcSqlcmd = lcSqlcmd + "and Fosauda.Firmnumber=Cldetail.Firmnumber and Fosauda.Oowncode=Cldetail.Oowncode and Cldetail.cEconfirmation='Y' ";
                            lcSqlcmd = lcSqlcmd + tcMainstring + tcSubstring + ") ";
                            break;
                        }
                    case 85: // All Client details   Source Table ldfibs with Dpcode from Cldp
                        {
                            // Cldp.Dpcode is returned under the alias Oowncode, so this result's
                            // Oowncode column holds DP codes, not Ldfibs client codes. The join is
                            // on firm and Code, and only 'In' or 'SYS%' clients qualify.
                            lcSqlcmd = "Select Cldp.Dpcode as Oowncode,Ldfibs.Fibsacct as Fibsacct, ";
                            lcSqlcmd += "Ldfibs.Brcode as Brcode,Ldfibs.Family as Family,Ldfibs.Subcode as Subcode,Ldfibs.Subfamily as Subfamily, ";
                            lcSqlcmd += "Ldfibs.cTermcode as cTermcode,'  ' as Report,Ldfibs.Code as Code ";
                            lcSqlcmd = lcSqlcmd + "From Ldfibs Ldfibs,Cldp Cldp Where Ldfibs.Firmnumber='" + loVelmera.gcFirmnumber + "' and ";
                            lcSqlcmd += "(Substr(Ldfibs.Code,1,2)='In' or Ldfibs.Oowncode like 'SYS%') and Ldfibs.Firmnumber=Cldp.Firmnumber ";
                            lcSqlcmd = lcSqlcmd + " and Ldfibs.Code=Cldp.Code " + tcMainstring;
                            break;
                        }

                    case 86:
                    case 87: // Active client details, case 86 only those with ECN=N
                        {
                            // Both angles need an active Cldetail row and the 'In' prefix. Angle
                            // 86 also needs cEconfirmation 'N'.
                            if (tnAngleselection == 86)
                            {
                                lcSqlcmd = "Select Ldfibs.Oowncode as Oowncode,Ldfibs.Fibsacct as Fibsacct, ";
                                lcSqlcmd += "Ldfibs.Brcode as Brcode,Ldfibs.cTermcode as cTermcode,Ldfibs.Fibstype as Fibstype,Ldfibs.Code as Code ";
                                lcSqlcmd = lcSqlcmd + "From Ldfibs Ldfibs,Cldetail Cldetail Where Ldfibs.Firmnumber='" + loVelmera.gcFirmnumber + "' and ";
                                lcSqlcmd += "Substr(Ldfibs.Code,1,2)='In' and Ldfibs.Firmnumber=Cldetail.Firmnumber and Ldfibs.Oowncode=Cldetail.Oowncode ";
                                lcSqlcmd = lcSqlcmd + "and Cldetail.cEconfirmation='N' and Cldetail.Active='Y' " + lcSaudalevel + tcMainstring;
                            }
                            else
                            {
                                lcSqlcmd = "Select Ldfibs.Oowncode as Oowncode,Ldfibs.Fibsacct as Fibsacct, ";
                                lcSqlcmd += "Ldfibs.Brcode as Brcode,Ldfibs.cTermcode as cTermcode,Ldfibs.Fibstype as Fibstype,Ldfibs.Code as Code ";
                                lcSqlcmd = lcSqlcmd + "From Ldfibs Ldfibs,Cldetail Cldetail Where Ldfibs.Firmnumber='" + loVelmera.gcFirmnumber + "' and ";
                                lcSqlcmd += "Substr(Ldfibs.Code,1,2)='In' and Ldfibs.Firmnumber=Cldetail.Firmnumber and Ldfibs.Oowncode=Cldetail.Oowncode ";
                                lcSqlcmd = lcSqlcmd + "and Cldetail.Active='Y' " + lcSaudalevel + tcMainstring;
                            }

                            break;
                        }
                    case 88: // Client details for getting a report of digital report bounces
                        {
                            // Keeps clients with a digital report row that has both nStatus 3 and
                            // nBouncestatus -1; both conditions must hold on the same row.
                            // tcMainstring and lcSaudalevel go into the subquery.
                            lcSqlcmd = "Select Ldfibs.Oowncode as Oowncode,Ldfibs.Fibsacct as Fibsacct, ";
                            lcSqlcmd = lcSqlcmd + "Ldfibs.Brcode as Brcode,Ldfibs.cTermcode as cTermcode,Ldfibs.Fibstype as Fibstype,Ldfibs.Code as Code, ";
                            lcSqlcmd = lcSqlcmd + "Ldfibs.Family as Family,Ldfibs.Subcode as Subcode,Ldfibs.Groupcode as Groupcode,Ldfibs.Subfamily as Subfamily From Ldfibs Ldfibs Where Ldfibs.Firmnumber='" + loVelmera.gcFirmnumber + "' ";
                            lcSqlcmd += "and Ldfibs.Oowncode in (Select Distinct tbldigitalreports.cClientcode From tblDigitalreports tblDigitalreports ";
                            lcSqlcmd = lcSqlcmd + "Where tblDigitalreports.cFirmnumber='" + loVelmera.gcFirmnumber + "' and (tblDigitalreports.nStatus=3 and tblDigitalreports.nBouncestatus=-1) ";
                            lcSqlcmd = lcSqlcmd + tcMainstring + lcSaudalevel + ") ";
                            break;
                        }
                    case 89: // All Client details for cheque bounce summary
                        {
                            // Counts Cashrpmain rows per client for gnFinancialyear and groups
                            // them by Oowncode and Fibsacct. The inner join drops clients with no
                            // rows in that year. tcMainstring and tcSubstring come before the join
                            // conditions and must each begin with their own connective. Example: a
                            // client with three rows in the year gives one row with nTotalrecords
                            // 3.
                            lcSqlcmd += "Select Ldfibs.Oowncode as Oowncode, ";
                            lcSqlcmd += "      Ldfibs.Fibsacct as Fibsacct, ";
                            lcSqlcmd += "      Count(*) as nTotalrecords ";
                            lcSqlcmd += "From Ldfibs Ldfibs,Cashrpmain Cashrpmain ";
                            lcSqlcmd += "     Where Ldfibs.Firmnumber='" + loVelmera.gcFirmnumber + "' ";
                            lcSqlcmd += tcMainstring + tcSubstring;
                            lcSqlcmd += "       and Ldfibs.Firmnumber=Cashrpmain.Firmnumber and ";
                            lcSqlcmd += "           Ldfibs.Oowncode=Cashrpmain.Cboowncode and ";
                            // gnFinancialyear is added to the text as a number, with no quotes, so
                            // it is compared numerically with nFinancialyear.
                            lcSqlcmd += "           Cashrpmain.nFinancialyear = " + loVelmera.gnFinancialyear + " ";
                            lcSqlcmd += "group by ";
                            lcSqlcmd += "      Ldfibs.Oowncode, ";
                            lcSqlcmd += "      Ldfibs.Fibsacct  ";
                            lcSqlcmd += "Order by ";
                            // Same report-order rule as angles 35 and 39. The later switch skips
                            // angle 89, so this is its only Order by.
                            if (string.IsNullOrWhiteSpace(loVelmera.gcReportorder))
                            {
                                lcSqlcmd += "      Ldfibs.Fibsacct ";
                            }
                            else if (loVelmera.gcReportorder.Trim() == "Codewise")
                            {
                                lcSqlcmd += "  Ldfibs.Oowncode ";
                            }
                            else
                            {
                                lcSqlcmd += "  Ldfibs.Fibsacct ";
                            }

                            break;
                        }
                    case 90: // All Client details for bank account client summary
                        {
                            // Counts Ledger rows per bank-account client for gnFinancialyear.
                            // Clients with no ledger rows in that year, or whose Fibstype is not
                            // 'Bank Accounts', are left out.
                            lcSqlcmd += "Select Ldfibs.Oowncode as Oowncode, ";
                            lcSqlcmd += "      Ldfibs.Fibsacct as Fibsacct, ";
                            lcSqlcmd += "      Count(*) as nTotalrecords ";
                            lcSqlcmd += "From Ldfibs Ldfibs,Ledger Ledger ";
                            lcSqlcmd += "     Where Ldfibs.Firmnumber='" + loVelmera.gcFirmnumber + "' ";
                            lcSqlcmd += tcMainstring + tcSubstring;
                            lcSqlcmd += "       and Ldfibs.Firmnumber=Ledger.Firmnumber and ";
                            lcSqlcmd += "           Ldfibs.Oowncode=Ledger.Oowncode and ";
                            lcSqlcmd += "           Ldfibs.Fibstype='Bank Accounts' and ";
                            lcSqlcmd += "           Ledger.nFinancialyear = " + loVelmera.gnFinancialyear + " ";
                            lcSqlcmd += "group by ";
                            lcSqlcmd += "      Ldfibs.Oowncode, ";
                            lcSqlcmd += "      Ldfibs.Fibsacct  ";
                            lcSqlcmd += "Order by ";
                            // Here a non-blank tcOrdercriteria is written into the statement as
                            // the sort expression itself, for example 'Ldfibs.Oowncode', instead
                            // of being matched against the keywords used by other angles.
                            // Otherwise 'Codewise' in gcReportorder sorts by Oowncode, and any
                            // other value sorts by Fibsacct.
                            if (!string.IsNullOrWhiteSpace(tcOrdercriteria))
                                lcSqlcmd = lcSqlcmd + " " + tcOrdercriteria;
                            else if (loVelmera.gcReportorder.Trim() == "Codewise")
                            {
                                lcSqlcmd += "  Ldfibs.Oowncode ";
                            }
                            else
                            {
                                lcSqlcmd += "  Ldfibs.Fibsacct ";
                            }

                            break;
                        }
                        

                    case 99: // Extraction of client list for setting up compliance alert
                        {
                            // Union all of seven blocks, for dealers, families, subfamilies,
                            // branches, regions, zones and clients, all with the same twelve
                            // columns. Each block fills the columns it lacks with ' '.
                            // tcMainstring is inserted into every block, so it may refer only to
                            // tables present in all of them, such as Ldfibs, Cldetail or
                            // Accountgensub.
                            lcSqlcmd += "Select Dealer.Fibsacct as cClientname, ";
                            lcSqlcmd += "       trim(Dealer.Oowncode) as cClientcode, ";
                            lcSqlcmd += "       'DEALER' as cClienttype, ";
                            lcSqlcmd += "       ' ' as cDealercode, ";
                            lcSqlcmd += "       ' ' as cFamily, ";
                            lcSqlcmd += "       ' ' as cSubfamily, ";
                            lcSqlcmd += "       ' ' as cBranchcode, ";
                            lcSqlcmd += "       ' ' as cTeamleader, ";
                            lcSqlcmd += "       ' ' as cIntroducer, ";
                            lcSqlcmd += "       ' ' as cRelationshipcode, ";
                            lcSqlcmd += "       ' '  as cRegioncode, ";
                            lcSqlcmd += "       ' ' as cZonalcode ";
                            lcSqlcmd += "   From Dealer Dealer , Ldfibs Ldfibs, Accountgensub Accountgensub, Cldetail Cldetail ";
                            lcSqlcmd += "     Where Dealer.Firmnumber = '" + loVelmera.gcFirmnumber + "' ";
                            lcSqlcmd += "        and Dealer.Firmnumber=Ldfibs.Firmnumber ";
                            lcSqlcmd += "        and Dealer.Oowncode=Ldfibs.Dealercode ";
                            lcSqlcmd += "        and Ldfibs.Firmnumber=Cldetail.Firmnumber ";
                            lcSqlcmd += "        and ldfibs.oowncode=Cldetail.Oowncode ";
                            lcSqlcmd += "        and Cldetail.Active='Y' ";
                            lcSqlcmd += "        and Ldfibs.Firmnumber=Accountgensub.Firmnumber ";
                            lcSqlcmd += "        and ldfibs.oowncode=Accountgensub.Oowncode  " + tcMainstring;
                            lcSqlcmd += "        and Substr(Ldfibs.Code, 1, 2) = 'In' ";
                            // Grouping on name and trimmed code turns the many client rows behind
                            // one dealer into a single row. A dealer is listed only if at least
                            // one of its clients is active, has the 'In' prefix and has an
                            // Accountgensub row. The trim is repeated in the group by because
                            // Oracle requires grouped expressions to match the select list.
                            lcSqlcmd += "        group by Dealer.Fibsacct,trim(Dealer.Oowncode) ";
                            // Union all keeps every row, including duplicates across blocks. Each
                            // block's cClienttype constant tells the consumer which kind of entity
                            // a row describes.
                            lcSqlcmd += "Union all ";
                            lcSqlcmd += "   Select Family.Fibsacct as cClientname, ";
                            lcSqlcmd += "          trim(Family.Oowncode) as cClientcode, ";
                            lcSqlcmd += "          'FAMILY' as cClienttype , ";
                            lcSqlcmd += "          ' ' as cDealercode, ";
                            lcSqlcmd += "          ' ' as cFamily, ";
                            lcSqlcmd += "          ' ' as cSubfamily, ";
                            lcSqlcmd += "          ' ' as cBranchcode, ";
                            lcSqlcmd += "          ' ' as cTeamleader, ";
                            lcSqlcmd += "          ' ' as cIntroducer, ";
                            lcSqlcmd += "          ' ' as cRelationshipcode, ";
                            lcSqlcmd += "          ' '  as cRegioncode, ";
                            lcSqlcmd += "          ' ' as cZonalcode ";
                            lcSqlcmd += "    From Family Family, Ldfibs Ldfibs, Accountgensub Accountgensub, Cldetail Cldetail  ";
                            lcSqlcmd += "         Where Family.Firmnumber = '" + loVelmera.gcFirmnumber + "' ";
                            lcSqlcmd += "         and Family.Firmnumber = Ldfibs.Firmnumber ";
                            lcSqlcmd += "         and Family.Oowncode=Ldfibs.Family  ";
                            lcSqlcmd += "         and Ldfibs.Firmnumber=Cldetail.Firmnumber ";
                            lcSqlcmd += "         and ldfibs.oowncode=Cldetail.Oowncode ";
                            lcSqlcmd += "         and Cldetail.Active='Y' ";
                            lcSqlcmd += "         and Ldfibs.Firmnumber=Accountgensub.Firmnumber ";
                            lcSqlcmd += "         and ldfibs.oowncode=Accountgensub.Oowncode  " + tcMainstring;
                            lcSqlcmd += "         and Substr(Ldfibs.Code, 1, 2) = 'In'  ";
                            lcSqlcmd += "        group by Family.Fibsacct , trim(Family.Oowncode) ";
                            lcSqlcmd += "Union all ";
                            lcSqlcmd += "    Select SubFamily.Fibsacct as cClientname, ";
                            // Unlike the other grouping blocks, SubFamily.Oowncode is returned
                            // without trimming, so subfamily codes keep any padding that dealer
                            // and family codes lose.
                            lcSqlcmd += "           SubFamily.Oowncode as cClientcode, ";
                            lcSqlcmd += "           'SUBFAMILY' as cClienttype , ";
                            lcSqlcmd += "           ' ' as cDealercode, ";
                            lcSqlcmd += "           ' ' as cFamily, ";
                            lcSqlcmd += "           ' ' as cSubfamily, ";
                            lcSqlcmd += "           ' ' as cBranchcode, ";
                            lcSqlcmd += "           ' ' as cTeamleader, ";
                            lcSqlcmd += "           ' ' as cIntroducer, ";
                            lcSqlcmd += "           ' ' as cRelationshipcode, ";
                            lcSqlcmd += "           ' '  as cRegioncode, ";
                            lcSqlcmd += "           ' ' as cZonalcode ";
                            lcSqlcmd += "      From SubFamily SubFamily, Ldfibs Ldfibs, Accountgensub Accountgensub, Cldetail Cldetail  ";
                            lcSqlcmd += "           Where SubFamily.Firmnumber = '" + loVelmera.gcFirmnumber + "' ";
                            lcSqlcmd += "               and SubFamily.Firmnumber=Ldfibs.Firmnumber ";
                            lcSqlcmd += "               and SubFamily.Oowncode=Ldfibs.Subfamily ";
                            lcSqlcmd += "               and Ldfibs.Firmnumber=Cldetail.Firmnumber ";
                            lcSqlcmd += "               and ldfibs.oowncode=Cldetail.Oowncode ";
                            lcSqlcmd += "               and Cldetail.Active='Y' ";
                            lcSqlcmd += "               and Ldfibs.Firmnumber=Accountgensub.Firmnumber ";
                            lcSqlcmd += "               and ldfibs.oowncode=Accountgensub.Oowncode  " + tcMainstring;
                            lcSqlcmd += "               and Substr(Ldfibs.Code, 1, 2) = 'In' ";
                            lcSqlcmd += "        group by SubFamily.Fibsacct ,SubFamily.Oowncode  ";
                            lcSqlcmd += "Union all ";
                            lcSqlcmd += "    Select Branch.Branchname as cClientname, ";
                            lcSqlcmd += "           trim(Branch.Branchcode) as cClientcode, ";
                            lcSqlcmd += "           'BRANCH' as cClienttype , ";
                            lcSqlcmd += "           ' ' as cDealercode, ";
                            lcSqlcmd += "           ' ' as cFamily, ";
                            lcSqlcmd += "           ' ' as cSubfamily, ";
                            lcSqlcmd += "           ' ' as cBranchcode, ";
                            lcSqlcmd += "           ' ' as cTeamleader, ";
                            lcSqlcmd += "           ' ' as cIntroducer, ";
                            lcSqlcmd += "           ' ' as cRelationshipcode, ";
                            lcSqlcmd += "           ' '  as cRegioncode, ";
                            lcSqlcmd += "           ' ' as cZonalcode ";
                            lcSqlcmd += "       From Branch Branch , Ldfibs Ldfibs, Accountgensub Accountgensub, Cldetail Cldetail  ";
                            lcSqlcmd += "            Where Branch.Firmnumber = '" + loVelmera.gcFirmnumber + "' ";
                            lcSqlcmd += "               and Branch.Firmnumber=Ldfibs.Firmnumber ";
                            lcSqlcmd += "               and Branch.Branchcode=Ldfibs.Brcode ";
                            lcSqlcmd += "               and Ldfibs.Firmnumber=Cldetail.Firmnumber ";
                            lcSqlcmd += "               and ldfibs.oowncode=Cldetail.Oowncode ";
                            lcSqlcmd += "               and Cldetail.Active='Y' ";
                            lcSqlcmd += "            and Ldfibs.Firmnumber=Accountgensub.Firmnumber ";
                            lcSqlcmd += "            and ldfibs.oowncode=Accountgensub.Oowncode  " + tcMainstring;
                            lcSqlcmd += "            and Substr(Ldfibs.Code, 1, 2) = 'In'  ";
                            lcSqlcmd += "        group by Branch.Branchname  ,trim(Branch.Branchcode) ";
                            lcSqlcmd += "Union all ";
                            // Regions are reached through Branch.cRocode, so a region is listed
                            // only if one of its branches has a qualifying client.
                            lcSqlcmd += "    Select tblRegionmaster.cRoname as cClientname, ";
                            lcSqlcmd += "           trim(tblRegionmaster.cRocode) as cClientcode, ";
                            lcSqlcmd += "           'REGION' as cClienttype , ";
                            lcSqlcmd += "           ' ' as cDealercode, ";
                            lcSqlcmd += "           ' ' as cFamily, ";
                            lcSqlcmd += "           ' ' as cSubfamily, ";
                            lcSqlcmd += "           ' ' as cBranchcode, ";
                            lcSqlcmd += "           ' ' as cTeamleader, ";
                            lcSqlcmd += "           ' ' as cIntroducer, ";
                            lcSqlcmd += "           ' ' as cRelationshipcode, ";
                            lcSqlcmd += "           ' '  as cRegioncode, ";
                            lcSqlcmd += "           ' ' as cZonalcode ";
                            lcSqlcmd += "       From tblRegionmaster tblRegionmaster, Branch Branch, Ldfibs Ldfibs, Accountgensub Accountgensub, Cldetail Cldetail  ";
                            lcSqlcmd += "            Where tblRegionmaster.cFirmnumber = '" + loVelmera.gcFirmnumber + "' ";
                            lcSqlcmd += "      and tblRegionmaster.cFirmnumber=Branch.Firmnumber ";
                            lcSqlcmd += "            and tblRegionmaster.cRocode=Branch.cRocode ";
                            lcSqlcmd += "            and Branch.Branchcode=Ldfibs.brcode ";
                            lcSqlcmd += "            and Branch.Firmnumber=Ldfibs.firmnumber ";
                            lcSqlcmd += "            and Ldfibs.Firmnumber=Cldetail.Firmnumber ";
                            lcSqlcmd += "            and ldfibs.oowncode=Cldetail.Oowncode ";
                            lcSqlcmd += "            and Cldetail.Active='Y' ";
                            lcSqlcmd += "            and Ldfibs.Firmnumber=Accountgensub.Firmnumber ";
                            lcSqlcmd += "            and ldfibs.oowncode=Accountgensub.Oowncode  " + tcMainstring;
                            lcSqlcmd += "            and Substr(Ldfibs.Code, 1, 2) = 'In' ";
                            lcSqlcmd += "        group by tblRegionmaster.cRoname  ,trim(tblRegionmaster.cRocode)  ";
                            lcSqlcmd += "Union all ";
                            // Zones go one level further, through tblRegionmaster.cZocode and
                            // Branch. The whole chain from zone to region to branch to client must
                            // join for a zone to be listed.
                            lcSqlcmd += "    Select tblZonalmaster.cZoname as cClientname, ";
                            lcSqlcmd += "           trim(tblZonalmaster.cZocode) as cClientcode, ";
                            lcSqlcmd += "           'ZONE' as cClienttype , ";
                            lcSqlcmd += "           ' ' as cDealercode, ";
                            lcSqlcmd += "           ' ' as cFamily, ";
                            lcSqlcmd += "           ' ' as cSubfamily, ";
                            lcSqlcmd += "           ' ' as cBranchcode, ";
                            lcSqlcmd += "           ' ' as cTeamleader, ";
                            lcSqlcmd += "           ' ' as cIntroducer, ";
                            lcSqlcmd += "           ' ' as cRelationshipcode, ";
                            lcSqlcmd += "           ' '  as cRegioncode, ";
                            lcSqlcmd += "           ' ' as cZonalcode ";
                            lcSqlcmd += "      From tblZonalmaster tblZonalmaster, Ldfibs Ldfibs, Accountgensub Accountgensub, ";
                            lcSqlcmd += "            Branch Branch, tblRegionmaster tblRegionmaster, Cldetail Cldetail  ";
                            lcSqlcmd += "           Where tblZonalmaster.cFirmnumber = '" + loVelmera.gcFirmnumber + "' ";
                            lcSqlcmd += "             and tblZonalmaster.cFirmnumber=tblRegionmaster.cFirmnumber ";
                            lcSqlcmd += "             and tblZonalmaster.cZocode=tblRegionmaster.cZocode ";
                            lcSqlcmd += "             and tblRegionmaster.cFirmnumber=Branch.Firmnumber ";
                            lcSqlcmd += "             and tblRegionmaster.cRocode=Branch.cRocode ";
                            lcSqlcmd += "             and Branch.Branchcode=Ldfibs.brcode ";
                            lcSqlcmd += "             and Branch.Firmnumber=ldfibs.firmnumber ";
                            lcSqlcmd += "             and Ldfibs.Firmnumber=Cldetail.Firmnumber ";
                            lcSqlcmd += "             and ldfibs.oowncode=Cldetail.Oowncode ";
                            lcSqlcmd += "             and Cldetail.Active='Y' ";
                            lcSqlcmd += "             and Ldfibs.Firmnumber=Accountgensub.Firmnumber ";
                            lcSqlcmd += "             and ldfibs.oowncode=Accountgensub.Oowncode  " + tcMainstring;
                            lcSqlcmd += "             and Substr(Ldfibs.Code, 1, 2) = 'In' ";
                            lcSqlcmd += "        group by tblZonalmaster.cZoname  ,trim(tblZonalmaster.cZocode)  ";
                            lcSqlcmd += "Union all ";
                            lcSqlcmd += "    Select /*+ FULL(Ldfibs) FULL(Accountaddressdetail) */ ";
                            lcSqlcmd += "           Ldfibs.Fibsacct as cClientname, ";
                            lcSqlcmd += "           trim(Ldfibs.cTermcode) as cClientcode, ";
                            lcSqlcmd += "           'CLIENT' as cClienttype , ";
                            lcSqlcmd += "           Ldfibs.Dealercode as cDealercode, ";
                            lcSqlcmd += "           Ldfibs.Family as cFamily, ";
                            lcSqlcmd += "           Ldfibs.Subfamily as cSubfamily, ";
                            lcSqlcmd += "           Ldfibs.Brcode as cBranchcode, ";
                            lcSqlcmd += "           Ldfibs.Cteamleader as cTeamleader, ";
                            lcSqlcmd += "           Ldfibs.cIntroducercode as cIntroducer, ";
                            lcSqlcmd += "           Ldfibs.cRelationshipcode as cRelationshipcode, ";
                            lcSqlcmd += "           Branch.cRocode  as cRegioncode, ";
                            lcSqlcmd += "           tblregionmaster.cZocode as cZonalcode ";
                            lcSqlcmd += "      From Ldfibs Ldfibs, Accountgensub Accountgensub , ";
                            lcSqlcmd += "           Branch Branch, tblRegionmaster tblregionmaster, Cldetail Cldetail ";
                            lcSqlcmd += "           Where Ldfibs.Firmnumber = Accountgensub.Firmnumber ";
                            lcSqlcmd += "                 and Ldfibs.Oowncode = Accountgensub.Oowncode ";
                            lcSqlcmd += "                 and Substr(Ldfibs.Code, 1, 2) = 'In' ";
                            lcSqlcmd += "                 and Ldfibs.Firmnumber = '" + loVelmera.gcFirmnumber + "' ";
                            lcSqlcmd += tcMainstring;
                            lcSqlcmd += "                 and Ldfibs.Firmnumber=Cldetail.Firmnumber ";
                            lcSqlcmd += "                 and Ldfibs.oowncode=Cldetail.Oowncode ";
                            lcSqlcmd += "                 and Cldetail.Active='Y' ";
                            lcSqlcmd += "                 and Ldfibs.Firmnumber=Branch.Firmnumber ";
                            lcSqlcmd += "                 and Ldfibs.Firmnumber=tblregionmaster.cfirmnumber ";
                            lcSqlcmd += "                 and Ldfibs.Brcode=Branch.Branchcode ";
                            lcSqlcmd += "                 and Branch.cRocode=tblregionmaster.crocode ";
                            break;
                        }

                }
                // The keyword-order switch is skipped for angles 35, 39, 89 and 501, which write
                // their own Order by, and for angle 90, which uses tcOrdercriteria as sort text.
                if (tnAngleselection != 35)
                {
                    if (tnAngleselection != 39 && tnAngleselection != 89 && tnAngleselection != 90 && tnAngleselection != 501)
                    {
                        // Sorting here is by position: 'Order by 2' sorts on the second selected
                        // column and 'Order by 1' on the first. For most angles those are Fibsacct
                        // and Oowncode. Angle 45 has Brcode second, angle 47 has Code second, and
                        // angle 99 has cClientname first and cClientcode second. For a Union
                        // statement the clause sorts the combined result. A null tcOrdercriteria
                        // is treated as empty.
                        switch (tcOrdercriteria ?? "")
                        {
                            case "FIBSACCT":
                                {
                                    lcSqlcmd += "  Order by 2 ";
                                    break;
                                }

                            case "OOWNCODE":
                                {
                                    lcSqlcmd += "  Order by 1 ";
                                    break;
                                }

                            default:
                                {
                                    // Any other order value, including the empty string, adds only
                                    // a space, so the statement's own ordering, if any, stays as
                                    // built.
                                    lcSqlcmd += " ";
                                    break;
                                }
                        }
                    }
                }

                // The adapter is stored in loVelmera.moDataadapter, replacing any adapter left
                // there by an earlier call. It runs on the shared gcConn, which was checked to be
                // open at the start. Fill creates a column for each select alias and a row for
                // each result row.
                loVelmera.moDataadapter = new OracleDataAdapter(lcSqlcmd, loVelmera.gcConn);
                loVelmera.moDataadapter.Fill(loDataTable);
                // On success gcErrormessage becomes '99~' plus the row count. For example, an
                // empty result gives '99~0' and still returns an empty table, not null.
                loVelmera.gcErrormessage = "99~" + loDataTable.Rows.Count.ToString();
                return loDataTable;
            }
            catch (Exception loException)
            {
                int intErrorLine = 0;
                if (Regex.IsMatch(loException.StackTrace, ":line") == true)
                {
                    if (Regex.Match(loException.StackTrace, ":line").Index > 0)
                    {
                        // Groups[1] holds only the digits captured after ':line ', so
                        // Convert.ToInt32 receives a plain number.
                        intErrorLine = Convert.ToInt32(Regex.Match(loException.StackTrace, @":line (\d+)").Groups[1].Value);
                    }
                }

                // The message keeps the '01~' prefix used by the early returns, so every failure
                // is reported in the same form. The method name comes from reflection rather than
                // a literal.
                loVelmera.gcErrormessage = "01~Error Description : " + loException.Message + Environment.NewLine + "Method : " + System.Reflection.MethodBase.GetCurrentMethod().Name + "Line : " + intErrorLine;
                // The connection is closed on every exception, including SQL errors raised by
                // Fill, so later calls fail the open-connection test until the caller reconnects.
                if (loVelmera.gcConn.State == ConnectionState.Open)
                {
                    loVelmera.gcConn.Close();
                }
                // The log entry receives the method name, the stack trace, the composed message,
                // the firm, the user id joined directly to the login IP address, and the SQL text
                // built so far. That text is empty if the failure happened before a case assigned
                // it.
                loVelmera.WriteToErrorLog("getClientlisttable", loException.StackTrace, loVelmera.gcErrormessage, loVelmera.gcFirmnumber, loVelmera.gcUserid + loVelmera.gcLoginipaddress, lcSqlcmd);
                return null;
            }
        }
    }
}
