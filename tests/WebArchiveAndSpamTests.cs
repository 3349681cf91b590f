/*
 * Drives the web console's archive, antivirus, RTDS and spam pages through logged-on sessions, and
 * checks both the returned HTML and the database rows or files behind each page. Archived messages
 * are planted as .eml files in the folder served by the nested Archive fixture's stub server. That
 * fixture points McGlobalConfig at the stub once, before any test of the class runs. The other
 * fixtures are rows written straight into the shared database. Several tests empty the tables they
 * count before they start, and others use domain names of their own, so their checks see only
 * their own data.
 */
using System;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using TORVINIA.MailCarrier.StgBase;
using Xunit;

namespace Backend.Tests
{
    /// <summary>Archive search and messages, antivirus, RTDS and spam screens, through the running console.</summary>
    public class WebArchiveAndSpamTests : IClassFixture<WebConsole>, IClassFixture<WebArchiveAndSpamTests.Archive>
    {
        /// <summary>The archive server's stand-in (stubs/ArchiveServer), where McGlobalConfig points the console.</summary>
        public sealed class Archive : IDisposable
        {
            /// <summary>
            /// The root the stub serves. Archived writes each message below it as &lt;user
            /// id&gt;/inbox/&lt;message id&gt;.eml, and the view test reads the stub's access.log
            /// from here.
            /// </summary>
            public readonly string Folder = Tool.NewFolder("archive");
            readonly System.Diagnostics.Process process;

            public Archive()
            {
                // The path points at the stub's Debug build output for net10.0, so that build must
                // exist before the fixture is created.
                string dll = Path.Combine(Database.RepoRoot, "stubs", "ArchiveServer", "bin", "Debug", "net10.0", "ArchiveServer.dll");
                // Port 0 is handed to the stub, and the port it really listens on is read back
                // from its output on the next line.
                process = Tool.StartServer("dotnet", $"\"{dll}\" --dir \"{Folder}\" --port 0");
                // Only the first line of standard output is read, and the port is whatever follows
                // its last colon: a line ending in ':50123' gives '50123'. ReadLine blocks until
                // the stub has written that line.
                string port = process.StandardOutput.ReadLine().Split(':').Last();
                // The address and port go into the global config that the console reads, so the
                // console's archive pages reach this stub. It happens once per test class, before
                // any of its tests.
                using (var conn = Database.Shared.Open())
                {
                    Mcsp.McGlobalConfigUpdate(conn, null, "MajServerIP", "127.0.0.1");
                    Mcsp.McGlobalConfigUpdate(conn, null, "MajListenPort", port);
                }
            }

            public void Dispose()
            {
                // The stub is stopped with Kill after its standard input is closed. xUnit calls
                // Dispose once, after all of the class's tests are done.
                process.StandardInput.Close();
                process.Kill();
            }
        }

        readonly WebConsole console;
        readonly Archive archive;
        /// <summary>
        /// The same database object the fixture writes through, so rows written here are the ones
        /// the console reads.
        /// </summary>
        readonly Database db = Database.Shared;

        public WebArchiveAndSpamTests(WebConsole console, Archive archive)
        {
            this.console = console;
            this.archive = archive;
        }

        WebConsole.Session As(string user, string password)
        {
            // Every call makes a new session with its own logon.
            var browser = new WebConsole.Session(console);
            browser.LogOn(user, password);
            return browser;
        }

        /// <summary>
        /// The built-in administrator, used by most tests here; the domain admin test logs on with
        /// its own account through As.
        /// </summary>
        WebConsole.Session Admin() => As("sa", "admin");

        /// <summary>
        /// Reads one global setting by name. Settings saved from the pages are compared as the
        /// strings stored, such as 'true' or 'clamav'.
        /// </summary>
        string Config(string name) => (string)db.Scalar("SELECT gc_attrvalue FROM McGlobalConfig WHERE gc_attrname = @n", ("@n", name));

