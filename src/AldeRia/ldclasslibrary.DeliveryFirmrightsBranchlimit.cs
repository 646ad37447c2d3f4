/*
 * Builds Oracle SELECT text by string concatenation for three lookups, runs it through an
 * OracleDataAdapter on the open connection of the library object passed in, and returns the filled
 * DataTable. Each public method follows the same order: require gcConn to be open, refuse a 32-bit
 * process on a 64-bit OS, assemble the SQL from the selector and filter arguments, fill the table,
 * then set gcErrormessage to "99~" plus the row count. On failure each instead sets a "01~"
 * message with the exception text and a stack-trace line number, closes the shared connection,
 * logs through WriteToErrorLog and returns null. The adapter is stored in moDataadapter on that
 * object, so each call's adapter replaces the one before. The private helper rewrites a
 * description character by character through a substitution table keyed by its first character.
 */
using System;
using System.Data;
using System.Linq;
using System.Reflection;
using System.Text.RegularExpressions;
using Oracle.ManagedDataAccess.Client;
using Microsoft.VisualBasic;

namespace AldeRia
{
    #region "Class AldeRia"


    public partial class ldclasslibrary
    {
        /// <summary>
        /// Returns Actualdel rows for the session firm (gcFirmnumber) with nonzero Quantity.
        /// tnAngleselection picks the column set and which filters apply, and the branch filter
        /// derived from the login is added in every mode. It returns null, with gcErrormessage set,
        /// when the connection is closed, the process bitness is wrong or the query fails.
        /// </summary>
        public System.Data.DataTable getActualdeliverydetails(int tnEntireexchange, string tcExchangecode, int tnEntirebooktype,
                                                                string tcBooktypecode, int tnStartvallan, int tnEndvallan,
                                                                int tnAngleselection, int tnDatasessionid, string tcBackend,
                                                                string tcDbfalias, string tcMainstring,  Velmera.ldclasslibrary loVelmera)
        {
            // Declared outside the try so the catch can pass the SQL built so far to the error
            // log.
            string tcSqlstring = string.Empty;
            try
            {
                // Returns before the bitness check; nothing is closed here because the connection
                // is not open.
                if (loVelmera.gcConn.State != ConnectionState.Open)
                {
                    loVelmera.gcErrormessage = "01~Active Connection not Established. Establish using Initconnection method Active Connection Problem";
                    return null;
                }


                // A 32-bit process on a 64-bit OS is refused and the open connection is closed, so
                // the connection must be established again before any retry.
                if (Environment.Is64BitOperatingSystem)
                {
                    if (Environment.Is64BitProcess == false)
                    {
                        loVelmera.gcErrormessage = "01~64 Bit Dll is required to run on 64 bit Operating System.";

                        if (loVelmera.gcConn.State == ConnectionState.Open)
                        {
                            loVelmera.gcConn.Close();
                        }
                        return null;
                    }
                }


                string tcExchangeselection = string.Empty;
                string tcBooktypeselection = string.Empty;
                string tcVallanselection = string.Empty;
                string tcBrcodeselection = string.Empty;
                int lnLoopcount;


                DataTable myDataTable = new DataTable();



                // The exchange filter applies only when tnEntireexchange is 0. Single quotes are
                // doubled so the value stays one SQL string literal.
                if (tnEntireexchange == 0)
                {
                    tcExchangeselection = " and Actualdel.Exchange='" + (tcExchangecode ?? "").Replace("'", "''") + "' ";
                }
                else
                {
                    tcExchangeselection = "";
                }



                // Both flags must be 0, so asking for the entire exchange also drops the book type
                // filter even when tnEntirebooktype is 0.
                if (tnEntireexchange == 0 && tnEntirebooktype == 0)
                {
                    tcBooktypeselection = " and Actualdel.Booktype='" + (tcBooktypecode ?? "").Replace("'", "''") + "' ";
                }
                else
                {
                    tcBooktypeselection = " ";
                }





                tcVallanselection = "";

                // With selector 1001 the caller's tcMainstring becomes the Vallan clause itself.
                // It then reaches the query only through this variable in the 1001 branch below.
                if (tnAngleselection==1001)
                {
                    tcVallanselection = tcMainstring;
                }
                else
                {
                    // Equal bounds give an equality test: 5 and 5 yield " and Actualdel.Vallan=5
                    // ", while 5 and 8 yield ">=5 and Actualdel.Vallan<=8". The integers are
                    // inlined without quotes.
                    if (tnStartvallan == tnEndvallan)
                    {
                        tcVallanselection = " and Actualdel.Vallan=" + tnStartvallan + " ";
                    }
                    else
                    {
                        tcVallanselection = " and Actualdel.Vallan>=" + tnStartvallan + " and Actualdel.Vallan<=" + tnEndvallan;
                    }
                }

               
             

                // The branch filter stays empty unless gcBranchid starts with "T" and is not
                // "TCPIP". In that case a login with gnSubho 1 is limited to its sub-branches, and
                // any other login is limited to its own gcBranchcode.
                tcBrcodeselection = "";
                if (loVelmera.gcBranchid.Substring(0, 1) == "T")
                {
                    if (loVelmera.gcBranchid != "TCPIP")
                    {
                        if (loVelmera.gnSubho == 1)
                        {
                            lnLoopcount = 0;


                            // Up to 75 sub-branches, or any individual login, are written out as
                            // an OR list. Longer lists are replaced by a tblSubbranch subquery for
                            // the current firm and operator with cAllowLdLogin 'Y'.
                            if (loVelmera.gaSubbranchho.Length <= 75 || loVelmera.gnIndividuallogin == 1)
                            {
                                tcBrcodeselection = " and ( ";
                                for (lnLoopcount = 0; lnLoopcount <= loVelmera.gaSubbranchho.Length - 1; lnLoopcount++)
                                {
                                    tcBrcodeselection = tcBrcodeselection + " Actualdel.Brcode ='" + (loVelmera.gaSubbranchho[lnLoopcount] ?? "").Replace("'", "''") + "' ";


                                    // The list ends at the first blank entry or at the end of the
                                    // array. For {"A","B",""} the loop emits A, " or ", B, then
                                    // finds the blank third entry, closes with ")" and breaks,
                                    // giving " and (  Actualdel.Brcode ='A'  or  Actualdel.Brcode
                                    // ='B' )".
                                    if (lnLoopcount + 1 <= loVelmera.gaSubbranchho.Length - 1)
                                    {
                                        if (loVelmera.gaSubbranchho[lnLoopcount + 1].Trim() != String.Empty)
                                        {
                                            tcBrcodeselection += " or ";
                                        }
                                        else
                                        {
                                            tcBrcodeselection += ")";
                                            break;
                                        }
                                    }
                                    else
                                    {
                                        tcBrcodeselection += ")";
                                    }
                                }
                            }
                            else
                            {
                                tcBrcodeselection = " and Actualdel.Brcode in (Select tblSubbranch.cBranchcode From tblSubbranch tblSubbranch "
                                                          + "    Where tblSubbranch.cFirmnumber='" + (loVelmera.gcFirmnumber ?? "").Replace("'", "''") + "' and tblSubbranch.cOperator='"
                                                          + (loVelmera.gcUserid ?? "").Replace("'", "''") + "' ";
                                tcBrcodeselection += "      and tblSubbranch.cAllowLdLogin='Y') ";
                            }
                        }
                        else
                        {
                            tcBrcodeselection = " and Actualdel.Brcode='" + (loVelmera.gcBranchcode ?? "").Replace("'", "''") + "' ";
                        }
                    }
                }

                // Abs lets selectors 1 and -1 share this three-column form. It pins exchange, book
                // type and the single Vallan tnStartvallan directly, ignores tnEndvallan and both
                // Entire flags, then appends the branch clause and tcMainstring.
                if (System.Math.Abs(tnAngleselection) == 1)
                {
                    tcSqlstring = "Select Actualdel.Code as Code, ";
                    tcSqlstring += "      Actualdel.Compcode as Compcode, ";
                    tcSqlstring += "      Actualdel.Quantity as Quantity ";
                    tcSqlstring += "From Actualdel Actualdel ";
                    tcSqlstring = tcSqlstring + "     Where Actualdel.Firmnumber='" + (loVelmera.gcFirmnumber ?? "").Replace("'", "''") + "' ";
                    tcSqlstring = tcSqlstring + "       and Actualdel.Exchange='" + (tcExchangecode ?? "").Replace("'", "''") + "' ";
                    tcSqlstring = tcSqlstring + "       and Actualdel.Booktype='" + (tcBooktypecode ?? "").Replace("'", "''") + "' ";
                    tcSqlstring = tcSqlstring + "       and Actualdel.Vallan=" + tnStartvallan + " ";
                    tcSqlstring = tcSqlstring + "       and Actualdel.Quantity!=0 " + tcBrcodeselection + tcMainstring;
                }
                else
                {
                    // Selectors 1001 and -1001 add the product, sub-product and branch columns and
                    // filter only by Vallan and branch. For -1001 the Vallan clause is the
                    // start/end range built above, and exchange, book type and tcMainstring are
                    // not applied.
                    if (System.Math.Abs(tnAngleselection) == 1001)
                    {
                        tcSqlstring = "Select Actualdel.Code as Code, ";
                        tcSqlstring += "      Actualdel.Compcode as Compcode, ";
                        tcSqlstring += "      Actualdel.Quantity as Quantity, ";
                        tcSqlstring += "      Actualdel.Exchange as Exchange, ";
                        tcSqlstring += "      Actualdel.Booktype as Booktype, ";
                        tcSqlstring += "      Actualdel.Vallan as Vallan, ";
                        tcSqlstring += "      Actualdel.nProductcode as nProductcode, ";
                        tcSqlstring += "      Actualdel.nSubProductcode as nSubProductcode, ";
                        tcSqlstring += "       Actualdel.Brcode as cBranchcode ";
                        tcSqlstring += "From Actualdel Actualdel ";
                        tcSqlstring = tcSqlstring + "     Where Actualdel.Firmnumber='" + (loVelmera.gcFirmnumber ?? "").Replace("'", "''") + "' ";
                        tcSqlstring = tcSqlstring + "       and Actualdel.Quantity!=0 " + tcVallanselection + tcBrcodeselection;
                    }
                    else
                    {
                        // Every other selector combines the optional exchange and book type
                        // filters, the Vallan range, the branch clause and tcMainstring.
                        // tcMainstring is appended as-is after the other conditions, so it has to
                        // be text that can follow them, such as a clause starting with " and ".
                        tcSqlstring = "Select Actualdel.Code as Code, ";
                        tcSqlstring += "      Actualdel.Compcode as Compcode, ";
                        tcSqlstring += "      Actualdel.Quantity as Quantity, ";
                        tcSqlstring += "      Actualdel.Exchange as Exchange, ";
                        tcSqlstring += "      Actualdel.Booktype as Booktype, ";
                        tcSqlstring += "      Actualdel.Vallan as Vallan ";
                        tcSqlstring += "From Actualdel Actualdel ";
                        tcSqlstring = tcSqlstring + "     Where Actualdel.Firmnumber='" + (loVelmera.gcFirmnumber ?? "").Replace("'", "''") + "' ";
                        tcSqlstring += "       and Actualdel.Quantity!=0 ";

                        tcSqlstring = tcSqlstring + "" + tcExchangeselection + tcBooktypeselection + tcVallanselection + tcBrcodeselection + tcMainstring;
                    }
                }

                
                
                // Fill uses the connection that is already open and leaves it open. The rows land
                // in myDataTable under the aliased column names.
                loVelmera.moDataadapter = new OracleDataAdapter(tcSqlstring, loVelmera.gcConn);
                loVelmera.moDataadapter.Fill(myDataTable);



                // Success is reported as "99~" plus the row count. No matching rows gives "99~0"
                // and an empty table, not null.
                loVelmera.gcErrormessage = "99~" + myDataTable.Rows.Count.ToString();
                return myDataTable;
            }
            catch (System.Exception e)
            {
                // The number is taken from the first ":line N" in the stack trace; a trace without
                // line information leaves it at 0.
                int lnLinenumber = 0;
                if (Regex.IsMatch(e.StackTrace, ":line"))
                {
                    if (Regex.Match(e.StackTrace, ":line").Index > 0)
                    {
                        lnLinenumber = Convert.ToInt32(Regex.Match(e.StackTrace, @":line (\d+)").Groups[1].Value);
                    }
                }
                loVelmera.gcErrormessage = "01~Error Description : " + e.Message + Environment.NewLine + "Method : " + MethodBase.GetCurrentMethod().Name + "Line : " + lnLinenumber;

                // The connection is closed on any failure, so later calls get the "not
                // Established" error until the connection is opened again.
                if (loVelmera.gcConn.State == ConnectionState.Open)
                {
                    loVelmera.gcConn.Close();
                }

                // Logs whatever SQL text was built before the failure, which is empty if none had
                // been assigned yet.
                loVelmera.WriteToErrorLog("getActualdeliverydetails", e.StackTrace, loVelmera.gcErrormessage, loVelmera.gcFirmnumber,
                                           loVelmera.gcUserid + loVelmera.gcLoginipaddress, tcSqlstring);
                return null;
            }
        }


