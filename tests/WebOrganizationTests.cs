/*
 * Tests the web console's organization chart pages end to end by driving a logged-on browser
 * session and then checking the database. Each test builds its own domain and chart with NewChart
 * through the stored-procedure wrappers, acts as "sa" through Admin, and sends form posts or the
 * editor's AJAX callbacks. Item, Members and db.Scalar read back what the pages saved. Most tests
 * end by logging on as the administrator of a second domain and asserting that the first domain's
 * chart data does not appear on the pages.
 */
using System;
using System.IO;
using System.Text;
using System.Text.RegularExpressions;
using TORVINIA.MailCarrier.StgBase;
using Xunit;

namespace Backend.Tests
{
    /// <summary>Organization charts, through the running console.</summary>
    public class WebOrganizationTests : IClassFixture<WebConsole>
    {
        /// <summary>
        /// A single console from the xUnit class fixture serves every test in the class.
        /// </summary>
        readonly WebConsole console;
        /// <summary>
        /// The tests share one database, so each test works under its own domain name to keep its
        /// rows apart from the others.
        /// </summary>
        readonly Database db = Database.Shared;

        /// <summary>
        /// xUnit passes the class fixture in here.
        /// </summary>
        public WebOrganizationTests(WebConsole console)
        {
            this.console = console;
        }

        /// <summary>A domain with "boss" (its administrator), "ann" and "bo", and an empty chart of it.</summary>
        (Guid Domain, Guid Chart, Guid Ann, Guid Bo) NewChart(string name)
        {
            Guid dmId = Domains.NewDomain(name);
            Guid boss = Domains.NewUser(dmId, "boss", "Boss");
            Guid ann = Domains.NewUser(dmId, "ann", "Ann"), bo = Domains.NewUser(dmId, "bo", "Bo");
            using (var conn = db.Open())
            {
                // The cast to Guid throws if the domain has no group with ag_type 2. Adding boss
                // to that group gives the domain the administrator named in the summary.
                Guid admins = (Guid)db.Scalar("SELECT ag_id FROM McAccessGroup WHERE dm_id = @d AND ag_type = 2", ("@d", dmId));
                Mcsp.McAccessGroupUserInsert(conn, null, admins, boss);
                return (dmId, Mcsp.McRsOrganizationInsert(conn, null, dmId, "Chart", ""), ann, bo);
            }
        }

        /// <summary>
        /// Each call opens a fresh session with its own logon, so the sa browser and another
        /// domain's administrator never share state.
        /// </summary>
        WebConsole.Session Admin(string user = "sa", string password = "admin")
        {
            var browser = new WebConsole.Session(console);
            browser.LogOn(user, password);
            return browser;
        }

        /// <summary>The editor's AJAX request with the tree node at path selected.</summary>
        static string Ajax(WebConsole.Session browser, string path, string argument, params (string, string)[] more)
        {
            // The three fixed fields come first and the extra fields are copied in from index 3.
            // With one extra field, the array holds four entries.
            var fields = new (string, string)[more.Length + 3];
            // The tree path counts children from zero, so "0" is the root and "0_1" is the root's
            // second child.
            fields[0] = ("OrgzTree", path); fields[1] = ("__EVENTTARGET", "RadAjaxManager1"); fields[2] = ("__EVENTARGUMENT", argument);
            more.CopyTo(fields, 3);
            return browser.Post(fields);
        }

        /// <summary>
        /// The column and the filter are pasted into the SQL text, and the values travel as
        /// parameters. The result is the scalar of the first row.
        /// </summary>
        object Item(string column, string where, params (string, object)[] args) =>
            db.Scalar("SELECT " + column + " FROM McOrganization WHERE " + where, args);

        int Members(Guid agId) => Convert.ToInt32(db.Scalar("SELECT COUNT(*) FROM McAccessGroupUser WHERE ag_id = @a", ("@a", agId)));

