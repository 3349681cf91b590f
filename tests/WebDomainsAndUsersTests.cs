/*
 * These xUnit tests drive the web console's domain, user and system-administrator screens through
 * logged-on sessions, then check both the returned HTML and the shared database. A test usually
 * loads a page with Get and then sends Post, which takes no address and so posts back the page
 * last loaded. NewDomain builds a domain whose "boss" is made a domain administrator, and As logs
 * a session on. Option, Field and RowTarget pull option values, field names and postback targets
 * out of the HTML. Each test works in its own domain name, so tests running against the same
 * database keep their rows apart.
 */
using System;
using System.Data;
using System.Text.RegularExpressions;
using TORVINIA.MailCarrier.StgBase;
using Xunit;

namespace Backend.Tests
{
    /// <summary>Domains, users and system administrators, through the running console.</summary>
    public class WebDomainsAndUsersTests : IClassFixture<WebConsole>
    {
        /// <summary>
        /// xUnit creates this console once for the class and hands it to the constructor; every
        /// session in the tests is built on it.
        /// </summary>
        readonly WebConsole console;
        /// <summary>
        /// The same database the console uses: rows inserted here are seen by the pages, and rows
        /// the pages write are read back here.
        /// </summary>
        readonly Database db = Database.Shared;

        public WebDomainsAndUsersTests(WebConsole console)
        {
            this.console = console;
        }

        /// <summary>A domain with the domain administrator "boss" and the user "clerk" (password "pw").</summary>
        Guid NewDomain(string name, out Guid clerk)
        {
            // Both users are created through Domains helpers; at this point boss is an ordinary
            // user like clerk.
            Guid dmId = Domains.NewDomain(name), boss = Domains.NewUser(dmId, "boss", "Boss");
            clerk = Domains.NewUser(dmId, "clerk", "Clerk");
            // Boss becomes a domain administrator only by joining the domain's access group whose
            // ag_type is DomainAdmin; the group's id is looked up among the domain's groups, not
            // assumed.
            using (var conn = db.Open())
                foreach (DataRow group in Mcsp.McAccessGroupSelectByDomain(conn, dmId).Tables[0].Rows)
                    if ((int)group["ag_type"] == (int)Mcsp.AccessGroupType.DomainAdmin)
                        Mcsp.McAccessGroupUserInsert(conn, null, (Guid)group["ag_id"], boss);
            return dmId;
        }

        /// <summary>
        /// Returns a fresh session already past the logon, so each caller gets its own signed-on
        /// browser; "sa"/"admin" is the system administrator used throughout.
        /// </summary>
        WebConsole.Session As(string user, string password = "pw")
        {
            var browser = new WebConsole.Session(console);
            browser.LogOn(user, password);
            return browser;
        }

        /// <summary>
        /// Finds the first option whose visible text begins with the given text and returns its
        /// value attribute. For example, with &lt;option value="7f3a"&gt;clerk
        /// (Clerk)&lt;/option&gt; and text "clerk (Clerk)", it returns "7f3a". When nothing
        /// matches, the failed group's Value is "", so an empty value gets posted.
        /// </summary>
        static string Option(string page, string text)
        {
            return Regex.Match(page, "<option[^>]*value=\"([^\"]+)\"[^>]*>" + Regex.Escape(text)).Groups[1].Value;
        }

        [Fact]
        public void PasswordPolicyIsSavedAndFlagsWeakPasswords()
        {
            var sa = As("sa", "admin");
            // The Get is needed first, because the following Post sends its fields to this page.
            sa.Get("/Domain/PasswordPolicy.aspx");
            // The OptionChangeApplied(); script in the reply marks a successful Apply, and the
            // minimum length is stored in McGlobalConfig under PwdMinLength.
            Assert.Contains("OptionChangeApplied();", sa.Post(("MinLenTextBox", "10"), ("MaxAgeTextBox", "30"), ("MatchCountDropDownList", "3"), ("ApplyButton", "Apply")));
            Assert.Equal("10", db.Scalar("SELECT gc_attrvalue FROM McGlobalConfig WHERE gc_attrname = 'PwdMinLength'"));
            // Reloading shows the saved maximum age, so the value was kept and not only echoed
            // back.
            Assert.Contains("value=\"30\"", sa.Get("/Domain/PasswordPolicy.aspx"));

            // A domain administrator sees it but cannot change it.
            NewDomain("w2policy.example", out _);
            // The boss of a new domain gets the same page with its controls rendered disabled.
            Assert.Contains("disabled", As("boss@w2policy.example").Get("/Domain/PasswordPolicy.aspx"));
        }

