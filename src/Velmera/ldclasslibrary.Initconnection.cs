/*
 * Opens an Oracle session from the credentials passed in, checks the firm and branch inputs, and
 * loads per-user settings and access lists into instance fields of ldclasslibrary. Initconnection
 * runs its queries in a fixed order: the login operation row, the database date, the output
 * directory, and the user profile. For OLE-protected logins it then reads the branch security row,
 * and that row's flags choose a chain of access-list queries. The lists are stored in string
 * arrays such as gaSubbranchho, gaSubbranchclient, gaRegionfilter and gaZonalfilter, normally
 * ending with a single-space entry. CreateLoginAdapter builds every parameterised query, binding
 * firm number and operator by name. On success the process id is written back to tblIebranch in a
 * committed transaction, gcConn stays open, and "99~" is returned; failures set gcErrormessage,
 * with an "01~" prefix.
 */
using Oracle.ManagedDataAccess.Client;
using System.Data;
using System.IO;
using System;
using System.Text.RegularExpressions;
using System.Net.NetworkInformation;
using System.Security.Cryptography;
using System.Security.Cryptography.X509Certificates;
using System.Web;
using System.Web.Configuration;
using System.Net.Sockets;
using System.Configuration;
using System.Diagnostics;
using System.Dynamic;

namespace Velmera
{  
    public partial class ldclasslibrary
    {
        /// <summary>
        /// Returns "99~" on success. The blank-branch and broken-connection checks return "$|-29|"
        /// or "$|-14|" text, the firm-length check returns a "$|-29|" text as well, any
        /// OracleException returns the fixed "$|-2|" text, and every other failure returns null. In
        /// each failure case the reason is left in gcErrormessage behind "01~". Fields assigned
        /// before a failing step keep their new values, so a caller has to test the returned string
        /// rather than infer success from the fields.
        /// </summary>
        public string Initconnection(string tcSqlsource,   //Oracle Connection TNS Name 
                                        string tcSqluser,     //Oracle Connection User Id
                                        string tcSQlpassword, //Oracle Password Connection
                                        string tcFirmnumber,  //Firmnumber
                                        string tcFinancialyear, //Financial Year
                                        string tcExtension,   //App Extension - AP, LD, HO
                                        string tcDatadirectory,     //Bill and Stock Data Directory
                                        int tndatasessionid, //Data Session Name
                                        DateTime tdlogindate, //Log in Date
                                        string tcBranchid,    //Branch Code
                                        bool tlOleclass,      //Check for Ole Protected Class
                                        string tcIpaddress,   //Logged In Ipaddress
                                        int tnCloudcomputing) //Check for Cloud Computing under Ole
        {
            // Declared outside the try so the general catch can pass it to WriteToErrorLog. Each
            // query step assigns it just before its Fill, so when a Fill throws it holds the text
            // of that query; before the first query it is null or empty.
            string lcSqlstring = null;
            try
            {
                // The user id and password are placed directly into the connection string.
                // Pooling=FALSE makes every call open its own physical session instead of taking
                // one from the ODP.NET pool, Enlist=false keeps the connection out of any ambient
                // System.Transactions transaction, and Connection Timeout=300 lets the open wait
                // up to 300 seconds before failing.
                string lcConnectionstring = "Data Source=" + tcSqlsource + ";User Id=" + tcSqluser + ";Password=" + tcSQlpassword + ";Enlist=false;Pooling=FALSE;Connection Timeout=300";  // Connecting to the Database Service                                                             
                // gcConn is assigned before Open so that both catch blocks can read its State even
                // when Open itself throws; the object exists but is not Open in that case, so
                // their Close calls are skipped.
                gcConn = new OracleConnection(lcConnectionstring);
                // A failed open, for example wrong credentials, a locked account or an unknown TNS
                // name, raises OracleException, which the first catch turns into a message chosen
                // by the Oracle error number.
                gcConn.Open();
                // These session fields are written before any validation runs, so they keep the
                // values of this call even when a later check returns early with an error.
                gcPassword = tcSQlpassword;
                gcFirmnumber = tcFirmnumber;
                gcFinancialyear = tcFinancialyear;
                // The first four characters of tcFinancialyear are parsed as an integer. A string
                // shorter than four characters throws ArgumentOutOfRangeException and non-digit
                // characters throw FormatException; both reach the general catch, which logs them
                // and returns null.
                gnFinancialyear = Convert.ToInt32(tcFinancialyear.Substring(0, 4));
                gdlogindate = tdlogindate;
                gcUserid = tcSqluser;

                // tcBranchid must not be null, because Trim is called on it here, below and in
                // the branch security check. A null value throws, and the general catch then returns null.
                if (tlOleclass && string.IsNullOrEmpty(tcBranchid.Trim()))
                {
                    // For this check gcErrormessage carries the same "$|-29|" text that is
                    // returned, behind the "01~" prefix, and the connection opened above is closed
                    // before returning.
                    gcErrormessage = "01~$|-29|Branch Code Cannot be Left Empty";
                    gcConn.Close();
                    return ("$|-29|Branch Code Cannot be Left Empty");
                }

                // A firm number of up to 10 characters passes, for example "XYZ-000001" with
                // exactly 10. Longer values are rejected, and both the stored message and the
                // returned text echo the value passed so the caller can see what was sent.
                if (tcFirmnumber.Length > 10)
                {
                    gcErrormessage = "01~Firm Length cannot be greater than 10 characters. Firm Passed : " + tcFirmnumber;
                    gcConn.Close();
                    return ("$|-29|Firm Length cannot be greater than 10 characters. Firm Passed : " + tcFirmnumber);
                }

                // A non-blank branch id is kept whole in gcBranchid, while gcBranchcode drops its
                // first character: "B12" gives "12", and a one-character id gives an empty code. A
                // blank id sets both fields to a single space, which the security block below may
                // replace from the tblIebranch row.
                if (!string.IsNullOrEmpty(tcBranchid.Trim()))
                {
                    gcBranchid = tcBranchid;
                    gcBranchcode = tcBranchid.Substring(1);
                }
                else
                {
                    gcBranchid = " ";
                    gcBranchcode = " ";
                }
                // gcGlobalonMarket is reset to "N" on every call and changes only when a profile
                // row is found below. glOleclass stores tlOleclass on the instance.
                gnCloudcomputing = tnCloudcomputing;
                gcGlobalonMarket = "N";//OLE Class Attributes
                glOleclass = tlOleclass;


                // A connection that opened but reports the Broken state returns "$|-14|" before
                // any query runs. This path sets gcErrormessage and returns without calling Close.
                if (gcConn.State == ConnectionState.Broken)
                {
                    gcErrormessage = "01~$|-14|Connection to ORACLE Database could not be Established";
                    return ("$|-14|Connection to ORACLE Database could not be Established");
                }

                //Check whether Operation does exist in the tbltempoperationstatistics table
                int lnLoginoperation = -1; //Login Operation is -1
                // Each of these tables is filled by a single query, except loSecuritylist, which
                // every access-list query below reuses and which is cleared between one list and
                // the next.
                DataTable loLoginoperation = new DataTable();
                DataTable loSystemdate = new DataTable();
                DataTable loUsprofile = new DataTable();
                DataTable loBranchsecurity = new DataTable();
                DataTable loSecuritylist = new DataTable();


                //Get the Ip Address of the Connection
                lcSqlstring = "";
                // The login row is the tbltempoperationstatistics entry whose nOpercode equals
                // lnLoginoperation, concatenated into the SQL as "nOpercode= -1". Its
                // cOperationname column is read back under the alias cIpaddress.
                lcSqlstring += "Select tbltempoperationstatistics.cOperationname as cIpaddress From ";
                lcSqlstring += "       tbltempoperationstatistics tbltempoperationstatistics ";
                lcSqlstring += "Where tbltempoperationstatistics.nOpercode= " + lnLoginoperation;

                // moDataadapter is an instance field. Every query in this method replaces it, so
                // after a return it refers to the last adapter built.
                moDataadapter = new OracleDataAdapter(lcSqlstring, gcConn);
                moDataadapter.Fill(loLoginoperation);


                // With no login row the method closes the connection and returns null, with the
                // reason only in gcErrormessage. None of the later queries runs, so the profile
                // and access fields keep their earlier values.
                if (loLoginoperation.Rows.Count == 0)
                {
                    gcErrormessage = "01~Login Procedures not Correctly Applied.";
                    if (gcConn.State == ConnectionState.Open)
                    {
                        gcConn.Close();
                    }
                    return null;
                }
                // Only the first row is read if several match. gcLoginipaddress is joined to
                // gcUserid when the general catch writes to the error log.
                gcLoginipaddress = loLoginoperation.Rows[0]["cIpaddress"].ToString();
                //Login Module ends here

                //Build the String

                lcSqlstring = "";
                // loSystemdate is filled with the database's current date as text in dd/mm/yyyy form.
                lcSqlstring += "Select to_char(Sysdate,'dd/mm/yyyy') as dSystemdate From Dual";  //Get Current System Date
                moDataadapter = new OracleDataAdapter(lcSqlstring, gcConn);
                moDataadapter.Fill(loSystemdate);

                // Holds the result of the Oracle directory lookup. Only the directory name taken
                // from it is kept on the instance.
                DataTable loOutputdirectory = new DataTable();
                lcSqlstring = "";
                // Only the Oracle directory object named LDOUTPUT is looked up. The path column is
                // selected as cOutputdirpath, but only the directory name is stored below.
                lcSqlstring = "select directory_path as cOutputdirpath, directory_name as cOutputdir from dba_directories where directory_name='LDOUTPUT'  ";
                moDataadapter = new OracleDataAdapter(lcSqlstring, gcConn);
                moDataadapter.Fill(loOutputdirectory);

                // The test short-circuits: Rows.Count == 0 is checked first, so Rows[0] is read
                // only when a row exists. A DBNull name becomes an empty string through
                // Convert.ToString and is rejected the same way as a missing row.
                if (loOutputdirectory.Rows.Count == 0 || (string.IsNullOrEmpty(Convert.ToString(loOutputdirectory.Rows[0]["cOutputdir"]))))
                {
                    gcErrormessage = "01~Output Directory cannot be null or Empty. Check Outputdir Parameter";
                    if (gcConn.State == ConnectionState.Open)
                    {
                        gcConn.Close();
                    }
                    return null;
                }
                gcOracledmpdir = Convert.ToString(loOutputdirectory.Rows[0]["cOutputdir"]);
                //------------------------------------------------------------------------------------

                lcSqlstring = "Select tblUsprofile.cReportorder as cReportorder, ";
                // The profile is looked up by firm number and operator, both bound by
                // CreateLoginAdapter. The operator is the Oracle user id passed in tcSqluser, so
                // each database user has its own profile per firm.
                lcSqlstring += "      tblUsprofile.cIgnoredecimal as cIgnoredecimal, ";
                lcSqlstring += "      tblUsprofile.cPrtrunbal as cRunningbalance, ";
                lcSqlstring += "      tblUsprofile.cGlobalosonly as cGlobalosonly, ";
                lcSqlstring += "      tblUsprofile.cGlobalonmarket as cGlobalonmarket, ";
                lcSqlstring += "      tblUsprofile.cFinancialstatement as cFinancialstatement ";
                lcSqlstring += "From tblUsprofile tblUsprofile ";
                lcSqlstring += "     Where tblUsprofile.cFirmnumber=:pFirmnumber and ";
                lcSqlstring += "           tblUsprofile.cOperator=:pOperator ";

                // CreateLoginAdapter reads gcFirmnumber at call time, so it depends on the
                // assignment made near the top of this method.
                moDataadapter = CreateLoginAdapter(lcSqlstring, tcSqluser);
                moDataadapter.Fill(loUsprofile);
                // Without a profile row for this firm and operator, the report settings keep their
                // earlier values. gcGlobalonMarket stays "N" as set above.
                if (loUsprofile.Rows.Count > 0)
                {
                    // Only cReportorder is trimmed. The other settings are stored exactly as
                    // returned, trailing spaces included, and a DBNull column becomes an empty
                    // string through ToString.
                    gcReportorder = loUsprofile.Rows[0]["cReportorder"].ToString().Trim();
                    gcIgnoredecimal = loUsprofile.Rows[0]["cIgnoredecimal"].ToString();
                    gcRunningbalance = loUsprofile.Rows[0]["cRunningbalance"].ToString();
                    gcGlobalonMarket = loUsprofile.Rows[0]["cGlobalonmarket"].ToString();
                    gcGlobalosonly = loUsprofile.Rows[0]["cGlobalosonly"].ToString();
                    gcFinancialsorting = loUsprofile.Rows[0]["cFinancialstatement"].ToString();
                }

                // Encryption settings are assigned only for these two firm numbers. For any other
                // firm, gcEncrdata and gcEncrkey are not touched here and keep whatever value the
                // instance already had.
                if ((gcFirmnumber == "IBL-000001") || (gcFirmnumber == "MAG-000001"))
                {
                    gcEncrdata = "Y";
                    gcEncrkey = "YOUR_ENCRYPT_KEY";
                }

                // The id of the running process is captured here. It is written to
                // tblIebranch.nProcessid for this firm and operator in the transaction at the end,
                // which runs whether or not the security block below is used.
                int lnWindowsprocess = Process.GetCurrentProcess().Id; //Get the Windows Process ID

                //loBranchsecurity and loSecuritylist for Branch Security Table Load in Ole locked Class
                DataRow[] ldr;

                // Everything inside runs only for OLE-protected logins. Other logins go straight
                // from the profile to the process-id update, and the access arrays and filter
                // fields keep whatever values they already had.
                if (tlOleclass) //Load Security Module only for OLE Protected Class
                {
                    //Branch Check ends here
                    lcSqlstring = "Select tblIebranch.cBranchcode as cBranchcode, ";
                    // The branch security row for this firm and operator supplies the branch code,
                    // the Sub-H.O. flag and the eight login-kind flags. Only the first row is read
                    // in all the steps below, even if several rows match.
                    lcSqlstring += "      tblIebranch.cIpaddress as cIpaddress, ";
                    lcSqlstring += "      tblIebranch.cIpcheck as cIpcheck, ";
                    lcSqlstring += "      tblIebranch.cFileextension as cFileextension, ";
                    lcSqlstring += "      tblIebranch.nSubho as nSubho, ";
                    lcSqlstring += "      tblIebranch.nFamily as nFamily, ";
                    lcSqlstring += "      tblIebranch.nSubFamily as nSubfamily, ";
                    lcSqlstring += "      tblIebranch.nDealer as nDealer, ";
                    lcSqlstring += "      tblIebranch.nCurDealer as nCurDealer, ";
                    lcSqlstring += "      tblIebranch.nCrossdealer as nCrossdealer, ";
                    lcSqlstring += "      tblIebranch.nTeamleader as nTeamleader, ";
                    lcSqlstring += "      tblIebranch.nIntroducer as nIntroducer, ";
                    lcSqlstring += "      tblIebranch.nRelationshipcode as nRelationshipcode ";
                    lcSqlstring += "from tblIebranch tblIebranch ";
                    lcSqlstring += "     Where tblIebranch.cFirmnumber=:pFirmnumber ";
                    lcSqlstring += "        and tblIebranch.cOperator=:pOperator ";
                    moDataadapter = CreateLoginAdapter(lcSqlstring, tcSqluser);
                    moDataadapter.Fill(loBranchsecurity);

                    // A user with no branch security row cannot log in to the protected class. The
                    // connection is closed and null is returned.
                    if (loBranchsecurity.Rows.Count == 0)
                    {
                        gcErrormessage = "01~No Record exist for user in the Branch Security Setting";
                        if (gcConn.State == ConnectionState.Open)
                        {
                            gcConn.Close();
                        }
                        return null;
                    }

                    if (loBranchsecurity.Rows.Count != 0)
                    {
                        // When the caller passed no branch, the branch comes from the security
                        // row. gcBranchid gets a leading "T" and gcBranchcode keeps the bare code,
                        // in the same id/code shape as the caller's branch id above. For example, a code "001" gives
                        // "T001" and "001".
                        if (loBranchsecurity.Rows[0]["cBranchcode"].ToString() != string.Empty && tcBranchid.Trim() == string.Empty)
                        {
                            gcBranchid = "T" + loBranchsecurity.Rows[0]["cBranchcode"].ToString();
                            gcBranchcode = loBranchsecurity.Rows[0]["cBranchcode"].ToString();
                        }
                        // Convert.ToInt16 throws on a DBNull or non-numeric column. The exception
                        // ends in the general catch with a null result, and the same applies to
                        // every flag read below.
                        gnSubho = Convert.ToInt16(loBranchsecurity.Rows[0]["nSubho"]);
                        //Sub-H.O., Branch, Family, Dealer, Crossdealer , Curdealer, Team Leader, Introducer, Relationship login cannot be enabled for sub-H.O.
                        if ((gnSubho) == 0)
                        {
                            // A Sub-H.O. value of 0 together with any login-kind flag set to 1
                            // rejects the login. With Sub-H.O. 0 and no flag set, control skips
                            // the Sub-H.O. block and reaches the plain branch path at its else
                            // further down. Any Sub-H.O. value other than 0 or 1 also goes to that
                            // path.
                            if ((Convert.ToInt16(loBranchsecurity.Rows[0]["nFamily"]) == 1)
                                 || (Convert.ToInt16(loBranchsecurity.Rows[0]["nSubfamily"]) == 1)
                                 || (Convert.ToInt16(loBranchsecurity.Rows[0]["nDealer"]) == 1)
                                 || (Convert.ToInt16(loBranchsecurity.Rows[0]["nTeamleader"]) == 1)
                                 || (Convert.ToInt16(loBranchsecurity.Rows[0]["nIntroducer"]) == 1)
                                 || (Convert.ToInt16(loBranchsecurity.Rows[0]["nRelationshipcode"]) == 1)
                                 || (Convert.ToInt16(loBranchsecurity.Rows[0]["nCurDealer"]) == 1)
                                 || (Convert.ToInt16(loBranchsecurity.Rows[0]["nCrossdealer"]) == 1))
                            {
                                gcErrormessage = "01~Sub-H.O. Login has to be Yes for Family/Sub-Family/Dealer/Currency Dealer/CrossDealer Login";
                                if (gcConn.State == ConnectionState.Open)
                                {
                                    gcConn.Close();
                                }
                                return null;
                            }
                        }

                        // Sub-H.O. 1 selects this block. The access lists then come from exactly
                        // one branch of the chain below, chosen by the first flag at 1 in this
                        // order: Family, Introducer, Relationshipcode, Teamleader, Dealer,
                        // CurDealer, Crossdealer, Subfamily. With no flag set, the Sub-H.O. branch
                        // list is used. For example, nDealer and nFamily both at 1 give only the
                        // Family lists.
                        if ((gnSubho) == 1)
                        {
                            if ((Convert.ToInt16(loBranchsecurity.Rows[0]["nFamily"]) == 1)
                                 || (Convert.ToInt16(loBranchsecurity.Rows[0]["nSubfamily"]) == 1)
                                 || (Convert.ToInt16(loBranchsecurity.Rows[0]["nDealer"]) == 1)
                                 || (Convert.ToInt16(loBranchsecurity.Rows[0]["nTeamleader"]) == 1)
                                 || (Convert.ToInt16(loBranchsecurity.Rows[0]["nIntroducer"]) == 1)
                                 || (Convert.ToInt16(loBranchsecurity.Rows[0]["nRelationshipcode"]) == 1)
                                 || (Convert.ToInt16(loBranchsecurity.Rows[0]["nCurDealer"]) == 1)
                                 || (Convert.ToInt16(loBranchsecurity.Rows[0]["nCrossdealer"]) == 1))
                            {
                                // Any login-kind flag at 1 marks an individual login. The account
                                // codes this operator may log in as are loaded first, before the
                                // flag-specific lists below.
                                gnIndividuallogin = 1;
                                // The codes are the tblSubcodes rows for this firm and operator
                                // whose cAllowldlogin is 'Y'. The same selection recurs below, as
                                // an IN subquery or as join conditions, to define what an
                                // individual login can see.
                                lcSqlstring = "Select tblSubcodes.cAccountcode as cAccountcode ";
                                lcSqlstring += "      From tblSubcodes tblSubcodes ";
                                lcSqlstring += "Where tblSubcodes.cFirmnumber=:pFirmnumber and ";
                                lcSqlstring += "      tblSubcodes.cOperator=:pOperator ";
                                lcSqlstring += "      and tblSubcodes.cAllowldlogin='Y' ";

                                moDataadapter = CreateLoginAdapter(lcSqlstring, tcSqluser);
                                moDataadapter.Fill(loSecuritylist);

                                // An operator who has individual login flags but no allowed
                                // tblSubcodes row fails here, before any flag-specific list is
                                // built.
                                if (loSecuritylist.Rows.Count == 0)
                                {
                                    gcErrormessage = "01~Branch Level Settings do not exist for Sub-H.O.";
                                    if (gcConn.State == ConnectionState.Open)
                                    {
                                        gcConn.Close();
                                    }
                                    return null;
                                }
                                // This and the later access arrays are sized one past the row
                                // count, with the codes first and a single space last. Rows "A1"
                                // and "B2" give {"A1", "B2", " "}, and no rows give {" "}. The
                                // loop ends with lnSubhoctr equal to the row count, which is
                                // exactly the index of that last slot.
                                gaSubbranchcode = new string[loSecuritylist.Rows.Count + 1];
                                // lnSubhoctr is not declared in this method, so it is an instance
                                // field, and its last value stays on the object after the call.
                                lnSubhoctr = 0;
                                for (lnSubhoctr = 0; lnSubhoctr <= loSecuritylist.Rows.Count - 1; ++lnSubhoctr)
                                {
                                    gaSubbranchcode[lnSubhoctr] = loSecuritylist.Rows[lnSubhoctr]["cAccountcode"].ToString();
                                }
                                gaSubbranchcode[lnSubhoctr] = " ";
                                // loSecuritylist is reused for every query. Fill appends rows to a table
                                // that already has rows, so it has to be cleared before the next
                                // Fill, or the previous list's rows would mix into the next one.
                                loSecuritylist.Clear();
                            }

                            // The Family branch sets gnFamilyfilter to the flag value, which is 1
                            // here. It then builds four lists from the Ldfibs rows of this firm
                            // whose Family is one of the allowed account codes: branches, clients,
                            // regions and zones.
                            if (Convert.ToInt16(loBranchsecurity.Rows[0]["nFamily"]) == 1)
                            {
                                gnFamilyfilter = Convert.ToInt16(loBranchsecurity.Rows[0]["nFamily"]);

                                lcSqlstring = "Select Distinct Ldfibs.Brcode as cBranchcode ";
                                // These are the distinct branch codes of those Ldfibs rows. An
                                // empty result fails the login with a Family-specific message.
                                lcSqlstring += "      From Ldfibs Ldfibs Where Ldfibs.Firmnumber=:pFirmnumber ";
                                lcSqlstring += "           and Ldfibs.Family in ";
                                lcSqlstring += "(Select tblSubcodes.cAccountcode as cAccountcode ";
                                lcSqlstring += "        From tblSubcodes tblSubcodes ";
                                lcSqlstring += "Where tblSubcodes.cFirmnumber=:pFirmnumber and ";
                                lcSqlstring += "      tblSubcodes.cOperator=:pOperator ";
                                lcSqlstring += "and tblSubcodes.cAllowldlogin='Y') ";

                                moDataadapter = CreateLoginAdapter(lcSqlstring, tcSqluser);
                                moDataadapter.Fill(loSecuritylist);

                                if (loSecuritylist.Rows.Count == 0)
                                {
                                    gcErrormessage = "01~Branch Level Settings for Family Login do not exist for Sub-H.O.";
                                    if (gcConn.State == ConnectionState.Open)
                                    {
                                        gcConn.Close();
                                    }
                                    return null;
                                }

                                // gaSubbranchho is replaced, not extended, so any list from an
                                // earlier call on this instance is discarded.
                                gaSubbranchho = new string[loSecuritylist.Rows.Count + 1];
                                lnSubhoctr = 0;
                                for (lnSubhoctr = 0; lnSubhoctr <= loSecuritylist.Rows.Count - 1; ++lnSubhoctr)
                                {
                                    gaSubbranchho[lnSubhoctr] = loSecuritylist.Rows[lnSubhoctr]["cBranchcode"].ToString();
                                }
                                gaSubbranchho[lnSubhoctr] = " ";
                                loSecuritylist.Clear();

                                // The client list takes Ldfibs.Oowncode from the same
                                // Family-filtered rows, so it covers exactly the clients behind
                                // the branches listed above.
                                lcSqlstring = "Select Distinct Ldfibs.Oowncode as cClientcode ";
                                lcSqlstring += "      From Ldfibs Ldfibs Where Ldfibs.Firmnumber=:pFirmnumber ";
                                lcSqlstring += "           and Ldfibs.Family in ";
                                lcSqlstring += "(Select tblSubcodes.cAccountcode From tblSubcodes tblSubcodes ";
                                lcSqlstring += "        Where tblSubcodes.cFirmnumber=:pFirmnumber and ";
                                lcSqlstring += "              tblSubcodes.cOperator=:pOperator ";
                                lcSqlstring += "        and tblSubcodes.cAllowldlogin='Y') ";

                                moDataadapter = CreateLoginAdapter(lcSqlstring, tcSqluser);
                                moDataadapter.Fill(loSecuritylist);

                                // An empty client list fails the login just as an empty branch
                                // list does. The region and zone lists below have no such check
                                // and accept an empty result.
                                if (loSecuritylist.Rows.Count == 0)
                                {
                                    gcErrormessage = "01~Client Level Settings do not exist for Sub-H.O.";
                                    if (gcConn.State == ConnectionState.Open)
                                    {
                                        gcConn.Close();
                                    }
                                    return null;
                                }

                                gaSubbranchclient = new string[loSecuritylist.Rows.Count + 1];
                                lnSubhoctr = 0;
                                for (lnSubhoctr = 0; lnSubhoctr <= loSecuritylist.Rows.Count - 1; ++lnSubhoctr)
                                {
                                    gaSubbranchclient[lnSubhoctr] = loSecuritylist.Rows[lnSubhoctr]["cClientcode"].ToString();
                                }
                                gaSubbranchclient[lnSubhoctr] = " ";
                                // gnClientfilter is set to 1 only after the client array is
                                // complete, so the early returns above leave it unchanged.
                                gnClientfilter = 1;
                                loSecuritylist.Clear();

                                // Regions are the distinct Branch.cRocode values of the branches
                                // found above. The branch selection is repeated as a nested
                                // subquery rather than read from gaSubbranchho.
                                lcSqlstring = "Select Distinct Branch.cRocode as cRocode ";
                                lcSqlstring += "      From Branch Branch ";
                                lcSqlstring += "         Where Branch.firmnumber=:pFirmnumber and ";
                                lcSqlstring += "               Branch.Branchcode in ";
                                lcSqlstring += "(Select Distinct Ldfibs.Brcode as cBranchcode ";
                                lcSqlstring += "     From Ldfibs Ldfibs Where Ldfibs.Firmnumber=:pFirmnumber ";
                                lcSqlstring += "          and Ldfibs.Family in ";
                                lcSqlstring += "    (Select tblSubcodes.cAccountcode as cAccountcode ";
                                lcSqlstring += "            From tblSubcodes tblSubcodes ";
                                lcSqlstring += "     Where tblSubcodes.cFirmnumber=:pFirmnumber and ";
                                lcSqlstring += "           tblSubcodes.cOperator=:pOperator ";
                                lcSqlstring += "           and tblSubcodes.cAllowldlogin='Y')) ";

                                moDataadapter = CreateLoginAdapter(lcSqlstring, tcSqluser);
                                moDataadapter.Fill(loSecuritylist);

                                // A branch with no Branch row or no region adds nothing, so the
                                // region array can hold only the closing space.
                                gaRegionfilter = new string[loSecuritylist.Rows.Count + 1];
                                lnSubhoctr = 0;
                                for (lnSubhoctr = 0; lnSubhoctr <= loSecuritylist.Rows.Count - 1; ++lnSubhoctr)
                                {
                                    gaRegionfilter[lnSubhoctr] = loSecuritylist.Rows[lnSubhoctr]["cRocode"].ToString();
                                }
                                gaRegionfilter[lnSubhoctr] = " ";
                                loSecuritylist.Clear();

                                // Zones are the distinct tblRegionmaster.cZocode values for those
                                // regions, three subqueries deep. :pFirmnumber appears four times
                                // in this text and is filled from the single parameter because
                                // CreateLoginAdapter binds by name.
                                lcSqlstring = "Select Distinct tblRegionmaster.cZocode as cZocode ";
                                lcSqlstring += "      From tblRegionmaster tblRegionmaster ";
                                lcSqlstring += "Where tblRegionmaster.cFirmnumber=:pFirmnumber ";
                                lcSqlstring += "      and tblRegionmaster.cRocode in ";
                                lcSqlstring += "(Select Distinct Branch.cRocode as cRocode ";
                                lcSqlstring += "      From Branch Branch Where Branch.firmnumber=:pFirmnumber and ";
                                lcSqlstring += "           Branch.Branchcode in ";
                                lcSqlstring += "(Select Distinct Ldfibs.Brcode as cBranchcode ";
                                lcSqlstring += "     From Ldfibs Ldfibs Where Ldfibs.Firmnumber=:pFirmnumber ";
                                lcSqlstring += "          and Ldfibs.Family in ";
                                lcSqlstring += "    (Select tblSubcodes.cAccountcode as cAccountcode ";
                                lcSqlstring += "            From tblSubcodes tblSubcodes ";
                                lcSqlstring += "     Where tblSubcodes.cFirmnumber=:pFirmnumber and ";
                                lcSqlstring += "           tblSubcodes.cOperator=:pOperator ";
                                lcSqlstring += "           and tblSubcodes.cAllowldlogin='Y')))";

                                moDataadapter = CreateLoginAdapter(lcSqlstring, tcSqluser);
                                moDataadapter.Fill(loSecuritylist);

                                // The zone list is not cleared after filling, because no further
                                // query uses loSecuritylist in this branch.
                                gaZonalfilter = new string[loSecuritylist.Rows.Count + 1];
                                lnSubhoctr = 0;
                                for (lnSubhoctr = 0; lnSubhoctr <= loSecuritylist.Rows.Count - 1; ++lnSubhoctr)
                                {
                                    gaZonalfilter[lnSubhoctr] = loSecuritylist.Rows[lnSubhoctr]["cZocode"].ToString();
                                }
                                gaZonalfilter[lnSubhoctr] = " ";
                            }

                            else if (Convert.ToInt16(loBranchsecurity.Rows[0]["nIntroducer"]) == 1)
                            {
                                // The Introducer branch runs the same four-list sequence as
                                // Family, but matches Ldfibs.cIntroducercode against the allowed
                                // account codes. gnIntroducerfilter is set to 1.
                                gnIntroducerfilter = Convert.ToInt16(loBranchsecurity.Rows[0]["nIntroducer"]);

                                lcSqlstring = "Select Distinct Ldfibs.Brcode as cBranchcode ";
                                lcSqlstring += "      From Ldfibs Ldfibs Where Ldfibs.Firmnumber=:pFirmnumber ";
                                lcSqlstring += "           and Ldfibs.cIntroducercode in ";
                                lcSqlstring += "(Select tblSubcodes.cAccountcode as cAccountcode ";
                                lcSqlstring += "        From tblSubcodes tblSubcodes ";
                                lcSqlstring += "Where tblSubcodes.cFirmnumber=:pFirmnumber and ";
                                lcSqlstring += "      tblSubcodes.cOperator=:pOperator ";
                                lcSqlstring += "and tblSubcodes.cAllowldlogin='Y') ";

                                moDataadapter = CreateLoginAdapter(lcSqlstring, tcSqluser);
                                moDataadapter.Fill(loSecuritylist);

                                // The failure texts name the Introducer login, which distinguishes
                                // these failures from the Family ones in gcErrormessage.
                                if (loSecuritylist.Rows.Count == 0)
                                {
                                    gcErrormessage = "01~Branch Level Settings do not exist for Sub-H.O. for Introducer Login";
                                    if (gcConn.State == ConnectionState.Open)
                                    {
                                        gcConn.Close();
                                    }
                                    return null;
                                }

                                gaSubbranchho = new string[loSecuritylist.Rows.Count + 1];
                                lnSubhoctr = 0;
                                for (lnSubhoctr = 0; lnSubhoctr <= loSecuritylist.Rows.Count - 1; ++lnSubhoctr)
                                {
                                    gaSubbranchho[lnSubhoctr] = loSecuritylist.Rows[lnSubhoctr]["cBranchcode"].ToString();
                                }
                                gaSubbranchho[lnSubhoctr] = " ";
                                loSecuritylist.Clear();

                                // Clients are the distinct Oowncode values of the Ldfibs rows
                                // whose introducer code is allowed for this operator.
                                lcSqlstring = "Select Distinct Ldfibs.Oowncode as cClientcode ";
                                lcSqlstring += "      From Ldfibs Ldfibs Where Ldfibs.Firmnumber=:pFirmnumber ";
                                lcSqlstring += "           and Ldfibs.cIntroducercode in ";
                                lcSqlstring += "(Select tblSubcodes.cAccountcode From tblSubcodes tblSubcodes ";
                                lcSqlstring += "        Where tblSubcodes.cFirmnumber=:pFirmnumber and ";
                                lcSqlstring += "              tblSubcodes.cOperator=:pOperator ";
                                lcSqlstring += "        and tblSubcodes.cAllowldlogin='Y') ";

                                moDataadapter = CreateLoginAdapter(lcSqlstring, tcSqluser);
                                moDataadapter.Fill(loSecuritylist);

                                if (loSecuritylist.Rows.Count == 0)
                                {
                                    gcErrormessage = "01~Client Level Settings do not exist for Sub-H.O. for Introducer Login";
                                    if (gcConn.State == ConnectionState.Open)
                                    {
                                        gcConn.Close();
                                    }
                                    return null;
                                }

                                // Same layout as the other client arrays: codes followed by one
                                // space, after which gnClientfilter is set.
                                gaSubbranchclient = new string[loSecuritylist.Rows.Count + 1];
                                lnSubhoctr = 0;
                                for (lnSubhoctr = 0; lnSubhoctr <= loSecuritylist.Rows.Count - 1; ++lnSubhoctr)
                                {
                                    gaSubbranchclient[lnSubhoctr] = loSecuritylist.Rows[lnSubhoctr]["cClientcode"].ToString();
                                }
                                gaSubbranchclient[lnSubhoctr] = " ";
                                gnClientfilter = 1;
                                loSecuritylist.Clear();

                                // Regions of the introducer branches, found by nesting the branch
                                // selection inside a Branch lookup.
                                lcSqlstring = "Select Distinct Branch.cRocode as cRocode ";
                                lcSqlstring += "      From Branch Branch ";
                                lcSqlstring += "         Where Branch.firmnumber=:pFirmnumber and ";
                                lcSqlstring += "               Branch.Branchcode in ";
                                lcSqlstring += "(Select Distinct Ldfibs.Brcode as cBranchcode ";
                                lcSqlstring += "     From Ldfibs Ldfibs Where Ldfibs.Firmnumber=:pFirmnumber ";
                                lcSqlstring += "          and Ldfibs.cIntroducercode in ";
                                lcSqlstring += "    (Select tblSubcodes.cAccountcode as cAccountcode ";
                                lcSqlstring += "            From tblSubcodes tblSubcodes ";
                                lcSqlstring += "     Where tblSubcodes.cFirmnumber=:pFirmnumber and ";
                                lcSqlstring += "           tblSubcodes.cOperator=:pOperator ";
                                lcSqlstring += "           and tblSubcodes.cAllowldlogin='Y')) ";

                                moDataadapter = CreateLoginAdapter(lcSqlstring, tcSqluser);
                                moDataadapter.Fill(loSecuritylist);

                                gaRegionfilter = new string[loSecuritylist.Rows.Count + 1];
                                lnSubhoctr = 0;
                                for (lnSubhoctr = 0; lnSubhoctr <= loSecuritylist.Rows.Count - 1; ++lnSubhoctr)
                                {
                                    gaRegionfilter[lnSubhoctr] = loSecuritylist.Rows[lnSubhoctr]["cRocode"].ToString();
                                }
                                gaRegionfilter[lnSubhoctr] = " ";
                                loSecuritylist.Clear();

                                // Zones for those regions. No query follows in this branch, so
                                // loSecuritylist is left filled after the array is built.
                                lcSqlstring = "Select Distinct tblRegionmaster.cZocode as cZocode ";
                                lcSqlstring += "      From tblRegionmaster tblRegionmaster ";
                                lcSqlstring += "Where tblRegionmaster.cFirmnumber=:pFirmnumber ";
                                lcSqlstring += "      and tblRegionmaster.cRocode in ";
                                lcSqlstring += "(Select Distinct Branch.cRocode as cRocode ";
                                lcSqlstring += "      From Branch Branch Where Branch.firmnumber=:pFirmnumber and ";
                                lcSqlstring += "           Branch.Branchcode in ";
                                lcSqlstring += "(Select Distinct Ldfibs.Brcode as cBranchcode ";
                                lcSqlstring += "     From Ldfibs Ldfibs Where Ldfibs.Firmnumber=:pFirmnumber ";
                                lcSqlstring += "          and Ldfibs.cIntroducercode in ";
                                lcSqlstring += "    (Select tblSubcodes.cAccountcode as cAccountcode ";
                                lcSqlstring += "            From tblSubcodes tblSubcodes ";
                                lcSqlstring += "     Where tblSubcodes.cFirmnumber=:pFirmnumber and ";
                                lcSqlstring += "           tblSubcodes.cOperator=:pOperator ";
                                lcSqlstring += "           and tblSubcodes.cAllowldlogin='Y'))) ";

                                moDataadapter = CreateLoginAdapter(lcSqlstring, tcSqluser);
                                moDataadapter.Fill(loSecuritylist);

                                gaZonalfilter = new string[loSecuritylist.Rows.Count + 1];
                                lnSubhoctr = 0;
                                for (lnSubhoctr = 0; lnSubhoctr <= loSecuritylist.Rows.Count - 1; ++lnSubhoctr)
                                {
                                    gaZonalfilter[lnSubhoctr] = loSecuritylist.Rows[lnSubhoctr]["cZocode"].ToString();
                                }
                                gaZonalfilter[lnSubhoctr] = " ";
                            }
                            else if (Convert.ToInt16(loBranchsecurity.Rows[0]["nRelationshipcode"]) == 1)
                            {
                                // The Relationshipcode branch repeats the four-list sequence,
                                // matching Ldfibs.cRelationshipcode against the allowed account
                                // codes, and sets gnRelationshipfilter to 1.
                                gnRelationshipfilter = Convert.ToInt16(loBranchsecurity.Rows[0]["nRelationshipcode"]);

                                lcSqlstring = "Select Distinct Ldfibs.Brcode as cBranchcode ";
                                lcSqlstring += "      From Ldfibs Ldfibs Where Ldfibs.Firmnumber=:pFirmnumber ";
                                lcSqlstring += "           and Ldfibs.cRelationshipcode in ";
                                lcSqlstring += "(Select tblSubcodes.cAccountcode as cAccountcode ";
                                lcSqlstring += "        From tblSubcodes tblSubcodes ";
                                lcSqlstring += "Where tblSubcodes.cFirmnumber=:pFirmnumber and ";
                                lcSqlstring += "      tblSubcodes.cOperator=:pOperator ";
                                lcSqlstring += "and tblSubcodes.cAllowldlogin='Y') ";

                                moDataadapter = CreateLoginAdapter(lcSqlstring, tcSqluser);
                                moDataadapter.Fill(loSecuritylist);

                                // An empty branch list for a relationship login fails with its own
                                // message and closes the connection.
                                if (loSecuritylist.Rows.Count == 0)
                                {
                                    gcErrormessage = "01~Branch Level Settings do not exist for Sub-H.O. for Relationship Login";
                                    if (gcConn.State == ConnectionState.Open)
                                    {
                                        gcConn.Close();
                                    }
                                    return null;
                                }

                                gaSubbranchho = new string[loSecuritylist.Rows.Count + 1];
                                lnSubhoctr = 0;
                                for (lnSubhoctr = 0; lnSubhoctr <= loSecuritylist.Rows.Count - 1; ++lnSubhoctr)
                                {
                                    gaSubbranchho[lnSubhoctr] = loSecuritylist.Rows[lnSubhoctr]["cBranchcode"].ToString();
                                }
                                gaSubbranchho[lnSubhoctr] = " ";
                                loSecuritylist.Clear();

                                // Clients are taken from Ldfibs rows whose cRelationshipcode is
                                // allowed for this operator.
                                lcSqlstring = "Select Distinct Ldfibs.Oowncode as cClientcode ";
                                lcSqlstring += "      From Ldfibs Ldfibs Where Ldfibs.Firmnumber=:pFirmnumber ";
                                lcSqlstring += "           and Ldfibs.cRelationshipcode in ";
                                lcSqlstring += "(Select tblSubcodes.cAccountcode From tblSubcodes tblSubcodes ";
                                lcSqlstring += "        Where tblSubcodes.cFirmnumber=:pFirmnumber and ";
                                lcSqlstring += "              tblSubcodes.cOperator=:pOperator ";
                                lcSqlstring += "        and tblSubcodes.cAllowldlogin='Y') ";

                                moDataadapter = CreateLoginAdapter(lcSqlstring, tcSqluser);
                                moDataadapter.Fill(loSecuritylist);

                                if (loSecuritylist.Rows.Count == 0)
                                {
                                    gcErrormessage = "01~Client Level Settings do not exist for Sub-H.O. for Relationship Login";
                                    if (gcConn.State == ConnectionState.Open)
                                    {
                                        gcConn.Close();
                                    }
                                    return null;
                                }

                                gaSubbranchclient = new string[loSecuritylist.Rows.Count + 1];
                                lnSubhoctr = 0;
                                for (lnSubhoctr = 0; lnSubhoctr <= loSecuritylist.Rows.Count - 1; ++lnSubhoctr)
                                {
                                    gaSubbranchclient[lnSubhoctr] = loSecuritylist.Rows[lnSubhoctr]["cClientcode"].ToString();
                                }
                                gaSubbranchclient[lnSubhoctr] = " ";
                                gnClientfilter = 1;
                                loSecuritylist.Clear();

                                // The region and zone queries here accept empty results and leave
                                // arrays holding only the closing space.
                                lcSqlstring = "Select Distinct Branch.cRocode as cRocode ";
                                lcSqlstring += "      From Branch Branch ";
                                lcSqlstring += "         Where Branch.firmnumber=:pFirmnumber and ";
                                lcSqlstring += "               Branch.Branchcode in ";
                                lcSqlstring += "(Select Distinct Ldfibs.Brcode as cBranchcode ";
                                lcSqlstring += "     From Ldfibs Ldfibs Where Ldfibs.Firmnumber=:pFirmnumber ";
                                lcSqlstring += "          and Ldfibs.cRelationshipcode in ";
                                lcSqlstring += "    (Select tblSubcodes.cAccountcode as cAccountcode ";
                                lcSqlstring += "            From tblSubcodes tblSubcodes ";
                                lcSqlstring += "     Where tblSubcodes.cFirmnumber=:pFirmnumber and ";
                                lcSqlstring += "           tblSubcodes.cOperator=:pOperator ";
                                lcSqlstring += "           and tblSubcodes.cAllowldlogin='Y')) ";

                                moDataadapter = CreateLoginAdapter(lcSqlstring, tcSqluser);
                                moDataadapter.Fill(loSecuritylist);

                                gaRegionfilter = new string[loSecuritylist.Rows.Count + 1];
                                lnSubhoctr = 0;
                                for (lnSubhoctr = 0; lnSubhoctr <= loSecuritylist.Rows.Count - 1; ++lnSubhoctr)
                                {
                                    gaRegionfilter[lnSubhoctr] = loSecuritylist.Rows[lnSubhoctr]["cRocode"].ToString();
                                }
                                gaRegionfilter[lnSubhoctr] = " ";
                                loSecuritylist.Clear();

                                lcSqlstring = "Select Distinct tblRegionmaster.cZocode as cZocode ";
                                lcSqlstring += "      From tblRegionmaster tblRegionmaster ";
                                lcSqlstring += "Where tblRegionmaster.cFirmnumber=:pFirmnumber ";
                                lcSqlstring += "      and tblRegionmaster.cRocode in ";
                                lcSqlstring += "(Select Distinct Branch.cRocode as cRocode ";
                                lcSqlstring += "      From Branch Branch Where Branch.firmnumber=:pFirmnumber and ";
                                lcSqlstring += "           Branch.Branchcode in ";
                                lcSqlstring += "(Select Distinct Ldfibs.Brcode as cBranchcode ";
                                lcSqlstring += "     From Ldfibs Ldfibs Where Ldfibs.Firmnumber=:pFirmnumber ";
                                lcSqlstring += "          and Ldfibs.cRelationshipcode in ";
                                lcSqlstring += "    (Select tblSubcodes.cAccountcode as cAccountcode ";
                                lcSqlstring += "            From tblSubcodes tblSubcodes ";
                                lcSqlstring += "     Where tblSubcodes.cFirmnumber=:pFirmnumber and ";
                                lcSqlstring += "           tblSubcodes.cOperator=:pOperator ";
                                lcSqlstring += "           and tblSubcodes.cAllowldlogin='Y'))) ";

                                moDataadapter = CreateLoginAdapter(lcSqlstring, tcSqluser);
                                moDataadapter.Fill(loSecuritylist);

                                gaZonalfilter = new string[loSecuritylist.Rows.Count + 1];
                                lnSubhoctr = 0;
                                for (lnSubhoctr = 0; lnSubhoctr <= loSecuritylist.Rows.Count - 1; ++lnSubhoctr)
                                {
                                    gaZonalfilter[lnSubhoctr] = loSecuritylist.Rows[lnSubhoctr]["cZocode"].ToString();
                                }
                                gaZonalfilter[lnSubhoctr] = " ";
                            }
                            else if (Convert.ToInt16(loBranchsecurity.Rows[0]["nTeamleader"]) == 1)
                            {
                                // The Teamleader branch repeats the four-list sequence, matching
                                // Ldfibs.cTeamleader against the allowed account codes, and sets
                                // gnTeamleaderfilter to 1.
                                gnTeamleaderfilter = Convert.ToInt16(loBranchsecurity.Rows[0]["nTeamleader"]);

                                lcSqlstring = "Select Distinct Ldfibs.Brcode as cBranchcode ";
                                lcSqlstring += "      From Ldfibs Ldfibs Where Ldfibs.Firmnumber=:pFirmnumber ";
                                lcSqlstring += "           and Ldfibs.cTeamleader in ";
                                lcSqlstring += "(Select tblSubcodes.cAccountcode as cAccountcode ";
                                lcSqlstring += "        From tblSubcodes tblSubcodes ";
                                lcSqlstring += "Where tblSubcodes.cFirmnumber=:pFirmnumber and ";
                                lcSqlstring += "      tblSubcodes.cOperator=:pOperator ";
                                lcSqlstring += "and tblSubcodes.cAllowldlogin='Y') ";

                                moDataadapter = CreateLoginAdapter(lcSqlstring, tcSqluser);
                                moDataadapter.Fill(loSecuritylist);

                                // An empty branch list for a team leader login fails here and
                                // closes the connection.
                                if (loSecuritylist.Rows.Count == 0)
                                {
                                    gcErrormessage = "01~Branch Level Settings do not exist for Sub-H.O. for TeamLeader Login";
                                    if (gcConn.State == ConnectionState.Open)
                                    {
                                        gcConn.Close();
                                    }
                                    return null;
                                }

                                gaSubbranchho = new string[loSecuritylist.Rows.Count + 1];
                                lnSubhoctr = 0;
                                for (lnSubhoctr = 0; lnSubhoctr <= loSecuritylist.Rows.Count - 1; ++lnSubhoctr)
                                {
                                    gaSubbranchho[lnSubhoctr] = loSecuritylist.Rows[lnSubhoctr]["cBranchcode"].ToString();
                                }
                                gaSubbranchho[lnSubhoctr] = " ";
                                loSecuritylist.Clear();

                                // Clients are the distinct Oowncode values from Ldfibs rows whose
                                // team leader code is allowed.
                                lcSqlstring = "Select Distinct Ldfibs.Oowncode as cClientcode ";
                                lcSqlstring += "      From Ldfibs Ldfibs Where Ldfibs.Firmnumber=:pFirmnumber ";
                                lcSqlstring += "           and Ldfibs.cTeamleader in ";
                                lcSqlstring += "(Select tblSubcodes.cAccountcode From tblSubcodes tblSubcodes ";
                                lcSqlstring += "        Where tblSubcodes.cFirmnumber=:pFirmnumber and ";
                                lcSqlstring += "              tblSubcodes.cOperator=:pOperator ";
                                lcSqlstring += "        and tblSubcodes.cAllowldlogin='Y') ";

                                moDataadapter = CreateLoginAdapter(lcSqlstring, tcSqluser);
                                moDataadapter.Fill(loSecuritylist);

                                if (loSecuritylist.Rows.Count == 0)
                                {
                                    gcErrormessage = "01~Client Level Settings do not exist for Sub-H.O. for Team Leader Login";
                                    if (gcConn.State == ConnectionState.Open)
                                    {
                                        gcConn.Close();
                                    }
                                    return null;
                                }

                                gaSubbranchclient = new string[loSecuritylist.Rows.Count + 1];
                                lnSubhoctr = 0;
                                for (lnSubhoctr = 0; lnSubhoctr <= loSecuritylist.Rows.Count - 1; ++lnSubhoctr)
                                {
                                    gaSubbranchclient[lnSubhoctr] = loSecuritylist.Rows[lnSubhoctr]["cClientcode"].ToString();
                                }
                                gaSubbranchclient[lnSubhoctr] = " ";
                                gnClientfilter = 1;
                                loSecuritylist.Clear();

                                // Regions of the team leader branches, using the same
                                // nested-subquery form as the Family branch.
                                lcSqlstring = "Select Distinct Branch.cRocode as cRocode ";
                                lcSqlstring += "      From Branch Branch ";
                                lcSqlstring += "         Where Branch.firmnumber=:pFirmnumber and ";
                                lcSqlstring += "               Branch.Branchcode in ";
                                lcSqlstring += "(Select Distinct Ldfibs.Brcode as cBranchcode ";
                                lcSqlstring += "     From Ldfibs Ldfibs Where Ldfibs.Firmnumber=:pFirmnumber ";
                                lcSqlstring += "          and Ldfibs.cTeamleader in ";
                                lcSqlstring += "    (Select tblSubcodes.cAccountcode as cAccountcode ";
                                lcSqlstring += "            From tblSubcodes tblSubcodes ";
                                lcSqlstring += "     Where tblSubcodes.cFirmnumber=:pFirmnumber and ";
                                lcSqlstring += "           tblSubcodes.cOperator=:pOperator ";
                                lcSqlstring += "           and tblSubcodes.cAllowldlogin='Y')) ";

                                moDataadapter = CreateLoginAdapter(lcSqlstring, tcSqluser);
                                moDataadapter.Fill(loSecuritylist);

                                gaRegionfilter = new string[loSecuritylist.Rows.Count + 1];
                                lnSubhoctr = 0;
                                for (lnSubhoctr = 0; lnSubhoctr <= loSecuritylist.Rows.Count - 1; ++lnSubhoctr)
                                {
                                    gaRegionfilter[lnSubhoctr] = loSecuritylist.Rows[lnSubhoctr]["cRocode"].ToString();
                                }
                                gaRegionfilter[lnSubhoctr] = " ";
                                loSecuritylist.Clear();

                                lcSqlstring = "Select Distinct tblRegionmaster.cZocode as cZocode ";
                                lcSqlstring += "      From tblRegionmaster tblRegionmaster ";
                                lcSqlstring += "Where tblRegionmaster.cFirmnumber=:pFirmnumber ";
                                lcSqlstring += "      and tblRegionmaster.cRocode in ";
                                lcSqlstring += "(Select Distinct Branch.cRocode as cRocode ";
                                lcSqlstring += "      From Branch Branch Where Branch.firmnumber=:pFirmnumber and ";
                                lcSqlstring += "           Branch.Branchcode in ";
                                lcSqlstring += "(Select Distinct Ldfibs.Brcode as cBranchcode ";
                                lcSqlstring += "     From Ldfibs Ldfibs Where Ldfibs.Firmnumber=:pFirmnumber ";
                                lcSqlstring += "          and Ldfibs.cTeamleader in ";
                                lcSqlstring += "    (Select tblSubcodes.cAccountcode as cAccountcode ";
                                lcSqlstring += "            From tblSubcodes tblSubcodes ";
                                lcSqlstring += "     Where tblSubcodes.cFirmnumber=:pFirmnumber and ";
                                lcSqlstring += "           tblSubcodes.cOperator=:pOperator ";
                                lcSqlstring += "           and tblSubcodes.cAllowldlogin='Y'))) ";

                                moDataadapter = CreateLoginAdapter(lcSqlstring, tcSqluser);
                                moDataadapter.Fill(loSecuritylist);

                                gaZonalfilter = new string[loSecuritylist.Rows.Count + 1];
                                lnSubhoctr = 0;
                                for (lnSubhoctr = 0; lnSubhoctr <= loSecuritylist.Rows.Count - 1; ++lnSubhoctr)
                                {
                                    gaZonalfilter[lnSubhoctr] = loSecuritylist.Rows[lnSubhoctr]["cZocode"].ToString();
                                }
                                gaZonalfilter[lnSubhoctr] = " ";
                            }
                            else if (Convert.ToInt16(loBranchsecurity.Rows[0]["nDealer"]) == 1)
                            {
                                // The Dealer branch joins Ldfibs to tblSubcodes on Dealercode
                                // instead of using an IN subquery. The join conditions carry the
                                // operator and the 'Y' permission, and the WHERE clause carries
                                // the firm. Distinct keeps one row per branch even when several
                                // allowed codes lead to it.
                                gnDealerfilter = Convert.ToInt16(loBranchsecurity.Rows[0]["nDealer"]);

                                lcSqlstring = "Select Distinct ";
                                lcSqlstring += "      Ldfibs.Brcode as cBranchcode ";
                                lcSqlstring += "      From Ldfibs Ldfibs ";
                                lcSqlstring += "           Inner Join tblSubcodes ";
                                lcSqlstring += "              On Ldfibs.Firmnumber=tblSubcodes.cFirmnumber ";
                                lcSqlstring += "             and tblSubcodes.cOperator=:pOperator ";
                                lcSqlstring += "             and tblSubcodes.cAllowldlogin = 'Y' ";
                                lcSqlstring += "             and Ldfibs.Dealercode=tblSubcodes.cAccountcode ";
                                lcSqlstring += "           Where Ldfibs.Firmnumber=:pFirmnumber ";

                                moDataadapter = CreateLoginAdapter(lcSqlstring, tcSqluser);
                                moDataadapter.Fill(loSecuritylist);

                                // For firm numbers FOR-000001 and FCL-000002 an empty dealer
                                // branch list is accepted. Every other firm fails here when no
                                // branch is found.
                                if (loSecuritylist.Rows.Count == 0 && (gcFirmnumber != "FOR-000001" && gcFirmnumber != "FCL-000002"))
                                {
                                    gcErrormessage = "01~Branch Level Settings do not exist for Sub-H.O. for Dealer Login";
                                    if (gcConn.State == ConnectionState.Open)
                                    {
                                        gcConn.Close();
                                    }
                                    return null;
                                }


                                // For those two firms an empty list becomes a two-slot array
                                // {"XXXX", "    "}: Rows.Count + 2 is 2, and the closing entry is
                                // four spaces rather than one. All other cases use the usual
                                // codes-plus-space layout.
                                if ((loSecuritylist.Rows.Count == 0) && (gcFirmnumber == "FOR-000001" || gcFirmnumber == "FCL-000002"))
                                {
                                    gaSubbranchho = new string[loSecuritylist.Rows.Count + 2];
                                    gaSubbranchho[0] = "XXXX";
                                    gaSubbranchho[1] = "    ";
                                }
                                else
                                {
                                    gaSubbranchho = new string[loSecuritylist.Rows.Count + 1];
                                    lnSubhoctr = 0;
                                    for (lnSubhoctr = 0; lnSubhoctr <= loSecuritylist.Rows.Count - 1; ++lnSubhoctr)
                                    {
                                        gaSubbranchho[lnSubhoctr] = loSecuritylist.Rows[lnSubhoctr]["cBranchcode"].ToString();
                                    }
                                    gaSubbranchho[lnSubhoctr] = " ";
                                }
                                loSecuritylist.Clear();

                                // Clients are the distinct Oowncode values from Ldfibs rows whose
                                // Dealercode is allowed for this operator, using the same join as
                                // the branch query.
                                lcSqlstring = "Select Distinct ";
                                lcSqlstring += "      Ldfibs.Oowncode as cClientcode ";
                                lcSqlstring += "    From Ldfibs Ldfibs ";
                                lcSqlstring += "         Inner Join tblSubcodes ";
                                lcSqlstring += "            On Ldfibs.Firmnumber=tblSubcodes.cFirmnumber ";
                                lcSqlstring += "           and tblSubcodes.cOperator=:pOperator ";
                                lcSqlstring += "           and tblSubcodes.cAllowldlogin = 'Y' ";
                                lcSqlstring += "           and Ldfibs.Dealercode=tblSubcodes.cAccountcode ";
                                lcSqlstring += "         Where Ldfibs.Firmnumber=:pFirmnumber ";

                                moDataadapter = CreateLoginAdapter(lcSqlstring, tcSqluser);
                                moDataadapter.Fill(loSecuritylist);

                                // The same two firms may also have no clients. Their
                                // gaSubbranchclient is then {" "}, and gnClientfilter is still set
                                // to 1.
                                if (loSecuritylist.Rows.Count == 0 && gcFirmnumber != "FOR-000001" && gcFirmnumber != "FCL-000002")
                                {
                                    gcErrormessage = "01~Client Level Settings do not exist for Sub-H.O. for Dealer Login";
                                    if (gcConn.State == ConnectionState.Open)
                                    {
                                        gcConn.Close();
                                    }
                                    return null;
                                }

                                gaSubbranchclient = new string[loSecuritylist.Rows.Count + 1];
                                lnSubhoctr = 0;
                                for (lnSubhoctr = 0; lnSubhoctr <= loSecuritylist.Rows.Count - 1; ++lnSubhoctr)
                                {
                                    gaSubbranchclient[lnSubhoctr] = loSecuritylist.Rows[lnSubhoctr]["cClientcode"].ToString();
                                }
                                gaSubbranchclient[lnSubhoctr] = " ";
                                gnClientfilter = 1;
                                loSecuritylist.Clear();

                                // The region query defines the dealer branch set once in a WITH
                                // clause, tbltmpBranch, and joins Branch to it. The rows match a
                                // nested IN form, and the parameters still bind by name across the
                                // whole statement.
                                lcSqlstring = string.Empty;
                                lcSqlstring += "With tbltmpBranch as ";
                                lcSqlstring += "     (Select Distinct ";
                                lcSqlstring += "             Ldfibs.Brcode as cBranchcode ";
                                lcSqlstring += "      From Ldfibs Ldfibs ";
                                lcSqlstring += "           Inner Join tblSubcodes ";
                                lcSqlstring += "              On Ldfibs.Firmnumber=tblSubcodes.cFirmnumber ";
                                lcSqlstring += "             and tblSubcodes.cOperator=:pOperator ";
                                lcSqlstring += "             and tblSubcodes.cAllowldlogin = 'Y' ";
                                lcSqlstring += "             and Ldfibs.Dealercode=tblSubcodes.cAccountcode ";
                                lcSqlstring += "           Where Ldfibs.Firmnumber=:pFirmnumber ";
                                lcSqlstring += "     ) ";
                                lcSqlstring += "Select Distinct Branch.cRocode as cRocode ";
                                lcSqlstring += "      From Branch Branch ";
                                lcSqlstring += "           Inner Join tbltmpBranch tbltmpBranch ";
                                lcSqlstring += "              On tbltmpBranch.cBranchcode=Branch.Branchcode ";
                                lcSqlstring += "         Where Branch.firmnumber=:pFirmnumber ";

                                moDataadapter = CreateLoginAdapter(lcSqlstring, tcSqluser);
                                moDataadapter.Fill(loSecuritylist);

                                gaRegionfilter = new string[loSecuritylist.Rows.Count + 1];
                                lnSubhoctr = 0;
                                for (lnSubhoctr = 0; lnSubhoctr <= loSecuritylist.Rows.Count - 1; ++lnSubhoctr)
                                {
                                    gaRegionfilter[lnSubhoctr] = loSecuritylist.Rows[lnSubhoctr]["cRocode"].ToString();
                                }
                                gaRegionfilter[lnSubhoctr] = " ";
                                loSecuritylist.Clear();

                                // Two chained WITH clauses are used: tbltmpBranch gives the dealer
                                // branches, tbltmpRocode gives their regions, and the final select
                                // maps those regions to zones through tblRegionmaster.
                                lcSqlstring = string.Empty;
                                lcSqlstring += "With tbltmpBranch as ";
                                lcSqlstring += "     (Select Distinct ";
                                lcSqlstring += "             Ldfibs.Brcode as cBranchcode ";
                                lcSqlstring += "      From Ldfibs Ldfibs ";
                                lcSqlstring += "           Inner Join tblSubcodes ";
                                lcSqlstring += "              On Ldfibs.Firmnumber=tblSubcodes.cFirmnumber ";
                                lcSqlstring += "             and tblSubcodes.cOperator=:pOperator ";
                                lcSqlstring += "             and tblSubcodes.cAllowldlogin = 'Y' ";
                                lcSqlstring += "             and Ldfibs.Dealercode=tblSubcodes.cAccountcode ";
                                lcSqlstring += "           Where Ldfibs.Firmnumber=:pFirmnumber ";
                                lcSqlstring += "     ), ";
                                lcSqlstring += "  tbltmpRocode as";
                                lcSqlstring += "     (Select Distinct Branch.cRocode as cRocode ";
                                lcSqlstring += "            From Branch Branch ";
                                lcSqlstring += "                 Inner Join tbltmpBranch tbltmpBranch ";
                                lcSqlstring += "                    On tbltmpBranch.cBranchcode=Branch.Branchcode ";
                                lcSqlstring += "         Where Branch.firmnumber=:pFirmnumber ";
                                lcSqlstring += "     ) ";
                                lcSqlstring += "Select Distinct ";
                                lcSqlstring += "      tblRegionmaster.cZocode as cZocode ";
                                lcSqlstring += "   From tblRegionmaster tblRegionmaster ";
                                lcSqlstring += "        Inner Join tbltmpRocode tbltmpRocode ";
                                lcSqlstring += "           On tblRegionmaster.cRocode = tbltmpRocode.cRocode ";
                                lcSqlstring += "Where tblRegionmaster.cFirmnumber=:pFirmnumber ";

                                moDataadapter = CreateLoginAdapter(lcSqlstring, tcSqluser);
                                moDataadapter.Fill(loSecuritylist);

                                gaZonalfilter = new string[loSecuritylist.Rows.Count + 1];
                                lnSubhoctr = 0;
                                for (lnSubhoctr = 0; lnSubhoctr <= loSecuritylist.Rows.Count - 1; ++lnSubhoctr)
                                {
                                    gaZonalfilter[lnSubhoctr] = loSecuritylist.Rows[lnSubhoctr]["cZocode"].ToString();
                                }
                                gaZonalfilter[lnSubhoctr] = " ";
                            }
                            else if (Convert.ToInt16(loBranchsecurity.Rows[0]["nCurDealer"]) == 1)
                            {
                                // The CurDealer branch mirrors Dealer with Ldfibs.cCurDealercode
                                // in place of Dealercode. It keeps the same exemption for the two
                                // firm numbers and uses the Dealer error texts, so gcErrormessage
                                // does not show which of the two failed.
                                gnCurDealerfilter = Convert.ToInt16(loBranchsecurity.Rows[0]["nCurDealer"]);

                                lcSqlstring = "Select Distinct ";
                                lcSqlstring += "      Ldfibs.Brcode as cBranchcode ";
                                lcSqlstring += "      From Ldfibs Ldfibs ";
                                lcSqlstring += "           Inner Join tblSubcodes ";
                                lcSqlstring += "              On Ldfibs.Firmnumber=tblSubcodes.cFirmnumber ";
                                lcSqlstring += "             and tblSubcodes.cOperator=:pOperator ";
                                lcSqlstring += "             and tblSubcodes.cAllowldlogin = 'Y' ";
                                lcSqlstring += "             and Ldfibs.cCurDealercode=tblSubcodes.cAccountcode ";
                                lcSqlstring += "           Where Ldfibs.Firmnumber=:pFirmnumber ";

                                moDataadapter = CreateLoginAdapter(lcSqlstring, tcSqluser);
                                moDataadapter.Fill(loSecuritylist);

                                if (loSecuritylist.Rows.Count == 0 && gcFirmnumber != "FOR-000001" && gcFirmnumber != "FCL-000002")
                                {
                                    gcErrormessage = "01~Branch Level Settings do not exist for Sub-H.O. for Dealer Login";
                                    if (gcConn.State == ConnectionState.Open)
                                    {
                                        gcConn.Close();
                                    }
                                    return null;
                                }


                                // As in the Dealer branch, an empty result for the two exempt
                                // firms gives {"XXXX", "    "}.
                                if ((loSecuritylist.Rows.Count == 0) && (gcFirmnumber == "FOR-000001" || gcFirmnumber == "FCL-000002"))
                                {
                                    gaSubbranchho = new string[loSecuritylist.Rows.Count + 2];
                                    gaSubbranchho[0] = "XXXX";
                                    gaSubbranchho[1] = "    ";
                                }
                                else
                                {
                                    gaSubbranchho = new string[loSecuritylist.Rows.Count + 1];
                                    lnSubhoctr = 0;
                                    for (lnSubhoctr = 0; lnSubhoctr <= loSecuritylist.Rows.Count - 1; ++lnSubhoctr)
                                    {
                                        gaSubbranchho[lnSubhoctr] = loSecuritylist.Rows[lnSubhoctr]["cBranchcode"].ToString();
                                    }
                                    gaSubbranchho[lnSubhoctr] = " ";
                                }
                                loSecuritylist.Clear();

                                // Clients are the Oowncode values of Ldfibs rows whose
                                // cCurDealercode is allowed.
                                lcSqlstring = "Select Distinct ";
                                lcSqlstring += "      Ldfibs.Oowncode as cClientcode ";
                                lcSqlstring += "    From Ldfibs Ldfibs ";
                                lcSqlstring += "         Inner Join tblSubcodes ";
                                lcSqlstring += "            On Ldfibs.Firmnumber=tblSubcodes.cFirmnumber ";
                                lcSqlstring += "           and tblSubcodes.cOperator=:pOperator ";
                                lcSqlstring += "           and tblSubcodes.cAllowldlogin = 'Y' ";
                                lcSqlstring += "           and Ldfibs.cCurDealercode=tblSubcodes.cAccountcode ";
                                lcSqlstring += "         Where Ldfibs.Firmnumber=:pFirmnumber ";

                                moDataadapter = CreateLoginAdapter(lcSqlstring, tcSqluser);
                                moDataadapter.Fill(loSecuritylist);

                                if (loSecuritylist.Rows.Count == 0 && gcFirmnumber != "FOR-000001" && gcFirmnumber != "FCL-000002")
                                {
                                    gcErrormessage = "01~Client Level Settings do not exist for Sub-H.O. for Dealer Login";
                                    if (gcConn.State == ConnectionState.Open)
                                    {
                                        gcConn.Close();
                                    }
                                    return null;
                                }

                                gaSubbranchclient = new string[loSecuritylist.Rows.Count + 1];
                                lnSubhoctr = 0;
                                for (lnSubhoctr = 0; lnSubhoctr <= loSecuritylist.Rows.Count - 1; ++lnSubhoctr)
                                {
                                    gaSubbranchclient[lnSubhoctr] = loSecuritylist.Rows[lnSubhoctr]["cClientcode"].ToString();
                                }
                                gaSubbranchclient[lnSubhoctr] = " ";
                                gnClientfilter = 1;
                                loSecuritylist.Clear();

                                // Regions and zones for currency-dealer branches use the same
                                // WITH-clause form as the Dealer branch, joined on cCurDealercode.
                                lcSqlstring = string.Empty;
                                lcSqlstring += "With tbltmpBranch as ";
                                lcSqlstring += "     (Select Distinct ";
                                lcSqlstring += "             Ldfibs.Brcode as cBranchcode ";
                                lcSqlstring += "      From Ldfibs Ldfibs ";
                                lcSqlstring += "           Inner Join tblSubcodes ";
                                lcSqlstring += "              On Ldfibs.Firmnumber=tblSubcodes.cFirmnumber ";
                                lcSqlstring += "             and tblSubcodes.cOperator=:pOperator ";
                                lcSqlstring += "             and tblSubcodes.cAllowldlogin = 'Y' ";
                                lcSqlstring += "             and Ldfibs.cCurDealercode=tblSubcodes.cAccountcode ";
                                lcSqlstring += "           Where Ldfibs.Firmnumber=:pFirmnumber ";
                                lcSqlstring += "     ) ";
                                lcSqlstring += "Select Distinct Branch.cRocode as cRocode ";
                                lcSqlstring += "      From Branch Branch ";
                                lcSqlstring += "           Inner Join tbltmpBranch tbltmpBranch ";
                                lcSqlstring += "              On tbltmpBranch.cBranchcode=Branch.Branchcode ";
                                lcSqlstring += "         Where Branch.firmnumber=:pFirmnumber ";

                                moDataadapter = CreateLoginAdapter(lcSqlstring, tcSqluser);
                                moDataadapter.Fill(loSecuritylist);

                                gaRegionfilter = new string[loSecuritylist.Rows.Count + 1];
                                lnSubhoctr = 0;
                                for (lnSubhoctr = 0; lnSubhoctr <= loSecuritylist.Rows.Count - 1; ++lnSubhoctr)
                                {
                                    gaRegionfilter[lnSubhoctr] = loSecuritylist.Rows[lnSubhoctr]["cRocode"].ToString();
                                }
                                gaRegionfilter[lnSubhoctr] = " ";
                                loSecuritylist.Clear();

                                lcSqlstring = string.Empty;
                                lcSqlstring += "With tbltmpBranch as ";
                                lcSqlstring += "     (Select Distinct ";
                                lcSqlstring += "             Ldfibs.Brcode as cBranchcode ";
                                lcSqlstring += "      From Ldfibs Ldfibs ";
                                lcSqlstring += "           Inner Join tblSubcodes ";
                                lcSqlstring += "              On Ldfibs.Firmnumber=tblSubcodes.cFirmnumber ";
                                lcSqlstring += "             and tblSubcodes.cOperator=:pOperator ";
                                lcSqlstring += "             and tblSubcodes.cAllowldlogin = 'Y' ";
                                lcSqlstring += "             and Ldfibs.cCurDealercode=tblSubcodes.cAccountcode ";
                                lcSqlstring += "           Where Ldfibs.Firmnumber=:pFirmnumber ";
                                lcSqlstring += "     ), ";
                                lcSqlstring += "  tbltmpRocode as";
                                lcSqlstring += "     (Select Distinct Branch.cRocode as cRocode ";
                                lcSqlstring += "            From Branch Branch ";
                                lcSqlstring += "                 Inner Join tbltmpBranch tbltmpBranch ";
                                lcSqlstring += "                    On tbltmpBranch.cBranchcode=Branch.Branchcode ";
                                lcSqlstring += "         Where Branch.firmnumber=:pFirmnumber ";
                                lcSqlstring += "     ) ";
                                lcSqlstring += "Select Distinct ";
                                lcSqlstring += "      tblRegionmaster.cZocode as cZocode ";
                                lcSqlstring += "   From tblRegionmaster tblRegionmaster ";
                                lcSqlstring += "        Inner Join tbltmpRocode tbltmpRocode ";
                                lcSqlstring += "           On tblRegionmaster.cRocode = tbltmpRocode.cRocode ";
                                lcSqlstring += "Where tblRegionmaster.cFirmnumber=:pFirmnumber ";

                                moDataadapter = CreateLoginAdapter(lcSqlstring, tcSqluser);
                                moDataadapter.Fill(loSecuritylist);

                                gaZonalfilter = new string[loSecuritylist.Rows.Count + 1];
                                lnSubhoctr = 0;
                                for (lnSubhoctr = 0; lnSubhoctr <= loSecuritylist.Rows.Count - 1; ++lnSubhoctr)
                                {
                                    gaZonalfilter[lnSubhoctr] = loSecuritylist.Rows[lnSubhoctr]["cZocode"].ToString();
                                }
                                gaZonalfilter[lnSubhoctr] = " ";
                            }
                            else if (Convert.ToInt16(loBranchsecurity.Rows[0]["nCrossDealer"]) == 1)
                            {
                                // This branch is reached only when none of the earlier flags is 1.
                                // A login with nCrossdealer set together with nDealer or
                                // nCurDealer therefore takes one of those branches instead.
                                // gnCrossdealerfilter is set from the nCrossdealer column.
                                gnCrossdealerfilter = Convert.ToInt16(loBranchsecurity.Rows[0]["nCrossdealer"]);

                                // Each Crossdealer list is the UNION of the cCurDealercode match
                                // and the Dealercode match. UNION removes duplicates, so a branch
                                // reached through both codes appears once. Unlike Dealer and
                                // CurDealer, no firm is exempt from the empty-list checks here.
                                lcSqlstring = "Select Distinct ";
                                lcSqlstring += "      Ldfibs.Brcode as cBranchcode ";
                                lcSqlstring += "      From Ldfibs Ldfibs ";
                                lcSqlstring += "           Inner Join tblSubcodes ";
                                lcSqlstring += "              On Ldfibs.Firmnumber=tblSubcodes.cFirmnumber ";
                                lcSqlstring += "             and tblSubcodes.cOperator=:pOperator ";
                                lcSqlstring += "             and tblSubcodes.cAllowldlogin = 'Y' ";
                                lcSqlstring += "             and Ldfibs.cCurDealercode=tblSubcodes.cAccountcode ";
                                lcSqlstring += "           Where Ldfibs.Firmnumber=:pFirmnumber ";
                                lcSqlstring += " Union ";

                                lcSqlstring += "Select Distinct ";
                                lcSqlstring += "      Ldfibs.Brcode as cBranchcode ";
                                lcSqlstring += "      From Ldfibs Ldfibs ";
                                lcSqlstring += "           Inner Join tblSubcodes ";
                                lcSqlstring += "              On Ldfibs.Firmnumber=tblSubcodes.cFirmnumber ";
                                lcSqlstring += "             and tblSubcodes.cOperator=:pOperator ";
                                lcSqlstring += "             and tblSubcodes.cAllowldlogin = 'Y' ";
                                lcSqlstring += "             and Ldfibs.Dealercode=tblSubcodes.cAccountcode ";
                                lcSqlstring += "           Where Ldfibs.Firmnumber=:pFirmnumber ";

                                moDataadapter = CreateLoginAdapter(lcSqlstring, tcSqluser);
                                moDataadapter.Fill(loSecuritylist);

                                if (loSecuritylist.Rows.Count == 0)
                                {
                                    gcErrormessage = "01~Branch Level Settings do not exist for Sub-H.O. for Dealer Login";
                                    if (gcConn.State == ConnectionState.Open)
                                    {
                                        gcConn.Close();
                                    }
                                    return null;
                                }

                                gaSubbranchho = new string[loSecuritylist.Rows.Count + 1];
                                lnSubhoctr = 0;
                                for (lnSubhoctr = 0; lnSubhoctr <= loSecuritylist.Rows.Count - 1; ++lnSubhoctr)
                                {
                                    gaSubbranchho[lnSubhoctr] = loSecuritylist.Rows[lnSubhoctr]["cBranchcode"].ToString();
                                }
                                gaSubbranchho[lnSubhoctr] = " ";
                                loSecuritylist.Clear();

                                // Clients reached through either dealer code are merged by UNION,
                                // so a client behind both kinds of dealer appears once.
                                lcSqlstring = "Select Distinct ";
                                lcSqlstring += "      Ldfibs.Oowncode as cClientcode ";
                                lcSqlstring += "    From Ldfibs Ldfibs ";
                                lcSqlstring += "         Inner Join tblSubcodes ";
                                lcSqlstring += "            On Ldfibs.Firmnumber=tblSubcodes.cFirmnumber ";
                                lcSqlstring += "           and tblSubcodes.cOperator=:pOperator ";
                                lcSqlstring += "           and tblSubcodes.cAllowldlogin = 'Y' ";
                                lcSqlstring += "           and Ldfibs.cCurDealercode=tblSubcodes.cAccountcode ";
                                lcSqlstring += "         Where Ldfibs.Firmnumber=:pFirmnumber ";
                                lcSqlstring += " Union ";

                                lcSqlstring += "Select Distinct ";
                                lcSqlstring += "      Ldfibs.Oowncode as cClientcode ";
                                lcSqlstring += "    From Ldfibs Ldfibs ";
                                lcSqlstring += "         Inner Join tblSubcodes ";
                                lcSqlstring += "            On Ldfibs.Firmnumber=tblSubcodes.cFirmnumber ";
                                lcSqlstring += "           and tblSubcodes.cOperator=:pOperator ";
                                lcSqlstring += "           and tblSubcodes.cAllowldlogin = 'Y' ";
                                lcSqlstring += "           and Ldfibs.Dealercode=tblSubcodes.cAccountcode ";
                                lcSqlstring += "         Where Ldfibs.Firmnumber=:pFirmnumber ";

                                moDataadapter = CreateLoginAdapter(lcSqlstring, tcSqluser);
                                moDataadapter.Fill(loSecuritylist);

                                if (loSecuritylist.Rows.Count == 0)
                                {
                                    gcErrormessage = "01~Client Level Settings do not exist for Sub-H.O. for Dealer Login";
                                    if (gcConn.State == ConnectionState.Open)
                                    {
                                        gcConn.Close();
                                    }
                                    return null;
                                }

                                gaSubbranchclient = new string[loSecuritylist.Rows.Count + 1];
                                lnSubhoctr = 0;
                                for (lnSubhoctr = 0; lnSubhoctr <= loSecuritylist.Rows.Count - 1; ++lnSubhoctr)
                                {
                                    gaSubbranchclient[lnSubhoctr] = loSecuritylist.Rows[lnSubhoctr]["cClientcode"].ToString();
                                }
                                gaSubbranchclient[lnSubhoctr] = " ";
                                gnClientfilter = 1;
                                loSecuritylist.Clear();

                                // tbltmpBranch holds the branches reached by cCurDealercode and
                                // tbltmpNorBranch those reached by Dealercode. Each set is joined
                                // to Branch separately, and the two region sets are merged by
                                // UNION.
                                lcSqlstring = string.Empty;
                                lcSqlstring += "With tbltmpBranch as ";
                                lcSqlstring += "     (Select Distinct ";
                                lcSqlstring += "             Ldfibs.Brcode as cBranchcode ";
                                lcSqlstring += "      From Ldfibs Ldfibs ";
                                lcSqlstring += "           Inner Join tblSubcodes ";
                                lcSqlstring += "              On Ldfibs.Firmnumber=tblSubcodes.cFirmnumber ";
                                lcSqlstring += "             and tblSubcodes.cOperator=:pOperator ";
                                lcSqlstring += "             and tblSubcodes.cAllowldlogin = 'Y' ";
                                lcSqlstring += "             and Ldfibs.cCurDealercode=tblSubcodes.cAccountcode ";
                                lcSqlstring += "           Where Ldfibs.Firmnumber=:pFirmnumber ";
                                lcSqlstring += "     ), ";
                                lcSqlstring += "     tbltmpNorBranch as ";
                                lcSqlstring += "     (Select Distinct ";
                                lcSqlstring += "             Ldfibs.Brcode as cBranchcode ";
                                lcSqlstring += "      From Ldfibs Ldfibs ";
                                lcSqlstring += "           Inner Join tblSubcodes ";
                                lcSqlstring += "              On Ldfibs.Firmnumber=tblSubcodes.cFirmnumber ";
                                lcSqlstring += "             and tblSubcodes.cOperator=:pOperator ";
                                lcSqlstring += "             and tblSubcodes.cAllowldlogin = 'Y' ";
                                lcSqlstring += "             and Ldfibs.Dealercode=tblSubcodes.cAccountcode ";
                                lcSqlstring += "           Where Ldfibs.Firmnumber=:pFirmnumber ";
                                lcSqlstring += "     ) ";
                                lcSqlstring += "Select Distinct Branch.cRocode as cRocode ";
                                lcSqlstring += "      From Branch Branch ";
                                lcSqlstring += "           Inner Join tbltmpBranch tbltmpBranch ";
                                lcSqlstring += "              On tbltmpBranch.cBranchcode=Branch.Branchcode ";
                                lcSqlstring += "         Where Branch.firmnumber=:pFirmnumber ";
                                lcSqlstring += " Union ";
                                lcSqlstring += "Select Distinct Branch.cRocode as cRocode ";
                                lcSqlstring += "      From Branch Branch ";
                                lcSqlstring += "           Inner Join tbltmpNorBranch tbltmpNorBranch ";
                                lcSqlstring += "              On tbltmpNorBranch.cBranchcode=Branch.Branchcode ";
                                lcSqlstring += "         Where Branch.firmnumber=:pFirmnumber ";


                                moDataadapter = CreateLoginAdapter(lcSqlstring, tcSqluser);
                                moDataadapter.Fill(loSecuritylist);

                                gaRegionfilter = new string[loSecuritylist.Rows.Count + 1];
                                lnSubhoctr = 0;
                                for (lnSubhoctr = 0; lnSubhoctr <= loSecuritylist.Rows.Count - 1; ++lnSubhoctr)
                                {
                                    gaRegionfilter[lnSubhoctr] = loSecuritylist.Rows[lnSubhoctr]["cRocode"].ToString();
                                }
                                gaRegionfilter[lnSubhoctr] = " ";
                                loSecuritylist.Clear();

                                // Four WITH clauses build the two branch sets and their regions.
                                // The final UNION merges the zones of both region sets, so a zone
                                // reached by either path appears once.
                                lcSqlstring = string.Empty;
                                lcSqlstring += "With tbltmpBranch as ";
                                lcSqlstring += "     (Select Distinct ";
                                lcSqlstring += "             Ldfibs.Brcode as cBranchcode ";
                                lcSqlstring += "      From Ldfibs Ldfibs ";
                                lcSqlstring += "           Inner Join tblSubcodes ";
                                lcSqlstring += "              On Ldfibs.Firmnumber=tblSubcodes.cFirmnumber ";
                                lcSqlstring += "             and tblSubcodes.cOperator=:pOperator ";
                                lcSqlstring += "             and tblSubcodes.cAllowldlogin = 'Y' ";
                                lcSqlstring += "             and Ldfibs.cCurDealercode=tblSubcodes.cAccountcode ";
                                lcSqlstring += "           Where Ldfibs.Firmnumber=:pFirmnumber ";
                                lcSqlstring += "     ), ";
                                lcSqlstring += "  tbltmpRocode as";
                                lcSqlstring += "     (Select Distinct Branch.cRocode as cRocode ";
                                lcSqlstring += "            From Branch Branch ";
                                lcSqlstring += "                 Inner Join tbltmpBranch tbltmpBranch ";
                                lcSqlstring += "                    On tbltmpBranch.cBranchcode=Branch.Branchcode ";
                                lcSqlstring += "         Where Branch.firmnumber=:pFirmnumber ";
                                lcSqlstring += "     ), ";

                                lcSqlstring += "  tbltmpNorBranch as ";
                                lcSqlstring += "     (Select Distinct ";
                                lcSqlstring += "             Ldfibs.Brcode as cBranchcode ";
                                lcSqlstring += "      From Ldfibs Ldfibs ";
                                lcSqlstring += "           Inner Join tblSubcodes ";
                                lcSqlstring += "              On Ldfibs.Firmnumber=tblSubcodes.cFirmnumber ";
                                lcSqlstring += "             and tblSubcodes.cOperator=:pOperator ";
                                lcSqlstring += "             and tblSubcodes.cAllowldlogin = 'Y' ";
                                lcSqlstring += "             and Ldfibs.Dealercode=tblSubcodes.cAccountcode ";
                                lcSqlstring += "           Where Ldfibs.Firmnumber=:pFirmnumber ";
                                lcSqlstring += "     ), ";
                                lcSqlstring += "  tbltmpNorRocode as";
                                lcSqlstring += "     (Select Distinct Branch.cRocode as cRocode ";
                                lcSqlstring += "            From Branch Branch ";
                                lcSqlstring += "                 Inner Join tbltmpNorBranch tbltmpNorBranch ";
                                lcSqlstring += "                    On tbltmpNorBranch.cBranchcode=Branch.Branchcode ";
                                lcSqlstring += "         Where Branch.firmnumber=:pFirmnumber ";
                                lcSqlstring += "     ) ";
                                lcSqlstring += "Select Distinct ";
                                lcSqlstring += "      tblRegionmaster.cZocode as cZocode ";
                                lcSqlstring += "   From tblRegionmaster tblRegionmaster ";
                                lcSqlstring += "        Inner Join tbltmpRocode tbltmpRocode ";
                                lcSqlstring += "           On tblRegionmaster.cRocode = tbltmpRocode.cRocode ";
                                lcSqlstring += "Where tblRegionmaster.cFirmnumber=:pFirmnumber ";
                                lcSqlstring += " Union ";
                                lcSqlstring += "Select Distinct ";
                                lcSqlstring += "      tblRegionmaster.cZocode as cZocode ";
                                lcSqlstring += "   From tblRegionmaster tblRegionmaster ";
                                lcSqlstring += "        Inner Join tbltmpNorRocode tbltmpNorRocode ";
                                lcSqlstring += "           On tblRegionmaster.cRocode = tbltmpNorRocode.cRocode ";
                                lcSqlstring += "Where tblRegionmaster.cFirmnumber=:pFirmnumber ";

                                moDataadapter = CreateLoginAdapter(lcSqlstring, tcSqluser);
                                moDataadapter.Fill(loSecuritylist);

                                gaZonalfilter = new string[loSecuritylist.Rows.Count + 1];
                                lnSubhoctr = 0;
                                for (lnSubhoctr = 0; lnSubhoctr <= loSecuritylist.Rows.Count - 1; ++lnSubhoctr)
                                {
                                    gaZonalfilter[lnSubhoctr] = loSecuritylist.Rows[lnSubhoctr]["cZocode"].ToString();
                                }
                                gaZonalfilter[lnSubhoctr] = " ";
                            }
                            else if (Convert.ToInt16(loBranchsecurity.Rows[0]["nSubfamily"]) == 1)
                            {
                                // The Subfamily branch repeats the four-list sequence, matching
                                // Ldfibs.SubFamily against the allowed account codes, and sets
                                // gnSubFamilyfilter to 1.
                                gnSubFamilyfilter = Convert.ToInt16(loBranchsecurity.Rows[0]["nSubfamily"]);

                                lcSqlstring = "Select Distinct Ldfibs.Brcode as cBranchcode ";
                                lcSqlstring += "      From Ldfibs Ldfibs Where Ldfibs.Firmnumber=:pFirmnumber ";
                                lcSqlstring += "           and Ldfibs.SubFamily in ";
                                lcSqlstring += "(Select tblSubcodes.cAccountcode as cAccountcode ";
                                lcSqlstring += "        From tblSubcodes tblSubcodes ";
                                lcSqlstring += "Where tblSubcodes.cFirmnumber=:pFirmnumber and ";
                                lcSqlstring += "      tblSubcodes.cOperator=:pOperator ";
                                lcSqlstring += "and tblSubcodes.cAllowldlogin='Y') ";

                                moDataadapter = CreateLoginAdapter(lcSqlstring, tcSqluser);
                                moDataadapter.Fill(loSecuritylist);

                                // An empty branch list for a sub-family login fails with its own
                                // message.
                                if (loSecuritylist.Rows.Count == 0)
                                {
                                    gcErrormessage = "01~Branch Level Settings do not exist for Sub-H.O. for Sub-Family Login";
                                    if (gcConn.State == ConnectionState.Open)
                                    {
                                        gcConn.Close();
                                    }
                                    return null;
                                }

                                gaSubbranchho = new string[loSecuritylist.Rows.Count + 1];
                                lnSubhoctr = 0;
                                for (lnSubhoctr = 0; lnSubhoctr <= loSecuritylist.Rows.Count - 1; ++lnSubhoctr)
                                {
                                    gaSubbranchho[lnSubhoctr] = loSecuritylist.Rows[lnSubhoctr]["cBranchcode"].ToString();
                                }
                                gaSubbranchho[lnSubhoctr] = " ";
                                loSecuritylist.Clear();

                                // Clients are the distinct Oowncode values of Ldfibs rows whose
                                // SubFamily is allowed.
                                lcSqlstring = "Select Distinct Ldfibs.Oowncode as cClientcode ";
                                lcSqlstring += "      From Ldfibs Ldfibs Where Ldfibs.Firmnumber=:pFirmnumber ";
                                lcSqlstring += "           and Ldfibs.SubFamily in ";
                                lcSqlstring += "(Select tblSubcodes.cAccountcode From tblSubcodes tblSubcodes ";
                                lcSqlstring += "        Where tblSubcodes.cFirmnumber=:pFirmnumber and ";
                                lcSqlstring += "              tblSubcodes.cOperator=:pOperator ";
                                lcSqlstring += "        and tblSubcodes.cAllowldlogin='Y') ";

                                moDataadapter = CreateLoginAdapter(lcSqlstring, tcSqluser);
                                moDataadapter.Fill(loSecuritylist);

                                if (loSecuritylist.Rows.Count == 0)
                                {
                                    gcErrormessage = "01~Client Level Settings do not exist for Sub-H.O. for Sub-Family Login";
                                    if (gcConn.State == ConnectionState.Open)
                                    {
                                        gcConn.Close();
                                    }
                                    return null;
                                }

                                gaSubbranchclient = new string[loSecuritylist.Rows.Count + 1];
                                lnSubhoctr = 0;
                                for (lnSubhoctr = 0; lnSubhoctr <= loSecuritylist.Rows.Count - 1; ++lnSubhoctr)
                                {
                                    gaSubbranchclient[lnSubhoctr] = loSecuritylist.Rows[lnSubhoctr]["cClientcode"].ToString();
                                }
                                gaSubbranchclient[lnSubhoctr] = " ";
                                gnClientfilter = 1;
                                loSecuritylist.Clear();

                                // Regions of the sub-family branches, in the nested-subquery form;
                                // an empty result is accepted.
                                lcSqlstring = "Select Distinct Branch.cRocode as cRocode ";
                                lcSqlstring += "      From Branch Branch ";
                                lcSqlstring += "         Where Branch.firmnumber=:pFirmnumber and ";
                                lcSqlstring += "               Branch.Branchcode in ";
                                lcSqlstring += "(Select Distinct Ldfibs.Brcode as cBranchcode ";
                                lcSqlstring += "     From Ldfibs Ldfibs Where Ldfibs.Firmnumber=:pFirmnumber ";
                                lcSqlstring += "          and Ldfibs.SubFamily in ";
                                lcSqlstring += "    (Select tblSubcodes.cAccountcode as cAccountcode ";
                                lcSqlstring += "            From tblSubcodes tblSubcodes ";
                                lcSqlstring += "     Where tblSubcodes.cFirmnumber=:pFirmnumber and ";
                                lcSqlstring += "           tblSubcodes.cOperator=:pOperator ";
                                lcSqlstring += "           and tblSubcodes.cAllowldlogin='Y')) ";

                                moDataadapter = CreateLoginAdapter(lcSqlstring, tcSqluser);
                                moDataadapter.Fill(loSecuritylist);

                                gaRegionfilter = new string[loSecuritylist.Rows.Count + 1];
                                lnSubhoctr = 0;
                                for (lnSubhoctr = 0; lnSubhoctr <= loSecuritylist.Rows.Count - 1; ++lnSubhoctr)
                                {
                                    gaRegionfilter[lnSubhoctr] = loSecuritylist.Rows[lnSubhoctr]["cRocode"].ToString();
                                }
                                gaRegionfilter[lnSubhoctr] = " ";
                                loSecuritylist.Clear();

                                lcSqlstring = "Select Distinct tblRegionmaster.cZocode as cZocode ";
                                lcSqlstring += "      From tblRegionmaster tblRegionmaster ";
                                lcSqlstring += "Where tblRegionmaster.cFirmnumber=:pFirmnumber ";
                                lcSqlstring += "      and tblRegionmaster.cRocode in ";
                                lcSqlstring += "(Select Distinct Branch.cRocode as cRocode ";
                                lcSqlstring += "      From Branch Branch Where Branch.firmnumber=:pFirmnumber and ";
                                lcSqlstring += "           Branch.Branchcode in ";
                                lcSqlstring += "(Select Distinct Ldfibs.Brcode as cBranchcode ";
                                lcSqlstring += "     From Ldfibs Ldfibs Where Ldfibs.Firmnumber=:pFirmnumber ";
                                lcSqlstring += "          and Ldfibs.SubFamily in ";
                                lcSqlstring += "    (Select tblSubcodes.cAccountcode as cAccountcode ";
                                lcSqlstring += "            From tblSubcodes tblSubcodes ";
                                lcSqlstring += "     Where tblSubcodes.cFirmnumber=:pFirmnumber and ";
                                lcSqlstring += "           tblSubcodes.cOperator=:pOperator ";
                                lcSqlstring += "           and tblSubcodes.cAllowldlogin='Y'))) ";

                                moDataadapter = CreateLoginAdapter(lcSqlstring, tcSqluser);
                                moDataadapter.Fill(loSecuritylist);

                                gaZonalfilter = new string[loSecuritylist.Rows.Count + 1];
                                lnSubhoctr = 0;
                                for (lnSubhoctr = 0; lnSubhoctr <= loSecuritylist.Rows.Count - 1; ++lnSubhoctr)
                                {
                                    gaZonalfilter[lnSubhoctr] = loSecuritylist.Rows[lnSubhoctr]["cZocode"].ToString();
                                }
                                gaZonalfilter[lnSubhoctr] = " ";
                            }
                            else //Sub-H.O.
                            {
                                // With Sub-H.O. 1 and no login-kind flag, the branch list is the
                                // UNION of the tblSubbranch branches allowed for this operator
                                // ('Y') and the operator's own tblIebranch branches. On this path
                                // gnIndividuallogin is not set, and neither the client array nor
                                // gnClientfilter is assigned.
                                lcSqlstring = "Select tblSubbranch.cBranchcode as cBranchcode ";
                                lcSqlstring += "      From tblSubbranch tblSubbranch ";
                                lcSqlstring += "Where tblSubbranch.cFirmnumber=:pFirmnumber and ";
                                lcSqlstring += "      tblSubbranch.cOperator=:pOperator ";
                                lcSqlstring += "      and tblSubbranch.cAllowldLogin='Y' ";
                                lcSqlstring += "Union ";
                                lcSqlstring += "Select tblIebranch.cBranchcode as cBranchcode ";
                                lcSqlstring += "       From tblIebranch tblIebranch ";
                                lcSqlstring += "Where tblIebranch.cFirmnumber=:pFirmnumber and ";
                                lcSqlstring += "      tblIebranch.cOperator=:pOperator ";

                                moDataadapter = CreateLoginAdapter(lcSqlstring, tcSqluser);
                                moDataadapter.Fill(loSecuritylist);

                                // Neither table has a branch for this firm and operator, so the
                                // login fails.
                                if (loSecuritylist.Rows.Count == 0)
                                {
                                    gcErrormessage = "01~Branch Level Settings do not exist for Login";
                                    if (gcConn.State == ConnectionState.Open)
                                    {
                                        gcConn.Close();
                                    }
                                    return null;
                                }

                                // The DataTable.Select filter looks for the login's own
                                // gcBranchcode among the rows. When it is absent, it is added as a
                                // new row, so gaSubbranchho always contains the login branch. For
                                // example, rows "001" and "002" with branch "003" give {"001",
                                // "002", "003", " "}.
                                ldr = loSecuritylist.Select("cBranchcode='" + gcBranchcode + "' ");
                                if (ldr.Length == 0)
                                {
                                    DataRow loNewrow = loSecuritylist.NewRow();
                                    loNewrow["cBranchcode"] = gcBranchcode;
                                    loSecuritylist.Rows.Add(loNewrow);
                                }

                                // The region and zone queries below read from the tables and do
                                // not see the branch row added in memory. A branch that exists
                                // only through the row added above adds no region.
                                lnSubhoctr = 0;
                                gaSubbranchho = new string[loSecuritylist.Rows.Count + 1];
                                lnSubhoctr = 0;
                                for (lnSubhoctr = 0; lnSubhoctr <= loSecuritylist.Rows.Count - 1; ++lnSubhoctr)
                                {
                                    gaSubbranchho[lnSubhoctr] = loSecuritylist.Rows[lnSubhoctr]["cBranchcode"].ToString();
                                }
                                gaSubbranchho[lnSubhoctr] = " ";
                                loSecuritylist.Clear();

                                // Regions are looked up from the same UNION of tblSubbranch and
                                // tblIebranch branches, run again in the database rather than
                                // taken from the array just built.
                                lcSqlstring = "Select Distinct Branch.cRocode as cRocode ";
                                lcSqlstring += "      From Branch Branch Where ";
                                lcSqlstring += "Branch.firmnumber=:pFirmnumber and Branch.Branchcode in ";
                                lcSqlstring += "(Select tblSubbranch.cBranchcode as cBranchcode ";
                                lcSqlstring += "        From tblSubbranch tblSubbranch ";
                                lcSqlstring += "Where tblSubbranch.cFirmnumber=:pFirmnumber and ";
                                lcSqlstring += "      tblSubbranch.cOperator=:pOperator ";
                                lcSqlstring += "      and tblSubbranch.cAllowldLogin='Y' ";
                                lcSqlstring += "Union ";
                                lcSqlstring += "Select tblIebranch.cBranchcode as cBranchcode ";
                                lcSqlstring += "      From tblIebranch tblIebranch ";
                                lcSqlstring += "Where tblIebranch.cFirmnumber=:pFirmnumber and ";
                                lcSqlstring += "      tblIebranch.cOperator=:pOperator) ";

                                moDataadapter = CreateLoginAdapter(lcSqlstring, tcSqluser);
                                moDataadapter.Fill(loSecuritylist);

                                gaRegionfilter = new string[loSecuritylist.Rows.Count + 1];
                                lnSubhoctr = 0;
                                for (lnSubhoctr = 0; lnSubhoctr <= loSecuritylist.Rows.Count - 1; ++lnSubhoctr)
                                {
                                    gaRegionfilter[lnSubhoctr] = loSecuritylist.Rows[lnSubhoctr]["cRocode"].ToString();
                                }
                                gaRegionfilter[lnSubhoctr] = " ";
                                loSecuritylist.Clear();

                                // Zones for those regions, using the same branch union nested two
                                // levels deeper.
                                lcSqlstring = "Select Distinct tblRegionmaster.cZocode as cZocode ";
                                lcSqlstring += "      From tblRegionmaster tblRegionmaster ";
                                lcSqlstring += "          Where tblRegionmaster.cFirmnumber=:pFirmnumber ";
                                lcSqlstring += "              and tblRegionmaster.cRocode in ";
                                lcSqlstring += "(Select Distinct Branch.cRocode as cRocode ";
                                lcSqlstring += "    From Branch Branch Where ";
                                lcSqlstring += "        Branch.firmnumber=:pFirmnumber and ";
                                lcSqlstring += "    Branch.Branchcode in ";
                                lcSqlstring += "(Select tblSubbranch.cBranchcode as cBranchcode ";
                                lcSqlstring += "    From tblSubbranch tblSubbranch ";
                                lcSqlstring += "       Where tblSubbranch.cFirmnumber=:pFirmnumber ";
                                lcSqlstring += "    and tblSubbranch.cOperator=:pOperator ";
                                lcSqlstring += "    and tblSubbranch.cAllowldLogin='Y' ";
                                lcSqlstring += "Union ";
                                lcSqlstring += "Select tblIebranch.cBranchcode as cBranchcode ";
                                lcSqlstring += "    From tblIebranch tblIebranch ";
                                lcSqlstring += "Where tblIebranch.cFirmnumber=:pFirmnumber and ";
                                lcSqlstring += "    tblIebranch.cOperator=:pOperator)) ";

                                moDataadapter = CreateLoginAdapter(lcSqlstring, tcSqluser);
                                moDataadapter.Fill(loSecuritylist);

                                gaZonalfilter = new string[loSecuritylist.Rows.Count + 1];
                                lnSubhoctr = 0;
                                for (lnSubhoctr = 0; lnSubhoctr <= loSecuritylist.Rows.Count - 1; ++lnSubhoctr)
                                {
                                    gaZonalfilter[lnSubhoctr] = loSecuritylist.Rows[lnSubhoctr]["cZocode"].ToString();
                                }
                                gaZonalfilter[lnSubhoctr] = " ";
                            }
                        }
                        else //Branches
                        {
                            // A plain branch user (nSubho 1 not set) loads its tblIebranch
                            // branches into loSecuritylist and adds its own code. No global access array is
                            // filled on this path.
                            lcSqlstring = "Select tblIebranch.cBranchcode as cBranchcode ";
                            // The operator's tblIebranch branches for this firm. The connection is
                            // not closed on an empty result here, because the own branch row is
                            // added next in any case.
                            lcSqlstring += "      From tblIebranch tblIebranch ";
                            lcSqlstring += "Where tblIebranch.cFirmnumber=:pFirmnumber and ";
                            lcSqlstring += "      tblIebranch.cOperator=:pOperator ";
                            moDataadapter = CreateLoginAdapter(lcSqlstring, tcSqluser);
                            moDataadapter.Fill(loSecuritylist);

                            // The own branch row is added without a lookup, so a code the query
                            // already returned appears twice in loSecuritylist.
                            DataRow loNewrow = loSecuritylist.NewRow();
                            loNewrow["cBranchcode"] = gcBranchcode;
                            loSecuritylist.Rows.Add(loNewrow);
                        }
                    }
                }

                // The process-id update runs for every login that reaches this point, protected or
                // not. It uses a command created from gcConn inside a transaction of its own.
                OracleCommand oCmd = gcConn.CreateCommand();
                oCmd.CommandType = CommandType.Text;
                OracleTransaction oTransaction = gcConn.BeginTransaction();
                oCmd.Transaction = oTransaction;

                //Update the Windows process id for the logged in user
                oCmd.CommandText = "Update tblIebranch set nProcessid=:param1 Where tblIebranch.cFirmnumber=:Keyvalue1 ";
                oCmd.CommandText += "and tblIebranch.cOperator=:Keyvalue2 ";
                // OracleCommand binds parameters by position unless BindByName is set. These Add
                // calls therefore follow the order in which the placeholders appear, param1 then
                // Keyvalue1 then Keyvalue2, and reordering them would swap the values.
                oCmd.Parameters.Add("param1", lnWindowsprocess);
                oCmd.Parameters.Add("Keyvalue1", gcFirmnumber);
                oCmd.Parameters.Add("Keyvalue2", tcSqluser);

                // Every tblIebranch row for this firm and operator receives the process id. A
                // match of zero rows raises no error, so a non-protected user without a row still
                // logs in.
                oCmd.ExecuteNonQuery();
                // The commit makes the stored process id visible to other sessions before the
                // success code is returned.
                oTransaction.Commit();

                // On success the method returns "99~". Failures return null, a "$|" code string,
                // or the "$|-2|" text of the Oracle error catch, with the detail left in gcErrormessage under the "01~"
                // prefix.
                gcErrormessage = "99~";
                // On success gcConn is left open for the rest of the class, and gcErrormessage and
                // the return value are both "99~".
                return gcErrormessage;
            }
            catch (OracleException oraex)
            {
                // Oracle errors replace whatever gcErrormessage held from an earlier call. The
                // caller always receives the fixed "$|-2|" text.
                gcErrormessage = string.Empty;
                // Number is the Oracle error code. Each listed code stores one fixed text behind
                // "01~", and any other code stores Oracle's own message. Because the field is
                // reset just above, the += calls leave exactly one message.
                if (oraex.Number == 19)
                {
                    gcErrormessage += "01~Maximum Number of Session Licenses Exceeded";
                }
                else if (oraex.Number == 1005)
                {
                    gcErrormessage += "01~Password has not been entered";
                }
                else if (oraex.Number == 1014 || oraex.Number == 1090)
                {
                    gcErrormessage += "01~Oracle Shutdown is in Progress. Try after Some time";
                }
                else if (oraex.Number == 1017)
                {
                    gcErrormessage += "01~Invalid Username/Password";
                }
                else if (oraex.Number == 1033)
                {
                    gcErrormessage += "01~Oracle is being Started. Try after some time";
                }
                else if (oraex.Number == 1045)
                {
                    gcErrormessage += "01~Session Privileges not Granted";
                }
                else if (oraex.Number == 1925)
                {
                    gcErrormessage += "01~Total # of roles have Exceeded. Remove some roles from this user";
                }
                else if (oraex.Number == 12154)
                {
                    gcErrormessage += "01~Sql Net Easy Configuration not setup";
                }
                else if (oraex.Number == 12203)
                {
                    gcErrormessage += "01~Oracle Database has not been Started on the Server";
                }
                else if (oraex.Number == 28000)
                {
                    gcErrormessage += "01~Account has Been Locked by ORACLE";
                }
                else if (oraex.Number == 28001)
                {
                    gcErrormessage += "01~Password has Expired. User Cannot Logon";
                }
                else if (oraex.Number == 28002)
                {
                    gcErrormessage += "01~The password will expire within days";
                }
                else
                {
                    gcErrormessage += "01~" + oraex.Message;
                }
                // The connection is closed only when it is Open. When Open itself failed, the
                // state is Closed and the call is skipped.
                if (gcConn.State == ConnectionState.Open)
                {
                    gcConn.Close();
                }

                // Every Oracle error returns this same text, so only gcErrormessage tells one
                // error from another.
                return "$|-2|Active Connection not Established. Establish using Initconnection method";
            }
            catch (Exception ex)
            {
                int lnLineno = 0;
                if (System.Text.RegularExpressions.Regex.IsMatch(ex.StackTrace, ":line"))
                {
                    // Index > 0 ignores a match at the very start of the trace, which IsMatch
                    // alone would accept.
                    if (System.Text.RegularExpressions.Regex.Match(ex.StackTrace, ":line").Index > 0)
                    {
                        // Group 1 holds only the digits after ":line ", so Convert.ToInt32
                        // receives a plain number such as "152".
                        lnLineno = Convert.ToInt32(Regex.Match(ex.StackTrace, @":line (\d+)").Groups[1].Value);
                    }
                }

                // The message joins the exception text, a newline, then "Method : Initconnection"
                // followed directly by "Line : N" with no separator, for example "Method :
                // InitconnectionLine : 152".
                gcErrormessage = "01~Error Description : " + (ex.Message)
                       + Environment.NewLine + "Method : " + System.Reflection.MethodBase.GetCurrentMethod().Name +
                       "Line : " + lnLineno;

                // WriteToErrorLog receives the method name, the stack trace, the built message,
                // the firm number, the user id and login IP address joined with no separator, and
                // the SQL text last held in lcSqlstring.
                WriteToErrorLog("Initconnection", ex.StackTrace, gcErrormessage, gcFirmnumber,
                                gcUserid + gcLoginipaddress, lcSqlstring);
                // The connection is closed if it is still open, and null is returned, so a
                // non-Oracle failure cannot be told apart from the validation failures except
                // through gcErrormessage.
                if (gcConn.State == ConnectionState.Open)
                {
                    gcConn.Close();
                }
                return null;
            }
        }

