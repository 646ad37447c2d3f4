using System;
using System.Collections;
using System.Data;
using Oracle.ManagedDataAccess.Client;
using Xunit;

namespace Ldclasslibrary.Tests
{
    [Collection("Database")]
    public class LoginTests
    {
        public LoginTests() => Db.LoginRows();

        [Fact]
        public void Initconnection_FillsTheSessionAndRecordsTheProcess()
        {
            // The ' C ' report order must come back trimmed to "C".
            Db.Exec("insert into tblusprofile (cfirmnumber, coperator, creportorder, cignoredecimal, cprtrunbal, cglobalosonly, cglobalonmarket, cfinancialstatement) values ('LD-0001', 'ldbo', ' C ', 'Y', 'N', 'Y', 'Y', 'S')",
                    "insert into tbliebranch (cfirmnumber, coperator, cbranchcode) values ('LD-0001', 'ldbo', '001')");

            var loSession = Db.Login();

            Assert.Equal("99~", loSession.gcErrormessage);
            Assert.Equal(ConnectionState.Open, loSession.gcConn.State);
            Assert.Equal(("LD-0001", "20242025", 2024), (loSession.gcFirmnumber, loSession.gcFinancialyear, loSession.gnFinancialyear));
            Assert.Equal(("T001", "001"), (loSession.gcBranchid, loSession.gcBranchcode));
            Assert.Equal("10.1.2.3", loSession.gcLoginipaddress);
            Assert.Equal(("C", "Y", "S"), (loSession.gcReportorder, loSession.gcGlobalonMarket, loSession.gcFinancialsorting));
            // A login records its process id on the operator's branch security row.
            Assert.Equal(System.Diagnostics.Process.GetCurrentProcess().Id,
                Convert.ToInt32(Db.Scalar("select nprocessid from tbliebranch where coperator='ldbo'")));
        }

        [Fact]
        public void Initconnection_RefusesWhatItChecks()
        {
            var loSession = new Velmera.ldclasslibrary();
            // The return value and gcErrormessage carry different texts for the same failure.
            Assert.Equal("$|-2|Active Connection not Established. Establish using Initconnection method",
                Db.Initconnection(loSession, tcPassword: "wrong"));
            Assert.Equal("01~Invalid Username/Password", loSession.gcErrormessage);

            loSession = new Velmera.ldclasslibrary();
            // "LD-0001-LONG" has 12 characters.
            Db.Initconnection(loSession, "LD-0001-LONG");
            Assert.StartsWith("01~Firm Length cannot be greater than 10 characters", loSession.gcErrormessage);

            Db.Exec("truncate tbltempoperationstatistics");
            loSession = new Velmera.ldclasslibrary();
            Assert.Null(Db.Initconnection(loSession));
            Assert.Equal("01~Login Procedures not Correctly Applied.", loSession.gcErrormessage);
            Assert.Equal(ConnectionState.Closed, loSession.gcConn.State);
            // Puts the -1 row back so the rest of this test can log in.
            Db.LoginRows();

            Db.Exec("delete from dba_directories where directory_name='LDOUTPUT'");
            try
            {
                loSession = new Velmera.ldclasslibrary();
                // The row is restored in finally because the database is shared with every other
                // test.
                Assert.Null(Db.Initconnection(loSession));
                Assert.StartsWith("01~Output Directory cannot be null or Empty", loSession.gcErrormessage);
            }
            finally
            {
                Db.Exec("insert into dba_directories (directory_name, directory_path) values ('LDOUTPUT', '/tmp/ldoutput')");
            }

            loSession = new Velmera.ldclasslibrary();
            // With tlOleclass the branch id is checked, and a single space counts as empty.
            Assert.Equal("$|-29|Branch Code Cannot be Left Empty", Db.Initconnection(loSession, tlOleclass: true, tcBranchid: " "));

            loSession = new Velmera.ldclasslibrary();
            // LoginRows leaves tbliebranch empty, so a tlOleclass login has no security row to
            // read.
            Assert.Null(Db.Initconnection(loSession, tlOleclass: true));
            Assert.Equal("01~No Record exist for user in the Branch Security Setting", loSession.gcErrormessage);
        }

        [Fact]
        public void Initconnection_SubHoFamilyLoginBuildsTheSecurityLists()
        {
            Db.Exec("insert into tbliebranch (cfirmnumber, coperator, cbranchcode, nsubho, nfamily, nsubfamily, ndealer, ncurdealer, ncrossdealer, nteamleader, nintroducer, nrelationshipcode) values ('LD-0001', 'ldbo', '001', 1, 1, 0, 0, 0, 0, 0, 0, 0)",
                    "insert into tblsubcodes (cfirmnumber, coperator, caccountcode, callowldlogin) values ('LD-0001', 'ldbo', 'FAM1', 'Y'), ('LD-0001', 'ldbo', 'FAM2', 'N')",
                    "insert into ldfibs (firmnumber, brcode, oowncode, family) values ('LD-0001', 'B01', 'C001', 'FAM1'), ('LD-0001', 'B02', 'C002', 'FAM2')",
                    "insert into branch (firmnumber, branchcode, crocode) values ('LD-0001', 'B01', 'R1'), ('LD-0001', 'B02', 'R2')",
                    "insert into tblregionmaster (cfirmnumber, crocode, czocode) values ('LD-0001', 'R1', 'Z1'), ('LD-0001', 'R2', 'Z2')");

            var loSession = Db.Login(true);

            // Only FAM1 allows login, so FAM2 and its branch B02, client C002, region R2 and zone
            // Z2 are all left out. Every list ends with one " " entry.
            Assert.Equal(new[] { "FAM1", " " }, loSession.gaSubbranchcode);
            Assert.Equal(new[] { "B01", " " }, loSession.gaSubbranchho);
            Assert.Equal(new[] { "C001", " " }, loSession.gaSubbranchclient);
            Assert.Equal(new[] { "R1", " " }, loSession.gaRegionfilter);
            Assert.Equal(new[] { "Z1", " " }, loSession.gaZonalfilter);
            Assert.Equal((1, 1, 1), (loSession.gnIndividuallogin, loSession.gnFamilyfilter, loSession.gnClientfilter));
        }