        [Fact]
        public void EditorBuildsTheChartAndKeepsItsTeamsGroupsInStep()
        {
            var c = NewChart("w4edit.example");
            var browser = Admin();
            // The editor lists the domain's accounts as "Name (login)".
            string page = browser.Get($"/Domain/Organization/OrganizationEdit.aspx?id={c.Chart}&domain={c.Domain}");
            Assert.Contains("Ann (ann)", page);

            // Two teams under the root (the newest first), Ann in the first made.
            Ajax(browser, "0", "NewPart");
            // After one NewPart the chart holds exactly one item with orz_type 1, so this lookup
            // matches a single row.
            Guid first = (Guid)Item("orz_id", "or_id = @o AND orz_type = 1", ("@o", c.Chart));
            Ajax(browser, "0", "NewPart");
            Guid second = (Guid)Item("orz_id", "or_id = @o AND orz_type = 1 AND orz_id <> @f", ("@o", c.Chart), ("@f", first));
            // New teams go first in the tree, so the team made first sits at 0_1 and the newer one
            // at 0_0.
            Ajax(browser, "0_1", "AddMember", ("MemberList", c.Ann.ToString()));
            Assert.Equal(first, Item("orz_parent", "orz_member_id = @m", ("@m", c.Ann)));
            Assert.Equal(1, Members(first));

            // Dragged onto the other team, Ann moves there.
            browser.Post(("__EVENTTARGET", "OrgzTree"), ("__EVENTARGUMENT", "Drop|0_1_0|0_0"));
            // The drop above names source 0_1_0, which is Ann as the first child of the team at
            // 0_1, and target 0_0, the newer team.
            Assert.Equal(second, Item("orz_parent", "orz_member_id = @m", ("@m", c.Ann)));

            // Moving the second team under the first rebuilds the groups: Ann is in both.
            Ajax(browser, "0_0", "MovePart|" + second + "|" + first);
            Assert.Equal(first, Item("orz_parent", "orz_id = @s", ("@s", second)));
            // Ann is now in the second team, which sits under the first team, so the rebuilt group
            // of each team holds her once.
            Assert.Equal(1, Members(first));
            Assert.Equal(1, Members(second));

            // Removing the first team takes the second, Ann's item and both groups with it.
            Ajax(browser, "0_0", "Delete");
            // After the move the root has one child, the first team, at 0_0. Deleting that node
            // empties the whole chart.
            Assert.Equal(0, Convert.ToInt32(Item("COUNT(*)", "or_id = @o", ("@o", c.Chart))));
            Assert.Equal(0, Convert.ToInt32(db.Scalar("SELECT COUNT(*) FROM McAccessGroup WHERE ag_id IN (@f, @s)", ("@f", first), ("@s", second))));
            Assert.Equal(0, Members(first) + Members(second));

            // A domain administrator of another domain gets no chart and no accounts.
            NewChart("w4other.example");
            // This session uses the same chart and domain ids as the sa session, only under
            // another domain's administrator.
            page = Admin("boss@w4other.example", "pw").Get($"/Domain/Organization/OrganizationEdit.aspx?id={c.Chart}&domain={c.Domain}");
            Assert.DoesNotContain("Ann (ann)", page);
        }

