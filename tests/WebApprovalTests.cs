/*
 * Drives the domain approval and send-permission pages through a logged-on WebConsole session and
 * checks the rows they write, both in domain tables and in the global configuration. NewDomain
 * makes a domain with boss as its administrator plus ann and bob, and the tests log on as sa
 * except where the boss's limits are tested. HeldMessage seeds a message held for confirmation: an
 * .eml file in the filebox, a PsConfirmList row and two queued copies with flag 33. Queued counts
 * those copies by flag, so confirming and rejecting can be checked from the queue. Forms are
 * filled by posting field names, some of which are found in the page by RowField and Option.
 */
using System;
using System.Data;
using System.IO;
using System.Linq;
using System.Text;
using System.Text.RegularExpressions;
using TORVINIA.MailCarrier.StgBase;
using Xunit;

namespace Backend.Tests
{
    /// <summary>Approval templates (Domain/Approval) and send permission (Domain/PermitSend, Mail/PermitSend).</summary>
    public class WebApprovalTests : IClassFixture<WebConsole>
    {
        readonly WebConsole console;
        readonly Database db = Database.Shared;

        public WebApprovalTests(WebConsole console)
        {
            this.console = console;
        }

        /// <summary>A domain with its administrator "boss" and the users "ann" and "bob" (password "pw").</summary>
        (Guid Dm, Guid Boss, Guid Ann, Guid Bob) NewDomain(string name)
        {
            Guid dm = Domains.NewDomain(name);
            Guid boss = Domains.NewUser(dm, "boss", "Boss"), ann = Domains.NewUser(dm, "ann", "Ann"), bob = Domains.NewUser(dm, "bob", "Bob");
            // The DomainAdmin group is found by scanning the domain's groups by type, and boss is
            // added to it.
            using (var conn = db.Open())
                foreach (DataRow group in Mcsp.McAccessGroupSelectByDomain(conn, dm).Tables[0].Rows)
                    if ((int)group["ag_type"] == (int)Mcsp.AccessGroupType.DomainAdmin)
                        Mcsp.McAccessGroupUserInsert(conn, null, (Guid)group["ag_id"], boss);
            return (dm, boss, ann, bob);
        }

        WebConsole.Session Admin()
        {
            var browser = new WebConsole.Session(console);
            browser.LogOn("sa", "admin");
            return browser;
        }

        /// <summary>The name of the field (e.g. "$c0", a row's check box) in the grid row that shows this text.</summary>
        static string RowField(string page, string text, string nameEnd) =>
            Regex.Match(Regex.Match(page, "<tr(?:(?!<tr).)*" + Regex.Escape(text) + ".*?</tr>", RegexOptions.Singleline).Value,
                "name=\"([^\"]+" + Regex.Escape(nameEnd) + ")\"").Groups[1].Value;

        /// <summary>
        /// Gives the value of the first option whose text starts with the given text, or "" when
        /// none does.
        /// </summary>
        static string Option(string page, string text) =>
            Regex.Match(page, "<option[^>]*value=\"([^\"]+)\"[^>]*>" + Regex.Escape(text)).Groups[1].Value;