        /// <summary>
        /// Builds a small message with CRLF line ends and a fixed recipient and date. With an
        /// attachment name it becomes multipart/mixed with boundary 'b': the body as a text part,
        /// then a part holding 'xyz' under that file name.
        /// </summary>
        static string Mail(string from, string subject, string body, string attachment = null) =>
            $"From: {from}\r\nTo: ann@w10.example\r\nSubject: {subject}\r\nDate: Mon, 14 Dec 2026 09:00:00 +0900\r\nMIME-Version: 1.0\r\n" +
            (attachment == null ? $"Content-Type: text/plain; charset=utf-8\r\n\r\n{body}\r\n"
                : $"Content-Type: multipart/mixed; boundary=b\r\n\r\n--b\r\nContent-Type: text/plain\r\n\r\n{body}\r\n--b\r\n" +
                  $"Content-Type: application/octet-stream\r\nContent-Disposition: attachment; filename={attachment}\r\n\r\nxyz\r\n--b--\r\n");

        /// <summary>Puts a message into the user's archived inbox, archived that many days ago.</summary>
        Guid Archived(Guid duId, string eml, int daysAgo = 0)
        {
            // The new message id is also the file name, and the search results, viewer URLs and
            // access log all refer to the message by it.
            Guid id = Guid.NewGuid();
            string path = Path.Combine(archive.Folder, duId.ToString(), "inbox", id + ".eml");
            Directory.CreateDirectory(Path.GetDirectoryName(path));
            File.WriteAllText(path, eml);
            // The write time is set back daysAgo days. The first search test expects a ten-day-old
            // match to be left out while today's matches show, and this write time is all that
            // makes that message older.
            File.SetLastWriteTimeUtc(path, DateTime.UtcNow.AddDays(-daysAgo));
            return id;
        }

        [Fact]
        public void ArchiveSearchBySenderOrSubjectFindsExactlyTheMatchingMessages()
        {
            Guid dm = Domains.NewDomain("w10arc.example"), ann = Domains.NewUser(dm, "ann", "Ann");
            // Each message id is a fresh Guid, so whether its text appears in a page tells exactly
            // which messages were listed.
            Guid report = Archived(ann, Mail("alice@a.example", "Quarterly report", "numbers")),
                lunch = Archived(ann, Mail("bob@b.example", "Lunch", "noon")),
                draft = Archived(ann, Mail("Alice Cooper <ac@c.example>", "Report draft", "text", "plan.pdf")),
                old = Archived(ann, Mail("alice@a.example", "Old report", "x"), 10);
            var browser = Admin();
            browser.Get("/MailServer/Archive/Search.aspx");

            string page = browser.Post(("MailAddrTextBox", "ann@w10arc.example"), ("FromAddrTextBox", "alice"), ("ApplyButton", "Search"));
            Assert.Contains(report.ToString(), page);
            Assert.Contains(draft.ToString(), page);
            Assert.Contains("plan.pdf(", page);
            Assert.DoesNotContain(lunch.ToString(), page);
            Assert.DoesNotContain(old.ToString(), page);
            // ShowSearchResult(2) carries the count of matches: the two from today.
            Assert.Contains("ShowSearchResult(2)", page);
            // The CSV button answers with a DownloadResult('...') call whose argument is the file
            // to fetch. The regex pulls that argument out and Open downloads it.
            string csv = browser.Open(Regex.Match(browser.Post(("CsvButton", "CSV")), @"DownloadResult\('([^']+)'\)").Groups[1].Value).Content.ReadAsStringAsync().Result;
            // Three lines after trimming: the two matching rows plus one more line, which the row
            // checks below don't cover.
            Assert.Equal(3, csv.Trim().Split('\n').Length);
            Assert.Contains("Quarterly report,", csv);
            Assert.Contains("Report draft,", csv);

            // Only the sender and subject fields are posted, with the sender emptied. The mailbox
            // address is relied on to stay as in the previous search, and 'lunch' has to match the
            // subject 'Lunch' regardless of case.
            page = browser.Post(("FromAddrTextBox", ""), ("SubjectTextBox", "lunch"), ("ApplyButton", "Search"));
            Assert.Contains(lunch.ToString(), page);
            Assert.DoesNotContain(report.ToString(), page);

            // An address with no user gives the not-found script instead of results.
            Assert.Contains("ShowUserNotFoundError()", browser.Post(("MailAddrTextBox", "nobody@w10arc.example"), ("ApplyButton", "Search")));
        }