        /// <summary>
        /// Lists firms with operator rights. tnAngleselection 1 uses the logged-in gcUserid, 2 uses
        /// tcOperator, and any other value returns every operator-firm pair.
        /// </summary>
        public System.Data.DataTable getFirmrights(int tnAngleselection, string tcOperator, Velmera.ldclasslibrary Velmera)
        {
            DataTable myDataTable = new DataTable();
            string lcSqlstring = string.Empty ;
            try
            {
                if (Velmera.gcConn.State != ConnectionState.Open)
                {
                    Velmera.gcErrormessage = "01~Active Connection not Established. Establish using Initconnection method Active Connection Problem";
                    return null;
                }

                
                if (Environment.Is64BitOperatingSystem)
                {
                    if (Environment.Is64BitProcess == false)
                    {
                        Velmera.gcErrormessage = "01~64 Bit Dll is required to run on 64 bit Operating System.";

                        if (Velmera.gcConn.State == ConnectionState.Open)
                        {
                            Velmera.gcConn.Close();
                        }
                        return null;
                    }
                }

                // Inner join of tblFirmOper to tblFirmcreation on the firm code, keeping only
                // firms where the current user's cRestrict is not 'Y', sorted by firm name.
                if (tnAngleselection == 1)
                {
                    lcSqlstring = "Select tblFirmcreation.cFirmname as cFirmname, ";
                    lcSqlstring += "      tblFirmOper.cFirmnumber as cFirmnumber ";
                    lcSqlstring += "      From tblFirmOper tblFirmOper,tblFirmcreation tblFirmcreation ";
                    lcSqlstring = lcSqlstring + "Where tblFirmOper.cOperator='" + (Velmera.gcUserid ?? "").Replace("'", "''") + "' ";
                    lcSqlstring += "  and tblFirmOper.cRestrict!='Y' ";
                    lcSqlstring += "  and tblFirmOper.cFirmnumber=tblFirmcreation.cUserFirmcode ";
                    lcSqlstring += "Order by ";
                    lcSqlstring += "      tblFirmcreation.cFirmname ";
                }
                else
                {
                    // The (+) marks make tblFirmOper the optional side, so every firm appears. A
                    // firm with no row for tcOperator gets its own code and cRestrict 'Y'. "Order
                    // by 1" sorts on the first column, cFirmname.
                    if (tnAngleselection == 2)
                    {
                        lcSqlstring = "Select tblFirmcreation.cFirmname as cFirmname, ";
                        lcSqlstring += "      Nvl(tblFirmOper.cFirmnumber,tblFirmcreation.cUserfirmcode) as cFirmnumber, ";
                        lcSqlstring += "      Nvl(tblFirmOper.cRestrict,'Y') as cRestrict ";
                        lcSqlstring += "      From tblFirmcreation tblFirmcreation, ";
                        lcSqlstring += "           tblFirmOper tblFirmOper ";
                        lcSqlstring += "Where tblFirmcreation.cUserFirmcode=tblFirmOper.cFirmnumber(+) ";
                        lcSqlstring = lcSqlstring + "  and tblFirmOper.cOperator(+)='" + (tcOperator ?? "").Replace("'", "''") + "' ";
                        lcSqlstring += "Order by ";
                        lcSqlstring += "      1 ";
                    }
                    else
                    {
                        // No operator filter and no ordering: all rows of the join, with cOperator
                        // included so callers can tell the operators apart.
                        lcSqlstring = "Select tblFirmcreation.cFirmname as cFirmname, ";
                        lcSqlstring += "      tblFirmOper.cFirmnumber as cFirmnumber, ";
                        lcSqlstring += "      tblFirmOper.cRestrict as cRestrict, ";
                        lcSqlstring += "      tblFirmOper.cOperator as cOperator ";
                        lcSqlstring += "      From tblFirmOper tblFirmOper,tblFirmcreation tblFirmcreation ";
                        lcSqlstring += "Where tblFirmOper.cFirmnumber=tblFirmcreation.cUserFirmcode ";
                        
                    }
                }

               
                Velmera.moDataadapter = new OracleDataAdapter(lcSqlstring, Velmera.gcConn);
                Velmera.moDataadapter.Fill(myDataTable);


                Velmera.gcErrormessage = "99~" + myDataTable.Rows.Count.ToString();
                return myDataTable;
            }
            catch (System.Exception e)
            {
                // Unlike the other methods, this keeps everything after ":line " to the end of the
                // stack trace, not just the number.
                string lcLineno = string.Empty;
                if (Regex.IsMatch(e.StackTrace, ":line"))
                {
                    if (Regex.Match(e.StackTrace, ":line").Index > 0)
                    {
                        lcLineno = e.StackTrace.Substring(Regex.Match(e.StackTrace, ":line").Index + 6);
                    }
                }
                Velmera.gcErrormessage = "01~Error Description : " + e.Message + Environment.NewLine + "Method : " + MethodBase.GetCurrentMethod().Name + "Line No : " + lcLineno;

                if (Velmera.gcConn.State == ConnectionState.Open)
                {
                    Velmera.gcConn.Close();
                }

                Velmera.WriteToErrorLog("getFirmrights", e.StackTrace, Velmera.gcErrormessage, Velmera.gcFirmnumber,
                                         Velmera.gcUserid + Velmera.gcLoginipaddress, lcSqlstring);
                return null;
            }
        }


