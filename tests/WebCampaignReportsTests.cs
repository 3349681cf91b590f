/*
 * Drives the campaign report pages through a logged-on console session and checks what they show
 * against log, click and queue rows written straight into the database. Each test makes its own
 * campaign with Campaign, which numbers it and creates the per-number tables. It adds sends with
 * Send, loads a report with Open and counts its grid rows with Rows. A Post always acts on the
 * page the session loaded last, so every post follows the Get or Open of its page. The tracing
 * endpoints are reached with a separate client that carries no logon and reports redirects instead
 * of following them, so Location headers and status codes can be checked.
 */
using System;
using System.Linq;
using System.Net;
using System.Net.Http;
using System.Text.RegularExpressions;
using Xunit;

namespace Backend.Tests
{
    /// <summary>
    /// A campaign's reports, opened at their own URLs with ?campaign= (the reporting frame that
    /// links them is the campaigns' own). The sending service is absent: its rows are put in with SQL.
    /// </summary>
    public class WebCampaignReportsTests : IClassFixture<WebConsole>
    {
        /// <summary>
        /// Every test writes into this one database, so each assertion looks only at rows tied to
        /// the test's own campaign number, id or address book, never at table-wide counts.
        /// </summary>
        readonly Database db = Database.Shared;
        /// <summary>
        /// A session keeps the page it loaded last in Page; posts and row counts below depend on
        /// that order.
        /// </summary>
        readonly WebConsole.Session browser;
        readonly WebConsole console;
        // A reader of the campaign's mail: no logon, redirects not followed.
        static readonly HttpClient reader = new HttpClient(new HttpClientHandler { AllowAutoRedirect = false });

        /// <summary>
        /// xUnit builds a new instance for every test, so each test gets a fresh session that has
        /// already logged on.
        /// </summary>
        public WebCampaignReportsTests(WebConsole console)
        {
            this.console = console;
            browser = new WebConsole.Session(console);
            browser.LogOn("sa", "admin");
        }

        // A campaign of a type (1 send, 2 relay) with its tables, as the send screens make it.
        (Guid Id, int No) Campaign(int type)
        {
            var id = Guid.NewGuid();
            // One past the highest number of any campaign; ISNULL makes the first number 1 on an
            // empty table. The number names the tables SendLog_{no}, SendLogDetail_{no} and the
            // others the tests write to.
            int no = (int)db.Scalar("SELECT ISNULL(MAX(c_no), 0) + 1 FROM Campaign");
            db.Execute("INSERT INTO Campaign (c_id, c_no, c_type, c_name) VALUES (@c, @n, @t, @name)", ("@c", id), ("@n", no), ("@t", type), ("@name", "report " + no));
            // Creates the per-number tables; without this call every insert into SendLog_{no} or
            // the other numbered tables below would fail.
            db.Execute("EXEC CreateSendLogTable @n", ("@n", no));
            return (id, no);
        }

        // One send as the service logs it, with its failed attempt where errType isn't 0.
        Guid Send((Guid Id, int No) c, string to, int errType, int code = 0, bool read = false, DateTime? time = null)
        {
            // The message id is returned so tests can find it again in the pages, as in
            // ShowErrDetail('id') links or the click log.
            var msg = Guid.NewGuid();
            // The table name is interpolated because a SQL parameter can't name a table; c.No is
            // an int, so only digits go in. The domain column is the text after '@', so an address
            // without '@' throws. The time defaults to 9:00 today, and every row counts 1000
            // bytes, which the day and domain reports sum: two delivered sends give 2000.
            db.Execute($"INSERT INTO SendLog_{c.No} (sl_msgid, sl_to, sl_to_domain, sl_time, sl_errtype, sl_errcode, sl_read, sl_from, sl_bytes) " +
                "VALUES (@m, @to, @d, @t, @e, @code, @r, 'news@sender.test', 1000)", ("@m", msg), ("@to", to), ("@d", to.Split('@')[1]),
                ("@t", time ?? DateTime.Today.AddHours(9)), ("@e", errType), ("@code", code), ("@r", read));
            if (errType != 0)
                db.Execute($"INSERT INTO SendLogDetail_{c.No} (sl_msgid, sld_errtype, sld_errcode, sld_errmsg) VALUES (@m, @e, @code, @text)",
                    ("@m", msg), ("@e", errType), ("@code", code), ("@text", "RCPT: " + code + " no such user " + to));
            return msg;
        }