        [Fact]
        public void ArchivedMessageOpensWithItsHeadersAndBodyAndTheReadIsLogged()
        {
            Guid dm = Domains.NewDomain("w10view.example"), ann = Domains.NewUser(dm, "ann", "Ann");
            Guid id = Archived(ann, Mail("Carol <carol@c.example>", "Budget 2027", "Please review the budget.", "budget.xls"));
            var browser = Admin();
            browser.Get("/MailServer/Archive/Search.aspx");
            // The frame and view pages are opened by id only after this session has searched the
            // mailbox.
            browser.Post(("MailAddrTextBox", "ann@w10view.example"), ("ApplyButton", "Search"));

            string frame = browser.Get($"/MailServer/Archive/MailFrame.aspx?mid={id}&mbox=inbox");
            // The frame links the body view and the header view; in its HTML the & between query
            // parameters appears as &amp;.
            Assert.Contains($"src=\"MailView.aspx?mid={id}&amp;mbox=inbox\"", frame);
            Assert.Contains($"HeaderView.aspx?eml=inbox_{id}.eml", frame);
            // Toolbar event argument 1 reloads the body frame with charset=euc-kr added to its
            // URL.
            Assert.Contains($"src=\"MailView.aspx?mid={id}&amp;mbox=inbox&amp;charset=euc-kr\"", browser.Post(("__EVENTTARGET", "RadToolBar1"), ("__EVENTARGUMENT", "1")));

            string view = browser.Get($"/MailServer/Archive/MailView.aspx?mid={id}&mbox=inbox");
            Assert.Contains("Carol(carol@c.example)", view);
            Assert.Contains(">Budget 2027<", view);
            Assert.Contains("Please review the budget.", view);
            Assert.Contains("budget.xls", view);
            Assert.Contains("Subject: Budget 2027", browser.Get($"/MailServer/Archive/HeaderView.aspx?eml=inbox_{id}.eml"));
            // The access log is tab-separated. Exactly one line must end with view, the user id
            // and the message id, and that line must name the reader 'sa|sa'.
            Assert.Contains("\tsa|sa\t", File.ReadAllLines(Path.Combine(archive.Folder, "access.log")).Single(l => l.EndsWith("\tview\t" + ann + "\t" + id)));
        }

        [Fact]
        public void ArchivedMessagesAttachmentAndInlineImageDownload()
        {
            Guid dm = Domains.NewDomain("w10part.example"), ann = Domains.NewUser(dm, "ann", "Ann");
            // The attachment bytes include 0, 255, CR, LF and 26, so a download that passed them
            // through text handling would not compare equal. The gif is compared only as bytes and
            // by its content type.
            byte[] data = { 0, 1, 2, 255, 13, 10, 26 }, gif = Convert.FromBase64String("R0lGODlhAQABAAAAACw=");
            // The HTML part refers to the image by cid:logo and also carries an onerror handler
            // and a script block. The view must drop both while keeping the <b> text.
            Guid id = Archived(ann, "From: f@f.example\r\nSubject: Parts\r\nMIME-Version: 1.0\r\nContent-Type: multipart/mixed; boundary=b\r\n\r\n--b\r\n" +
                "Content-Type: text/html\r\n\r\n<img src=\"cid:logo\" onerror=\"alert(1)\"><script>alert(2)</script><b>Logo</b>\r\n--b\r\nContent-Type: image/gif\r\nContent-ID: <logo>\r\nContent-Transfer-Encoding: base64\r\n\r\n" +
                Convert.ToBase64String(gif) + "\r\n--b\r\nContent-Disposition: attachment; filename=\"a b.bin\"\r\nContent-Transfer-Encoding: base64\r\n\r\n" + Convert.ToBase64String(data) + "\r\n--b--\r\n");
            var browser = Admin();
            browser.Get("/MailServer/Archive/Search.aspx");
            browser.Post(("MailAddrTextBox", "ann@w10part.example"), ("ApplyButton", "Search"));

            string view = browser.Get($"/MailServer/Archive/MailView.aspx?mid={id}&mbox=inbox");
            // The attachment and the inline image both come from Download.ashx, one with a file
            // parameter and one with a content parameter; each URL is taken from the view's HTML.
            var file = browser.Open(Regex.Match(view, "href=\"(Download\\.ashx\\?file=[^\"]+)").Groups[1].Value);
            Assert.Equal(data, file.Content.ReadAsByteArrayAsync().Result);
            // The space in 'a b.bin' must come back intact in the extended filename* parameter of
            // Content-Disposition.
            Assert.Equal("a b.bin", file.Content.Headers.ContentDisposition.FileNameStar);
            var image = browser.Open(Regex.Match(view, "src=\"(Download\\.ashx\\?content=[^\"]+)").Groups[1].Value);
            Assert.Equal("image/gif", image.Content.Headers.ContentType.MediaType);
            Assert.Equal(gif, image.Content.ReadAsByteArrayAsync().Result);
            // The body shows, without what runs script.
            Assert.Contains("<b>Logo</b>", view);
            Assert.DoesNotContain("alert(1)", view);
            Assert.DoesNotContain("alert(2)", view);
            // A file name that was never extracted gets a 404.
            Assert.Equal(404, (int)browser.Open("Download.ashx?file=none.bin").StatusCode);
        }

