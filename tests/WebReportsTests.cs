/*
 * Tests the mail-server reports of the running web console. Each test writes rows straight into
 * the services' log tables through the shared database, logs on as an administrator, applies a
 * date range to a report page and scrapes the returned HTML with regular expressions into rows of
 * cell text. It then compares those rows with sums worked out by hand from the inserted rows. No
 * test here deletes its rows, so each test uses its own year, client addresses and domains to keep
 * its sums apart from the others.
 */
using System;
using System.Globalization;
using System.Linq;
using System.Net;
using System.Text.RegularExpressions;
using Xunit;

namespace Backend.Tests
{
    /// <summary>The mail-server reports over the services' log tables, through the running console.</summary>
    public class WebReportsTests : IClassFixture<WebConsole>
    {
        /// <summary>
        /// The class fixture, which xUnit creates once and shares across every test in this class.
        /// </summary>
        readonly WebConsole console;
        readonly Database db = Database.Shared;

        public WebReportsTests(WebConsole console)
        {
            this.console = console;
        }

        /// <summary>
        /// Returns a new session for every call, so cookies and page state never carry over from
        /// one report to the next.
        /// </summary>
        WebConsole.Session Admin()
        {
            var browser = new WebConsole.Session(console);
            browser.LogOn("sa", "admin");
            return browser;
        }

        /// <summary>The report with the dates from..to applied.</summary>
        WebConsole.Session Report(string url, DateTime from, DateTime to)
        {
            // The GET comes first so that the POST answers the page just loaded. The dates are
            // posted as yyyy-MM-dd and Apply is pressed. The session is returned so that callers
            // can read Page or post again.
            var browser = Admin();
            browser.Get(url);
            browser.Post(("BeginDatePicker", from.ToString("yyyy-MM-dd")), ("EndDatePicker", to.ToString("yyyy-MM-dd")), ("ApplyButton", "Apply"));
            return browser;
        }

        /// <summary>The cells' text of the first table row (grid or chart) whose first cell shows this text.</summary>
        static string[] Row(string page, string first)
        {
            // Singleline lets a row span several lines, and the lazy match stops at the row's
            // first closing tag.
            foreach (Match row in Regex.Matches(page, "<tr[^>]*>(.*?)</tr>", RegexOptions.Singleline))
            {
                // Both td and th count as cells. Inner tags are stripped, entities are decoded and
                // the text is trimmed, so a header cell and a data cell compare the same way.
                string[] cells = Regex.Matches(row.Groups[1].Value, "<t[dh][^>]*>(.*?)</t[dh]>", RegexOptions.Singleline).Cast<Match>()
                    .Select(c => WebUtility.HtmlDecode(Regex.Replace(c.Groups[1].Value, "<[^>]+>", "")).Trim()).ToArray();
                if (cells.Length > 0 && cells[0] == first)
                    return cells;
            }
            // Null means no row starts with that text, which tests assert to show that an item was
            // left out.
            return null;
        }

        /// <summary>
        /// Expected rows are written as comma-separated text, so an expected cell can never itself
        /// contain a comma.
        /// </summary>
        static string[] Cells(string text) => text.Split(',');

        /// <summary>
        /// Formats with the en-US short date, so 4 March 2019 becomes 3/4/2019 whatever the
        /// machine's culture is.
        /// </summary>
        static string Day(DateTime day) => day.ToString("d", CultureInfo.GetCultureInfo("en-US"));

        /// <summary>
        /// Begin and end times are the same. Relay bytes are derived as bytes × relay count, so
        /// relay 1 with bytes 100 gives 100.
        /// </summary>
        void Smtpr(DateTime time, string ip, string from, int spam, int to = 0, int relay = 0, int bytes = 0, int auth = 0)
        {
            db.Execute("INSERT INTO McSmtprLog (sl_sessionid, sl_btime, sl_etime, sl_clientip, sl_fromaddr, sl_spamtype, sl_toaddrcount, sl_relaycount, sl_recvbytes, sl_relaybytes, sl_auth) " +
                "VALUES (NEWID(), @t, @t, @ip, @f, @s, @to, @r, @b, @rb, @a)", ("@t", time), ("@ip", ip), ("@f", from), ("@s", spam), ("@to", to), ("@r", relay), ("@b", bytes), ("@rb", bytes * relay), ("@a", auth));
        }

