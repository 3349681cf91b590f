using System;
using System.Net;
using System.Net.Http;
using System.Reflection;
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

        string Config(string name) => (string)db.Scalar("SELECT s_attr_value FROM SmtpConfig WHERE s_attr_name = @n", ("@n", name));

        /// <summary>The name of the input in the row of this grid that shows the text.</summary>
        static string RowInput(string page, string grid, string text) =>
            Regex.Match(page, "<input[^>]*name=\"(" + grid + "[^\"]*)\"[^>]*>(?:(?!</tr>).)*?>" + Regex.Escape(text) + "<", RegexOptions.Singleline).Groups[1].Value;

        /// <summary>The postback target of the link with this text.</summary>
        static string Link(string page, string text) =>
            WebUtility.HtmlDecode(Regex.Match(page, "__doPostBack\\(&#39;([^&]*)&#39;[^>]*>" + Regex.Escape(text) + "<").Groups[1].Value);

        [Fact]
        public void SmtpSendSettingsAreSaved()
        {
            var browser = Mailer();
            browser.Get("/System/SmtpsConfig.aspx");
            browser.Post(("GlobalHostNameTextBox", " mx.mailer.example "), ("TlsCheckBox", "on"), ("ApplyButton", "Apply"));
            Assert.Equal("mx.mailer.example", Config("GlobalHostName"));
            Assert.Equal("true", Config("UseStartTLS"));
            Assert.Contains("optionChanged();", browser.Page);
            browser.Get("/System/SmtpsConfig.aspx");
            browser.Post(("TlsCheckBox", null), ("ApplyButton", "Apply"));
            Assert.Equal("false", Config("UseStartTLS"));
        }

        [Fact]
        public void DomainLimitsAreSetAddedAndDeleted()
        {
            var browser = Mailer();
            browser.Get("/System/DomainConfig.aspx");
            browser.Post(("__EVENTTARGET", "DomainConnList"), ("DomainConnList", "10"));
            browser.Post(("__EVENTTARGET", "DomainTimeoutList"), ("DomainTimeoutList", "300"));
            Assert.Equal("10", Config("MaxDomainConn"));
            Assert.Equal("300", Config("MaxTimeoutSec"));
            Assert.Contains("<option selected=\"selected\" value=\"300\">", browser.Get("/System/DomainConfig.aspx"));

            browser.Post(("__EVENTTARGET", "RadAjaxManager"), Ajax("InsertMaxDomainConn|a.example|3"));
            browser.Post(("__EVENTTARGET", "RadAjaxManager"), Ajax("InsertMaxDomainConn|b.example|4"));
            browser.Post(("__EVENTTARGET", "RadAjaxManager"), Ajax("InsertMaxDomainConn|a.example|7"));  // again: the new value
            browser.Post(("__EVENTTARGET", "RadAjaxManager"), Ajax("InsertMaxDomainTimeout|a.example|120"));
            Assert.Equal(7, db.Scalar("SELECT m_maxconn FROM MaxDomainConn WHERE m_domain = 'a.example'"));
            Assert.Equal(2, db.Scalar("SELECT COUNT(*) FROM MaxDomainConn"));
            Assert.Equal(120, db.Scalar("SELECT m_timeout FROM MaxDomainTimeout WHERE m_domain = 'a.example'"));

            string box = RowInput(browser.Page, "DomainConnGrid", "a.example");
            browser.Post((box, "on"), ("__EVENTTARGET", Link(browser.Page, "Delete the checked")));
            Assert.Equal("b.example", db.Scalar("SELECT m_domain FROM MaxDomainConn"));
            Assert.Equal(1, db.Scalar("SELECT COUNT(*) FROM MaxDomainTimeout"));
        }

        static readonly byte[] Gif = Convert.FromBase64String("R0lGODlhAQABAIAAAAAAAP///yH5BAEAAAAALAAAAAABAAEAAAICRAEAOw==");

        /// <summary>The browser's own client (its cookies), for what Session does not send.</summary>
        static HttpClient Client(WebConsole.Session browser) =>
            (HttpClient)typeof(WebConsole.Session).GetField("client", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(browser);

        /// <summary>Posts the form of page as multipart, with a file in the input named field.</summary>
        static string PostFile(WebConsole.Session browser, string page, string url, string field, string fileName, byte[] data, params (string Name, string Value)[] set)
        {
            var form = new MultipartFormDataContent();
            foreach (Match m in Regex.Matches(browser.Page, "<input type=\"hidden\" name=\"([^\"]+)\" id=\"[^\"]*\" value=\"([^\"]*)\""))
                if (Array.FindIndex(set, f => f.Name == m.Groups[1].Value) < 0)
                    form.Add(new StringContent(WebUtility.HtmlDecode(m.Groups[2].Value)), m.Groups[1].Value);
            foreach (var f in set)
                form.Add(new StringContent(f.Value), f.Name);
            form.Add(new ByteArrayContent(data), field, fileName);
            return Client(browser).PostAsync(url, form).Result.Content.ReadAsStringAsync().Result;
        }

        [Fact]
        public void ImagesAreUploadedListedThumbnailedCopiedAndDeleted()
        {
            var browser = Mailer();
            browser.Get("/Media/ImageManager/Default.aspx");
            browser.Post(("__EVENTTARGET", "RadAjaxManager"), Ajax("New"), ("MainTreeView", "0"));
            Assert.Contains(">NewFolder</a>", browser.Page);

            browser.Get("/Media/ImageManager/UploadImage.aspx?subfolders=");
            string done = PostFile(browser, browser.Page, console.BaseUrl + "/Media/ImageManager/UploadImage.aspx?subfolders=", "RadUpload1", "dot.gif", Gif,
                ("__EVENTTARGET", "AddrBookToolBar"), ("__EVENTARGUMENT", "0"));
            Assert.Contains("UploadComplete();", done);
            string list = browser.Get("/Media/ImageManager/ResourceList.aspx?subfolders=");
            Assert.Contains("name=\"ResourceCheckBox\" value=\"dot.gif\"", list);
            string thumb = Regex.Match(list, "<img src=\"([^\"]*/MediaFile/Image/dot\\.aspx\\?thumb&gif)\"").Groups[1].Value;
            var response = Client(browser).GetAsync(thumb).Result;
            Assert.True(response.IsSuccessStatusCode, thumb);
            Assert.StartsWith("image/", response.Content.Headers.ContentType.MediaType);
            Assert.Contains("src=\"" + thumb.Replace("dot.aspx?thumb&gif", "dot.gif"), browser.Get("/Media/ImageManager/ResourceView.aspx?subfolders=&name=dot.gif"));

            // Copied into the new folder (the folder dialog hands back its path), then deleted where it was.
            string folder = Regex.Match(browser.Get("/Media/ImageManager/MoveOrCopyResource.aspx?mode=copy"), "data-value=\"([^\"]*NewFolder)\"").Groups[1].Value;
            browser.Get("/Media/ImageManager/ResourceList.aspx?subfolders=");
            browser.Post(("__EVENTTARGET", "RadAjaxManager1"), Ajax("CopyResource|" + WebUtility.HtmlDecode(folder)), ("DeletedFilesHiddenField", "dot.gif"));
            browser.Post(("__EVENTTARGET", "RadAjaxManager1"), Ajax("DeleteResource"), ("DeletedFilesHiddenField", "dot.gif"));
            Assert.DoesNotContain("name=\"ResourceCheckBox\" value=\"dot.gif\"", browser.Page);
            Assert.Contains("name=\"ResourceCheckBox\" value=\"dot.gif\"", browser.Get("/Media/ImageManager/ResourceList.aspx?subfolders=%5CNewFolder"));
        }

        [Fact]
        public void AnImageUploadedIsShownInTheEditor()
        {
            var browser = Mailer();
            browser.Get("/User/SelectImage.aspx");
            string page = PostFile(browser, browser.Page, console.BaseUrl + "/User/SelectImage.aspx", "AsyncUpload", "dot.gif", Gif);
            Assert.Contains("src=\"data:image/png;base64,", page);
        }
    }
}
