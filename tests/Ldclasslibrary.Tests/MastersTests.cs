/*
 * Checks the library's master-list and lookup calls against a seeded database. Each fact truncates
 * and fills the tables it needs through Db.Exec, logs a session in with Db.Login, calls a lookup
 * and compares the returned columns through the Column helper. Every call takes the session as its
 * last argument and reports through gcErrormessage. There a "99~" prefix followed by the row count
 * marks success and "01~" marks a failure. In most facts, rows seeded for firm LD-0002 must not
 * come back, which checks the firm filter. Some calls close the session's connection, so those
 * facts log in again before the next call.
 */
using System.Data;
using System.Linq;
using Xunit;
using static Ldclasslibrary.Tests.Db;

namespace Ldclasslibrary.Tests
{
    // AldeRia's master lists and lookups, each called with a logged-in session.
    [Collection("Database")]
    public class MastersTests
    {
        /// <summary>
        /// xUnit builds a fresh class instance for each fact, so this library object is never
        /// shared between tests.
        /// </summary>
        private readonly AldeRia.ldclasslibrary moAldeRia = new AldeRia.ldclasslibrary();

        /// <summary>
        /// Runs before each fact, since xUnit constructs the class once per test.
        /// </summary>
        public MastersTests() => Db.LoginRows();

        [Fact]
        public void GetFirmrights_ListsEveryFirmWithTheOperatorsRightsOrTheRestrictedDefault()
        {
            // The operator has a tblfirmoper row for the first firm only, so the second firm's
            // rights must come from the default.
            Db.Exec("truncate tblfirmcreation, tblfirmoper",
                    "insert into tblfirmcreation (cuserfirmcode, cfirmname) values ('LD-0001', 'Alpha'), ('LD-0002', 'Beta')",
                    "insert into tblfirmoper (cfirmnumber, coperator, crestrict) values ('LD-0001', 'ldbo', 'N'), ('LD-0002', 'other', 'N')");
            var loSession = Db.Login();

            // Option 2 lists every firm. LD-0001 carries the operator's own restrict flag N, while
            // LD-0002, where the operator has no row, gets Y. The two-row result leaves "99~2" in
            // the session.
            DataTable loRights = moAldeRia.getFirmrights(2, "ldbo", loSession);
            Assert.Equal(new[] { "LD-0001", "LD-0002" }, Column(loRights, "cFirmnumber"));
            Assert.Equal(new[] { "N", "Y" }, Column(loRights, "cRestrict"));
            Assert.Equal("99~2", loSession.gcErrormessage);

            // Option 1 narrows the list to the single firm Alpha, while option 3 with no operator
            // still returns both firms.
            Assert.Equal(new[] { "Alpha" }, Column(moAldeRia.getFirmrights(1, "", loSession), "cFirmname"));
            Assert.Equal(2, moAldeRia.getFirmrights(3, "", loSession).Rows.Count);
        }

        [Fact]
        public void GetBranchlimit_ShowsLimitsWithTheProductWhereThereIsOne()
        {
            // Branch 002's limit points at product 9, which has no tblproduct row, and the LD-0002
            // limit is the row the firm filter must drop.
            Db.Exec("truncate tblbranchlimit, tblproduct",
                    "insert into tblproduct (cfirmnumber, nproductcode, cproductdescription) values ('LD-0001', 1, 'Equity')",
                    "insert into tblbranchlimit (cfirmnumber, cbranchcode, nproductcode, ndebitupto, ncreditupto) values ('LD-0001', '001', 1, 500, 100), ('LD-0001', '002', 9, 700, 0), ('LD-0002', '001', 1, 1, 1)");
            var loSession = Db.Login();

            DataTable loLimits = moAldeRia.getBranchlimit(1, 1, "", "", "", loSession);

            // The codes are sorted in the test so the assertion does not rely on the query's row
            // order.
            Assert.Equal(new[] { "001", "002" }, Column(loLimits, "cBranchcode").OrderBy(c => c));
            Assert.Equal("Equity", loLimits.Select("cBranchcode='001'")[0]["cProductdescription"]);
            // The limit without a matching product still comes back, with DBNull as its
            // description.
            Assert.Equal(System.DBNull.Value, loLimits.Select("cBranchcode='002'")[0]["cProductdescription"]);
        }

