/*
 * These xUnit tests work the mail-server configuration screens as the system administrator, then
 * check the service tables and McGlobalConfig. Open finds a screen's page through the tree map in
 * the frame after logon, much as clicking a tree node does. Address entries are added by posting
 * RadAjaxManager1 events in the form the address dialog returns, and Apply then saves the form.
 * Row and Config read the results back, and the page is usually reloaded to see that values were
 * kept. A few tests put back global settings or set up the install folder, since the database and
 * machine are shared.
 */
using System;
using System.Data;
using System.IO;
using Microsoft.Win32;
using System.Text.RegularExpressions;
using TORVINIA.MailCarrier.StgBase;
using Xunit;

namespace Backend.Tests
{
    /// <summary>The mail-server configuration screens, through the running console.</summary>
    public class WebMailServerConfigTests : IClassFixture<WebConsole>
    {
        /// <summary>
        /// Created once for the class by xUnit; every session here is built on it.
        /// </summary>
        readonly WebConsole console;
        /// <summary>
        /// Shared with the console: the service rows checked here are the ones the pages write.
        /// </summary>
        readonly Database db = Database.Shared;

        public WebMailServerConfigTests(WebConsole console)
        {
            this.console = console;
        }

        /// <summary>
        /// Logs a new session on as the system administrator; its Page is then the main frame.
        /// </summary>
        WebConsole.Session Admin()
        {
            var browser = new WebConsole.Session(console);
            browser.LogOn("sa", "admin");
            return browser;
        }

        /// <summary>
        /// Runs parameterised SQL, fills a DataTable and returns its first row. The row stays
        /// readable after the connection is disposed, and when there are no rows, Rows[0] throws
        /// IndexOutOfRangeException.
        /// </summary>
        DataRow Row(string sql, params (string Name, object Value)[] args)
        {
            using (var conn = db.Open())
            using (var command = new System.Data.SqlClient.SqlCommand(sql, conn))
            {
                foreach (var a in args)
                    command.Parameters.AddWithValue(a.Name, a.Value);
                var table = new DataTable();
                new System.Data.SqlClient.SqlDataAdapter(command).Fill(table);
                return table.Rows[0];
            }
        }

        /// <summary>
        /// Reads one McGlobalConfig value by attribute name, the store most screens write to.
        /// </summary>
        string Config(string name) => (string)db.Scalar("SELECT gc_attrvalue FROM McGlobalConfig WHERE gc_attrname = @n", ("@n", name));

        /// <summary>Logs on as the system administrator and opens the screen of the tree's node "key|value" as its click does.</summary>
        WebConsole.Session Open(string key, string value = "")
        {
            // The frame after logon holds both the tree nodes, whose data-value is "key|value",
            // and a script map of 'key': 'page'.
            var browser = Admin();
            string frame = browser.Page;
            Assert.Contains("data-value=\"" + key + "|" + value + "\"", frame);
            // For example, a map entry 'smtpr': 'MailServer/SmtprConfig.aspx' gives the page; with
            // a service id as value, the Get becomes /MailServer/SmtprConfig.aspx?value=<id>.
            string page = Regex.Match(frame, "'" + key + "': '([^']+)'").Groups[1].Value;
            // An empty value adds no query string.
            browser.Get("/" + page + (value == "" ? "" : "?value=" + value));
            return browser;
        }

