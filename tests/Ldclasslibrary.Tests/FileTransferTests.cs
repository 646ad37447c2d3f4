using System;
using System.Diagnostics;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Threading;
using ftpservertransfer;
using Xunit;

namespace Ldclasslibrary.Tests
{
    // A real FTP server (Debian's python3-pyftpdlib) on 127.0.0.1 with a user and folder of its own.
    public sealed class FtpServer : IDisposable
    {
        private readonly Process moProcess;
        public readonly string Root = Path.Combine(Path.GetTempPath(), "ld-ftp-" + Guid.NewGuid().ToString("N"));
        public readonly int Port;

        public FtpServer()
        {
            Directory.CreateDirectory(Path.Combine(Root, "in"));
            // Binding port 0 gets a free port from the system. The listener is stopped so the FTP
            // server can take that port.
            var loListener = new TcpListener(IPAddress.Loopback, 0);
            loListener.Start();
            Port = ((IPEndPoint)loListener.LocalEndpoint).Port;
            loListener.Stop();
            moProcess = Process.Start(new ProcessStartInfo("/usr/bin/python3",
                $"-m pyftpdlib -i 127.0.0.1 -p {Port} -u ftpuser -P ftppass -w -d {Root}") { UseShellExecute = false, RedirectStandardError = true });
            // Standard error is read and discarded so the server cannot block on a full pipe.
            moProcess.ErrorDataReceived += (s, e) => { };
            moProcess.BeginErrorReadLine();
            // Waits up to 100 × 100 ms = 10 s for the server to accept connections.
            for (int lnTry = 0; lnTry < 100; lnTry++)
            {
                try
                {
                    using (new TcpClient("127.0.0.1", Port)) return;
                }
                catch (SocketException)
                {
                    Thread.Sleep(100);
                }
            }
            throw new InvalidOperationException("the FTP server did not start");
        }

        public void Dispose()
        {
            if (!moProcess.HasExited) moProcess.Kill();
            Directory.Delete(Root, true);
        }
    }

    [Collection("Database")]
    public class FileTransferTests : IDisposable
    {
        /// <summary>
        /// Each test gets two fresh servers, the firm's main one and its second one.
        /// </summary>
        private readonly FtpServer moFirst = new FtpServer();
        private readonly FtpServer moSecond = new FtpServer();
        private readonly string mcSource = Path.Combine(Path.GetTempPath(), "ld-upload-" + Guid.NewGuid().ToString("N") + ".txt");

        public FileTransferTests()
        {
            Db.LoginRows();
            Db.Exec("truncate tblfirmbehaviour");
            File.WriteAllText(mcSource, "bill file");
        }

        public void Dispose()
        {
            moFirst.Dispose();
            moSecond.Dispose();
            File.Delete(mcSource);
        }

