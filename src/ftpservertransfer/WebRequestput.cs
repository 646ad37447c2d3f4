/*
 * Moves files between this machine and a remote server, using connection details read from the
 * firm's row in tblFirmBehaviour through the shared Oracle connection of the passed library
 * object. Serverfileupload sends a file to a primary target and, when second credentials are set,
 * to a secondary one. Serverfiledownload fetches a file from the primary target. Ports 22 and 999
 * go through the Chilkat SFTP helpers, and other ports go through FtpWebRequest. Every method
 * reports its outcome only through gcErrormessage, and exceptions are caught, logged with
 * WriteToErrorLog, and followed by closing the connection.
 */
using System;
using System.Data;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Net;
using System.Reflection;
using System.Security;
using System.Text.RegularExpressions;

namespace ftpservertransfer
{
	public class WebRequestput
	{
		/// <summary>
		/// Uploads tcSourcefile as tcFilename under tcOutputlocation to the primary target, then
		/// repeats the upload for the secondary target if cLoginuser1 and cLoginpassword1 are both
		/// filled. A successful SFTP upload returns at once with 99~, so the secondary target is
		/// reached only after an FTP upload or a failed SFTP attempt.
		/// </summary>
		public static void Serverfileupload(string tcOutputlocation, string tcSourcefile, string tcFilename, Velmera.ldclasslibrary loldclasslibrary)
		{
			string lcHostname = string.Empty;
			string lcUser = string.Empty;
			string lcPassword = string.Empty;
			int lnPort = 0;
			try
			{
				DataTable ldt_temp = new DataTable();
				string lcSql = string.Empty;
				lcSql = "Select tblFirmbehaviour.cHostname as cHostname, ";
				lcSql += "tblFirmbehaviour.cLoginuser as cLoginuser,tblFirmbehaviour.cLoginpassword as cLoginpassword, ";
				lcSql += "tblFirmbehaviour.nPortnumber as nPortnumber, ";
				lcSql += "tblFirmbehaviour.cHostname1 as cHostname1, ";
				lcSql += "tblFirmbehaviour.cLoginuser1 as cLoginuser1,tblFirmbehaviour.cLoginpassword1 as cLoginpassword1, ";
				lcSql += "tblFirmbehaviour.nPortnumber1 as nPortnumber1 ";
				// The query expects a row for the firm. With none, Rows[0] below throws and the
				// catch reports it.
				lcSql += "From tblFirmBehaviour tblFirmBehaviour Where tblFirmbehaviour.cFirmnumber='" + (loldclasslibrary.gcFirmnumber ?? string.Empty).Replace("'", "''") + "' ";
				loldclasslibrary.moDataadapter = new Oracle.ManagedDataAccess.Client.OracleDataAdapter(lcSql, loldclasslibrary.gcConn);
				loldclasslibrary.moDataadapter.Fill(ldt_temp);
				// Firms whose number starts with one of these three prefixes may leave cHostname
				// empty, because their host is replaced further down by the database server's
				// address. The firm number needs at least three characters, or Substring throws
				// into the catch.
				if (loldclasslibrary.gcFirmnumber.Substring(0, 3) == "FOR" || loldclasslibrary.gcFirmnumber.Substring(0, 3) == "FCL" || loldclasslibrary.gcFirmnumber.Substring(0, 3) == "FFL")
				{
					// A port of 0 counts as missing, the same as an empty user or password.
					if (string.IsNullOrEmpty(Convert.ToString(ldt_temp.Rows[0]["cLoginuser"])) || string.IsNullOrEmpty(Convert.ToString(ldt_temp.Rows[0]["cLoginPassword"])) || Convert.ToDouble(ldt_temp.Rows[0]["nPortnumber"]) == 0.0)
					{
						loldclasslibrary.gcErrormessage = "01~File Transfer Hostname or Login user or Login Password or Port number is Empty in Firm Behaviour";
						return;
					}
				}
				else
				{
					if (string.IsNullOrEmpty(Convert.ToString(ldt_temp.Rows[0]["cHostname"])) || string.IsNullOrEmpty(Convert.ToString(ldt_temp.Rows[0]["cLoginuser"])) || string.IsNullOrEmpty(Convert.ToString(ldt_temp.Rows[0]["cLoginPassword"])) || Convert.ToDouble(ldt_temp.Rows[0]["nPortnumber"]) == 0.0)
					{
						loldclasslibrary.gcErrormessage = "01~File Transfer Hostname or Login user or Login Password or Port number is Empty in Firm Behaviour";
						return;
					}
				}
				lcHostname = Convert.ToString(ldt_temp.Rows[0]["cHostname"]);
				// User and password are trimmed here. The hostname is trimmed later, where the FTP
				// URI is built.
				lcUser = Convert.ToString(ldt_temp.Rows[0]["cLoginuser"]).Trim();
				lcPassword = Convert.ToString(ldt_temp.Rows[0]["cLoginpassword"]).Trim();
				lnPort = Convert.ToInt32(ldt_temp.Rows[0]["nPortnumber"]);
				if (loldclasslibrary.gcFirmnumber.Substring(0, 3) == "FOR" || loldclasslibrary.gcFirmnumber.Substring(0, 3) == "FCL" || loldclasslibrary.gcFirmnumber.Substring(0, 3) == "FFL")
				{
					DataTable ldt_host = new DataTable();
					// Utl_Inaddr.Get_Host_Address returns the database server's IP address. It
					// replaces the stored hostname unless it is the IPv6 loopback ::1, which from
					// here would mean this machine rather than the database host.
					lcSql = " Select Trim(Utl_Inaddr.Get_Host_Address) As cHostname From Dual ";
					loldclasslibrary.moDataadapter = new Oracle.ManagedDataAccess.Client.OracleDataAdapter(lcSql, loldclasslibrary.gcConn);
					loldclasslibrary.moDataadapter.Fill(ldt_host);
					if (ldt_host.Rows.Count != 0)
					{
						if (Convert.ToString(ldt_host.Rows[0]["cHostname"]).Trim() != "::1")
						{
							lcHostname = Convert.ToString(ldt_host.Rows[0]["cHostname"]);
						}
					}
				}
				// Ports 22 and 999 select SFTP, and the remote path joins output location and file
				// name with one slash, so /in and a.txt give /in/a.txt. CopyFileusingSFTP leaves a
				// 99~ or 01~ status on each of its exits, so the two-character check is enough to
				// tell success.
				if (lnPort == 22 || lnPort == 999)
				{
					CopyFileusingSFTP(tcOutputlocation, tcSourcefile, tcOutputlocation.Trim() + "/" + tcFilename, lnPort, lcHostname, lcUser, lcPassword, loldclasslibrary);
					if (loldclasslibrary.gcErrormessage.Substring(0, 2) == "99")
					{
						loldclasslibrary.gcErrormessage = "99~";
						return;
					}
				}
				else
				{
                    FtpWebRequest ReqFTP = (FtpWebRequest)WebRequest.Create("ftp://" + lcHostname.Trim() + ":" + lnPort.ToString() + tcOutputlocation.Trim() + "//" + tcFilename);
					ReqFTP.Method = "STOR";
					// The timeout is 600000 ms, which is ten minutes.
					ReqFTP.Timeout = 600000;
					ReqFTP.Credentials = new NetworkCredential(lcUser, lcPassword);
					// The whole file is read into memory and written in one call, so file size is
					// bounded by available memory.
					byte[] FileData = File.ReadAllBytes(tcSourcefile);
					ReqFTP.ContentLength = FileData.Length;
					var reqstrm = ReqFTP.GetRequestStream();
					reqstrm.Write(FileData, 0, FileData.Length);
					reqstrm.Close();
					// GetResponse completes the STOR exchange, and a server rejection surfaces
					// here as a WebException that goes to the catch.
					var resp = (FtpWebResponse)ReqFTP.GetResponse();
					resp.Close();
					loldclasslibrary.gcErrormessage = "99~Upload Successful";
				}
				// For the secondary target, both user and password must be set. Its hostname and
				// port are taken as stored, without the primary's checks.
				if (!string.IsNullOrEmpty(Convert.ToString(ldt_temp.Rows[0]["cLoginuser1"])) && !string.IsNullOrEmpty(Convert.ToString(ldt_temp.Rows[0]["cLoginPassword1"])))
				{
					lcHostname = Convert.ToString(ldt_temp.Rows[0]["cHostname1"]);
					lcUser = Convert.ToString(ldt_temp.Rows[0]["cLoginuser1"]).Trim();
					lcPassword = Convert.ToString(ldt_temp.Rows[0]["cLoginpassword1"]).Trim();
					lnPort = Convert.ToInt32(ldt_temp.Rows[0]["nPortnumber1"]);
					if (loldclasslibrary.gcFirmnumber.Substring(0, 3) == "FOR" || loldclasslibrary.gcFirmnumber.Substring(0, 3) == "FCL" || loldclasslibrary.gcFirmnumber.Substring(0, 3) == "FFL")
					{
						// ldt_temp is cleared and reused for the host lookup, because the
						// secondary values it held were already copied into locals above.
						ldt_temp.Clear();
						lcSql = " Select Trim(Utl_Inaddr.Get_Host_Address) As cHostname From Dual ";
						loldclasslibrary.moDataadapter = new Oracle.ManagedDataAccess.Client.OracleDataAdapter(lcSql, loldclasslibrary.gcConn);
						loldclasslibrary.moDataadapter.Fill(ldt_temp);
						if (ldt_temp.Rows.Count != 0)
						{
							if (Convert.ToString(ldt_temp.Rows[0]["cHostname"]).Trim() != "::1")
							{
								lcHostname = Convert.ToString(ldt_temp.Rows[0]["cHostname"]);
							}
						}
					}
					if (lnPort == 22 || lnPort == 999)
					{
						// This follows the same SFTP path and status check as the primary upload,
						// using the secondary credentials.
						CopyFileusingSFTP(tcOutputlocation, tcSourcefile, tcOutputlocation.Trim() + "/" + tcFilename, lnPort, lcHostname, lcUser, lcPassword, loldclasslibrary);
						if (loldclasslibrary.gcErrormessage.Substring(0, 2) == "99")
						{
							loldclasslibrary.gcErrormessage = "99~";
							return;
						}
					}
					else
					{
                        FtpWebRequest ReqFTP = (FtpWebRequest)WebRequest.Create("ftp://" + lcHostname.Trim() + ":" + lnPort.ToString() + tcOutputlocation.Trim() + "//" + tcFilename);
						ReqFTP.Method = "STOR";
						ReqFTP.Timeout = 600000;
						ReqFTP.Credentials = new NetworkCredential(lcUser, lcPassword);
						byte[] FileData = File.ReadAllBytes(tcSourcefile);
						ReqFTP.ContentLength = FileData.Length;
						var reqstrm = ReqFTP.GetRequestStream();
						reqstrm.Write(FileData, 0, FileData.Length);
						reqstrm.Close();
						var resp = (FtpWebResponse)ReqFTP.GetResponse();
						resp.Close();
						loldclasslibrary.gcErrormessage = "99~Upload Successful";
					}
				}
			}
			catch (Exception exc)
			{
				int lnErrorLine = 0;
				if (Regex.IsMatch(exc.StackTrace, ":line"))
				{
					if (Regex.Match(exc.StackTrace, ":line").Index > 0)
					{
						lnErrorLine = Convert.ToInt32(Regex.Match(exc.StackTrace, @":line (\d+)").Groups[1].Value);
					}
				}
				loldclasslibrary.gcErrormessage = "01~Error Description : " + exc.Message + Environment.NewLine + "Method : " + MethodBase.GetCurrentMethod().Name + "Line : " + lnErrorLine.ToString();
				// Because the shared connection is closed here, a caller must reopen it after any
				// failure.
				if (loldclasslibrary.gcConn.State == ConnectionState.Open)
				{
					loldclasslibrary.gcConn.Close();
				}
				loldclasslibrary.WriteToErrorLog("ftpservertransfer.Serverfileupload", exc.StackTrace, loldclasslibrary.gcErrormessage, loldclasslibrary.gcFirmnumber, loldclasslibrary.gcUserid + loldclasslibrary.gcLoginipaddress, "");
			}
		}