        [Fact]
        public void SmtpReceiveSettingsAndAddressListsAreSavedForTheService()
        {
            // The receive service is found by its name SMTPR.
            Guid id = (Guid)db.Scalar("SELECT sr_id FROM McSmtpR WHERE sr_name = 'SMTPR'");
            var browser = Open("smtpr", id.ToString());
            Assert.Contains(">SMTPR<", browser.Page);

            // Two addresses refused (allow all, except), one subnet let relay, as the address dialog hands them back.
            browser.Post(("__EVENTTARGET", "RadAjaxManager1"), ("__EVENTARGUMENT", "IpAccess|0|10.7.0.0~10.7.0.9|c10.7.0.0,10.7.0.9"));
            browser.Post(("__EVENTTARGET", "RadAjaxManager1"), ("__EVENTARGUMENT", "IpAccess|0|10.7.0.1|a10.7.0.1"));
            browser.Post(("__EVENTTARGET", "RadAjaxManager1"), ("__EVENTARGUMENT", "Relay|1|10.7.1.0(255.255.255.0)|b10.7.1.0,255.255.255.0"));
            // Apply sends every tab at once; the maximum message size is typed in megabytes.
            string page = browser.Post(("NetBindPage$PortTextBox", "2525"), ("DnsPage$Dns1TextBox", "10.7.9.9"), ("MaxMsgSizeTextBox", "12"),
                ("AuthPage$CramCheckBox", "on"), ("RelayPage$Relay", "DenyButton"), ("LockPage$LockCheckBox", "on"), ("LockPage$LockFailTextBox", "4"), ("ApplyButton", "Apply"));

            var row = Row("SELECT * FROM McSmtpR WHERE sr_id = @id", ("@id", id));
            Assert.Equal(2525, row["sr_port"]);
            Assert.Equal("10.7.9.9", row["sr_dnsIp1"]);
            // Both refused entries end up in sr_listenDenyIps in the order added, each ending with
            // ';'.
            Assert.Equal("c10.7.0.0,10.7.0.9;a10.7.0.1;", row["sr_listenDenyIps"]);
            // DenyButton on the relay tab saves relay type 1.
            Assert.Equal(1, row["sr_relayType"]);
            Assert.Equal("b10.7.1.0,255.255.255.0;", row["sr_relayAllowIps"]);
            // CRAM sets bit 4 of sr_authType; the mask ignores the other bits.
            Assert.Equal(4, (int)row["sr_authType"] & 4);
            Assert.Equal(1, row["sr_uselock"]);
            Assert.Equal(4, row["sr_lockfail"]);
            // The megabytes are stored in bytes: 12 × 1024 × 1024 = 12582912.
            Assert.Equal((12 * 1024 * 1024).ToString(), Config("MaxSmtpRecvMsgSize"));
            Assert.Contains("OptionChangeApplied();", page);

            // Reloading shows the port, the range in its shown form and the size in megabytes
            // again.
            page = browser.Get("/MailServer/SmtprConfig.aspx?value=" + id);
            Assert.Contains("value=\"2525\"", page);
            Assert.Contains(">10.7.0.0~10.7.0.9<", page);
            Assert.Contains("value=\"12\"", page);
        }

        [Theory]
        [InlineData("pop3", "McPop3", "p3")]
        [InlineData("imap", "McImap", "im")]
        public void Pop3AndImapSettingsAreSavedForTheirOwnService(string key, string table, string p)
        {
            // The prefix names the columns. For example, "imap", "McImap" and "im" give SELECT
            // im_id FROM McImap WHERE im_name = 'IMAP'.
            Guid id = (Guid)db.Scalar($"SELECT {p}_id FROM {table} WHERE {p}_name = @n", ("@n", key.ToUpper()));
            var browser = Open(key, id.ToString());
            // The page shows 995 for POP3 and 993 for IMAP.
            Assert.Contains("value=\"" + (key == "pop3" ? 995 : 993) + "\"", browser.Page);

            browser.Post(("__EVENTTARGET", "RadAjaxManager1"), ("__EVENTARGUMENT", "IpAccess|1|10.7.2.1|a10.7.2.1"));
            browser.Post(("__EVENTTARGET", "RadAjaxManager1"), ("__EVENTARGUMENT", "IpAccess|1|10.7.3.0(255.255.255.0)|b10.7.3.0,255.255.255.0"));
            // A null value unchecks the database-log box.
            browser.Post(("NetBindPage$PortTextBox", "1110"), ("NetBindPage$SslPortTextBox", "1995"), ("IpAccessPage$IpAccess", "DenyButton"), ("LogOptionPage$DbCheckBox", null), ("ApplyButton", "Apply"));

            var row = Row($"SELECT * FROM {table} WHERE {p}_id = @id", ("@id", id));
            Assert.Equal(1110, row[p + "_port"]);
            Assert.Equal(1995, row[p + "_ssl_port"]);
            // The expected values here are list type 1, both entries in _listenAllowIps in the
            // order posted, and _etcflag 1.
            Assert.Equal(1, row[p + "_listenType"]);
            Assert.Equal("a10.7.2.1;b10.7.3.0,255.255.255.0;", row[p + "_listenAllowIps"]);
            Assert.Equal(1, row[p + "_etcflag"]);
            // Reloading shows the subnet in its shown form, address(mask).
            Assert.Contains(">10.7.3.0(255.255.255.0)<", browser.Get(browser.Url + "?value=" + id));
        }

