// Stand-in for the Chilkat components (SFtp, Zip), a commercial library that no registry serves.
// UnlockComponent is a licence check: this stand-in knows no valid unlock code and always refuses,
// and every later call then fails with LastErrorText saying the component is locked.
namespace Chilkat
{
    public abstract class LockedComponent
    {
        public string LastErrorText { get; protected set; } = string.Empty;

        public bool UnlockComponent(string unlockCode)
        {
            LastErrorText = "UnlockComponent: the unlock code is not valid; the component stays locked.";
            return false;
        }

        protected bool Locked()
        {
            LastErrorText = "The component is locked: UnlockComponent has not succeeded.";
            return false;
        }
    }

    public class SFtp : LockedComponent
    {
        public int ConnectTimeoutMs { get; set; }
        public int IdleTimeoutMs { get; set; }

        public bool Connect(string hostname, int port) { return Locked(); }
        public bool AuthenticatePw(string login, string password) { return Locked(); }
        public bool InitializeSftp() { return Locked(); }
        public bool DownloadFileByName(string remoteFilePath, string localFilePath) { return Locked(); }
        public string OpenFile(string remotePath, string access, string createDisposition) { Locked(); return null; }
        public bool UploadFile(string handle, string fromLocalFilePath) { return Locked(); }
        public bool CloseHandle(string handle) { return Locked(); }
    }

    public class Zip : LockedComponent
    {
        public bool OpenZip(string zipPath) { return Locked(); }
        public int Unzip(string dirPath) { Locked(); return -1; }
        public bool CloseZip() { return Locked(); }
    }
}
