/*
 * Exercises the console's settings pages end to end. Each test logs on as sa in its own
 * WebConsole.Session and drives postbacks and AJAX requests by posting form fields. It then checks
 * both the page that comes back and the rows read through Database.Shared. The helpers pull
 * postback targets, input names and links out of the rendered HTML with regular expressions, so
 * the tests rely on that markup. PostFile uses the session's own HttpClient for multipart uploads,
 * carrying the session's cookies and the hidden fields of the page fetched last. All tests share
 * one console fixture and one database, and some counts assume no earlier matching rows.
 */
using System;
using System.Net;
using System.Net.Http;
using System.Reflection;
using System.Text;
using System.Text.RegularExpressions;
using Xunit;

namespace Backend.Tests
{
    /// <summary>The Mailer's login users, address books, templates, media and system settings, through the running console.</summary>
    public class WebMailerSettingsTests : IClassFixture<WebConsole>
    {
        /// <summary>
        /// The running console, created once by xUnit for the whole class through IClassFixture;
        /// the upload URLs are built from its BaseUrl.
        /// </summary>
        readonly WebConsole console;
        /// <summary>
        /// The same Database.Shared instance the other test classes use, so rows one test leaves
        /// behind can be seen by the others.
        /// </summary>
        readonly Database db = Database.Shared;

        /// <summary>
        /// xUnit passes in the class fixture; every test of this class gets the same instance.
        /// </summary>
        public WebMailerSettingsTests(WebConsole console)
        {
            this.console = console;
        }

        /// <summary>sa, with its Mailer login user, after the Mailer's tree has been opened.</summary>
        WebConsole.Session Mailer()
        {
            // A fresh session per call, so no cookies or page state carry over from one test to
            // the next.
            var browser = new WebConsole.Session(console);
            browser.LogOn("sa", "admin");
            browser.Get("/Navigator/Navigator.aspx");
            return browser;
        }

        /// <summary>
        /// Pairs a command with __EVENTARGUMENT; callers add __EVENTTARGET naming the page's AJAX
        /// manager, e.g. Ajax("InsertLoginUser") posts ("__EVENTARGUMENT", "InsertLoginUser").
        /// </summary>
        static (string, string) Ajax(string command) => ("__EVENTARGUMENT", command);

        [Fact]
        public void LoginUsersAreAddedEditedListedAndDeleted()
        {
            var browser = Mailer();
            browser.Get("/LoginUser/LoginUserEdit.aspx");
            // The insert answers with a script calling AjaxCallback(true) on success and
            // AjaxCallback(false) on refusal, as the next insert shows.
            browser.Post(("__EVENTTARGET", "RadAjaxManager"), Ajax("InsertLoginUser"), ("LoginUserNameTextBox", "mailer1"), ("LoginUserPwdTextBox", "pw"), ("LoginUserDescTextBox", "first"));
            Assert.Contains("AjaxCallback(true)", browser.Page);
            // The cast throws if no row matches, so this also checks that the new user was stored
            // with type 2 and status 1.
            Guid id = (Guid)db.Scalar("SELECT lu_id FROM LoginUser WHERE lu_name = 'mailer1' AND lu_type = 2 AND lu_status = 1");
            // Adding a login user also makes a CampaignTree entry of the same name.
            Assert.Equal(1, db.Scalar("SELECT COUNT(*) FROM CampaignTree WHERE ct_name = 'mailer1'"));

            // A taken name is refused.
            browser.Get("/LoginUser/LoginUserEdit.aspx");
            browser.Post(("__EVENTTARGET", "RadAjaxManager"), Ajax("InsertLoginUser"), ("LoginUserNameTextBox", "mailer1"));
            // The refusal leaves the count at one, checked below.
            Assert.Contains("AjaxCallback(false)", browser.Page);
            Assert.Equal(1, db.Scalar("SELECT COUNT(*) FROM LoginUser WHERE lu_name = 'mailer1'"));

            // In edit mode the form is prefilled with the stored description; the post below
            // changes the description and sets the type to 1.
            browser.Get("/LoginUser/LoginUserEdit.aspx?mode=edit&loginUser=" + id);
            Assert.Contains("value=\"first\"", browser.Page);
            browser.Post(("__EVENTTARGET", "RadAjaxManager"), Ajax("InsertLoginUser"), ("LoginUserDescTextBox", "second"), ("TypeDropDownList", "1"));
            Assert.Equal("second", db.Scalar("SELECT lu_desc FROM LoginUser WHERE lu_id = @id AND lu_type = 1", ("@id", id)));

            string list = browser.Get("/LoginUser/Default.aspx");
            Assert.Contains("EditLoginUser('" + id + "')", list);
            // Singleline lets .*? run across lines, so this takes the first name attribute after
            // the user's edit link, which is the row's delete button.
            string delete = Regex.Match(list, "EditLoginUser\\('" + id + "'\\).*?name=\"([^\"]+)\"", RegexOptions.Singleline).Groups[1].Value;
            // The delete control is submitted as an image input, which posts its click coordinates
            // as name.x and name.y.
            browser.Post((delete + ".x", "1"), (delete + ".y", "1"));
            Assert.Equal(0, db.Scalar("SELECT COUNT(*) FROM LoginUser WHERE lu_id = @id", ("@id", id)));
        }

