// Stand-in for LDRakshakDll, the maker's risk library, which is not to be had.
// The key each call is handed is a licence key: this stand-in knows none valid, so every call
// refuses and returns no data; ClsClientSnapShot leaves its error text in ClientSnapShotErrorMessage.
using System;
using System.Data;

namespace LDRakshakDll.Apex.LDRakshak.Dll
{
    public class clsClientScripNetPosition
    {
        public DataTable ClientScripNetPosition(string tcUser, string tcPassword, string tcDatastring, DateTime tdDate,
            string tcPath, string tcKey, string tcClient, bool tlFlag1, string tcScrip, string tcView, bool tlFlag2,
            string tcBranch, string tcMachine, string tcExchange, string tcFilter1, string tcFilter2, string tcFilter3,
            bool tlFlag3, int tnMode)
        {
            return new DataTable();
        }
    }

    public class ClsClientSnapShot
    {
        public string ClientSnapShotErrorMessage { get; private set; } = string.Empty;

        public DataSet ClientSnapShot(string tcUser, string tcPassword, string tcDatastring, DateTime tdDate,
            string tcClient, string tcPath, string tcKey, string tcFilter, string tcMachine, bool tlFlag1,
            bool tlFlag2, int tnMode, bool tlFlag3)
        {
            ClientSnapShotErrorMessage = "Invalid licence key: the request was refused.";
            return new DataSet();
        }
    }
}
