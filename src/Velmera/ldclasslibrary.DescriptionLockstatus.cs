/*
 * Turns a charge code into a display label, and checks whether a ledger operation is locked.
 * getdescription first handles a few codes whose label comes from a header column in row 0 of one
 * table. For other codes it finds the row of a second table whose cChargecode equals the code and
 * uses its cExtradescription, falling back to a fixed bracketed label when no row matches or the
 * text is blank. checklockstatus reads tblLockdetails through the shared Oracle connection gcConn,
 * which must already be open, and returns 1 for open and 0 for locked or failed. Both methods put
 * status text in the shared gcErrormessage field, where "99~" marks success and "01~" followed by
 * text marks a failure or lock, and both send caught exceptions to WriteToErrorLog.
 */
using System;
using System.Linq;
using System.Data;
using Oracle.ManagedDataAccess.Client;
using System.Reflection;
using Microsoft.VisualBasic;
using System.IO;
using System.Web;
using System.Security.Cryptography;
using System.CodeDom.Compiler;


using System.Resources;
using System.Text.RegularExpressions;


namespace Velmera
{
    public partial class ldclasslibrary
    {

        /// <summary>
        /// Returns the label for tcScripcode, an empty string when the trimmed code matches no case
        /// in either switch, or null when any exception is caught. Codes are compared
        /// case-sensitively after trimming, so "*service*" reaches no case. toDbfalias is read only
        /// for the five header codes and toChgDbfalias for all others; toChgDbfalias needs a
        /// cChargecode column, or Select throws and the method returns null. A null tcScripcode
        /// throws on Trim, so it also ends in the catch block and returns null.
        /// </summary>
        public string getdescription(string tcScripcode, DataTable toDbfalias, DataTable toChgDbfalias)
        {
            // Any failure in either lookup, such as a missing column or a null table argument,
            // goes to the catch block below, which records the error and returns null instead of a
            // label.
            try {

                //--------------------------------------------------------------------------------------------
                // getdescription
                // Descreption          - this function get the description
                // Parameters           - tcScripcode,toDbfalias,toChgDbfalias
                // Created Date         - 22-May-2008
                // Return Type          -  string
                //--------------------------------------------------------------------------------------------
            
                 string lcRetdescription;
                DataTable loDb;
                // Row position for the charge-table lookups; it stays 0 for the header codes and
                // is later set to the index of the matching charge row.
                int lnRowindex;
                // Acts as a found flag rather than a real count: nonzero means a usable row
                // exists, zero means the default label is used.
                long lnCount;
                DataRow[] laExtradesc;
           

                lcRetdescription = "";
                lnRowindex = 0;
                lnCount = 0;

                // loDb is reused for both tables: here it points at the header table, and after
                // the first switch it is reassigned to the charge table.
                loDb = toDbfalias;
                lnCount = loDb.Rows.Count;
                // Each case in this switch returns at once, so these codes never look in
                // toChgDbfalias. Only row 0 of toDbfalias is consulted, and lnRowindex is always 0
                // here.
                switch (tcScripcode.Trim())
                {
                    // A zero-row header table or a blank cServicetaxheader yields the default, and
                    // otherwise the stored header comes back with its spaces intact. ToString on a
                    // DBNull gives "", so a null header also yields the default.
                    case "*Service*":
                        if (lnCount==0)
                        {
                            lcRetdescription = "[ Service Tax ]";
                        }
                        else
                        {
                            if (loDb.Rows[0]["cServicetaxheader"].ToString().Trim()== "")
                            {
                                lcRetdescription = "[ Service Tax ]";
                            }
                            else
                            {
                                // DataTable column names resolve without regard to case when there
                                // is no exact match and no second column differs only by case, so
                                // this spelling reads the column tested just above.
                                lcRetdescription = Convert.ToString(loDb.Rows[lnRowindex]["cServiceTaxheader"]);
                            }
                        }

                        // Status is set only on this success path; the returned text itself never
                        // carries the "99~" prefix.
                        gcErrormessage = "99~";
                        return lcRetdescription;
                    // Same rule as the service code, using cOtherheader. For example, an empty
                    // header table gives "[ Other charges ]", and a header of " Misc " passes the
                    // trimmed blank test and is returned as " Misc " with its spaces.
                    case "*Other*":

                        if (lnCount==0)
                        {
                            lcRetdescription = "[ Other charges ]";
                        }
                        else
                        {
                            if (loDb.Rows[0]["cOtherheader"].ToString().Trim()== "")
                            {
                                lcRetdescription = "[ Other charges ]";
                            }
                            else
                            {
                                lcRetdescription = Convert.ToString(loDb.Rows[lnRowindex]["cOtherheader"]);
                            }
                        }

                        gcErrormessage = "99~";
                        return lcRetdescription;
                    
                     // Same rule again, using cStampheader.
                     case "*Stamp*":
                        if (lnCount==0)
                        {
                            lcRetdescription = "[ Stamp charges ]";
                        }
                        else
                        {
                            if (loDb.Rows[0]["cStampheader"].ToString().Trim()== "")
                            {
                                lcRetdescription = "[ Stamp charges ]";
                            }
                            else
                            {
                                lcRetdescription = Convert.ToString(loDb.Rows[lnRowindex]["cStampheader"]);
                            }
                        }

                        gcErrormessage = "99~";
                        return lcRetdescription;
                        
                       case "*Turnover*":
                        if (lnCount==0)
                        {
                            lcRetdescription = "[ Turnover charges ]";
                        }
                        else
                        {
                            // Unlike the three cases above, this test does not trim, so a header
                            // of only spaces is not treated as blank and those spaces are returned
                            // as the label. A DBNull header converts to "" and still yields the
                            // default.
                            if (Convert.ToString(loDb.Rows[0]["cTurnoverdeltaxheader"])=="")
                            {
                                lcRetdescription = "[ Turnover charges ]";
                            }
                            else
                            {
                                lcRetdescription = Convert.ToString(loDb.Rows[lnRowindex]["cTurnoverdeltaxheader"]);
                            }
                        }

                        gcErrormessage = "99~";
                        return lcRetdescription;
                         // Returns the fixed label without reading the table, so it applies even
                         // when toDbfalias has no rows or lacks the header columns.
                         case "*Interest*":

                                     lcRetdescription = "[ Interest Charges ]";

                        gcErrormessage = "99~";
                        return lcRetdescription;
                }





                // From here on only the charge table is used; lnCount first takes its row count
                // and is then kept or zeroed depending on whether a row matches the code.
                loDb = toChgDbfalias;
                lnCount =loDb.Rows.Count;
                lnRowindex = 0;

                // The filter uses the untrimmed code while both switches use the trimmed one, so "
                // *EXBROK* " reaches the EXBROK case but finds a row only if cChargecode holds the
                // same spaces. Doubling single quotes keeps the code a literal inside the filter
                // expression: A'B becomes 'A''B'. With DataTable.CaseSensitive at its default of
                // false, the match also ignores case.
                laExtradesc = loDb.Select("cChargecode='" + (tcScripcode ?? "").Replace("'", "''") + "' ");
                if (laExtradesc.Length > 0)
                {
               
                
                    // The index of the first row whose cChargecode matches is used for every later
                    // row lookup. When nothing matches, lnCount is 0 and each known code below
                    // returns its bracketed default.
                    lnRowindex = loDb.Rows.IndexOf(laExtradesc[0]);
                }
                else
                {
                    lnCount = 0;
                }

                // Every case follows the same rule. It returns the fixed bracketed default when
                // no row of the charge table matches or the matched row's cExtradescription is
                // blank after trimming. Otherwise it returns the stored text untrimmed.
                switch (tcScripcode.Trim())
                {
                    // First of the charge cases; all cases from here to the end of the switch
                    // share one shape and differ only in their default label. A code absent from
                    // both switches needs its own case label, or it leaves lcRetdescription as "".
                    case "*EXBROK*":
                        if (lnCount == 0)
                        {
                            lcRetdescription = "[~Charge on Brok.~]";
                        }
                        else
                        {
                            if (loDb.Rows[lnRowindex]["cExtradescription"].ToString().Trim() == "")
                            {
                                lcRetdescription = "[~Charge on Brok.~]";
                            }
                            else
                            {
                                lcRetdescription = Convert.ToString(loDb.Rows[lnRowindex]["cExtradescription"]);
                            }
                        }

                        break;
                    // The "*1...*" codes and the "*2...*" codes further down are separate cases,
                    // each with its own default; those with a 2 after the star fall back to the
                    // "ON TAXES" wording.
                    case "*1SGST*":

                        if (lnCount == 0)
                        {
                            lcRetdescription = "[~STATE GST.~]";
                        }
                        else
                        {
                            if (loDb.Rows[lnRowindex]["cExtradescription"].ToString().Trim() == "")
                            {
                                lcRetdescription = "[~STATE GST.~]";
                            }
                            else
                            {
                                lcRetdescription = Convert.ToString(loDb.Rows[lnRowindex]["cExtradescription"]);
                            }
                        }

                        break;

                    case "*1CGST*":
                        if (lnCount == 0)
                        {
                            lcRetdescription = "[~CENTRAL GST.~]";
                        }
                        else
                        {
                            if (loDb.Rows[lnRowindex]["cExtradescription"].ToString().Trim() == "")
                            {
                                lcRetdescription = "[~CENTRAL GST.~]";
                            }
                            else
                            {
                                lcRetdescription = Convert.ToString(loDb.Rows[lnRowindex]["cExtradescription"]);
                            }
                        }

                        break;

                    case "*1IGST*":
                        if (lnCount == 0)
                        {
                            lcRetdescription = "[~INTER STATE GST.~]";
                        }
                        else
                        {
                            if (loDb.Rows[lnRowindex]["cExtradescription"].ToString().Trim() == "")
                            {
                                lcRetdescription = "[~INTER STATE GST.~]";
                            }
                            else
                            {
                                lcRetdescription = Convert.ToString(loDb.Rows[lnRowindex]["cExtradescription"]);
                            }
                        }
                        break;

                    case "*1UGST*":
                        if (lnCount == 0)
                        {
                            lcRetdescription = "[~UNION TERR. GST.~]";
                        }
                        else
                        {
                            if (loDb.Rows[lnRowindex]["cExtradescription"].ToString().Trim() == "")
                            {
                                lcRetdescription = "[~UNION TERR. GST.~]";
                            }
                            else
                            {
                                lcRetdescription = Convert.ToString(loDb.Rows[lnRowindex]["cExtradescription"]);
                            }
                        }
                        break;

                    case "*2SGST*":

                        if (lnCount == 0)
                        {
                            lcRetdescription = "[~STATE GST ON TAXES.~]";
                        }
                        else
                        {
                            if (loDb.Rows[lnRowindex]["cExtradescription"].ToString().Trim() == "")
                            {
                                lcRetdescription = "[~STATE GST ON TAXES.~]";
                            }
                            else
                            {
                                lcRetdescription = Convert.ToString(loDb.Rows[lnRowindex]["cExtradescription"]);
                            }
                        }

                        break;

                    case "*2CGST*":
                        if (lnCount == 0)
                        {
                            lcRetdescription = "[~CENTRAL GST ON TAXES.~]";
                        }
                        else
                        {
                            if (loDb.Rows[lnRowindex]["cExtradescription"].ToString().Trim() == "")
                            {
                                lcRetdescription = "[~CENTRAL GST ON TAXES.~]";
                            }
                            else
                            {
                                lcRetdescription = Convert.ToString(loDb.Rows[lnRowindex]["cExtradescription"]);
                            }
                        }

                        break;

                    case "*2IGST*":
                        if (lnCount == 0)
                        {
                            lcRetdescription = "[~INTER STATE GST ON TAXES.~]";
                        }
                        else
                        {
                            if (loDb.Rows[lnRowindex]["cExtradescription"].ToString().Trim() == "")
                            {
                                lcRetdescription = "[~INTER STATE GST ON TAXES.~]";
                            }
                            else
                            {
                                lcRetdescription = Convert.ToString(loDb.Rows[lnRowindex]["cExtradescription"]);
                            }
                        }
                        break;

                    case "*2UGST*":
                        if (lnCount == 0)
                        {
                            lcRetdescription = "[~UNION TERR. GST ON TAXES.~]";
                        }
                        else
                        {
                            if (loDb.Rows[lnRowindex]["cExtradescription"].ToString().Trim() == "")
                            {
                                lcRetdescription = "[~UNION TERR. GST ON TAXES.~]";
                            }
                            else
                            {
                                lcRetdescription = Convert.ToString(loDb.Rows[lnRowindex]["cExtradescription"]);
                            }
                        }
                        break;

                     // The two VXBROK codes differ only in their final digits and each has its own
                     // default label.
                     case "*VXBROK01*":
                        if (lnCount == 0)
                        {
                            lcRetdescription = "[~VAT on NSE FEE.~]";
                        }
                        else
                        {
                            if (loDb.Rows[lnRowindex]["cExtradescription"].ToString().Trim() == "")
                            {
                                lcRetdescription = "[~VAT on NSE FEE.~]";
                            }
                            else
                            {
                                lcRetdescription = Convert.ToString(loDb.Rows[lnRowindex]["cExtradescription"]);
                            }
                        }

                        break;
                   case "*VXBROK02*":
                        if (lnCount == 0)
                        {
                            lcRetdescription = "[~VAT on CSCS FEE.~]";
                        }
                        else
                        {
                            if (loDb.Rows[lnRowindex]["cExtradescription"].ToString().Trim() == "")
                            {
                                lcRetdescription = "[~VAT on CSCS FEE.~]";
                            }
                            else
                            {
                                lcRetdescription = Convert.ToString(loDb.Rows[lnRowindex]["cExtradescription"]);
                            }
                        }

                        break;
                      case "*CNFCHG*":
                        if (lnCount == 0)
                        {
                            lcRetdescription = "[~CNF Chgs.~]";
                        }
                        else
                        {
                            if (loDb.Rows[lnRowindex]["cExtradescription"].ToString().Trim() == "")
                            {
                                lcRetdescription = "[~CNF Chgs.~]";
                            }
                            else
                            {
                                lcRetdescription = Convert.ToString(loDb.Rows[lnRowindex]["cExtradescription"]);
                            }
                        }

                        break;
                    case "*ORDCHG*":
                        if (lnCount == 0)
                        {
                            lcRetdescription = "[~Order Chgs.~]";
                        }
                        else
                        {
                            if (loDb.Rows[lnRowindex]["cExtradescription"].ToString().Trim() == "")
                            {
                                lcRetdescription = "[~Order Chgs.~]";
                            }
                            else
                            {
                                lcRetdescription = Convert.ToString(loDb.Rows[lnRowindex]["cExtradescription"]);
                            }
                        }

                        break;
                    // These ten stacked labels share one body, so all of them fall back to the
                    // same default. The row lookup still uses the exact code, so only the
                    // description stored on each code's own row can tell them apart.
                    case "*EXCTURN*":
                    case "*EXCTURN1*":
                    case "*EXCDTURN*":
                    case "*EXCBORS*":
                    case "*EXCTURNA*":
                    case "*EXCTURNP*":
                    case "*EXCDTUR1*":
                    case "*EXCDTUR2*":
                    case "*EXTRDCHG*":
                    case "*EXCLRCHG*":
                        if (lnCount == 0)
                        {
                            lcRetdescription = "[~Cash Turn. Chgs.~]";
                        }
                        else
                        {
                            if (loDb.Rows[lnRowindex]["cExtradescription"].ToString().Trim() == "")
                            {
                                lcRetdescription = "[~Cash Turn. Chgs.~]";
                            }
                            else
                            {
                                lcRetdescription = Convert.ToString(loDb.Rows[lnRowindex]["cExtradescription"]);
                            }
                        }

                        break;
                    
                    case "*EXCBTURN*":
                        if (lnCount == 0)
                        {
                            lcRetdescription = "[~Cash(+)Vol Chgs.~]";
                        }
                        else
                        {
                            if (loDb.Rows[lnRowindex]["cExtradescription"].ToString().Trim() == "")
                            {
                                lcRetdescription = "[~Cash(+)Vol Chgs.~]";
                            }
                            else
                            {
                                lcRetdescription = Convert.ToString(loDb.Rows[lnRowindex]["cExtradescription"]);
                            }
                        }

                        break;
                    
                     case "*EXCSTURN*":
                        if (lnCount == 0)
                        {
                            lcRetdescription = "[~Cash(-)Vol Chgs.~]";
                        }
                        else
                        {
                            if (loDb.Rows[lnRowindex]["cExtradescription"].ToString().Trim() == "")
                            {
                                lcRetdescription = "[~Cash(-)Vol Chgs.~]";
                            }
                            else
                            {
                                lcRetdescription = Convert.ToString(loDb.Rows[lnRowindex]["cExtradescription"]);
                            }
                        }

                        break;
                      case "*EXCFUT*":
                    // Case labels must equal the trimmed code character for character, so this
                    // label is matched only by the exact text "*EXCDEROVL", as are the other
                    // labels in this group that are written without a closing star.
                    case "*EXCDEROVL":
                    case "*EXCDERPRE":
                    case "*EXCFUT1*":
                    case "*EXCDERPR1":
                    case "*EXCDEROV1":
                    case "*EXCFUT2*":
                        if (lnCount == 0)
                        {
                            lcRetdescription = "[~Fut. Vol Chgs.~]";
                        }
                        else
                        {
                            if (loDb.Rows[lnRowindex]["cExtradescription"].ToString().Trim() == "")
                            {
                                lcRetdescription = "[~Fut. Vol Chgs.~]";
                            }
                            else
                            {
                                lcRetdescription = Convert.ToString(loDb.Rows[lnRowindex]["cExtradescription"]);
                            }
                        }

                        break;
                    case "*AGRFUT*":
                        if (lnCount == 0)
                        {
                            lcRetdescription = "[~Agri Fut. Chgs.~]";
                        }
                        else
                        {
                            if (loDb.Rows[lnRowindex]["cExtradescription"].ToString().Trim() == "")
                            {
                                lcRetdescription = "[~Agri Fut. Chgs.~]";
                            }
                            else
                            {
                                lcRetdescription = Convert.ToString(loDb.Rows[lnRowindex]["cExtradescription"]);
                            }
                        }

                        break;
                    case "*NAGRFUT*":
                        if (lnCount == 0)
                        {
                            lcRetdescription = "[~Non-Agri Fut Chg.~]";
                        }
                        else
                        {
                            if (loDb.Rows[lnRowindex]["cExtradescription"].ToString().Trim() == "")
                            {
                                lcRetdescription = "[~Non-Agri Fut Chg.~]";
                            }
                            else
                            {
                                lcRetdescription = Convert.ToString(loDb.Rows[lnRowindex]["cExtradescription"]);
                            }
                        }

                        break;
                    case "*RMSFEE*":
                        if (lnCount == 0)
                        {
                            lcRetdescription = "[~RMS Fee Chgs.~]";
                        }
                        else
                        {
                            if (loDb.Rows[lnRowindex]["cExtradescription"].ToString().Trim() == "")
                            {
                                lcRetdescription = "[~RMS Fee Chgs.~]";
                            }
                            else
                            {
                                lcRetdescription = Convert.ToString(loDb.Rows[lnRowindex]["cExtradescription"]);
                            }
                        }

                        break;
                    
                     // Six option codes share one default, while each can still carry its own
                     // stored description, because the row is found by the exact code.
                     case "*EXCOPT*":
                    case "*EXCOPTPR*":
                    case "*EXCOPTPM*":
                    case "*EXCOPT1*":
                    case "*EXCOPT2*":
                    case "*EXCOPTP3*":
                        if (lnCount == 0)
                        {
                            lcRetdescription = "[~Opt. Vol Chgs.~]";
                        }
                        else
                        {
                            if (loDb.Rows[lnRowindex]["cExtradescription"].ToString().Trim() == "")
                            {
                                lcRetdescription = "[~Opt. Vol Chgs.~]";
                            }
                            else
                            {
                                lcRetdescription = Convert.ToString(loDb.Rows[lnRowindex]["cExtradescription"]);
                            }
                        }

                        break;
                     case "*EXCBOPT*":
                    case "*EXCOPTPB*":
                    // Matched only by the exact text "*EXCBOPTPM" as written; the same holds for
                    // "*EXCSOPTPM" in the next group.
                    case "*EXCBOPTPM":
                        if (lnCount == 0)
                        {
                            lcRetdescription = "[~Opt. (+)Vol Chgs.~]";
                        }
                        else
                        {
                            if (loDb.Rows[lnRowindex]["cExtradescription"].ToString().Trim() == "")
                            {
                                lcRetdescription = "[~Opt. (+)Vol Chgs.~]";
                            }
                            else
                            {
                                lcRetdescription = Convert.ToString(loDb.Rows[lnRowindex]["cExtradescription"]);
                            }
                        }

                        break;
                    
                    case "*EXCSOPT*":
                    case "*EXCOPTPS*":
                    case "*EXCSOPTPM":

                        if (lnCount == 0)
                        {
                            lcRetdescription = "[~Opt. (-)Vol Chgs.~]";
                        }
                        else
                        {
                            if (loDb.Rows[lnRowindex]["cExtradescription"].ToString().Trim() == "")
                            {
                                lcRetdescription = "[~Opt. (-)Vol Chgs.~]";
                            }
                            else
                            {
                                lcRetdescription = Convert.ToString(loDb.Rows[lnRowindex]["cExtradescription"]);
                            }
                        }

                        break;
                    // The DELFROM codes default to the "(-)" wording, while the DELTO codes
                    // further down default to "(+)".
                    case "*DELFROM*":
                    case "*DELFROM1*":
                    case "*DELFROM2*":
                        if (lnCount == 0)
                        {
                            lcRetdescription = "[~Del (-) Chgs.~]";
                        }
                        else
                        {
                            if (loDb.Rows[lnRowindex]["cExtradescription"].ToString().Trim() == "")
                            {
                                lcRetdescription = "[~Del (-) Chgs.~]";
                            }
                            else
                            {
                                lcRetdescription = Convert.ToString(loDb.Rows[lnRowindex]["cExtradescription"]);
                            }
                        }

                        break;
                    
                       case "*FLATCHG*":
                        if (lnCount == 0)
                        {
                            lcRetdescription = "[~Flat Charges.~]";
                        }
                        else
                        {
                            if (loDb.Rows[lnRowindex]["cExtradescription"].ToString().Trim() == "")
                            {
                                lcRetdescription = "[~Flat Charges.~]";
                            }
                            else
                            {
                                lcRetdescription = Convert.ToString(loDb.Rows[lnRowindex]["cExtradescription"]);
                            }
                        }

                        break;
                        
                       case "*DELTO*":
                    case "*DELTO1*":
                    case "*DELTO2*":
                        if (lnCount == 0)
                        {
                            lcRetdescription = "[~Del (+) Chgs.~]";
                        }
                        else
                        {
                            if (loDb.Rows[lnRowindex]["cExtradescription"].ToString().Trim() == "")
                            {
                                lcRetdescription = "[~Del (+) Chgs.~]";
                            }
                            else
                            {
                                lcRetdescription = Convert.ToString(loDb.Rows[lnRowindex]["cExtradescription"]);
                            }
                        }

                        break;
                         case "*EXSTTCT*":
                        if (lnCount == 0)
                        {
                            lcRetdescription = "[~STT TRD CHG.~]";
                        }
                        else
                        {
                            if (loDb.Rows[lnRowindex]["cExtradescription"].ToString().Trim() == "")
                            {
                                lcRetdescription = "[~STT TRD CHG.~]";
                            }
                            else
                            {
                                lcRetdescription = Convert.ToString(loDb.Rows[lnRowindex]["cExtradescription"]);
                            }
                        }

                        break;
                        
                        case "*EXSTTCD*":
                        if (lnCount == 0)
                        {
                            lcRetdescription = "[~STT DEL CHG.~]";
                        }
                        else
                        {
                            if (loDb.Rows[lnRowindex]["cExtradescription"].ToString().Trim() == "")
                            {
                                lcRetdescription = "[~STT DEL CHG.~]";
                            }
                            else
                            {
                                lcRetdescription = Convert.ToString(loDb.Rows[lnRowindex]["cExtradescription"]);
                            }
                        }

                        break;
                        
                        // Shares its default text with "*EXSTTCT*", so when no description is
                        // stored the two codes print the same label.
                        case "*EXSTTFT*":
                        if (lnCount == 0)
                        {
                            lcRetdescription = "[~STT TRD CHG.~]";
                        }
                        else
                        {
                            if (loDb.Rows[lnRowindex]["cExtradescription"].ToString().Trim() == "")
                            {
                                lcRetdescription = "[~STT TRD CHG.~]";
                            }
                            else
                            {
                                lcRetdescription = Convert.ToString(loDb.Rows[lnRowindex]["cExtradescription"]);
                            }
                        }

                        break;
                             
                             case "*EXSTTFO*":
                        if (lnCount == 0)
                        {
                            lcRetdescription = "[~STT FUT CHG.~]";
                        }
                        else
                        {
                            if (loDb.Rows[lnRowindex]["cExtradescription"].ToString().Trim() == "")
                            {
                                lcRetdescription = "[~STT FUT CHG.~]";
                            }
                            else
                            {
                                lcRetdescription = Convert.ToString(loDb.Rows[lnRowindex]["cExtradescription"]);
                            }
                        }

                        break;

                         case "*EXSTTOT*":
                        if (lnCount == 0)
                        {
                            lcRetdescription = "[~STT OPT CHG.~]";
                        }
                        else
                        {
                            if (loDb.Rows[lnRowindex]["cExtradescription"].ToString().Trim() == "")
                            {
                                lcRetdescription = "[~STT OPT CHG.~]";
                            }
                            else
                            {
                                lcRetdescription = Convert.ToString(loDb.Rows[lnRowindex]["cExtradescription"]);
                            }
                        }

                        break;

                         case "*EXSTTEX*":
                    case "*EXSTTEX1*":
                        if (lnCount == 0)
                        {
                            lcRetdescription = "[~STT EX. CHG.~]";
                        }
                        else
                        {
                            if (loDb.Rows[lnRowindex]["cExtradescription"].ToString().Trim() == "")
                            {
                                lcRetdescription = "[~STT EX. CHG.~]";
                            }
                            else
                            {
                                lcRetdescription = Convert.ToString(loDb.Rows[lnRowindex]["cExtradescription"]);
                            }
                        }

                        break;
                      
                       case "*EXCESS*":
                        if (lnCount == 0)
                        {
                            lcRetdescription = "[~CESS ON BROK.~]";
                        }
                        else
                        {
                            if (loDb.Rows[lnRowindex]["cExtradescription"].ToString().Trim() == "")
                            {
                                lcRetdescription = "[~CESS ON BROK.~]";
                            }
                            else
                            {
                                lcRetdescription = Convert.ToString(loDb.Rows[lnRowindex]["cExtradescription"]);
                            }
                        }

                        break;
                     
                      case "*EXKKCESS*":
                        if (lnCount == 0)
                        {
                            lcRetdescription = "[~KK CESS ON BROK.~]";
                        }
                        else
                        {
                            if (loDb.Rows[lnRowindex]["cExtradescription"].ToString().Trim() == "")
                            {
                                lcRetdescription = "[~KK CESS ON BROK.~]";
                            }
                            else
                            {
                                lcRetdescription = Convert.ToString(loDb.Rows[lnRowindex]["cExtradescription"]);
                            }
                        }

                        break;
                     

                      case "*EXDMPDEL*":
                        if (lnCount == 0)
                        {
                            lcRetdescription = "[~DEMAT P. DELIVERY~]";
                        }
                        else
                        {
                            if (loDb.Rows[lnRowindex]["cExtradescription"].ToString().Trim() == "")
                            {
                                lcRetdescription = "[~DEMAT P. DELIVERY~]";
                            }
                            else
                            {
                                lcRetdescription = Convert.ToString(loDb.Rows[lnRowindex]["cExtradescription"]);
                            }
                        }

                        break;
                    
                    
                     // This label has no body of its own and falls into the next one, so
                     // "*EXDMSDEL*" and "*EXDMSDE1*" behave identically.
                     case "*EXDMSDEL*":
                        
                        case  "*EXDMSDE1*":
                        if (lnCount == 0)
                        {
                            lcRetdescription = "[~DEMAT S. DELIVERY~]";
                        }
                        else
                        {
                            if (loDb.Rows[lnRowindex]["cExtradescription"].ToString().Trim() == "")
                            {
                                lcRetdescription = "[~DEMAT S. DELIVERY~]";
                            }
                            else
                            {
                                lcRetdescription = Convert.ToString(loDb.Rows[lnRowindex]["cExtradescription"]);
                            }
                        }

                        break;
                     
                             // Last case; a code that reaches none of the cases leaves
                             // lcRetdescription at "".
                             case "*EXPROFEE*":
                        if (lnCount == 0)
                        {
                            lcRetdescription = "[~PROCESSING FEE~]";
                        }
                        else
                        {
                            if (loDb.Rows[lnRowindex]["cExtradescription"].ToString().Trim() == "")
                            {
                                lcRetdescription = "[~PROCESSING FEE~]";
                            }
                            else
                            {
                                lcRetdescription = Convert.ToString(loDb.Rows[lnRowindex]["cExtradescription"]);
                            }
                        }

                        break;
                                
                    
                }

                // Reached after the second switch whether or not a case matched, so an unknown
                // code reports success with an empty label, and the caller must test for ""
                // itself.
                gcErrormessage = "99~";
                return lcRetdescription;


            } 
            catch (Exception ex) 
            { 
           
                // Stays 0 when the stack trace carries no ":line" marker, as happens when the
                // assembly runs without debug symbols.
                int lnlineno = 0;
                if (Regex.IsMatch(ex.StackTrace, ":line"))
                {
                    // k is the position of the first marker; the number is parsed only when the
                    // marker lies past the start of the trace.
                    int k = Regex.Match(ex.StackTrace, ":line").Index;

                    if (k > 0)
                    {
                        // Only the digits after the first ":line " are parsed, so further frames
                        // in the trace do not matter.
                        lnlineno = Convert.ToInt32(Regex.Match(ex.StackTrace, @":line (\d+)").Groups[1].Value);
                    }
                }


                // With no line information, the result reads "01~Error Description : " and the
                // exception message, then a newline, then "Method : getdescriptionLine : 0". The
                // method name and "Line" have no space between them.
                gcErrormessage = "01~Error Description : " + ex.Message + System.Environment.NewLine + "Method : " + System.Reflection.MethodBase.GetCurrentMethod().Name + "Line : " + lnlineno;
               // The firm, user and query arguments are empty strings here, unlike the lock
               // check's log call.
               WriteToErrorLog("getdescription", ex.StackTrace, gcErrormessage, "", "", "");
                // null rather than "" marks failure, so callers can tell an error from an unknown
                // code.
                return null;
            }
            
           
        }