		/// <summary>
		/// Downloads tcRemoteFilePath from an SFTP server to tcLocalFilePath and stops at the first
		/// step that fails. The steps must run in this order: unlock, connect, authenticate, then
		/// InitializeSftp before any file operation. A library failure leaves a step label plus
		/// LastErrorText in gcErrormessage with no 01~ prefix, while an empty server address gives
		/// 01~.
		/// </summary>
		private static void DownloadFileusingSFTP(string tcRemoteFilePath, string tcLocalFilePath, string tcServeripaddress, int tnPortnumber, string tcUsername, string tcPassword, Velmera.ldclasslibrary loldclasslibrary)
		{
			Chilkat.SFtp objChilkat = new Chilkat.SFtp();
			bool success;
			try
			{
				success = objChilkat.UnlockComponent("CHILKAT_UNLOCK_CODE_PLACEHOLDER");
				if (!success)
				{
					loldclasslibrary.gcErrormessage = "CreateSFTP " + objChilkat.LastErrorText;
					return;
				}
				// The connect timeout is 500000 ms, about 8.3 minutes, and the idle timeout is
				// 1000000 ms, about 16.7 minutes.
				objChilkat.ConnectTimeoutMs = 500000;
				objChilkat.IdleTimeoutMs = 1000000;
				if (string.IsNullOrEmpty(tcServeripaddress))
				{
					loldclasslibrary.gcErrormessage = "01~Server IP Address cannot be Left Empty.";
					return;
				}
				success = objChilkat.Connect(tcServeripaddress, tnPortnumber);
				if (!success)
				{
					loldclasslibrary.gcErrormessage = "CreateSFTP " + objChilkat.LastErrorText;
					return;
				}
				success = objChilkat.AuthenticatePw(tcUsername, tcPassword);
				if (!success)
				{
					loldclasslibrary.gcErrormessage = "CreateSFTP " + objChilkat.LastErrorText;
					return;
				}
				success = objChilkat.InitializeSftp();
				if (!success)
				{
					loldclasslibrary.gcErrormessage = "Initial SFTP " + objChilkat.LastErrorText;
					return;
				}
				// On success the status reuses the same 99~ text as the uploads.
				success = objChilkat.DownloadFileByName(tcRemoteFilePath, tcLocalFilePath);
				if (!success)
				{
					loldclasslibrary.gcErrormessage = "CopyFileusingSFTP " + objChilkat.LastErrorText;
					return;
				}
				loldclasslibrary.gcErrormessage = "99~Upload Successful";
			}
			catch (Exception exc)
			{
				int lnErrorLine = 0;
				if (Regex.IsMatch(exc.StackTrace, ":line"))
				{
					if (Regex.Match(exc.StackTrace, ":line").Index > 0)
					{
						lnErrorLine = Convert.ToInt32(Regex.Match(exc.StackTrace, @":line (\d+)").Groups[1].Value);
					}
				}
				loldclasslibrary.gcErrormessage = "01~Error Description : " + exc.Message + Environment.NewLine + "Method : " + MethodBase.GetCurrentMethod().Name + "Line : " + lnErrorLine.ToString();
				if (loldclasslibrary.gcConn.State == ConnectionState.Open)
				{
					loldclasslibrary.gcConn.Close();
				}
				loldclasslibrary.WriteToErrorLog("ftpservertransfer.Serverfiledownload", exc.StackTrace, loldclasslibrary.gcErrormessage, loldclasslibrary.gcFirmnumber, loldclasslibrary.gcUserid + loldclasslibrary.gcLoginipaddress, "");
			}
		}