        [Fact]
        public void ItemDialogsRenameTeamsAndEditMembers()
        {
            var c = NewChart("w4items.example");
            Guid title;
            using (var conn = db.Open())
            {
                Mcsp.McOrgzTitleInsert(conn, null, c.Chart, "Chief", 5);
                // The insert's return value is not used, so the new title's id is read back from
                // the table.
                title = (Guid)db.Scalar("SELECT ort_id FROM McOrgzTitle WHERE or_id = @o", ("@o", c.Chart));
            }
            var browser = Admin();
            browser.Get($"/Domain/Organization/OrganizationEdit.aspx?id={c.Chart}&domain={c.Domain}");
            Ajax(browser, "0", "NewPart");
            Ajax(browser, "0", "NewPart");
            // Newest first again, so 0_0 is the team made second. Bo and the outside member go
            // under that team.
            Ajax(browser, "0_0", "AddMember", ("MemberList", c.Bo.ToString()));
            Ajax(browser, "0_0", "NewExtMember");
            // parts[0] is the team holding Bo. The lookup on the next line fills parts[1] with the
            // other team.
            Guid[] parts = { (Guid)Item("orz_parent", "orz_member_id = @m", ("@m", c.Bo)), Guid.Empty };
            parts[1] = (Guid)Item("orz_id", "or_id = @o AND orz_type = 1 AND orz_id <> @p", ("@o", c.Chart), ("@p", parts[0]));

            // A team renamed, with its group; a name another team's group has is refused.
            browser.Get("/Domain/Organization/OrgzPartItem.aspx?id=" + parts[0]);
            // The post sends the dialog loaded by the Get above.
            browser.Post(("NameTextBox", "Sales"), ("ViewOrderTextBox", "2"), ("OKButton", "OK"));
            Assert.Equal("Sales", Item("orz_name", "orz_id = @p", ("@p", parts[0])));
            // The rename also changes the name of the team's access group, which is stored under
            // the team's id.
            Assert.Equal("Sales", db.Scalar("SELECT ag_name FROM McAccessGroup WHERE ag_id = @p", ("@p", parts[0])));
            browser.Get("/Domain/Organization/OrgzPartItem.aspx?id=" + parts[1]);
            browser.Post(("NameTextBox", "Sales"), ("OKButton", "OK"));
            // The first team's group already uses "Sales", so the second rename is not saved.
            Assert.NotEqual("Sales", Item("orz_name", "orz_id = @p", ("@p", parts[1])));

            // A member's name, title and order.
            Guid bo = (Guid)Item("orz_id", "orz_member_id = @m", ("@m", c.Bo));
            // The member dialog offers the chart's titles, including the one inserted above.
            Assert.Contains("Chief", browser.Get($"/Domain/Organization/OrgzItem.aspx?orid={c.Chart}&id={bo}"));
            browser.Post(("NameTextBox", "Bo B."), ("TitleComboBox", title.ToString()), ("ViewOrderTextBox", "3"), ("OKButton", "OK"));
            Assert.Equal(title, Item("ort_id", "orz_id = @b", ("@b", bo)));
            Assert.Equal(3, Convert.ToInt32(Item("orz_vieworder", "orz_id = @b", ("@b", bo))));

            // An outside member's name and address.
            Guid ext = (Guid)Item("orz_id", "or_id = @o AND orz_type = 3", ("@o", c.Chart));
            // An item with orz_type 3 is the outside member that NewExtMember created.
            browser.Get($"/Domain/Organization/OrgzExtItem.aspx?orid={c.Chart}&id={ext}");
            browser.Post(("NameTextBox", "Eve"), ("MailAddrTextBox", "eve@outside.example"), ("OKButton", "OK"));
            Assert.Equal("eve@outside.example", Item("orz_extmailaddr", "orz_id = @e", ("@e", ext)));

            // The team picker offers the other teams, never the one moved.
            string page = browser.Get($"/Domain/Organization/OrgzPartSelect.aspx?orid={c.Chart}&id={parts[1]}");
            // The picker renders each team as a data-value attribute that holds its id.
            Assert.Contains("data-value=\"" + parts[0] + "\"", page);
            Assert.DoesNotContain("data-value=\"" + parts[1] + "\"", page);

            // A domain administrator of another domain, under his own domain's id, gets none of them.
            var o = NewChart("w4items2.example");
            // This second domain's administrator passes his own domain id below along with the ids
            // of the first chart's items.
            var boss = Admin("boss@w4items2.example", "pw");
            Assert.DoesNotContain("Sales", boss.Get("/Domain/Organization/OrgzPartItem.aspx?id=" + parts[0]));
            Assert.DoesNotContain("Bo B.", boss.Get($"/Domain/Organization/OrgzItem.aspx?orid={c.Chart}&id={bo}"));
            Assert.DoesNotContain("eve@outside.example", boss.Get($"/Domain/Organization/OrgzExtItem.aspx?orid={c.Chart}&id={ext}"));
            Assert.DoesNotContain(parts[0].ToString(), boss.Get($"/Domain/Organization/OrgzPartSelect.aspx?orid={c.Chart}&id={parts[1]}"));
            // A matching domain id in the URL does not expose another domain's chart.
            Assert.DoesNotContain("Bo B.", boss.Get($"/Domain/Organization/OrganizationEdit.aspx?id={c.Chart}&domain={o.Domain}"));
            Assert.DoesNotContain("Chief", boss.Get($"/Domain/Organization/OrgzTitleEdit.aspx?id={c.Chart}&domain={o.Domain}"));
            Assert.DoesNotContain("value=\"Chart\"", boss.Get($"/Domain/Organization/OrganizationConfig.aspx?id={c.Chart}&domain={o.Domain}"));
        }