        [Fact]
        public void SmtpSendSettingsKeepTheDomainListAndEmptyTheQueue()
        {
            // other is a fresh id that belongs to no service, so its queued row must survive
            // emptying the queue.
            Guid id = (Guid)db.Scalar("SELECT ss_id FROM McSmtpS WHERE ss_name = 'SMTPS'"), other = Guid.NewGuid();
            // id appears twice, so two messages are queued for SMTPS and one for the other id.
            foreach (Guid ss in new[] { id, id, other })
                db.Execute("INSERT INTO McSmtpsMsgQueue (sq_msgid, sq_to, ss_id) VALUES (NEWID(), 'to@w7.example', @s)", ("@s", ss));
            var browser = Open("smtps", id.ToString());
            // The count label shows only this service's messages: 2, not 3.
            Assert.Contains("id=\"SenderQueuePage_MsgCountLabel\">2<", browser.Page);

            // Lower-cased, without doubles; a name without a dot is left in the box.
            foreach (string domain in new[] { "B.org", "a.com", "a.com", "nodot" })
                browser.Post(("BlockSending$DomainTextBox", domain), ("BlockSending$AddButton", "Add"));
            // "nodot" is refused and left in the text box.
            Assert.Contains("value=\"nodot\"", browser.Page);
            // AllowIpButton together with IpTextBox binds the service to one address.
            browser.Post(("NetBindPage$NetBind", "AllowIpButton"), ("NetBindPage$IpTextBox", "10.7.4.1"), ("OutboundPage$OutboundCheckBox", "on"),
                ("OutboundPage$IPTextBox", "relay.w7.example"), ("OutboundPage$PortTextBox", "587"), ("BlockSending$BlockCheckBox", "on"),
                ("SenderQueuePage$HeloTextBox", "mx.w7.example"), ("LogOption$DetailCheckBox", "on"), ("ApplyButton", "Apply"));

            var row = Row("SELECT * FROM McSmtpS WHERE ss_id = @id", ("@id", id));
            Assert.Equal("10.7.4.1", row["ss_ip"]);
            Assert.Equal(true, row["ss_useOutbound"]);
            Assert.Equal("relay.w7.example", row["ss_outboundIp"]);
            Assert.Equal(587, row["ss_outboundPort"]);
            // The list is lower-cased, the double "a.com" is dropped, the order of adding is kept,
            // and ';' is used only between names.
            Assert.Equal("b.org;a.com", row["ss_permitdomain"]);
            // The expected flag value is 7 (4 | 3).
            Assert.Equal(4 | 3, row["ss_etcflag"]);
            Assert.Equal("mx.w7.example", Config("SmtpsHeloDomain"));
            Assert.Equal("true", Config("SmtpsTransLogging"));

            // The queue is emptied only for this service; the other id's row remains.
            browser.Post(("SenderQueuePage$DeleteButton", "Empty the queue"));
            Assert.Contains("id=\"SenderQueuePage_MsgCountLabel\">0<", browser.Page);
            Assert.Equal(1, Convert.ToInt32(db.Scalar("SELECT COUNT(*) FROM McSmtpsMsgQueue WHERE ss_id = @s", ("@s", other))));
        }

