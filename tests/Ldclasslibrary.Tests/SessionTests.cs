/*
 * Exercises session calls that work on their arguments alone or on local files. These cover date
 * windows, SQL condition building, exchange and unit mappings, folder creation, charge
 * descriptions, login filters, log writing and reading a holding file. Many calls report through
 * gcErrormessage, with "99~" for success and "01~" for failure, returning 0, null or an empty
 * string instead of throwing. The login-filter fact sets session fields in steps, so each
 * assertion there depends on the ones set before it.
 */
using System;
using System.Data;
using System.IO;
using MelraTec;
using Xunit;

namespace Ldclasslibrary.Tests
{
    // The session's calls that need no database. Log files are shared, so these run in one
    // collection with the database tests.
    [Collection("Database")]
    public class SessionTests
    {
        /// <summary>
        /// xUnit makes a new instance per fact, so field changes made in one test don't carry into
        /// another.
        /// </summary>
        private readonly Velmera.ldclasslibrary moSession = new Velmera.ldclasslibrary();

        [Fact]
        public void Datecheck_PassesInsideTheWindowAndNamesTheDateThatIsNot()
        {
            var ldStart = new DateTime(2024, 4, 1);
            var ldEnd = new DateTime(2025, 3, 31);

            // Both dates inside the window give 1.
            Assert.Equal(1, moSession.datecheck(new DateTime(2024, 5, 1), new DateTime(2024, 5, 1), ldStart, ldEnd));

            // A start date before the window gives 0 and a message naming the start date.
            Assert.Equal(0, moSession.datecheck(new DateTime(2024, 3, 31), new DateTime(2024, 5, 1), ldStart, ldEnd));
            Assert.StartsWith("01~Start Date", moSession.gcErrormessage);

            Assert.Equal(0, moSession.datecheck(new DateTime(2024, 5, 1), new DateTime(2025, 4, 1), ldStart, ldEnd));
            Assert.StartsWith("01~End Date", moSession.gcErrormessage);

            // A start after the end, both inside the window, fails too, with a message that is not
            // the setup-parameters one.
            Assert.Equal(0, moSession.datecheck(new DateTime(2024, 6, 1), new DateTime(2024, 5, 1), ldStart, ldEnd));
            Assert.StartsWith("01~", moSession.gcErrormessage);
            Assert.DoesNotContain("Setup Parameters", moSession.gcErrormessage);
        }

        [Fact]
        public void Inputstringsplitter_BuildsOneConditionPerEntryAndSkipsEmptyOnes()
        {
            // Entries split on ";" and fields on ","; empty and blank entries are skipped, and a
            // single quote is doubled, so O'N becomes O''N.
            Assert.Equal(" and (  ( Sauda.Oowncode='C1' and Sauda.Brcode='B1' ) or ( Sauda.Oowncode='O''N' and Sauda.Brcode='B2' ) )",
                moSession.Inputstringsplitter("C1,B1;;O'N,B2; ", 1));
            // Mode 4 builds conditions on Poastocks.Oowncode only, dropping each entry's second
            // field.
            Assert.Equal(" and (  ( Poastocks.Oowncode='C1' ) or ( Poastocks.Oowncode='C2' ) )",
                moSession.Inputstringsplitter("C1,ignored;C2", 4));
        }

        [Fact]
        public void GetStockexchangecode_MapsKnownCodesAndRefusesOthers()
        {
            // Input is trimmed before lookup, and the mapped code is padded to ten characters.
            Assert.Equal("SYS14     ", moSession.getStockexchangecode(" B "));
            Assert.Equal("SYS68     ", moSession.getStockexchangecode("SX"));
            // Lookup is case-sensitive, so lower-case b is unknown and gives an empty string.
            Assert.Equal("", moSession.getStockexchangecode("b"));
            // Null input gives null and an "01~" message.
            Assert.Null(moSession.getStockexchangecode(null));
            Assert.StartsWith("01~", moSession.gcErrormessage);
        }