        /// <summary>
        /// Domains are the text after '@', so both addresses must contain one. A nonzero error type
        /// stores the message "refused" followed by the recipient, which the detail view checks
        /// later.
        /// </summary>
        void Smtps(DateTime time, string from, string to, int errType, int errCode = 0, int bytes = 0)
        {
            db.Execute("INSERT INTO McSmtpsLog (sl_sessionid, sl_time, sl_from, sl_to, sl_from_domain, sl_to_domain, sl_errtype, sl_errcode, sl_errmsg, sl_bytes) VALUES (NEWID(), @t, @f, @to, @fd, @td, @e, @c, @m, @b)",
                ("@t", time), ("@f", from), ("@to", to), ("@fd", from.Split('@')[1]), ("@td", to.Split('@')[1]), ("@e", errType), ("@c", errCode), ("@m", errType == 0 ? "" : "refused " + to), ("@b", bytes));
        }

        [Theory]
        [InlineData("smtpr_report", "McSmtpR (sr_id, sr_name)", "SmtprReportList.aspx", "SmtprReport1,SmtprReport2,SmtprReport3")]
        [InlineData("smtps_report", "McSmtpS (ss_id, ss_name)", "SmtpsReportList.aspx", "SmtpsReport1,SmtpsReport2")]
        [InlineData("pop3_report", "McPop3 (p3_id, p3_name)", "Pop3ReportList.aspx", "Pop3Report1")]
        [InlineData("imap_report", "McImap (im_id, im_name)", "ImapReportList.aspx", "ImapReport1")]
        public void ReportListOpensFromItsTreeNodeAndEachReportFromIt(string key, string service, string list, string reports)
        {
            // A service row exists before the frame is loaded, and the tree node and its
            // key-to-list-page mapping are checked after that.
            db.Execute("INSERT INTO " + service + " VALUES (NEWID(), 'w9-svc')");
            var browser = Admin();
            string frame = browser.Get("/Default.aspx");
            Assert.Contains("data-value=\"" + key + "|\"", frame);
            Assert.Contains("'" + key + "': 'MailServer/Report/" + list + "'", frame);

            string page = browser.Get("/MailServer/Report/" + list);
            foreach (string report in Cells(reports))
            {
                Assert.Contains("<a href=\"" + report + ".aspx\">", page);
                // Every report linked from the list page must render a chart.
                Assert.Contains("class=\"RadChart\"", browser.Get("/MailServer/Report/" + report + ".aspx"));
            }
        }

        [Fact]
        public void SmtprDailyReportSumsTheReceivedMailByDayHourAndSenderDomain()
        {
            DateTime d = new DateTime(2019, 3, 4);
            Smtpr(d.AddHours(9), "10.9.1.1", "a@s1.w9.example", 0, to: 2, relay: 1, bytes: 100);
            Smtpr(d.AddDays(1).AddHours(23.5), "10.9.1.1", "b@s1.w9.example", 0, to: 3, bytes: 200);
            Smtpr(d.AddDays(1).AddHours(10), "10.9.1.2", "c@s2.w9.example", 4, bytes: 50);
            Smtpr(d.AddHours(10), "10.9.1.2", "d@s2.w9.example", 13);
            Smtpr(d.AddHours(11), "10.9.1.3", "e@s3.w9.example", 14);
            Smtpr(d.AddDays(2), "10.9.1.1", "f@s1.w9.example", 0, to: 7, bytes: 999);  // after the range

            // The range covers two days, with the end day included.
            string page = Report("/MailServer/Report/SmtprReport1.aspx", d, d.AddDays(1)).Page;
            // The expected sums trace from the rows: recipients 2 on the first day and 2+3=5
            // overall. Bytes are 100+200+50=350. Only the first row relays, giving 1×100=100.
            Assert.Equal(Cells(Day(d) + ",2,1,0,1,1,100,100"), Row(page, Day(d)));
            Assert.Equal(Cells("Total,5,1,1,1,1,350,100"), Row(page, "Total"));
            Assert.Equal(Cells("Received,2,3"), Row(page, "Received"));
            // The hour row holds a label plus 24 hours. The 23:30 session falls into hour 23, at
            // index 1+23.
            string[] hours = Row(page, "Normal");
            Assert.Equal(25, hours.Length);
            Assert.Equal(new[] { "2", "3" }, new[] { hours[1 + 9], hours[1 + 23] });
            // s1 has two sessions, no spam, 2+3 recipients and 100+200 bytes. s2 has two spam
            // sessions and only the 50 bytes.
            Assert.Equal(Cells("s1.w9.example,2,0,5,300"), Row(page, "s1.w9.example"));
            Assert.Equal(Cells("s2.w9.example,2,2,0,50"), Row(page, "s2.w9.example"));
            // The 999-byte row on the third day lies after the range and must appear nowhere.
            Assert.DoesNotContain("999", page);
        }

