/*
 * End-to-end tests that drive the domain pages of the running web console through a logged-in
 * browser session and then check the shared database directly. Each test first creates a fresh
 * domain with an administrator named "boss" and gives it a unique name, because the database is
 * shared. It then posts form fields and button names the way the page would, and compares the
 * rendered page and the stored rows. DeleteRow finds a grid row by its text and presses that row's
 * Delete control, so several tests can end by removing what they created.
 */
using System;
using System.Text.RegularExpressions;
using TORVINIA.MailCarrier.StgBase;
using Xunit;

namespace Backend.Tests
{
    /// <summary>A domain's shared resources, mailing lists, filters and spam settings, through the running console.</summary>
    public class WebDomainResourcesTests : IClassFixture<WebConsole>
    {
        /// <summary>
        /// One console instance is shared by every test in this class, through the xUnit class
        /// fixture.
        /// </summary>
        readonly WebConsole console;
        /// <summary>
        /// The same database is used by other test classes, so settings that another test may have
        /// changed are reset where they matter.
        /// </summary>
        readonly Database db = Database.Shared;

        public WebDomainResourcesTests(WebConsole console)
        {
            this.console = console;
        }

        /// <summary>A domain with its administrator "boss" (password "pw").</summary>
        Guid NewDomain(string name)
        {
            // The new user is given the domain's DomainAdmin access group, which the domain's
            // creation is expected to provide; Group looks that group up.
            Guid dmId = Domains.NewDomain(name);
            Guid boss = Domains.NewUser(dmId, "boss", "Boss");
            using (var conn = db.Open())
                Mcsp.McAccessGroupUserInsert(conn, null, Group(dmId, Mcsp.AccessGroupType.DomainAdmin), boss);
            return dmId;
        }

        Guid Group(Guid dmId, Mcsp.AccessGroupType type)
        {
            // Unboxes the scalar straight to Guid, so a domain lacking a group of that type makes
            // the call throw rather than return an empty id.
            return (Guid)db.Scalar("SELECT ag_id FROM McAccessGroup WHERE dm_id = @d AND ag_type = @t", ("@d", dmId), ("@t", (int)type));
        }

        int Count(string sql, Guid id)
        {
            // Also reads single non-count values, such as flags and hour values, as long as the
            // query returns one integer-convertible column.
            return Convert.ToInt32(db.Scalar(sql, ("@id", id)));
        }

        WebConsole.Session Admin(string user = "sa", string password = "admin")
        {
            // Each call opens a new session with its own login, so the administrator and "boss"
            // sessions never share cookies.
            var browser = new WebConsole.Session(console);
            browser.LogOn(user, password);
            return browser;
        }

        /// <summary>Clicks the grid's Delete button in the row that shows the text.</summary>
        static string DeleteRow(WebConsole.Session browser, string text)
        {
            // The tempered pattern (?:(?!</tr>).)* keeps the match inside one row, and Singleline
            // lets it span the row's line breaks; the first row that contains the text wins.
            Match row = Regex.Match(browser.Page, "<tr[^>]*>(?:(?!</tr>).)*" + Regex.Escape(text) + "(?:(?!</tr>).)*</tr>", RegexOptions.Singleline);
            // Grid buttons render either as a postback link, whose quotes are HTML-encoded as
            // &#39;, giving target and argument in groups 1 and 2, or as a submit input whose name
            // is captured in group 3.
            Match button = Regex.Match(row.Value, "__doPostBack\\(&#39;([^&]+)&#39;,&#39;([^&]*)&#39;\\)|name=\"([^\"]+)\" value=\"Delete\"");
            // A submit input is pressed by posting its name with the value "Delete"; a link is
            // replayed through the page's event target and argument fields. If no row matches,
            // every group value is empty and the postback carries an empty target.
            return button.Groups[3].Success ? browser.Post((button.Groups[3].Value, "Delete"))
                : browser.Post(("__EVENTTARGET", button.Groups[1].Value), ("__EVENTARGUMENT", button.Groups[2].Value));
        }