        [Fact]
        public void QuantityAndUnitConversions_AreInverseForAUnitOfTrading()
        {
            // The two conversions invert each other: 5 becomes 500 and 500 becomes 5 again with
            // the same units and factor.
            Assert.Equal(500, moSession.Qtytounitconversion(5, "MT", "Qntl", 1000, ""));
            Assert.Equal(5, moSession.UnittoQtyconversion(500, "MT", "Qntl", 1000, ""));
            // For an unlisted unit the factor applies directly: 2 × 10 = 20 one way and 2 / 10 =
            // 0.2 the other.
            Assert.Equal(20, moSession.Qtytounitconversion(2, "Other", "", 10, ""));
            Assert.Equal(0.2, moSession.UnittoQtyconversion(2, "Other", "", 10, ""));
            Assert.Equal("99~", moSession.gcErrormessage);
            // A null unit gives 0 and an "01~" message.
            Assert.Equal(0, moSession.Qtytounitconversion(1, null, "", 1, ""));
            Assert.StartsWith("01~", moSession.gcErrormessage);
        }

        [Fact]
        public void Createdirectory_MakesTheFolderOrFallsBackToTheTempFolder()
        {
            // A unique folder two levels deep under the temp path, so the call must create the
            // parent as well.
            string lcFolder = Path.Combine(Path.GetTempPath(), "ld-" + Guid.NewGuid().ToString("N"), "sub");
            Assert.True(moSession.Createdirectory(lcFolder));
            Assert.True(Directory.Exists(lcFolder));
            // A blank path still returns true.
            Assert.True(moSession.Createdirectory("  "));
        }

        [Fact]
        public void GetLocalAddress_ResolvesThisHost()
        {
            // Static, so it needs no session instance.
            Assert.NotNull(Velmera.ldclasslibrary.GetLocalAddress());
        }

        [Fact]
        public void Getdescription_ReadsHeadersAndChargeDescriptionsWithDefaults()
        {
            var loHeaders = new DataTable();
            loHeaders.Columns.Add("cServicetaxheader");
            loHeaders.Rows.Add("GST on services");
            var loCharges = new DataTable();
            loCharges.Columns.Add("cChargecode");
            loCharges.Columns.Add("cExtradescription");
            // EXBROK has a blank description, so its default text is expected later, and EXPROFEE
            // has no row at all.
            loCharges.Rows.Add("*EXBROK*", " ");
            loCharges.Rows.Add("*EXCBTURN*", "Volume charge");

            // *Service* reads the header from the first table and falls back to "[ Service Tax ]"
            // when that table has no rows.
            Assert.Equal("GST on services", moSession.getdescription("*Service*", loHeaders, loCharges));
            Assert.Equal("[ Service Tax ]", moSession.getdescription("*Service*", new DataTable(), loCharges));
            // Other codes read cExtradescription from the charges table. A blank one gives the
            // code's default, and an unknown code gives an empty string.
            Assert.Equal("Volume charge", moSession.getdescription("*EXCBTURN*", loHeaders, loCharges));
            Assert.Equal("[~Charge on Brok.~]", moSession.getdescription("*EXBROK*", new DataTable(), loCharges));
            Assert.Equal("", moSession.getdescription("*UNKNOWN*", new DataTable(), loCharges));
            // EXPROFEE is missing from the charges table and still gets its default.
            Assert.Equal("[~PROCESSING FEE~]", moSession.getdescription("*EXPROFEE*", loHeaders, loCharges));
            // Repeating the first call returns the header again, so the calls with empty tables in
            // between left nothing behind.
            Assert.Equal("GST on services", moSession.getdescription("*Service*", loHeaders, loCharges));
            Assert.Equal("99~", moSession.gcErrormessage);
            // A null code gives null and an "01~" message.
            Assert.Null(moSession.getdescription(null, loHeaders, loCharges));
            Assert.StartsWith("01~", moSession.gcErrormessage);
        }

