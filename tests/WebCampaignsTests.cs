/*
 * Exercises the Mailer's campaign pages through console sessions: creating campaigns in the
 * navigator tree, saving their options, picking recipients by a database query, writing the
 * message, tracing links, sending, and working through the send log afterwards. Helper methods
 * build folders, campaigns, address books and domain admins straight in the shared database
 * through Tmsp and Mcsp calls or plain SQL. The tests then load pages and post forms as a browser
 * would. Results are checked both in the returned HTML and in tables such as SendOption,
 * CampaignTarget, CampaignLink and each campaign's SendLog_<number> tables. The recipient queries
 * reach that same database through an OLE DB connection string built here.
 */
using System;
using System.Data.SqlClient;
using System.Data.SqlTypes;
using System.Net;
using System.Net.Http;
using System.Text.RegularExpressions;
using TORVINIA.Mailer.StgBase;
using Xunit;

namespace Backend.Tests
{
    /// <summary>The Mailer's campaigns (Campaign/Send, Campaign/Relay): properties, options, recipients, message, sending.</summary>
    public class WebCampaignsTests : IClassFixture<WebConsole>
    {
        readonly WebConsole console;
        readonly Database db = Database.Shared;
        /// <summary>
        /// The two ids are the parents given to this class's folders. The send campaigns, the
        /// secure one included, go under the first, and the relay campaign goes under the second.
        /// </summary>
        const string SendRoot = "9aa77c74-ac8b-4028-9d7e-54af0e5d8d13", RelayRoot = "860d135e-4bb9-4fcb-97a4-53fdc420ed47";

        public WebCampaignsTests(WebConsole console)
        {
            this.console = console;
        }

        /// <summary>The system administrator, who is the Mailer's login user "sa|sa".</summary>
        WebConsole.Session Admin()
        {
            var browser = new WebConsole.Session(console);
            browser.LogOn("sa", "admin");
            return browser;
        }

        /// <summary>This class's folder under a root (the tree's own test counts what stands right under the roots).</summary>
        Guid Folder(string root)
        {
            // The folder name is 'Campaigns ' plus the root's first four characters, so SendRoot
            // gives 'Campaigns 9aa7' and RelayRoot gives 'Campaigns 860d'. Looking the folder up
            // by that name lets later calls and later tests reuse one folder.
            string name = "Campaigns " + root.Substring(0, 4);
            object id = db.Scalar("SELECT c_id FROM CampaignTree WHERE ct_name = @n", ("@n", name));
            if (id != null)
                return (Guid)id;
            using (SqlConnection conn = db.Open())
                Tmsp.CampaignTreeInsert(conn, null, (Guid)(id = Guid.NewGuid()), name, new Guid(root), 1);
            return (Guid)id;
        }

        /// <summary>A campaign of a type (1 send, 2 relay, 3 secure mail) in this class's folder of a root, as the tree makes it.</summary>
        Guid NewCampaign(string name, int type = 1, string root = SendRoot)
        {
            Guid id = Guid.NewGuid(), parent = Folder(root);
            using (SqlConnection conn = db.Open())
            {
                SqlInt32 no;
                // Each type has its own create call. The out parameter is the campaign's number,
                // which Campaign.c_no holds and the tests use in the SendLog_<number> table names.
                if (type == 2) Tmsp.CreateRelayCampaign(conn, null, id, parent, name, "", SqlGuid.Null, out no);
                else if (type == 3) Tmsp.CreateSecureCampaign(conn, null, id, parent, name, "", SqlGuid.Null, out no);
                else Tmsp.CreateSendCampaign(conn, null, id, parent, name, "", SqlGuid.Null, out no);
                // The send log table is made right away, because the relay and finished-campaign
                // tests write rows into it directly.
                Tmsp.CreateSendLogTable(conn, null, no.Value);
            }
            return id;
        }