        /// <summary>
        /// One SmtpConfig attribute by name; the cast passes a missing row through as null.
        /// </summary>
        string Config(string name) => (string)db.Scalar("SELECT s_attr_value FROM SmtpConfig WHERE s_attr_name = @n", ("@n", name));

        /// <summary>The name of the input in the row of this grid that shows the text.</summary>
        static string RowInput(string page, string grid, string text) =>
            Regex.Match(page, "<input[^>]*name=\"(" + grid + "[^\"]*)\"[^>]*>(?:(?!</tr>).)*?>" + Regex.Escape(text) + "<", RegexOptions.Singleline).Groups[1].Value;

        /// <summary>The postback target of the link with this text.</summary>
        static string Link(string page, string text) =>
            WebUtility.HtmlDecode(Regex.Match(page, "__doPostBack\\(&#39;([^&]*)&#39;[^>]*>" + Regex.Escape(text) + "<").Groups[1].Value);

        /// <summary>
        /// Apply saves the form; each check reads the stored value back from SmtpConfig.
        /// </summary>
        [Fact]
        public void SmtpSendSettingsAreSaved()
        {
            var browser = Mailer();
            browser.Get("/System/SmtpsConfig.aspx");
            // The host name is posted with spaces around it and stored trimmed; "on" is the value
            // a checked checkbox posts.
            browser.Post(("GlobalHostNameTextBox", " mx.mailer.example "), ("TlsCheckBox", "on"), ("ApplyButton", "Apply"));
            Assert.Equal("mx.mailer.example", Config("GlobalHostName"));
            Assert.Equal("true", Config("UseStartTLS"));
            Assert.Contains("optionChanged();", browser.Page);
            browser.Get("/System/SmtpsConfig.aspx");
            // Posting the checkbox with a null value, as unchecked, must store "false" rather than
            // keep the earlier "true".
            browser.Post(("TlsCheckBox", null), ("ApplyButton", "Apply"));
            Assert.Equal("false", Config("UseStartTLS"));
        }

        [Fact]
        public void DomainLimitsAreSetAddedAndDeleted()
        {
            var browser = Mailer();
            browser.Get("/System/DomainConfig.aspx");
            // Each drop-down posts back on change, with __EVENTTARGET naming it, and the value is
            // saved at once with no Apply step.
            browser.Post(("__EVENTTARGET", "DomainConnList"), ("DomainConnList", "10"));
            browser.Post(("__EVENTTARGET", "DomainTimeoutList"), ("DomainTimeoutList", "300"));
            Assert.Equal("10", Config("MaxDomainConn"));
            Assert.Equal("300", Config("MaxTimeoutSec"));
            // The reloaded page marks the stored value as selected.
            Assert.Contains("<option selected=\"selected\" value=\"300\">", browser.Get("/System/DomainConfig.aspx"));

            // Commands take the form name|domain|value.
            browser.Post(("__EVENTTARGET", "RadAjaxManager"), Ajax("InsertMaxDomainConn|a.example|3"));
            browser.Post(("__EVENTTARGET", "RadAjaxManager"), Ajax("InsertMaxDomainConn|b.example|4"));
            // A second insert for a.example replaces its value (3 becomes 7) instead of adding a
            // row, so the table ends with two rows, a.example and b.example.
            browser.Post(("__EVENTTARGET", "RadAjaxManager"), Ajax("InsertMaxDomainConn|a.example|7"));  // again: the new value
            browser.Post(("__EVENTTARGET", "RadAjaxManager"), Ajax("InsertMaxDomainTimeout|a.example|120"));
            Assert.Equal(7, db.Scalar("SELECT m_maxconn FROM MaxDomainConn WHERE m_domain = 'a.example'"));
            // Assumes MaxDomainConn held no other rows before this test.
            Assert.Equal(2, db.Scalar("SELECT COUNT(*) FROM MaxDomainConn"));
            Assert.Equal(120, db.Scalar("SELECT m_timeout FROM MaxDomainTimeout WHERE m_domain = 'a.example'"));

            // RowInput gives the checkbox in the DomainConnGrid row that shows a.example; Link
            // gives the postback target of the delete link.
            string box = RowInput(browser.Page, "DomainConnGrid", "a.example");
            browser.Post((box, "on"), ("__EVENTTARGET", Link(browser.Page, "Delete the checked")));
            Assert.Equal("b.example", db.Scalar("SELECT m_domain FROM MaxDomainConn"));
            // Deleting from the connection grid leaves a.example's timeout row in
            // MaxDomainTimeout.
            Assert.Equal(1, db.Scalar("SELECT COUNT(*) FROM MaxDomainTimeout"));
        }