        [Fact]
        public void Loginoperatorfilter_FiltersByTheSessionsBranches()
        {
            // A branch id other than TCPIP limits the filter to the session's own branch code.
            moSession.gcBranchid = "T001";
            moSession.gcBranchcode = "001";
            // A true last argument starts the text with " and ", while false starts it with "
            // Where".
            Assert.Equal(" and Branch.cBranchcode='001' ", moSession.Loginoperatorfilter("Branch", "cBranchcode", 0, true));

            // gnSubho set to 1 swaps the single branch for an or-list of the trimmed sub-branch
            // codes, skipping the blank entry.
            moSession.gnSubho = 1;
            moSession.gaSubbranchho = new[] { "001", "002", " " };
            Assert.Equal(" Where ( trim(Branch.cBranchcode) ='001'  or  trim(Branch.cBranchcode) ='002' )",
                moSession.Loginoperatorfilter("Branch", "cBranchcode", 0, false));

            // With gnFamilyfilter set and 1 as the third argument, a condition on Ldfibs.Family is
            // appended after the branch list.
            moSession.gnFamilyfilter = 1;
            moSession.gaSubbranchcode = new[] { "FAM1", " " };
            Assert.EndsWith(" and ( Ldfibs.Family='FAM1' )", moSession.Loginoperatorfilter("Branch", "cBranchcode", 1, true));
            // Neither list now has a blank entry, so the whole text can be compared.
            moSession.gaSubbranchho = new[] { "001", "002" };
            moSession.gaSubbranchcode = new[] { "FAM1" };
            Assert.Equal(" and ( trim(Branch.cBranchcode) ='001'  or  trim(Branch.cBranchcode) ='002' ) and ( Ldfibs.Family='FAM1' )",
                moSession.Loginoperatorfilter("Branch", "cBranchcode", 1, true));

            // Branch id TCPIP turns every filter off and returns an empty string.
            moSession.gcBranchid = "TCPIP";
            Assert.Equal("", moSession.Loginoperatorfilter("Branch", "cBranchcode", 0, true));
        }

        [Fact]
        public void WriteToErrorLogAndWriteToSqlLog_AppendAnEntryWithTheHardwareValues()
        {
            // Both logs are written to the Errors folder under the test's base directory.
            string lcErrors = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Errors");
            // A unique marker in the SQL text picks out this test's entry among older ones in the
            // shared files.
            string lcMarker = Guid.NewGuid().ToString("N");

            moSession.WriteToErrorLog("Method", "trace", "01~title", "FIRM", "user", "select " + lcMarker);
            moSession.WriteToSqlLog("Method", "trace", "01~title", "FIRM", "user", "select " + lcMarker);

            foreach (string lcLog in new[] { "alderiaerrlog.txt", "alderiaSqllog.txt" })
            {
                string lcText = File.ReadAllText(Path.Combine(lcErrors, lcLog));
                // Reading from the marker onward keeps older entries out of the check.
                string lcEntry = lcText.Substring(lcText.IndexOf(lcMarker, StringComparison.Ordinal));
                // Each entry carries the processor and machine-type values the log writer records.
                Assert.Contains("x86_64 Family 6 (stand-in)", lcEntry);
                Assert.Contains("AT/AT COMPATIBLE (stand-in)", lcEntry);
            }
            // Writing a log entry leaves gcErrormessage untouched, still null on this fresh
            // session.
            Assert.Null(moSession.gcErrormessage);
        }

        [Fact]
        public void GetHoldingFromFile_ReturnsOneClientsRows()
        {
            // The reader looks for Holding_Full.csv in the Files folder under the base directory.
            string lcFiles = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Files");
            Directory.CreateDirectory(lcFiles);
            // A header row, then three rows: two for C001 with one for C002 between them.
            File.WriteAllLines(Path.Combine(lcFiles, "Holding_Full.csv"), new[]
            {
                "Client Code,Terminal Code,Client Name,Scrip Code,CSCRIPNAME,ISIN Code,Margin Qty,Net Stock,Total Stock,Market Rt,Market Value",
                "C001,T1,Asha,500325,RELIANCE,INE002A01018,0,10,10,2500,25000",
                "C002,T1,Ravi,500180,HDFCBANK,INE040A01034,0,5,5,1600,8000",
                "C001,T1,Asha,532540,TCS,INE467B01029,0,2,2,3500,7000",
            });
            var loApi = new WhatsAppApi();

            // Only C001's rows are returned, in file order, so row 1 is its later line.
            DataTable loRows = loApi.getHoldingFromFile("C001");
            Assert.Equal(2, loRows.Rows.Count);
            Assert.Equal("TCS", loRows.Rows[1]["CSCRIPNAME"]);
            // An unknown client gives an empty table, not null.
            Assert.Equal(0, loApi.getHoldingFromFile("C999").Rows.Count);
        }
    }
}
