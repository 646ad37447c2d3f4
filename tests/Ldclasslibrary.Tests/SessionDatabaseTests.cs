/*
 * Runs the session's own database calls against seeded tables. Each fact resets the tables it
 * reads with Db.Exec, takes a session from Db.Login and checks both the returned table and the
 * gcErrormessage left behind. Success messages start with "99~". Several calls report trouble
 * through an "01~" message and a null, zero or empty result instead of an exception. Some calls
 * close the session's connection when they finish, so the facts log in again before the next call.
 */
using System;
using System.Data;
using System.Linq;
using Xunit;

namespace Ldclasslibrary.Tests
{
    // The session's own calls that read or write the database.
    [Collection("Database")]
    public class SessionDatabaseTests
    {
        /// <summary>
        /// Runs before each fact, since xUnit constructs the class once per test.
        /// </summary>
        public SessionDatabaseTests() => Db.LoginRows();

        [Fact]
        public void SetUserImportFilesstat_StoresTheRowWithTheSessionsUserAndAddressAndReturnsItsRowid()
        {
            // The stored row is found again by the row id the call returns.
            Db.Exec("truncate tbluserimportfilesstat");
            var loSession = Db.Login();

            // 1000 and 985 are passed, and the stored failure count is their difference, 1000 −
            // 985 = 15.
            string lcResult = loSession.setUserImportFilesstat(new DateTime(2024, 6, 3, 15, 0, 0), "TRD", "trades.csv", "NSE", "N", 42,
                1000, 985, 2048, new DateTime(2024, 6, 3, 9, 30, 15));

            // The result is "99~" followed by the new row's id, which begins with "(".
            // Substring(3) strips the prefix before the id goes into the query.
            Assert.StartsWith("99~(", lcResult);
            DataTable loRow = loSession.Ld_Datatable("Select cUsername, cMachineip, nFailure, dTransactiondate, dFiledate From tblUserImportFilesstat Where Rowid = '"
                + lcResult.Substring(3) + "'");
            // User name and machine address are taken from the session, not from the arguments,
            // and the address is the loopback one.
            Assert.Equal("LDBO", loRow.Rows[0]["cUsername"]);
            Assert.Equal("127.0.0.1", loRow.Rows[0]["cMachineip"]);
            Assert.Equal(15m, loRow.Rows[0]["nFailure"]);
            // The transaction date keeps only the day, while the file date keeps its time to the
            // second.
            Assert.Equal(new DateTime(2024, 6, 3), loRow.Rows[0]["dTransactiondate"]);
            Assert.Equal(new DateTime(2024, 6, 3, 9, 30, 15), loRow.Rows[0]["dFiledate"]);
        }

        [Fact]
        public void ClientSecurity_RemovesTheClientsTheUserMayNotReach()
        {
            // Operator ldbo has access rows for C001 and C002 with different flags, and C003
            // belongs to another operator.
            Db.Exec("truncate tblclientaccess",
                    "insert into tblclientaccess (cfirmnumber, coperator, cclientcode, cadddetails, ceditdetails, cdeletedetails, cviewdetails) values ('LD-0001', 'ldbo', 'C001', 'Y', 'N', 'N', 'Y'), ('LD-0001', 'ldbo', 'C002', 'N', 'N', 'N', 'Y'), ('LD-0001', 'other', 'C003', 'Y', 'Y', 'Y', 'Y')");
            // The caller's table comes from Ld_Datatable: its rows are added and never accepted.
            DataTable Clients() => Db.Login().Ld_Datatable("Select distinct cClientcode From tblClientaccess Order By cClientcode");
            DataTable loClients = Clients();
            var loSession = Db.Login();

            // The passed table is filtered in place as well as returned: rows of clients the
            // operator may not reach are deleted from it.
            DataTable loAllowed = loSession.ClientSecurity(loClients, 1, 1, "", 1, "cClientcode", false, 1, "");

            // With 1 as the eighth argument only C001 stays, and "99~1" carries the count kept.
            Assert.Equal(new[] { "C001" }, loAllowed.Rows.Cast<DataRow>().Select(r => r["cClientcode"].ToString()));
            // Select() on the caller's own table shows the same single client, so the deletion
            // happened on the passed table.
            Assert.Equal(new[] { "C001" }, loClients.Select().Select(r => r["cClientcode"].ToString()));
            Assert.Equal("99~1", loSession.gcErrormessage);

            loClients = Clients();
            // With 4 in that position, both of this operator's clients stay and the other
            // operator's C003 is still removed.
            Assert.Equal(2, loSession.ClientSecurity(loClients, 1, 1, "", 1, "cClientcode", false, 4, "").Rows.Count);
            Assert.Equal(2, loClients.Select().Length);
            // A single row whose client code is null.
            loClients = Db.Login().Ld_Datatable("Select null as cClientcode From dual");
            // With 2 as the third argument that row is kept, and its code is rewritten to a value
            // starting with "~".
            Assert.Single(loSession.ClientSecurity(loClients, 1, 2, "", 1, "cClientcode", false, 1, "").Rows);
            Assert.StartsWith("~", loClients.Rows[0]["cClientcode"].ToString());
            // Closing the connection by hand makes the next call return null with the connection
            // message.
            loSession.gcConn.Close();
            Assert.Null(loSession.ClientSecurity(loClients, 1, 1, "", 1, "cClientcode", false, 4, ""));
            Assert.StartsWith("01~Active Connection not Established", loSession.gcErrormessage);
        }

