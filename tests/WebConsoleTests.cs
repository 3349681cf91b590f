using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Http;
using System.Net.Sockets;
using System.Security.Cryptography;
using System.Text;
using System.Text.RegularExpressions;
using System.Threading;
using TORVINIA.MailCarrier.StgBase;
using Xunit;

namespace Backend.Tests
{
    /// <summary>
    /// The web console started as the README starts it (005_ASP/start.sh: nginx and
    /// fastcgi-mono-server4) on a copy of its web root whose MC7DB points at the test database.
    /// </summary>
    public sealed class WebConsole : IDisposable
    {
        readonly Process process;
        public string BaseUrl { get; }

        public WebConsole()
        {
            var db = Database.Shared;
            string root = Tool.NewFolder("web");
            CopyFolder(Path.Combine(Database.RepoRoot, "005_ASP", "web"), root);
            string config = Path.Combine(root, "web.config");
            // Only the copy's connectionString attributes are rewritten to the shared test
            // database. The repository's web.config is never written.
            File.WriteAllText(config, Regex.Replace(File.ReadAllText(config), "connectionString=\"[^\"]*\"", "connectionString=\"" + db.ConnString + "\""));

            int port = Database.FreePort();
            BaseUrl = "http://127.0.0.1:" + port;
            // start.sh receives the port and the web root as its arguments.
            process = Tool.StartServer(Path.Combine(Database.RepoRoot, "005_ASP", "start.sh"), $"{port} \"{root}\"");
            // The output is read and discarded so the server cannot block on a full redirected
            // pipe. Only stderr is echoed.
            process.OutputDataReceived += (s, e) => { };
            process.ErrorDataReceived += (s, e) => { if (e.Data != null) Console.Error.WriteLine("[web] " + e.Data); };
            process.BeginOutputReadLine();
            process.BeginErrorReadLine();

            // The first request starts the application (Global.asax) and compiles the page.
            var deadline = DateTime.Now.AddSeconds(90);
            while (true)
            {
                try
                {
                    // The console counts as ready only once the logon page renders its logon
                    // button.
                    if (new Session(this).Get("/Logon.aspx").Contains("LogonButton"))
                        break;
                }
                catch (Exception) { }  // refused, or 502 while the FastCGI server starts
                if (DateTime.Now > deadline)
                    throw new TimeoutException("the web console did not start");
                Thread.Sleep(500);
            }
        }

        public void Dispose()
        {
            // The shell then sends TERM, which lets start.sh stop nginx and the FastCGI server.
            process.StandardInput.Close();
            // Waits at most 10 seconds. The process is not killed if it is still running after
            // that.
            process.WaitForExit(10000);
        }

        static void CopyFolder(string from, string to)
        {
            foreach (string dir in Directory.GetDirectories(from, "*", SearchOption.AllDirectories))
                Directory.CreateDirectory(to + dir.Substring(from.Length));
            foreach (string file in Directory.GetFiles(from, "*", SearchOption.AllDirectories))
                File.Copy(file, to + file.Substring(from.Length));
        }


        /// <summary>One browser: cookies kept, redirects followed.</summary>
        public sealed class Session
        {
            readonly WebConsole console;
            /// <summary>
            /// The cookie container carries the session cookie between requests. The handler
            /// follows redirects itself.
            /// </summary>
            readonly HttpClient client = new HttpClient(new HttpClientHandler { CookieContainer = new CookieContainer() });
            public string Url { get; private set; }
            Uri address;
            /// <summary>The last page read (or set: the answer of a post made otherwise).</summary>
            public string Page { get; set; }

            public Session(WebConsole console)
            {
                this.console = console;
            }

            public string Get(string path)
            {
                return Read(client.GetAsync(console.BaseUrl + path).Result);
            }

            /// <summary>Follows a link of the last page read (a download): the response as it came.</summary>
            public HttpResponseMessage Open(string link) => client.GetAsync(new Uri(address, WebUtility.HtmlDecode(link))).Result;