        [Fact]
        public void ConfirmerIsMadeChangedAndDeletedFromTheList()
        {
            var d = NewDomain("ps1.example");
            var browser = Admin();
            // The link in the page has its ampersand HTML-encoded as &amp;.
            Assert.Contains("Confirmer.aspx?new=true&amp;domain=" + d.Dm, browser.Get($"/Domain/PermitSend/List.aspx?value={d.Dm}"));
            string page = browser.Get($"/Domain/PermitSend/Confirmer.aspx?new=true&domain={d.Dm}&page=0");
            Assert.Contains("Send mail left unconfirmed for 60 minutes", page);
            // ann and bob go to the senders' list, boss confirms them.
            browser.Post(("UserListBox$items", d.Ann.ToString()), ("AddButton", ">"));
            browser.Post(("UserListBox$items", d.Bob.ToString()), ("AddButton", ">"));
            // The confirmer is picked by its option text; ticking auto approval is saved as
            // cr_flag 1, and the rule's cr_id is the confirmer's user id.
            page = browser.Post(("ConfirmerComboBox", Option(browser.Page, "Boss (boss)")), ("DescTextBox", "Sales"), ("AutoApvCheckBox", "on"), ("ApplyButton", "Apply"));
            Assert.Equal("/Domain/PermitSend/List.aspx", browser.Url);
            Assert.Contains("Boss (boss)</a>", page);
            Assert.Equal(1, (int)db.Scalar("SELECT cr_flag FROM PsConfirmRule WHERE cr_id = @b AND cr_name = 'Sales'", ("@b", d.Boss)));
            Assert.Equal(2, (int)db.Scalar("SELECT COUNT(*) FROM PsConfirmRuleSender WHERE cr_id = @b", ("@b", d.Boss)));

            // A second rule for the same confirmer is refused with the page's own message (IX_PsConfirmRule), and nothing of it stays.
            browser.Get($"/Domain/PermitSend/Confirmer.aspx?new=true&domain={d.Dm}");
            // The unique index on the rule lets a confirmer have one rule only; the page shows its
            // own message prefix, followed by the reason text.
            Assert.Contains("승인자를 생성할 수 없습니다:This user already is a confirmer.", browser.Post(("ConfirmerComboBox", d.Boss.ToString()), ("ApplyButton", "Apply")));
            Assert.Equal(1, (int)db.Scalar("SELECT COUNT(*) FROM PsConfirmRule WHERE dm_id = @d", ("@d", d.Dm)));

            // Changed: bob leaves the senders.
            page = browser.Get($"/Domain/PermitSend/Confirmer.aspx?domain={d.Dm}&crid={d.Boss}&page=0");
            Assert.Contains("value=\"Sales\"", page);
            browser.Post(("ConfirmListBox$items", d.Bob.ToString()), ("DelButton", "<"));
            // Posting the check box as null leaves it unticked, which turns cr_flag back to 0.
            browser.Post(("AutoApvCheckBox", null), ("ApplyButton", "Apply"));
            Assert.Equal(0, (int)db.Scalar("SELECT cr_flag FROM PsConfirmRule WHERE cr_id = @b", ("@b", d.Boss)));
            Assert.Equal(d.Ann, (Guid)db.Scalar("SELECT cr_senderid FROM PsConfirmRuleSender WHERE cr_id = @b", ("@b", d.Boss)));

            // The row's field ending in "$b4" is its delete button, so posting its name presses
            // it; the rule's sender rows go with it.
            browser.Post((RowField(browser.Page, "Boss (boss)", "$b4"), "Delete"));
            Assert.Equal(0, (int)db.Scalar("SELECT COUNT(*) FROM PsConfirmRuleSender WHERE cr_id = @b", ("@b", d.Boss)));
            Assert.Contains("No confirmers.", browser.Page);
        }

        [Fact]
        public void SettingsAreSavedAndShown()
        {
            var d = NewDomain("ps4.example");
            var browser = Admin();
            browser.Get($"/Domain/PermitSend/Settings.aspx?domain={d.Dm}");
            // The sender address is posted with spaces around it and comes back trimmed; the
            // ticked filter box is stored as "1".
            browser.Post(("ApplyCheckBox", "on"), ("RetainDaysTextBox", "7"), ("FilterCheckBox1", "on"), ("FilterUrlTextBox", "http://files.example/"),
                ("RejectMailApplyCheckBox", "on"), ("FromAddrTextBox", " postmaster@ps4.example "), ("BodyTextBox", "Refused by <$confirmer_name$>"), ("ApplyButton", "Apply"));
            Assert.Equal("/Domain/PermitSend/List.aspx", browser.Url);
            using (var conn = db.Open())
            {
                string v;
                Mcsp.McGlobalConfigGetValue(conn, "PermitSendFilterFlag", out v);
                Assert.Equal("1", v);
                Mcsp.McGlobalConfigGetValue(conn, "PermitSendRejectMailFromAddr", out v);
                Assert.Equal("postmaster@ps4.example", v);
                // The reject body is read from McGlobalConfig2, not from the table the other
                // settings use.
                Mcsp.McGlobalConfig2GetValue(conn, "PermitSendRejectMailBody", out v);
                Assert.Equal("Refused by <$confirmer_name$>", v);
            }
            string page = browser.Get($"/Domain/PermitSend/Settings.aspx?domain={d.Dm}");
            Assert.Contains("value=\"7\"", page);
            Assert.Contains("http://files.example/", page);
            // These settings are global rather than per domain, so the reject-mail switch this
            // test ticked is turned back off.
            using (var conn = db.Open())
                Mcsp.McGlobalConfigUpdate(conn, "PermitSendRejectMailApply", "false");
        }