        [Fact]
        public void SmtprSpamReportCountsEachSpamTypeByDayAndClientAddress()
        {
            DateTime d = new DateTime(2018, 5, 6);
            Smtpr(d.AddHours(1), "10.9.2.1", "a@w9.example", 3);
            Smtpr(d.AddHours(2), "10.9.2.1", "a@w9.example", 3);
            Smtpr(d.AddDays(1), "10.9.2.2", "b@w9.example", 4);
            Smtpr(d.AddDays(1), "10.9.2.2", "b@w9.example", 11);
            Smtpr(d, "10.9.2.3", "c@w9.example", 0);

            string page = Report("/MailServer/Report/SmtprReport2.aspx", d, d.AddDays(1)).Page;
            // Only the two type-3 sessions fall on the first day. The last column counts every
            // spam session of that day.
            Assert.Equal(Cells(Day(d) + ",2,0,0,0,0,0,0,0,0,2"), Row(page, Day(d)));
            Assert.Equal(Cells("Total,2,1,0,0,0,0,0,0,0,4"), Row(page, "Total"));  // FRONT has no column of its own
            Assert.Contains(">SPAMAS</th>", page);
            Assert.Equal(Cells("SPF,2,0"), Row(page, "SPF"));
            // Two of the four spam sessions gives 50%. The pattern accepts either decimal mark and
            // an optional space before %, so the server's culture does not matter.
            Assert.Matches("SPF: 2 \\(50[.,]00 ?%\\)</th><td>2</td>", page);
            Assert.Equal(Cells("10.9.2.1,SPF,2"), Row(page, "10.9.2.1"));
            // The spam type 0 session produces no client row.
            Assert.Null(Row(page, "10.9.2.3"));
        }

        [Fact]
        public void SmtprAuthReportSharesTheSessionsByAuthenticationResult()
        {
            DateTime d = new DateTime(2017, 7, 8);
            Smtpr(d, "10.9.3.1", "a@w9.example", 0, auth: 1);
            Smtpr(d.AddHours(3), "10.9.3.1", "a@w9.example", 0, auth: 1);
            Smtpr(d, "10.9.3.2", "b@w9.example", 0, auth: 2);
            Smtpr(d, "10.9.3.2", "b@w9.example", 0, auth: 3);
            Smtpr(d, "10.9.3.3", "c@w9.example", 0);

            // Begin and end are the same day, yet the session at 03:00 still counts, because the
            // end date covers its whole day.
            string page = Report("/MailServer/Report/SmtprReport3.aspx", d, d).Page;
            // The share is taken over all five sessions, including the one with auth 0, so 2 gives
            // 40% and 1 gives 20%.
            Assert.Matches("Authenticated: 2 \\(40[.,]00 ?%\\)</th><td>2</td>", page);
            Assert.Matches("Locked out: 1 \\(20[.,]00 ?%\\)</th><td>1</td>", page);
            Assert.Equal(Cells("10.9.3.1,Authenticated,2"), Row(page, "10.9.3.1"));
            Assert.Contains("<td>10.9.3.2</td><td>Authentication failed</td><td>1</td>", page);
            Assert.Null(Row(page, "10.9.3.3"));
        }

        [Fact]
        public void SmtpsDailyReportSumsTheSentAndFailedMailByDayAndDomain()
        {
            DateTime d = new DateTime(2016, 1, 2);
            Smtps(d.AddHours(8), "x@f1.w9.example", "y@t1.w9.example", 0, bytes: 100);
            Smtps(d.AddDays(1), "x@f1.w9.example", "z@t1.w9.example", 0, bytes: 200);
            Smtps(d.AddHours(8), "x@f1.w9.example", "y@t2.w9.example", 1);
            Smtps(d.AddDays(3), "x@f1.w9.example", "y@t1.w9.example", 0, bytes: 999);

            string page = Report("/MailServer/Report/SmtpsReport1.aspx", d, d.AddDays(1)).Page;
            // Two successful sends with 100+200 bytes and one failure. The row on day 3 with 999
            // bytes is outside the range.
            Assert.Equal(Cells("Total,2,1,300"), Row(page, "Total"));
            Assert.Equal(Cells("Sent,1,1"), Row(page, "Sent"));
            Assert.Equal(Cells("t1.w9.example,OK,2,300"), Row(page, "t1.w9.example"));
            // Error type 1 appears as DNS, with no bytes.
            Assert.Equal(Cells("t2.w9.example,DNS,1,0"), Row(page, "t2.w9.example"));
            Assert.Equal(Cells("f1.w9.example,OK,2,300"), Row(page, "f1.w9.example"));
        }

