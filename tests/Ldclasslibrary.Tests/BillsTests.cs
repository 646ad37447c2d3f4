using System;
using System.Data;
using System.Linq;
using Xunit;

namespace Ldclasslibrary.Tests
{
    // AldeRia's bills, deliveries and transactions.
    [Collection("Database")]
    public class BillsTests
    {
        private readonly AldeRia.ldclasslibrary moAldeRia = new AldeRia.ldclasslibrary();

        public BillsTests()
        {
            Db.LoginRows();
            Db.Exec("truncate billsum, exgroup, settle, ledger, cldetail, accountaddressdetail, tblclientsmsdetails, tblclientuccdetail, tblfirmcreation, tblsmsmessagelookup, tblsetupparameters, tblproduct",
                    "insert into ldfibs (firmnumber, oowncode, fibsacct, brcode, ctermcode) values ('LD-0001', 'C001', 'Asha', '001', 'T1'), ('LD-0001', 'C002', 'Ravi', '002', 'T2')",
                    "insert into branch (firmnumber, branchcode, branchname) values ('LD-0001', '001', 'Andheri'), ('LD-0001', '002', 'Pune')",
                    "insert into exgroup (firmnumber, code, groupcode, booktype) values ('LD-0001', 'NSE', 'N', 'Normal')",
                    "insert into settle (firmnumber, exchcode, groupcode, vallan, payin_date_f) values ('LD-0001', 'NSE', 'N', 101, '2024-06-05')",
                    "insert into billsum (firmnumber, code, exchcode, egroup, vallan, brcode, billnumber, billdamount, billcamount, drmargin, crmargin, nproductcode) values " +
                    "('LD-0001', 'C001', 'NSE', 'N', 101, '001', 1, 1000, 0, 100, 0, 1), ('LD-0001', 'C002', 'NSE', 'N', 101, '002', 2, 0, 500, 0, 0, 1)",
                    "insert into ledger (firmnumber, oowncode, exchange, booktype, vallan, branchcode, dtoftran, nfinancialyear, damount, camount, voucher, bankreco, nproductcode) values " +
                    "('LD-0001', 'C001', 'NSE', 'N', 101, '001', '2024-06-03', 2024, 300, 0, 'JV1', 0, 1), ('LD-0001', 'C002', 'NSE', 'N', 101, '002', '2024-06-03', 2024, 0, 200, 'RE1', 0, 1)",
                    "insert into accountaddressdetail (firmnumber, oowncode, mobile) values ('LD-0001', 'C001', '9876543210')",
                    "insert into tblfirmcreation (cuserfirmcode, cshortname) values ('LD-0001', 'ALPHA')",
                    "insert into tblsetupparameters (cfirmnumber, cfayear, nsmsprovider) values ('LD-0001', '20242025', 1)",
                    "insert into tblsmsmessagelookup (nreportcode, cheadersmsmessage, csmsmessage, cfootersmsmessage) values (1, 'Dear %8', '%1 %3 bill %4', ' Bal %11 - %10')");
        }

        [Fact]
        public void Billsummary_GivesTheSheetAndTheSmsTextsPerClient()
        {
            var loSession = Db.Login(tcBranchid: "");
            var ldDay = new DateTime(2024, 6, 3);

            DataTable loSheet = moAldeRia.Billsummary("", 1, "", 0, (int)Velmera.ldclasslibrary.Specifiedoutput.Documentsheet, " and Billsum.Vallan=101 ", "", ldDay, loSession, 0, ldDay);

            Assert.Equal(new[] { "C001", "C002" }, loSheet.Rows.Cast<DataRow>().Select(r => r["Oowncode"].ToString()));
            DataRow loAsha = loSheet.Rows[0];
            Assert.Equal((300m, 1100m), ((decimal)loAsha["nLedbalance"], (decimal)loAsha["nFinalamount"]));
            Assert.Equal("Dear C001%0ANSE 101 bill 1000 Dr  Bal 300 Dr  - ALPHA", loAsha["cSmsmessage"]);
            Assert.Equal("Dear C002%0ANSE 101 bill 500 Cr  Bal 200 Cr - ALPHA", loSheet.Rows[1]["cSmsmessage"]);
            Assert.Equal("99~2", loSession.gcErrormessage);
        }

        [Fact]
        public void Billsummary_SheetOnlyTheBranchFilterAndItsRefusals()
        {
            var ldDay = new DateTime(2024, 6, 3);
            var loSession = Db.Login(tcBranchid: "T002");
            DataTable loSheet = moAldeRia.Billsummary("", 1, "", 0, (int)Velmera.ldclasslibrary.Specifiedoutput.Sheetonly, " and Billsum.Vallan=101 ", "", ldDay, loSession, 0, ldDay);
            Assert.Equal(new[] { "C002" }, loSheet.Rows.Cast<DataRow>().Select(r => r["Oowncode"].ToString()));

            Db.Exec("update ledger set special = 'Y'", "insert into tblclientuccdetail (cfirmnumber, cclientcode, ddateofbirth) values ('LD-0001', 'C002', '1990-01-01')");
            loSession = Db.Login(tcBranchid: "");
            DataTable loWithJv = moAldeRia.Billsummary("", 1, "", 1, (int)Velmera.ldclasslibrary.Specifiedoutput.Bothsheetandsms, " and Billsum.Vallan=101 ", " and Ledger.Vallan=101 ", ldDay, loSession, 0, ldDay);
            Assert.Equal((1300m, 0m), ((decimal)loWithJv.Rows[0]["Billdamount"], (decimal)loWithJv.Rows[1]["Billdamount"]));
            Assert.Equal(700m, loWithJv.Rows[1]["Billcamount"]);
            Assert.True(Convert.ToInt32(loWithJv.Rows[1]["nAge"]) >= 34);

            loSession = Db.Login();
            Assert.Null(moAldeRia.Billsummary("", 1, "", 0, 0, "", "", ldDay, loSession, 0, ldDay));
            Assert.Equal("01~Settlement filter cannot be Left Empty.", loSession.gcErrormessage);
            Assert.Equal(ConnectionState.Closed, loSession.gcConn.State);

            Db.Exec("truncate tblsmsmessagelookup");
            loSession = Db.Login();
            Assert.Null(moAldeRia.Billsummary("", 1, "", 0, 0, " and Billsum.Vallan=101 ", "", ldDay, loSession, 0, ldDay));
            Assert.Equal("01~SMS Message Lookup Table has no rows.", loSession.gcErrormessage);
        }
    }
}