        [Fact]
        public void RetiredUsersAreDeletedOrRefusedBackWhenTheirAccountIsTaken()
        {
            Guid dmId = NewDomain("w2restore.example", out Guid clerk);
            Guid temp = Domains.NewUser(dmId, "temp", "Temp");
            using (var conn = db.Open())
            {
                Mcsp.McDomainUserTobeDeleted(conn, clerk);
                Mcsp.McDomainUserTobeDeleted(conn, temp);
            }
            var sa = As("sa", "admin");
            // The restore page lists retired accounts as "userId (name)".
            string page = sa.Get("/Domain/User/UserRestore.aspx?domain=" + dmId);
            Assert.Contains("clerk (Clerk)", page);

            // A list of several choices posts none when none is selected.
            Assert.Contains("Select the accounts to delete.", sa.Post(("AccountListBox", null), ("RemoveButton", "Delete now")));
            // Deleting temp removes both its user row and every mailbox it owns, which the two
            // counts below check.
            sa.Post(("AccountListBox", temp.ToString()), ("RemoveButton", "Delete now"));
            Assert.Equal(0, (int)db.Scalar("SELECT COUNT(*) FROM McDomainUser WHERE du_id = @id", ("@id", temp)));
            Assert.Equal(0, (int)db.Scalar("SELECT COUNT(*) FROM McRsMailbox WHERE mb_ownerId = @id", ("@id", temp)));

            // The account was taken again meanwhile: restoring it is refused.
            Domains.NewUser(dmId, "clerk", "Clerk 2");
            // A new "clerk" now holds the name, so restoring the old one is refused and its row
            // keeps the prefixed id.
            sa.Post(("AccountListBox", clerk.ToString()), ("RecoverButton", "Restore"));
            Assert.Contains("An account could not be restored: the domain has an account of that name.", sa.Page);
            Assert.Equal("***DEL***clerk", db.Scalar("SELECT du_userId FROM McDomainUser WHERE du_id = @id", ("@id", clerk)));
        }

        /// <summary>
        /// Counts the domain's McDomainUser rows; right after NewDomain this is 2 (boss and clerk).
        /// </summary>
        int Users(Guid dmId)
        {
            return (int)db.Scalar("SELECT COUNT(*) FROM McDomainUser WHERE dm_id = @dm", ("@dm", dmId));
        }

        [Fact]
        public void NewUserIsRefusedByTheLicence()
        {
            Guid dmId = NewDomain("w2licence.example", out Guid clerk);
            var sa = As("sa", "admin");

            // The form for a new user already carries the licence message, and its Apply button is
            // rendered disabled.
            string form = sa.Get($"/Domain/User/UserConfig.aspx?newuser=true&domain={dmId}&page=0");
            Assert.Contains("The licence does not allow more users.", form);
            Assert.Matches("name=\"ApplyButton\"[^>]*disabled", form);
            // A forged click of the disabled button is refused (event validation).
            Assert.ThrowsAny<Exception>(() => sa.Post(("UserTextBox", "newbie"), ("NameTextBox", "Newbie"), ("PwdTextBox1", "Secret12!"), ("ApplyButton", "Apply")));
            // Still only boss and clerk, so no user was added by the forged post.
            Assert.Equal(2, Users(dmId));

            // An existing user's form shows the user, and is refused the same way.
            form = sa.Get($"/Domain/User/UserConfig.aspx?user={clerk}&domain={dmId}&page=0");
            // Even when editing an existing user, the licence message appears and the user's own
            // id is filled in.
            Assert.Contains("value=\"clerk\"", form);
            Assert.Contains("The licence does not allow more users.", form);
        }

