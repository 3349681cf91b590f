using System;
using System.Text.RegularExpressions;
using Xunit;

namespace Backend.Tests
{
    /// <summary>W14: the Mailer's login users, address books, templates, media and system settings, through the running console.</summary>
    public class WebW14Tests : IClassFixture<WebConsole>
    {
        readonly WebConsole console;
        readonly Database db = Database.Shared;

        public WebW14Tests(WebConsole console)
        {
            this.console = console;
        }

        /// <summary>sa, with its Mailer login user, after the Mailer's tree has been opened.</summary>
        WebConsole.Session Mailer()
        {
            if ((int)db.Scalar("SELECT COUNT(*) FROM LoginUser WHERE lu_name = 'sa|sa'") == 0)
                db.Execute("INSERT INTO LoginUser (lu_id, lu_name, lu_pwd, lu_type, lu_status, lu_desc) VALUES (NEWID(), 'sa|sa', '', 1, 1, '')");
            var browser = new WebConsole.Session(console);
            browser.LogOn("sa", "admin");
            browser.Get("/Navigator/Navigator.aspx");
            return browser;
        }

        static (string, string) Ajax(string command) => ("__EVENTARGUMENT", command);

        [Fact]
        public void LoginUsersAreAddedEditedListedAndDeleted()
        {
            var browser = Mailer();
            browser.Get("/LoginUser/LoginUserEdit.aspx");
            browser.Post(("__EVENTTARGET", "RadAjaxManager"), Ajax("InsertLoginUser"), ("LoginUserNameTextBox", "mailer1"), ("LoginUserPwdTextBox", "pw"), ("LoginUserDescTextBox", "first"));
            Assert.Contains("AjaxCallback(true)", browser.Page);
            Guid id = (Guid)db.Scalar("SELECT lu_id FROM LoginUser WHERE lu_name = 'mailer1' AND lu_type = 2 AND lu_status = 1");
            Assert.Equal(1, db.Scalar("SELECT COUNT(*) FROM CampaignTree WHERE ct_name = 'mailer1'"));

            // A taken name is refused.
            browser.Get("/LoginUser/LoginUserEdit.aspx");
            browser.Post(("__EVENTTARGET", "RadAjaxManager"), Ajax("InsertLoginUser"), ("LoginUserNameTextBox", "mailer1"));
            Assert.Contains("AjaxCallback(false)", browser.Page);
            Assert.Equal(1, db.Scalar("SELECT COUNT(*) FROM LoginUser WHERE lu_name = 'mailer1'"));

            browser.Get("/LoginUser/LoginUserEdit.aspx?mode=edit&loginUser=" + id);
            Assert.Contains("value=\"first\"", browser.Page);
            browser.Post(("__EVENTTARGET", "RadAjaxManager"), Ajax("InsertLoginUser"), ("LoginUserDescTextBox", "second"), ("TypeDropDownList", "1"));
            Assert.Equal("second", db.Scalar("SELECT lu_desc FROM LoginUser WHERE lu_id = @id AND lu_type = 1", ("@id", id)));

            string list = browser.Get("/LoginUser/Default.aspx");
            Assert.Contains("EditLoginUser('" + id + "')", list);
            string delete = Regex.Match(list, "EditLoginUser\\('" + id + "'\\).*?name=\"([^\"]+)\"", RegexOptions.Singleline).Groups[1].Value;
            browser.Post((delete + ".x", "1"), (delete + ".y", "1"));
            Assert.Equal(0, db.Scalar("SELECT COUNT(*) FROM LoginUser WHERE lu_id = @id", ("@id", id)));
        }
    }
}
