/*
 * Exercises the bill, delivery, demat, service-tax and holding queries of AldeRia.ldclasslibrary
 * against seeded firm LD-0001 data for settlement 101 of the NSE N group. The constructor reseeds
 * the tables before each test. The tests take sessions with an empty branch id, a branch id such
 * as T002, or a Sub-H.O. branch list, and check that narrowing by branch or family leaves only the
 * matching client. Expected totals are worked from the seeded amounts, and failure cases expect a
 * null result with an 01~ message in gcErrormessage.
 */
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

        /// <summary>
        /// Runs before every test, because xUnit creates a fresh instance each time; the Database
        /// collection keeps these tests from overlapping on the shared tables.
        /// </summary>
        public BillsTests()
        {
            Db.LoginRows();
            // C001 (branch 001) gets a 1000 debit bill with a 100 debit margin and a 300 ledger
            // debit. C002 (branch 002) gets a 500 credit bill and a 200 ledger credit, all on
            // settlement 101 and product 1. Only C001 has a mobile number, and report code 1 has
            // the SMS header, body and footer templates, with firm short name ALPHA.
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

            // The Documentsheet output with the settlement condition yields one row per client, in
            // code order.
            DataTable loSheet = moAldeRia.Billsummary("", 1, "", 0, (int)Velmera.ldclasslibrary.Specifiedoutput.Documentsheet, " and Billsum.Vallan=101 ", "", ldDay, loSession, 0, ldDay);

            Assert.Equal(new[] { "C001", "C002" }, loSheet.Rows.Cast<DataRow>().Select(r => r["Oowncode"].ToString()));
            DataRow loAsha = loSheet.Rows[0];
            // For C001 the ledger balance is the 300 ledger debit, and the final amount 1100
            // equals the 1000 bill debit plus the 100 debit margin.
            Assert.Equal((300m, 1100m), ((decimal)loAsha["nLedbalance"], (decimal)loAsha["nFinalamount"]));
            // In the expected texts, %8 is filled by the client code, %1 by the exchange, %3 by
            // the settlement, %4 by the bill amount with Dr or Cr, %11 by the ledger balance and
            // %10 by the firm short name, with %0A between header and body.
            Assert.Equal("Dear C001%0ANSE 101 bill 1000 Dr  Bal 300 Dr  - ALPHA", loAsha["cSmsmessage"]);
            Assert.Equal("Dear C002%0ANSE 101 bill 500 Cr  Bal 200 Cr - ALPHA", loSheet.Rows[1]["cSmsmessage"]);
            // After the two-client sheet, the message is expected to be 99~2.
            Assert.Equal("99~2", loSession.gcErrormessage);

            // With the body template blanked, each message is instead expected to begin with BO :
            // followed by the client code.
            Db.Exec("update tblsmsmessagelookup set csmsmessage = ' '");
            loSession = Db.Login(tcBranchid: "");
            loSheet = moAldeRia.Billsummary("", 1, "", 0, (int)Velmera.ldclasslibrary.Specifiedoutput.Documentsheet, " and Billsum.Vallan=101 ", "", ldDay, loSession, 0, ldDay);
            Assert.Equal(new[] { "BO : C001", "BO : C002" }, loSheet.Rows.Cast<DataRow>().Select(r => r["cSmsmessage"].ToString().Substring(0, 9)));
        }

        [Fact]
        public void Billsummary_SheetOnlyTheBranchFilterAndItsRefusals()
        {
            var ldDay = new DateTime(2024, 6, 3);
            var loSession = Db.Login(tcBranchid: "T002");
            // Sheetonly under branch T002 returns only C002.
            DataTable loSheet = moAldeRia.Billsummary("", 1, "", 0, (int)Velmera.ldclasslibrary.Specifiedoutput.Sheetonly, " and Billsum.Vallan=101 ", "", ldDay, loSession, 0, ldDay);
            Assert.Equal(new[] { "C002" }, loSheet.Rows.Cast<DataRow>().Select(r => r["Oowncode"].ToString()));
            // Moving C002 into family FAM2 lets a Sub-H.O. session on branch 002 with that family
            // see C002.
            Db.Exec("update ldfibs set family = 'FAM2' where oowncode = 'C002'");
            loSession = Db.SubHoLogin(new[] { "002" }, "FAM2");
            loSheet = moAldeRia.Billsummary("", 1, "", 0, (int)Velmera.ldclasslibrary.Specifiedoutput.Sheetonly, " and Billsum.Vallan=101 ", "", ldDay, loSession, 0, ldDay);
            Assert.Equal(new[] { "C002" }, loSheet.Rows.Cast<DataRow>().Select(r => r["Oowncode"].ToString()));

            // Marking every ledger row special and giving C002 a birth date prepares the variant
            // that passes 1 as the fourth argument together with a ledger condition.
            Db.Exec("update ledger set special = 'Y'", "insert into tblclientuccdetail (cfirmnumber, cclientcode, ddateofbirth) values ('LD-0001', 'C002', '1990-01-01')");
            loSession = Db.Login(tcBranchid: "");
            DataTable loWithJv = moAldeRia.Billsummary("", 1, "", 1, (int)Velmera.ldclasslibrary.Specifiedoutput.Bothsheetandsms, " and Billsum.Vallan=101 ", " and Ledger.Vallan=101 ", ldDay, loSession, 0, ldDay);
            // In that variant, ledger amounts add to the bill amounts: C001's debit is 1000 + 300
            // = 1300 and C002's credit is 500 + 200 = 700, while C002's debit stays 0.
            Assert.Equal((1300m, 0m), ((decimal)loWithJv.Rows[0]["Billdamount"], (decimal)loWithJv.Rows[1]["Billdamount"]));
            Assert.Equal(700m, loWithJv.Rows[1]["Billcamount"]);
            // Only a lower bound is checked: a 1990-01-01 birth date gives an age of at least 34
            // for any run in 2024 or later.
            Assert.True(Convert.ToInt32(loWithJv.Rows[1]["nAge"]) >= 34);
            // A third, all-zero bill gives C001 more than one bill row; under both outputs each
            // C001 row must still report the 300 exchange ledger balance.
            Db.Exec("insert into billsum (firmnumber, code, exchcode, egroup, vallan, brcode, billnumber, billdamount, billcamount, drmargin, crmargin, nproductcode) values ('LD-0001', 'C001', 'NSE', 'N', 101, '001', 3, 0, 0, 0, 0, 1)");
            foreach (var leOutput in new[] { Velmera.ldclasslibrary.Specifiedoutput.Bothsheetandsms, Velmera.ldclasslibrary.Specifiedoutput.Sheetonly })
            {
                loSession = Db.Login(tcBranchid: "");
                DataRow[] laAsha = moAldeRia.Billsummary("", 1, "", 1, (int)leOutput, " and Billsum.Vallan=101 ", " and Ledger.Vallan=101 ", ldDay, loSession, 0, ldDay).Select("Oowncode='C001'");
                Assert.NotEmpty(laAsha);
                Assert.All(laAsha, r => Assert.Equal(300m, r["nExchledbalance"]));
            }

            loSession = Db.Login();
            // An empty settlement condition is refused with a null result, and the connection is
            // expected to be closed afterward.
            Assert.Null(moAldeRia.Billsummary("", 1, "", 0, 0, "", "", ldDay, loSession, 0, ldDay));
            Assert.Equal("01~Settlement filter cannot be Left Empty.", loSession.gcErrormessage);
            Assert.Equal(ConnectionState.Closed, loSession.gcConn.State);

            // With the SMS lookup table emptied, the call also returns null, and the message names
            // the empty table.
            Db.Exec("truncate tblsmsmessagelookup");
            loSession = Db.Login();
            Assert.Null(moAldeRia.Billsummary("", 1, "", 0, 0, " and Billsum.Vallan=101 ", "", ldDay, loSession, 0, ldDay));
            Assert.Equal("01~SMS Message Lookup Table has no rows.", loSession.gcErrormessage);
        }

        [Fact]
        public void GetBillsummaryInformation_BySettlementRangeWithTheProductWhereThereIsOne()
        {
            // Settlement 101 gets open and close dates of 3 and 4 June, product 1 gets the Equity
            // description, and C002's bill moves to product 9, which has no tblproduct row.
            Db.Exec("update settle set op_date = '2024-06-03', cl_date = '2024-06-04'",
                    "insert into tblproduct (cfirmnumber, nproductcode, cproductdescription) values ('LD-0001', 1, 'Equity')",
                    "update billsum set nproductcode = 9 where code = 'C002'");
            var loSession = Db.Login(tcBranchid: "");
            var ldStart = new DateTime(2024, 6, 1);
            var ldEnd = new DateTime(2024, 6, 30);

            // The Billsum.Billdamount>0 condition leaves only C001, the sole client with a bill
            // debit.
            Assert.Equal(new[] { "C001" }, moAldeRia.getBillsummaryInformation(0, "NSE", 0, "N", 101, 101, 1, 1, "", "", " and Billsum.Billdamount>0 ", loSession, ldStart, ldEnd).Rows.Cast<DataRow>().Select(r => r["Code"].ToString()));
            // Selection 12 over settlements 100 to 102 returns both bills; C002's description is
            // DBNull because product 9 has no row, yet the bill is still returned.
            DataTable loWithProduct = moAldeRia.getBillsummaryInformation(0, "NSE", 0, "N", 100, 102, 12, 1, "", "", "", loSession, ldStart, ldEnd);
            Assert.Equal(new object[] { "Equity", DBNull.Value }, loWithProduct.Rows.Cast<DataRow>().Select(r => r["cProductdescription"]));
            // Selection 4 with empty exchange and group depends on the date window: 1 to 30 June
            // covers the 3–4 June settlement and returns both bills, while a window of only 30
            // June returns none.
            Assert.Equal(2, moAldeRia.getBillsummaryInformation(1, "", 1, "", 0, 0, 4, 1, "", "", "", loSession, ldStart, ldEnd).Rows.Count);
            Assert.Empty(moAldeRia.getBillsummaryInformation(1, "", 1, "", 0, 0, 4, 1, "", "", "", loSession, ldEnd, ldEnd).Rows);

            // Branch T002 restricts selections 6, 5 and -9 to C002.
            loSession = Db.Login(tcBranchid: "T002");
            Assert.Equal(new[] { "C002" }, moAldeRia.getBillsummaryInformation(0, "NSE", 0, "N", 101, 101, 6, 1, "", "", "", loSession, ldStart, ldEnd).Rows.Cast<DataRow>().Select(r => r["Oowncode"].ToString()));
            Assert.Equal(new[] { "C002" }, moAldeRia.getBillsummaryInformation(0, "NSE", 0, "N", 101, 101, 5, 1, "", "", "", loSession, ldStart, ldEnd).Rows.Cast<DataRow>().Select(r => r["Oowncode"].ToString()));
            Assert.Equal(new[] { "C002" }, moAldeRia.getBillsummaryInformation(0, "NSE", 0, "N", 101, 101, -9, 1, "", "", "", loSession, ldStart, ldEnd).Rows.Cast<DataRow>().Select(r => r["Code"].ToString()));
        }

        [Fact]
        public void GetActualdeliverydetails_ForASettlementOrARange()
        {
            // Seeds three delivery rows: C001 with 10 shares in settlement 101, and C002 with -5
            // in 102 and 0 in 103.
            Db.Exec("truncate actualdel",
                    "insert into actualdel (firmnumber, exchange, booktype, vallan, code, compcode, quantity, brcode) values " +
                    "('LD-0001', 'NSE', 'N', 101, 'C001', 'S1', 10, '001'), ('LD-0001', 'NSE', 'N', 102, 'C002', 'S1', -5, '002'), ('LD-0001', 'NSE', 'N', 103, 'C002', 'S1', 0, '002')");
            var loSession = Db.Login(tcBranchid: "");

            // Selection 1 for settlement 101 returns only C001.
            Assert.Equal(new[] { "C001" }, moAldeRia.getActualdeliverydetails(0, "NSE", 0, "N", 101, 101, 1, 1, "", "", "", loSession).Rows.Cast<DataRow>().Select(r => r["Code"].ToString()));
            // Selection 2 over settlements 100 to 103 returns two of the three rows. The
            // branch-002 cases below show a single C002 row, and selection 1001 with Vallan>101
            // returns only 102, so the zero-quantity row for 103 is the one left out.
            Assert.Equal(2, moAldeRia.getActualdeliverydetails(1, "", 1, "", 100, 103, 2, 1, "", "", "", loSession).Rows.Count);
            Assert.Equal(new[] { "102" }, moAldeRia.getActualdeliverydetails(0, "", 0, "", 0, 0, 1001, 1, "", "", " and Actualdel.Vallan>101 ", loSession).Rows.Cast<DataRow>().Select(r => r["Vallan"].ToString()));

            // Branch T002 and a Sub-H.O. session on branch 002 both narrow the range to C002.
            loSession = Db.Login(tcBranchid: "T002");
            Assert.Equal(new[] { "C002" }, moAldeRia.getActualdeliverydetails(1, "", 1, "", 100, 103, 2, 1, "", "", "", loSession).Rows.Cast<DataRow>().Select(r => r["Code"].ToString()));
            loSession = Db.SubHoLogin(new[] { "002" });
            Assert.Equal(new[] { "C002" }, moAldeRia.getActualdeliverydetails(1, "", 1, "", 100, 103, 2, 1, "", "", "", loSession).Rows.Cast<DataRow>().Select(r => r["Code"].ToString()));
        }

        [Fact]
        public void Demattransaction_ClassifiesTransfersWithTheirDirectClient()
        {
            Db.Exec("truncate demat, directclient, company",
                    "insert into company (firmnumber, oowncode, fibsacct) values ('LD-0001', 'S1', 'Infosys')",
                    "insert into directclient (firmnumber, oowncode, fibsacct) values ('LD-0001', 'D1', 'Direct One')",
                    "insert into demat (firmnumber, clientocode, exchcode, egroup, vallan, compcode, transferdate, dtoftran, recqty, givqty, transferflag, newtransaction, noriginatedfrom, dirclint, brcode, trfvallan) values " +
                    "('LD-0001', 'C001', 'NSE', 'N', 101, 'S1', '2024-06-03', '2024-06-03', 0, 10, 'Y', 0, 0, 'D1', '001', 0), " +
                    "('LD-0001', 'C002', 'NSE', 'N', 101, 'S1', '2024-06-03', '2024-06-03', 5, 0, 'I', 0, 0, null, '002', 0), " +
                    "('LD-0001', 'C002', 'NSE', 'N', 101, 'S1', '2024-06-03', '2024-06-03', 5, 0, 'N', 0, 0, null, '002', 0)");
            var loSession = Db.Login(tcBranchid: "");
            var ldDay = new DateTime(2024, 6, 3);

            DataTable loRows = moAldeRia.demattransaction(0, "NSE", 0, "N", 101, 101, 0, 4, 1, "", "", "", "", ldDay, ldDay, "", 0, loSession);
            // Only two of the three rows come back, one per client, in code order.
            Assert.Equal(new[] { "C001", "C002" }, loRows.Rows.Cast<DataRow>().Select(r => r["Oowncode"].ToString()));
            // The C001 row carries the direct client's name and type 1, and the C002 row has type
            // 2.
            Assert.Equal(("Direct One", 1, 2), (loRows.Rows[0]["Dirname"].ToString(), Convert.ToInt32(loRows.Rows[0]["nDemattype"]), Convert.ToInt32(loRows.Rows[1]["nDemattype"])));

            loSession = Db.Login(tcBranchid: "");
            // The Outward argument keeps a single row.
            Assert.Single(moAldeRia.demattransaction(0, "NSE", 0, "N", 101, 101, 0, 4, 1, "", "", "", "", ldDay, ldDay, "Outward", 0, loSession).Rows);
            // Setting trfvallan to null on every row leaves the two-row result unchanged.
            Db.Exec("update demat set trfvallan = null");
            loSession = Db.Login(tcBranchid: "");
            Assert.Equal(2, moAldeRia.demattransaction(0, "NSE", 0, "N", 101, 101, 0, 4, 1, "", "", "", "", ldDay, ldDay, "", 0, loSession).Rows.Count);
            Db.Exec("update ldfibs set family = 'FAM2' where oowncode = 'C002'");
            // With C002 in FAM2, a Sub-H.O. session on branch 002 with that family sees only C002.
            loSession = Db.SubHoLogin(new[] { "002" }, "FAM2");
            Assert.Equal(new[] { "C002" }, moAldeRia.demattransaction(0, "NSE", 0, "N", 101, 101, 0, 4, 1, "", "", "", "", ldDay, ldDay, "", 0, loSession).Rows.Cast<DataRow>().Select(r => r["Oowncode"].ToString()));
            loSession = Db.Login(tcBranchid: "");
            // Selection 5 for a day with no transfers returns null with the no-details message.
            Assert.Null(moAldeRia.demattransaction(0, "NSE", 0, "N", 101, 101, 0, 5, 1, "", "", "", "", ldDay.AddDays(1), ldDay.AddDays(1), "", 0, loSession));
            Assert.Equal("01~ No Details Exist for Criteria Selected", loSession.gcErrormessage);
        }

        [Fact]
        public void GetServicetaxPayable_SumsBrokerageAndChargesWithTheirTaxes()
        {
            // Seeds one buy of 10 at market 100 and final rate 110, TXN and SEBI inclusive charges
            // of 7 and 3, a TXN bill charge of quantity 2 at 4, and an 18 service-tax rate for NSE
            // in 20242025.
            Db.Exec("truncate sauda, fosauda, billinclusivecharges, billcharges, tblexchangeparameters",
                    "insert into tblexchangeparameters (cfirmnumber, cfayear, cexchangecode, nservicetax) values ('LD-0001', '20242025', 'NSE', 18)",
                    "insert into sauda (firmnumber, oowncode, exchcode, dtoftran, orignalno, parentbroker, buysell, saudatype, quantity, market, final_rat1, oldrate, brokpercontract) values " +
                    "('LD-0001', 'C001', 'NSE', '2024-06-03', 0, 'N', 'B', 'N', 10, 100, 110, 0, 0)",
                    "insert into billinclusivecharges (firmnumber, oowncode, exchcode, dtoftran, cchargecode, ntotalamount) values ('LD-0001', 'C001', 'NSE', '2024-06-03', 'TXN', 7), ('LD-0001', 'C001', 'NSE', '2024-06-03', 'SEBI', 3)",
                    "insert into billcharges (firmnumber, oowncode, exchcode, dtoftran, compcode, quantity, market) values ('LD-0001', 'C001', 'NSE', '2024-06-03', 'TXN', 2, 4)");
            var loSession = Db.Login();
            var ldDay = new DateTime(2024, 6, 3);

            // With flag Y, brokerage 100 equals 10 × (110 − 100), the 7 and 3 come from the
            // inclusive charges, and the tax 18 is 18 percent of the 100 brokerage.
            DataRow loRow = moAldeRia.getServicetaxPayable(ldDay, ldDay, "Y", "TXN,", "SEBI,", "LD-0001,", "20242025", loSession).Rows[0];
            Assert.Equal((100m, 7m, 3m, 18m, 2m, 1m), ((decimal)loRow["nBrokerage"], (decimal)loRow["nTxncharge"], (decimal)loRow["nSebifees"],
                (decimal)loRow["nStax"], (decimal)loRow["nEdcess"], (decimal)loRow["nShe"]));
            loSession = Db.Login();
            // With flag N the transaction charge is expected to be 8, which equals the bill
            // charge's 2 × 4 rather than the inclusive 7.
            Assert.Equal(8m, moAldeRia.getServicetaxPayable(ldDay, ldDay, "N", "TXN,", "SEBI,", "LD-0001,", "20242025", loSession).Rows[0]["nTxncharge"]);
            loSession = Db.Login();
            // An empty transaction-charge code list gives 0 for that charge, while the SEBI fee
            // stays 3.
            loRow = moAldeRia.getServicetaxPayable(ldDay, ldDay, "Y", "", "SEBI,", "LD-0001,", "20242025", loSession).Rows[0];
            Assert.Equal((0m, 3m), ((decimal)loRow["nTxncharge"], (decimal)loRow["nSebifees"]));
        }

        [Fact]
        public void Beneficiaryholding_HoldsUpToTheDateAtTheClientsHaircutOrTheScripsFactor()
        {
            // S1 has value factor 0.5 and S2 has 0.8, C001 has a 0.25 haircut on S1 only, and only
            // S1 has a 3 June price of 100. The demat rows record givqty 10 of S1 on 1 June and 4
            // of S2 on 2 June, and a receipt of 3 of S1 on 5 June, after the holding date.
            Db.Exec("truncate demat, company, tblbenmaster, markethistory, tblclispecval",
                    "insert into company (firmnumber, oowncode, fibsacct, nvalfactor) values ('LD-0001', 'S1', 'Infosys', 0.5), ('LD-0001', 'S2', 'Acme', 0.8)",
                    "insert into tblbenmaster (cfirmnumber, cbendpid, cbendpcode) values ('LD-0001', 'IN300', 'B1')",
                    "insert into cldetail (firmnumber, oowncode, ceconfirmation) values ('LD-0001', 'C001', 'Y')",
                    "insert into markethistory (firmnumber, code, dtoftran, market) values ('LD-0001', 'S1', '2024-06-03', 100)",
                    "insert into tblclispecval (cfirmnumber, cclientcode, cscripcode, nhaircut) values ('LD-0001', 'C001', 'S1', 0.25)",
                    "insert into demat (firmnumber, clientocode, exchcode, compcode, dpid, dpcode, transferdate, givqty, recqty, brcode) values " +
                    "('LD-0001', 'C001', 'NSE', 'S1', 'IN300', 'B1', '2024-06-01', 10, 0, '001'), ('LD-0001', 'C001', 'NSE', 'S2', 'IN300', 'B1', '2024-06-02', 4, 0, '001'), " +
                    "('LD-0001', 'C001', 'NSE', 'S1', 'IN300', 'B1', '2024-06-05', 0, 3, '001')");
            var loSession = Db.Login(tcBranchid: "");
            var ldDay = new DateTime(2024, 6, 3);

            DataTable loHolding = moAldeRia.beneficiaryholding(1, 8, "", "", ldDay, "", "", "", 0, "NSE,BSE", "", 0, "", ldDay, ldDay, loSession, 1);
            // Rows come back in scrip-name order.
            Assert.Equal(new[] { "Acme", "Infosys" }, loHolding.Rows.Cast<DataRow>().Select(r => r["Scripname"].ToString()));
            // Acme has no price row, so its market value is 0, and it keeps its own 0.8 factor.
            Assert.Equal((0m, 0.8m), ((decimal)loHolding.Rows[0]["nMarketvalue"], (decimal)loHolding.Rows[0]["nValfactor"]));
            // Infosys holds 10 because the 5 June row falls after the date; its value is 10 × 100
            // = 1000, and the factor value 250 applies C001's 0.25 haircut rather than the scrip's
            // 0.5.
            Assert.Equal((10m, 1000m, 250m), ((decimal)loHolding.Rows[1]["Quantity"], (decimal)loHolding.Rows[1]["nMarketvalue"], (decimal)loHolding.Rows[1]["nFactorvalue"]));

            // A Sub-H.O. session on branch 001 sees both scrips.
            loSession = Db.SubHoLogin(new[] { "001" });
            Assert.Equal(2, moAldeRia.beneficiaryholding(1, 8, "", "", ldDay, "", "", "", 0, "NSE,BSE", "", 0, "", ldDay, ldDay, loSession, 1).Rows.Count);

            loSession = Db.Login(tcBranchid: "T002");
            // Branch T002, with changed flag arguments and no exchange list, finds nothing and
            // returns null with the period message.
            Assert.Null(moAldeRia.beneficiaryholding(1, 8, "", "", ldDay, "", "", "", 1, "", "", 0, "", ldDay, ldDay, loSession, 0));
            Assert.Equal("01~No Details exist for the Period Selected by You.", loSession.gcErrormessage);
        }
    }
}