        [Fact]
        public void GetBranchmaster_JoinsRegionAndZoneWhereTheBranchHasThem()
        {
            // Only the first branch has a region, and that region points at zone Z1, so the
            // branch, region and zone chain is complete for one branch only.
            Db.Exec("truncate tblzonalmaster",
                    "insert into branch (firmnumber, branchcode, branchname, crocode) values ('LD-0001', '001', 'Andheri', 'R1'), ('LD-0001', '002', 'Borivali', null)",
                    "insert into tblregionmaster (cfirmnumber, crocode, croname, czocode) values ('LD-0001', 'R1', 'West', 'Z1')",
                    "insert into tblzonalmaster (cfirmnumber, czocode, czoname) values ('LD-0001', 'Z1', 'Mumbai')");
            // An empty branch id gives a login that sees both branches.
            var loSession = Db.Login(tcBranchid: "");

            DataTable loBranches = moAldeRia.getBranchmaster(1, 1, "", "", "", "", loSession);

            Assert.Equal(new[] { "Andheri", "Borivali" }, Column(loBranches, "Branchname"));
            // The branch with no region comes back with an empty zone name rather than being
            // dropped.
            Assert.Equal(new[] { "Mumbai", "" }, Column(loBranches, "cZoname"));
            Assert.Equal("99~2", loSession.gcErrormessage);

            // Logged in under branch id T002, option 5 returns only the second branch.
            loSession = Db.Login(tcBranchid: "T002");
            Assert.Equal(new[] { "Borivali" }, Column(moAldeRia.getBranchmaster(5, 1, "", "", "", "", loSession), "Branchname"));
        }

        [Fact]
        public void GetBooktypelookupAndGetslipbook_ListTheFirmsBookTypesAndSlipBooks()
        {
            // Two book types are seeded, and of the three slip books the LD-0002 one must be
            // filtered out.
            Db.Exec("truncate tblbooktypelookup, tblslipbook",
                    "insert into tblbooktypelookup (cgroupname, cgroupcode, cdownloadcode, cequider) values ('Normal', 'N', 'N', 'E'), ('Auction', 'A', 'A', 'E')",
                    "insert into tblslipbook (cfirmnumber, cexchcode, cbooktype, cslipbook, nbooknumber, nused) values ('LD-0001', 'NSE', 'N', 'S1', 2, 5), ('LD-0001', 'BSE', 'N', 'S1', 1, 0), ('LD-0002', 'NSE', 'N', 'S9', 1, 0)");
            var loSession = Db.Login();

            DataTable loLookup = moAldeRia.getbooktypelookup(1, 1, "", "", "", "", 0, loSession);
            // Rows come ordered by group name, so Auction precedes Normal.
            Assert.Equal(new[] { "Auction", "Normal" }, Column(loLookup, "Groupname"));
            // Rows.Find needs a primary key, so the returned table must be keyed on the group
            // code, or Find would throw.
            Assert.Equal("Normal", loLookup.Rows.Find("N")["Groupname"]);

            // The fourth argument carries an extra SQL condition and starts with " and ". BSE
            // precedes NSE although NSE was inserted first, so results are ordered by exchange
            // code.
            DataTable loSlips = moAldeRia.getslipbook(1, 1, "", " and tblSlipbook.nUsed >= 0 ", "", loSession);
            Assert.Equal(new[] { "BSE", "NSE" }, Column(loSlips, "cExchcode"));
            Assert.Equal("99~2", loSession.gcErrormessage);

            // A condition on an unknown column makes the query fail. The call returns null instead
            // of throwing and leaves an "01~Error Description" message.
            Assert.Null(moAldeRia.getslipbook(1, 1, "", " and nosuchcolumn = 1 ", "", loSession));
            Assert.StartsWith("01~Error Description", loSession.gcErrormessage);
            // After that failure the session has no active connection, so the next lookup fails at
            // once with the connection message.
            Assert.Null(moAldeRia.getbooktypelookup(1, 1, "", "", "", "", 0, loSession));
            Assert.StartsWith("01~Active Connection not Established", loSession.gcErrormessage);
        }