        /// <summary>
        /// The extra query text is appended as it stands, so callers pass it with its leading
        /// '&amp;'.
        /// </summary>
        string Open(string page, (Guid Id, int No) c, string more = "") => browser.Get($"/Campaign/Report/{page}.aspx?campaign={c.Id}{more}");

        /// <summary>
        /// Counts data rows by their rgRow or rgAltRow class; header rows don't match, so an empty
        /// grid gives 0.
        /// </summary>
        static int Rows(string page) => Regex.Matches(page, "class=\"rg(Alt)?Row\"").Count;

        [Fact]
        public void TheCampaignsReportingPageOpensItsReports()
        {
            var c = Campaign(1);
            Send(c, "ann@a.test", 0);
            string entry = browser.Get($"/Campaign/Send/Reporting.aspx?campaign={c.Id}");
            // The reporting page links each report relative to ../Report/ with the campaign's id;
            // nine links are expected, and each opened page must show the name "report N" that
            // Campaign gave it.
            var links = Regex.Matches(entry, "href=\"\\.\\./Report/(\\w+\\.aspx\\?campaign=[^\"]+)\"");
            Assert.Equal(9, links.Count);
            foreach (Match link in links)
                Assert.Contains("report " + c.No, browser.Get("/Campaign/Report/" + link.Groups[1].Value));
        }

        [Fact]
        public void SendLogListsTheSendsAndFiltersThemByResult()
        {
            var c = Campaign(1);
            Send(c, "ann@a.test", 0);
            Send(c, "bob@a.test", 0, read: true);
            Guid failed = Send(c, "cid@b.test", 3, 550);

            string page = Open("LogList", c);
            Assert.Equal(3, Rows(page));
            Assert.Contains($"ShowErrDetail('{failed}')\">SMTP</a>", page);
            // Posted to the LogList page just loaded; the "err" filter keeps only cid's send, the
            // one with a nonzero error type.
            browser.Post(("ErrTypeList", "err"), ("ApplyButton", "Apply"));
            Assert.Equal(1, Rows(browser.Page));
            Assert.Contains("cid@b.test", browser.Page);

            // This detail page is addressed by campaign number and message id, not by the
            // campaign's Guid, and shows the SendLogDetail text.
            page = browser.Get($"/Campaign/Report/ErrLogList.aspx?cno={c.No}&msg={failed}");
            Assert.Contains("RCPT: 550 no such user cid@b.test", page);
        }

        [Fact]
        public void DomainReportsCountTheSendsOfEachDomain()
        {
            var c = Campaign(1);
            Send(c, "ann@a.test", 0, read: true);
            Send(c, "bob@a.test", 0);
            Send(c, "cid@a.test", 1);
            Send(c, "dan@b.test", 3, 550);
            Send(c, "eve@b.test", 3, 451);
            Send(c, "fay@9.test", 2);

            // Sends by domain: a letter's domains; the first entry lists those before 'a'.
            Assert.Contains("<td>9.test</td><td>1</td><td>0</td><td>1</td><td>0</td><td>1</td>", Open("SendPerDomain", c));
            // Range A keeps only domains beginning with 'a', so one row. Traced for a.test: 3
            // sends, 2 delivered, 1 failed, that failure of type 1, none of types 2 or 3, 2000
            // bytes for the two delivered, and 1 read of 2 delivered, 50.00 %.
            browser.Post(("RangeList", "A"), ("RangeButton", "Show"));
            Assert.Contains("<td>a.test</td><td>3</td><td>2</td><td>1</td><td>1</td><td>0</td><td>0</td><td>2000</td><td>1(50.00 %)</td>", browser.Page);
            Assert.Equal(1, Rows(browser.Page));
            // The most delivered domains first.
            Assert.Matches("(?s)<td>1</td><td>a.test</td>.*<td>2</td><td>(b|9).test</td>", Open("SendPerDomain2", c));

            // ErrorDomain has to be loaded first so the range post below acts on it.
            Open("ErrorDomain", c);
            browser.Post(("RangeList", "B"), ("RangeButton", "Show"));
            Assert.Contains(">b.test</a></td><td>2</td><td>0</td><td>0</td><td>2</td>", browser.Page);
            // ErrorDomain2 ranks the failing domains, b.test with its two failures first, and
            // links each to its detail by campaign number. Its three rows are a.test, b.test and
            // 9.test, every domain with at least one failure.
            Assert.Matches("<td>1</td><td><a href=\"ErrDomainDetail.aspx\\?cno=" + c.No + "&amp;domain=b.test[^\"]*\">b.test</a>", Open("ErrorDomain2", c));
            Assert.Equal(3, Rows(browser.Page));

            // Empty begin and end dates; b.test's two failed sends come back as two rows, with an
            // export link carrying the same number and domain.
            string detail = browser.Get($"/Campaign/Report/ErrDomainDetail.aspx?cno={c.No}&domain=b.test&begin=&end=");
            Assert.Equal(2, Rows(detail));
            Assert.Contains("no such user eve@b.test", detail);
            Assert.Contains("ExportErrDomainDetail.ashx?cno=" + c.No + "&amp;domain=b.test", detail);
        }

