/*
 * Drives the running web console as the system administrator to check the log, session and
 * locked-user screens against rows written straight into the shared database and against files the
 * mail services write. The nested Services class is an xUnit class fixture. It points the
 * registry's install folder at a fresh folder, starts the mail services and the archive server on
 * ports the operating system picks, and writes the archive server's address into the global config
 * before any test runs. Each test makes its own unique users, session ids or domains, so it can
 * ignore rows the other tests leave in the shared tables.
 */
using System;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using System.Net.Sockets;
using System.Text;
using System.Threading;
using Microsoft.Win32;
using Xunit;

namespace Backend.Tests
{
    /// <summary>Logs, sessions and locked users, through the running console.</summary>
    public class WebLogsTests : IClassFixture<WebConsole>, IClassFixture<WebLogsTests.Services>
    {
        /// <summary>
        /// The install folder (HKLM\SOFTWARE\Tab\MailCarrier Enterprise\7's default value) and the
        /// mail services' stand-in (stubs/MailServices) keeping their Status files in it.
        /// </summary>
        public sealed class Services : IDisposable
        {
            /// <summary>
            /// A new empty folder made for this fixture; the mail services keep their Status,
            /// LogFiles and Archive files under it, and the tests read and write those files
            /// directly.
            /// </summary>
            public readonly string Folder = Tool.NewFolder("inst");
            /// <summary>
            /// Set in the constructor from the mail services' start-up output; stays 0 if no line
            /// starting with "POP3 " comes before "Ready".
            /// </summary>
            public int Pop3Port;
            readonly System.Diagnostics.Process process, archive;

            /// <summary>
            /// Order matters here: the registry value must exist before the console looks for the
            /// install folder, and the archive port is known only after the archive server has
            /// printed its first line.
            /// </summary>
            public Services()
            {
                // CreateSubKey opens the key if it exists, so an earlier run's key is reused and
                // only its default value is overwritten.
                using (var key = Registry.LocalMachine.CreateSubKey(@"SOFTWARE\Tab\MailCarrier Enterprise\7"))
                    key.SetValue("", Folder);
                string dll = Path.Combine(Database.RepoRoot, "stubs", "MailServices", "bin", "Debug", "net10.0", "MailServices.dll");
                // Port 0 for every service lets the operating system choose free ports, so
                // parallel or repeated runs don't collide; the chosen ports come back on standard
                // output.
                process = Tool.StartServer("dotnet", $"\"{dll}\" --dir \"{Folder}\" --smtpr 0 --pop3 0 --imap 0");
                // Reads start-up lines until the exact line "Ready"; a line like "POP3 host:port"
                // gives the port as the text after its last colon.
                for (string line; (line = process.StandardOutput.ReadLine()) != "Ready"; )
                    if (line.StartsWith("POP3 "))
                        Pop3Port = int.Parse(line.Substring(line.LastIndexOf(':') + 1));

                // The archive server's stand-in, where McGlobalConfig points the console.
                dll = Path.Combine(Database.RepoRoot, "stubs", "ArchiveServer", "bin", "Debug", "net10.0", "ArchiveServer.dll");
                archive = Tool.StartServer("dotnet", $"\"{dll}\" --dir \"{Path.Combine(Folder, "Archive")}\" --port 0");
                // The archive server's first output line ends in its port after the last colon,
                // which is taken as text and stored unparsed.
                string port = archive.StandardOutput.ReadLine().Split(':').Last();
                using (var conn = Database.Shared.Open())
                {
                    // The console reaches the archive server through these two global config
                    // values, so they must name the loopback address and the port it really
                    // listens on.
                    TORVINIA.MailCarrier.StgBase.Mcsp.McGlobalConfigUpdate(conn, null, "MajServerIP", "127.0.0.1");
                    TORVINIA.MailCarrier.StgBase.Mcsp.McGlobalConfigUpdate(conn, null, "MajListenPort", port);
                }
            }