            /// <summary>Logs on as the logon page's script does: the password goes as MD5(secure key + password).</summary>
            public string LogOn(string user, string password)
            {
                string page = Get("/Logon.aspx");
                // The secure key is the ten capital letters passed to md5(...) in the page script.
                // It is empty if the page has none.
                string key = Regex.Match(page, @"md5\('([A-Z]{10})'").Groups[1].Value;
                var fields = new Dictionary<string, string>();
                // The page's own hidden __ fields are posted back decoded, as a browser posts
                // them.
                foreach (Match m in Regex.Matches(page, "<input type=\"hidden\" name=\"(__\\w+)\" id=\"\\w+\" value=\"([^\"]*)\""))
                    fields[m.Groups[1].Value] = WebUtility.HtmlDecode(m.Groups[2].Value);
                fields["UserTextbox"] = user;
                // Lower-case hex, 32 characters, as the page script sends it.
                fields["PwdTextbox"] = Md5(key + password);
                fields["LangComboBox"] = "en";
                fields["LogonButton"] = "Log on";
                return Read(client.PostAsync(console.BaseUrl + "/Logon.aspx", new FormUrlEncodedContent(fields)).Result);
            }

            /// <summary>
            /// Submits the form of the last page read as a browser does: its hidden, text and checked
            /// fields and selected options, with these fields set (a button's name, or __EVENTTARGET
            /// and __EVENTARGUMENT for a postback that script starts). A null value leaves a field out.
            /// </summary>
            public string Post(params (string Name, string Value)[] set)
            {
                var fields = new Dictionary<string, string>();
                // Needs a page read first. The action is relative and is resolved against the last
                // address.
                string form = Regex.Match(Page, "<form[^>]*action=\"([^\"]*)\"").Groups[1].Value;
                foreach (Match m in Regex.Matches(Page, "<input\\b[^>]*>", RegexOptions.IgnoreCase))
                {
                    string type = Attr(m.Value, "type") ?? "text", name = Attr(m.Value, "name");
                    // A browser sends only the button that was clicked and never file contents
                    // here, so these types are left out.
                    if (name == null || type == "submit" || type == "button" || type == "image" || type == "file")
                        continue;
                    if ((type == "checkbox" || type == "radio") && !m.Value.Contains("checked"))
                        continue;
                    // A checked box without a value is sent as "on", as browsers do.
                    fields[name] = Attr(m.Value, "value") ?? (type == "checkbox" ? "on" : "");
                }
                foreach (Match m in Regex.Matches(Page, "<textarea\\b[^>]*name=\"([^\"]+)\"[^>]*>(.*?)</textarea>", RegexOptions.Singleline | RegexOptions.IgnoreCase))
                    fields[WebUtility.HtmlDecode(m.Groups[1].Value)] = WebUtility.HtmlDecode(m.Groups[2].Value);
                foreach (Match m in Regex.Matches(Page, "<select\\b[^>]*name=\"([^\"]+)\"[^>]*>(.*?)</select>", RegexOptions.Singleline | RegexOptions.IgnoreCase))
                {
                    // Uses the selected option, or else the first one, which is what a browser
                    // submits by default.
                    Match option = Regex.Match(m.Groups[2].Value, "<option[^>]*selected[^>]*>");
                    if (!option.Success)
                        option = Regex.Match(m.Groups[2].Value, "<option[^>]*>");
                    if (option.Success)
                        fields[WebUtility.HtmlDecode(m.Groups[1].Value)] = Attr(option.Value, "value") ?? "";
                }
                // Applied last, so a caller's value always wins over a value read from the page.
                foreach (var f in set)
                {
                    if (f.Value == null) fields.Remove(f.Name);
                    else fields[f.Name] = f.Value;
                }
                var url = new Uri(address, WebUtility.HtmlDecode(form));
                return Read(client.PostAsync(url, new FormUrlEncodedContent(fields)).Result);
            }