        [Fact]
        public void ConfirmerListConfirmsAndRejectsTheChosenMessages()
        {
            var d = NewDomain("ps5.example");
            Guid first = HeldMessage(d, "First offer"), second = HeldMessage(d, "Second offer");
            var browser = Admin();
            string page = browser.Get($"/Domain/PermitSend/ConfirmerList.aspx?domain={d.Dm}&crid={d.Boss}");
            Assert.Contains("Boss(boss@ps5.example)", page);
            Assert.Contains("MailViewPopup('" + first, page);

            // The row's "$c0" check box picks the message, and the ajax manager's "Confirm"
            // argument acts on the ticked rows only.
            page = browser.Post((RowField(page, "First offer", "$c0"), "on"), ("__EVENTTARGET", "RadAjaxManager1"), ("__EVENTARGUMENT", "Confirm"));
            // Both queued copies of the first message are released, and the list then shows only
            // messages still waiting.
            Assert.Equal(2, Queued(first, 65));
            Assert.DoesNotContain("First offer", page);  // the waiting list keeps the second only
            Assert.Contains("Second offer", page);

            page = browser.Post((RowField(page, "Second offer", "$c0"), "on"), ("__EVENTTARGET", "RadAjaxManager1"), ("__EVENTARGUMENT", "Reject"));
            // A rejected message gets cl_flag 2 and none of its copies stays queued as held (33).
            Assert.Equal(2, (int)db.Scalar("SELECT cl_flag FROM PsConfirmList WHERE cl_id = @c", ("@c", second)));
            Assert.Equal(0, Queued(second, 33));
            Assert.Contains("No messages.", page);
            // "SetListMode|ListAll" makes the list show handled messages too, which carry their
            // confirmed state.
            Assert.Contains("Confirmed ", browser.Post(("__EVENTTARGET", "RadAjaxManager1"), ("__EVENTARGUMENT", "SetListMode|ListAll")));
        }

        /// <summary>
        /// Counts the domain's templates with a given code; codes are unique per domain, so it is 0
        /// or 1.
        /// </summary>
        int Templates(Guid dm, string code) => (int)db.Scalar("SELECT COUNT(*) FROM ApvTemplate WHERE dm_id = @d AND apt_code = @c", ("@d", dm), ("@c", code));

        [Fact]
        public void TemplatesAreMadeChangedAndDeletedWithUniqueCodes()
        {
            var d = NewDomain("apv1.example");
            var browser = Admin();
            Assert.Contains($"TemplateEdit.aspx?new=true&amp;domain={d.Dm}", browser.Get($"/Domain/Approval/TemplateList.aspx?value={d.Dm}"));
            foreach (string code in new[] { "T-1", "T-2" })
            {
                browser.Get($"/Domain/Approval/TemplateEdit.aspx?new=true&domain={d.Dm}");
                // The editor field is posted URL-escaped, e.g. "<p>Dates</p>" becomes
                // "%3Cp%3EDates%3C%2Fp%3E".
                browser.Post(("CodeTextBox", code), ("NameTextBox", "Leave " + code), ("KeepDaysTextBox", "3"), ("ContentEditor", Uri.EscapeDataString("<p>Dates</p>")), ("ApplyButton", "Apply"));
            }
            Assert.Equal("/Domain/Approval/TemplateList.aspx", browser.Url);
            Assert.Contains(">Leave T-2</a>", browser.Page);
            Assert.Contains("3 years", browser.Page);
            // The keep period of 3 is shown as years and stored in days: 3 × 365 = 1095.
            Assert.Equal(1095, (int)db.Scalar("SELECT apt_keepdays FROM ApvTemplate WHERE dm_id = @d AND apt_code = 'T-1'", ("@d", d.Dm)));

            // A code the domain already has is refused, new or changed.
            browser.Get($"/Domain/Approval/TemplateEdit.aspx?new=true&domain={d.Dm}");
            // The padded code " T-1 " is still taken as T-1, and the page answers with a script
            // call that shows the duplicate-code error.
            Assert.Contains("ShowErrorDuplicateCode();", browser.Post(("CodeTextBox", " T-1 "), ("NameTextBox", "Again"), ("ApplyButton", "Apply")));
            Guid t2 = (Guid)db.Scalar("SELECT apt_id FROM ApvTemplate WHERE apt_code = 'T-2' AND dm_id = @d", ("@d", d.Dm));
            Assert.Contains("value=\"Leave T-2\"", browser.Get($"/Domain/Approval/TemplateEdit.aspx?new=false&template={t2}&domain={d.Dm}"));
            // Changing T-2's code to T-1 is refused the same way; only the first T-1 remains.
            Assert.Contains("ShowErrorDuplicateCode();", browser.Post(("CodeTextBox", "T-1"), ("ApplyButton", "Apply")));
            Assert.Equal(1, Templates(d.Dm, "T-1"));
            // The same record is then saved under the free code T-3 with the fixed approval line
            // ticked, which is stored as flag 1.
            browser.Post(("CodeTextBox", "T-3"), ("ApvLineFixCheckBox", "on"), ("ApplyButton", "Apply"));
            Assert.Equal(1, (int)db.Scalar("SELECT apt_apvline_flag FROM ApvTemplate WHERE apt_id = @t AND apt_code = 'T-3'", ("@t", t2)));

            // The brackets tie the match to the link text, and the row's "$b5" field is its delete
            // button.
            browser.Post((RowField(browser.Page, ">Leave T-1<", "$b5"), "Delete"));
            Assert.Equal(0, Templates(d.Dm, "T-1"));
            // The delete writes one admin log entry whose text ends with the template's code and
            // the domain's name.
            Assert.Equal(1, (int)db.Scalar("SELECT COUNT(*) FROM McAdminAccessLog WHERE al_desc LIKE '%삭제: T-1/apv1.example'"));
        }