            /// <summary>
            /// Tears down in the reverse order of setup: it stops the servers first, then removes
            /// the install folder value from the registry.
            /// </summary>
            public void Dispose()
            {
                // Closing standard input is the only signal sent to both servers; nothing is
                // killed.
                archive.StandardInput.Close();
                process.StandardInput.Close();
                // Waits at most ten seconds and then goes on whether or not the process has
                // exited.
                process.WaitForExit(10000);
                // DeleteValue with false does not throw when the value is already gone.
                using (var key = Registry.LocalMachine.CreateSubKey(@"SOFTWARE\Tab\MailCarrier Enterprise\7"))
                    key.DeleteValue("", false);
            }
        }

        /// <summary>
        /// Shared by every test in the class; xUnit makes it once and passes it in.
        /// </summary>
        readonly WebConsole console;
        readonly Services services;
        readonly Database db = Database.Shared;

        public WebLogsTests(WebConsole console, Services services)
        {
            this.console = console;
            this.services = services;
        }

        /// <summary>
        /// Each call is a new browser session logged on as the system administrator, so form state
        /// posted in one test never reaches another.
        /// </summary>
        WebConsole.Session Admin()
        {
            var browser = new WebConsole.Session(console);
            browser.LogOn("sa", "admin");
            return browser;
        }

        /// <summary>
        /// Convert.ToInt32 copes with both int and long results of COUNT-style queries.
        /// </summary>
        int Count(string sql, params (string, object)[] args)
        {
            return Convert.ToInt32(db.Scalar(sql, args));
        }

        /// <summary>
        /// For each log screen, inserts one row an hour old and one forty days old, each with its
        /// own random address. The default date range must show the first row and not the second.
        /// The third value is the text the screen shows for the row's numeric code, for example
        /// spam type 4 on the receive log, checked between tag brackets so it matches a whole cell.
        /// </summary>
        [Theory]
        [InlineData("/MailServer/SmtprLogList.aspx", "McSmtprLog (sl_sessionid, sl_btime, sl_etime, sl_clientip, sl_fromaddr, sl_toaddr, sl_spamtype) VALUES (NEWID(), @t, @t, '10.8.0.1', @m, 'to@w8.example', 4)", ">RBL<")]
        [InlineData("/MailServer/SmtpsLogList.aspx", "McSmtpsLog (sl_sessionid, sl_time, sl_from, sl_to, sl_errtype) VALUES (NEWID(), @t, 'from@w8.example', @m, 1)", ">DNS<")]
        [InlineData("/MailServer/Pop3LogList.aspx", "McPop3Log (sl_sessionid, sl_btime, sl_etime, sl_clientip, sl_user, sl_errcode) VALUES (NEWID(), @t, @t, '10.8.0.2', @m, 3)", ">Mailbox locked<")]
        [InlineData("/MailServer/ImapLogList.aspx", "McImapLog (sl_sessionid, sl_btime, sl_etime, sl_clientip, sl_user, sl_errcode) VALUES (NEWID(), @t, @t, '10.8.0.3', @m, 1)", ">Authentication failed<")]
        [InlineData("/MailServer/WebAccessLogList.aspx", "McWebAccessLog (wl_time, wl_ip, wl_loginaddr, wl_operation) VALUES (@t, '10.8.0.4', @m, 3)", ">Wrong password<")]
        [InlineData("/MailServer/FileboxLogList.aspx", "McFileboxLog (fl_time, fl_ip, fl_owner, fl_desc) VALUES (@t, '10.8.0.5', @m, 'upload a.txt')", ">upload a.txt<")]
        [InlineData("/SysAdmin/AdminAccessLogList.aspx", "McAdminAccessLog (al_time, al_ip, al_loginaddr, al_operation, al_desc) VALUES (@t, '10.8.0.6', @m, 9, 'domain added')", ">Settings changed<")]
        public void LogListShowsTheLastDaysRowsAsTheServiceWroteThem(string url, string insert, string shown)
        {
            // Random addresses make the two rows easy to find among every other test's rows in the
            // same tables.
            string recent = Guid.NewGuid().ToString("N") + "@w8.example", old = Guid.NewGuid().ToString("N") + "@w8.example";
            db.Execute("INSERT INTO " + insert, ("@t", DateTime.Now.AddHours(-1)), ("@m", recent));
            db.Execute("INSERT INTO " + insert, ("@t", DateTime.Now.AddDays(-40)), ("@m", old));

            var browser = Admin();
            browser.Get(url);
            // One page for all, so that the other tests' rows of the same hour don't push this one off.
            string page = browser.Post(("PageTextBox", "1000"), ("ApplyButton", "Apply"));
            // The brackets make this match the whole cell, not an address that merely contains it.
            Assert.Contains(">" + recent + "<", page);
            Assert.Contains(shown, page);
            Assert.DoesNotContain(old, page);
        }