        /// <summary>
        /// Uses the first character of the description as a key to rotate a substitution table,
        /// then converts the remaining characters through it. The key character itself is not part
        /// of the output. Four specific results are then recased and padded to ten characters.
        /// </summary>
        private string getbillscripdetails(string tcLedgerdescription, int tnDatasessionid, Velmera.ldclasslibrary Velmera)
        {
            string tcActualdescription = null;
            string tcReplacedescription = null;
            string tcNewscriptdescription = null;

            int lnStrvalue = 0;
            int lnStrlength = 0;
            string tcScripcharacter = null;

            int lnPosvalue = 0;
            string tcAdddesc = null;
            try
            {
                tcReplacedescription = "GVM#(5H$D34BU8NWQSJYZL72AXC_OT9RE6F01PIK:*<,-}=!^+.>{/|\\~@)";
                tcActualdescription = "_$#C:*<,-}=!^+.>{I|\\D~@)HS9A87G03QFZ1B2(4E/Y5KLM6NOPXRTUVWJ";

                // InStr is 1-based and returns 0 when the key character is absent. The table is
                // then doubled so a 59-character window starting at any found position stays
                // inside it.
                lnStrvalue = Strings.InStr(tcReplacedescription, tcLedgerdescription.Substring(0, 1), CompareMethod.Binary);
                tcReplacedescription = tcReplacedescription + tcReplacedescription;

                if (lnStrvalue > 0)
                {
                    // Rotates the table to begin at the key: a key found at position 3 takes the
                    // 59 characters starting at index 2 of the doubled string. If the key is
                    // absent, the doubled table is used without rotation.
                    tcReplacedescription = tcReplacedescription.Substring(lnStrvalue - 1, 59);
                }
                tcNewscriptdescription = "";
                lnStrvalue = Strings.Len(tcLedgerdescription) - 1;
                // Starts at index 1, skipping the key character. Each character is upper-cased and
                // looked up in tcActualdescription; one found at position 4 is replaced by index 3
                // of the rotated table, and one not found is kept unchanged.
                for (lnStrlength = 1; lnStrlength <= lnStrvalue; lnStrlength++)
                {
                    tcScripcharacter = Strings.UCase(tcLedgerdescription.Substring(lnStrlength, 1));
                    lnPosvalue = Strings.InStr(tcActualdescription, tcScripcharacter, CompareMethod.Binary);

                    if (lnPosvalue != 0)
                    {
                        tcAdddesc = tcReplacedescription.Substring(lnPosvalue - 1, 1);
                    }
                    else
                    {
                        tcAdddesc = tcScripcharacter;
                    }

                    tcNewscriptdescription = tcNewscriptdescription + tcAdddesc;
                }


                // Only these four exact results, compared after trimming, are replaced by
                // mixed-case forms padded to ten characters. Any other result is returned as
                // converted, untrimmed.
                if (Strings.Trim(tcNewscriptdescription) == "*SERVICE*" || Strings.Trim(tcNewscriptdescription) == "*OTHER*" ||
                    Strings.Trim(tcNewscriptdescription) == "*STAMP*" || Strings.Trim(tcNewscriptdescription) == "*TURNOVER*")
                {
                    switch (tcNewscriptdescription.Trim())
                    {
                        case "*SERVICE*":
                            tcNewscriptdescription = "*Service* ";
                            break;
                        case "*OTHER*":
                            tcNewscriptdescription = "*Other*   ";
                            break;
                        case "*STAMP*":
                            tcNewscriptdescription = "*Stamp*   ";
                            break;
                        case "*TURNOVER*":
                            tcNewscriptdescription = "*Turnover*";
                            break;
                        default:
                            tcNewscriptdescription = tcNewscriptdescription == null ? "" : tcNewscriptdescription;
                            break;
                    }
                }
                else
                {



                    return tcNewscriptdescription;
                }
                return tcNewscriptdescription;

            }
            catch (System.Exception e)
            {
                // Same handling as the query methods, including closing the shared connection, but
                // it logs an empty SQL string and returns null.
                int lnLinenumber = 0;
                if (Regex.IsMatch(e.StackTrace, ":line"))
                {
                    if (Regex.Match(e.StackTrace, ":line").Index > 0)
                    {
                        lnLinenumber = Convert.ToInt32(Regex.Match(e.StackTrace, @":line (\d+)").Groups[1].Value);
                    }
                }
                Velmera.gcErrormessage = "01~Error Description : " + e.Message + Environment.NewLine + "Method : " + MethodBase.GetCurrentMethod().Name + "Line : " + lnLinenumber;
                if (Velmera.gcConn.State == ConnectionState.Open)
                {
                    Velmera.gcConn.Close();
                }

                Velmera.WriteToErrorLog("getBillscripdetails", e.StackTrace, Velmera.gcErrormessage, Velmera.gcFirmnumber,
                                         Velmera.gcUserid + Velmera.gcLoginipaddress, "");
                return null;
            }
        }



