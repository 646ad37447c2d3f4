/*
 * Exercises the account, client, bank and branch-security queries of AldeRia.ldclasslibrary
 * against seeded firm LD-0001 rows. It checks which client codes each selection number returns
 * under three kinds of session: one built with an empty branch id, one for branch T002, and a
 * Sub-H.O. session limited by branch and client arrays. The constructor reseeds the shared tables
 * before each test, and the Column helper turns results into sorted code arrays. Three of the four
 * tests end on a failure path that returns null and leaves an 01~ message in the session's
 * gcErrormessage.
 */
using System;
using System.Data;
using System.Linq;
using Xunit;

namespace Ldclasslibrary.Tests
{
    // AldeRia's account and client lists, filtered by the logged-in user's branches and clients.
    [Collection("Database")]
    public class AccountsTests
    {
        /// <summary>
        /// One library instance serves all calls within a test; xUnit builds a new test-class
        /// instance per test, so the instance is not carried across tests.
        /// </summary>
        private readonly AldeRia.ldclasslibrary moAldeRia = new AldeRia.ldclasslibrary();

        /// <summary>
        /// Runs before every test because xUnit creates a fresh instance each time; the Database
        /// collection keeps these tests from running in parallel, so each test starts from the same
        /// rows.
        /// </summary>
        public AccountsTests()
        {
            Db.LoginRows();
            // The statements truncate six tables and seed four ldfibs codes: C001 in branch 001
            // and family FAM1, C002 and C003 in branch 002 and FAM2, and F001 with code Fa and no
            // family. C003 is the only cldetail row with active 'N', and only C001 and C002 get a
            // sauda row for settlement 101.
            Db.Exec("truncate cldetail, sauda, tbldigitalreports, clientbank, tblproduct, tblsubbranch",
                    "insert into ldfibs (firmnumber, oowncode, fibsacct, code, brcode, family) values ('LD-0001', 'C001', 'Asha', 'In', '001', 'FAM1'), ('LD-0001', 'C002', 'Ravi', 'In', '002', 'FAM2'), ('LD-0001', 'C003', 'Meena', 'In', '002', 'FAM2'), ('LD-0001', 'F001', 'Family', 'Fa', '001', null)",
                    "insert into cldetail (firmnumber, oowncode, fii, institute, active, chargeinterest, ceconfirmation) values ('LD-0001', 'C001', 'N', 'Y', 'Y', 'Y', 'Y'), ('LD-0001', 'C002', 'N', 'N', 'Y', 'N', 'Y'), ('LD-0001', 'C003', 'N', 'N', 'N', 'N', 'N')",
                    "insert into sauda (firmnumber, oowncode, brcode, vallan) values ('LD-0001', 'C001', '001', 101), ('LD-0001', 'C002', '002', 101)");
        }

        /// <summary>
        /// Sorts the values so that assertions compare sets of codes whatever order the query
        /// returns rows in.
        /// </summary>
        private static string[] Column(DataTable toRows, string tcColumn) => Db.Column(toRows, tcColumn).OrderBy(c => c).ToArray();

        // A Sub-H.O. login over branches 001 and 002 whose client list holds C001 and C002.
        private static Velmera.ldclasslibrary SubHoLogin()
        {
            // The trailing single-space entry is kept in both arrays; a later step in the first
            // test drops both blanks and expects the same codes.
            var loSession = Db.SubHoLogin(new[] { "001", "002", " " });
            // Client filter 1 together with gaSubbranchclient is what keeps C003 out, even though
            // C003 sits in branch 002, which this session covers.
            loSession.gnClientfilter = 1;
            loSession.gaSubbranchclient = new[] { "C001", "C002", " " };
            return loSession;
        }

