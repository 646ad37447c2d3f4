/*
 * Reads the family activation rows for the current firm into a DataTable through the shared Oracle
 * connection held by the passed Velmera.ldclasslibrary object. These rows hold exchange, segment,
 * activation flag, agreement date and closure date. The caller must open that connection first,
 * and the method closes it before returning whenever it is open, so each call needs a fresh open.
 * The outcome is reported in gcErrormessage as a status prefix: 01~ for failure and 99~ for
 * success. The method returns null on failure.
 */
using System;
using System.Data;
using System.Diagnostics;
using System.Net.Mail;
using System.Reflection;
using System.Security;
using System.Text.RegularExpressions;
using Microsoft.VisualBasic;
using Microsoft.Win32;
using Oracle.ManagedDataAccess;
using Oracle.ManagedDataAccess.Client;
using System.Web;
using MelraTec;


namespace AldeRia
{
	public partial class ldclasslibrary
	{
		public DataTable getfamilysegactivate(int tnDatasessionid, int tnAngleselection, string tcBackend, string tcDbfalias, string tcMainstring, string tcSubstring, Velmera.ldclasslibrary loVelmera)
		{
			string lcSql = string.Empty;
			try
			{
				// A 32-bit process on a 64-bit OS is rejected before any query runs, and the
				// connection is still closed so the caller is not left holding it open.
				if (Environment.Is64BitOperatingSystem && !Environment.Is64BitProcess)
				{
					loVelmera.gcErrormessage = "01~64 Bit Dll is required to run on 64 bit Operating System.";
					if (loVelmera.gcConn.State == ConnectionState.Open)
					{
						loVelmera.gcConn.Close();
					}
					return null;
				}
				if (loVelmera.gcConn.State != ConnectionState.Open)
				{
					loVelmera.gcErrormessage = "01~Active Connection not Established. Establish using Initconnection method Active Connection Problem";
					return null;
				}
				DataTable dt = new DataTable();
				lcSql = "Select tblFamilyactivate.cFamilycode as cFamilycode, ";
				lcSql += "      tblFamilyactivate.cExchange as cExchange, ";
				lcSql += "      tblFamilyactivate.cSegment as cSegment, ";
				lcSql += "      tblFamilyactivate.cActivation as cActivation, ";
				lcSql += "      tblFamilyactivate.dAgreementdate as dAgreementdate, ";
				lcSql += "      tblFamilyactivate.dClosuredate as dClosuredate ";
				lcSql += "From tblFamilyactivate tblFamilyactivate ";
				// Single quotes in the firm number are doubled so it stays one SQL literal, so O'K
				// becomes O''K. tcMainstring and tcSubstring are appended as they are after the
				// firm filter, so each must begin with its own connector, e.g. " And ...".
				lcSql += "     Where tblFamilyactivate.cFirmnumber='" + (loVelmera.gcFirmnumber ?? string.Empty).Replace("'", "''") + "' " + tcMainstring + tcSubstring;
				loVelmera.moDataadapter = new OracleDataAdapter(lcSql, loVelmera.gcConn);
				loVelmera.moDataadapter.Fill(dt);
				// The success status carries the row count, so three rows give 99~3.
				loVelmera.gcErrormessage = "99~" + dt.Rows.Count.ToString();
				if (loVelmera.gcConn.State == ConnectionState.Open)
				{
					loVelmera.gcConn.Close();
				}
				return dt;
			}
			catch (Exception exc)
			{
				// The line number is taken from the digits after ":line " in the stack trace,
				// which appear only when line information is available; otherwise it stays 0.
				int lnErrorLine = 0;
				if (Regex.IsMatch(exc.StackTrace, ":line"))
				{
					if (Regex.Match(exc.StackTrace, ":line").Index > 0)
					{
						lnErrorLine = Convert.ToInt32(Regex.Match(exc.StackTrace, @":line (\d+)").Groups[1].Value);
					}
				}
				loVelmera.gcErrormessage = "01~Error Description : " + exc.Message + Environment.NewLine + "Method : " + MethodBase.GetCurrentMethod().Name + "Line : " + lnErrorLine.ToString();
				if (loVelmera.gcConn.State == ConnectionState.Open)
				{
					loVelmera.gcConn.Close();
				}
				loVelmera.WriteToErrorLog("getfamilysegactivate", exc.StackTrace, loVelmera.gcErrormessage, loVelmera.gcFirmnumber, loVelmera.gcUserid + loVelmera.gcLoginipaddress, lcSql);
				return null;
			}
		}
	}
}