        [Fact]
        public void ServerSettingsGoToMcGlobalAndTheDomesticRanges()
        {
            // The server node has no value, so no query string is added.
            var browser = Open("config");
            // Each domestic range is posted as "Ip4Domestic|first|last".
            browser.Post(("__EVENTTARGET", "RadAjaxManager1"), ("__EVENTARGUMENT", "Ip4Domestic|10.70.0.0|10.70.255.255"));
            browser.Post(("__EVENTTARGET", "RadAjaxManager1"), ("__EVENTARGUMENT", "Ip4Domestic|10.71.0.0|10.71.0.255"));
            browser.Post(("MaintenancePage$RLogTextBox", "15"), ("ProtectServerPage$SendQueueCheckBox", "on"), ("ProtectServerPage$SendQueueTextBox", "500"),
                ("NotifyMailPage$MailsTextBox", "a@w7.example;b@w7.example"), ("Pop3RetrPage$Pop3CheckBox", "on"), ("Pop3RetrPage$IntervalTextBox", "20"), ("ApplyButton", "Apply"));

            // The log days go to a column of McGlobal, not to McGlobalConfig.
            Assert.Equal(15, Convert.ToInt32(db.Scalar("SELECT KeepSmtpRLogDay FROM McGlobal")));
            Assert.Equal("1", Config("ProtectServer"));
            Assert.Equal("500", Config("ProtectServerSendQueueThreshold"));
            Assert.Equal("a@w7.example;b@w7.example", Config("NotifyAdminEmails"));
            Assert.Equal("true", Config("AutoPop3Retrieval"));
            Assert.Equal("20", Config("AutoPop3RetrInterval"));
            // After Apply, no SMTPR row has sr_reqflag other than 1.
            Assert.Equal(0, Convert.ToInt32(db.Scalar("SELECT COUNT(*) FROM McSmtpR WHERE sr_reqflag <> 1")));
            Assert.Equal(0x0A460000L, db.Scalar("SELECT mi_sno FROM McIp4DomesticUserDefined WHERE mi_snoip = '10.70.0.0'"));

            string page = browser.Get("/MailServer/MtConfig.aspx");
            Assert.Contains("value=\"500\"", page);
            // The list shows a range as "first ~ last", with spaces.
            Assert.Contains(">10.71.0.0 ~ 10.71.0.255<", page);
            // The list box value is "first~last" without spaces, and the removal is saved only by
            // the Apply that follows.
            browser.Post(("Ip4DomesticPage$IpListBox", "10.71.0.0~10.71.0.255"), ("Ip4DomesticPage$RemoveButton", "Remove"));
            browser.Post(("ApplyButton", "Apply"));
            Assert.Equal(1, Convert.ToInt32(db.Scalar("SELECT COUNT(*) FROM McIp4DomesticUserDefined WHERE mi_snoip LIKE '10.7_.0.0'")));
        }

        [Theory]
        [InlineData("ldap", "/MailServer/LdapConfig.aspx", "HostTextBox", "LdapHost", "ldap.w7.example")]
        [InlineData("ldap", "/MailServer/LdapConfig.aspx", "DnTextBox", "LdapRootDn", "cn=admin,dc=w7")]
        [InlineData("archive", "/MailServer/ArchiveConfig.aspx", "IpFilterTextBox", "MajIPFilter", "10.7.5.1;10.7.6.0/255.255.255.0")]
        [InlineData("archive", "/MailServer/ArchiveConfig.aspx", "DaysTextBox", "MajMsgRetainDays", "400")]
        [InlineData(null, "/MailServer/LoginInfoConfig.aspx", "NoLoginDaysTextBox", "ServiceNoLoginDays", "45")]
        public void GlobalSettingPagesSaveWhatIsTyped(string key, string url, string field, string name, string value)
        {
            // Kept so that the finally block can put the shared setting back.
            string before = Config(name);
            // The login-info page has no tree node, so with a null key the test logs on and opens
            // the address itself.
            var browser = key == null ? Admin() : Open(key);
            if (key == null)
                browser.Get(url);
            // This checks that Open reached the expected page.
            Assert.Equal(url, browser.Url);
            browser.Post((field, value), ("ApplyButton", "Apply"));
            try
            {
                Assert.Equal(value, Config(name));
                // The reloaded page carries the value HTML-encoded in its value attribute.
                Assert.Contains("value=\"" + System.Net.WebUtility.HtmlEncode(value) + "\"", browser.Get(url));
            }
            finally
            {
                // The other tests share the database: an LDAP host left set would send their users to a directory.
                db.Execute("UPDATE McGlobalConfig SET gc_attrvalue = @v WHERE gc_attrname = @n", ("@v", before ?? ""), ("@n", name));
            }
        }