            /// <summary>Posts back the (first) button or link of the last page's grid row that shows this text.</summary>
            public string RowCommand(string rowText)
            {
                // The page is decoded first so that rowText can be given as plain text. First
                // throws if no row shows it.
                string row = Regex.Matches(WebUtility.HtmlDecode(Page), "<tr[^>]*>.*?</tr>", RegexOptions.Singleline).Cast<Match>().First(m => m.Value.Contains(rowText)).Value;
                // The target is the first __doPostBack in the row. It is empty if the row has no
                // link.
                return Post(("__EVENTTARGET", Regex.Match(row, @"__doPostBack\('([^']+)'").Groups[1].Value), ("__EVENTARGUMENT", ""));
            }

            static string Attr(string tag, string name)
            {
                // The leading whitespace keeps "name" from matching inside names such as
                // "data-name".
                Match m = Regex.Match(tag, "\\s" + name + "=\"([^\"]*)\"", RegexOptions.IgnoreCase);
                return m.Success ? WebUtility.HtmlDecode(m.Groups[1].Value) : null;
            }

            string Read(HttpResponseMessage response)
            {
                // With redirects followed, this is the last request, so Url is the page actually
                // reached.
                Url = response.RequestMessage.RequestUri.AbsolutePath;
                address = response.RequestMessage.RequestUri;
                string body = response.Content.ReadAsStringAsync().Result;
                // A failed status fails the test with the path and the body in the message.
                Assert.True(response.IsSuccessStatusCode, (int)response.StatusCode + " " + Url + "\n" + body);
                return Page = body;
            }

            static string Md5(string text)
            {
                using (var md5 = MD5.Create())
                    return BitConverter.ToString(md5.ComputeHash(Encoding.UTF8.GetBytes(text))).Replace("-", "").ToLower();
            }
        }
    }

    /// <summary>
    /// One console serves every test in the class, so state from earlier tests and runs stays.
    /// Counts are therefore compared against values read first.
    /// </summary>
    public class WebConsoleTests : IClassFixture<WebConsole>
    {
        readonly WebConsole console;
        readonly Database db = Database.Shared;

        public WebConsoleTests(WebConsole console)
        {
            this.console = console;
        }

        int LogCount(string login, int operation)
        {
            // As these tests use them, operation 1 is a logon, 2 a logoff and 3 a refused logon.
            return (int)db.Scalar("SELECT COUNT(*) FROM McAdminAccessLog WHERE al_loginaddr = @l AND al_operation = @o", ("@l", login), ("@o", operation));
        }

        [Fact]
        public void SystemAdminLogsOnAndOff()
        {
            var browser = new WebConsole.Session(console);
            // The baselines are needed because the shared database keeps the log rows of earlier
            // tests.
            int logons = LogCount("sa", 1), logoffs = LogCount("sa", 2);

            browser.LogOn("sa", "admin");
            Assert.Equal("/Default.aspx", browser.Url);
            Assert.Equal(logons + 1, LogCount("sa", 1));

            // Returning to the logon page signs out.
            browser.Get("/Logon.aspx");
            Assert.Equal(logoffs + 1, LogCount("sa", 2));
            browser.Get("/Default.aspx");
            Assert.Equal("/Logon.aspx", browser.Url);
        }

        [Fact]
        public void FrameHasTheAdminMenuAndTree()
        {
            var id = Guid.NewGuid();
            // sr_status 1 is what the tree shows as "(stopped)".
            db.Execute("INSERT INTO McSmtpR (sr_id, sr_name, sr_status) VALUES (@id, 'mx-stopped', 1)", ("@id", id));
            var browser = new WebConsole.Session(console);

            string frame = browser.LogOn("sa", "admin");

            Assert.Contains("href=\"Navigator/Navigator.aspx\" target=\"RightPane\">Mailer</a>", frame);
            Assert.Contains("href=\"Logon.aspx\" target=\"_top\">Log off</a>", frame);
            Assert.Contains("data-value=\"smtpr|" + id + "\"", frame);
            Assert.Contains(">mx-stopped (stopped)</a>", frame);
            Assert.Contains(">System administrators</a>", frame);
            Assert.Contains("<iframe id=\"RightPane\" name=\"RightPane\"", frame);
        }