        [Fact]
        public void ErrorsByAddressListTheFailedSends()
        {
            var c = Campaign(1);
            Send(c, "ann@a.test", 0);
            Guid failed = Send(c, "bob@b.test", 3, 550);

            string page = Open("ErrorEmail", c);
            Assert.Equal(1, Rows(page));
            // Only the failed send is listed, with its SMTP detail link keyed by its message id.
            Assert.Contains($"ShowErrDetail('{failed}')\">SMTP</a>", page);
            // Unknown recipients are unsubscribed only from the address books the campaign reads: none here.
            browser.Post(("__EVENTTARGET", "DelFailedMailLink"));
            Assert.Contains("alert('탭스 메일러 내부 주소록을", browser.Page);
        }

        [Fact]
        public void UnknownRecipientsAreUnsubscribedFromTheCampaignsAddressBook()
        {
            var c = Campaign(1);
            Guid book = Guid.NewGuid();
            // The target query names the book by its ab_id; that is the only tie between the
            // campaign and its contacts here.
            db.Execute("INSERT INTO CampaignTarget (c_id, ct_query) VALUES (@c, @q)", ("@c", c.Id), ("@q", $"SELECT * FROM Contact WHERE ab_id='{book}'"));
            foreach (string to in new[] { "ann@a.test", "bob@b.test", "dan@b.test" })
                db.Execute("INSERT INTO Contact (ab_id, c_name, c_email) VALUES (@b, @to, @to)", ("@b", book), ("@to", to));
            Send(c, "ann@a.test", 0);
            Send(c, "bob@b.test", 3, 550);
            // dan's failure is a 451 rather than a 550, and only bob's row is unsubscribed below,
            // so one message is reported.
            Send(c, "dan@b.test", 3, 451);

            Open("ErrorEmail", c);
            browser.Post(("__EVENTTARGET", "DelFailedMailLink"));
            Assert.Contains("alert('1개의 메일이 수신 거부로 처리되었습니다.')", browser.Page);
            Assert.Equal(0, db.Scalar("SELECT c_subscribe FROM Contact WHERE ab_id = @b AND c_email = 'bob@b.test'", ("@b", book)));
            // Inserted contacts start with c_subscribe 1: after the post the sum is 2, ann and dan
            // still subscribed.
            Assert.Equal(2, db.Scalar("SELECT SUM(c_subscribe) FROM Contact WHERE ab_id = @b", ("@b", book)));
        }