        [Fact]
        public void ArchiveSettingsCountEachApplyAndKeepTheFlags()
        {
            var browser = Open("archive");
            // The change counter is read before Apply, because only its increase is checked.
            int change = int.Parse(Config("MajCurrentChange"));
            // The results 17 (1 + 16) and 2 fit checkbox n setting bit 2^(n-1): boxes 1 and 5 for
            // receive, box 2 for send.
            browser.Post(("RecvFlagCheckBox1", "on"), ("RecvFlagCheckBox5", "on"), ("SendFlagCheckBox2", "on"), ("ApplyButton", "Apply"));
            Assert.Equal("17", Config("MajRecvFlag"));
            Assert.Equal("2", Config("MajSendFlag"));
            // Each Apply adds one to MajCurrentChange.
            Assert.Equal((change + 1).ToString(), Config("MajCurrentChange"));
        }

        [Fact]
        public void CreateKeysRunsEvleriaAndApplyKeepsTheKeys()
        {
            // evleria in the install folder (HKLM\SOFTWARE\Tab\MailCarrier Enterprise\7's default value), as setup puts it.
            string folder;
            // CreateSubKey opens the key, or creates it if missing. Its default value is the
            // install folder; when unset, a new folder from Tool.NewFolder is written there.
            using (var key = Registry.LocalMachine.CreateSubKey(@"SOFTWARE\Tab\MailCarrier Enterprise\7"))
            {
                folder = key.GetValue("") as string;
                if (folder == null)
                    key.SetValue("", folder = Tool.NewFolder("inst"));
            }
            // evleria's build output is copied, overwriting, into Tools\WebPush under the install
            // folder.
            string tools = Path.Combine(folder, "Tools", "WebPush"), bin = Path.Combine(Database.RepoRoot, "012_evleria", "bin", "Debug", "net48");
            Directory.CreateDirectory(tools);
            foreach (string file in Directory.GetFiles(bin))
                File.Copy(file, Path.Combine(tools, Path.GetFileName(file)), true);
            // A subscription is added so the test can see that new keys clear them.
            db.Execute("INSERT INTO WpuUserSubscription (du_id, ud_service, ud_subscription) VALUES (NEWID(), 1, '{}')");
            var browser = Open("config");

            // The CreateWebPushKey event returns the page with the new public key filled in.
            string page = browser.Post(("__EVENTTARGET", "RadAjaxManager1"), ("__EVENTARGUMENT", "CreateWebPushKey"));
            // The two alternatives accept the name and value attributes in either order, and Value
            // keeps the whole match, value="..." included.
            string publicKey = Regex.Match(page, "name=\"WebPushPage\\$PublicKeyTextBox\"[^>]*value=\"([^\"]+)\"|value=\"([^\"]+)\"[^>]*name=\"WebPushPage\\$PublicKeyTextBox\"").Value;
            // The key starts with "B" and has at least 80 URL-safe base64 characters.
            Assert.Matches("value=\"B[A-Za-z0-9_-]{80,}\"", publicKey);
            browser.Post(("WebPushPage$WebPushCheckBox", "on"), ("ApplyButton", "Apply"));
            // The keys are stored only when Apply runs with the box checked.
            Assert.Equal("true", Config("WebPushApply"));
            Assert.StartsWith("B", Config("WebPushAppServerPublicKey"));
            Assert.NotEqual("", Config("WebPushAppServerPrivateKey"));
            // New keys: the old subscriptions can't be used any more.
            Assert.Equal(0, Convert.ToInt32(db.Scalar("SELECT COUNT(*) FROM WpuUserSubscription")));
        }

