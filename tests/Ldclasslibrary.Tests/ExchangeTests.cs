using System;
using System.Data;
using System.Linq;
using Xunit;
using static Ldclasslibrary.Tests.Db;

namespace Ldclasslibrary.Tests
{
    // AldeRia's exchange, settlement and brokerage calls.
    [Collection("Database")]
    public class ExchangeTests
    {
        private readonly AldeRia.ldclasslibrary moAldeRia = new AldeRia.ldclasslibrary();

        public ExchangeTests()
        {
            Db.LoginRows();
            // Three exchanges: getExchangemaster expects these three rows back, listed as MCX,
            // NFO, NSE.
            Db.Exec("truncate exchange, tblexchangeparameters, tblexchangeparameterschqrmkr",
                    "insert into exchange (firmnumber, code, operation, csegmentpermitted) values ('LD-0001', 'NSE', 'N', 'C'), ('LD-0001', 'NFO', 'O', 'F'), ('LD-0001', 'MCX', 'MC', 'F')");
        }

        [Fact]
        public void GetExchangeparameter_ReadsTheYearsRowsOrGivesADefaultRow()
        {
            // The 20232024 NSE row belongs to another year and must not be read. That is why an
            // empty exchange gives 2 rows and not 3.
            Db.Exec("insert into tblexchangeparameters (cfirmnumber, cfayear, cexchangecode, coperation, nservicetax, ccarryforwardtaxes) values ('LD-0001', '20242025', 'NSE', 'N', 18, 'Y'), ('LD-0001', '20242025', 'MCX', 'MC', 0, 'N'), ('LD-0001', '20232024', 'NSE', 'N', 12, 'N')");
            var loSession = Db.Login();

            DataTable loNse = moAldeRia.getExchangeparameter(1, 1, "", "", "", "", "NSE", "CM", loSession);
            // The 'Y' in ccarryforwardtaxes comes back as 1.
            Assert.Equal((18m, 1), ((decimal)loNse.Rows[0]["Stax"], Convert.ToInt32(loNse.Rows[0]["Carrytaxes"])));
            // A success message carries the row count after "99~".
            Assert.Equal("99~1", loSession.gcErrormessage);
            Assert.Equal(2, moAldeRia.getExchangeparameter(1, 1, "", "", "", "", "", "CM", loSession).Rows.Count);

            // BSE has no row, so a default row is built for the login's year with stamp duty on
            // "Both".
            DataTable loDefault = moAldeRia.getExchangeparameter(1, 1, "", "", "", "", "BSE", "CM", loSession);
            Assert.Equal(("BSE", "CM", "20242025", "Both"), ((string)loDefault.Rows[0]["Exchange"], (string)loDefault.Rows[0]["Operation"],
                (string)loDefault.Rows[0]["Fayear"], (string)loDefault.Rows[0]["Stampon"]));

            DataTable loSegments = moAldeRia.getExchangeparameter(2, 1, "", "", "", "", "", "", loSession);
            // The segment order is not fixed, so the values are sorted before comparing.
            Assert.Equal(new[] { "CDS", "CM" }, Column(loSegments, "cContsegment").OrderBy(c => c));
        }