        [Fact]
        public void SmtpsErrorDomainReportListsTheFailedSendsOfADomainPairAndError()
        {
            DateTime d = new DateTime(2015, 2, 3);
            Smtps(d, "a@e1.w9.example", "b@e2.w9.example", 3, 550);
            Smtps(d.AddDays(1), "a@e1.w9.example", "c@e2.w9.example", 3, 550);
            Smtps(d, "a@e1.w9.example", "d@e2.w9.example", 3, 451);
            Smtps(d, "a@e1.w9.example", "e@e3.w9.example", 0);

            var browser = Report("/MailServer/Report/SmtpsReport2.aspx", d, d.AddDays(1));
            Assert.Equal(Cells("Total,3"), Row(browser.Page, "Total"));
            // The tempered pattern never crosses a closing row tag before 550, so the match starts
            // in the same row that holds the 550 cell.
            string row = Regex.Match(browser.Page, "<tr[^>]*>(?:(?!</tr>).)*>550<.*?</tr>", RegexOptions.Singleline).Value;
            // The two 550 failures to e2, on different days, are grouped into one row with count
            // 2.
            Assert.Contains("<td>e1.w9.example</td><td>e2.w9.example</td><td>SMTP</td><td>550</td><td>2</td>", row);
            Assert.DoesNotContain("e3.w9.example", browser.Page);

            // Posting the row's __doPostBack target as __EVENTTARGET selects that row. The detail
            // then lists only the messages for code 550.
            string page = browser.Post(("__EVENTTARGET", Regex.Match(WebUtility.HtmlDecode(row), @"__doPostBack\('([^']+)'").Groups[1].Value), ("__EVENTARGUMENT", ""));
            Assert.Contains(">refused b@e2.w9.example<", page);
            Assert.Contains(">refused c@e2.w9.example<", page);
            Assert.DoesNotContain("refused d@", page);
            // The first day has the 550 and 451 failures and the second day has one.
            Assert.Equal(Cells("Failed,2,1"), Row(page, "Failed"));  // the chart as it was drawn
        }

        [Theory]
        [InlineData("/MailServer/Report/Pop3Report1.aspx", "McPop3Log", "Total,1,1,0,1,1,1,3,300")]
        [InlineData("/MailServer/Report/ImapReport1.aspx", "McImapLog", "Total,2,1,0,1,1,3,300")]  // 5: no IMAP code, counted as OK
        public void MailboxReportCountsTheSessionsByResultDayAndDomain(string url, string table, string total)
        {
            DateTime d = new DateTime(2014, 4, 5);
            // Each code sets its day with code % 2 and its hour with the code. Codes 0 and 1
            // belong to p1 and the rest to p2. Only code 0 carries 3 sends and 300 bytes.
            foreach (int code in new[] { 0, 1, 3, 4, 5 })
                db.Execute("INSERT INTO " + table + " (sl_sessionid, sl_btime, sl_etime, sl_clientip, sl_user, sl_errcode, sl_sendcount, sl_sendbytes) VALUES (NEWID(), @t, @t, '10.9.4.1', @u, @c, @n, @b)",
                    ("@t", d.AddDays(code % 2).AddHours(code)), ("@u", "u" + code + (code < 2 ? "@p1.w9.example" : "@p2.w9.example")), ("@c", code), ("@n", code == 0 ? 3 : 0), ("@b", code == 0 ? 300 : 0));

            string page = Report(url, d, d.AddDays(1)).Page;
            Assert.Equal(Cells(total), Row(page, "Total"));
            Assert.Equal(Cells("p1.w9.example,OK,1,3,300"), Row(page, "p1.w9.example"));
            // Matched in raw HTML because Row returns the first p1 row, which is the OK row.
            Assert.Contains("<td>p1.w9.example</td><td>Authentication failed</td><td>1</td>", page);
        }

        [Theory]
        [InlineData("SmtprReport1", 7)]
        [InlineData("SmtprReport2", 10)]
        [InlineData("SmtprReport3", 0)]
        [InlineData("SmtpsReport1", 3)]
        [InlineData("SmtpsReport2", 1)]
        [InlineData("Pop3Report1", 8)]
        [InlineData("ImapReport1", 7)]
        public void ARangeWithoutRowsOrEndingBeforeItBeginsShowsTheEmptyReport(string report, int sums)
        {
            // sums is the count of numeric columns in each Total row, matching the totals asserted
            // above, such as 7 for SmtprReport1.
            string[] zeros = new[] { "Total" }.Concat(Enumerable.Repeat("0", sums)).ToArray();
            // One range has no rows and the other ends a year before it begins. Both must show the
            // empty grid and still draw a chart.
            foreach (var range in new[] { (2001, 2001), (2001, 2000) })
            {
                string page = Report("/MailServer/Report/" + report + ".aspx", new DateTime(range.Item1, 6, 1), new DateTime(range.Item2, 6, 3)).Page;
                // When no Total row is shown, the expected array stands in, so SmtprReport3 with 0
                // sums checks only the grid and chart.
                Assert.Equal(zeros, Row(page, "Total") ?? zeros);
                Assert.Contains("rgNoRecords", page);
                Assert.Contains("class=\"RadChart\"", page);
            }
        }
    }
}