        [Fact]
        public void SharedMailboxesAreCreatedListedAndDeleted()
        {
            Guid dm = NewDomain("w5mb.example");
            var browser = Admin();
            string list = browser.Get("/Domain/Mailbox/MailboxList.aspx?value=" + dm);
            // The MailboxConfig link is read from the list page, and &amp; is turned back into &
            // because the href is HTML-encoded.
            browser.Get("/Domain/Mailbox/" + Regex.Match(list, "href=\"(MailboxConfig.aspx[^\"]*)\"").Groups[1].Value.Replace("&amp;", "&"));
            browser.Post(("NameTextBox", "Sales"), ("DescTextBox", "Orders"), ("ShowOrder", "2"), ("ApplyButton", "Apply"));
            // A successful save sends the browser back to the list page.
            Assert.Equal("/Domain/Mailbox/MailboxList.aspx", browser.Url);
            browser.Get("/Domain/Mailbox/MailboxConfig.aspx?new=true&domain=" + dm);
            list = browser.Post(("NameTextBox", "Support"), ("ShowOrder", "1"), ("ApplyButton", "Apply"));
            // Newlines are removed because . does not match them here; the order Support before
            // Sales follows ShowOrder 1 and 2, not creation order.
            Assert.Matches("Support.*Sales", list.Replace("\n", ""));

            Guid sales = (Guid)db.Scalar("SELECT mb_id FROM McRsMailbox WHERE mb_ownerId = @id AND mb_name = 'Sales'", ("@id", dm));
            // Creating a shared mailbox also creates one folder row, which the Delete below must
            // remove with it.
            Assert.Equal(1, Count("SELECT COUNT(*) FROM McMailboxFolder WHERE mb_id = @id", sales));
            DeleteRow(browser, ">Sales<");
            Assert.Equal(0, Count("SELECT COUNT(*) FROM McMailboxFolder WHERE mb_id = @id", sales));
            // Only Support is left of the two mailboxes.
            Assert.Equal(1, Count("SELECT COUNT(*) FROM McRsMailbox WHERE mb_ownerId = @id", dm));
            Assert.DoesNotContain(">Sales<", browser.Page);
        }
        [Fact]
        public void AddressBooksAndCalendarsGetTheirDefaultGroupsAndOrder()
        {
            Guid dm = NewDomain("w5ab.example");
            var browser = Admin();
            browser.Get("/Domain/Addrbook/AddrbookList.aspx?value=" + dm);
            Assert.Contains(">Display order<", browser.Page);
            browser.Get("/Domain/Addrbook/AddrbookConfig.aspx?new=true&domain=" + dm);
            Assert.Contains(">Domain Administrators<", browser.Page);
            browser.Post(("NameTextBox", "Partners"), ("ShowOrder", "3"), ("ApplyButton", "Apply"));
            // The display order 3 is unique in this new domain, so it identifies the new address
            // book.
            Guid book = (Guid)db.Scalar("SELECT ab_id FROM McRsAddressBook WHERE ab_ownerId = @id AND ab_order = 3", ("@id", dm));
            // The new book receives two access-group rows by default; the next line checks the
            // flag stored for the group of type 2.
            Assert.Equal(2, Count("SELECT COUNT(*) FROM McResourceAccessGroup WHERE resourceId = @id", book));
            Assert.Equal(25, Count("SELECT accessFlag FROM McResourceAccessGroup r JOIN McAccessGroup g ON g.ag_id = r.ag_id WHERE resourceId = @id AND ag_type = 2", book));

            browser.Get("/Domain/Addrbook/AddrbookConfig.aspx?new=true&domain=" + dm);
            // A second book with the same name is refused and the page shows the error.
            Assert.Contains("could not be created", browser.Post(("NameTextBox", "Partners"), ("ShowOrder", "1"), ("ApplyButton", "Apply")));
            browser.Get("/Domain/Addrbook/AddrbookConfig.aspx?id=" + book + "&domain=" + dm);
            browser.Post(("NameTextBox", "Suppliers"), ("ApplyButton", "Apply"));
            Assert.Contains(">Suppliers<", browser.Page);
            DeleteRow(browser, ">Suppliers<");
            // Deleting the book removes its access-group rows as well.
            Assert.Equal(0, Count("SELECT COUNT(*) FROM McResourceAccessGroup WHERE resourceId = @id", book));

            browser.Get("/Domain/Calendar/CalendarConfig.aspx?new=true&domain=" + dm);
            browser.Post(("NameTextBox", "Rooms"), ("ShowOrder", "1"), ("ApplyButton", "Apply"));
            Assert.Equal("/Domain/Calendar/CalendarList.aspx", browser.Url);
            // The calendar is stored with c_type 2, and the query requires it.
            Guid cal = (Guid)db.Scalar("SELECT c_id FROM McRsCalendar WHERE c_owner_id = @id AND c_name = 'Rooms' AND c_type = 2", ("@id", dm));
            Assert.Equal(7, Count("SELECT SUM(accessFlag) FROM McResourceAccessGroup WHERE resourceId = @id", cal));
            DeleteRow(browser, ">Rooms<");
            Assert.Equal(0, Count("SELECT COUNT(*) FROM McRsCalendar WHERE c_id = @id", cal));
        }

