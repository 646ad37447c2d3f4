using System;
using System.Data;
using Xunit;

namespace Ldclasslibrary.Tests
{
    // The session's own calls that read or write the database.
    [Collection("Database")]
    public class SessionDatabaseTests
    {
        public SessionDatabaseTests() => Db.LoginRows();

        [Fact]
        public void SetUserImportFilesstat_StoresTheRowWithTheSessionsUserAndAddressAndReturnsItsRowid()
        {
            Db.Exec("truncate tbluserimportfilesstat");
            var loSession = Db.Login();

            string lcResult = loSession.setUserImportFilesstat(new DateTime(2024, 6, 3, 15, 0, 0), "TRD", "trades.csv", "NSE", "N", 42,
                1000, 985, 2048, new DateTime(2024, 6, 3, 9, 30, 15));

            Assert.StartsWith("99~(", lcResult);
            DataTable loRow = loSession.Ld_Datatable("Select cUsername, cMachineip, nFailure, dTransactiondate, dFiledate From tblUserImportFilesstat Where Rowid = '"
                + lcResult.Substring(3) + "'");
            Assert.Equal("LDBO", loRow.Rows[0]["cUsername"]);
            Assert.Equal("127.0.0.1", loRow.Rows[0]["cMachineip"]);
            Assert.Equal(15m, loRow.Rows[0]["nFailure"]);
            Assert.Equal(new DateTime(2024, 6, 3), loRow.Rows[0]["dTransactiondate"]);
            Assert.Equal(new DateTime(2024, 6, 3, 9, 30, 15), loRow.Rows[0]["dFiledate"]);
        }
    }
}