        [Fact]
        public void ApprovalLineIsMadeInItsEditorAndDialogsAndKeptWithTheTemplate()
        {
            var d = NewDomain("apv2.example");
            Guid or = Guid.NewGuid(), part = Guid.NewGuid();
            // A chart owned by the domain holds the department Sales and, under it, the person Bob
            // (type 2) with Bob's user id.
            db.Execute("INSERT INTO McRsOrganization (or_id, or_owner_id, or_name) VALUES (@or, @dm, 'Chart')", ("@or", or), ("@dm", d.Dm));
            db.Execute("INSERT INTO McOrganization (orz_id, or_id, orz_parent, orz_type, orz_name, orz_member_id, orz_vieworder) VALUES (@p, @or, @e, 1, 'Sales', @e, 1), (NEWID(), @or, @p, 2, 'Bob', @bob, 1)",
                ("@p", part), ("@or", or), ("@e", Guid.Empty), ("@bob", d.Bob));
            var browser = Admin();
            // The dialogs: the person picked from the domain's chart, and the caption.
            Assert.Contains("data-value=\"" + d.Bob + "\"", browser.Get($"/Domain/Approval/PersonSelectDialog.aspx?domain={d.Dm}&key=k"));
            Assert.Contains("CaptionTextBox", browser.Get("/Domain/Approval/CaptionDialog.aspx?key=k"));
            browser.Get($"/Domain/Approval/TemplateEdit.aspx?new=true&domain={d.Dm}");
            // A new approval line starts with the writer row only.
            Assert.Contains("<td>Writer</td>", browser.Get($"/Domain/Approval/AppLineEdit.aspx?domain={d.Dm}"));
            browser.Post(("AddApvLineButton", "Add step"));
            // A second step is added with rights 3, which the page shows as an agreement.
            string page = browser.Post(("StepNoTextBox", "2"), ("RightsComboBox", "3"), ("AddApvPersonButton", "Add person"));
            Assert.Contains(">Agreement</td>", page);

            // The page's script calls carry each approver's key in HTML-encoded quotes; the second
            // match belongs to the step just added.
            string key = Regex.Matches(page, "OpenCaptionDialog\\(&#39;([^&]+)&#39;\\)")[1].Groups[1].Value;  // step 2's approver
            // The dialogs report back through ajax postbacks whose argument is a command and its
            // values, separated by "|".
            browser.Post(("__EVENTTARGET", "RadAjaxPanel1"), ("__EVENTARGUMENT", $"SetCaption|{key}|Team lead"));
            Assert.Contains("<td>Bob</td><td>Sales</td>", browser.Post(("__EVENTTARGET", "RadAjaxPanel1"), ("__EVENTARGUMENT", $"SetPerson|{key}|Bob|Sales|{d.Bob}")));
            // OK returns a script call with the line's XML as an escaped string argument;
            // Regex.Unescape turns it back into XML.
            string xml = Regex.Unescape(Regex.Match(browser.Post(("OKButton", "OK")), "ApvLineDataCreated\\('(.*?)'\\);").Groups[1].Value);
            Assert.Contains("caption=\"Team lead\"", xml);

            browser.Get($"/Domain/Approval/TemplateEdit.aspx?new=true&domain={d.Dm}");
            // The XML is posted as the template form's hidden field, so the line is saved with the
            // template.
            browser.Post(("CodeTextBox", "L-1"), ("NameTextBox", "Purchase"), ("ApvLineHidden", xml), ("ApplyButton", "Apply"));
            // The domain has only this template, so the single scalar is its line.
            string line = (string)db.Scalar("SELECT apt_apvline FROM ApvTemplate WHERE dm_id = @d", ("@d", d.Dm));
            Assert.Contains($"duid=\"{d.Bob}\"", line);
            Assert.Contains("rights=\"3\"", line);
        }