        [Fact]
        public void LinkReportsCountTheClicks()
        {
            var c = Campaign(1);
            Guid ann = Send(c, "ann@a.test", 0, read: true), bob = Send(c, "bob@a.test", 0), cid = Send(c, "cid@b.test", 0);
            Guid link = Guid.NewGuid(), other = Guid.NewGuid();
            db.Execute("INSERT INTO CampaignLink (cl_id, c_id, cl_name, cl_desturl) VALUES (@l, @c, 'Shop', 'http://shop.test/'), (@o, @c, 'Home', 'http://home.test/')",
                ("@l", link), ("@o", other), ("@c", c.Id));
            // ann clicks twice, bob and cid once, all on the first link; the second link gets no
            // clicks.
            foreach (Guid msg in new[] { ann, ann, bob, cid })
                db.Execute($"INSERT INTO LinkClickLog_{c.No} (sl_msgid, cl_id, cl_clicktime) VALUES (@m, @l, GETDATE())", ("@m", msg), ("@l", link));

            string page = Open("LinkClick", c);
            // The per-recipient link shows every click, 4; the domain link shows 3, which from
            // {ann, ann, bob, cid} is the number of distinct messages that clicked.
            Assert.Contains($"LinkClickPerMessage.aspx?campaign={c.Id}&link={link}\" title=\"메일 수신자별 링크 클릭 분석\">4</a>", page);
            Assert.Contains($"LinkClickByDomain.aspx?campaign={c.Id}&link={link}\" title=\"수신 도메인별 링크 클릭 분석\">3</a>", page);
            Assert.Contains($"link={other}\" title=\"수신 도메인별 링크 클릭 분석\">0</a>", page);

            page = Open("LinkClickByDomain", c, "&link=" + link);
            Assert.Contains("Shop (http://shop.test/)", page);
            // By domain, a.test has 2 messages with 3 clicks and b.test has 1 with 1.
            Assert.Contains("<td>a.test</td><td>2</td><td>3</td>", page);
            Assert.Contains("<td>b.test</td><td>1</td><td>1</td>", page);

            page = Open("LinkClickPerMessage", c, "&link=" + link);
            Assert.Equal(3, Rows(page));
            // The domain filter leaves ann and bob; ann's row ends with her 2 clicks after three
            // other cells.
            browser.Post(("ToDomainTextBox", "a.test"), ("ApplyButton", "Apply"));
            Assert.Equal(2, Rows(browser.Page));
            Assert.Matches("<td>ann@a.test</td>(<td>[^<]*</td>){3}<td>2</td>", browser.Page);
        }

        /// <summary>
        /// Goes through the anonymous reader, so the console logon plays no part; .Result blocks
        /// until the answer comes.
        /// </summary>
        HttpResponseMessage Read(string path) => reader.GetAsync(console.BaseUrl + "/Trace/" + path).Result;

        [Fact]
        public void TracedLinkCountsTheClickAndLeadsToItsDestination()
        {
            var c = Campaign(1);
            Guid ann = Send(c, "ann@a.test", 0), link = Guid.NewGuid();
            // As MailMessageLink keeps it: with the href's quotes.
            db.Execute("INSERT INTO CampaignLink (cl_id, c_id, cl_name, cl_desturl) VALUES (@l, @c, 'Shop', '\"http://shop.test/coats\"')", ("@l", link), ("@c", c.Id));
            var answer = Read($"LinkClick.aspx?campaign={c.Id}&msgid={ann}&link={link}");
            // The stored destination keeps its quotes, yet the redirect's Location carries the
            // bare address.
            Assert.Equal("http://shop.test/coats", answer.Headers.Location.ToString());
            // An unknown campaign, or a link that isn't the campaign's, counts nothing.
            Assert.Equal(HttpStatusCode.NotFound, Read($"LinkClick.aspx?campaign={Guid.NewGuid()}&msgid={ann}&link={link}").StatusCode);
            // The link is real but belongs to c, not to the campaign just made, so the answer is
            // 404.
            Assert.Equal(HttpStatusCode.NotFound, Read($"LinkClick.aspx?campaign={Campaign(1).Id}&msgid={ann}&link={link}").StatusCode);
            // Of the three requests only the first counted, so the click count is 1.
            Assert.Contains($"link={link}\" title=\"메일 수신자별 링크 클릭 분석\">1</a>", Open("LinkClick", c));
        }

        [Fact]
        public void ReadMarkMarksTheSendOpened()
        {
            var c = Campaign(1);
            Guid ann = Send(c, "ann@a.test", 0);
            Send(c, "bob@a.test", 0);
            // The answer is a GIF image, and afterwards the Summary counts one read and ann's
            // LogList row has a value beginning with a digit in its fourth cell.
            var answer = Read($"MailRead.ashx?campaign={c.Id}&msgid={ann}");
            Assert.Equal("image/gif", answer.Content.Headers.ContentType.MediaType);
            Assert.Contains("수신확인: #Y (#%)</th><td>1</td>", Open("Summary", c));
            Assert.Matches("<td>ann@a.test</td>(<td>[^<]*</td>){2}<td>\\d", Open("LogList", c));
        }