        /// <summary>The administrator "boss" (password "pw") of a new domain.</summary>
        Guid NewDomainAdmin(string domain)
        {
            Guid dm = Domains.NewDomain(domain), boss = Domains.NewUser(dm, "boss", "Boss");
            // boss joins each DomainAdmin group of the new domain; the tests then log on as boss
            // with 'pw'.
            using (var conn = db.Open())
                foreach (System.Data.DataRow group in TORVINIA.MailCarrier.StgBase.Mcsp.McAccessGroupSelectByDomain(conn, dm).Tables[0].Rows)
                    if ((int)group["ag_type"] == (int)TORVINIA.MailCarrier.StgBase.Mcsp.AccessGroupType.DomainAdmin)
                        TORVINIA.MailCarrier.StgBase.Mcsp.McAccessGroupUserInsert(conn, null, (Guid)group["ag_id"], boss);
            return boss;
        }

        /// <summary>An address book of the Mailer with these contacts (name, address).</summary>
        Guid NewAddrBook(string name, params string[] emails)
        {
            Guid ab = Guid.NewGuid();
            // The book belongs to 'sa|sa', the administrator's Mailer login, and isn't public.
            // ab_count is set to the number of contacts passed.
            db.Execute("INSERT INTO AddrBook (ab_id, ab_name, ab_desc, ab_ownerid, ab_count, ab_public) VALUES (@a, @n, '', 'sa|sa', @c, 0)", ("@a", ab), ("@n", name), ("@c", emails.Length));
            foreach (string email in emails)
                db.Execute("INSERT INTO Contact (ab_id, c_name, c_email) VALUES (@a, @n, @e)", ("@a", ab), ("@n", email.Split('@')[0]), ("@e", email));
            return ab;
        }

        /// <summary>
        /// The recipient pages and the preview open this with the SQLOLEDB provider, so their
        /// queries run against this same test database on Database.Port.
        /// </summary>
        string OleDbConnString => $"Provider=SQLOLEDB;Data Source=127.0.0.1,{Database.Port};Initial Catalog={db.Name};User ID=sa;Password=sa";

        /// <summary>
        /// The column name is written into the SQL text, so the callers pass only literal column
        /// names.
        /// </summary>
        object Target(Guid c, string column) => db.Scalar($"SELECT {column} FROM CampaignTarget WHERE c_id = @c", ("@c", c));

        object Option(Guid c, string column) => db.Scalar($"SELECT {column} FROM SendOption WHERE c_id = @c", ("@c", c));

        /// <summary>
        /// Grid rows carry the class rgRow or rgAltRow, and both are counted.
        /// </summary>
        static int Rows(string page) => Regex.Matches(page, "class=\"rg(Alt)?Row\"").Count;

