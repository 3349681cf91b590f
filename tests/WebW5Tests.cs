using System;
using System.Text.RegularExpressions;
using TORVINIA.MailCarrier.StgBase;
using Xunit;

namespace Backend.Tests
{
    /// <summary>W5: a domain's shared resources, mailing lists, filters and spam settings, through the running console.</summary>
    public class WebW5Tests : IClassFixture<WebConsole>
    {
        readonly WebConsole console;
        readonly Database db = Database.Shared;

        public WebW5Tests(WebConsole console)
        {
            this.console = console;
        }

        /// <summary>A domain with its administrator "boss" (password "pw").</summary>
        Guid NewDomain(string name)
        {
            Guid dmId = Domains.NewDomain(name);
            Guid boss = Domains.NewUser(dmId, "boss", "Boss");
            using (var conn = db.Open())
                Mcsp.McAccessGroupUserInsert(conn, null, Group(dmId, Mcsp.AccessGroupType.DomainAdmin), boss);
            return dmId;
        }

        Guid Group(Guid dmId, Mcsp.AccessGroupType type)
        {
            return (Guid)db.Scalar("SELECT ag_id FROM McAccessGroup WHERE dm_id = @d AND ag_type = @t", ("@d", dmId), ("@t", (int)type));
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

        /// <summary>Clicks the grid's Delete button in the row that shows the text.</summary>
        static string DeleteRow(WebConsole.Session browser, string text)
        {
            Match row = Regex.Match(browser.Page, "<tr[^>]*>(?:(?!</tr>).)*" + Regex.Escape(text) + "(?:(?!</tr>).)*</tr>", RegexOptions.Singleline);
            Match button = Regex.Match(row.Value, "__doPostBack\\(&#39;([^&]+)&#39;,&#39;([^&]*)&#39;\\)|name=\"([^\"]+)\" value=\"Delete\"");
            return button.Groups[3].Success ? browser.Post((button.Groups[3].Value, "Delete"))
                : browser.Post(("__EVENTTARGET", button.Groups[1].Value), ("__EVENTARGUMENT", button.Groups[2].Value));
        }

        [Fact]
        public void SharedMailboxesAreCreatedListedAndDeleted()
        {
            Guid dm = NewDomain("w5mb.example");
            var browser = Admin();
            string list = browser.Get("/Domain/Mailbox/MailboxList.aspx?value=" + dm);
            browser.Get("/Domain/Mailbox/" + Regex.Match(list, "href=\"(MailboxConfig.aspx[^\"]*)\"").Groups[1].Value.Replace("&amp;", "&"));
            browser.Post(("NameTextBox", "Sales"), ("DescTextBox", "Orders"), ("ShowOrder", "2"), ("ApplyButton", "Apply"));
            Assert.Equal("/Domain/Mailbox/MailboxList.aspx", browser.Url);
            browser.Get("/Domain/Mailbox/MailboxConfig.aspx?new=true&domain=" + dm);
            list = browser.Post(("NameTextBox", "Support"), ("ShowOrder", "1"), ("ApplyButton", "Apply"));
            Assert.Matches("Support.*Sales", list.Replace("\n", ""));

            Guid sales = (Guid)db.Scalar("SELECT mb_id FROM McRsMailbox WHERE mb_ownerId = @id AND mb_name = 'Sales'", ("@id", dm));
            Assert.Equal(1, Count("SELECT COUNT(*) FROM McMailboxFolder WHERE mb_id = @id", sales));
            DeleteRow(browser, ">Sales<");
            Assert.Equal(0, Count("SELECT COUNT(*) FROM McMailboxFolder WHERE mb_id = @id", sales));
            Assert.Equal(1, Count("SELECT COUNT(*) FROM McRsMailbox WHERE mb_ownerId = @id", dm));
            Assert.DoesNotContain(">Sales<", browser.Page);
        }
    }
}