        [Fact]
        public void AnInvalidPortOrRangeIsRefusedInTheBrowserWithItsMessage()
        {
            Guid id = (Guid)db.Scalar("SELECT sr_id FROM McSmtpR WHERE sr_name = 'SMTPR'");
            var browser = Open("smtpr", id.ToString());
            // Asked for by a browser, the page checks its fields before Apply posts them.
            var client = (System.Net.Http.HttpClient)typeof(WebConsole.Session).GetField("client", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance).GetValue(browser);
            client.DefaultRequestHeaders.UserAgent.ParseAdd("Mozilla/5.0 (X11; Linux x86_64) AppleWebKit/537.36 (KHTML, like Gecko) Chrome/120.0.0.0 Safari/537.36");
            string page = browser.Get(browser.Url + "?value=" + id);
            // The submit script runs the validators before posting.
            Assert.Contains("if (!window.ValidatorOnSubmit()) return false;", page);
            Assert.Contains("NetBindPage_RegularExpressionValidator1.errormessage = \"The port is a number from 1 to 65535.\"", page);
            // Regex.Unescape undoes the escaping of the script's string literal, so the same
            // expression can be tried here.
            string rule = Regex.Unescape(Regex.Match(page, "NetBindPage_RegularExpressionValidator1.validationexpression = \"(.*)\";").Groups[1].Value);
            // The port rule accepts 2525 and rejects 70000 (over 65535) and 25a.
            Assert.Matches(rule, "2525");
            Assert.DoesNotMatch(rule, "70000");
            Assert.DoesNotMatch(rule, "25a");

            // The address dialog of the domestic ranges takes a range only, and refuses one that runs backwards.
            page = browser.Get("/MailServer/IpExcept.aspx?select=range");
            // Opened with select=range, the dialog has the range option (IpType3) checked and the
            // single-address field Ip1 disabled.
            Assert.Contains("checked", Regex.Match(page, "<input[^>]*id=\"IpType3\"[^>]*>").Value);
            Assert.Contains("disabled", Regex.Match(page, "<input[^>]*id=\"Ip1\"[^>]*>").Value);
            // The dialog's script alerts when the last address is below the first.
            Assert.Contains("last < first) { alert('Invalid IP range", page);
        }

        [Fact]
        public void ServiceListStartsAndStopsAServiceForTheSystemAdminOnly()
        {
            // The root node's service list appears only after this Post with a password.
            var browser = Open("root");
            string page = browser.Post(("PasswdTextBox", "secret"), ("ApplyButton", "Apply"));
            Assert.Contains(">mce7smtpr<", page);
            // The test first brings mce7imap to Stopped, clicking once if it runs, so the checks
            // below start from a known state.
            string row = ServiceRow(page, "mce7imap");
            if (row.Contains(">Running<"))
                row = ServiceRow(RowCommand(browser, row), "mce7imap");
            Assert.Contains(">Stopped<", row);

            // Each click toggles the service: started, then stopped again, ending as it began.
            Assert.Contains(">Running<", ServiceRow(RowCommand(browser, row), "mce7imap"));
            // The second click uses the row from the current page, since the row string from
            // before is out of date.
            Assert.Contains(">Stopped<", ServiceRow(RowCommand(browser, ServiceRow(browser.Page, "mce7imap")), "mce7imap"));

            // As in the domain tests, boss is made a domain administrator by joining the
            // DomainAdmin access group.
            Guid dm = Domains.NewDomain("w7svc.example"), boss = Domains.NewUser(dm, "boss", "Boss");
            using (var conn = db.Open())
                foreach (DataRow group in Mcsp.McAccessGroupSelectByDomain(conn, dm).Tables[0].Rows)
                    if ((int)group["ag_type"] == (int)Mcsp.AccessGroupType.DomainAdmin)
                        Mcsp.McAccessGroupUserInsert(conn, null, (Guid)group["ag_id"], boss);
            var domainAdmin = new WebConsole.Session(console);
            domainAdmin.LogOn("boss@w7svc.example", "pw");
            // For a domain administrator the service list's Apply is rendered disabled.
            Assert.Matches("<input[^>]*name=\"ApplyButton\"[^>]*disabled", domainAdmin.Get("/MailServer/ServiceList.aspx"));
        }

        static string ServiceRow(string page, string name)
        {
            // Takes the row whose cell text is exactly the name, using the lazy .*? to stop at the
            // first </tr> after it; returns "" if there is none.
            return Regex.Match(page, "<tr[^>]*>(?:(?!</tr>).)*>" + name + "<.*?</tr>", RegexOptions.Singleline).Value;
        }

        /// <summary>Posts back the link in this grid row.</summary>
        static string RowCommand(WebConsole.Session browser, string row)
        {
            // Accepts the target in either an encoded (&#39;) or a plain quote, posts it with an
            // empty argument, and returns the new page.
            return browser.Post(("__EVENTTARGET", Regex.Match(row, @"__doPostBack\((?:&#39;|')([^&']+)").Groups[1].Value), ("__EVENTARGUMENT", ""));
        }
    }
}