        [Fact]
        public void GetAccountlisttable_BySelectionWithTheBranchAndClientFilters()
        {
            var loSession = Db.Login(tcBranchid: "");
            // With an empty branch id, the Sauda.Vallan=101 condition leaves the two clients that
            // have a settlement-101 sauda row.
            Assert.Equal(new[] { "C001", "C002" }, Column(moAldeRia.getAccountlisttable(1, 1, "", "", " and Sauda.Vallan=101 ", "", loSession), "Oowncode"));
            // After the two-row result, the session message is expected to read 99~2.
            Assert.Equal("99~2", loSession.gcErrormessage);
            // Selection 5 with no condition returns all three In clients, including inactive C003,
            // but not F001.
            Assert.Equal(new[] { "C001", "C002", "C003" }, Column(moAldeRia.getAccountlisttable(5, 1, "", "", "", "", loSession), "Oowncode"));
            // Selection 7 exposes ChargeInterest, which was seeded 'Y' for C001.
            Assert.Equal(new[] { "Y" }, Column(moAldeRia.getAccountlisttable(7, 1, "", "", " and Cldetail.Oowncode='C001' ", "", loSession), "ChargeInterest"));

            loSession = Db.Login(tcBranchid: "T002");
            // Branch T002 limits selections 5 and 17 to the branch 002 clients C002 and C003,
            // while selection 1 returns only C002.
            Assert.Equal(new[] { "C002", "C003" }, Column(moAldeRia.getAccountlisttable(5, 1, "", "", "", "", loSession), "Oowncode"));
            Assert.Equal(new[] { "C002" }, Column(moAldeRia.getAccountlisttable(1, 1, "", "", "", "", loSession), "Oowncode"));
            Assert.Equal(new[] { "C002", "C003" }, Column(moAldeRia.getAccountlisttable(17, 1, "", "", "", "", loSession), "Oowncode"));

            loSession = SubHoLogin();
            // Under the Sub-H.O. session, C001 comes in through branch 001 and C003 is dropped by
            // the client list.
            Assert.Equal(new[] { "C001", "C002" }, Column(moAldeRia.getAccountlisttable(6, 1, "", "", "", "", loSession), "Oowncode"));
            Assert.Equal(new[] { "C001", "C002" }, Column(moAldeRia.getAccountlisttable(17, 1, "", "", "", "", loSession), "Oowncode"));
            // Replacing both arrays with versions that lack the blank entry must not change the
            // result for selection 6 or for getClientlisttable selection 1.
            loSession.gaSubbranchho = new[] { "001", "002" };
            loSession.gaSubbranchclient = new[] { "C001", "C002" };
            Assert.Equal(new[] { "C001", "C002" }, Column(moAldeRia.getAccountlisttable(6, 1, "", "", "", "", loSession), "Oowncode"));
            Assert.Equal(new[] { "C001", "C002" }, Column(moAldeRia.getClientlisttable(1, 1, "", "", "", "", "", loSession), "Oowncode"));

            // With the session's connection closed beforehand, the call returns null and the
            // message names the missing active connection.
            loSession.gcConn.Close();
            Assert.Null(moAldeRia.getAccountlisttable(5, 1, "", "", "", "", loSession));
            Assert.Equal("01~Active Connection not Established. Establish using Initconnection method Active Connection Problem", loSession.gcErrormessage);
        }