        /// <summary>
        /// Puts five POP3 rows for one random user at noon 1, 10, 11, 12 and 30 days ago, with an
        /// error code only on the 11-day row. It then narrows by date, user, result and page size.
        /// </summary>
        [Fact]
        public void DateUserAndResultFiltersKeepOnlyTheRowsInRangeAPageAtATime()
        {
            // The user prefix is unique, and each row's address is the prefix plus its day count,
            // so "<prefix>10@" identifies the 10-day row.
            string user = "f" + Guid.NewGuid().ToString("N").Substring(0, 8);
            foreach (int days in new[] { 1, 10, 11, 12, 30 })
                db.Execute("INSERT INTO McPop3Log (sl_sessionid, sl_btime, sl_etime, sl_clientip, sl_user, sl_errcode) VALUES (NEWID(), @t, @t, '10.8.1.1', @u, @e)",
                    ("@t", DateTime.Today.AddDays(-days).AddHours(12)), ("@u", user + days + "@w8.example"), ("@e", days == 11 ? 1 : 0));
            var browser = Admin();
            browser.Get("/MailServer/Pop3LogList.aspx");

            // Range 12 to 10 days ago holds the rows for days 10, 11 and 12; with two rows a page,
            // the first page shows the newest two, 10 and 11.
            string page = browser.Post(("BeginDatePicker", DateTime.Today.AddDays(-12).ToString("yyyy-MM-dd")), ("EndDatePicker", DateTime.Today.AddDays(-10).ToString("yyyy-MM-dd")),
                ("UserTextBox", user), ("PageTextBox", "2"), ("ApplyButton", "Apply"));
            Assert.Contains(user + "10@", page);
            Assert.Contains(user + "11@", page);
            Assert.DoesNotContain(user + "12@", page);  // on the next page
            Assert.DoesNotContain(user + "1@", page);
            Assert.DoesNotContain(user + "30@", page);

            // Only the new field is posted and the earlier date, user and page-size values carry
            // over. The "ok" filter drops the day-11 error row, so days 10 and 12 now fill the
            // two-row page.
            page = browser.Post(("ErrCodeList", "ok"), ("ApplyButton", "Apply"));
            Assert.Contains(user + "12@", page);
            Assert.Contains(user + "10@", page);
            Assert.DoesNotContain(user + "11@", page);

            // A page size that is no number gives three rows a page.
            page = browser.Post(("BeginDatePicker", DateTime.Today.AddDays(-30).ToString("yyyy-MM-dd")), ("ErrCodeList", "all"), ("PageTextBox", "many"), ("ApplyButton", "Apply"));
            // Widening the range to 30 days brings five of the user's rows into range, so exactly
            // three matches shows the fallback page size of three.
            Assert.Equal(3, Regex.Matches(page, ">" + user + @"\d+@").Count);
        }

