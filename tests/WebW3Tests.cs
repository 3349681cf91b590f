using System;
using System.Data;
using TORVINIA.MailCarrier.StgBase;
using Xunit;

namespace Backend.Tests
{
    /// <summary>W3: access groups and resource access, through the running console.</summary>
    public class WebW3Tests : IClassFixture<WebConsole>
    {
        readonly WebConsole console;
        readonly Database db = Database.Shared;

        public WebW3Tests(WebConsole console)
        {
            this.console = console;
        }

        /// <summary>A domain with users "boss" (its administrator) and "clerk"; their ids are returned.</summary>
        (Guid Domain, Guid Boss, Guid Clerk) NewDomain(string name)
        {
            Guid dmId = Domains.NewDomain(name);
            Guid boss = Domains.NewUser(dmId, "boss", "Boss"), clerk = Domains.NewUser(dmId, "clerk", "Clerk");
            using (var conn = db.Open())
                Mcsp.McAccessGroupUserInsert(conn, null, Group(dmId, (int)Mcsp.AccessGroupType.DomainAdmin), boss);
            return (dmId, boss, clerk);
        }

        Guid Group(Guid dmId, int type)
        {
            return (Guid)db.Scalar("SELECT ag_id FROM McAccessGroup WHERE dm_id = @d AND ag_type = @t", ("@d", dmId), ("@t", type));
        }

        int Count(string sql, Guid id)
        {
            return Convert.ToInt32(db.Scalar(sql, ("@id", id)));
        }

        WebConsole.Session Admin(string user = "sa", string password = "admin")
        {
            var browser = new WebConsole.Session(console);
            browser.LogOn(user, password);
            return browser;
        }

        [Fact]
        public void GroupDialogListsTheDomainsGroupsButTheFolderOwners()
        {
            var d = NewDomain("w3dlg.example");
            var other = NewDomain("w3dlg2.example");

            string page = Admin().Get("/Domain/Access/GroupDlg.aspx?domain=" + d.Domain);
            Assert.Contains("data-value=\"" + Group(d.Domain, 2) + "\"", page);
            Assert.Contains(">Domain Users</a>", page);
            Assert.DoesNotContain(Group(d.Domain, 5).ToString(), page);
            Assert.Contains("class=\"rtChk\"", page);

            // A domain administrator sees nothing of another domain.
            var boss = Admin("boss@w3dlg2.example", "pw");
            page = boss.Get("/Domain/Access/GroupDlg.aspx?domain=" + d.Domain);
            Assert.Equal("/Domain/Access/GroupDlg.aspx", boss.Url);
            Assert.DoesNotContain(Group(d.Domain, 2).ToString(), page);
        }

        [Fact]
        public void UserDialogListsAndFiltersTheDomainsUsers()
        {
            var d = NewDomain("w3user.example");
            var browser = Admin();

            string page = browser.Get("/Domain/Access/UserDlg.aspx?domain=" + d.Domain);
            Assert.Contains("data-value=\"" + d.Boss + "\"", page);
            Assert.Contains(">clerk (Clerk)</a>", page);

            page = browser.Post(("NameFilterTextBox", "cle"), ("FilterButton", "Search"));
            Assert.Contains("data-value=\"" + d.Clerk + "\"", page);
            Assert.DoesNotContain(d.Boss.ToString(), page);
        }

        [Fact]
        public void OrganizationDialogShowsTheChosenChartsParts()
        {
            var d = NewDomain("w3orgz.example");
            Guid sales = Guid.NewGuid(), chartB;
            using (var conn = db.Open())
            {
                Guid chartA = Mcsp.McRsOrganizationInsert(conn, null, d.Domain, "Chart A", "");
                chartB = Mcsp.McRsOrganizationInsert(conn, null, d.Domain, "Chart B", "");
                string part = "INSERT INTO McOrganization (orz_id, or_id, orz_parent, orz_type, orz_name, orz_member_id) VALUES (@id, @or, @parent, @type, @name, @member)";
                db.Execute(part, ("@id", sales), ("@or", chartA), ("@parent", Guid.Empty), ("@type", 1), ("@name", "Sales"), ("@member", Guid.Empty));
                db.Execute(part, ("@id", Guid.NewGuid()), ("@or", chartA), ("@parent", sales), ("@type", 1), ("@name", "Export"), ("@member", Guid.Empty));
                db.Execute(part, ("@id", Guid.NewGuid()), ("@or", chartA), ("@parent", sales), ("@type", 2), ("@name", "Kim"), ("@member", d.Clerk));
            }
            var browser = Admin();

            string page = browser.Get("/Domain/Access/OrgzDlg.aspx?domain=" + d.Domain);
            Assert.Contains("data-value=\"" + sales + "\"", page);
            Assert.Contains(">Export</a>", page);
            Assert.DoesNotContain(">Kim</a>", page);

            page = browser.Post(("__EVENTTARGET", "OrgzComboBox"), ("OrgzComboBox", chartB.ToString()));
            Assert.DoesNotContain(">Sales</a>", page);
            Assert.Contains(">This organization chart has no parts.</a>", page);
        }
    }
}