        //Builds the adapter with the firm number and operator bound as parameters
        private OracleDataAdapter CreateLoginAdapter(string tcSql, string tcSqluser)
        {
            // Builds a select adapter on the shared gcConn. Initconnection calls this for every
            // parameterised query instead of building the adapter itself.
            OracleDataAdapter loAdapter = new OracleDataAdapter(tcSql, gcConn);
            // ODP.NET binds by position by default. Binding by name lets a placeholder such as
            // :pFirmnumber appear several times in one statement while only one parameter per name
            // is added.
            loAdapter.SelectCommand.BindByName = true;
            // Placeholders are found by a plain substring test on the SQL text. Each name that is
            // found gets exactly one parameter.
            if (tcSql.Contains(":pFirmnumber"))
            {
                // Both values are bound as OracleDbType.Char. The firm number is read from
                // gcFirmnumber when the adapter is built, so Initconnection must have assigned it
                // first.
                loAdapter.SelectCommand.Parameters.Add("pFirmnumber", OracleDbType.Char).Value = gcFirmnumber;
            }
            if (tcSql.Contains(":pOperator"))
            {
                // The operator value comes from the argument, not from gcUserid, although
                // Initconnection passes the same user id to both.
                loAdapter.SelectCommand.Parameters.Add("pOperator", OracleDbType.Char).Value = tcSqluser;
            }
            return loAdapter;
        }
    }
}