        [Fact]
        public void SelectedArchivedMessagesAreRestoredIntoTheInboxAndDownloadedAsZip()
        {
            Guid dm = Domains.NewDomain("w10rest.example"), ann = Domains.NewUser(dm, "ann", "Ann");
            Guid picked = Archived(ann, Mail("dave@d.example", "Restore me", "body")), other = Archived(ann, Mail("eve@e.example", "Leave me", "body"));
            var browser = Admin();
            browser.Get("/MailServer/Archive/Search.aspx");
            string page = browser.Post(("MailAddrTextBox", "ann@w10rest.example"), ("ApplyButton", "Search"));
            // The results are split into table rows, and the row holding the picked id is taken.
            // Its first name attribute is that message's checkbox, so ticking only that box
            // restores one message.
            string row = Regex.Matches(page, "<tr[^>]*>.*?</tr>", RegexOptions.Singleline).Cast<Match>().First(m => m.Value.Contains(picked.ToString())).Value;
            string box = Regex.Match(row, "name=\"([^\"]+)\"").Groups[1].Value;

            Assert.Contains("ShowRecoverResult(1)", browser.Post((box, "on"), ("RecoverButton", "Restore")));
            // The restored copy must land in the user's mcInbox mailbox. The unticked message must
            // not be in McMailboxMsg at all.
            Assert.Equal(1, Convert.ToInt32(db.Scalar("SELECT COUNT(*) FROM McMailboxMsg m INNER JOIN McRsMailbox b ON b.mb_id = m.mb_id WHERE b.mb_ownerId = @u AND b.mb_name = 'mcInbox' AND m.mm_subject = 'Restore me'", ("@u", ann))));
            Assert.Equal(0, Convert.ToInt32(db.Scalar("SELECT COUNT(*) FROM McMailboxMsg WHERE mm_subject = 'Leave me'")));

            // The download answer gives a path two folders up. The regex drops the '../../', and
            // the rest must be a zip named after the address and mailbox.
            string url = Regex.Match(browser.Post((box, "on"), ("DownloadButton", "Download")), @"DownloadResult\('\.\./\.\./([^']+)'\)").Groups[1].Value;
            Assert.Equal("WebTemp/ann@w10rest.example-inbox.zip", url);
        }

        [Fact]
        public void AntivirusSettingsSavedReadBack()
        {
            var browser = Admin();
            Assert.Contains("Quarantine", browser.Get("/Antivirus/Quarantine.aspx"));
            browser.Get("/Antivirus/AvConfig.aspx");
            // Unchecked boxes are not posted, as a browser leaves them out, so
            // DenyRecvDangerousScript is expected to read back false. Engine carries the chosen
            // radio button's value.
            Assert.Contains("OptionChangeApplied();", browser.Post(("SophosCheckBox", "on"), ("Engine", "ClamavButton"), ("PreVirusCheckBox", "on"), ("UnsafeAttach2", "exe;scr"), ("ApplyButton", "Apply")));
            try
            {
                // UseAv is an int column of McGlobal, while the other settings are strings in
                // McGlobalConfig.
                Assert.Equal(1, (int)db.Scalar("SELECT UseAv FROM McGlobal"));
                Assert.Equal("clamav", Config("AvEngine"));
                Assert.Equal("true", Config("DenyRecvMalware"));
                Assert.Equal("false", Config("DenyRecvDangerousScript"));
                // Reopening the page must show the saved radio choice checked and the attachment
                // list as the text box's value.
                string page = browser.Get("/Antivirus/AvConfig.aspx");
                Assert.Matches("id=\"ClamavButton\"[^>]*checked", page);
                Assert.Contains("value=\"exe;scr\"", page);
            }
            finally
            {
                // The other tests share the database: with the antivirus on, pop3retr would scan what it fetches.
                db.Execute("UPDATE McGlobal SET UseAv = 0");
            }
        }