        [Fact]
        public void Closingmarketrate_GivesTheDaysRatesForCashAndDerivatives()
        {
            // The first scrip has two rows, one scrip is an option with a strike and type CE, and
            // one row belongs to firm LD-0002.
            Db.Exec("truncate market",
                    "insert into market (firmnumber, code, market, strikeprice, optiontype, noptmethod, nhighprice, nlowprice) values " +
                    "('LD-0001', 'INFY', 1500, 0, '', 0, 1510, 1490), ('LD-0001', 'INFY', 1505, 0, '', 0, 1520, 1480), " +
                    "('LD-0001', 'NIFTY', 120, 22000, 'CE', 1, 130, 110), ('LD-0002', 'TCS', 3500, 0, '', 0, 3600, 3400)");
            var loSession = Db.Login();

            // Without derivatives, only the two non-option scrips come back, including the LD-0002
            // one, so this call does not filter by firm.
            DataTable loCash = loSession.Closingmarketrate(1, false, 1);
            Assert.Equal(new[] { "INFY", "TCS" }, loCash.Rows.Cast<DataRow>().Select(r => r["cScripcode"].ToString()));
            // The first scrip's two rows fold into one, with market rate 1505, high 1520 and low
            // 1480, the values of its second row.
            Assert.Equal((1505m, 1520m, 1480m), ((decimal)loCash.Rows[0]["nMarketrate"], (decimal)loCash.Rows[0]["nHighprice"], (decimal)loCash.Rows[0]["nLowprice"]));
            // The call closes the connection, so a fresh login precedes each later call.
            Assert.Equal(ConnectionState.Closed, loSession.gcConn.State);

            loSession = Db.Login();
            // With derivatives the option row is added, three rows in all, and its option type is
            // kept.
            DataTable loOptions = loSession.Closingmarketrate(1, true, 2);
            Assert.Equal(3, loOptions.Rows.Count);
            Assert.Equal("CE", loOptions.Select("cScripcode='NIFTY'")[0]["cOptiontype"]);
            loSession = Db.Login();
            // Changing the last argument to 2, still without derivatives, again yields the two
            // cash scrips.
            Assert.Equal(2, loSession.Closingmarketrate(1, false, 2).Rows.Count);
        }

        [Fact]
        public void CompanyForExchange_Booktype_ListsTheScripsOfAnExchangeAndBookType()
        {
            // S1 is listed under book FU with a twelve-character stock code, and S2 under book N.
            Db.Exec("truncate compexist, company",
                    "insert into company (firmnumber, oowncode, fibsacct, demat, marklot, multiplier, instrutyp) values ('LD-0001', 'S1', 'Infosys', 'Y', 1, 1, 'FUTSTK'), ('LD-0001', 'S2', 'Acme', 'N', 1, 1, null)",
                    "insert into compexist (firmnumber, oowncode, exchange, bookshort, stkcode, symbol, series) values ('LD-0001', 'S1', 'NSE', 'FU', 'INFY24JUNFUT', 'INFY', 'EQ'), ('LD-0001', 'S2', 'NSE', 'N', 'ACME', 'ACME', 'EQ')");
            var loSession = Db.Login();

            // Only scrips of exchange NSE and book FU are returned, so S2 is left out.
            DataTable loScrips = loSession.CompanyForExchange_Booktype("NSE", "FU", 0, "", 0, 1, "", 1);
            // By default Stkcode is cut to its first ten characters.
            Assert.Equal("INFY24JUNF", loScrips.Rows[0]["Stkcode"]);
            Assert.Equal("FUTSTK", loScrips.Rows[0]["Instrutyp"]);
            Assert.Single(loScrips.Rows);

            // With glOleclass set and -2 as the third argument, the full stock code comes back.
            loSession.glOleclass = true;
            Assert.Equal("INFY24JUNFUT", loSession.CompanyForExchange_Booktype("NSE", "FU", -2, "", 0, 1, "", 1).Rows[0]["Stkcode"]);
            // Empty exchange and book type list every company of the firm, ordered by name rather
            // than by insertion.
            Assert.Equal(new[] { "Acme", "Infosys" }, loSession.CompanyForExchange_Booktype("", "", 0, "", 0, 1, "", 1).Rows.Cast<DataRow>().Select(r => r["Fibsacct"].ToString()));
            // A company with the same code S1 under LD-0002 must not produce a second row.
            Db.Exec("insert into company (firmnumber, oowncode, fibsacct) values ('LD-0002', 'S1', 'Other firm')");
            Assert.Single(loSession.CompanyForExchange_Booktype("NSE", "FU", 0, "", 0, 1, "", 14).Rows);
        }