        [Fact]
        public void GetcompanylisttableByItsSelections()
        {
            // Companies, exchange symbols and ISINs are seeded so that each option of
            // getcompanylisttable picks a different subset.
            Db.Exec("truncate company, compexist, isin",
                    "insert into company (firmnumber, oowncode, fibsacct, category, instrutyp) values ('LD-0001', 'S1', 'Infosys', 'EQUITY', null), ('LD-0001', 'F1', 'Nifty Fut', 'FUTURES', 'FUTIDX'), ('LD-0002', 'S9', 'Other', 'EQUITY', null)",
                    "insert into compexist (firmnumber, oowncode, symbol) values ('LD-0001', 'F1', 'NIFTY'), ('LD-0001', 'F1', 'NIFTYX')",
                    "insert into isin (firmnumber, oowncode, isincode, isindefault) values ('LD-0001', 'S1', 'INE009A01021', 'Y'), ('LD-0001', 'S1', 'SHORT', 'Y')");
            var loSession = Db.Login();

            // Option 1 yields just S1; the other firm's S9 must not appear.
            Assert.Equal(new[] { "S1" }, Column(moAldeRia.getcompanylisttable(1, 1, "", "", "", "", loSession), "Oowncode"));
            // Option -3 yields only the company whose instrument type is set.
            Assert.Equal(new[] { "FUTIDX" }, Column(moAldeRia.getcompanylisttable(-3, 1, "", "", "", "", loSession), "Instrutyp"));
            // F1 has two symbols in compexist, and option 98 yields only one of them, NIFTYX.
            Assert.Equal(new[] { "NIFTYX" }, Column(moAldeRia.getcompanylisttable(98, 1, "", "", "", "", loSession), "cSymbol"));
            // S1 has two default ISINs, and only the twelve-character one comes back.
            Assert.Equal(new[] { "INE009A01021" }, Column(moAldeRia.getcompanylisttable(99, 1, "", "", "", "", loSession), "cIsincode"));
            // Option 8 lists both companies of LD-0001.
            Assert.Equal(2, moAldeRia.getcompanylisttable(8, 1, "", "", "", "", loSession).Rows.Count);
            // A fifth-argument filter matching no company yields an empty table, not null.
            Assert.Empty(moAldeRia.getcompanylisttable(10, 1, "", "", " and Company.Oowncode='S2' ", "", loSession).Rows);
        }