        /// <summary>
        /// Returns branch limits for the session firm, joined to product descriptions, with debit
        /// and credit ceilings and net available margins per branch and product.
        /// </summary>
        public System.Data.DataTable getBranchlimit(int tnAngleselection, int tnDatasessionid, string tcDbfalias, string tcMainstring, string tcSubstring, Velmera.ldclasslibrary Velmera)
        {
            DataTable myDataTable = new DataTable();
            string lcSqlstring=string.Empty ;
            try
            {
                if (Velmera.gcConn.State != ConnectionState.Open)
                {
                    Velmera.gcErrormessage = "01~Active Connection not Established. Establish using Initconnection method Active Connection Problem";
                    return null;
                }


                if (Environment.Is64BitOperatingSystem)
                {
                    if (Environment.Is64BitProcess == false)
                    {
                        Velmera.gcErrormessage = "01~64 Bit Dll is required to run on 64 bit Operating System.";

                        if (Velmera.gcConn.State == ConnectionState.Open)
                        {
                            Velmera.gcConn.Close();
                        }
                        return null;
                    }
                }



                // Selector 1 is the only case that assigns SQL text.
                switch (tnAngleselection)
                {
                    case 1:
                        lcSqlstring = "Select tblBranchLimit.cBranchcode as cBranchcode, ";
                        lcSqlstring +="      tblBranchLimit.nProductcode as nProductcode, ";
                        lcSqlstring +="      tblProduct.cProductdescription as cProductdescription, ";
                        lcSqlstring +="      tblBranchLimit.nDebitupto as nDebitupto, ";
                        lcSqlstring +="      tblBranchLimit.nDrNetavailablemargin as nDrNetavailablemargin, ";
                        lcSqlstring +="      tblBranchLimit.nCreditupto as nCreditupto, ";
                        lcSqlstring +="      tblBranchLimit.nCrNetavailablemargin as nCrNetavailablemargin ";
                        lcSqlstring +="from tblBranchLimit tblBranchLimit, tblProduct tblProduct ";
                        lcSqlstring = lcSqlstring + "     Where tblBranchLimit.cFirmnumber = '" + (Velmera.gcFirmnumber ?? "").Replace("'", "''") + "' ";
                        // The (+) outer joins keep branch-limit rows whose product code has no
                        // tblProduct row for the firm; those rows come back with a null
                        // cProductdescription.
                        lcSqlstring +="     and tblBranchLimit.cFirmnumber=tblProduct.cfirmnumber(+) ";
                        lcSqlstring +="     and tblBranchLimit.nProductcode=tblproduct.nProductcode(+) ";
                        break;
                }





                Velmera.moDataadapter = new OracleDataAdapter(lcSqlstring, Velmera.gcConn);
                Velmera.moDataadapter.Fill(myDataTable);




                Velmera.gcErrormessage = "99~" + myDataTable.Rows.Count.ToString();
                return myDataTable;
            }
            catch (System.Exception e)
            {
                int lnLinenumber = 0;

                if (Regex.IsMatch(e.StackTrace, ":line"))
                {
                    if (Regex.Match(e.StackTrace, ":line").Index > 0)
                    {
                        lnLinenumber = Convert.ToInt32(Regex.Match(e.StackTrace, @":line (\d+)").Groups[1].Value);
                    }
                }
                Velmera.gcErrormessage = "01~Error Description : " + e.Message + Environment.NewLine + "Method : " + MethodBase.GetCurrentMethod().Name + "Line : " + lnLinenumber;

                if (Velmera.gcConn.State == ConnectionState.Open)
                {
                    Velmera.gcConn.Close();
                }

                Velmera.WriteToErrorLog("getBranchlimit", e.StackTrace, Velmera.gcErrormessage,
                                         Velmera.gcFirmnumber, Velmera.gcUserid + Velmera.gcLoginipaddress, lcSqlstring);
                return null;
            }
        }




    }
    #endregion
}
