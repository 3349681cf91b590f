/*
 * Drives the web console's access pages as a browser would, then reads the database to check what
 * the pages saved. Each test builds a fresh domain through NewDomain, which adds the users boss
 * and clerk and puts boss in the domain-admin group. Tests log on either as sa or as that boss, to
 * check domain-scoped refusals. Post calls carry no URL and follow a Get of the form they fill, so
 * that Get must come first. The helpers Group, GroupNamed and Count look up group ids and row
 * counts for the asserts.
 */
using System;
using System.Data;
using System.Text.RegularExpressions;
using TORVINIA.MailCarrier.StgBase;
using Xunit;

namespace Backend.Tests
{
    /// <summary>Access groups and resource access, through the running console.</summary>
    public class WebAccessGroupsTests : IClassFixture<WebConsole>
    {
        /// <summary>
        /// xUnit makes one WebConsole for all tests of this class and passes it to the constructor,
        /// so each test opens its own Session on the same console.
        /// </summary>
        readonly WebConsole console;
        readonly Database db = Database.Shared;

        public WebAccessGroupsTests(WebConsole console)
        {
            this.console = console;
        }

        /// <summary>A domain with users "boss" (its administrator) and "clerk"; their ids are returned.</summary>
        (Guid Domain, Guid Boss, Guid Clerk) NewDomain(string name)
        {
            // Each test passes its own domain name, which keeps its rows apart from those of the
            // other tests on the shared database.
            Guid dmId = Domains.NewDomain(name);
            Guid boss = Domains.NewUser(dmId, "boss", "Boss"), clerk = Domains.NewUser(dmId, "clerk", "Clerk");
            using (var conn = db.Open())
                Mcsp.McAccessGroupUserInsert(conn, null, Group(dmId, (int)Mcsp.AccessGroupType.DomainAdmin), boss);
            return (dmId, boss, clerk);
        }

        Guid Group(Guid dmId, int type)
        {
            // Unboxing the scalar with (Guid) throws if no group of that type exists in the
            // domain, so a missing default group fails the test right here.
            return (Guid)db.Scalar("SELECT ag_id FROM McAccessGroup WHERE dm_id = @d AND ag_type = @t", ("@d", dmId), ("@t", type));
        }

        int Count(string sql, Guid id)
        {
            // Convert.ToInt32 is used so the same helper reads both COUNT(*) results and stored
            // flag values, whatever integer type the column comes back as.
            return Convert.ToInt32(db.Scalar(sql, ("@id", id)));
        }

        WebConsole.Session Admin(string user = "sa", string password = "admin")
        {
            // Each call opens a new session, so a second Admin call gives a separate logged-on
            // browser rather than reusing one.
            var browser = new WebConsole.Session(console);
            browser.LogOn(user, password);
            return browser;
        }

        const string Config = "/Domain/Access/AccessGroupConfig.aspx";

        Guid GroupNamed(Guid dmId, string name)
        {
            return (Guid)db.Scalar("SELECT ag_id FROM McAccessGroup WHERE dm_id = @d AND ag_name = @n", ("@d", dmId), ("@n", name));
        }

        /// <summary>The name of the delete button in the list's row of the group, or null.</summary>
        static string DeleteButton(string list, string group)
        {
            // Singleline lets the lazy pattern cross line breaks, so each match is exactly one
            // table row of the list.
            foreach (Match row in Regex.Matches(list, "<tr[^>]*>(.*?)</tr>", RegexOptions.Singleline))
                if (row.Value.Contains(">" + group + "</a>"))
                {
                    // The two alternatives accept the name attribute either before or after
                    // type="image"; only one group captures, so concatenating both groups yields
                    // the name.
                    var button = Regex.Match(row.Value, "<input[^>]*type=\"image\"[^>]*name=\"([^\"]+)\"|<input[^>]*name=\"([^\"]+)\"[^>]*type=\"image\"");
                    // A row with the group's link but no image button gives null, which is how the
                    // test shows that a group cannot be deleted.
                    return button.Success ? button.Groups[1].Value + button.Groups[2].Value : null;
                }
            return null;
        }