        /// <summary>
        /// Returns 1 when the operation named by tcFieldname may proceed, and 0 when it is locked
        /// or when any check or query fails; gcErrormessage holds the reason for a 0. tcFieldname
        /// is the selected column, and in non-finance mode it is also the flag column tested for
        /// 'Y'. tlFinance chooses between that flag test and a date test against tdFinancedate.
        /// gcConn must be open before the call.
        /// </summary>
        public int checklockstatus(string tcFieldname,string tcExchange ,string tcBooktypecode ,int tnVallan,string tcDbfalias, System.DateTime tdFinancedate,bool  tlFinance)
        {
            // Starts empty so the catch block can log it even when the failure comes before the
            // query text is built.
            string lcQry = string.Empty;
            DataTable loDatatable;
            int lnLockstatus;
            
            try {
                //--------------------------------------------------------------------------------------------
                //Function             - used to check the lock satus of LD Xpress
                //Parameters           - tcFieldname,tcExchange,tcBooktypecode,tnVallan,tcDbfalias,tdFinancedate ,tlFinance
                //Created Date         - 27-03-2008
                //Return Type          -  int
                //--------------------------------------------------------------------------------------------

              

                
                lnLockstatus = 0;
                // Checked first so no query runs on a closed connection; the method never opens
                // gcConn itself.
                if (gcConn.State != ConnectionState.Open)
                {
                    gcErrormessage = "01~Active Connection not Established. Establish using Initconnection method Active Connection Problem";
                    return lnLockstatus;
                }


                //Check for OS bit mode.
                //Stop execution if Operating System is 64 bit and dll is not compiled as 64 bit.

                if (Environment.Is64BitOperatingSystem & !Environment.Is64BitProcess)
                {
                    gcErrormessage = "01~64 Bit Dll is required to run on 64 bit Operating System.";
                    // Closing here leaves gcConn closed for later calls too, so they fail the
                    // open-connection test above until it is reopened.
                    if (gcConn.State == ConnectionState.Open)
                    {
                        this.gcConn.Close();
                    }
                    return lnLockstatus;
                }

                // The field name is concatenated into the SQL as a column name, not bound, so only
                // identifier-shaped names pass. "dJournalentry" is accepted, while a name with
                // spaces, quotes or semicolons returns 0 with "Invalid field name".
                if (tcFieldname == null || !Regex.IsMatch(tcFieldname, "^[A-Za-z_][A-Za-z0-9_]*$"))
                {
                    gcErrormessage = "01~Invalid field name";
                    return lnLockstatus;
                }

              
                loDatatable = new DataTable();
                
                if (tlFinance==false)
                {
                    // Non-finance mode: the row must hold 'Y' in the named column, so any returned
                    // row means the operation is locked.
                    lcQry = "Select " + tcFieldname + " from tblLockdetails tblLockdetails ";
                    lcQry = lcQry + "where tblLockdetails.cFirmnumber=:pFirmnumber and ";
                    // tnVallan is an int, so its concatenated text can only be digits with an
                    // optional minus sign.
                    lcQry = lcQry + "tblLockdetails.cExchange=:pExchange and tblLockdetails.nVallan=" + tnVallan + " ";
                    lcQry = lcQry + "and tblLockdetails.cBooktypecode=:pBooktypecode and " + tcFieldname + "='Y' ";
                    
                }
                else
                {
                    // Finance mode has no flag filter; the named column's value is fetched so that
                    // the date test below can compare it.
                    lcQry = "Select " + tcFieldname + " from tblLockdetails tblLockdetails ";
                    lcQry = lcQry + "Where tblLockdetails.cFirmnumber=:pFirmnumber and ";
                    lcQry = lcQry + "tblLockdetails.cExchange=:pExchange and tblLockdetails.nVallan=" + tnVallan + " ";
                    lcQry = lcQry + "and tblLockdetails.cBooktypecode=:pBooktypecode ";
                }
                // moDataadapter is a field that is replaced on each call, so it holds the adapter
                // of the most recent query.
                moDataadapter = new OracleDataAdapter(lcQry, this.gcConn);
                // ODP.NET binds parameters by position unless BindByName is set; binding by name
                // lets the :p placeholders match whatever the order of the Add calls.
                moDataadapter.SelectCommand.BindByName = true;
                // A null argument is bound as DBNull, and an SQL equality with NULL is never true.
                // A null firm, exchange or book type therefore finds no row, and the method
                // returns 1.
                moDataadapter.SelectCommand.Parameters.Add("pFirmnumber", (object)gcFirmnumber ?? DBNull.Value);
                moDataadapter.SelectCommand.Parameters.Add("pExchange", (object)tcExchange ?? DBNull.Value);
                moDataadapter.SelectCommand.Parameters.Add("pBooktypecode", (object)tcBooktypecode ?? DBNull.Value);
                moDataadapter.Fill(loDatatable);

                // No lock row for this firm, exchange, number and book type means nothing is
                // locked.
                if (loDatatable.Rows.Count == 0)
                {
                    return 1;
                }
                else
                {

                    // In non-finance mode every returned row has already passed the 'Y' filter, so
                    // the result is a lock.
                    if (tlFinance==false &(loDatatable.Rows.Count !=0))
                    {
                        gcErrormessage = "01~File has been Locked by System Administrator";
                        return 0;
                    }
                    else
                    {
                        // Only three date columns are tested, matched case-insensitively through
                        // ToUpper, and only the first returned row is examined. For any other
                        // field in finance mode, a found row still falls through to return 1.
                        switch(tcFieldname.ToUpper().Trim())
                        {
                            case "DCASHBANKRECEIPTENTRY":
                                // Locked when the finance date is on or before the stored lock
                                // date; a DBNull lock date means no date lock. For a lock date D,
                                // a finance date equal to D returns 0, and one a day after D
                                // returns 1. The comparison includes the time of day of both
                                // values.
                                if (!Convert.IsDBNull(loDatatable.Rows[0]["dCashbankreceiptentry"]) && (tdFinancedate <= Convert.ToDateTime(loDatatable.Rows[0]["dCashbankreceiptentry"])))
                                {
                                    gcErrormessage = "01~File has been Locked by System Administrator";
                                    return 0;
                                }
                                break;
                            // Same on-or-before rule, applied to the financial-entry date column.
                            case "DCASHBANKFINANCIALENTRY":
                                if (!Convert.IsDBNull(loDatatable.Rows[0]["dCashbankfinancialentry"]) && (tdFinancedate <= Convert.ToDateTime(loDatatable.Rows[0]["dCashbankfinancialentry"])))
                                {
                                    gcErrormessage = "01~File has been Locked by System Administrator";
                                    return 0;
                                }
                                break;
                            // Same rule again, applied to the journal-entry date column.
                            case "DJOURNALENTRY":
                                if (!Convert.IsDBNull(loDatatable.Rows[0]["dJournalentry"]) && (tdFinancedate <= Convert.ToDateTime(loDatatable.Rows[0]["dJournalentry"])))
                                {
                                    gcErrormessage = "01~File has been Locked by System Administrator";
                                    return 0;
                                }
                                break;
                            
                        }
                    }
                    
                }

                // Reached in finance mode when no date lock applies to the requested field.
                gcErrormessage = "99~";
                return 1;



            } 
            catch (Exception ex) 
            { 
                // Same line-number extraction as in getdescription; it stays 0 when the trace has
                // no line information.
                int lnlineno = 0;
                if (Regex.IsMatch(ex.StackTrace, ":line"))
                {
                    if (Regex.Match(ex.StackTrace, ":line").Index > 0)
                    {
                        // The number is read from the digits after the first frame's marker.
                        lnlineno = Convert.ToInt32(Regex.Match(ex.StackTrace, @":line (\d+)").Groups[1].Value);
                    }
                }


                // Same message layout as in getdescription, with "checklockstatus" as the method
                // name.
                gcErrormessage = "01~Error Description : " + ex.Message + System.Environment.NewLine + "Method : " + System.Reflection.MethodBase.GetCurrentMethod().Name + "Line : " + lnlineno;

                // Any exception closes the shared connection, so the caller must reconnect before
                // calling this method again.
                if (gcConn.State == ConnectionState.Open)
                {
                    this.gcConn.Close();
                }
                // Logs the firm, the user id joined directly to the login address with no
                // separator, and the query text, which is "" if the failure came before the query
                // was built.
                WriteToErrorLog("checklockstatus", ex.StackTrace, gcErrormessage, this.gcFirmnumber, this.gcUserid + this.gcLoginipaddress, lcQry);

                // By return value alone this 0 looks the same as a lock; only gcErrormessage tells
                // the two apart.
                return 0;
            }
                  
        }

    }
}