        [Fact]
        public void RtdsSettingsAndExceptionsSavedReadBack()
        {
            var browser = Admin();
            browser.Get("/Rtds/RtdsConfig.aspx");
            // An exception is added by an ajax event argument: 'ip|a|...' for one address or
            // 'ip|c|...' for a range. The last field is the stored form, which starts with a or c.
            browser.Post(("__EVENTTARGET", "RadAjaxManager1"), ("__EVENTARGUMENT", "ip|a|10.9.0.1|a10.9.0.1"));
            browser.Post(("__EVENTTARGET", "RadAjaxManager1"), ("__EVENTARGUMENT", "ip|c|10.9.0.5~10.9.0.9|c10.9.0.5,10.9.0.9"));
            browser.Post(("ExceptListBox", null), ("RemoveButton", "Remove"));  // nothing selected: nothing removed
            Assert.Contains("OptionChangeApplied();", browser.Post(("SmtpCheckBox", "on"), ("ImapCheckBox", "on"), ("ApplyButton", "Apply")));

            // SMTP was ticked and POP3 was not posted, so they read back true and false.
            Assert.Equal("true", Config("RTDS-SMTPR-Apply"));
            Assert.Equal("false", Config("RTDS-POP3-Apply"));
            Assert.Equal("a10.9.0.1;c10.9.0.5,10.9.0.9;", (string)db.Scalar("SELECT gc_attrvalue FROM McGlobalConfig2 WHERE gc_attrname = 'RTDS-Exception'"));
            string page = browser.Get("/Rtds/RtdsConfig.aspx");
            Assert.Contains(">10.9.0.5~10.9.0.9<", page);

            // The removal of a selected entry is checked only after Apply has saved the list
            // again.
            browser.Post(("ExceptListBox", "a10.9.0.1"), ("RemoveButton", "Remove"));
            browser.Post(("ApplyButton", "Apply"));
            Assert.Equal("c10.9.0.5,10.9.0.9;", (string)db.Scalar("SELECT gc_attrvalue FROM McGlobalConfig2 WHERE gc_attrname = 'RTDS-Exception'"));
        }

        [Fact]
        public void UnblockedIpLeavesTheListAndOnlyOverseasIpsAreMarked()
        {
            // The blocked list is emptied first, so the row lookups and the final count of zero
            // see only these two addresses.
            db.Execute("DELETE FROM McBlockedIP");
            db.Execute("INSERT INTO McIp4Domestic (mi_sno, mi_eno) VALUES (167903232, 167903487)");  // 10.2.0.0-10.2.0.255
            foreach (string ip in new[] { "10.2.0.7", "10.3.0.8" })
                db.Execute("INSERT INTO McBlockedIP (bi_ip, bi_blocktime, bi_lastblocktime, bi_category, bi_blockcount, bi_desc) VALUES (@ip, @t, @t, 2, 5, 'guessing')", ("@ip", ip), ("@t", DateTime.Now));
            var browser = Admin();

            string page = browser.Get("/Rtds/RtdsBlockedIPs.aspx");
            // The domestic address has an empty or &nbsp; mark cell, while the other shows O.
            // Category 2 is expected to read POP3.
            Assert.Matches(">10.2.0.7</td><td>(&nbsp;)?</td><td>POP3<", page);
            Assert.Matches(">10.3.0.8</td><td>O</td><td>POP3<", page);

            string row = Regex.Matches(page, "<tr[^>]*>.*?</tr>", RegexOptions.Singleline).Cast<Match>().First(m => m.Value.Contains("10.3.0.8")).Value;
            // The unblock link's __doPostBack target is written with HTML-encoded quotes (&#39;),
            // so the regex stops at the first '&' to get the control name.
            page = browser.Post(("__EVENTTARGET", Regex.Match(row, @"__doPostBack\(&#39;([^&]+)&#39;").Groups[1].Value), ("__EVENTARGUMENT", ""));
            Assert.Equal(0, Convert.ToInt32(db.Scalar("SELECT COUNT(*) FROM McBlockedIP WHERE bi_ip = '10.3.0.8'")));
            // After the refresh the page must still list the domestic address but no longer the
            // unblocked one.
            Assert.Contains(">10.2.0.7<", browser.Post(("RefreshButton", "Refresh")));
            Assert.DoesNotContain(">10.3.0.8<", browser.Page);

            // Unblock all empties McBlockedIP, including the remaining row.
            Assert.DoesNotContain(">10.2.0.7<", browser.Post(("RemoveAllButton", "Unblock all")));
            Assert.Equal(0, Convert.ToInt32(db.Scalar("SELECT COUNT(*) FROM McBlockedIP")));
        }