        [Fact]
        public void NewGroupGetsTheMembersAddedAndADuplicateNameIsRefused()
        {
            var d = NewDomain("w3new.example");
            var browser = Admin();
            browser.Get(Config + "?new=true&domain=" + d.Domain);

            // List box values are user ids with an "N" prefix; each Add posts one selection, and
            // the members are only kept in the form until Apply.
            browser.Post(("UserListBox", "N" + d.Boss), ("AddButton", "Add >"));
            browser.Post(("UserListBox", "N" + d.Clerk), ("AddButton", "Add >"));
            string list = browser.Post(("NameTextBox", "Team"), ("DescTextBox", "both"), ("ApplyButton", "Apply"));

            // Apply returns to the group list page, whose body is the list checked next.
            Assert.Equal("/Domain/Access/AccessGroupList.aspx", browser.Url);
            Assert.Contains(">Team</a>", list);
            Guid team = GroupNamed(d.Domain, "Team");
            // A group made in the form has ag_type 4, and both posted members were saved with it.
            Assert.Equal(4, (int)db.Scalar("SELECT ag_type FROM McAccessGroup WHERE ag_id = @id", ("@id", team)));
            Assert.Equal(2, Count("SELECT COUNT(*) FROM McAccessGroupUser WHERE ag_id = @id", team));

            // Both a custom name already used and the name of a default group are refused with the
            // same message.
            foreach (string name in new[] { "Team", "Domain Users" })
            {
                browser.Get(Config + "?new=true&domain=" + d.Domain);
                Assert.Contains("could not be saved", browser.Post(("NameTextBox", name), ("ApplyButton", "Apply")));
            }
            // A fresh domain has three groups (the other domain test counts three), so four means
            // only Team was added and neither refused name left a row.
            Assert.Equal(4, Count("SELECT COUNT(*) FROM McAccessGroup WHERE dm_id = @id", d.Domain));
        }

        [Fact]
        public void MembersRemovedAndAddedInTheFormAreSavedAndRemovingTheGroupRemovesItsRows()
        {
            var d = NewDomain("w3edit.example");
            Guid team, resource = Guid.NewGuid();
            using (var conn = db.Open())
            {
                // The group is seeded straight into the database with one member and one resource
                // grant, so the later delete can be checked for all three tables.
                team = Mcsp.McAccessGroupInsert(conn, null, d.Domain, "Team", "");
                Mcsp.McAccessGroupUserInsert(conn, null, team, d.Clerk);
                Mcsp.McResourceAccessGroupInsert(conn, null, team, resource, 1);
            }
            // Logging on as the domain's own boss shows that a domain administrator may edit
            // groups in their own domain.
            var browser = Admin("boss@w3edit.example", "pw");
            browser.Get(Config + "?domain=" + d.Domain + "&group=" + team);

            // Removing the clerk and adding the boss happen on separate postbacks; only the final
            // Apply writes them, together with the rename.
            browser.Post(("GroupListBox", "N" + d.Clerk), ("DelButton", "< Remove"));
            browser.Post(("UserListBox", "N" + d.Boss), ("AddButton", "Add >"));
            browser.Post(("NameTextBox", "Crew"), ("ApplyButton", "Apply"));

            Assert.Equal("Crew", db.Scalar("SELECT ag_name FROM McAccessGroup WHERE ag_id = @id", ("@id", team)));
            Assert.Equal(d.Boss, db.Scalar("SELECT du_id FROM McAccessGroupUser WHERE ag_id = @id", ("@id", team)));
            Assert.Equal(1, Count("SELECT COUNT(*) FROM McAccessGroupUser WHERE ag_id = @id", team));

            // A member removed and added back before Apply stays a member, and the form saves.
            browser.Get(Config + "?domain=" + d.Domain + "&group=" + team);
            browser.Post(("GroupListBox", "N" + d.Boss), ("DelButton", "< Remove"));
            // The boss comes back with the "D" prefix rather than "N"; the check is that this
            // round trip still saves and leaves him the only member.
            browser.Post(("UserListBox", "D" + d.Boss), ("AddButton", "Add >"));
            browser.Post(("ApplyButton", "Apply"));
            Assert.DoesNotContain("could not be saved", browser.Page);
            Assert.Equal(d.Boss, db.Scalar("SELECT du_id FROM McAccessGroupUser WHERE ag_id = @id", ("@id", team)));

            // The list offers deleting custom groups only; deleting one takes its members and grants.
            string list = browser.Get("/Domain/Access/AccessGroupList.aspx?value=" + d.Domain);
            // The custom group's row has a delete button, while the default "Domain Users" row has
            // none.
            string delete = DeleteButton(list, "Crew");
            Assert.Null(DeleteButton(list, "Domain Users"));
            // An image input submits its click as name.x and name.y coordinates, so posting both
            // fields presses the delete button.
            browser.Post((delete + ".x", "1"), (delete + ".y", "1"));
            Assert.Equal(0, Count("SELECT COUNT(*) FROM McAccessGroup WHERE ag_id = @id", team));
            Assert.Equal(0, Count("SELECT COUNT(*) FROM McAccessGroupUser WHERE ag_id = @id", team));
            Assert.Equal(0, Count("SELECT COUNT(*) FROM McResourceAccessGroup WHERE ag_id = @id", team));
        }