        [Fact]
        public void UserInfoIsSaved()
        {
            Guid dmId = NewDomain("w2info.example", out Guid clerk);
            // Clerk's own domain administrator edits clerk's info.
            var boss = As("boss@w2info.example");
            // No info row yet: the form shows the user's name, and Apply keeps it.
            Assert.Contains("value=\"Clerk\"", boss.Get($"/Domain/User/UserInfo.aspx?user={clerk}&domain={dmId}&list=false"));
            // JobCompany goes to McDomainUserInfo, while the display name kept in the form is
            // written back unchanged to McDomainUser.
            boss.Post(("JobCompanyTextBox", "Daily Planet"), ("ApplyButton", "Apply"));
            Assert.Equal("Daily Planet", db.Scalar("SELECT du_job_company FROM McDomainUserInfo WHERE du_id = @id", ("@id", clerk)));
            Assert.Equal("Clerk", db.Scalar("SELECT du_name FROM McDomainUser WHERE du_id = @id", ("@id", clerk)));
            // The display name is stored in McDomainUser.du_name, not in the info table.
            boss.Post(("DispNameTextBox", "Clerk Kent"), ("ApplyButton", "Apply"));
            Assert.Equal("Clerk Kent", db.Scalar("SELECT du_name FROM McDomainUser WHERE du_id = @id", ("@id", clerk)));
            // Reloading without list=false still shows the saved company.
            Assert.Contains("value=\"Daily Planet\"", boss.Get($"/Domain/User/UserInfo.aspx?user={clerk}&domain={dmId}"));

            // A picture chosen in the picture editor (uploaded, then saved into WebTemp) and applied.
            boss.Page = WebMailerSettingsTests.PostFile(boss, boss.Get("/User/SelectImage.aspx"), console.BaseUrl + "/User/SelectImage.aspx", "AsyncUpload", "dot.gif", WebMailerSettingsTests.Gif);
            // Posting the event "Save" to ImageEditor returns markup whose data-argument holds the
            // saved file's name under WebTemp; that name is what gets applied.
            string picture = Regex.Match(boss.Post(("__EVENTTARGET", "ImageEditor"), ("__EVENTARGUMENT", "Save")), "data-argument=\"([^\"]+)\"").Groups[1].Value;
            // Reloads the info page so the next Post goes to it and not to the picture editor.
            boss.Get($"/Domain/User/UserInfo.aspx?user={clerk}&domain={dmId}&list=false");
            boss.Post(("ImageIDHiddenField", picture), ("ApplyButton", "Apply"));
            // Open fetches the photo handler link, which is relative to /Domain/User/, taken from
            // the reloaded page.
            var photo = boss.Open(Regex.Match(boss.Get($"/Domain/User/UserInfo.aspx?user={clerk}&domain={dmId}"), "src=\"(UserIDPhotoHandler\\.ashx\\?IDPhoto=[^\"]+)").Groups[1].Value);
            // The handler serves the photo as image/jpeg.
            Assert.Equal("image/jpeg", photo.Content.Headers.ContentType.MediaType);
            // "../../WebTemp/" from /Domain/User/ resolves to /WebTemp/; the served photo has the
            // same bytes as the uploaded temp file.
            Assert.Equal(boss.Open("../../WebTemp/" + picture).Content.ReadAsByteArrayAsync().Result, photo.Content.ReadAsByteArrayAsync().Result);
        }

        [Fact]
        public void MailIsSentIntoTheUsersInboxes()
        {
            Guid dmId = NewDomain("w2mail.example", out Guid clerk);
            var sa = As("sa", "admin");
            string page = sa.Get("/Domain/User/SendMail.aspx?domain=" + dmId);
            // The sender field defaults to postmaster at the chosen domain.
            Assert.Contains("value=\"postmaster@w2mail.example\"", page);
            // Each Post moves one user from the domain list into the recipients; the option values
            // come from the page first loaded, not from the reply.
            sa.Post(("UserListBox", Option(page, "clerk (Clerk)")), ("AddButton", ">"));
            sa.Post(("UserListBox", Option(page, "boss (Boss)")), ("AddButton", ">"));
            // An inline image goes to every recipient.
            string png = "iVBORw0KGgoAAAANSUhEUgAAAAEAAAABCAYAAAAfFcSJAAAADUlEQVR42mNkYPhfDwAChwGA60e6kgAAAABJRU5ErkJggg==";
            // The editor's HTML is posted URI-escaped, and it carries an inline data: image.
            sa.Post(("SubjectTextBox", "Welcome"), ("MsgEditor", Uri.EscapeDataString("<p>Hello <b>all</b><img src=\"data:image/png;base64," + png + "\"></p>")), ("SendButton", "Send"));
            // Two mailboxes: clerk and boss, the two recipients added.
            Assert.Contains("The mail was put into 2 mailboxes.", sa.Page);
            // Clerk's inbox is the McRsMailbox row named mcInbox that clerk owns, and it now holds
            // a message with the subject.
            Assert.Equal("Welcome", db.Scalar("SELECT m.mm_subject FROM McMailboxMsg m INNER JOIN McRsMailbox b ON m.mb_id = b.mb_id WHERE b.mb_ownerId = @id AND b.mb_name = 'mcInbox'", ("@id", clerk)));
        }