        [Fact]
        public void SpamAssassinAndSpamoutSettingsSavedReadBack()
        {
            var browser = Admin();
            browser.Get("/Spamout/SpamasConfig.aspx");
            // The score, size limit and wait are sent as text. The score is stored as the string
            // '6.5', and the limit is checked by reopening the page.
            Assert.Contains("OptionChangeApplied();", browser.Post(("SpamAsCheckBox", "on"), ("ScoreTextBox", "6.5"), ("LimitTextBox", "512"), ("WaitTextBox", "20"), ("ApplyButton", "Apply")));
            Assert.Equal("true", Config("SpamAssassinApply"));
            Assert.Equal("6.5", Config("SpamAssassinRequiredScore"));
            Assert.Contains("value=\"512\"", browser.Get("/Spamout/SpamasConfig.aspx"));

            Guid corpus = new Guid("8484AECE-E369-4753-84BD-7ED8F4B18EED");
            // The corpus is cleared and given two rows for one user id, so the page's word count
            // is exact. The message row marked learned lets the rebuild below be seen resetting
            // it.
            db.Execute("DELETE FROM McSpamoutCorpus");
            db.Execute("INSERT INTO McSpamoutCorpus (so_userid, so_word, so_ham, so_spam) VALUES (@u, '--------hnjhsbfhfhsbfhv_hamspam----', 3, 1), (@u, 'offer', 0, 1)", ("@u", corpus));
            db.Execute("INSERT INTO McSpamoutMsg (mm_id, fg_id, mm_mode, mm_rsTime, mm_learned) VALUES (NEWID(), NEWID(), 3, @t, 1)", ("@t", DateTime.Now));
            string page = browser.Get("/Spamout/SpamoutConfig.aspx");
            Assert.Contains("id=\"TotalCountLabel\">4<", page);
            Assert.Contains("id=\"WordCountLabel\">2<", page);

            browser.Post(("SpamLimitTextBox", "80"), ("KeepDayTextBox", "7"), ("ApplyButton", "Apply"));
            // SpamLimit reads back as the double 80.0, and the page shows it with two decimals as
            // '80.00'.
            Assert.Equal(80.0, (double)db.Scalar("SELECT SpamLimit FROM McGlobal"));
            Assert.Equal(7, (int)db.Scalar("SELECT KeepSoMailDay FROM McGlobal"));
            Assert.Contains("value=\"80.00\"", browser.Get("/Spamout/SpamoutConfig.aspx"));

            // Rebuilding the corpus leaves no words and no message counted as learned.
            Assert.Contains("id=\"WordCountLabel\">0<", browser.Post(("RebuildCorpusButton", "Rebuild corpus")));
            Assert.Equal(0, Convert.ToInt32(db.Scalar("SELECT COUNT(*) FROM McSpamoutMsg WHERE mm_learned <> 0")));
        }