        [Fact]
        public void HolidaysAreAddedOneByOneOrAllKoreanOnesAndPastYearsAreNotShown()
        {
            Guid dm = NewDomain("w5hol.example");
            // A type 2 holiday dated 2001 is written directly; the list must not show past years.
            db.Execute("INSERT INTO McHoliday (h_id, dm_id, h_type, h_year, h_month, h_day, h_name, h_culture) VALUES (NEWID(), @d, 2, 2001, 5, 1, 'Old holiday', 'ko')", ("@d", dm));
            var browser = Admin();
            browser.Get("/Domain/Calendar/CalendarList.aspx?value=" + dm);
            // The holiday list is reached through the link on the calendar list, with the href
            // used as it appears.
            browser.Get("/Domain/Calendar/" + Regex.Match(browser.Page, "href=\"(HolidayList.aspx[^\"]*)\"").Groups[1].Value);
            Assert.DoesNotContain("Old holiday", browser.Page);

            browser.Post(("HolidayGrid$CommandTop$AddButton", "Add a holiday"));
            // The insert form's controls carry a naming-container prefix, which is read from the
            // rendered NameTextBox name and prepended to every field posted below.
            string form = Regex.Match(browser.Page, "name=\"([^\"]*)NameTextBox\"").Groups[1].Value;
            browser.Post((form + "NameTextBox", "Founding day"), (form + "MonthComboBox1", "4"), (form + "DayComboBox1", "20"), (form + "InsertButton", "Add"));
            Assert.Contains(">Founding day<", browser.Page);
            // A holiday entered this way is shown as Gregorian month and day, 4 - 20.
            Assert.Contains("Gregorian 4 - 20", browser.Page);
            // The same day again is refused, and the form says so.
            browser.Post(("HolidayGrid$CommandTop$AddButton", "Add a holiday"));
            Assert.Contains("The holiday could not be added", browser.Post((form + "NameTextBox", "Founding day"), (form + "MonthComboBox1", "4"), (form + "DayComboBox1", "20"), (form + "InsertButton", "Add")));

            // Pressed twice on purpose, so that the count below also checks that a second click
            // does not store the holidays again.
            browser.Post(("HolidayGrid$CommandTop$AddKoButton", "Add the Korean holidays"));
            browser.Post(("HolidayGrid$CommandTop$AddKoButton", "Add the Korean holidays"));
            // The count of type 1 holidays includes Founding day; the type 2 holiday from 2001 is
            // excluded by the filter.
            Assert.Equal(16, Count("SELECT COUNT(*) FROM McHoliday WHERE dm_id = @id AND h_type = 1", dm));
            Assert.Contains("Lunar 8 - 15", browser.Page);
            DeleteRow(browser, ">Founding day<");
            // Deleting Founding day takes the count from 16 to 15, leaving the Korean ones.
            Assert.Equal(15, Count("SELECT COUNT(*) FROM McHoliday WHERE dm_id = @id AND h_type = 1", dm));
        }
        [Fact]
        public void BoardsKeepTheirTypeAndDropSubscribersWhoLostAccess()
        {
            Guid dm = NewDomain("w5board.example");
            Guid clerk = Domains.NewUser(dm, "clerk", "Clerk");
            var browser = Admin();
            browser.Get("/Domain/Board/BoardList.aspx?value=" + dm);
            browser.Get("/Domain/Board/BoardConfig.aspx?new=true&domain=" + dm);
            // TypeComboBox 0 is shown as General, and the folder "news" appears in the list.
            browser.Post(("NameTextBox", "News"), ("FolderTextBox", "news"), ("ShowOrder", "1"), ("TypeComboBox", "0"), ("PushCheckBox", "on"), ("ApplyButton", "Apply"));
            browser.Get("/Domain/Board/BoardConfig.aspx?new=true&domain=" + dm);
            // TypeComboBox 1 is listed as "Inquiry (one to one)".
            browser.Post(("NameTextBox", "Questions"), ("ShowOrder", "2"), ("TypeComboBox", "1"), ("ApplyButton", "Apply"));
            Assert.Matches(">News<.*>news<.*>General<.*>Questions<.*>Inquiry \\(one to one\\)<", browser.Page.Replace("\n", ""));
            // The query requires b_flag 1 for the News board.
            Guid news = (Guid)db.Scalar("SELECT b_id FROM McRsBoard WHERE b_ownerId = @id AND b_name = 'News' AND b_flag = 1", ("@id", dm));
            // The flag stored for the board's access group of type 3 is checked.
            Assert.Equal(7, Count("SELECT accessFlag FROM McResourceAccessGroup r JOIN McAccessGroup g ON g.ag_id = r.ag_id WHERE resourceId = @id AND ag_type = 3", news));

            browser.Get("/Domain/Board/BoardConfig.aspx?new=true&domain=" + dm);
            // As with address books, a second board named News is refused.
            Assert.Contains("could not be created", browser.Post(("NameTextBox", "News"), ("ShowOrder", "3"), ("ApplyButton", "Apply")));

            // Without the domain users' access, the clerk's subscription goes when the board is saved.
            db.Execute("INSERT INTO McBoardSubscribe (b_id, du_id) VALUES (@b, @u)", ("@b", news), ("@u", clerk));
            browser.Get("/Domain/Board/BoardConfig.aspx?id=" + news + "&domain=" + dm);
            // The list box value is "G", the SubDomain group id and ";7"; posted with the Remove
            // button, it takes that group out of the board's access list before the save.
            browser.Post(("ResAccess$UserListBox", "G" + Group(dm, Mcsp.AccessGroupType.SubDomain) + ";7"), ("ResAccess$DelButton", "Remove"));
            browser.Post(("NameTextBox", "Notices"), ("ApplyButton", "Apply"));
            Assert.Equal(0, Count("SELECT COUNT(*) FROM McBoardSubscribe WHERE b_id = @id", news));
            // The rename to Notices is saved as well as the access change.
            Assert.Contains(">Notices<", browser.Page);
            DeleteRow(browser, ">Notices<");
            // Deleting the board clears its access-group rows.
            Assert.Equal(0, Count("SELECT COUNT(*) FROM McResourceAccessGroup WHERE resourceId = @id", news));
        }