        [Fact]
        public void MailerTreeShowsForItsLoginUser()
        {
            var browser = new WebConsole.Session(console);
            browser.LogOn("sa", "admin");

            string mailer = browser.Get("/Navigator/Navigator.aspx");

            Assert.Contains("data-category=\"Campaign\"", mailer);
            // sa's login user "sa|sa" and the send and relay roots are the Initializer's seed rows.
            Assert.Contains("data-value=\"9aa77c74-ac8b-4028-9d7e-54af0e5d8d13\" data-category=", mailer);
            Assert.Contains("data-value=\"860d135e-4bb9-4fcb-97a4-53fdc420ed47\" data-category=", mailer);
            Assert.Contains("data-category=\"LoginUser\"", mailer);
            Assert.Contains("<iframe id=\"ContentPane\" name=\"ContentPane\"", mailer);
        }

        [Fact]
        public void MailerTreeCommandsMakeRenameAndDeleteFoldersAndCampaigns()
        {
            var browser = new WebConsole.Session(console);
            browser.LogOn("sa", "admin");
            browser.Get("/Navigator/Navigator.aspx");
            const string sendRoot = "9aa77c74-ac8b-4028-9d7e-54af0e5d8d13", relayRoot = "860d135e-4bb9-4fcb-97a4-53fdc420ed47";
            string Path(object id) => Regex.Match(browser.Page, "data-path=\"([0-9_]+)\" data-value=\"" + id + "\"").Groups[1].Value;
            // A context menu's item sends its command by ajaxRequest, with the right-clicked node selected.
            void Command(object node, string command) => browser.Post(("__EVENTTARGET", "Navigator$MainTreeView$RadAjaxManager1"),
                ("__EVENTARGUMENT", command), ("Navigator$MainTreeView$MainTreeView", Path(node)));
            // ct_type 1 is a folder and 2 a campaign, as the calls below use them. One fixed
            // campaign is excluded.
            Guid Newest(string parent, int type) => (Guid)db.Scalar("SELECT c_id FROM CampaignTree WHERE ct_parent = @p AND ct_type = @t AND c_id NOT IN " +
                "('421c2f8e-8b77-402e-9063-9906a190fef9') ORDER BY ct_name DESC, c_id", ("@p", new Guid(parent)), ("@t", type));
            Assert.Contains("oncontextmenu=\"return Telerik_TreeContext(this, event)\"", browser.Page);

            Command(sendRoot, "NewFolder");
            Guid folder = Newest(sendRoot, 1);
            Command(folder, "NewCampaign");
            Guid send = Newest(folder.ToString(), 2);
            Command(relayRoot, "NewCampaign");
            Command(sendRoot, "NewSecureMail");
            Assert.Contains("data-value=\"" + send + "\" data-category=\"Send\"", browser.Page);
            // A campaign's c_type is 1 for send, 2 for relay and 3 for secure mail.
            Assert.Equal(1, db.Scalar("SELECT c_type FROM Campaign WHERE c_id = @c", ("@c", send)));
            Assert.Equal(2, db.Scalar("SELECT c_type FROM Campaign WHERE c_id = @c", ("@c", Newest(relayRoot, 2))));
            Assert.Equal(3, db.Scalar("SELECT c_type FROM Campaign c INNER JOIN CampaignTree t ON t.c_id = c.c_id WHERE t.ct_parent = @p AND t.ct_type = 2", ("@p", new Guid(sendRoot))));
            int no = (int)db.Scalar("SELECT c_no FROM Campaign WHERE c_id = @c", ("@c", send));
            // Making a campaign also makes an empty SendLog_<c_no> table. The query fails if that
            // table is missing.
            Assert.Equal(0, db.Scalar($"SELECT COUNT(*) FROM SendLog_{no}"));

            // A rename posts "Edit|<node path>|<new name>" to the tree itself. Both the tree name
            // and the campaign name change.
            browser.Post(("__EVENTTARGET", "Navigator$MainTreeView$MainTreeView"), ("__EVENTARGUMENT", "Edit|" + Path(send) + "|Spring sale"));
            Assert.Equal("Spring sale", db.Scalar("SELECT ct_name FROM CampaignTree WHERE c_id = @c", ("@c", send)));
            Assert.Equal("Spring sale", db.Scalar("SELECT c_name FROM Campaign WHERE c_id = @c", ("@c", send)));
            Assert.Contains(">Spring sale</a>", browser.Page);

            // Deleting the folder takes its campaign with it.
            Command(folder, "DeleteCampaign");
            Assert.Equal(0, db.Scalar("SELECT COUNT(*) FROM CampaignTree WHERE c_id IN (@f, @c)", ("@f", folder), ("@c", send)));
            // The deleted campaign's targets go along with it.
            Assert.Equal(0, db.Scalar("SELECT COUNT(*) FROM CampaignTarget WHERE c_id = @c", ("@c", send)));
            Assert.DoesNotContain(send.ToString(), browser.Page);
        }