        [Fact]
        public void SpamListLearnsAndDeletesItsMessagesAndShowsOne()
        {
            // All spam rows are deleted first, so the mode 2 list holds just the two rows inserted
            // below.
            db.Execute("DELETE FROM McSpamoutMsg");
            Guid fg = new Guid("7f1d19cb-9553-4785-836f-f3165d44a0f1"), keep = Guid.NewGuid(), drop = Guid.NewGuid();
            // FileGroup gives the path where a message of this file group is kept. The message
            // file is written there so the view can show it and Delete can be seen removing it.
            string dropFile = new FileGroup(db.ConnString, Tool.NewFolder("tmp")).GetMsgFilePath(fg, drop);
            Directory.CreateDirectory(Path.GetDirectoryName(dropFile));
            File.WriteAllText(dropFile, Mail("Spammer <win@prize.example>", "You won", "Claim your prize now."));
            foreach (var (id, from) in new[] { (keep, "maybe@w10.example"), (drop, "win@prize.example") })
                db.Execute("INSERT INTO McSpamoutMsg (mm_id, fg_id, mm_mode, mm_rsTime, mm_fromAddr, mm_subject, mm_prob) VALUES (@id, @fg, 2, @t, @f, 'hi', 55)", ("@id", id), ("@fg", fg), ("@t", DateTime.Now), ("@f", from));
            var browser = Admin();

            // The view reads the file: the display name, subject and body text each appear as page
            // text.
            string view = browser.Get($"/Spamout/MailView.aspx?fgId={fg}&msgId={drop}");
            Assert.Contains(">Spammer<", view);
            Assert.Contains(">You won<", view);
            Assert.Contains("Claim your prize now.", view);

            string page = browser.Get("/Spamout/SpamList.aspx?mode=2");
            Assert.Contains("(2", page);
            Assert.Contains($"MailView.aspx?fgId={fg}&amp;msgId={drop}", page);
            // Finds the table row that contains rowText, then the link in it whose text is exactly
            // text, and fires that link's postback as a click would. It reads browser.Page, so it
            // acts on whatever page the last request returned.
            string Command(string rowText, string text)
            {
                string row = Regex.Matches(browser.Page, "<tr[^>]*>.*?</tr>", RegexOptions.Singleline).Cast<Match>().First(m => m.Value.Contains(rowText)).Value;
                string link = Regex.Matches(row, "<a[^>]*>[^<]*</a>").Cast<Match>().First(m => m.Value.Contains(">" + text + "<")).Value;
                return browser.Post(("__EVENTTARGET", Regex.Match(link, @"__doPostBack\(&#39;([^&]+)&#39;").Groups[1].Value), ("__EVENTARGUMENT", ""));
            }
            Command("maybe@w10.example", "Learn as spam");
            // Learning as spam sets mm_mode to 3, so the row leaves this mode 2 list.
            Assert.Equal(3, (int)db.Scalar("SELECT mm_mode FROM McSpamoutMsg WHERE mm_id = @id", ("@id", keep)));
            Assert.DoesNotContain("maybe@w10.example", browser.Page);

            Command("win@prize.example", "Delete");
            // Delete removes both the row and its message file.
            Assert.Equal(0, Convert.ToInt32(db.Scalar("SELECT COUNT(*) FROM McSpamoutMsg WHERE mm_id = @id", ("@id", drop))));
            Assert.False(File.Exists(dropFile));
        }

        [Fact]
        public void DomainAdminCannotApplyServerSettingsNorSeeSpam()
        {
            Guid dm = Domains.NewDomain("w10boss.example"), boss = Domains.NewUser(dm, "boss", "Boss");
            // boss is added to every DomainAdmin group of the new domain, which makes boss that
            // domain's administrator.
            using (var conn = db.Open())
                foreach (System.Data.DataRow group in Mcsp.McAccessGroupSelectByDomain(conn, dm).Tables[0].Rows)
                    if ((int)group["ag_type"] == (int)Mcsp.AccessGroupType.DomainAdmin)
                        Mcsp.McAccessGroupUserInsert(conn, null, (Guid)group["ag_id"], boss);
            // A spam row of mode 1 from an address no other test uses, so its absence from the
            // list shows the domain admin doesn't see server-wide spam.
            db.Execute("INSERT INTO McSpamoutMsg (mm_id, fg_id, mm_mode, mm_rsTime, mm_fromAddr) VALUES (NEWID(), NEWID(), 1, @t, 'hidden@w10.example')", ("@t", DateTime.Now));
            var browser = As("boss@w10boss.example", "pw");

            // On each of the four server setting pages, the Apply button must render disabled.
            foreach (string url in new[] { "/Antivirus/AvConfig.aspx", "/Rtds/RtdsConfig.aspx", "/Spamout/SpamasConfig.aspx", "/Spamout/SpamoutConfig.aspx" })
                Assert.Matches("name=\"ApplyButton\"[^>]*disabled", browser.Get(url));
            Assert.DoesNotContain("hidden@w10.example", browser.Get("/Spamout/SpamList.aspx?mode=1"));
        }
    }
}