        [Fact]
        public void DomainAdminIsKeptOutOfAnotherDomainsGroups()
        {
            var own = NewDomain("w3own.example");
            var other = NewDomain("w3other.example");
            // Type 3 is the group shown as "Domain Users"; the boss of the first domain tries to
            // read and change it in the second.
            Guid users = Group(other.Domain, 3);
            var browser = Admin("boss@w3own.example", "pw");

            Assert.DoesNotContain(">Domain Users</a>", browser.Get("/Domain/Access/AccessGroupList.aspx?value=" + other.Domain));
            string page = browser.Get(Config + "?domain=" + other.Domain + "&group=" + users);
            // The other domain's member ids must not appear anywhere in the page.
            Assert.DoesNotContain(other.Clerk.ToString(), page);
            // Nor under his own domain's id.
            Assert.DoesNotContain("value=\"Domain Users\"", browser.Get(Config + "?domain=" + own.Domain + "&group=" + users));
            // Renaming the foreign default group and creating a group in the foreign domain are
            // both tried; the two asserts below show that neither changed the database.
            browser.Get(Config + "?domain=" + other.Domain + "&group=" + users);
            browser.Post(("NameTextBox", "Taken"), ("ApplyButton", "Apply"));
            browser.Get(Config + "?new=true&domain=" + other.Domain);
            browser.Post(("NameTextBox", "Taken"), ("ApplyButton", "Apply"));

            Assert.Equal("Domain Users", db.Scalar("SELECT ag_name FROM McAccessGroup WHERE ag_id = @id", ("@id", users)));
            // Three is the count a fresh domain starts with, so no "Taken" group was added.
            Assert.Equal(3, Count("SELECT COUNT(*) FROM McAccessGroup WHERE dm_id = @id", other.Domain));
        }

        [Fact]
        public void ResourceAccessGrantsExactlyTheFlagsTicked()
        {
            // Hosted by the organization chart's form; its flags are Read 1, Write 2, Messenger 4.
            var d = NewDomain("w3res.example");
            Guid users = Group(d.Domain, 3), chart;
            using (var conn = db.Open())
            {
                // Resource rows are tied to the chart's id: the Domain Users group gets Read (1)
                // and the clerk gets Read and Write (1 + 2 = 3).
                chart = Mcsp.McRsOrganizationInsert(conn, null, d.Domain, "Chart", "");
                Mcsp.McResourceAccessGroupInsert(conn, null, users, chart, 1);
                Mcsp.McResourceDomainUserInsert(conn, null, d.Clerk, chart, 3);
            }
            var browser = Admin();
            string page = browser.Get("/Domain/Organization/OrganizationConfig.aspx?domain=" + d.Domain + "&id=" + chart);
            // Each entry of the resource's access list is a value of the form prefix, id, ";",
            // flags, with "U" for a user and "G" for a group.
            Assert.Contains("value=\"U" + d.Clerk + ";3\"", page);
            // The page's ajax manager id is read from its __doPostBack call, and the ids of the
            // sibling controls are made by swapping the last name part.
            string ajax = Regex.Match(page, "__doPostBack\\('([^']*RadAjaxManager1)'").Groups[1].Value;
            string list = ajax.Replace("RadAjaxManager1", "UserListBox"), flags = ajax.Replace("RadAjaxManager1", "AuthorityList");

            // The user dialog hands back the boss; he gets the form's default flag (Read).
            browser.Post(("__EVENTTARGET", ajax), ("__EVENTARGUMENT", "U" + d.Boss + ";"));
            // The clerk's Read and Write become Read and Messenger.
            Assert.Contains("checked", browser.Post(("__EVENTTARGET", list), (list, "U" + d.Clerk + ";3")));
            // Check boxes $0, $1 and $2 are Read, Write and Messenger; $0 on, $1 left out and $2
            // on gives 1 + 4 = 5, and the boss keeps the default 1.
            page = browser.Post(("__EVENTTARGET", flags + "$2"), (flags + "$0", "1"), (flags + "$1", null), (flags + "$2", "4"));
            Assert.Contains("value=\"U" + d.Clerk + ";5\"", page);
            Assert.Contains("value=\"U" + d.Boss + ";1\"", page);
            // The domain users lose their access.
            browser.Post(("__EVENTTARGET", list), (list, "G" + users + ";1"));
            browser.Post((ajax.Replace("RadAjaxManager1", "DelButton"), "Remove"));
            browser.Post(("ApplyButton", "Apply"));

            // The saved flags must match the ticks exactly: 5 for the clerk, 1 for the boss, and
            // no group row left for the chart.
            Assert.Equal(5, Count("SELECT accessFlag FROM McResourceDomainUser WHERE resourceId = @id AND du_id = '" + d.Clerk + "'", chart));
            Assert.Equal(1, Count("SELECT accessFlag FROM McResourceDomainUser WHERE resourceId = @id AND du_id = '" + d.Boss + "'", chart));
            Assert.Equal(0, Count("SELECT COUNT(*) FROM McResourceAccessGroup WHERE resourceId = @id", chart));
        }