        [Fact]
        public void SendMailReferersGetTheirMailboxAndRule()
        {
            var c = NewChart("w4ref.example");
            // The delete comes first so that exactly one row holds the setting as 'true', whatever
            // earlier runs left behind.
            db.Execute("DELETE FROM McGlobalConfig WHERE gc_attrname = 'UseSendMailReferer'");
            db.Execute("INSERT INTO McGlobalConfig (gc_attrname, gc_attrvalue) VALUES ('UseSendMailReferer', 'true')");
            var browser = Admin();
            // With the setting on, the editor offers AddSendMailReferer as an action.
            Assert.Contains("data-value=\"AddSendMailReferer\"", browser.Get($"/Domain/Organization/OrganizationEdit.aspx?id={c.Chart}&domain={c.Domain}"));
            Ajax(browser, "0", "NewPart");
            // The chart holds one item at this point, so the lookup is unambiguous.
            Guid part = (Guid)Item("orz_id", "or_id = @o", ("@o", c.Chart));

            // Ann twice and Bo: each address once, both made to file the copies in "Referred".
            browser.Get($"/Domain/Organization/AddSendMailReferer.aspx?id={part}&orid={c.Chart}&domain={c.Domain}");
            // Each post adds one address to the dialog's list. Ann is posted twice to show that
            // duplicates are dropped.
            foreach (string user in new[] { "ann", "ann", "bo" })
                browser.Post(("DomainUserList", user + "@w4ref.example"), ("AddRefererButton", "Add"));
            browser.Post(("AutoCreateCheckBox", "on"), ("MailboxNameTextBox", "Referred"), ("MailRuleNameTextBox", "Copies"), ("OKButton", "OK"));
            // Addresses are stored once each, in the order added, with a semicolon after every
            // one.
            Assert.Equal("ann@w4ref.example;bo@w4ref.example;", Item("orz_referer", "orz_id = @p", ("@p", part)));
            foreach (Guid user in new[] { c.Ann, c.Bo })
            {
                // Checking the auto-create option gave each referer one "Referred" mailbox and one
                // "Copies" rule with sequence 1.
                Assert.Equal(1, Convert.ToInt32(db.Scalar("SELECT COUNT(*) FROM McRsMailbox WHERE mb_ownerId = @u AND mb_name = 'Referred'", ("@u", user))));
                Assert.Equal(1, Convert.ToInt32(db.Scalar("SELECT uf_sequence FROM McUserFilter WHERE du_id = @u AND uf_name = 'Copies'", ("@u", user))));
            }

            // A domain administrator of another domain, under his own domain's id, gets none of them.
            var o = NewChart("w4ref2.example");
            // The referer dialog for the first chart, opened under the second domain's id, does
            // not list its addresses.
            Assert.DoesNotContain("bo@w4ref.example", Admin("boss@w4ref2.example", "pw").Get($"/Domain/Organization/AddSendMailReferer.aspx?id={part}&orid={c.Chart}&domain={o.Domain}"));
        }

        [Fact]
        public void EditorShowsWhatOrztoolsImportedAndOrztoolsExportsWhatItSaved()
        {
            var c = NewChart("w4orz.example");
            string file = Path.Combine(Tool.NewFolder("orz"), "chart.csv");
            // The true flag makes the file start with a UTF-8 byte order mark. The one row holds a
            // login, a team, a display name and an empty last field.
            File.WriteAllText(file, "ann,Sales,Ann Adams,\n", new UTF8Encoding(true));
            Tool.Run("orztools.exe", $"import -orid {c.Chart} \"{file}\"");

            var browser = Admin();
            string page = browser.Get($"/Domain/Organization/OrganizationEdit.aspx?id={c.Chart}&domain={c.Domain}");
            // The import made the team "Sales" and the member "Ann Adams", and the editor renders
            // both as links.
            Assert.Contains(">Sales</a>", page);
            Assert.Contains(">Ann Adams</a>", page);

            // After the import the team "Sales" is the root's only child, at 0_0.
            Ajax(browser, "0_0", "AddMember", ("MemberList", c.Bo.ToString()));
            Tool.Run("orztools.exe", $"export -orid {c.Chart} \"{file}\"");
            // The export rewrites the same file with one row per member, Ann first. ReadAllText
            // strips any byte order mark before the comparison.
            Assert.Equal("ann,Sales,Ann Adams,\nbo,Sales,Bo,\n", File.ReadAllText(file, Encoding.UTF8));
        }