        [Fact]
        public void GetClientlisttable_BySelectionWithRownumMinusAndTheSubHoFilters()
        {
            // Seeds digital-report, fintable, internet-trading, accountgensub and cldp rows that
            // give the numbered selections below different subsets of C001 and C002.
            Db.Exec("insert into tbldigitalreports (cfirmnumber, cclientcode, nstatus, nbouncestatus) values ('LD-0001', 'C001', 3, 0), ('LD-0001', 'C002', 4, 0), ('LD-0001', 'C002', 2, 0)",
                    "truncate accountgensub, tblfintable", "insert into tblfintable (cfirmnumber, cclientcode, cbranchcode) values ('LD-0001', 'C002', '002')",
                    "update cldetail set cinternettradingclient = 'Y' where oowncode in ('C001', 'C002')",
                    "insert into accountgensub (firmnumber, oowncode, ninternetsoftware) values ('LD-0001', 'C001', 1), ('LD-0001', 'C002', 0)",
                    "truncate cldp", "insert into cldp (firmnumber, oowncode, cfirmbenificiary) values ('LD-0001', 'C001', 'N'), ('LD-0001', 'C002', 'Y')");
            var loSession = Db.Login(tcBranchid: "");

            // Selection 1 ordered by OOWNCODE returns the three In clients; F001, whose code is
            // Fa, is left out.
            Assert.Equal(new[] { "C001", "C002", "C003" }, Column(moAldeRia.getClientlisttable(1, 1, "", "OOWNCODE", "", "", "", loSession), "Oowncode"));
            // Selections 3 and -3 both return only F001.
            Assert.Equal(new[] { "F001" }, Column(moAldeRia.getClientlisttable(3, 1, "", "", "", "", "", loSession), "Oowncode"));
            Assert.Equal(new[] { "F001" }, Column(moAldeRia.getClientlisttable(-3, 1, "", "", "", "", "", loSession), "Oowncode"));
            // Selection 50 ordered by FIBSACCT returns one row, while selection 52 returns four
            // rows, as many as the seeded ldfibs codes.
            Assert.Single(moAldeRia.getClientlisttable(50, 1, "", "FIBSACCT", "", "", "", loSession).Rows);
            Assert.Equal(4, moAldeRia.getClientlisttable(52, 1, "", "", "", "", "", loSession).Rows.Count);
            // The expected codes for selections 71, 26, 18, 68 and 501 pin each subset, so a
            // change in how any of them filters shows up here.
            Assert.Equal(new[] { "C001" }, Column(moAldeRia.getClientlisttable(71, 1, "", "", "", "", "", loSession), "Oowncode"));
            Assert.Equal(new[] { "C001", "C002" }, Column(moAldeRia.getClientlisttable(26, 1, "", "", "", "", "", loSession), "Oowncode"));
            Assert.Equal(new[] { "C002" }, Column(moAldeRia.getClientlisttable(18, 1, "", "", "", "", "", loSession), "Oowncode"));
            Assert.Equal(new[] { "C001" }, Column(moAldeRia.getClientlisttable(68, 1, "", "", "", "", "", loSession), "Oowncode"));
            Assert.Equal(new[] { "C001" }, Column(moAldeRia.getClientlisttable(501, 1, "", "", "", "", "", loSession), "Oowncode"));
            // Selection 501 gives C001 whether or not an order column is passed.
            Assert.Equal(new[] { "C001" }, Column(moAldeRia.getClientlisttable(501, 1, "", "OOWNCODE", "", "", "", loSession), "Oowncode"));
            // C002 becomes a Bank Accounts entry with a 2024 ledger row, while C001 gets only a
            // 2024 cashrpmain row.
            Db.Exec("truncate ledger, cashrpmain", "update ldfibs set fibstype = 'Bank Accounts' where oowncode = 'C002'",
                    "insert into ledger (firmnumber, oowncode, nfinancialyear) values ('LD-0001', 'C002', 2024)",
                    "insert into cashrpmain (firmnumber, cboowncode, nfinancialyear) values ('LD-0001', 'C001', 2024)");
            // Selection 90 returns C002 with either a null or an OOWNCODE order argument, and
            // selection 89 returns C001.
            Assert.Equal(new[] { "C002" }, Column(moAldeRia.getClientlisttable(90, 1, "", null, "", "", "", loSession), "Oowncode"));
            Assert.Equal(new[] { "C002" }, Column(moAldeRia.getClientlisttable(90, 1, "", "OOWNCODE", "", "", "", loSession), "Oowncode"));
            Assert.Equal(new[] { "C001" }, Column(moAldeRia.getClientlisttable(89, 1, "", "FIBSACCT", "", "", "", loSession), "Oowncode"));
            Assert.Equal(new[] { "F001" }, Column(moAldeRia.getClientlisttable(61, 1, "", "", "", "", "", loSession), "Oowncode"));

            // Under the Sub-H.O. session, the client list again excludes C003 from selection 1.
            loSession = SubHoLogin();
            Assert.Equal(new[] { "C001", "C002" }, Column(moAldeRia.getClientlisttable(1, 1, "", "", "", "", "", loSession), "Oowncode"));
            // Narrowing gaSubbranchho to branch 002 drops C001 from selection 26.
            loSession.gaSubbranchho = new[] { "002", " " };
            Assert.Equal(new[] { "C002" }, Column(moAldeRia.getClientlisttable(26, 1, "", "", "", "", "", loSession), "Oowncode"));

            // An extra condition naming an unknown column makes the query fail; the method returns
            // null and the message starts with 01~Error Description.
            Assert.Null(moAldeRia.getClientlisttable(1, 1, "", "", " and nosuchcolumn=1 ", "", "", loSession));
            Assert.StartsWith("01~Error Description", loSession.gcErrormessage);
        }