        private static string ErrorLog() => File.ReadAllText(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Errors", "alderiaerrlog.txt"));

        private void FirmBehaviour(string tcFirm, string tcHost, int tnPort, string tcUser1 = null)
        {
            Db.Exec($"insert into tblfirmbehaviour (cfirmnumber, chostname, cloginuser, cloginpassword, nportnumber, chostname1, cloginuser1, cloginpassword1, nportnumber1) values " +
                    $"('{tcFirm}', '{tcHost}', 'ftpuser', 'ftppass', {tnPort}, '127.0.0.1', {(tcUser1 == null ? "null" : "'" + tcUser1 + "'")}, 'ftppass', {moSecond.Port})");
        }

        [Fact]
        public void Serverfileupload_StoresTheFileOnTheFirmsServerAndItsSecondServer()
        {
            FirmBehaviour(Db.Firm, "127.0.0.1", moFirst.Port, "ftpuser");
            var loSession = Db.Login();

            WebRequestput.Serverfileupload("/in", mcSource, "bill.txt", loSession);

            Assert.Equal("99~Upload Successful", loSession.gcErrormessage);
            Assert.Equal("bill file", File.ReadAllText(Path.Combine(moFirst.Root, "in", "bill.txt")));
            Assert.Equal("bill file", File.ReadAllText(Path.Combine(moSecond.Root, "in", "bill.txt")));
        }

        [Fact]
        public void Serverfileupload_TakesTheDatabaseHostsAddressForTheseFirms()
        {
            FirmBehaviour("FOR-0001", "", moFirst.Port, "ftpuser");
            var loSession = new Velmera.ldclasslibrary();
            Assert.Equal("99~", Db.Initconnection(loSession, "FOR-0001"));

            WebRequestput.Serverfileupload("/in", mcSource, "bill.txt", loSession);

            Assert.Equal("99~Upload Successful", loSession.gcErrormessage);
            Assert.True(File.Exists(Path.Combine(moFirst.Root, "in", "bill.txt")));
            Assert.True(File.Exists(Path.Combine(moSecond.Root, "in", "bill.txt")));
        }

        [Fact]
        public void Serverfileupload_RefusesMissingSettingsAndEndsSftpAtTheLicenceCheck()
        {
            // A port of 0 counts as an empty setting.
            FirmBehaviour(Db.Firm, "127.0.0.1", 0);
            var loSession = Db.Login();
            WebRequestput.Serverfileupload("/in", mcSource, "bill.txt", loSession);
            Assert.Equal("01~File Transfer Hostname or Login user or Login Password or Port number is Empty in Firm Behaviour", loSession.gcErrormessage);

            Db.Exec("truncate tblfirmbehaviour");
            WebRequestput.Serverfileupload("/in", mcSource, "bill.txt", loSession);
            // With no firm behaviour row the call fails and closes the session's connection, so a
            // new login follows.
            Assert.StartsWith("01~Error Description", loSession.gcErrormessage);
            Assert.Equal(System.Data.ConnectionState.Closed, loSession.gcConn.State);

            // Port 22 sends the upload through SFTP, which stops at the licence check, so nothing
            // reaches the FTP folder.
            FirmBehaviour(Db.Firm, "127.0.0.1", 22);
            loSession = Db.Login();
            WebRequestput.Serverfileupload("/in", mcSource, "bill.txt", loSession);
            Assert.Equal("01~Check the Error Log Written.", loSession.gcErrormessage);
            Assert.False(File.Exists(Path.Combine(moFirst.Root, "in", "bill.txt")));
        }

        [Fact]
        public void CopyFileusingSFTP_LogsTheLockedComponent()
        {
            var loSession = Db.Login();
            // The log file is shared across runs. The unique user id finds this run's entry,
            // searching from its last occurrence.
            string lcMarker = "sftp-" + Guid.NewGuid().ToString("N");
            loSession.gcUserid = lcMarker;

            WebRequestput.CopyFileusingSFTP("/in", mcSource, "bill.txt", 22, "127.0.0.1", "ftpuser", "ftppass", loSession);

            Assert.Equal("01~Check the Error Log Written.", loSession.gcErrormessage);
            string lcEntry = ErrorLog().Substring(ErrorLog().LastIndexOf(lcMarker, StringComparison.Ordinal));
            Assert.Contains("Message     : CopyFileusingSFTP", lcEntry);
            Assert.Contains("the component stays locked", lcEntry);
        }

        [Fact]
        public void Serverfiledownload_FetchesTheFileOrGoesThroughSftp()
        {
            File.WriteAllText(Path.Combine(moFirst.Root, "in", "rates.txt"), "INFY,1500");
            FirmBehaviour(Db.Firm, "127.0.0.1", moFirst.Port);
            var loSession = Db.Login();
            string lcTarget = mcSource + ".down";

            WebRequestput.Serverfiledownload("", "in/rates.txt", "", lcTarget, loSession);

            // A download reports the same message as an upload.
            Assert.Equal("99~Upload Successful", loSession.gcErrormessage);
            Assert.Equal("INFY,1500", File.ReadAllText(lcTarget));
            File.Delete(lcTarget);

            // Compared byte for byte, so any text conversion on the way fails the test.
            byte[] laBytes = { 0x50, 0x4B, 0x03, 0x04, 0xFF, 0x80, 0x00, 0x0A, 0xE9 };
            File.WriteAllBytes(Path.Combine(moFirst.Root, "rates.zip"), laBytes);
            string lcFolder = Path.GetDirectoryName(mcSource);
            // With a folder and no target name, the file is saved under its remote name in that
            // folder.
            WebRequestput.Serverfiledownload("", "rates.zip", lcFolder, "", loSession);
            Assert.Equal(laBytes, File.ReadAllBytes(Path.Combine(lcFolder, "rates.zip")));
            File.Delete(Path.Combine(lcFolder, "rates.zip"));

            // Port 999 sends the download through SFTP, which fails before any file is written.
            Db.Exec("update tblfirmbehaviour set nportnumber = 999");
            WebRequestput.Serverfiledownload("", "in/rates.txt", "", lcTarget, loSession);
            Assert.StartsWith("CreateSFTP ", loSession.gcErrormessage);
            Assert.False(File.Exists(lcTarget));
        }
    }
}