        [Fact]
        public void CampaignIsMadeInTheTreeEditedInItsOptionsAndListed()
        {
            var browser = Admin();
            Guid mine = Folder(SendRoot);
            browser.Get("/Navigator/Navigator.aspx");
            // The navigator marks each node with data-path and data-value. Path finds a node's
            // path from its id, and Command posts the tree's ajax event with that node selected.
            string Path(object id) => Regex.Match(browser.Page, "data-path=\"([0-9_]+)\" data-value=\"" + id + "\"").Groups[1].Value;
            void Command(object node, string command) => browser.Post(("__EVENTTARGET", "Navigator$MainTreeView$RadAjaxManager1"),
                ("__EVENTARGUMENT", command), ("Navigator$MainTreeView$MainTreeView", Path(node)));
            Command(mine, "NewFolder");
            // The new folder is found as the type 1 child of mine, and the new campaign as the
            // only child of that folder.
            Guid folder = (Guid)db.Scalar("SELECT c_id FROM CampaignTree WHERE ct_parent = @p AND ct_type = 1", ("@p", mine));
            Command(folder, "NewCampaign");
            Guid c = (Guid)db.Scalar("SELECT c_id FROM CampaignTree WHERE ct_parent = @p", ("@p", folder));
            // A new campaign starts with so_status 0.
            Assert.Equal(0, Option(c, "so_status"));

            browser.Get("/Campaign/Send/SendOptions.aspx?campaign=" + c);
            // form[3] is the try count. It is first 'x' and is later replaced in place by '5',
            // while the other fields are sent again unchanged.
            var form = new[] { ("CampaignConfigPage$NameTextBox", "Autumn sale"), ("CampaignConfigPage$DescTextBox", "Coats and hats"), ("HeloDomainPage$NameTextBox", "mail.shop.example"),
                ("RetryPage$MaxSendTextBox", "x"), ("RetryPage$RetryIntervalTextBox", "30"), ("OutboundPage$PortTextBox", "587"), ("EtcPage$UseMultiSendCheckBox", "on"), ("ApplyButton", "Apply") };
            // A try count that is no number: nothing is changed.
            browser.Post(form);
            Assert.Contains("alert(", browser.Page);
            // After the refused post the try count keeps 3, the value a new campaign has.
            Assert.Equal(3, Option(c, "so_max_send"));
            form[3] = ("RetryPage$MaxSendTextBox", "5");
            browser.Post(form);
            // The name is read from c_name by splitting the concatenated value at '|'. The name
            // and description must both be saved, and the tree node must be renamed too.
            Assert.Equal("Autumn sale", db.Scalar("SELECT c_name + '|' + c_name_desc FROM Campaign WHERE c_id = @c", ("@c", c)).ToString().Split('|')[0]);
            Assert.Equal("Coats and hats", db.Scalar("SELECT c_name_desc FROM Campaign WHERE c_id = @c", ("@c", c)));
            Assert.Equal("Autumn sale", db.Scalar("SELECT ct_name FROM CampaignTree WHERE c_id = @c", ("@c", c)));
            Assert.Equal(5, Option(c, "so_max_send"));
            Assert.Equal("mail.shop.example", Option(c, "so_helo_domain"));
            // Only the multi-send box was ticked, so so_flag must equal exactly that one flag.
            Assert.Equal((int)Tmsp.SendOptionFlag.UseMultiSend, Option(c, "so_flag"));

            // The folder's list shows the campaign as a link and holds one row, since this test
            // made the folder.
            Assert.Contains($"MoveToCampaign('{c}')\">Autumn sale</a>", browser.Get("/Campaign/Send/CampaignList.aspx?folder=" + folder));
            Assert.Equal(1, Rows(browser.Page));
            browser.Get("/Campaign/Send/CampaignList.aspx");
            // The space update is posted from the list page without a folder, and the answer must
            // still list the campaign.
            Assert.Contains("Autumn sale", browser.Post(("UpdateSpaceButton", "Update space used")));
            Assert.Contains("<span id=\"CampaignNameLabel\">Autumn sale</span>", browser.Get("/Campaign/Send/SendProperties.aspx?campaign=" + c));
            Assert.Contains("src=\"Reporting.aspx?campaign=" + c, browser.Get("/Campaign/Send/ReportingFrame.aspx?campaign=" + c));
            Assert.Contains("Autumn sale", browser.Page);
            Assert.Contains("../Report/Summary.aspx?campaign=" + c, browser.Get("/Campaign/Send/Reporting.aspx?campaign=" + c));
        }

        [Fact]
        public void RelayCampaignKeepsItsLogOptionAndClearsItsLog()
        {
            var browser = Admin();
            Guid r = NewCampaign("Relay of orders", 2, RelayRoot);
            int no = (int)db.Scalar("SELECT c_no FROM Campaign WHERE c_id = @c", ("@c", r));
            browser.Get("/Campaign/Relay/SendOptions.aspx?campaign=" + r);
            // A relay campaign's options page shows no NoticeLabel.
            Assert.DoesNotContain("NoticeLabel", browser.Page);
            browser.Post(("EtcPage$SaveSendLogCheckBox", "on"), ("ApplyButton", "Apply"));
            Assert.Equal((int)Tmsp.SendOptionFlag.SaveSendLog, Option(r, "so_flag"));

            // A log row is written straight into this campaign's SendLog table, so the properties
            // page's log count reads 1 and Delete can empty the table.
            db.Execute($"INSERT INTO SendLog_{no} (sl_msgid, sl_to, sl_to_domain, sl_time) VALUES (NEWID(), 'ann@a.example', 'a.example', GETDATE())");
            Assert.Contains("<a id=\"SendLogLink\">1</a>", browser.Get("/Campaign/Relay/SendProperties.aspx?campaign=" + r));
            browser.Post(("DeleteLogButton", "Delete"));
            Assert.Equal(0, db.Scalar($"SELECT COUNT(*) FROM SendLog_{no}"));
            Assert.Contains("<a id=\"SendLogLink\">0</a>", browser.Page);
            Assert.Contains("src=\"Reporting.aspx?campaign=" + r, browser.Get("/Campaign/Relay/ReportingFrame.aspx?campaign=" + r));
            Assert.Contains("../Report/LogList.aspx?campaign=" + r, browser.Get("/Campaign/Relay/Reporting.aspx?campaign=" + r));
        }