        [Fact]
        public void DomainAdminWorksInTheirOwnDomainOnly()
        {
            var own = NewDomain("apv3.example");
            var other = NewDomain("apv4.example");
            var boss = new WebConsole.Session(console);
            // LogOn returns the frame page, whose tree names each node by kind and domain id.
            string frame = boss.LogOn("boss@apv3.example", "pw");
            Assert.Contains($"data-value=\"domain_template|{own.Dm}\"", frame);
            Assert.Contains($"data-value=\"permit_send|{own.Dm}\"", frame);
            using (var conn = db.Open())
            {
                // Seeds a template with code X-1 and a confirm rule in the other domain straight
                // into the database.
                Mcsp.ApvTemplateInsert(conn, null, other.Dm, "Theirs", "", "", "X-1", -1, "", "", "", 0, 0);
                McspPs.PsConfirmRuleInsert(conn, null, other.Dm, other.Boss, "Theirs", 0);
            }
            Assert.DoesNotContain("X-1", boss.Get($"/Domain/Approval/TemplateList.aspx?value={other.Dm}"));
            Assert.DoesNotContain("Theirs", boss.Get($"/Domain/PermitSend/List.aspx?value={other.Dm}"));
            // The create form for the foreign domain accepts the post, but Templates shows nothing
            // was saved.
            boss.Get($"/Domain/Approval/TemplateEdit.aspx?new=true&domain={other.Dm}");
            boss.Post(("CodeTextBox", "X-2"), ("NameTextBox", "Mine"), ("ApplyButton", "Apply"));
            Assert.Equal(0, Templates(other.Dm, "X-2"));
            // Nor another domain's template under his own domain's id.
            Guid theirs = (Guid)db.Scalar("SELECT apt_id FROM ApvTemplate WHERE dm_id = @d", ("@d", other.Dm));
            Assert.DoesNotContain("Theirs", boss.Get($"/Domain/Approval/TemplateEdit.aspx?new=false&template={theirs}&domain={own.Dm}"));
            // The form for a foreign template is shown with its Apply button disabled.
            Assert.Matches("name=\"ApplyButton\"[^>]*disabled", boss.Page);

            boss.Get($"/Domain/Approval/TemplateEdit.aspx?new=true&domain={own.Dm}");
            // The same code X-2 is accepted in the boss's own domain, since codes are unique only
            // within a domain.
            boss.Post(("CodeTextBox", "X-2"), ("NameTextBox", "Mine"), ("ApplyButton", "Apply"));
            Assert.Equal(1, Templates(own.Dm, "X-2"));
        }

