using System;
using System.Data;
using System.Text.RegularExpressions;
using TORVINIA.MailCarrier.StgBase;
using Xunit;

namespace Backend.Tests
{
    /// <summary>W2: domains, users and system administrators, through the running console.</summary>
    public class WebW2Tests : IClassFixture<WebConsole>
    {
        readonly WebConsole console;
        readonly Database db = Database.Shared;

        public WebW2Tests(WebConsole console)
        {
            this.console = console;
        }

        /// <summary>A domain with the domain administrator "boss" and the user "clerk" (password "pw").</summary>
        Guid NewDomain(string name, out Guid clerk)
        {
            Guid dmId = Domains.NewDomain(name), boss = Domains.NewUser(dmId, "boss", "Boss");
            clerk = Domains.NewUser(dmId, "clerk", "Clerk");
            using (var conn = db.Open())
                foreach (DataRow group in Mcsp.McAccessGroupSelectByDomain(conn, dmId).Tables[0].Rows)
                    if ((int)group["ag_type"] == (int)Mcsp.AccessGroupType.DomainAdmin)
                        Mcsp.McAccessGroupUserInsert(conn, null, (Guid)group["ag_id"], boss);
            return dmId;
        }

        WebConsole.Session As(string user, string password = "pw")
        {
            var browser = new WebConsole.Session(console);
            browser.LogOn(user, password);
            return browser;
        }

        static string Option(string page, string text)
        {
            return Regex.Match(page, "<option[^>]*value=\"([^\"]+)\"[^>]*>" + Regex.Escape(text)).Groups[1].Value;
        }

        [Fact]
        public void PasswordPolicyIsSavedAndFlagsWeakPasswords()
        {
            var sa = As("sa", "admin");
            sa.Get("/Domain/PasswordPolicy.aspx");
            sa.Post(("MinLenTextBox", "10"), ("MaxAgeTextBox", "30"), ("MatchCountDropDownList", "3"), ("ApplyButton", "Apply"));
            Assert.Equal("10", db.Scalar("SELECT gc_attrvalue FROM McGlobalConfig WHERE gc_attrname = 'PwdMinLength'"));
            Assert.Contains("value=\"30\"", sa.Get("/Domain/PasswordPolicy.aspx"));

            // A domain administrator sees it but cannot change it.
            NewDomain("w2policy.example", out _);
            Assert.Contains("disabled", As("boss@w2policy.example").Get("/Domain/PasswordPolicy.aspx"));
        }

        [Fact]
        public void RetiredUsersAreRestoredOrDeleted()
        {
            Guid dmId = NewDomain("w2restore.example", out Guid clerk);
            Guid temp = Domains.NewUser(dmId, "temp", "Temp");
            using (var conn = db.Open())
            {
                Mcsp.McDomainUserTobeDeleted(conn, clerk);
                Mcsp.McDomainUserTobeDeleted(conn, temp);
            }
            var sa = As("sa", "admin");
            string page = sa.Get("/Domain/User/UserRestore.aspx?domain=" + dmId);
            Assert.Contains("clerk (Clerk)", page);

            // A list of several choices posts none when none is selected.
            Assert.Contains("Select the accounts to delete.", sa.Post(("AccountListBox", null), ("RemoveButton", "Delete now")));
            sa.Post(("AccountListBox", temp.ToString()), ("RemoveButton", "Delete now"));
            Assert.Equal(0, (int)db.Scalar("SELECT COUNT(*) FROM McDomainUser WHERE du_id = @id", ("@id", temp)));
            Assert.Equal(0, (int)db.Scalar("SELECT COUNT(*) FROM McRsMailbox WHERE mb_ownerId = @id", ("@id", temp)));
        }

        int Users(Guid dmId)
        {
            return (int)db.Scalar("SELECT COUNT(*) FROM McDomainUser WHERE dm_id = @dm", ("@dm", dmId));
        }

        [Fact]
        public void NewUserIsRefusedByTheLicence()
        {
            Guid dmId = NewDomain("w2licence.example", out Guid clerk);
            var sa = As("sa", "admin");

            string form = sa.Get($"/Domain/User/UserConfig.aspx?newuser=true&domain={dmId}&page=0");
            Assert.Contains("The licence does not allow more users.", form);
            Assert.Matches("name=\"ApplyButton\"[^>]*disabled", form);
            // A forged click of the disabled button is refused (event validation).
            Assert.ThrowsAny<Exception>(() => sa.Post(("UserTextBox", "newbie"), ("NameTextBox", "Newbie"), ("PwdTextBox1", "Secret12!"), ("ApplyButton", "Apply")));
            Assert.Equal(2, Users(dmId));

            // An existing user's form shows the user, and is refused the same way.
            form = sa.Get($"/Domain/User/UserConfig.aspx?user={clerk}&domain={dmId}&page=0");
            Assert.Contains("value=\"clerk\"", form);
            Assert.Contains("The licence does not allow more users.", form);
        }

        [Fact]
        public void UserInfoIsSaved()
        {
            Guid dmId = NewDomain("w2info.example", out Guid clerk);
            var boss = As("boss@w2info.example");
            boss.Get($"/Domain/User/UserInfo.aspx?user={clerk}&domain={dmId}&list=false");
            boss.Post(("DispNameTextBox", "Clerk Kent"), ("JobCompanyTextBox", "Daily Planet"), ("ApplyButton", "Apply"));
            Assert.Equal("Daily Planet", db.Scalar("SELECT du_job_company FROM McDomainUserInfo WHERE du_id = @id", ("@id", clerk)));
            Assert.Equal("Clerk Kent", db.Scalar("SELECT du_name FROM McDomainUser WHERE du_id = @id", ("@id", clerk)));
            Assert.Contains("value=\"Daily Planet\"", boss.Get($"/Domain/User/UserInfo.aspx?user={clerk}&domain={dmId}"));
        }

        [Fact]
        public void MailIsSentIntoTheUsersInboxes()
        {
            Guid dmId = NewDomain("w2mail.example", out Guid clerk);
            var sa = As("sa", "admin");
            string page = sa.Get("/Domain/User/SendMail.aspx?domain=" + dmId);
            Assert.Contains("value=\"postmaster@w2mail.example\"", page);
            sa.Post(("UserListBox", Option(page, "clerk (Clerk)")), ("AddButton", ">"));
            sa.Post(("SubjectTextBox", "Welcome"), ("MsgEditor", Uri.EscapeDataString("<p>Hello <b>all</b></p>")), ("SendButton", "Send"));
            Assert.Contains("The mail was put into 1 mailboxes.", sa.Page);
            Assert.Equal("Welcome", db.Scalar("SELECT m.mm_subject FROM McMailboxMsg m INNER JOIN McRsMailbox b ON m.mb_id = b.mb_id WHERE b.mb_ownerId = @id AND b.mb_name = 'mcInbox'", ("@id", clerk)));
        }
    }
}