        [Fact]
        public void GetExchangeparameterchkmkr_PrefersThePendingRowThenTheApprovedOneThenADefault()
        {
            // The NSE checker row is unverified (20) and wins over the approved 18. The NFO
            // checker row is verified, so the approved 18 from the main table is read instead.
            Db.Exec("insert into tblexchangeparameters (cfirmnumber, cfayear, cexchangecode, coperation, nservicetax) values ('LD-0001', '20242025', 'NSE', 'N', 18), ('LD-0001', '20242025', 'NFO', 'O', 18)",
                    "insert into tblexchangeparameterschqrmkr (cfirmnumber, cfayear, cexchangecode, coperation, nservicetax, dverifieddate) values ('LD-0001', '20242025', 'NSE', 'N', 20, null), ('LD-0001', '20242025', 'NFO', 'O', 25, '2024-05-01')");
            var loSession = Db.Login();

            Assert.Equal(20m, moAldeRia.getExchangeparameterchkmkr(1, 1, "", "", "", "", "NSE", "CM", loSession).Rows[0]["Stax"]);
            // The call closes the session's connection, so every later call here starts with a new
            // login.
            Assert.Equal(ConnectionState.Closed, loSession.gcConn.State);
            loSession = Db.Login();
            Assert.Equal(18m, moAldeRia.getExchangeparameterchkmkr(-1, 1, "", "", "", "", "NFO", "FO", loSession).Rows[0]["Stax"]);
            loSession = Db.Login();
            DataTable loDefault = moAldeRia.getExchangeparameterchkmkr(1, 1, "", "", "", "", "BSE", "CM", loSession);
            Assert.Equal(("BSE", "99~1"), ((string)loDefault.Rows[0]["Exchange"], loSession.gcErrormessage));

            loSession = Db.Login();
            Assert.Equal(2, moAldeRia.getExchangeparameterchkmkr(2, 1, "", "", "", "", "", "", loSession).Rows.Count);
            Db.Exec("truncate tblexchangeparameterschqrmkr");
            loSession = Db.Login();
            // Once the checker table is empty, type 2 returns null instead of a default row.
            Assert.Null(moAldeRia.getExchangeparameterchkmkr(2, 1, "", "", "", "", "", "", loSession));
            Assert.Equal("01~No Data Exist in the Exchange Parameters", loSession.gcErrormessage);
        }

        [Fact]
        public void GetSettlementmaster_FiltersByExchangeBookTypeAndDateWithTheLockState()
        {
            Db.Exec("truncate settle, tblbooktypelookup",
                    "insert into tblbooktypelookup (cgroupname, cgroupcode) values ('Normal', 'N')",
                    "insert into settle (firmnumber, exchcode, groupcode, groupname, vallan, op_date, cl_date) values " +
                    "('LD-0001', 'NSE', 'N', 'Normal', 101, '2024-06-03', '2024-06-03'), ('LD-0001', 'NSE', 'N', 'Normal', 102, '2024-06-04', '2024-06-04'), " +
                    "('LD-0001', 'NSE', 'N', 'Normal', 0, '2024-06-01', '2024-06-30'), ('LD-0001', 'NFO', 'FU', 'Futures', 201, '2024-06-01', '2024-06-30')",
                    "insert into tblexchangeparameters (cfirmnumber, cfayear, cexchangecode, cmainmember) values ('LD-0001', '20242025', 'NFO', 'Y'), ('LD-0001', '20232024', 'NSE', 'Y')");
            var loSession = Db.Login();
            var ldDay = new DateTime(2024, 6, 3);

            // Settlement 0, which spans the whole month, never appears in the list.
            Assert.Equal(new[] { "101", "102" }, Column(moAldeRia.getSettlementmaster(1, 2, "NSE", "N", 0, ldDay, loSession), "Vallan"));
            Assert.Equal(new[] { "101" }, Column(moAldeRia.getSettlementmaster(1, 5, "NSE", "N", 101, ldDay, loSession), "Vallan"));
            Assert.Equal(new[] { "201" }, Column(moAldeRia.getSettlementmaster(1, 6, "NFO", "FU", 0, ldDay, loSession), "Vallan"));

            DataTable loMembers = moAldeRia.getSettlementmaster(1, 98, "", "", 0, ldDay, loSession);
            // NFO's 201 comes before NSE's 101; the order is part of the expectation.
            Assert.Equal(new[] { "201", "101" }, Column(loMembers, "Vallan"));

            Assert.Null(moAldeRia.getSettlementmaster(1, 5, "NSE", "N", 999, ldDay, loSession));
            Assert.Equal("01~NSE Normal 999 does not exist in Settlement master.", loSession.gcErrormessage);
            // Type 10 refuses an empty book type before it queries anything.
            Assert.Null(moAldeRia.getSettlementmaster(1, 10, "NSE", "", 0, ldDay, loSession));
            Assert.Equal("01~ Exchange , Booktype and Settlement cannot be left empty ", loSession.gcErrormessage);
        }