        [Fact]
        public void Checklockstatus_LocksOnAFlagOrACutOffDate()
        {
            // For vallan 101 the bill-file flag is Y, the sauda-file flag is N and a journal
            // cut-off date is set.
            Db.Exec("truncate tbllockdetails",
                    "insert into tbllockdetails (cfirmnumber, cexchange, cbooktypecode, nvallan, cbillfile, csaudafile, djournalentry) values ('LD-0001', 'NSE', 'N', 101, 'Y', 'N', '2024-03-31')");
            var loSession = Db.Login();

            // A Y in the named column means locked, so the result is 0 with the lock message.
            Assert.Equal(0, loSession.checklockstatus("cBillfile", "NSE", "N", 101, "", DateTime.Today, false));
            Assert.Equal("01~File has been Locked by System Administrator", loSession.gcErrormessage);
            Assert.Equal(1, loSession.checklockstatus("cSaudafile", "NSE", "N", 101, "", DateTime.Today, false));
            // A vallan number with no lock row is not locked.
            Assert.Equal(1, loSession.checklockstatus("cBillfile", "NSE", "N", 102, "", DateTime.Today, false));

            // With the date check on, a date on the cut-off is locked and the following day is
            // open, leaving "99~".
            Assert.Equal(0, loSession.checklockstatus("dJournalentry", "NSE", "N", 101, "", new DateTime(2024, 3, 31), true));
            Assert.Equal(1, loSession.checklockstatus("dJournalentry", "NSE", "N", 101, "", new DateTime(2024, 4, 1), true));
            Assert.Equal("99~", loSession.gcErrormessage);

            // The field name is checked before use as a column, so a name carrying ";" is refused
            // with 0 and its own message.
            Assert.Equal(0, loSession.checklockstatus("cBillfile;drop", "NSE", "N", 101, "", DateTime.Today, false));
            Assert.Equal("01~Invalid field name", loSession.gcErrormessage);
        }

        [Fact]
        public void Getsetupparameters_ReadsTheFirmsYearAndItsMakerCheckerCopy()
        {
            // Two cfayear rows are seeded, plus a checker-maker copy for one of them with a
            // different drive.
            Db.Exec("truncate tblsetupparameters, tblsetupparameterchkrmkr",
                    "insert into tblsetupparameters (cfirmnumber, cfayear, cbackupdrive, nsmsprovider) values ('LD-0001', '20242025', 'D', 1), ('LD-0001', '20232024', 'E', 1)",
                    "insert into tblsetupparameterchkrmkr (cfirmnumber, cfayear, cbackupdrive) values ('LD-0001', '20242025', 'F')");
            var loSession = Db.Login();

            // Of the two rows, only the one with drive D comes back.
            DataTable loSetup = loSession.getsetupparameters(1, 1);
            Assert.Equal("D", loSetup.Rows[0]["Backupdrive"]);
            // This call leaves the connection open, unlike the checker-maker call next, which
            // closes it.
            Assert.Equal(("99~1", ConnectionState.Open), (loSession.gcErrormessage, loSession.gcConn.State));

            Assert.Equal("F", loSession.getsetupparameterschkrmkr(1, 1).Rows[0]["Backupdrive"]);
            Assert.Equal(ConnectionState.Closed, loSession.gcConn.State);

            Db.Exec("truncate tblsetupparameters");
            loSession = Db.Login();
            // With no rows, the call returns an empty table rather than null and sets the "01~"
            // setup message.
            Assert.Empty(loSession.getsetupparameters(1, 1).Rows);
            Assert.Equal("01~Setup Parameters has not been Specified", loSession.gcErrormessage);
        }
    }
}