        [Fact]
        public void RecipientsComeFromTheDataSourceQuery()
        {
            var browser = Admin();
            Guid c = NewCampaign("Recipients");
            Guid ab = NewAddrBook("Customers", "ann@customer.example", "bob@customer.example", "cy@customer.example");
            Assert.Contains("Customers", browser.Get("/Campaign/Send/AddrBook.aspx"));
            // Each database type's helper page hands the connection string back to the window that
            // opened it.
            foreach (string db in new[] { "SQLServer", "MySQL", "Oracle" })
                Assert.Contains("window.opener.SetConnectionString(", browser.Get($"/Campaign/Send/{db}.aspx"));

            browser.Get("/Campaign/Send/Targeting.aspx?campaign=" + c);
            // A campaign with no query yet is sent on to the data source page, as the Url shows.
            Assert.EndsWith("/DataSource.aspx", browser.Url);
            string query = $"SELECT c_name, c_email FROM dbo.Contact WHERE c_subscribe = 1 AND (ab_id='{ab}')";
            // The query keeps only subscribed contacts of this book. Next saves it as ct_query and
            // moves to the message page, whose address field list comes from the query's columns.
            browser.Post(("ConnStrTextBox", OleDbConnString), ("QueryTextBox", query), ("NextButton", "Next"));
            Assert.Equal(query, Target(c, "ct_query"));
            Assert.EndsWith("/MailMessage.aspx", browser.Url);
            Assert.Contains("<option value=\"c_email\">c_email</option>", browser.Page);

            browser.Get("/Campaign/Send/Preview.aspx");
            // The preview gets the connection string and the query in one argument, split at '|',
            // and must show the three contacts.
            browser.Post(("__EVENTTARGET", "RadAjaxManager"), ("__EVENTARGUMENT", OleDbConnString + "|" + query));
            Assert.Equal(3, Rows(browser.Page));
            Assert.Contains("cy@customer.example", browser.Page);
            // A database that can't be had here is refused with the provider's message.
            browser.Post(("__EVENTTARGET", "RadAjaxManager"), ("__EVENTARGUMENT", "Provider=OraOLEDB.Oracle;Data Source=orders|" + query));
            Assert.Contains("provider is not registered", browser.Page);

            // A domain administrator, who is no login user of the Mailer, neither runs nor sets a query.
            NewDomainAdmin("w12pre.example");
            var boss = new WebConsole.Session(console);
            boss.LogOn("boss@w12pre.example", "pw");
            boss.Get("/Campaign/Send/Preview.aspx");
            // The domain admin's preview shows no rows and the query it posts is not saved, so
            // ct_query is still the administrator's.
            Assert.Equal(0, Rows(boss.Post(("__EVENTTARGET", "RadAjaxManager"), ("__EVENTARGUMENT", OleDbConnString + "|" + query))));
            boss.Get("/Campaign/Send/DataSource.aspx?campaign=" + c);
            boss.Post(("QueryTextBox", "SELECT 2"), ("NextButton", "Next"));
            Assert.Equal(query, Target(c, "ct_query"));
        }