        [Fact]
        public void FileboxesAreListedWithTheirUsageAndDeletedWithTheirFiles()
        {
            Guid dm = NewDomain("w5fb.example"), fb;
            using (var conn = db.Open())
                fb = Mcsp.McRsFileboxInsert(conn, null, dm, "Manuals", "", 2, 1L << 30, 1, "", 0);
            db.Execute("INSERT INTO McFileBoxFile (fl_id, fb_id, fg_id, fl_name, fl_createTime) VALUES (NEWID(), @f, NEWID(), 'a.pdf', GETDATE())", ("@f", fb));
            // 943718400 / 1073741824 is about 0.879, which renders as 0.9/1.0 GB (87.9%) in red.
            db.Execute("UPDATE McRsFileBox SET fb_usedSize = 943718400 WHERE fb_id = @f", ("@f", fb));
            var browser = Admin();

            string list = browser.Get("/Domain/Filebox/FileboxList.aspx?value=" + dm);
            Assert.Contains("<font color='red'>0.9/1.0 GB (87.9%)</font>", list);
            DeleteRow(browser, ">Manuals<");
            // Deleting the filebox removes its file rows as well as the filebox itself.
            Assert.Equal(0, Count("SELECT COUNT(*) FROM McFileBoxFile WHERE fb_id = @id", fb));
            Assert.Equal(0, Count("SELECT COUNT(*) FROM McRsFileBox WHERE fb_id = @id", fb));
        }