        /// <summary>
        /// The bytes uploaded as dot.gif; internal so other test classes in the assembly can upload
        /// them too.
        /// </summary>
        internal static readonly byte[] Gif = Convert.FromBase64String("R0lGODlhAQABAIAAAAAAAP///yH5BAEAAAAALAAAAAABAAEAAAICRAEAOw==");

        /// <summary>The browser's own client (its cookies), for what Session does not send.</summary>
        static HttpClient Client(WebConsole.Session browser) =>
            (HttpClient)typeof(WebConsole.Session).GetField("client", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(browser);

        /// <summary>Posts the form of page as multipart, with a file in the input named field.</summary>
        internal static string PostFile(WebConsole.Session browser, string page, string url, string field, string fileName, byte[] data, params (string Name, string Value)[] set)
        {
            // The multipart body must carry the page's hidden state fields as well as the caller's
            // fields, or the page would not treat the post as its own postback.
            var form = new MultipartFormDataContent();
            // Copies each hidden input of the current page unless the caller sets a field of that
            // name. The pattern expects type, name, id and value in that order; values are
            // HTML-decoded because they come from attributes.
            foreach (Match m in Regex.Matches(browser.Page, "<input type=\"hidden\" name=\"([^\"]+)\" id=\"[^\"]*\" value=\"([^\"]*)\""))
                if (Array.FindIndex(set, f => f.Name == m.Groups[1].Value) < 0)
                    form.Add(new StringContent(WebUtility.HtmlDecode(m.Groups[2].Value)), m.Groups[1].Value);
            // The caller's fields are added after the hidden ones, so a name given in set is
            // posted only once.
            foreach (var f in set)
                form.Add(new StringContent(f.Value), f.Name);
            // The file part goes last, under the input's field name and with the given file name.
            form.Add(new ByteArrayContent(data), field, fileName);
            // Blocks on the async calls and returns the response body; the status code is not
            // checked here.
            return Client(browser).PostAsync(url, form).Result.Content.ReadAsStringAsync().Result;
        }

        [Fact]
        public void ImagesAreUploadedListedThumbnailedCopiedAndDeleted()
        {
            var browser = Mailer();
            browser.Get("/Media/ImageManager/Default.aspx");
            // Posting "New" with the root node (0) selected makes a folder the page names
            // NewFolder.
            browser.Post(("__EVENTTARGET", "RadAjaxManager"), Ajax("New"), ("MainTreeView", "0"));
            Assert.Contains(">NewFolder</a>", browser.Page);

            browser.Get("/Media/ImageManager/UploadImage.aspx?subfolders=");
            // The upload is posted as toolbar item 0 of AddrBookToolBar, into the root folder
            // (empty subfolders).
            string done = PostFile(browser, browser.Page, console.BaseUrl + "/Media/ImageManager/UploadImage.aspx?subfolders=", "RadUpload1", "dot.gif", Gif,
                ("__EVENTTARGET", "AddrBookToolBar"), ("__EVENTARGUMENT", "0"));
            Assert.Contains("UploadComplete();", done);
            string list = browser.Get("/Media/ImageManager/ResourceList.aspx?subfolders=");
            Assert.Contains("name=\"ResourceCheckBox\" value=\"dot.gif\"", list);
            // The list shows the image through a thumbnail URL ending in dot.aspx?thumb&gif, which
            // is then fetched with the session's cookies.
            string thumb = Regex.Match(list, "<img src=\"([^\"]*/MediaFile/Image/dot\\.aspx\\?thumb&gif)\"").Groups[1].Value;
            var response = Client(browser).GetAsync(thumb).Result;
            Assert.True(response.IsSuccessStatusCode, thumb);
            Assert.StartsWith("image/", response.Content.Headers.ContentType.MediaType);
            // The view page links the full image at the same path, with dot.gif in place of the
            // thumbnail part.
            Assert.Contains("src=\"" + thumb.Replace("dot.aspx?thumb&gif", "dot.gif"), browser.Get("/Media/ImageManager/ResourceView.aspx?subfolders=&name=dot.gif"));

            // Copied into the new folder (the folder dialog hands back its path), then deleted where it was.
            string folder = Regex.Match(browser.Get("/Media/ImageManager/MoveOrCopyResource.aspx?mode=copy"), "data-value=\"([^\"]*NewFolder)\"").Groups[1].Value;
            browser.Get("/Media/ImageManager/ResourceList.aspx?subfolders=");
            // DeletedFilesHiddenField carries the selected file names for both the copy and the
            // delete command.
            browser.Post(("__EVENTTARGET", "RadAjaxManager1"), Ajax("CopyResource|" + WebUtility.HtmlDecode(folder)), ("DeletedFilesHiddenField", "dot.gif"));
            browser.Post(("__EVENTTARGET", "RadAjaxManager1"), Ajax("DeleteResource"), ("DeletedFilesHiddenField", "dot.gif"));
            Assert.DoesNotContain("name=\"ResourceCheckBox\" value=\"dot.gif\"", browser.Page);
            // %5C is an encoded backslash, so this lists the \NewFolder subfolder, where the copy
            // remains.
            Assert.Contains("name=\"ResourceCheckBox\" value=\"dot.gif\"", browser.Get("/Media/ImageManager/ResourceList.aspx?subfolders=%5CNewFolder"));

            // Delete with the root selected removes no folder.
            browser.Get("/Media/ImageManager/Default.aspx");
            // With the root selected, Delete leaves NewFolder and the copy inside it in place.
            browser.Post(("__EVENTTARGET", "RadAjaxManager"), Ajax("Delete"), ("MainTreeView", "0"));
            Assert.Contains("name=\"ResourceCheckBox\" value=\"dot.gif\"", browser.Get("/Media/ImageManager/ResourceList.aspx?subfolders=%5CNewFolder"));
        }

        [Fact]
        public void AnImageUploadedIsShownInTheEditor()
        {
            var browser = Mailer();
            browser.Get("/User/SelectImage.aspx");
            // Upload sent with no extra fields; only the page's hidden fields and the file go
            // along.
            string page = PostFile(browser, browser.Page, console.BaseUrl + "/User/SelectImage.aspx", "AsyncUpload", "dot.gif", Gif);
            // The editor shows the uploaded image inline as a PNG data URI.
            Assert.Contains("src=\"data:image/png;base64,", page);
        }

        [Fact]
        public void SmtpReceiveSettingsAreSaved()
        {
            var browser = Mailer();
            // These pages are only loaded, each checked for a marker text it renders.
            Assert.Contains("SMTP receive, SMTP send", browser.Get("/System/Default.aspx"));
            Assert.Contains("IpExcept_OK", browser.Get("/System/IpExcept.aspx?type=0"));
            Assert.Contains("DomainTimeout_OK", browser.Get("/System/DomainTimeoutEdit.aspx"));
            browser.Get("/System/SmtprConfig.aspx");
            Assert.Contains("value=\"25\"", browser.Page);
            // An exception address, as IpExcept.aspx hands it back, then Apply.
            browser.Post(("__EVENTTARGET", "RadAjaxManager1"), Ajax("0|10.1.2.3|a10.1.2.3"));
            // Field names carry their user control's id before the $ separator. AllowIPRadio
            // stores Listen "0" with ServerIP, BasicCheckBox stores AuthType "3", and the
            // log-keeping days go to GlobalConfig instead of SmtpConfig.
            browser.Post(("NetBindPage$PortTextBox", "2525"), ("NetBindPage$NetBind", "AllowIPRadio"), ("NetBindPage$IPTextBox", "127.0.0.2"),
                ("AuthPage$BasicCheckBox", "on"), ("AuthPage$AuthIdTextBox", "relay"), ("EtcPgae$KeepRelayLogDayNumeric", "45"), ("ApplyButton", "Apply"));
            Assert.Contains("optionChanged();", browser.Page);
            Assert.Equal("2525", Config("ServerPort"));
            Assert.Equal("127.0.0.2", Config("ServerIP"));
            Assert.Equal("3", Config("AuthType"));
            Assert.Equal("relay", Config("AuthLoginId"));
            Assert.Equal("0", Config("Listen"));
            Assert.Equal("a10.1.2.3;", Config("ListenDenyIPs"));
            Assert.Equal("45", db.Scalar("SELECT gc_attrvalue FROM GlobalConfig WHERE gc_attrname = 'RelayCampaignKeepLogDay'"));
            Assert.Contains(">10.1.2.3</option>", browser.Get("/System/SmtprConfig.aspx"));
        }

        [Fact]
        public void DkimKeysAreListedAndDeleted()
        {
            // The key row is inserted straight into the table, so the test does not depend on the
            // page making keys.
            var id = Guid.NewGuid();
            db.Execute("INSERT INTO DkimOption (dk_id, dk_domain, dk_selector) VALUES (@id, 'dkim.example', 'mail')", ("@id", id));
            var browser = Mailer();
            string page = browser.Get("/System/DkimConfig.aspx");
            Assert.Contains("EditDkim('" + id + "');\">dkim.example</a>", page);
            // &#39; is the encoded quote; this takes the first __doPostBack target after the
            // entry's edit link, its delete control.
            string delete = Regex.Match(page, "EditDkim\\('" + id + "'\\).*?__doPostBack\\(&#39;([^&]*)&#39;", RegexOptions.Singleline).Groups[1].Value;
            browser.Post(("__EVENTTARGET", delete));
            Assert.Equal(0, db.Scalar("SELECT COUNT(*) FROM DkimOption WHERE dk_id = @id", ("@id", id)));
        }

        [Fact]
        public void DkimEntryIsEditedFromItsLink()
        {
            var id = Guid.NewGuid();
            // Key texts are short enough that the CAST to nvarchar(100) below keeps them whole.
            db.Execute("INSERT INTO DkimOption (dk_id, dk_domain, dk_selector, dk_privatekey, dk_publickey) VALUES (@id, 'keys.example', 'old', 'PRIV1', 'PUB1')", ("@id", id));
            var browser = Mailer();
            string list = browser.Get("/System/DkimConfig.aspx");
            // The list opens the editor from script, adding the id to the URL.
            Assert.Contains("radopen('DkimEdit.aspx?dkim=' + id", list);
            string page = browser.Get("/System/DkimEdit.aspx?dkim=" + id);
            Assert.Contains("keys.example", page);
            Assert.Contains("PRIV1</textarea>", page);
            browser.Post(("SelectorTextBox", "s2026"), ("PrivateKeyTextBox", "PRIV2"), ("PublicKeyTextBox", "PUB2"), ("SaveButton", "Save"));
            // After saving, the editor asks its opener to rebind and closes itself.
            Assert.Contains("ajaxRequest('Rebind'); window.close();", browser.Page);
            // The key columns are cast to nvarchar so all four values can be joined with + into
            // one string.
            Assert.Equal("keys.example|s2026|PRIV2|PUB2", db.Scalar("SELECT dk_domain + '|' + dk_selector + '|' + CAST(dk_privatekey AS nvarchar(100)) + '|' + CAST(dk_publickey AS nvarchar(100)) FROM DkimOption WHERE dk_id = @id", ("@id", id)));
            browser.Get("/System/DkimConfig.aspx");
            // The Rebind AJAX request renders the grid again, now with the new selector.
            Assert.Contains("<td>s2026</td>", browser.Post(("__EVENTTARGET", "RadAjaxManager"), ("__EVENTARGUMENT", "Rebind")));
        }

        [Fact]
        public void TemplatesAreSavedReadBackAndDeleted()
        {
            // A public template owned by someone else, so the list offers it read only.
            db.Execute("INSERT INTO Template (tp_id, tp_name, tp_content, tp_ownerid, tp_public) VALUES (NEWID(), 'Theirs', '<p>x</p>', 'other', 1)");
            var browser = Mailer();
            browser.Get("/Template/TemplateEdit.aspx?action=new");
            // The content is posted as raw text and stored exactly as posted, &amp; included.
            browser.Post(("TemplateNameTextBox", "Welcome"), ("TemplateContentTextBox", "<p>Hello &amp; welcome</p>"), ("PublicDropDownList", "1"), ("ApplyButton", "Save"));
            // Saving redirects to the template list.
            Assert.Equal("/Template/Default.aspx", browser.Url);
            Guid id = (Guid)db.Scalar("SELECT tp_id FROM Template WHERE tp_name = 'Welcome' AND tp_public = 1");
            Assert.Equal("<p>Hello &amp; welcome</p>", db.Scalar("SELECT tp_content FROM Template WHERE tp_id = @id", ("@id", id)));

            // Its owner edits it; another's opens to be read only.
            Assert.Contains("TemplateEdit.aspx?action=edit&template=" + id, browser.Page);
            browser.Get("/Template/TemplateEdit.aspx?action=edit&template=" + id);
            // The text area HTML-encodes the stored content, so &amp; appears as &amp;amp;.
            Assert.Contains("&lt;p&gt;Hello &amp;amp; welcome&lt;/p&gt;</textarea>", browser.Page);
            // (A browser drops the line break that opens the text area; Post keeps it.)
            browser.Post(("TemplateNameTextBox", "Welcome 2"), ("TemplateContentTextBox", "<p>Hello &amp; welcome</p>"), ("ApplyButton", "Save"));
            Assert.Equal("<p>Hello &amp; welcome</p>", db.Scalar("SELECT tp_content FROM Template WHERE tp_id = @id AND tp_name = 'Welcome 2'", ("@id", id)));
            // The other owner's template is linked in view mode, where the form fields render
            // disabled.
            string theirs = Regex.Match(browser.Page, "href='(TemplateEdit.aspx\\?action=view&template=[^']*)'>Theirs<").Groups[1].Value;
            Assert.Contains("disabled=\"disabled\"", browser.Get("/Template/" + theirs));

            string list = browser.Get("/Template/Default.aspx");
            // Takes the first postback target after the renamed template's link, its delete
            // control.
            string delete = Regex.Match(list, "template=" + id + "'>Welcome 2<.*?__doPostBack\\(&#39;([^&]*)&#39;", RegexOptions.Singleline).Groups[1].Value;
            browser.Post(("__EVENTTARGET", delete));
            Assert.Equal(0, db.Scalar("SELECT COUNT(*) FROM Template WHERE tp_id = @id", ("@id", id)));
        }

        /// <summary>Imports the CSV text into the book through the import page (Skip for addresses already there).</summary>
        string Import(WebConsole.Session browser, string page, Guid book, string csv)
        {
            // The page argument picks the importer: ImportContacts.aspx row by row, or
            // ImportContacts2.aspx in bulk.
            string url = "/AddrBook/" + page + "?addrBook=" + book;
            browser.Get(url);
            // The CSV goes in the FileUpload input, posted as toolbar item 0; DupProc1 selects the
            // duplicate handling.
            return PostFile(browser, browser.Page, console.BaseUrl + url, "FileUpload", "contacts.csv", Encoding.UTF8.GetBytes(csv),
                ("__EVENTTARGET", "DomainConnToolBar"), ("__EVENTARGUMENT", "0"), ("Dup", "DupProc1"));
        }

        [Fact]
        public void AddressBooksAndContactsAreMadeEditedImportedAndDeleted()
        {
            var browser = Mailer();
            browser.Get("/AddrBook/AddrBookEdit.aspx");
            // A new book is stored private (ab_public 0) until the edit below sets it public.
            browser.Post(("__EVENTTARGET", "RadAjaxManager"), Ajax("InsertAddrBook"), ("AddrBookNameTextBox", "Buyers"), ("AddrBookDescTextBox", "all"));
            Guid book = (Guid)db.Scalar("SELECT ab_id FROM AddrBook WHERE ab_name = 'Buyers' AND ab_public = 0");
            browser.Get("/AddrBook/AddrBookEdit.aspx?mode=edit&addrBook=" + book);
            browser.Post(("__EVENTTARGET", "RadAjaxManager"), Ajax("InsertAddrBook"), ("AddrBookDescTextBox", "everyone"), ("PublicDropDownList", "1"));
            Assert.Equal("everyone", db.Scalar("SELECT ab_desc FROM AddrBook WHERE ab_id = @b AND ab_public = 1", ("@b", book)));
            Assert.Contains("Contact.aspx?addrBook=" + book, browser.Get("/AddrBook/Default.aspx"));

            foreach (var (name, email) in new[] { ("Ann", "ann@mail.example"), ("Bob", "bob@mail.example") })
            {
                browser.Get("/AddrBook/ContactEdit.aspx?addrBook=" + book);
                // TextBox1 fills the contact's c_usrcol01, checked as "vip" below.
                browser.Post(("__EVENTTARGET", "RadAjaxManager"), Ajax("InsertContact"), ("ContactNameTextBox", name), ("ContactEmailTextBox", email), ("TextBox1", "vip"));
            }
            int ann = (int)db.Scalar("SELECT c_id FROM Contact WHERE ab_id = @b AND c_email = 'ann@mail.example' AND c_usrcol01 = 'vip'", ("@b", book));
            browser.Get("/AddrBook/ContactEdit.aspx?mode=edit&addrBook=" + book + "&contact=" + ann);
            // Unchecking UseContactCheckBox stores c_subscribe 0.
            browser.Post(("__EVENTTARGET", "RadAjaxManager"), Ajax("InsertContact"), ("ContactNameTextBox", "Anna"), ("UseContactCheckBox", null));
            Assert.Equal(0, db.Scalar("SELECT c_subscribe FROM Contact WHERE c_id = @c AND c_name = 'Anna'", ("@c", ann)));
            browser.Get("/AddrBook/Contact.aspx?addrBook=" + book);
            Assert.Contains(">bob@mail.example<", browser.Page);
            // A name filter of "Ann" hides Bob's row.
            browser.Post(("FilterNameTextBox", "Ann"), ("ApplyButton", "Apply"));
            Assert.Contains(">ann@mail.example<", browser.Page);
            Assert.DoesNotContain(">bob@mail.example<", browser.Page);

            // One by one: an address already in the book is skipped; a line whose subscribe is no number
            // stops the import with the line reported, the rows before it kept.
            string result = Import(browser, "ImportContacts.aspx", book, "name,email,subscribe,usrcol02\r\nCarl,carl@mail.example,1,x\r\nBob,bob@mail.example,1,\r\n\"Dee, D.\",dee@mail.example,,y\r\nEve,eve@mail.example,maybe,\r\n");
            Assert.Contains("line 3 - Eve,eve@mail.example,maybe,", result);
            Assert.Equal(4, db.Scalar("SELECT COUNT(*) FROM Contact WHERE ab_id = @b", ("@b", book)));
            Assert.Equal("y", db.Scalar("SELECT c_usrcol02 FROM Contact WHERE ab_id = @b AND c_name = 'Dee, D.'", ("@b", book)));
            // In bulk.
            result = Import(browser, "ImportContacts2.aspx", book, "email,name\r\nfay@mail.example,Fay\r\ngus@mail.example,Gus\r\nann@mail.example,Ann\r\n");
            Assert.Contains(": 2</span>", result);
            Assert.Equal(6, db.Scalar("SELECT ab_count FROM AddrBook WHERE ab_id = @b", ("@b", book)));
            // A blank line is no contact.
            Import(browser, "ImportContacts.aspx", book, "name,email\r\n\r\nHal,hal@mail.example\r\n");
            Assert.Equal(7, db.Scalar("SELECT COUNT(*) FROM Contact WHERE ab_id = @b", ("@b", book)));

            browser.Get("/AddrBook/Contact.aspx?addrBook=" + book);
            // RemoveAllContacts empties the book; it can then be deleted through the first
            // postback after its link on the list.
            browser.Post(("__EVENTTARGET", "RadAjaxManager"), Ajax("RemoveAllContacts"));
            Assert.Equal(0, db.Scalar("SELECT COUNT(*) FROM Contact WHERE ab_id = @b", ("@b", book)));
            string list = browser.Get("/AddrBook/Default.aspx");
            browser.Post(("__EVENTTARGET", Regex.Match(list, "addrBook=" + book + ".*?__doPostBack\\(&#39;([^&]*)&#39;", RegexOptions.Singleline).Groups[1].Value));
            Assert.Equal(0, db.Scalar("SELECT COUNT(*) FROM AddrBook WHERE ab_id = @b", ("@b", book)));
        }
    }
}