        [Fact]
        public void MessageLinksAreTracedAndTheCampaignIsSent()
        {
            var browser = Admin();
            Guid c = NewCampaign("Spring letter");
            Guid ab = NewAddrBook("Readers", "ann@reader.example");
            // The recipients are set directly in CampaignTarget, so the message pages can offer
            // c_email and c_name.
            db.Execute("UPDATE CampaignTarget SET ct_connstr = @s, ct_query = @q WHERE c_id = @c", ("@s", OleDbConnString), ("@q", $"SELECT c_name, c_email FROM dbo.Contact WHERE ab_id='{ab}'"), ("@c", c));
            browser.Get("/Campaign/Send/MailMessage.aspx?campaign=" + c);
            browser.Post(("FromTextBox", "news@shop.example"), ("FromNameTextBox", "Shop"), ("ToAddrDropDownList", "c_email"), ("ToNameDropDownList", "c_name"), ("NextButton", "Next"));
            Assert.Equal("c_email", Target(c, "ct_toaddr_field"));
            Assert.EndsWith("/MailMessage2.aspx", browser.Url);

            string body = "<p>New coats <a href=\"http://shop.example/coats\">here</a></p>";
            // The body is sent URI-escaped, as the editor posts it. '[%c_nick%]' is no column of
            // the query, so the subject is refused and ct_subject stays empty.
            browser.Post(("SubjectTextBox", "Hello [%c_nick%]"), ("BodyEditor", Uri.EscapeDataString(body)), ("NextButton", "Next"));
            Assert.Contains("ShowInvalidFieldInSubject('[%c_nick%]')", browser.Page);
            Assert.Equal("", Target(c, "ct_subject"));
            // The unsubscribe link is the console's own address, which the reader's mail program can open.
            browser.Post(("RecvDeniedButton", "Add unsubscribe link"));
            // Only the subject is posted again. The stored body must still begin with the first
            // body and now also hold the unsubscribe link.
            browser.Post(("SubjectTextBox", "Hello [%c_name%]"), ("NextButton", "Next"));
            // The address placeholder stays in the stored link as [%c_email%].
            string unsubscribe = $"{console.BaseUrl}/Trace/RecvDeniedEx.aspx?campaign={c}&email=[%c_email%]";
            Assert.StartsWith(body, (string)Target(c, "ct_htmlbody"));
            Assert.Contains($"href='{unsubscribe}'", (string)Target(c, "ct_htmlbody"));
            Assert.EndsWith("/MailMessageLink.aspx", browser.Url);
            Assert.DoesNotContain("RecvDeniedEx", browser.Page);
            // Ticking row 0 of the link grid traces the body's one link. The stored destination
            // keeps the double quotes it had in the href.
            string box = Regex.Match(browser.Page, "name=\"(LinkGrid\\$Row0\\$[^\"]+)\"").Groups[1].Value;
            browser.Post((box, "on"), ("NextButton", "Next"));
            Guid link = (Guid)db.Scalar("SELECT cl_id FROM CampaignLink WHERE c_id = @c AND cl_desturl = '\"http://shop.example/coats\"'", ("@c", c));
            Assert.EndsWith("/CampaignSend.aspx", browser.Url);

            // The trace URL points at MailRead.ashx. The final body's link is rewritten to
            // LinkClick.aspx in the same folder, with the campaign, a #msgid# placeholder and the
            // link id.
            browser.Post(("UseTraceCheckBox", "on"), ("TraceURLTextBox", "http://mailer.example/Trace/MailRead.ashx"), ("TestToAddrTextBox", "me@shop.example"), ("SendButton", "Send"));
            Assert.Equal(1, Option(c, "so_status"));
            Assert.Contains($"\"http://mailer.example/Trace/LinkClick.aspx?campaign={c}&msgid=#msgid#&link={link}\"", (string)Target(c, "ct_final_htmlbody"));
            Assert.Contains($"href='{unsubscribe}'", (string)Target(c, "ct_final_htmlbody"));
            // Opening the unsubscribe link, with the placeholder replaced by the contact's
            // address, must set c_subscribe to 0.
            new HttpClient().GetAsync(unsubscribe.Replace("[%c_email%]", "ann@reader.example")).Wait();
            Assert.Equal(0, db.Scalar("SELECT c_subscribe FROM Contact WHERE ab_id = @b", ("@b", ab)));
            Assert.EndsWith("/SendProperties.aspx", browser.Url);
            // Sending sets so_status 1, which the properties page labels 발송 시작. The change status
            // button then sets it to 2.
            Assert.Contains("<span id=\"StatusLabel\">발송 시작</span>", browser.Page);
            browser.Post(("ChangeStatusButton", "발송 중단"));
            Assert.Equal(2, Option(c, "so_status"));
            // A campaign under way shows what it was sent with.
            browser.Get("/Campaign/Send/Targeting.aspx?campaign=" + c);
            Assert.EndsWith("/TargetingView.aspx", browser.Url);
            Assert.Contains("news@shop.example", browser.Page);
        }