        [Fact]
        public void MailingListsTakeMembersAndRefuseAnAccountInUse()
        {
            Guid dm = NewDomain("w5ml.example");
            // No LDAP directory (another test may have set one on the shared database).
            db.Execute("UPDATE McGlobalConfig SET gc_attrvalue = '' WHERE gc_attrname = 'LdapHost'");
            var browser = Admin();
            browser.Get("/Domain/Mailing/MailingList.aspx?value=" + dm);
            browser.Get("/Domain/Mailing/MailingConfig.aspx?new=true&domain=" + dm);
            // An outside address is entered in mixed case; it is stored in lower case.
            browser.Post(("EmailTextBox", "Ann@Partner.example"), ("EmailAddButton", "Add"));
            // A domain user is added from the list box by the address.
            browser.Post(("UserListBox", "boss@w5ml.example"), ("UserAddButton", "Add"));
            browser.Post(("UserTextBox", "team"), ("NameTextBox", "Team"), ("OnlyAuthCheckBox", "on"), ("ApplyButton", "Apply"));
            Assert.Equal("/Domain/Mailing/MailingList.aspx", browser.Url);
            // The list page joins members with ", ", while the column stores each member followed
            // by ";".
            Assert.Contains(">ann@partner.example, boss@w5ml.example<", browser.Page);
            Assert.Equal("ann@partner.example;boss@w5ml.example;", db.Scalar("SELECT ml_list FROM McMailingList WHERE dm_id = @id", ("@id", dm)));
            // With OnlyAuthCheckBox on, ml_flag is 1.
            Assert.Equal(1, Count("SELECT ml_flag FROM McMailingList WHERE dm_id = @id", dm));

            // "team" is refused because the list just created uses it, and "boss" because a user
            // already has it.
            foreach (string taken in new[] { "team", "boss" })
            {
                browser.Get("/Domain/Mailing/MailingConfig.aspx?new=true&domain=" + dm);
                Assert.Contains("the account is in use", browser.Post(("UserTextBox", taken), ("ApplyButton", "Apply")));
            }
            browser.Get("/Domain/Mailing/MailingConfig.aspx?new=true&domain=" + dm);
            // An account with a space is refused, and none of the refused attempts adds a row.
            Assert.Contains("The account may hold", browser.Post(("UserTextBox", "a b"), ("ApplyButton", "Apply")));
            Assert.Equal(1, Count("SELECT COUNT(*) FROM McMailingList WHERE dm_id = @id", dm));

            browser.Get("/Domain/Mailing/MailingList.aspx?value=" + dm);
            // The mailing list is found by its account name, "team".
            DeleteRow(browser, ">team<");
            Assert.Equal(0, Count("SELECT COUNT(*) FROM McMailingList WHERE dm_id = @id", dm));
        }

        [Fact]
        public void FiltersAndSpamSettingsShareTheDomainsFlags()
        {
            Guid dm = NewDomain("w5spam.example");
            var browser = Admin();
            browser.Get("/Domain/FilterConfig.aspx?value=" + dm);
            browser.Post(("SubjectFilterPage$WordTextBox", "casino"), ("SubjectFilterPage$AddButton", "Add"));
            browser.Post(("SubjectFilterPage$WordTextBox", "lottery"), ("SubjectFilterPage$AddButton", "Add"));
            // The page answers a successful save with the OptionChangeApplied(); script call.
            Assert.Contains("OptionChangeApplied();", browser.Post(("SubjectFilterPage$ApplyCheckBox", "on"), ("SizeCheckBox", "on"), ("SizeTextBox", "1024"), ("ApplyButton", "Apply")));
            // Subject words are stored in the order they were added, each followed by ";".
            Assert.Equal("casino;lottery;", db.Scalar("SELECT dms_subjectFilter FROM McDomainSpam WHERE dm_id = @id", ("@id", dm)));

            browser.Get("/Domain/SpamConfig.aspx?value=" + dm);
            // The RBL host is stored in lower case with a ",T" suffix.
            browser.Post(("RblTextBox", "ZEN.spamhaus.org"), ("RblAddButton", "Add"));
            browser.Post(("SpamExTextBox", "10.0.0.1"), ("SpamExTagTextBox", "office"), ("SpamExAddButton", "Add"));
            // Adding gmail.com shows a notice about a public mail service, yet the row is stored,
            // as the count of one for gmail.com below shows.
            Assert.Contains("public mail service", browser.Post(("SpamExDomainTextBox", "gmail.com"), ("SpamExDomainAddButton", "Add")));
            browser.Post(("RcptToCheckBox", "on"), ("RcptToTextBox", "50"), ("SnApplyCheckBox", "on"), ("ApplyButton", "Apply"));
            // Saved again as loaded, nothing doubles.
            browser.Get("/Domain/SpamConfig.aspx?value=" + dm);
            // This second save posts only Apply, so the values come from the loaded page; the
            // checks below show that no RBL or exception row is stored twice.
            Assert.Contains("OptionChangeApplied();", browser.Post(("ApplyButton", "Apply")));

            int flag = Count("SELECT dms_flag FROM McDomainSpam WHERE dm_id = @id", dm);
            // The expected flags combine RcptToValid with the raw bits 0x2000 and 0x20000.
            Assert.Equal((int)(Mcsp.SpamFilterFlag.RcptToValid | (Mcsp.SpamFilterFlag)(0x2000 | 0x20000)), flag);
            Assert.Equal("zen.spamhaus.org,T;", db.Scalar("SELECT dms_Rbls FROM McDomainSpam WHERE dm_id = @id", ("@id", dm)));
            Assert.Equal(1, Count("SELECT COUNT(*) FROM McDomainSpamExcept WHERE dm_id = @id AND ex_tag = 'office'", dm));
            Assert.Equal(1, Count("SELECT COUNT(*) FROM McDomainSpamExcept2 WHERE dm_id = @id AND ex_domain = 'gmail.com'", dm));
            // Turning the spam notice on stores a row with dmn_apply 1, dmn_week 62 and 168 in
            // dmn_linkvalidhour.
            Assert.Equal(168, Count("SELECT dmn_linkvalidhour FROM McDomainSpamNotify WHERE dm_id = @id AND dmn_apply = 1 AND dmn_week = 62", dm));
        }