        /// <summary>A message from ann to bob@ and carol@ held for boss (with the attachment c.bin): its .eml in the filebox, two queued copies.</summary>
        Guid HeldMessage((Guid Dm, Guid Boss, Guid Ann, Guid Bob) d, string subject)
        {
            // The filebox file's id is used as its filebox id as well (see the insert below).
            Guid cl = Guid.NewGuid(), fl = Guid.NewGuid(), fg = new Guid("512162eb-889c-48eb-b1c3-887d27d63413");
            // Filebox files are stored in a folder named after the id's hash written as four
            // digits, e.g. 7 gives "0007", under the storage path.
            string file = Path.Combine(db.StoragePath, "Filebox", McspUtil.GetHashValueFromGuid(fl).ToString("0000"), fl.ToString());
            Directory.CreateDirectory(Path.GetDirectoryName(file));
            // The message's To is bob and its Cc is carol; its attachment is a base64 body that
            // the download check compares byte for byte.
            File.WriteAllText(file, $"From: Ann <ann@x>\r\nTo: bob@x\r\nCc: carol@x\r\nSubject: {subject}\r\nDate: Mon, 14 Dec 2026 00:00:00 +0000\r\n" +
                "Content-Type: multipart/mixed; boundary=b\r\n\r\n--b\r\n\r\nPlease send.\r\n--b\r\nContent-Disposition: attachment; filename=c.bin\r\n" +
                "Content-Transfer-Encoding: base64\r\n\r\nAAEC/w0KGg==\r\n--b--\r\n");
            db.Execute("INSERT INTO McFileBoxFile (fl_id, fb_id, fg_id, fl_name, fl_createTime) VALUES (@fl, @fl, @fg, 'm.eml', GETDATE())", ("@fl", fl), ("@fg", fg));
            // The held row names boss as confirmer and ann as sender and records two copies,
            // matching the two queue rows made below.
            db.Execute("INSERT INTO PsConfirmList (cl_id, cl_rulerid, cl_senderid, cl_fl_id, cl_from, cl_to, cl_subject, cl_date, cl_count) VALUES (@cl, @boss, @ann, @fl, 'ann@x', 'bob@x', @s, GETUTCDATE(), 2)",
                ("@cl", cl), ("@boss", d.Boss), ("@ann", d.Ann), ("@fl", fl), ("@s", subject));
            // The queued copies go to bob@x and dave@x, so dave is in neither header; carol gets
            // no copy.
            foreach (string to in new[] { "bob@x", "dave@x" })
            {
                Guid msg = Guid.NewGuid();
                db.Execute("INSERT INTO PsConfirmListMsg (cl_id, cm_msgid, cm_to) VALUES (@cl, @m, @to)", ("@cl", cl), ("@m", msg), ("@to", to));
                // Each copy waits in the SMTP queue with flag 33 until the message is confirmed or
                // rejected.
                db.Execute("INSERT INTO McSmtpsMsgQueue (sq_msgid, sq_to, sq_flag) VALUES (@m, @to, 33)", ("@m", msg), ("@to", to));
            }
            return cl;
        }

        /// <summary>
        /// Counts a held message's queue copies that carry exactly this flag, by joining the queue
        /// to the held message's copy list on the message id.
        /// </summary>
        int Queued(Guid cl, int flag) => (int)db.Scalar("SELECT COUNT(*) FROM McSmtpsMsgQueue q INNER JOIN PsConfirmListMsg m ON q.sq_msgid = m.cm_msgid WHERE m.cl_id = @cl AND q.sq_flag = @f", ("@cl", cl), ("@f", flag));

        [Fact]
        public void HeldMessageIsShownAndConfirmedFromItsFrame()
        {
            var d = NewDomain("ps2.example");
            Guid cl = HeldMessage(d, "Quarterly figures");
            var browser = Admin();

            // The frame embeds View.aspx with the same domain and message ids.
            Assert.Contains($"src=\"View.aspx?domain={d.Dm}&amp;clid={cl}\"", browser.Get($"/Mail/PermitSend/ViewFrame.aspx?domain={d.Dm}&clid={cl}"));
            string view = browser.Get($"/Mail/PermitSend/View.aspx?domain={d.Dm}&clid={cl}");
            Assert.Contains("Quarterly figures", view);
            Assert.Contains("\"Ann\" (ann@x)", view);
            Assert.Contains("dave@x", view);  // a recipient in neither To nor Cc shows as Bcc
            Assert.Contains("Please send.", view);
            // The download link is relative to the view page; its bytes must equal the decoded
            // attachment. .Result blocks until the body has been read.
            Assert.Equal(new byte[] { 0, 1, 2, 255, 13, 10, 26 }, browser.Open(Regex.Match(view, "href=\"(Download\\.ashx\\?file=[^\"]+)").Groups[1].Value).Content.ReadAsByteArrayAsync().Result);

            browser.Get($"/Mail/PermitSend/ViewFrame.aspx?domain={d.Dm}&clid={cl}");
            // Confirming from the frame answers with a script that refreshes the opener and closes
            // the window.
            Assert.Contains("RefreshOpenerAndClose()", browser.Post(("__EVENTTARGET", "RadAjaxManager1"), ("__EVENTARGUMENT", "Confirm")));
            // A confirmed message gets cl_flag 1, and each copy goes from 33 to 33 − 32 + 64 = 65.
            Assert.Equal(1, (int)db.Scalar("SELECT cl_flag FROM PsConfirmList WHERE cl_id = @cl", ("@cl", cl)));
            Assert.Equal(2, Queued(cl, 65));  // released: 32 (held) off, 64 (confirmed) on
            // Once confirmed, it can be neither confirmed nor rejected again.
            Assert.Contains("The message was already confirmed.", browser.Post(("__EVENTTARGET", "RadAjaxManager1"), ("__EVENTARGUMENT", "Reject")));
            Assert.Equal(2, Queued(cl, 65));
        }