        [Fact]
        public void CampaignLinkIsAddedAndChanged()
        {
            var browser = Admin();
            Guid c = NewCampaign("Links");
            browser.Get("/Campaign/Send/CampaignLink.aspx?campaign=" + c);
            // Event argument 0 on the toolbar saves the link. The editor then shows the link's
            // LinkClick URL with its new id.
            browser.Post(("LinkNameTextBox", "Coupon"), ("DestURLTextBox", "http://shop.example/coupon"), ("__EVENTTARGET", "ActionToolbar"), ("__EVENTARGUMENT", "0"));
            Guid link = (Guid)db.Scalar("SELECT cl_id FROM CampaignLink WHERE c_id = @c AND cl_name = 'Coupon'", ("@c", c));
            Assert.Contains("window.parent.CampaignLinkRefresh()", browser.Page);
            Assert.Contains($"/Trace/LinkClick.aspx?campaign={c}&amp;msgid=#msgid#&amp;link={link}", browser.Get($"/Campaign/Send/CampaignLink.aspx?campaign={c}&link={link}"));
            // The same page opened with link= edits that link instead of adding another.
            browser.Post(("DestURLTextBox", "http://shop.example/coupon2"), ("__EVENTTARGET", "ActionToolbar"), ("__EVENTARGUMENT", "0"));
            Assert.Equal("http://shop.example/coupon2", db.Scalar("SELECT cl_desturl FROM CampaignLink WHERE cl_id = @l", ("@l", link)));
        }

        [Fact]
        public void CampaignWithoutRecipientsCannotBeStarted()
        {
            var browser = Admin();
            Guid c = NewCampaign("Nobody yet");
            string page = browser.Get("/Campaign/Send/SendProperties.aspx?campaign=" + c);
            // With no recipients the page shows NoticePanel and no start button, and a bare ajax
            // post leaves so_status at 0.
            Assert.Contains("id=\"NoticePanel\"", page);
            Assert.DoesNotContain("name=\"ChangeStatusButton\"", page);
            browser.Post(("__EVENTTARGET", "RadAjaxManager"), ("__EVENTARGUMENT", ""));
            Assert.Equal(0, Option(c, "so_status"));
        }