        /// <summary>The full name of the form field whose id ends so (controls inside a grid's rows).</summary>
        static string Field(string page, string id)
        {
            // Matches a name attribute whose value is the id, optionally led by a naming-container
            // path ending in '$'. Substring(6) drops the leading name=" and TrimEnd drops the
            // closing quote. For example, name="DomainGrid$ctl02$DomainTextBox" gives
            // DomainGrid$ctl02$DomainTextBox. The id is not escaped, and with no match
            // Substring(6) on "" throws ArgumentOutOfRangeException.
            return Regex.Match(page, "name=\"([^\"]*\\$)?" + id + "\"").Value.Substring(6).TrimEnd('"');
        }

        /// <summary>The postback target of the grid row holding the text (its first command link).</summary>
        static string RowTarget(string page, string text)
        {
            // The tempered pattern (?:(?!</tr>).)* stops the match from crossing a </tr>, so it
            // keeps to the one row that holds the text; Singleline lets a row span lines.
            string row = Regex.Match(page, "<tr[^>]*>(?:(?!</tr>).)*" + Regex.Escape(text) + "(?:(?!</tr>).)*</tr>", RegexOptions.Singleline).Value;
            // The target is inside an HTML-encoded quote (&#39;), and the first __doPostBack in
            // the row wins; with none, the result is "".
            return Regex.Match(row, "__doPostBack\\(&#39;([^&]*)&#39;").Groups[1].Value;
        }

        [Fact]
        public void DomainsAreAddedRefusedTwiceAndDeletedWithWhatTheyHold()
        {
            var sa = As("sa", "admin");
            sa.Get("/Domain/DomainList.aspx");
            // Posting the grid's InitInsertButton as event target opens the insert row, and the
            // returned form names its fields.
            string form = sa.Post(("__EVENTTARGET", "DomainGrid$CommandTop$InitInsertButton"));
            // The field names come from Field, because the grid prefixes its controls; the domain
            // is typed with capitals.
            sa.Post((Field(form, "DomainTextBox"), "W2New.Example"), (Field(form, "DescTextBox"), "new one"), (Field(form, "InsertButton"), "Add"));
            // It is stored lower-cased, which is why the query looks for w2new.example.
            Assert.Equal("new one", db.Scalar("SELECT dm_desc FROM McDomain WHERE dm_name = 'w2new.example'"));
            Assert.Contains("RefreshMainTree()", sa.Page);
            Assert.Contains("w2new.example", sa.Page);

            // The same name a second time (already lower-case) is answered with
            // ShowErrorDupDomain(), and the count stays 1.
            form = sa.Post(("__EVENTTARGET", "DomainGrid$CommandTop$InitInsertButton"));
            sa.Post((Field(form, "DomainTextBox"), "w2new.example"), (Field(form, "DescTextBox"), "twice"), (Field(form, "InsertButton"), "Add"));
            Assert.Contains("ShowErrorDupDomain()", sa.Page);
            Assert.Equal(1, (int)db.Scalar("SELECT COUNT(*) FROM McDomain WHERE dm_name = 'w2new.example'"));

            Guid dmId = NewDomain("w2gone.example", out Guid clerk);
            string list = sa.Get("/Domain/DomainList.aspx");
            // Here the row's first command link deletes the domain.
            sa.Post(("__EVENTTARGET", RowTarget(list, "w2gone.example")));
            // Deletion cascades: the domain, its users, its access groups and clerk's mailboxes
            // are gone, while w2new.example is untouched.
            Assert.Equal(0, (int)db.Scalar("SELECT COUNT(*) FROM McDomain WHERE dm_id = @dm", ("@dm", dmId)));
            Assert.Equal(0, Users(dmId));
            Assert.Equal(0, (int)db.Scalar("SELECT COUNT(*) FROM McAccessGroup WHERE dm_id = @dm", ("@dm", dmId)));
            Assert.Equal(0, (int)db.Scalar("SELECT COUNT(*) FROM McRsMailbox WHERE mb_ownerId = @id", ("@id", clerk)));
            Assert.Equal(1, (int)db.Scalar("SELECT COUNT(*) FROM McDomain WHERE dm_name = 'w2new.example'"));

            // A domain administrator gets no list.
            NewDomain("w2own.example", out _);
            // The domain administrator's page has no grid at all.
            Assert.DoesNotContain("DomainGrid", As("boss@w2own.example").Get("/Domain/DomainList.aspx"));
        }