        /// <summary>
        /// Each lock screen must list only the locks of its own service type and queue an unlock
        /// for that service's server rather than change the lock row. The third value is the
        /// service table and its id and name columns, filled positionally by the insert.
        /// </summary>
        [Theory]
        [InlineData("/MailServer/SmtprLockUser.aspx", 1, "McSmtpR (sr_id, sr_name)")]
        [InlineData("/MailServer/Pop3LockUser.aspx", 2, "McPop3 (p3_id, p3_name)")]
        [InlineData("/MailServer/ImapLockUser.aspx", 3, "McImap (im_id, im_name)")]
        public void UnlockingAServicesUserQueuesTheCommandForThatService(string url, int type, string service)
        {
            Guid svr = Guid.NewGuid();
            string user = Guid.NewGuid().ToString("N") + "@w8.example";
            // The service row gives the lock a server id that exists; the column list comes from
            // the test data.
            db.Execute("INSERT INTO " + service + " VALUES (@s, 'w8-svc')", ("@s", svr));
            db.Execute("INSERT INTO McServerUserLock (svr_id, uc_type, uc_email, uc_ip, uc_failcount) VALUES (@s, @t, @u, '10.8.2.1', 5)", ("@s", svr), ("@t", type), ("@u", user));
            // type % 3 + 1 picks a different service type: 1→2, 2→3, 3→1. This decoy row must not
            // appear on this screen.
            db.Execute("INSERT INTO McServerUserLock (svr_id, uc_type, uc_email, uc_ip, uc_failcount) VALUES (@s, @t, @u, '10.8.2.2', 5)", ("@s", svr), ("@t", type % 3 + 1), ("@u", "other-" + user));
            var browser = Admin();

            string page = browser.Get(url);
            Assert.Contains(">" + user + "<", page);
            // The unlock link asks for confirmation with the address and IP; &#39; is how the page
            // HTML-encodes the apostrophes in the script.
            Assert.Contains("return confirm(&#39;Unlock " + user + " (10.8.2.1)?&#39;);", page);
            Assert.DoesNotContain("other-" + user, page);

            browser.RowCommand(user);
            // The queued parameter is the address and IP joined by "|", addressed to the lock's
            // server id.
            Assert.Equal(1, Count("SELECT COUNT(*) FROM McServerCmdQueue WHERE svr_id = @s AND cq_command = 'UNLOCK_USER' AND cq_param = @p", ("@s", svr), ("@p", user + "|10.8.2.1")));
        }

        /// <summary>
        /// Web access locks are removed directly. Only rows with wlk_locked = 1 are listed; a row
        /// that is only counting failures must stay hidden and be left alone by the unlock.
        /// </summary>
        [Fact]
        public void UnlockingAWebAccessUserRemovesTheLockRow()
        {
            string user = Guid.NewGuid().ToString("N") + "@w8.example";
            db.Execute("INSERT INTO McWebAccessLock (wlk_email, wlk_ip, wlk_failcount, wlk_locked) VALUES (@u, '10.8.3.1', 5, 1)", ("@u", user));
            db.Execute("INSERT INTO McWebAccessLock (wlk_email, wlk_ip, wlk_failcount, wlk_locked) VALUES (@u, '10.8.3.2', 1, 0)", ("@u", "counting-" + user));
            var browser = Admin();

            string page = browser.Get("/MailServer/WebAccessLockUser.aspx");
            Assert.Contains(">" + user + "<", page);
            Assert.DoesNotContain("counting-" + user, page);

            // RowCommand returns the page after the postback, which must no longer list the user.
            Assert.DoesNotContain(">" + user + "<", browser.RowCommand(user));
            Assert.Equal(0, Count("SELECT COUNT(*) FROM McWebAccessLock WHERE wlk_email = @u", ("@u", user)));
            Assert.Equal(1, Count("SELECT COUNT(*) FROM McWebAccessLock WHERE wlk_email = @u", ("@u", "counting-" + user)));
        }

        /// <summary>
        /// One address logged on to two applications from two IPs; logging off the webmail row must
        /// leave the mobile row in place.
        /// </summary>
        [Fact]
        public void LoggingAWebAccessUserOffRemovesOnlyThatApplicationsLogon()
        {
            string user = Guid.NewGuid().ToString("N") + "@w8.example";
            db.Execute("INSERT INTO McWebLoginUser (au_email, au_appname, au_ip) VALUES (@u, 'webmail', '10.8.4.1')", ("@u", user));
            db.Execute("INSERT INTO McWebLoginUser (au_email, au_appname, au_ip) VALUES (@u, 'mobile', '10.8.4.2')", ("@u", user));
            var browser = Admin();

            Assert.Contains(">10.8.4.1<", browser.Get("/MailServer/WebAccessConnList.aspx"));
            string page = browser.RowCommand("10.8.4.1");
            Assert.DoesNotContain(">10.8.4.1<", page);
            Assert.Contains(">10.8.4.2<", page);
            // One row is left for the address, the mobile one, as the page showed.
            Assert.Equal(1, Count("SELECT COUNT(*) FROM McWebLoginUser WHERE au_email = @u", ("@u", user)));
        }