        [Fact]
        public void FinishedCampaignUnsubscribesTheAddressesTheirServersDoNotKnow()
        {
            var browser = Admin();
            Guid c = NewCampaign("Done");
            Guid ab = NewAddrBook("Old list", "gone@old.example", "full@old.example");
            int no = (int)db.Scalar("SELECT c_no FROM Campaign WHERE c_id = @c", ("@c", c));
            db.Execute("UPDATE CampaignTarget SET ct_query = @q WHERE c_id = @c", ("@q", $"SELECT * FROM Contact WHERE ab_id='{ab}'"), ("@c", c));
            // Status 3 is the finished state, labelled 발송 완료 on the page below.
            db.Execute("UPDATE SendOption SET so_status = 3 WHERE c_id = @c", ("@c", c));
            foreach (var (to, answer) in new[] { ("gone@old.example", "RCPT: 550 5.1.1 User unknown"), ("full@old.example", "RCPT: 552 Mailbox full") })
            {
                Guid msg = Guid.NewGuid();
                db.Execute($"INSERT INTO SendLog_{no} (sl_msgid, sl_to, sl_to_domain, sl_time, sl_errtype) VALUES (@m, @t, 'old.example', GETDATE(), 3)", ("@m", msg), ("@t", to));
                // The code is cut from the answer at offset 6: 'RCPT: 550 5.1.1 User unknown'
                // gives 550, and 'RCPT: 552 Mailbox full' gives 552. Both rows have error type 3.
                db.Execute($"INSERT INTO SendLogDetail_{no} (sl_msgid, sld_errtype, sld_errcode, sld_errmsg) VALUES (@m, 3, @code, @a)", ("@m", msg), ("@code", int.Parse(answer.Substring(6, 3))), ("@a", answer));
            }
            Assert.Contains("<span id=\"StatusLabel\">발송 완료</span>", browser.Get("/Campaign/Send/SendProperties.aspx?campaign=" + c));
            // Both sends count as SMTP errors, 2 of 2, shown as 100.00 %.
            Assert.Contains("SMTP 오류</td><td>2(100.00 %)", browser.Page);
            browser.Post(("PostProcContactButton", "Unsubscribe unknown recipients"));
            Assert.Contains("alert('1개의 메일이 수신 거부로 처리되었습니다.');", browser.Page);
            Assert.Equal("gone@old.example", db.Scalar("SELECT c_email FROM Contact WHERE ab_id = @a AND c_subscribe = 0", ("@a", ab)));
        }

        [Fact]
        public void MailerUserSeesOnlyTheirOwnAndPublicAddressBooks()
        {
            Guid boss = NewDomainAdmin("w12.example");
            // The domain admin becomes a Mailer login user named 'du|' plus the user id, the same
            // owner id form that the own book is given below.
            db.Execute("INSERT INTO LoginUser (lu_id, lu_name, lu_pwd, lu_type, lu_status, lu_desc) VALUES (NEWID(), @n, '', 2, 1, '')", ("@n", "du|" + boss));
            NewAddrBook("Everyone's book");
            db.Execute("UPDATE AddrBook SET ab_public = 1 WHERE ab_name = 'Everyone''s book'");
            Guid own = NewAddrBook("Boss's book");
            db.Execute("UPDATE AddrBook SET ab_ownerid = @o WHERE ab_id = @a", ("@o", "du|" + boss), ("@a", own));
            NewAddrBook("Admin's own book");
            var browser = new WebConsole.Session(console);
            browser.LogOn("boss@w12.example", "pw");
            string page = browser.Get("/Campaign/Send/AddrBook.aspx");
            Assert.Contains("Boss's book", page);
            Assert.Contains("Everyone's book", page);
            // Of the three books, the user sees its own and the public one, but not the
            // administrator's private book.
            Assert.DoesNotContain("Admin's own book", page);
        }

