using System.Data;
using System.Linq;
using Xunit;

namespace Ldclasslibrary.Tests
{
    // AldeRia's master lists and lookups, each called with a logged-in session.
    [Collection("Database")]
    public class MastersTests
    {
        private readonly AldeRia.ldclasslibrary moAldeRia = new AldeRia.ldclasslibrary();

        public MastersTests() => Db.LoginRows();

        private static string[] Column(DataTable toRows, string tcColumn) =>
            toRows.Rows.Cast<DataRow>().Select(r => r[tcColumn] is System.DBNull ? null : r[tcColumn].ToString().Trim()).ToArray();

        [Fact]
        public void GetFirmrights_ListsEveryFirmWithTheOperatorsRightsOrTheRestrictedDefault()
        {
            Db.Exec("truncate tblfirmcreation, tblfirmoper",
                    "insert into tblfirmcreation (cuserfirmcode, cfirmname) values ('LD-0001', 'Alpha'), ('LD-0002', 'Beta')",
                    "insert into tblfirmoper (cfirmnumber, coperator, crestrict) values ('LD-0001', 'ldbo', 'N'), ('LD-0002', 'other', 'N')");
            var loSession = Db.Login();

            DataTable loRights = moAldeRia.getFirmrights(2, "ldbo", loSession);
            Assert.Equal(new[] { "LD-0001", "LD-0002" }, Column(loRights, "cFirmnumber"));
            Assert.Equal(new[] { "N", "Y" }, Column(loRights, "cRestrict"));
            Assert.Equal("99~2", loSession.gcErrormessage);

            Assert.Equal(new[] { "Alpha" }, Column(moAldeRia.getFirmrights(1, "", loSession), "cFirmname"));
            Assert.Equal(2, moAldeRia.getFirmrights(3, "", loSession).Rows.Count);
        }

        [Fact]
        public void GetBranchlimit_ShowsLimitsWithTheProductWhereThereIsOne()
        {
            Db.Exec("truncate tblbranchlimit, tblproduct",
                    "insert into tblproduct (cfirmnumber, nproductcode, cproductdescription) values ('LD-0001', 1, 'Equity')",
                    "insert into tblbranchlimit (cfirmnumber, cbranchcode, nproductcode, ndebitupto, ncreditupto) values ('LD-0001', '001', 1, 500, 100), ('LD-0001', '002', 9, 700, 0), ('LD-0002', '001', 1, 1, 1)");
            var loSession = Db.Login();

            DataTable loLimits = moAldeRia.getBranchlimit(1, 1, "", "", "", loSession);

            Assert.Equal(new[] { "001", "002" }, Column(loLimits, "cBranchcode").OrderBy(c => c));
            Assert.Equal("Equity", loLimits.Select("cBranchcode='001'")[0]["cProductdescription"]);
            Assert.Equal(System.DBNull.Value, loLimits.Select("cBranchcode='002'")[0]["cProductdescription"]);
        }

        [Fact]
        public void GetBranchmaster_JoinsRegionAndZoneWhereTheBranchHasThem()
        {
            Db.Exec("truncate tblzonalmaster",
                    "insert into branch (firmnumber, branchcode, branchname, crocode) values ('LD-0001', '001', 'Andheri', 'R1'), ('LD-0001', '002', 'Borivali', null)",
                    "insert into tblregionmaster (cfirmnumber, crocode, croname, czocode) values ('LD-0001', 'R1', 'West', 'Z1')",
                    "insert into tblzonalmaster (cfirmnumber, czocode, czoname) values ('LD-0001', 'Z1', 'Mumbai')");
            var loSession = Db.Login(tcBranchid: "");

            DataTable loBranches = moAldeRia.getBranchmaster(1, 1, "", "", "", "", loSession);

            Assert.Equal(new[] { "Andheri", "Borivali" }, Column(loBranches, "Branchname"));
            Assert.Equal(new[] { "Mumbai", null }, Column(loBranches, "cZoname"));
            Assert.Equal("99~2", loSession.gcErrormessage);

            loSession = Db.Login(tcBranchid: "T002");
            Assert.Equal(new[] { "Borivali" }, Column(moAldeRia.getBranchmaster(5, 1, "", "", "", "", loSession), "Branchname"));
        }
    }
}