        [Fact]
        public void UnsubscribeLinkUnsubscribesOnlyThatAddress()
        {
            var c = Campaign(1);
            Guid book = Guid.NewGuid();
            // No CampaignTarget row ties this book to the campaign; the address given in the link
            // reaches ann's contact anyway.
            db.Execute("INSERT INTO Contact (ab_id, c_name, c_email) VALUES (@b, 'ann', 'ann@a.test'), (@b, 'bob', 'bob@a.test')", ("@b", book));
            var answer = Read($"RecvDeniedEx.aspx?campaign={c.Id}&email=ann@a.test");
            Assert.Contains("ann@a.test", answer.Content.ReadAsStringAsync().Result);
            // After the request bob is the only contact still subscribed in the book.
            Assert.Equal("bob@a.test", db.Scalar("SELECT c_email FROM Contact WHERE ab_id = @b AND c_subscribe = 1", ("@b", book)));
        }

        [Fact]
        public void SummaryCountsTheSendsAndDrawsThem()
        {
            var c = Campaign(1);
            // Four sends: two delivered with one read, and two failures, one of type 1 and one of
            // type 3.
            Send(c, "ann@a.test", 0, read: true);
            Send(c, "bob@a.test", 0);
            Send(c, "cid@a.test", 1);
            Send(c, "dan@b.test", 3, 550);

            string page = Open("Summary", c);
            Assert.Contains("<td>전체 발송</td><td>4</td>", page);
            // Each count with its share of the line above it.
            foreach (string row in new[] { "발송 성공", "수신 확인", "발송 실패", "DNS 오류", "SMTP 오류" })
                Assert.Matches($"<td>{row}</td><td>[^<]*50[.,]0", page);
            // No send has the type this row counts, so it shows 0 followed by a non-digit.
            Assert.Matches("<td>TCP 오류</td><td>0\\D", page);
            Assert.Contains("수신확인: #Y (#%)</th><td>1</td>", page);
            Assert.Contains("수신미확인: #Y (#%)</th><td>1</td>", page);
            Assert.Contains("발송실패: #Y (#%)</th><td>2</td>", page);
        }

        [Fact]
        public void SendsPerDayAndHourCountTheirSends()
        {
            var c = Campaign(1);
            Send(c, "ann@a.test", 0, read: true, time: DateTime.Today.AddHours(9));
            Send(c, "bob@a.test", 2, time: DateTime.Today.AddHours(9.5));
            Send(c, "cid@a.test", 0, time: DateTime.Today.AddDays(-1).AddHours(14));

            string page = Open("SendPerDay", c);
            // Only delivered sends enter the day table: today has ann alone, 1000 bytes, her read
            // giving 100.00 %. bob's failure at 9:30 isn't counted there.
            Assert.Contains($"<td>{DateTime.Today.ToLongDateString()}</td><td>1</td><td>1</td><td>1000</td><td>1(100.00 %)</td>", page);
            // The total adds yesterday's delivered send from cid: 2 sends and 2000 bytes.
            Assert.Contains("<td>합계</td><td>2</td><td>1</td><td>2000</td>", page);
            // The chart's Delivered row ends with two 1s, yesterday and today.
            Assert.Contains("Delivered</th><td>0</td><td>0</td><td>0</td><td>0</td><td>0</td><td>0</td><td>1</td><td>1</td></tr>", page);

            page = Open("SendPerHour", c);
            // The hour table counts every send: 9:00 and 9:30 both fall in 9 ~ 10, giving 2 sends,
            // 1 delivered and bob's failure of type 2.
            Assert.Contains("<td>9 ~ 10</td><td>2</td><td>1</td><td>1</td><td>0</td><td>1</td><td>0</td>", page);
            Assert.Contains("<td>14 ~ 15</td><td>1</td><td>1</td><td>0</td>", page);
            // The total, 3, includes bob's failure, unlike the day table.
            Assert.Contains("<td>합계</td><td>3</td><td>2</td><td>1</td>", page);
        }

        [Fact]
        public void SendQueueListsTheWaitingMessages()
        {
            var c = Campaign(1);
            // Queued rows with flag 0 and flag 1 are both listed, with their sizes.
            db.Execute($"INSERT INTO SendQueue_{c.No} (sq_msgid, sq_flag, sq_size) VALUES (NEWID(), 0, 1200), (NEWID(), 1, 3400)");

            string page = Open("SendQueueList", c);
            Assert.Equal(2, Rows(page));
            Assert.Contains("<td>3400</td>", page);
        }