        [Fact]
        public void RejectedMessageSendsTheRejectMailToTheSender()
        {
            var d = NewDomain("ps3.example");
            Guid cl = HeldMessage(d, "Price list");
            using (var conn = db.Open())
            {
                // These global settings turn on the reject mail; the angle-bracket placeholders
                // are filled in from the rejected message and its confirmer.
                Mcsp.McGlobalConfigUpdate(conn, "PermitSendRejectMailApply", "true");
                Mcsp.McGlobalConfigUpdate(conn, "PermitSendRejectMailFromAddr", "postmaster@ps3.example");
                Mcsp.McGlobalConfigUpdate(conn, "PermitSendRejectMailSubject", "Not sent: <$src_subject$>");
                Mcsp.McGlobalConfig2Update(conn, "PermitSendRejectMailBody", "To <$rcpt_addr$>, refused by <$confirmer_name$>");
            }
            var browser = Admin();
            browser.Get($"/Mail/PermitSend/ViewFrame.aspx?domain={d.Dm}&clid={cl}");

            browser.Post(("__EVENTTARGET", "RadAjaxManager1"), ("__EVENTARGUMENT", "Reject"));

            Assert.Equal(2, (int)db.Scalar("SELECT cl_flag FROM PsConfirmList WHERE cl_id = @cl", ("@cl", cl)));
            Assert.Equal(0, Queued(cl, 33));
            // The reject mail lands in ann's inbox, from the set address, with the placeholder
            // filled: "Not sent: Price list".
            Assert.Equal(1, (int)db.Scalar("SELECT COUNT(*) FROM McMailboxMsg m INNER JOIN McRsMailbox b ON m.mb_id = b.mb_id WHERE b.mb_ownerId = @ann AND b.mb_name = 'mcInbox' AND m.mm_subject = 'Not sent: Price list' AND m.mm_fromAddr = 'postmaster@ps3.example'", ("@ann", d.Ann)));
        }

        [Fact]
        public void ExportWritesTheApprovalsOfItsPeriod()
        {
            Guid doc = Guid.NewGuid();
            // The document has status 2, and its people are Ann and Bob with status 2 and Cy at
            // step 3 with status 3.
            db.Execute("INSERT INTO ApvDoc (apd_id, apd_code, apd_status, apd_subject, apd_createdate) VALUES (@d, 'E-1', 2, 'Trip', '2016-03-02')", ("@d", doc));
            db.Execute("INSERT INTO ApvDocPerson (app_id, apd_id, app_step, app_rights, app_name, app_department, app_status) VALUES (NEWID(), @d, 1, 1, 'Ann', 'Sales', 2), (NEWID(), @d, 2, 2, 'Bob', 'Board', 2), (NEWID(), @d, 3, 3, 'Cy', 'Legal', 3)", ("@d", doc));
            var browser = Admin();
            browser.Get("/Domain/Approval/Export.aspx");

            // The button writes the export as CSV files into the web root's WebTemp folder.
            browser.Post(("OKButton1", "Approvals and agreements"));

            // The web root this console serves from: the one that has just written the file.
            string temp = Directory.GetDirectories(Path.Combine(Path.GetTempPath(), "backend-tests"), "web-*")
                .Select(w => w + "/WebTemp/").Where(w => File.Exists(w + "결재.csv")).OrderBy(w => File.GetLastWriteTimeUtc(w + "결재.csv")).Last();
            Assert.StartsWith("E-1,승인,Ann,Sales,Trip,", File.ReadAllLines(temp + "결재.csv")[1]);
            Assert.Contains(",Bob,,승인,", File.ReadAllLines(temp + "결재.csv")[1]);
            // The second file holds the agreement steps, here Cy at step 3 in Legal with his
            // status word.
            Assert.StartsWith("E-1,3,Legal,Cy,,반려,", File.ReadAllLines(temp + "결재-협조.csv")[1]);
        }
    }
}