        [Fact]
        public void GroupDialogListsTheDomainsGroupsButTheFolderOwners()
        {
            var d = NewDomain("w3dlg.example");
            var other = NewDomain("w3dlg2.example");

            string page = Admin().Get("/Domain/Access/GroupDlg.aspx?domain=" + d.Domain);
            // The type-2 group appears with its id as the item's data value, and the Domain Users
            // group appears by name.
            Assert.Contains("data-value=\"" + Group(d.Domain, 2) + "\"", page);
            Assert.Contains(">Domain Users</a>", page);
            // The domain's type-5 group must not be listed at all, not even by its id.
            Assert.DoesNotContain(Group(d.Domain, 5).ToString(), page);
            // The dialog's tree is rendered with check boxes, which carry the rtChk class.
            Assert.Contains("class=\"rtChk\"", page);

            // A domain administrator sees nothing of another domain.
            var boss = Admin("boss@w3dlg2.example", "pw");
            page = boss.Get("/Domain/Access/GroupDlg.aspx?domain=" + d.Domain);
            // The request still ends on the dialog's own page, but it shows none of the foreign
            // domain's groups.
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
            // Users are listed by their login name followed by their display name in brackets.
            Assert.Contains(">clerk (Clerk)</a>", page);

            // "cle" matches the clerk only, so the boss's id must vanish from the filtered page.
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
                // Parts of a chart are rows of McOrganization; Guid.Empty as parent makes Sales a
                // top-level part, and orz_type 1 marks departments while type 2 with a member id
                // is a person.
                string part = "INSERT INTO McOrganization (orz_id, or_id, orz_parent, orz_type, orz_name, orz_member_id) VALUES (@id, @or, @parent, @type, @name, @member)";
                db.Execute(part, ("@id", sales), ("@or", chartA), ("@parent", Guid.Empty), ("@type", 1), ("@name", "Sales"), ("@member", Guid.Empty));
                db.Execute(part, ("@id", Guid.NewGuid()), ("@or", chartA), ("@parent", sales), ("@type", 1), ("@name", "Export"), ("@member", Guid.Empty));
                db.Execute(part, ("@id", Guid.NewGuid()), ("@or", chartA), ("@parent", sales), ("@type", 2), ("@name", "Kim"), ("@member", d.Clerk));
            }
            var browser = Admin();

            string page = browser.Get("/Domain/Access/OrgzDlg.aspx?domain=" + d.Domain);
            // The dialog opens on the first chart and lists its departments, including the nested
            // Export, but not the person Kim.
            Assert.Contains("data-value=\"" + sales + "\"", page);
            Assert.Contains(">Export</a>", page);
            Assert.DoesNotContain(">Kim</a>", page);

            // Posting the combo box as event target stands in for its automatic postback when
            // chart B is picked.
            page = browser.Post(("__EVENTTARGET", "OrgzComboBox"), ("OrgzComboBox", chartB.ToString()));
            Assert.DoesNotContain(">Sales</a>", page);
            Assert.Contains(">This organization chart has no parts.</a>", page);
        }
    }
}