        /// <summary>The postback target or the field name in the page whose name ends with the control's id.</summary>
        static string Target(string page, string id) => Regex.Match(page, @"__doPostBack\((?:'|&#39;)([^'&]*" + id + ")").Groups[1].Value;
        /// <summary>
        /// Both Target and Field return the whole name, including the prefix that containers add. A
        /// failed match gives an empty string.
        /// </summary>
        static string Field(string page, string id) => Regex.Match(page, "name=\"([^\"]*" + id + ")\"").Groups[1].Value;

        [Fact]
        public void ListConfigAndTitlesKeepTheDomainsCharts()
        {
            // The domain is created without a chart, so the chart made below is the only chart it
            // owns.
            Guid dmId = Domains.NewDomain("w4list.example");
            var browser = Admin();
            browser.Get("/Domain/Organization/OrganizationList.aspx?value=" + dmId);

            // A new chart, then renamed; the list shows it.
            browser.Get("/Domain/Organization/OrganizationConfig.aspx?new=true&domain=" + dmId);
            browser.Post(("NameTextBox", "Staff"), ("DescTextBox", "All of us"), ("ApplyButton", "Apply"));
            // Applying the new chart returns the browser to the list page.
            Assert.Equal("/Domain/Organization/OrganizationList.aspx", browser.Url);
            Guid orId = (Guid)db.Scalar("SELECT or_id FROM McRsOrganization WHERE or_owner_id = @d", ("@d", dmId));
            // The lambda queries again on each call, so it can count the grants both after
            // creation and after removal.
            Func<int> grants = () => Convert.ToInt32(db.Scalar("SELECT COUNT(*) FROM McResourceAccessGroup WHERE resourceId = @o", ("@o", orId)));
            // Creating the chart also adds rows in McResourceAccessGroup for it.
            Assert.True(grants() > 0);
            browser.Get($"/Domain/Organization/OrganizationConfig.aspx?id={orId}&domain={dmId}");
            // The page returned by Post already shows the new name.
            Assert.Contains(">Staff chart<", browser.Post(("NameTextBox", "Staff chart"), ("ApplyButton", "Apply")));

            // Titles: two added, a second "Chief" refused.
            browser.Get($"/Domain/Organization/OrgzTitleEdit.aspx?id={orId}&domain={dmId}");
            foreach (string title in new[] { "Chief", "Clerk", "Chief" })
            {
                // The generated control names change with their container, so each post reads the
                // target and the field name from the page currently loaded.
                browser.Post(("__EVENTTARGET", Target(browser.Page, "AddButton")));
                browser.Post((Field(browser.Page, "NameTextBox"), title), ("__EVENTTARGET", Target(browser.Page, "SaveButton")));
            }
            Assert.Contains("The chart has a title of that name already.", browser.Page);
            // Only two titles exist because the second "Chief" was refused with the message above.
            Assert.Equal(2, Convert.ToInt32(db.Scalar("SELECT COUNT(*) FROM McOrgzTitle WHERE or_id = @o", ("@o", orId))));

            // A domain administrator of another domain sees none of its charts.
            NewChart("w4list2.example");
            Assert.DoesNotContain("Staff chart", Admin("boss@w4list2.example", "pw").Get("/Domain/Organization/OrganizationList.aspx?value=" + dmId));

            // Removed from the list, with its titles.
            browser.Get("/Domain/Organization/OrganizationList.aspx?value=" + dmId);
            // The postback of the control whose id ends in b4 removes the chart. The checks that
            // follow show its row, its titles and its grants all go.
            browser.Post(("__EVENTTARGET", Target(browser.Page, "b4")));
            Assert.Equal(0, Convert.ToInt32(db.Scalar("SELECT COUNT(*) FROM McRsOrganization WHERE or_id = @o", ("@o", orId))));
            Assert.Equal(0, Convert.ToInt32(db.Scalar("SELECT COUNT(*) FROM McOrgzTitle WHERE or_id = @o", ("@o", orId))));
            Assert.Equal(0, grants());
        }
    }
}