        [Fact]
        public void ACampaignWithNoSendsShowsEmptyReports()
        {
            var c = Campaign(1);
            // With no rows in any of the campaign's tables, each report still renders, with an
            // empty grid.
            foreach (string report in new[] { "LogList", "ErrorEmail", "ErrorDomain2", "SendPerDomain2", "LinkClick", "SendQueueList" })
                Assert.Equal(0, Rows(Open(report, c)));
        }

        [Fact]
        public void ExportLinksAnswerTheGridsRowsAsCsv()
        {
            // A relay campaign: the links carry the pages' dates (the last seven days).
            var c = Campaign(2);
            // Six sends over four days, all within the last seven, with 1.test and 2.test both
            // having failures, so every grid below has rows.
            Send(c, "ann@1.test", 0, read: true);
            Send(c, "bob@1.test", 3, 550, time: DateTime.Today.AddDays(-1));
            Send(c, "cid@2.test", 1, time: DateTime.Today.AddDays(-3));
            Send(c, "dan@2.test", 3, 451, time: DateTime.Today.AddDays(-2));
            Send(c, "eve@2.test", 0, time: DateTime.Today.AddDays(-1));
            Send(c, "fay@2.test", 0, time: DateTime.Today.AddDays(-2));
            // Finds the first href beginning with the given text and decodes &amp; so the URL can
            // be requested as it stands.
            string Link(string page, string to) => WebUtility.HtmlDecode(Regex.Match(page, "href=\"(" + to + "[^\"]*)\"").Groups[1].Value);
            // The grid's header and rows, each as a CSV line of its cells' text.
            string[] Grid(string page) => Regex.Matches(page, "<tr [^>]*class=\"rg(Header|Row|AltRow)\">(.*?)</tr>", RegexOptions.Singleline).Cast<Match>()
                .Select(row => string.Join(",", Regex.Matches(row.Value, "<t[hd][^>]*>(.*?)</t[hd]>").Cast<Match>()
                    .Select(cell => WebUtility.HtmlDecode(Regex.Replace(cell.Groups[1].Value, "<[^>]*>", "")).Replace("\u00a0", "")))).ToArray();

            // The page carries over between loops: ErrDomainDetail is opened from the ErrorDomain2
            // page loaded just before it, so the order of the list matters.
            string page = "";
            foreach (string report in new[] { "LogList", "ErrorEmail", "ErrorDomain", "ErrorDomain2", "ErrDomainDetail", "SendPerDomain", "SendPerDomain2" })
            {
                // A domain of ErrorDomain2 (the most failures first: 2.test) opens its errors.
                page = report == "ErrDomainDetail" ? browser.Get("/Campaign/Report/" + Link(page, "ErrDomainDetail")) : Open(report, c);
                string[] rows = Grid(page);
                // More than two lines means a header and at least two data rows, so an empty grid
                // can't match an empty export.
                Assert.True(rows.Length > 2, report);
                // The export text is split on '\n' alone after trimming its end, so each CSV line
                // must equal the grid's line for the same row, with no '\r' left in it.
                Assert.Equal(rows, browser.Get("/Campaign/Report/" + Link(page, "Export")).TrimEnd().Split('\n'));
            }
        }

        [Fact]
        public void RelayReportsCountOnlyTheChosenDates()
        {
            var c = Campaign(2);
            // Today, three days ago and thirty days ago; a relay campaign's pages start with a
            // date range that shows only the first two.
            Send(c, "ann@a.test", 0, time: DateTime.Today.AddHours(1));
            Send(c, "bob@a.test", 3, 550, time: DateTime.Today.AddDays(-3));
            Send(c, "cid@a.test", 0, time: DateTime.Today.AddDays(-30));

            Assert.Equal(2, Rows(Open("LogList", c)));
            // Turning the range off shows all three sends.
            browser.Post(("NoRangeCheckBox", "on"), ("ApplyButton", "Apply"));
            Assert.Equal(3, Rows(browser.Page));

            Assert.Equal(1, Rows(Open("ErrorEmail", c)));
            // The picker takes yyyy-MM-dd; starting yesterday leaves out bob's failure from three
            // days ago, so the error list is empty.
            string from = DateTime.Today.AddDays(-1).ToString("yyyy-MM-dd");
            browser.Post(("BeginDatePicker", from), ("ApplyButton", "Apply"));
            Assert.Equal(0, Rows(browser.Page));
        }
    }
}