        /// <summary>
        /// A user with a recorded POP3 logon must show its address, IP and last-logon time on the
        /// login info screen.
        /// </summary>
        [Fact]
        public void LoginInfoShowsEachUsersLastLogons()
        {
            // Listed by domain name: this one comes before the other tests' domains on the first page.
            Guid dm = Domains.NewDomain("0w8info.example"), du = Domains.NewUser(dm, "ann", "Ann");
            // The time has a nonzero second so the screen's ISO-style format can be checked to the
            // second.
            db.Execute("INSERT INTO McLoginInfo (du_id, li_pop3_ip, li_pop3_lat) VALUES (@d, '10.8.5.1', @t)", ("@d", du), ("@t", new DateTime(2026, 3, 4, 5, 6, 7)));

            string page = Admin().Get("/MailServer/LoginInfoView.aspx");
            Assert.Contains(">ann@0w8info.example<", page);
            Assert.Contains(">10.8.5.1<", page);
            Assert.Contains(">2026-03-04T05:06:07<", page);
        }

        /// <summary>A client of the stand-in's POP3 service that has sent these lines.</summary>
        TcpClient Pop3Client(params string[] lines)
        {
            // Connects to the POP3 port the fixture read from the services' output.
            var client = new TcpClient("127.0.0.1", services.Pop3Port);
            var stream = client.GetStream();
            // Reads the greeting, up to 64 bytes, before sending, so the commands are not written
            // ahead of the server's first reply.
            stream.Read(new byte[64], 0, 64);  // the greeting
            // Each line gets CRLF, the POP3 line ending, and all are sent in one write; replies
            // are never read. The caller owns the returned client, and disposing it closes the
            // connection.
            byte[] text = Encoding.ASCII.GetBytes(string.Join("", lines.Select(l => l + "\r\n")));
            stream.Write(text, 0, text.Length);
            return client;
        }

        /// <summary>
        /// Polls up to 50 times, 100 ms apart, so about five seconds at most. It returns quietly on
        /// timeout, so the following asserts report the failure.
        /// </summary>
        static void WaitFor(Func<bool> done)
        {
            for (int i = 0; i < 50 && !done(); i++)
                Thread.Sleep(100);
        }

        /// <summary>
        /// A POP3 logon must show in the real-time log with its command and a masked password,
        /// tagged as POP3, and must be hidden once the list is switched to IMAP.
        /// </summary>
        [Fact]
        public void RealTimeLogShowsTheServicesEventsByService()
        {
            string user = "rt" + Guid.NewGuid().ToString("N").Substring(0, 8);
            // The connection stays open for the whole check; disposing the client at the end
            // closes it.
            using (Pop3Client("USER " + user, "PASS secret"))
            {
                // The console reads the same RtLog.txt file, so the test waits until the PASS line
                // has been written there before opening the page.
                WaitFor(() => File.ReadAllText(Path.Combine(services.Folder, "Status", "RtLog.txt")).Contains("PASS"));
                var browser = Admin();

                string page = browser.Get("/MailServer/RealTimeLogView.aspx");
                Assert.Contains(" USER " + user + "<", page);
                Assert.Contains(" PASS ****<", page);
                Assert.DoesNotContain("secret", page);
                Assert.Contains(">POP3<", page);

                // Posting __EVENTTARGET as ServiceList works like the dropdown's auto-postback,
                // which reloads the log for IMAP only.
                Assert.DoesNotContain(user, browser.Post(("ServiceList", "IMAP"), ("__EVENTTARGET", "ServiceList"), ("__EVENTARGUMENT", "")));
            }
        }