		/// <summary>
		/// Fetches tcFilename from the primary target configured for the firm. SFTP is used when
		/// the hostname is whitespace, the firm has one of the three prefixes, or the port is 22 or
		/// 999. In that branch the remote path is tcFilename and the local path is tcWritefilename.
		/// Otherwise FTP retrieves the file into tcWritefilename or, when that is blank, into
		/// tcFilepath combined with tcFilename.
		/// </summary>
		public static void Serverfiledownload(string tcSourcefile, string tcFilename, string tcFilepath, string tcWritefilename, Velmera.ldclasslibrary loldclasslibrary)
		{
			string lcHostname = string.Empty;
			string lcUser = string.Empty;
			string lcPassword = string.Empty;
			int lnPort = 0;
			try
			{
				DataTable ldt_temp = new DataTable();
				string lcSql = string.Empty;
				lcSql = "Select tblFirmbehaviour.cHostname as cHostname, ";
				lcSql += "tblFirmbehaviour.cLoginuser as cLoginuser,tblFirmbehaviour.cLoginpassword as cLoginpassword, ";
				lcSql += "tblFirmbehaviour.nPortnumber as nPortnumber ";
				lcSql += "From tblFirmBehaviour tblFirmBehaviour Where tblFirmbehaviour.cFirmnumber='" + (loldclasslibrary.gcFirmnumber ?? string.Empty).Replace("'", "''") + "' ";
				loldclasslibrary.moDataadapter = new Oracle.ManagedDataAccess.Client.OracleDataAdapter(lcSql, loldclasslibrary.gcConn);
				loldclasslibrary.moDataadapter.Fill(ldt_temp);
				// Unlike the upload, the hostname is required here for every firm.
				if (string.IsNullOrEmpty(Convert.ToString(ldt_temp.Rows[0]["cHostname"])) || string.IsNullOrEmpty(Convert.ToString(ldt_temp.Rows[0]["cLoginuser"])) || string.IsNullOrEmpty(Convert.ToString(ldt_temp.Rows[0]["cLoginPassword"])) || Convert.ToDouble(ldt_temp.Rows[0]["nPortnumber"]) == 0.0)
				{
					loldclasslibrary.gcErrormessage = "01~File Transfer Hostname or Login user or Login Password or Port number is Empty in Firm Behaviour";
					return;
				}
				lcHostname = Convert.ToString(ldt_temp.Rows[0]["cHostname"]);
				lcUser = Convert.ToString(ldt_temp.Rows[0]["cLoginuser"]).Trim();
				lcPassword = Convert.ToString(ldt_temp.Rows[0]["cLoginpassword"]).Trim();
				lnPort = Convert.ToInt32(ldt_temp.Rows[0]["nPortnumber"]);
				// An all-whitespace hostname passes the IsNullOrEmpty check above and lands here.
				// In this branch even a firm without one of the prefixes, on port 22 or 999, gets
				// the database server's address instead of the stored host.
				if (string.IsNullOrWhiteSpace(lcHostname) || loldclasslibrary.gcFirmnumber.Substring(0, 3) == "FOR" || loldclasslibrary.gcFirmnumber.Substring(0, 3) == "FCL" || loldclasslibrary.gcFirmnumber.Substring(0, 3) == "FFL" || lnPort == 22 || lnPort == 999)
				{
					ldt_temp.Clear();
					lcSql = " Select Trim(Utl_Inaddr.Get_Host_Address) As cHostname From Dual ";
					loldclasslibrary.moDataadapter = new Oracle.ManagedDataAccess.Client.OracleDataAdapter(lcSql, loldclasslibrary.gcConn);
					loldclasslibrary.moDataadapter.Fill(ldt_temp);
					if (ldt_temp.Rows.Count != 0)
					{
						if (Convert.ToString(ldt_temp.Rows[0]["cHostname"]).Trim() != "::1")
						{
							lcHostname = Convert.ToString(ldt_temp.Rows[0]["cHostname"]);
						}
					}
					// No status check follows, so gcErrormessage is left exactly as
					// DownloadFileusingSFTP set it.
					DownloadFileusingSFTP(tcFilename, tcWritefilename, lcHostname, lnPort, lcUser, lcPassword, loldclasslibrary);
				}
				else
				{
                    FtpWebRequest ReqFTP = (FtpWebRequest)WebRequest.Create("ftp://" + lcHostname.Trim() + ":" + lnPort.ToString() + "//" + tcFilename);
					ReqFTP.Method = "RETR";
					StreamWriter sw = null;
					ReqFTP.Credentials = new NetworkCredential(lcUser, lcPassword);
					// Binary mode keeps the bytes unchanged in transfer.
					ReqFTP.UseBinary = true;
					FtpWebResponse response = (FtpWebResponse)ReqFTP.GetResponse();
					Stream responseStream = response.GetResponseStream();
					if (!string.IsNullOrWhiteSpace(tcWritefilename))
					{
						sw = new StreamWriter(tcWritefilename);
					}
					else
					{
						sw = new StreamWriter(Path.Combine(tcFilepath, tcFilename));
					}
					// Copying into BaseStream writes the raw bytes and bypasses the writer's text
					// encoding. Close then flushes and closes the local file.
					responseStream.CopyTo(sw.BaseStream);
					sw.Close();
					loldclasslibrary.gcErrormessage = "99~Upload Successful";
					response.Close();
				}
			}
			catch (Exception exc)
			{
				int lnErrorLine = 0;
				if (Regex.IsMatch(exc.StackTrace, ":line"))
				{
					if (Regex.Match(exc.StackTrace, ":line").Index > 0)
					{
						lnErrorLine = Convert.ToInt32(Regex.Match(exc.StackTrace, @":line (\d+)").Groups[1].Value);
					}
				}
				loldclasslibrary.gcErrormessage = "01~Error Description : " + exc.Message + Environment.NewLine + "Method : " + MethodBase.GetCurrentMethod().Name + "Line : " + lnErrorLine.ToString();
				if (loldclasslibrary.gcConn.State == ConnectionState.Open)
				{
					loldclasslibrary.gcConn.Close();
				}
				loldclasslibrary.WriteToErrorLog("ftpservertransfer.Serverfiledownload", exc.StackTrace, loldclasslibrary.gcErrormessage, loldclasslibrary.gcFirmnumber, loldclasslibrary.gcUserid + loldclasslibrary.gcLoginipaddress, "");
			}
		}

