/*
 * Runs orztools.exe in import, export and update modes against charts that NewChart builds, and
 * checks both the console text and the chart read back by Chart. Each test uses its own domain, so
 * charts never share rows. Most tests first import ImportCsv with -ignore and then act on that
 * result. Chart flattens the stored rows into strings by walking each row's parent chain and sorts
 * them, so the expectations do not depend on row order.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.IO;
using System.Linq;
using System.Text;
using TORVINIA.MailCarrier.StgBase;
using Xunit;

namespace Backend.Tests
{
    /// <summary>
    /// orztools: a domain's organization chart imported from, exported to and updated from a CSV
    /// (account,team/sub-team,name,title), run from Program.Main on a chart made as the console
    /// makes one.
    /// </summary>
    public class OrzToolsTests
    {
        static readonly Database Db = Database.Shared;

        // Two teams, one nested, and four members; dave is no account of the domain.
        const string ImportCsv =
            "alice,Sales,Alice Adams,Manager\n" +
            "bob,Sales/East,Bob Brown,Staff\n" +
            "carol,Sales/East,Carol Clark,\n" +
            "dave,Sales,Dave Nobody,Staff\n";

        /// <summary>A domain with alice, bob and carol, and its chart with the titles Manager and Staff.</summary>
        static Guid NewChart(string domain)
        {
            // The three accounts exist in the domain, so only the CSV row naming an absent account
            // fails the lookup.
            Guid dmId = Domains.NewDomain(domain);
            Domains.NewUser(dmId, "alice", "Alice");
            Domains.NewUser(dmId, "bob", "Bob");
            Domains.NewUser(dmId, "carol", "Carol");
            using (var conn = Db.Open())
            {
                // Titles are created before any import, so the CSV's title column can be matched
                // by name.
                Guid orId = Mcsp.McRsOrganizationInsert(conn, null, dmId, "Chart", "");
                Mcsp.McOrgzTitleInsert(conn, null, orId, "Manager", 2);
                Mcsp.McOrgzTitleInsert(conn, null, orId, "Staff", 1);
                return orId;
            }
        }

        static string WriteCsv(string text)
        {
            string file = Path.Combine(Tool.NewFolder("orz"), "chart.csv");
            // UTF8Encoding(true) writes a byte order mark, so the tool has to read files that
            // start with one.
            File.WriteAllText(file, text, new UTF8Encoding(true));
            return file;
        }

        static (int Exit, string Out) Run(string mode, Guid orId, string file, bool ignore = false) =>
            Tool.Run("orztools.exe", $"{mode}{(ignore ? " -ignore" : "")} -orid {orId} \"{file}\"");

        /// <summary>The chart's items as "team/path: kind name [title] (account)", sorted.</summary>
        static string[] Chart(Guid orId)
        {
            using (var conn = Db.Open())
            {
                var rows = Mcsp.McOrganizationSelectByOrId2(conn, orId).Tables[0].Rows.Cast<DataRow>().ToList();
                // Keyed by id so a parent can be looked up in one step.
                var byId = rows.ToDictionary(r => (Guid)r["orz_id"]);
                Func<Guid, string> path = null;
                // Climbs parents until an id is not in the chart (the root), giving ""; TrimStart
                // drops the leading '/', so East under Sales comes out as "Sales/East".
                path = id => byId.TryGetValue(id, out var r) ? (path((Guid)r["orz_parent"]) + "/" + r["orz_name"]).TrimStart('/') : "";
                // Parts print only their name; members add title and account, and an empty title
                // prints as "[]".
                return rows.Select(r => (int)r["orz_type"] == (int)Mcsp.OrgzNodeType.Part
                        ? $"{path((Guid)r["orz_parent"])}: part {r["orz_name"]}"
                        : $"{path((Guid)r["orz_parent"])}: member {r["orz_name"]} [{r["ort_name"]}] ({r["du_userId"]})")
                    .OrderBy(s => s, StringComparer.Ordinal).ToArray();
            }
        }

        /// <summary>
        /// The chart after importing ImportCsv with -ignore: the unknown account's row is skipped.
        /// </summary>
        static readonly string[] Imported = {
            ": part Sales",
            "Sales/East: member Bob Brown [Staff] (bob)",
            "Sales/East: member Carol Clark [] (carol)",
            "Sales: member Alice Adams [Manager] (alice)",
            "Sales: part East",
        };

        [Fact]
        public void ImportBuildsTheChartAndWithIgnoreSkipsAnUnknownAccount()
        {
            Guid orId = NewChart("orz1.example");

            var run = Run("import", orId, WriteCsv(ImportCsv), ignore: true);

            Assert.Equal(
                "Testing database...OK\n" +
                "Deleting organization...OK\n" +
                "[ROOT]\n" +
                "  [Sales]\n" +
                "    + alice Manager Alice Adams\n" +
                "    [East]\n" +
                "      + bob Staff Bob Brown\n" +
                "      + carol Carol Clark\n" +
                "Completed\n" +
                "ERR: Cannot find account 'dave'\n", run.Out);  // stderr comes after stdout
            // The failed row leaves no member behind, while the other rows are stored.
            Assert.Equal(Imported, Chart(orId));
        }

        [Fact]
        public void ExportWritesTheImportedChartBack()
        {
            Guid orId = NewChart("orz2.example");
            Run("import", orId, WriteCsv(ImportCsv), ignore: true);
            string file = Path.Combine(Tool.NewFolder("orz"), "export.csv");

            var run = Run("export", orId, file);

            Assert.Equal("Testing database...OK\nCompleted\n", run.Out);
            // The skipped account is not written back, and an empty title leaves a trailing comma.
            Assert.Equal(
                "alice,Sales,Alice Adams,Manager\n" +
                "bob,Sales/East,Bob Brown,Staff\n" +
                "carol,Sales/East,Carol Clark,\n", File.ReadAllText(file, Encoding.UTF8));
        }

        [Fact]
        public void UpdateMovesRenamesAndRemovesMembers()
        {
            Guid orId = NewChart("orz3.example");
            // Update compares the CSV with the stored chart and acts only on the differences.
            Run("import", orId, WriteCsv(ImportCsv), ignore: true);
            // bob moves up to Sales, carol is renamed, alice is left out.
            string file = WriteCsv(
                "bob,Sales,Bob Brown,Staff\n" +
                "carol,Sales/East,Carol King,\n");

            var run = Run("update", orId, file);

            // A move shows up as a delete under the old team and an insert under the new one.
            Assert.Equal(
                "Testing database...OK\n" +
                "[ROOT]\n" +
                "  [Sales]\n" +
                "    + alice Manager Alice Adams -> deleted\n" +
                "    + bob Staff Bob Brown -> inserted\n" +
                "    [East]\n" +
                "      + bob Staff Bob Brown -> deleted\n" +
                "      + carol Carol King -> updated\n" +
                "Completed\n", run.Out);
            Assert.Equal(new[] {
                ": part Sales",
                "Sales/East: member Carol King [] (carol)",
                "Sales: member Bob Brown [Staff] (bob)",
                "Sales: part East",
            }, Chart(orId));
        }

        [Fact]
        public void WithoutIgnoreAnUnknownAccountStopsImportAndUpdateBeforeAnyChange()
        {
            Guid orId = NewChart("orz4.example");
            Run("import", orId, WriteCsv(ImportCsv), ignore: true);

            // The error comes before "Deleting organization", so the failed import changes
            // nothing.
            var import = Run("import", orId, WriteCsv(ImportCsv));
            var update = Run("update", orId, WriteCsv("dave,Sales,Dave Nobody,\n"));

            Assert.Equal("Testing database...OK\nERR: Cannot find account 'dave'\n", import.Out);
            Assert.Equal("Testing database...OK\nERR: Cannot find account 'dave'\n", update.Out);
            // Both failed runs left the earlier import as it was.
            Assert.Equal(Imported, Chart(orId));
        }

        [Fact]
        public void TeamPathsNestTeamsReuseThemAndMustNameOne()
        {
            Guid orId = NewChart("orz5.example");

            // Empty steps are skipped: "Sales//East/" is Sales/East, and North goes under it.
            Run("import", orId, WriteCsv(
                "alice,Sales//East/,Alice,\n" +
                "bob,Sales/East/North,Bob,\n"));
            // Update makes West under the Sales it has, and keeps the teams it finds.
            var update = Run("update", orId, WriteCsv(
                "alice,Sales/East,Alice,\n" +
                "bob,Sales/East/North,Bob,\n" +
                "carol,Sales/West,Carol,\n"));
            // A path of no team ends the run.
            var noTeam = Run("import", orId, WriteCsv("carol,/,Carol,\n"));

            Assert.Equal(
                "Testing database...OK\n" +
                "[ROOT]\n" +
                "  [Sales]\n" +
                "    [East]\n" +
                "      + alice Alice\n" +
                "      [North]\n" +
                "        + bob Bob\n" +
                "    [West] -> created\n" +
                "      + carol Carol -> inserted\n" +
                "Completed\n", update.Out);
            Assert.Equal("Testing database...OK\nERR: Invalid team name of account 'carol'\n", noTeam.Out);
            Assert.Equal(new[] {
                ": part Sales",
                "Sales/East/North: member Bob [] (bob)",
                "Sales/East: member Alice [] (alice)",
                "Sales/East: part North",
                "Sales/West: member Carol [] (carol)",
                "Sales: part East",
                "Sales: part West",
            }, Chart(orId));
        }

        [Fact]
        public void WithoutAConnStringTheProgramSaysSoAndStops()
        {
            Guid orId = NewChart("orz6.example");
            string connString;
            using (var key = Tool.SystemKey())
            {
                // Kept so the finally block can put the value back for the other tests.
                connString = (string)key.GetValue("Conn String");
                key.DeleteValue("Conn String");
            }
            try
            {
                var run = Run("export", orId, Path.Combine(Tool.NewFolder("orz"), "export.csv"));

                // Without Conn String the program prints only this line, and prints no database
                // test before it.
                Assert.Equal("ERR: cannot initialize this program.\n", run.Out);
            }
            finally
            {
                using (var key = Tool.SystemKey())
                    key.SetValue("Conn String", connString);
            }
        }
    }
}