        [Fact]
        public void SystemAdministratorsAreListedAndDeletedButSa()
        {
            // A second administrator is written straight into the table, with a password the test
            // never uses.
            db.Execute("INSERT INTO McSystemAdmin (sa_id, sa_pwd, sa_name) VALUES ('w2ops', 'x', 'Operator')");
            var sa = As("sa", "admin");
            string list = sa.Get("/SysAdmin/AdminList.aspx");
            Assert.Contains(">Operator<", list);
            // The row shown as "System administrator" has no image button, so no delete is offered
            // for it.
            Assert.DoesNotContain("type=\"image\"", Regex.Match(list, "<tr[^>]*>(?:(?!</tr>).)*>System administrator<.*?</tr>", RegexOptions.Singleline).Value);
            // Takes the name of the image button in Operator's row.
            string delete = Regex.Match(Regex.Match(list, "<tr[^>]*>(?:(?!</tr>).)*>Operator<.*?</tr>", RegexOptions.Singleline).Value, "type=\"image\" name=\"([^\"]*)\"").Groups[1].Value;
            // An image button posts the click's coordinates as name.x and name.y, which is how the
            // server sees the click.
            sa.Post((delete + ".x", "1"), (delete + ".y", "1"));
            Assert.Equal(0, (int)db.Scalar("SELECT COUNT(*) FROM McSystemAdmin WHERE sa_id = 'w2ops'"));
            // The deletion is logged in McAdminAccessLog with the id in its description.
            Assert.Equal(1, (int)db.Scalar("SELECT COUNT(*) FROM McAdminAccessLog WHERE al_desc LIKE '%w2ops%'"));

            // Anyone else is sent to AdminInfo.aspx, his own account: a domain administrator has no row there.
            db.Execute("INSERT INTO McSystemAdmin (sa_id, sa_pwd, sa_name) VALUES ('w2ops2', 'opspw', 'Night operator')");
            // Another system administrator, this time with a password it can log on with.
            var ops = As("w2ops2", "opspw");
            string info = ops.Get("/SysAdmin/AdminList.aspx");
            Assert.EndsWith("/SysAdmin/AdminInfo.aspx", ops.Url);
            // The info page shows id, name and today's date in M/d/yyyy followed by a space, with
            // the rest of the timestamp after it.
            Assert.Matches(new Regex(">w2ops2<.*>Night operator<.*>" + DateTime.Today.ToString("M/d/yyyy", System.Globalization.CultureInfo.InvariantCulture) + " ", RegexOptions.Singleline), info);
            NewDomain("w2admins.example", out _);
            var boss = As("boss@w2admins.example");
            // A domain administrator is redirected as well and sees his own log-on name.
            Assert.Contains(">boss@w2admins.example<", boss.Get("/SysAdmin/AdminList.aspx"));
            Assert.EndsWith("/SysAdmin/AdminInfo.aspx", boss.Url);
        }