        /// <summary>A new domain with a domain administrator "boss" and a user "clerk", password "pw".</summary>
        Guid NewDomain(string name)
        {
            using (var conn = db.Open())
            {
                Guid dmId = Mcsp.McDomainInsert(conn, null, name, "");
                var users = new csvimport.DomainUser(db.ConnString);
                Guid usersGroup = users.GetDomainUsersAccessGroup(dmId);
                // Both users join the domain users group, but only boss is then added to the
                // domain admin group.
                Guid boss = users.CreateUser(dmId, "boss", "Boss", "pw", Mcsp.UserForwardFlag.Normal, "", Mcsp.UserSpamFlag.Mark, Mcsp.UserServiceFlag.UseAll, 1, 1, usersGroup);
                users.CreateUser(dmId, "clerk", "Clerk", "pw", Mcsp.UserForwardFlag.Normal, "", Mcsp.UserSpamFlag.Mark, Mcsp.UserServiceFlag.UseAll, 1, 1, usersGroup);
                foreach (System.Data.DataRow group in Mcsp.McAccessGroupSelectByDomain(conn, dmId).Tables[0].Rows)
                    if ((int)group["ag_type"] == (int)Mcsp.AccessGroupType.DomainAdmin)
                        Mcsp.McAccessGroupUserInsert(conn, null, (Guid)group["ag_id"], boss);
                return dmId;
            }
        }

        [Fact]
        public void DomainAdminGetsTheDomainMenuAndOnlyTheirDomain()
        {
            Guid own = NewDomain("web1.example"), other = NewDomain("web2.example");
            var browser = new WebConsole.Session(console);

            string frame = browser.LogOn("boss@web1.example", "pw");

            Assert.Equal("/Default.aspx", browser.Url);
            // Exactly one, because this login's domain is created in this test.
            Assert.Equal(1, LogCount("boss@web1.example", 1));
            Assert.Contains("href=\"Etc/About2.aspx\" target=\"RightPane\">About</a>", frame);
            Assert.Contains("src=\"Etc/About2.aspx\"", frame);
            Assert.Contains("data-value=\"domain_user|" + own + "\"", frame);
            Assert.DoesNotContain("domain_spam|", frame);
            Assert.DoesNotContain(other.ToString(), frame);
            Assert.DoesNotContain("root|", frame);
        }

        [Fact]
        public void OrdinaryUserIsRefused()
        {
            NewDomain("web3.example");
            var browser = new WebConsole.Session(console);

            // An ordinary user gets the same message as a wrong password and is logged as a
            // refusal.
            Assert.Contains("The ID or password is not correct.", browser.LogOn("clerk@web3.example", "pw"));
            Assert.Equal("/Logon.aspx", browser.Url);
            Assert.Equal(1, LogCount("clerk@web3.example", 3));
        }

        [Fact]
        public void WrongPasswordOrUnknownAdminIsRefusedAndLogged()
        {
            var browser = new WebConsole.Session(console);
            int failures = LogCount("sa", 3);

            Assert.Contains("The ID or password is not correct.", browser.LogOn("sa", "wrong"));
            Assert.Equal("/Logon.aspx", browser.Url);
            Assert.Equal(failures + 1, LogCount("sa", 3));

            browser.LogOn("nobody", "admin");
            // A login that matches no administrator is logged too, under the name typed.
            Assert.Equal(1, LogCount("nobody", 3));
        }
    }
}