        [Fact]
        public void GetExchangemaster_ReturnsExchangesAndBookTypesAsADataSet()
        {
            Db.Exec("truncate exgroup",
                    "insert into exgroup (firmnumber, code, booktype, groupcode) values ('LD-0001', 'NSE', 'Normal', 'N'), ('LD-0001', 'NFO', 'Futures', 'FU')");
            var loSession = Db.Login();

            DataSet loCodes = moAldeRia.getExchangemaster(1, 1, loSession);
            // Two tables: the three exchanges and the two book types.
            Assert.Equal((2, 3, 2), (loCodes.Tables.Count, loCodes.Tables[0].Rows.Count, loCodes.Tables[1].Rows.Count));
            loSession = Db.Login();
            DataSet loAll = moAldeRia.getExchangemaster(1, 3, loSession);
            Assert.Equal(6, loAll.Tables.Count);
            Assert.Equal(new[] { "MCX", "NFO", "NSE" }, Column(loAll.Tables[2], "Code"));
            Assert.Equal(ConnectionState.Closed, loSession.gcConn.State);
        }

        [Fact]
        public void Clientscripbrokerage_SumsTradesPerClientScripAndContract()
        {
            Db.Exec("truncate sauda, fosauda, cashorderdetails, foorderdetails, contract, company, exgroup",
                    "insert into ldfibs (firmnumber, oowncode, fibsacct, ctermcode) values ('LD-0001', 'C001', 'Asha', 'T1')",
                    "insert into company (firmnumber, oowncode, fibsacct) values ('LD-0001', 'S1', 'Infosys')",
                    "insert into exgroup (firmnumber, code, groupcode, booktype) values ('LD-0001', 'NSE', 'N', 'Normal'), ('LD-0001', 'NFO', 'FU', 'Futures')",
                    "insert into contract (firmnumber, exchange, vallan, egroup, code, contract) values ('LD-0001', 'NSE', 101, 'N', 'C001', 5001), ('LD-0001', 'NFO', 201, 'FU', 'C001', 6001)",
                    "insert into cashorderdetails (cfirmnumber, ntransactionno, cordernumber) values ('LD-0001', 1, 'O1')",
                    "insert into foorderdetails (cfirmnumber, ntransactionno, cordernumber) values ('LD-0001', 2, 'O2')",
                    "insert into sauda (firmnumber, transaction, dtoftran, oowncode, compcode, exchcode, egroup, vallan, buysell, quantity, market, saudatype, parentbroker, final_rat1, oldrate, brokpercontract) values " +
                    "('LD-0001', 1, '2024-06-03', 'C001', 'S1', 'NSE', 'N', 101, 'B', 10, 1500, 'N', 'N', 1501, 0, 5)",
                    "insert into fosauda (firmnumber, transaction, dtoftran, oowncode, compcode, exchcode, egroup, vallan, buysell, quantity, market, saudatype, parentbroker, final_rat1, oldrate, brokpercontract, nvaluebrokerage) values " +
                    "('LD-0001', 2, '2024-06-03', 'C001', 'S1', 'NFO', 'FU', 201, 'S', 50, 200, 'N', 'N', 199, 0, 0, 1)");
            var loSession = Db.Login();

            DataRow loCash = moAldeRia.Clientscripbrokerage(4, 1, "", "", "", "", "", "", DateTime.Today, DateTime.Today, loSession).Rows[0];
            // The figures fit: purchase 10 × 1500 = 15000, and brokerage (1501 − 1500) × 10 + 5
            // per contract = 15.
            Assert.Equal((15000m, 15m, 5001m), ((decimal)loCash["nPurchase"], (decimal)loCash["nBrokerage"], (decimal)loCash["nContract"]));
            loSession = Db.Login();
            DataRow loFo = moAldeRia.Clientscripbrokerage(5, 1, "", "", "", "", "", "", DateTime.Today, DateTime.Today, loSession).Rows[0];
            // Sales 50 × 200 = 10000, and brokerage (200 − 199) × 50 + 1 = 51.
            Assert.Equal((10000m, 51m), ((decimal)loFo["nSales"], (decimal)loFo["nBrokerage"]));
            loSession = Db.Login();
            // Type 6 returns the cash and the F&O rows together.
            Assert.Equal(2, moAldeRia.Clientscripbrokerage(6, 1, "", "", "", "", "", "", DateTime.Today, DateTime.Today, loSession).Rows.Count);
            Assert.Equal("99~2", loSession.gcErrormessage);
        }
    }
}