        /// <summary>
        /// Two open POP3 sessions; closing one from the session table must drop only its row and
        /// make the service close that socket.
        /// </summary>
        [Fact]
        public void ClosingASessionEndsItsConnectionAndRemovesItFromTheTable()
        {
            string user = "st" + Guid.NewGuid().ToString("N").Substring(0, 8);
            string table = Path.Combine(services.Folder, "Status", "Session.POP3.txt");
            using (var client = Pop3Client("USER " + user))
            using (Pop3Client("USER other" + user))
            {
                // The second client connects after the first, so once its name is in the session
                // file both sessions are.
                WaitFor(() => File.ReadAllText(table).Contains("other" + user));
                var browser = Admin();
                browser.Get("/MailServer/SessionTable.aspx");

                // The table is chosen by service through the dropdown's postback before any rows
                // are shown.
                string page = browser.Post(("ServiceList", "POP3"), ("__EVENTTARGET", "ServiceList"), ("__EVENTARGUMENT", ""));
                Assert.Contains(">" + user + "<", page);
                Assert.Contains(">USER " + user + "<", page);

                // The bracketed name picks the row for exactly this user, not the one whose name
                // ends with it.
                page = browser.RowCommand(">" + user + "<");
                Assert.DoesNotContain(">" + user + "<", page);
                Assert.Contains(">other" + user + "<", page);
                // A read that returns 0 bytes means the remote end closed the connection.
                Assert.Equal(0, client.GetStream().Read(new byte[16], 0, 16));  // closed by the service
            }
        }

        /// <summary>
        /// The archive server's access log is tab-separated: sequence, time, account, client IP,
        /// action, owner user id, message id. The screen must turn a known owner id into that
        /// user's address.
        /// </summary>
        [Fact]
        public void ArchiveLogListShowsTheArchiveServersAccessLogWithTheOwnersAddress()
        {
            Guid dm = Domains.NewDomain("w8arch.example"), du = Domains.NewUser(dm, "owner", "Owner"), msg = Guid.NewGuid();
            // The second line's owner id is random, so only the first line can resolve to an
            // address; its action and message id must still show.
            File.AppendAllText(Path.Combine(services.Folder, "Archive", "access.log"),
                $"1\t2026-02-03T04:05:06\tauditor\t10.8.6.1\tview\t{du}\t{msg}\n2\t2026-02-03T04:06:00\tauditor2\t10.8.6.2\trecover\t{Guid.NewGuid()}\t{msg}\n");

            string page = Admin().Get("/MailServer/Archive/LogList.aspx");
            Assert.Contains(">owner@w8arch.example<", page);
            Assert.Contains(">10.8.6.1<", page);
            Assert.Contains(">recover<", page);
            Assert.Contains(">" + msg + "<", page);
        }

        /// <summary>
        /// Writes a day's POP3 log with lines "time,session,text", two sessions mixed. The view
        /// must show only the chosen session's lines without the session id, colour two of them,
        /// and HTML-encode the text.
        /// </summary>
        [Fact]
        public void LogSessionViewShowsTheSessionsLinesWithAnErrorMarked()
        {
            string sid = Guid.NewGuid().ToString(), day = DateTime.Today.ToString("yyyyMMdd");
            string folder = Path.Combine(services.Folder, "LogFiles", "POP3");
            Directory.CreateDirectory(folder);
            // The file name is the day as yyyyMMdd, the same text passed in the query string's
            // date.
            File.WriteAllText(Path.Combine(folder, day + ".log"),
                $"10:00:01,{sid},USER command\n10:00:02,{Guid.NewGuid()},RETR 1 command\n10:00:03,{sid},RETR 2 command\n10:00:04,{sid},STAT <all>\n");

            string page = Admin().Get($"/MailServer/LogSessionView.aspx?type=pop3&sid={sid}&date={day}");
            Assert.Contains("<span style='color:#ff3a00'>10:00:01,USER command</span><br/>", page);
            Assert.Contains("<span style='color:#21A535'>10:00:03,RETR 2 command</span><br/>", page);
            Assert.Contains("10:00:04,STAT &lt;all&gt;<br/>", page);
            // The other session's line must be filtered out.
            Assert.DoesNotContain("RETR 1", page);

            // A day without a log file, or a date reaching out of the log folder.
            Assert.Contains("The log file could not be read.", Admin().Get($"/MailServer/LogSessionView.aspx?type=imap&sid={sid}&date={day}"));
            // The encoded "../" segments in the date must not reach a file outside the log folder;
            // the page gives the same message as for a missing file.
            Assert.Contains("The log file could not be read.", Admin().Get($"/MailServer/LogSessionView.aspx?type=pop3&sid={sid}&date=..%2f..%2fx"));
        }
    }
}