        [Fact]
        public void GetClientbankdetails_NeedsAFilterAndJoinsTheProduct()
        {
            // C001 gets two bank rows, HDFC with broktransactionno '2' and SBI with '1', and C002
            // gets one; all use product 1, described as Equity.
            Db.Exec("insert into tblproduct (cfirmnumber, nproductcode, cproductdescription) values ('LD-0001', 1, 'Equity')",
                    "insert into clientbank (firmnumber, oowncode, bankcode, bankaccountnumber, nproductcode, broktransactionno) values ('LD-0001', 'C001', 'HDFC', '111', 1, '2'), ('LD-0001', 'C001', 'SBI', '222', 1, '1'), ('LD-0001', 'C002', 'ICICI', '333', 1, '1')");
            var loSession = Db.Login(tcBranchid: "");

            // The expected order of SBI before HDFC matches the ascending broktransactionno
            // values, and each row carries the Equity description.
            DataTable loBanks = moAldeRia.getClientbankdetails(1, 1, "", " and Clientbank.Oowncode='C001' ", "", loSession);
            Assert.Equal(new[] { "SBI", "HDFC" }, loBanks.Rows.Cast<DataRow>().Select(r => r["Bankcode"].ToString()));
            Assert.Equal("Equity", loBanks.Rows[0]["cProductdescription"]);

            // A Sub-H.O. session on branch 001 with family FAM1 still sees both of C001's bank
            // rows.
            loSession = Db.SubHoLogin(new[] { "001" }, "FAM1");
            Assert.Equal(2, moAldeRia.getClientbankdetails(1, 1, "", " and Clientbank.Oowncode='C001' ", "", loSession).Rows.Count);

            // Branch T001 sees nothing for C002, whose ldfibs branch is 002.
            loSession = Db.Login(tcBranchid: "T001");
            Assert.Empty(moAldeRia.getClientbankdetails(1, 1, "", " and Clientbank.Oowncode='C002' ", "", loSession).Rows);

            loSession = Db.Login();
            // An empty filter is refused with a null result and a message saying that a filter
            // condition is required.
            Assert.Null(moAldeRia.getClientbankdetails(1, 1, "", "", "", loSession));
            Assert.Equal("01~Filter Condition has to be passed for this Angleselection to be used", loSession.gcErrormessage);
        }

        [Fact]
        public void Branchsecurity_ListsTheFirmsBranchSecurityRows()
        {
            // Seeds one tbliebranch row for branch 001 with login allowed, tblsubbranch rows for
            // 002 (allowed) and 003 (not allowed), a tblsubcodes row under the other firm LD-0002,
            // and a tbliebrok row.
            Db.Exec("truncate tbliebrok",
                    "insert into tbliebranch (cfirmnumber, coperator, cbranchcode, callowldlogin, nfamily) values ('LD-0001', 'ldbo', '001', 'Y', 1)",
                    "insert into tblsubbranch (cfirmnumber, coperator, cbranchcode, callowldlogin) values ('LD-0001', 'ldbo', '002', 'Y'), ('LD-0001', 'ldbo', '003', 'N')",
                    "insert into tblsubcodes (cfirmnumber, coperator, caccountcode) values ('LD-0002', 'ldbo', 'FAM1')",
                    "insert into tbliebrok (cfirmnumber, coperator, cbrokcode, cbrokyesno) values ('LD-0001', 'ldbo', 'BRK', 'Y')");
            var loSession = Db.Login();

            DataTable loRows = moAldeRia.Branchsecurity("LD-0001", "ldbo", loSession);

            // Three rows come back for firm LD-0001 and operator ldbo, in a table named
            // Branchsecuritydetails.
            Assert.Equal(3, loRows.Rows.Count);
            Assert.Equal("Branchsecuritydetails", loRows.TableName);
            // The Branchlogin 'Y' row shows Viewdetail Family and the current process id; once
            // empty codes are mapped to a space, the branch codes are two blanks and 002.
            DataRow loBranch = loRows.Select("Branchlogin='Y'")[0];
            Assert.Equal(("Family", System.Diagnostics.Process.GetCurrentProcess().Id.ToString()), (loBranch["Viewdetail"].ToString(), loBranch["nProcessid"].ToString()));
            Assert.Equal(new[] { " ", " ", "002" }, Column(loRows, "cBranchcode").Select(c => c == "" ? " " : c).ToArray());
            // The method is expected to leave the session's connection closed.
            Assert.Equal(ConnectionState.Closed, loSession.gcConn.State);
        }
    }
}