        [Fact]
        public void UserListSearchesFlagsWeakPasswordsAndRetiresUsers()
        {
            Guid dmId = NewDomain("w2list.example", out Guid clerk);
            using (var conn = db.Open())
            {
                // Two users are inserted directly with their passwords as given; only the password
                // differs between them.
                Mcsp.McDomainUserInsert(conn, null, dmId, "strong", "Strong", "Str0ng-Passw0rd", 1, 0, "", 1 << 20, 0, 15, 1 << 20);
                Mcsp.McDomainUserInsert(conn, null, dmId, "weak", "Weak", "pw", 1, 0, "", 1 << 20, 0, 15, 1 << 20);
            }
            var sa = As("sa", "admin");
            sa.Get("/Domain/PasswordPolicy.aspx");
            // Sets a policy of at least 8 characters with 3 character kinds required; the test
            // expects "pw" to fail it and "Str0ng-Passw0rd" to pass.
            sa.Post(("MinLenTextBox", "8"), ("MaxAgeTextBox", "90"), ("MatchCountDropDownList", "3"), ("ApplyButton", "Apply"));

            // The domain is chosen by the value query parameter.
            string list = sa.Get("/Domain/User/UserList.aspx?value=" + dmId);
            Assert.Contains(">clerk</a>", list);
            // The search matches inside the id: "ler" finds clerk but not boss.
            list = sa.Post(("UserIdTextBox", "ler"), ("ApplyButton", "Search"));
            Assert.Contains(">clerk</a>", list);
            Assert.DoesNotContain(">boss</a>", list);
            // NoComplexCheckBox lists only users whose password fails the policy.
            list = sa.Post(("UserIdTextBox", ""), ("NoComplexCheckBox", "on"), ("ApplyButton", "Search"));
            Assert.Contains(">weak</a>", list);
            Assert.DoesNotContain(">strong</a>", list);

            // Deleting retires the account: UserRestore lists it and brings it back.
            list = sa.Post(("NoComplexCheckBox", null), ("ApplyButton", "Search"));
            // The row's link retires clerk: the account is renamed with the prefix and drops out
            // of the list.
            sa.Post(("__EVENTTARGET", RowTarget(list, ">clerk</a>")));
            Assert.Equal("***DEL***clerk", db.Scalar("SELECT du_userId FROM McDomainUser WHERE du_id = @id", ("@id", clerk)));
            Assert.DoesNotContain(">clerk</a>", sa.Page);
            sa.Get("/Domain/User/UserRestore.aspx?domain=" + dmId);
            // Restoring redirects to UserList.aspx, where clerk is listed again.
            sa.Post(("AccountListBox", clerk.ToString()), ("RecoverButton", "Restore"));
            Assert.Equal("/Domain/User/UserList.aspx", sa.Url);
            Assert.Contains(">clerk</a>", sa.Page);
        }

        [Fact]
        public void DomainAdministratorIsKeptOutOfAnotherDomainsUsers()
        {
            // Two domains, each with its own boss and clerk; only the clerk of the other domain is
            // kept.
            Guid own = NewDomain("w2mine.example", out _), other = NewDomain("w2theirs.example", out Guid clerk);
            var boss = As("boss@w2mine.example");
            // His own domain's clerk is listed, which shows the list itself works for him.
            Assert.Contains(">clerk</a>", boss.Get("/Domain/User/UserList.aspx?value=" + own));

            // The other domain's list hides its users and disables New.
            string list = boss.Get("/Domain/User/UserList.aspx?value=" + other);
            Assert.DoesNotContain(">clerk</a>", list);
            Assert.Matches("name=\"NewButton\"[^>]*disabled", list);
            Assert.DoesNotContain("clerk (Clerk)", boss.Get("/Domain/User/UserRestore.aspx?domain=" + other));
            // The other domain's user info opens with Apply disabled.
            Assert.Matches("name=\"ApplyButton\"[^>]*disabled", boss.Get($"/Domain/User/UserInfo.aspx?user={clerk}&domain={other}"));
            // Nor another domain's user under his own domain's id.
            db.Execute("UPDATE McDomainUser SET du_name = 'Theirs' WHERE du_id = @id", ("@id", clerk));
            // The rename would show up if the page loaded the other user under his own domain's
            // id; it must not, and Apply stays disabled.
            Assert.DoesNotContain("Theirs", boss.Get($"/Domain/User/UserInfo.aspx?user={clerk}&domain={own}"));
            Assert.Matches("name=\"ApplyButton\"[^>]*disabled", boss.Page);
            Assert.DoesNotContain("Theirs", boss.Get($"/Domain/User/UserConfig.aspx?user={clerk}&domain={own}"));
            // The send-mail page of the other domain does not offer its users as recipients.
            Assert.DoesNotContain("clerk (Clerk)", boss.Get("/Domain/User/SendMail.aspx?domain=" + other));
        }
    }
}