        [Fact]
        public void Initconnection_SubHoAndBranchLogins()
        {
            Db.Exec("insert into tbliebranch (cfirmnumber, coperator, cbranchcode, nsubho, nfamily, nsubfamily, ndealer, ncurdealer, ncrossdealer, nteamleader, nintroducer, nrelationshipcode) values ('LD-0001', 'ldbo', '001', 1, 0, 0, 0, 0, 0, 0, 0, 0)",
                    "insert into tblsubbranch (cfirmnumber, coperator, cbranchcode, callowldlogin) values ('LD-0001', 'ldbo', '002', 'Y')",
                    "insert into branch (firmnumber, branchcode, crocode) values ('LD-0001', '002', 'R2')",
                    "insert into tblregionmaster (cfirmnumber, crocode, czocode) values ('LD-0001', 'R2', 'Z2')");
            var loSession = Db.Login(true, "T009");
            // The list holds the own branch 001, the allowed sub-branch 002 and the login branch
            // "T009" as "009", then " ".
            Assert.Equal(new[] { "001", "002", "009", " " }, loSession.gaSubbranchho);
            Assert.Equal(new[] { "R2", " " }, loSession.gaRegionfilter);
            Assert.Equal(new[] { "Z2", " " }, loSession.gaZonalfilter);

            Db.Exec("update tbliebranch set nsubho = 0, nfamily = 1");
            loSession = new Velmera.ldclasslibrary();
            Assert.Null(Db.Initconnection(loSession, tlOleclass: true));
            // A family login is refused unless sub-H.O. is on.
            Assert.StartsWith("01~Sub-H.O. Login has to be Yes", loSession.gcErrormessage);

            Db.Exec("update tbliebranch set nfamily = 0");
            loSession = Db.Login(true, "T002");
            // A plain branch login takes the code from the branch id: "T002" gives "002". No
            // sub-branch list is built.
            Assert.Equal(("T002", "002", 0), (loSession.gcBranchid, loSession.gcBranchcode, loSession.gnSubho));
            Assert.Null(loSession.gaSubbranchho);
        }

        [Fact]
        public void Ld_Datatable_ReturnsRowsAndRefusesBadSqlOrAClosedConnection()
        {
            var loSession = Db.Login();
            DataTable loRows = loSession.Ld_Datatable("Select cOperationname From tbltempoperationstatistics Where nOpercode = -1");
            Assert.Equal("10.1.2.3", loRows.Rows[0]["cOperationname"]);
            // "99~1": success with one row.
            Assert.Equal("99~1", loSession.gcErrormessage);

            // The previous call leaves the connection closed, so this query is refused.
            Assert.Null(loSession.Ld_Datatable("Select 1 From dual"));
            Assert.StartsWith("01~Active Connection not Established", loSession.gcErrormessage);

            loSession = Db.Login();
            Assert.Null(loSession.Ld_Datatable("Select nosuchcolumn From dual"));
            Assert.StartsWith("01~Error Description", loSession.gcErrormessage);
        }

        [Fact]
        public void LD_ExecProcedure_BindsNumberDateAndCharInputsAndReturnsTheOutput()
        {
            Db.Exec(@"create or replace procedure ld_test_proc(pnAmount numeric, pdDate timestamp, pcCode varchar, pcResult out varchar)
                      language plpgsql as $$ begin pcResult := pcCode || to_char(pdDate, 'yyyymmdd') || (pnAmount * 2)::text; end $$");
            var loSession = Db.Login();
            var laParameters = new ArrayList { "pnAmount¥I¥N¥2.5", "pdDate¥I¥D¥2024-06-03", "pcCode¥I¥C¥AB", "pcResult¥O" };

            // "AB" + "20240603" + 2.5 × 2 = "AB202406035.0". Mode 0 pads the result, hence
            // TrimEnd; mode 1 does not.
            Assert.Equal("AB202406035.0", loSession.LD_ExecProcedure("ld_test_proc", laParameters, 0, new OracleCommand(), null, loSession).TrimEnd());
            Assert.Equal("AB202406035.0", loSession.LD_ExecProcedure("ld_test_proc", laParameters, 1, new OracleCommand(), null, loSession));

            // A "99" output is handed back whole, with the padding Oracle gives a CHAR output.
            Db.Exec("create or replace procedure ld_test_post(pcResult out varchar) language plpgsql as $$ begin pcResult := '99~Posted STT 2'; end $$");
            Assert.Equal("99~Posted STT 2", loSession.LD_ExecProcedure("ld_test_post", new ArrayList { "pcResult¥O" }, 1, new OracleCommand(), null, loSession).Trim());

            Db.Exec("create or replace procedure ld_test_noout(pcCode varchar) language plpgsql as $$ begin end $$");
            // With no output parameter the result is just "99".
            Assert.Equal("99", loSession.LD_ExecProcedure("ld_test_noout", new ArrayList { "pcCode¥I¥C¥AB" }, 1, new OracleCommand(), null, loSession));

            // An unknown procedure gives a "01~" result instead of throwing.
            Assert.StartsWith("01~", loSession.LD_ExecProcedure("ld_no_such_proc", laParameters, 0, new OracleCommand(), null, loSession));
        }
    }
}