        [Fact]
        public void GetfamilysegactivateGetBenmasterAndGetScripchgexception()
        {
            // Each table read by the three calls is seeded, and the S2 charge exception has no
            // company row.
            Db.Exec("truncate tblfamilyactivate, tblbenmaster, tbldpmaster, tblscripchgexcept, company",
                    "insert into tblfamilyactivate (cfirmnumber, cfamilycode, cexchange, csegment, cactivation) values ('LD-0001', 'FAM1', 'NSE', 'CM', 'Y'), ('LD-0002', 'FAM9', 'NSE', 'CM', 'Y')",
                    "insert into tblbenmaster (cfirmnumber, cbendpcode, cbendpid, cdescription, cmarginaccount, ncmaccount) values ('LD-0001', 'B1', 'IN300', 'Pool', 'Y', 1), ('LD-0001', 'B2', 'IN301', 'Margin', 'N', 0)",
                    "insert into tbldpmaster (cfirmnumber, cdpcode, cdepository) values ('LD-0001', 'IN300', 'NSDL')",
                    "insert into company (firmnumber, oowncode, fibsacct) values ('LD-0001', 'S1', 'Infosys')",
                    "insert into tblscripchgexcept (cfirmnumber, cexchcode, cscripcode, cchargecode, dstartdate) values ('LD-0001', 'NSE', 'S1', 'STT', '2024-04-01'), ('LD-0001', 'NSE', 'S2', 'STT', '2024-04-01')");
            var loSession = Db.Login();

            // Only the LD-0001 family comes back.
            Assert.Equal(new[] { "FAM1" }, Column(moAldeRia.getfamilysegactivate(1, 1, "", "", "", "", loSession), "cFamilycode"));
            // This call closes the session's connection when it finishes, which is why the next
            // call logs in again.
            Assert.Equal(ConnectionState.Closed, loSession.gcConn.State);

            loSession = Db.Login();
            DataTable loBen = moAldeRia.getBenmaster(1, 1, "", "", "", "", loSession);
            // The table is keyed on bendp code plus bendp id, and the Y margin flag comes back as
            // 1 in lMarginaccount.
            Assert.Equal(1, System.Convert.ToInt32(loBen.Rows.Find(new object[] { "B1", "IN300" })["lMarginaccount"]));
            // Option 3 brings in the DP master. Only B1, whose DP id has a tbldpmaster row, comes
            // back, with its depository.
            Assert.Equal(new[] { "NSDL" }, Column(moAldeRia.getBenmaster(3, 1, "", "", "", "", loSession), "cDepository"));
            // The fourth argument's condition narrows option 2 to B2.
            Assert.Equal(new[] { "B2" }, Column(moAldeRia.getBenmaster(2, 1, "", " and tblBenmaster.cBendpcode='B2' ", "", "", loSession), "cBendpcode"));

            DataTable loExceptions = moAldeRia.getScripchgexception(1, 1, "", "", "", loSession);
            // The exception for S2, which has no company row, is left out, so only S1's name is
            // listed.
            Assert.Equal(new[] { "Infosys" }, Column(loExceptions, "cScripname"));
            // This condition goes in the fifth argument, starts with "and" without a leading
            // space, and gives the same single row.
            Assert.Equal(new[] { "Infosys" }, Column(moAldeRia.getScripchgexception(1, 1, "", "", "and Company.Fibsacct is not null", loSession), "cScripname"));
        }