        [Fact]
        public void DomainAdminWorksInTheOwnDomainOnly()
        {
            Guid own = NewDomain("w5own.example"), other = NewDomain("w5other.example");
            Guid mb, ab, cal, board;
            using (var conn = db.Open())
            {
                // The other domain's resources are written straight to the database so that boss
                // never had any access to them.
                mb = Mcsp.McRsMailboxInsert(conn, null, other, "Secret", "", 2, 0);
                ab = Mcsp.McRsAddressBookInsert(conn, null, other, "Secret book", "", 2);
                cal = Mcsp.McRsCalendarInsert(conn, null, other, "Secret dates", "", 2);
                board = Mcsp.McRsBoardInsert2(conn, null, other, "", "Secret news", "", (int)Mcsp.RsType.BOARD, 0, 0, 1);
                Mcsp.McMailingListInsert(conn, other, "secretlist", "Secret list", "", 0);
            }
            // The mailing list id is read back, since that insert does not return it.
            Guid ml = (Guid)db.Scalar("SELECT ml_id FROM McMailingList WHERE dm_id = @d", ("@d", other));
            var boss = Admin("boss@w5own.example", "pw");

            Assert.DoesNotContain(">Secret<", boss.Get("/Domain/Mailbox/MailboxList.aspx?value=" + other));
            boss.Get("/Domain/Mailbox/MailboxConfig.aspx?new=true&domain=" + other);
            // For another domain, the new-mailbox form still loads but with Apply disabled.
            Assert.Matches("name=\"ApplyButton\"[^>]*disabled", boss.Page);
            Assert.Matches("name=\"ApplyButton\"[^>]*disabled", boss.Get("/Domain/FilterConfig.aspx?value=" + other));
            // Nor another domain's resource under his own domain's id.
            foreach (string form in new[] { $"Mailbox/MailboxConfig.aspx?id={mb}", $"Addrbook/AddrbookConfig.aspx?id={ab}", $"Calendar/CalendarConfig.aspx?id={cal}", $"Board/BoardConfig.aspx?id={board}", $"Mailing/MailingConfig.aspx?mailing={ml}" })
            {
                // Each form is opened with boss's own domain id but another domain's resource id;
                // the resource name must not appear and saving stays disabled.
                Assert.DoesNotContain("Secret", boss.Get($"/Domain/{form}&domain={own}"));
                Assert.Matches("name=\"ApplyButton\"[^>]*disabled", boss.Page);
            }

            boss.Get("/Domain/Mailbox/MailboxConfig.aspx?new=true&domain=" + own);
            // In his own domain, boss can save, and ShowOrder 0 is accepted.
            boss.Post(("NameTextBox", "Desk"), ("ShowOrder", "0"), ("ApplyButton", "Apply"));
            Assert.Contains(">Desk<", boss.Page);
        }
    }
}