        [Fact]
        public void TestSendWantsAnAddressAndAttachmentsComeAndGo()
        {
            var browser = Admin();
            Guid c = NewCampaign("Attached");
            browser.Get("/Campaign/Send/TestSendResult.aspx?campaign=" + c);
            // The test send address is checked first: a non-address gets the error text, and
            // ct_test_toaddr stays empty.
            browser.Post(("__EVENTTARGET", "RadAjaxManager"), ("__EVENTARGUMENT", "RequestTestSend|not an address"));
            Assert.Contains("유효한 이메일 주소를 입력해주십시오.", browser.Page);
            Assert.Equal("", Target(c, "ct_test_toaddr"));
            // The message step opens before the recipients are chosen.
            Assert.Contains("SubjectTextBox", browser.Get("/Campaign/Send/MailMessage2.aspx?campaign=" + c));

            // The attachment page posts the file as a browser does (multipart), in the same session.
            var client = (System.Net.Http.HttpClient)typeof(WebConsole.Session).GetField("client", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance).GetValue(browser);
            string attach = browser.Get("/Campaign/Send/CampaignAttach.aspx?campaign=" + c);
            var content = new System.Net.Http.MultipartFormDataContent();
            // The hidden view state and validation fields are copied from the page and
            // HTML-decoded, since they were attribute values, so the postback is accepted.
            foreach (Match m in Regex.Matches(attach, "<input type=\"hidden\" name=\"(__VIEW\\w+|__EVENTVALIDATION)\" id=\"\\w+\" value=\"([^\"]*)\""))
                content.Add(new System.Net.Http.StringContent(WebUtility.HtmlDecode(m.Groups[2].Value)), "\"" + m.Groups[1].Value + "\"");
            content.Add(new System.Net.Http.StringContent("ActionToolbar"), "\"__EVENTTARGET\"");
            content.Add(new System.Net.Http.StringContent("0"), "\"__EVENTARGUMENT\"");
            // The file part is named FileUpload1, with the file name prices.txt and the content
            // 'price list'.
            content.Add(new System.Net.Http.ByteArrayContent(System.Text.Encoding.ASCII.GetBytes("price list")), "\"FileUpload1\"", "\"prices.txt\"");
            Assert.Contains("window.parent.AttachFileRefresh()", client.PostAsync(console.BaseUrl + "/Campaign/Send/CampaignAttach.aspx?campaign=" + c, content).Result.Content.ReadAsStringAsync().Result);
            Assert.Equal("price list", System.Text.Encoding.ASCII.GetString((byte[])db.Scalar("SELECT ca_attach FROM CampaignAttach WHERE c_id = @c", ("@c", c))));

            // Once the campaign has a query, MailMessage2 opens with its attachment grid, which
            // must list prices.txt.
            db.Execute("UPDATE CampaignTarget SET ct_connstr = @s, ct_query = 'SELECT 1 AS one' WHERE c_id = @c", ("@s", OleDbConnString), ("@c", c));
            Assert.Contains("prices.txt", browser.Get("/Campaign/Send/MailMessage2.aspx?campaign=" + c));
            // Ticking row 0 and firing the grid's delete button removes the attachment row.
            browser.Post((Regex.Match(browser.Page, "name=\"(AttachGrid\\$Row0\\$[^\"]+)\"").Groups[1].Value, "on"), ("__EVENTTARGET", "AttachGrid$CommandTop$DeleteButton"));
            Assert.Equal(0, db.Scalar("SELECT COUNT(*) FROM CampaignAttach WHERE c_id = @c", ("@c", c)));
        }

        [Fact]
        public void SecureMailKeepsItsPasswordFieldAndNeedsItsLicence()
        {
            var browser = Admin();
            Guid c = NewCampaign("Payslips", 3);
            Guid ab = NewAddrBook("Staff", "ann@staff.example");
            db.Execute("UPDATE CampaignTarget SET ct_connstr = @s, ct_query = @q WHERE c_id = @c", ("@s", OleDbConnString), ("@q", $"SELECT c_name, c_email, c_usrcol01 FROM dbo.Contact WHERE ab_id='{ab}'"), ("@c", c));
            // No licence for secure mail: its recipients page goes no further.
            Assert.Contains("Secure mail needs a licence", browser.Get("/Campaign/Send/DataSource.aspx?campaign=" + c));
            // The NextButton input itself carries disabled="disabled".
            Assert.Contains("disabled=\"disabled\"", Regex.Match(browser.Page, "<input[^>]*name=\"NextButton\"[^>]*>").Value);

            // The secure mail page offers the query's columns, so c_usrcol01 can be chosen as the
            // password field.
            browser.Get("/Campaign/Send/SecureMail.aspx?campaign=" + c);
            Assert.Contains("<option value=\"c_usrcol01\">c_usrcol01</option>", browser.Page);
            browser.Post(("SecurePwdDropDownList", "c_usrcol01"), ("EncryptedMsgEditor", Uri.EscapeDataString("<p>Your payslip</p>")), ("NextButton", "Next"));
            Assert.Equal("c_usrcol01", Target(c, "ct_pwd_field"));
            Assert.Equal("<p>Your payslip</p>", Target(c, "ct_encrypt_body"));
            Assert.EndsWith("/CampaignSend.aspx", browser.Url);
        }
    }
}