        [Fact]
        public void GetCollateraldetails_ByStatusDatesAndTheSessionsBranch()
        {
            // C001 and C002 sit in branches 001 and 002, both under region R1 and zone West. C001
            // has one cash collateral expiring inside the period and one expiring after it, C002
            // has one with no expiry, and C001 also pledges ten S1 shares with a haircut of 20.
            Db.Exec("truncate collateral, exgroup, tblzonalmaster, company, market",
                    "insert into ldfibs (firmnumber, oowncode, fibsacct, brcode) values ('LD-0001', 'C001', 'Asha', '001'), ('LD-0001', 'C002', 'Ravi', '002')",
                    "insert into branch (firmnumber, branchcode, branchname, crocode) values ('LD-0001', '001', 'Andheri', 'R1'), ('LD-0001', '002', 'Pune', 'R1')",
                    "insert into tblregionmaster (cfirmnumber, crocode, czocode) values ('LD-0001', 'R1', 'Z1')",
                    "insert into tblzonalmaster (cfirmnumber, czocode, czoname) values ('LD-0001', 'Z1', 'West')",
                    "insert into exgroup (firmnumber, code, groupcode, booktype) values ('LD-0001', 'NSE', 'N', 'Normal')",
                    "insert into company (firmnumber, oowncode, fibsacct) values ('LD-0001', 'S1', 'Infosys')",
                    "insert into market (firmnumber, code, market) values ('LD-0001', 'S1', 1500)",
                    "insert into collateral (firmnumber, oowncode, exchcode, egroup, ncoltype, colrecdate, expirydate, collvalue, cscripcode, nquantity, nhaircut) values " +
                    "('LD-0001', 'C001', 'NSE', 'N', 0, '2024-05-10', '2024-12-31', 100000, null, null, null), " +
                    "('LD-0001', 'C001', 'NSE', 'N', 0, '2024-05-11', '2024-05-20', 50000, null, null, null), " +
                    "('LD-0001', 'C002', 'NSE', 'N', 0, '2024-05-12', null, 70000, null, null, null), " +
                    "('LD-0001', 'C001', 'NSE', 'N', 1, '2024-05-10', null, null, 'S1', 10, 20)");
            var loSession = Db.Login(tcBranchid: "");
            var ldStart = new System.DateTime(2024, 5, 1);
            var ldEnd = new System.DateTime(2024, 5, 31);

            // The live cash collaterals are the one expiring after the period's end and the one
            // with no expiry.
            DataTable loLive = moAldeRia.getCollateraldetails(1, "", "", "Non-Expired Collateral", 0, ldStart, ldEnd, loSession);
            // Values are compared as strings, so "100000" sorts before "70000".
            Assert.Equal(new[] { "100000", "70000" }, Column(loLive, "nCollvalue").OrderBy(v => v));
            // Row 0 may be either client, but both branches lie in region R1, so the zone name is
            // West either way.
            Assert.Equal("West", loLive.Rows[0]["cZonalname"]);
            // The collateral whose expiry falls inside the period counts as expired.
            Assert.Equal(new[] { "50000" }, Column(moAldeRia.getCollateraldetails(1, "", "", "Expired Collateral", 0, ldStart, ldEnd, loSession), "nCollvalue"));
            Assert.Equal(3, moAldeRia.getCollateraldetails(1, "", "", "", 1, ldStart, ldEnd, loSession).Rows.Count);
            // Option 2 totals the securities collateral: the expected 12000 is 10 shares × 1500 =
            // 15000, less 20 percent.
            Assert.Equal(12000m, moAldeRia.getCollateraldetails(2, "", "", "", 1, ldStart, ldEnd, loSession).Rows[0]["nTotcollval"]);

            // A login under branch id T002 sees only the client of branch 002.
            loSession = Db.Login(tcBranchid: "T002");
            Assert.Equal(new[] { "C002" }, Column(moAldeRia.getCollateraldetails(1, "", "", "", 1, ldStart, ldEnd, loSession), "cClientcode"));
            // Giving C002 family FAM2 lets the SubHoLogin session, limited to branch 002 and
            // family FAM2, still match it.
            Db.Exec("update ldfibs set family = 'FAM2' where oowncode = 'C002'");
            loSession = Db.SubHoLogin(new[] { "002" }, "FAM2");
            Assert.Equal(new[] { "C002" }, Column(moAldeRia.getCollateraldetails(1, "", "", "", 1, ldStart, ldEnd, loSession), "cClientcode"));
        }

        [Fact]
        public void GetExchangesecuritycode_ListsTheFirmsCodesWithTheCallersFilter()
        {
            // Two codes of S1 are seeded for LD-0001 and one code for LD-0002.
            Db.Exec("truncate compcomb",
                    "insert into compcomb (firmnumber, code, exchcode, stkcode, symbol) values ('LD-0001', 'S1', 'NSE', 'INFY', 'INFY'), ('LD-0001', 'S1', 'BSE', '500209', 'INFY'), ('LD-0002', 'S9', 'NSE', 'X', 'X')");
            var loSession = Db.Login();

            Assert.Equal(2, moAldeRia.getExchangesecuritycode(1, 1, "", "", "", "", loSession).Rows.Count);
            // The fourth argument keeps only the BSE code, and the one-row result leaves "99~1".
            Assert.Equal(new[] { "500209" }, Column(moAldeRia.getExchangesecuritycode(1, 1, "", " and Compcomb.Exchcode='BSE' ", "", "", loSession), "Stkcode"));
            Assert.Equal("99~1", loSession.gcErrormessage);
        }
    }
}