		/// <summary>
		/// Uploads lcSourceFile to lcTargetFile on an SFTP server. The steps run in a fixed order:
		/// unlock, connect, authenticate, InitializeSftp, open handle, upload, close handle. The
		/// first library failure writes LastErrorText to the error log and sets 01~Check the Error
		/// Log Written., and each exit leaves a 99~ or 01~ status that Serverfileupload relies on.
		/// </summary>
		public static void CopyFileusingSFTP(string tcOutputlocation, string lcSourceFile, string lcTargetFile, int tnPortnumber, string tcServeripaddress, string tcUsername, string tcPassword, Velmera.ldclasslibrary loldclasslibrary)
		{
            string lcHostLogLocation = "ftp://" + tcServeripaddress.Trim() + ":" + tnPortnumber.ToString() + tcOutputlocation.Trim() + "//ErrorlogSFtp.log";
			Chilkat.SFtp objChilkat = new Chilkat.SFtp();
			bool success = false;
			string lcUploadhandle = "";
			try
			{
				success = objChilkat.UnlockComponent("CHILKAT_UNLOCK_CODE_PLACEHOLDER");
				if (!success)
				{
					loldclasslibrary.WriteToErrorLog("CopyFileusingSFTP", objChilkat.LastErrorText, objChilkat.LastErrorText, loldclasslibrary.gcFirmnumber, loldclasslibrary.gcUserid + loldclasslibrary.gcLoginipaddress, "");
					loldclasslibrary.gcErrormessage = "01~Check the Error Log Written.";
					return;
				}
				objChilkat.ConnectTimeoutMs = 500000;
				objChilkat.IdleTimeoutMs = 1000000;
				if (string.IsNullOrEmpty(tcServeripaddress))
				{
					loldclasslibrary.gcErrormessage = "01~Server IP Address cannot be Left Empty.";
					return;
				}
				success = objChilkat.Connect(tcServeripaddress, tnPortnumber);
				if (!success)
				{
					loldclasslibrary.WriteToErrorLog("CopyFileusingSFTP", objChilkat.LastErrorText, objChilkat.LastErrorText, loldclasslibrary.gcFirmnumber, loldclasslibrary.gcUserid + loldclasslibrary.gcLoginipaddress, "");
					loldclasslibrary.gcErrormessage = "01~Check the Error Log Written.";
					return;
				}
				success = objChilkat.AuthenticatePw(tcUsername, tcPassword);
				if (!success)
				{
					loldclasslibrary.WriteToErrorLog("CopyFileusingSFTP", objChilkat.LastErrorText, objChilkat.LastErrorText, loldclasslibrary.gcFirmnumber, loldclasslibrary.gcUserid + loldclasslibrary.gcLoginipaddress, "");
					loldclasslibrary.gcErrormessage = "01~Check the Error Log Written.";
					return;
				}
				success = objChilkat.InitializeSftp();
				if (!success)
				{
					loldclasslibrary.WriteToErrorLog("CopyFileusingSFTP", objChilkat.LastErrorText, objChilkat.LastErrorText, loldclasslibrary.gcFirmnumber, loldclasslibrary.gcUserid + loldclasslibrary.gcLoginipaddress, "");
					loldclasslibrary.gcErrormessage = "01~Check the Error Log Written.";
					return;
				}
				// WriteOnly with createTruncate creates the remote file or empties an existing
				// one, and a null handle means the open failed.
				lcUploadhandle = objChilkat.OpenFile(lcTargetFile, "WriteOnly", "createTruncate");
				if (lcUploadhandle == null)
				{
					loldclasslibrary.WriteToErrorLog("CopyFileusingSFTP", objChilkat.LastErrorText, objChilkat.LastErrorText, loldclasslibrary.gcFirmnumber, loldclasslibrary.gcUserid + loldclasslibrary.gcLoginipaddress, "");
					loldclasslibrary.gcErrormessage = "01~Check the Error Log Written.";
					return;
				}
				success = objChilkat.UploadFile(lcUploadhandle, lcSourceFile);
				if (!success)
				{
					loldclasslibrary.WriteToErrorLog("CopyFileusingSFTP", objChilkat.LastErrorText, objChilkat.LastErrorText, loldclasslibrary.gcFirmnumber, loldclasslibrary.gcUserid + loldclasslibrary.gcLoginipaddress, "");
					loldclasslibrary.gcErrormessage = "01~Check the Error Log Written.";
					return;
				}
				// Closing the handle ends the remote write, and a failure here is treated like any
				// other step failure.
				success = objChilkat.CloseHandle(lcUploadhandle);
				if (!success)
				{
					loldclasslibrary.WriteToErrorLog("CopyFileusingSFTP", objChilkat.LastErrorText, objChilkat.LastErrorText, loldclasslibrary.gcFirmnumber, loldclasslibrary.gcUserid + loldclasslibrary.gcLoginipaddress, "");
					loldclasslibrary.gcErrormessage = "01~Check the Error Log Written.";
					return;
				}
				loldclasslibrary.gcErrormessage = "99~";
			}
			catch (Exception exc)
			{
				int lnErrorLine = 0;
				if (Regex.IsMatch(exc.StackTrace, ":line"))
				{
					if (Regex.Match(exc.StackTrace, ":line").Index > 0)
					{
						lnErrorLine = Convert.ToInt32(Regex.Match(exc.StackTrace, @":line (\d+)").Groups[1].Value);
					}
				}
				loldclasslibrary.gcErrormessage = "01~Error Description : " + exc.Message + Environment.NewLine + "Method : " + MethodBase.GetCurrentMethod().Name + "Line : " + lnErrorLine;
				if (loldclasslibrary.gcConn.State == ConnectionState.Open)
				{
					loldclasslibrary.gcConn.Close();
				}
				loldclasslibrary.WriteToErrorLog("ftpservertransfer.Serverfiledownload", exc.StackTrace, loldclasslibrary.gcErrormessage, loldclasslibrary.gcFirmnumber, loldclasslibrary.gcUserid + loldclasslibrary.gcLoginipaddress, "");
			}
		}
	}
}
