/*
 * Searches a user's archived mail on an archive server and acts on the selected results. The typed
 * address is resolved to a domain user id, the filters become an ArchiveClient query, and the XML
 * reply becomes grid rows. That search stores the user id and mailbox in ViewState, and the
 * recover and download handlers read them back, so a search must run before either handler can
 * act. Recover writes each fetched message into the user's mailbox root folder, download packs the
 * messages into a zip in the web temp folder, and CSV export reruns the search and writes the rows
 * to a file.
 */
using System;
using System.Data;
using System.Collections;
using System.IO;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;
using System.Xml;
using System.Data.SqlClient;
using TORVINIA.MailCarrier.StgBase;
using TORVINIA.MailCarrier.AuxLib;
using Telerik.Web.UI;
using Telerik.Windows.Zip;

public partial class MailServer_Archive_Search : System.Web.UI.Page
{
    /// <summary>
    /// Sets the thread cultures from the user's UI language before controls are built, as the
    /// header viewer page does.
    /// </summary>
    protected override void InitializeCulture()
    {
        string culture = WebUser.CurrentUser.UiLanguage;

        System.Threading.Thread.CurrentThread.CurrentCulture =
            System.Globalization.CultureInfo.CreateSpecificCulture(culture);
        System.Threading.Thread.CurrentThread.CurrentUICulture =
            new System.Globalization.CultureInfo(culture);

        base.InitializeCulture();
    }

    protected void Page_Load(object sender, EventArgs e)
    {
        if (!IsPostBack) {
            // On first load the range defaults to three days back through today.
            BeginDatePicker.SelectedDate = DateTime.Today.AddDays(-3);
            EndDatePicker.SelectedDate = DateTime.Today;
            MailAddrTextBox.Attributes["autocomplete"] = "off";
            LoadAutoCompleteData();
        }
    }

    protected void ApplyButton_Click(object sender, EventArgs e)
    {
        // Rebind raises MsgGrid_NeedDataSource, which reruns the whole search from the current
        // filter values.
        MsgGrid.Rebind();
    }

    protected void MsgGrid_NeedDataSource(object sender, GridNeedDataSourceEventArgs e)
    {
        // The columns are added without a type, so every stored value becomes a string.
        // CsvButton_Click relies on this when it casts each field to string.
        DataTable dt = new DataTable();
        dt.Columns.Add("MsgID");
        dt.Columns.Add("From");
        dt.Columns.Add("SentTo");
        dt.Columns.Add("Subject");
        dt.Columns.Add("RsTime");
        dt.Columns.Add("MsgSize");
        dt.Columns.Add("AttachCount");
        dt.Columns.Add("AttachFiles");
        dt.Columns.Add("RawMsgSize");

        // An empty address yields an empty grid without touching the database.
        if (MailAddrTextBox.Text.Trim() == "") {
            MsgGrid.DataSource = dt;
            return;
        }

        SqlConnection conn = new SqlConnection(GlobalConfig.ConnString);
        Guid duid = GetDomainUserId(conn, MailAddrTextBox.Text.Trim());
        // These are stored before the not-found check, so a failed lookup leaves Guid.Empty, and
        // the recover handler then finds no user.
        ViewState["duId"] = duid;
        Session["archive-duid"] = duid;
        ViewState["mailbox"] = "";

        if (duid == Guid.Empty) {
            MsgGrid.DataSource = dt;
            ScriptManager.RegisterStartupScript(this.Page, this.Page.GetType(),
                "ShowUserNotFoundError", "ShowUserNotFoundError()", true);
            return;
        }

        string serverIp; int port;
        GetConnInfo(conn, out serverIp, out port);

        ArchiveClient.SearchQuery query = new ArchiveClient.SearchQuery();
        DateTime beginDate = BeginDatePicker.SelectedDate ?? DateTime.Now;
        DateTime endDate = EndDatePicker.SelectedDate ?? DateTime.Now;
        // With an end date of the 10th, the query asks for rstime before the 11th at 00:00 local
        // time, so the whole end day is included. Both bounds are sent as UTC in the sortable "s"
        // format.
        endDate = endDate.AddDays(1);

        query.Add(new ArchiveClient.SearchItem("rstime", beginDate.ToUniversalTime().ToString("s"),
            ArchiveClient.SearchItem.Compare.GE));
        query.Add(new ArchiveClient.SearchItem("rstime", endDate.ToUniversalTime().ToString("s"),
            ArchiveClient.SearchItem.Compare.LT));

        string searchText = FromAddrTextBox.Text.Trim();
        if (searchText != "") {
            query.Add(new ArchiveClient.SearchItem("fromaddr", searchText,
                ArchiveClient.SearchItem.Compare.Contain));
            query.Add(new ArchiveClient.SearchItem("fromname", searchText,
                ArchiveClient.SearchItem.Compare.Contain));
        }

        searchText = ToAddrTextBox.Text.Trim();
        if (searchText != "") {
            query.Add(new ArchiveClient.SearchItem("sentto", searchText,
                ArchiveClient.SearchItem.Compare.Contain));
        }

        searchText = SubjectTextBox.Text.Trim();
        if (searchText != "") {
            query.Add(new ArchiveClient.SearchItem("subject", searchText,
                ArchiveClient.SearchItem.Compare.Contain));
        }

        searchText = BodyTextBox.Text.Trim();
        if (searchText != "") {
            query.Add(new ArchiveClient.SearchItem("searchtext", searchText,
                ArchiveClient.SearchItem.Compare.Contain));
        }

        // A count of zero or less adds no filter; a positive count asks for at least that many
        // attachments.
        int attachCount = int.Parse(AttachCountTextBox.Text);
        if (attachCount > 0) {
            query.Add(new ArchiveClient.SearchItem("attachcount", attachCount.ToString(),
                ArchiveClient.SearchItem.Compare.GE));
        }

        ArchiveClient ac = new ArchiveClient(serverIp, port);
        int limit = int.Parse(ResultCountTextBox.Text);
        // The mailbox is recorded only once a user was found; recover and download act on this
        // value.
        ViewState["mailbox"] = MboxDropDownList.SelectedValue;

        string res;
        if (ac.Search(duid, MboxDropDownList.SelectedValue, limit, query, out res)) {
            XmlDocument doc = new XmlDocument();
            // A null resolver keeps the parser from loading external resources named in the reply.
            doc.XmlResolver = null;

            try {
                // Rows are added one per message, so if the XML fails partway, the rows parsed so
                // far still reach the grid.
                doc.LoadXml(res);
                XmlElement root = doc.DocumentElement;

                // Each child of the root element is one message, and its child elements fill the
                // row by name; unrecognised names are ignored.
                foreach (XmlElement node in root.ChildNodes) {
                    DataRow row = dt.NewRow();
                    string fromname = "", fromaddr = "";

                    foreach (XmlElement item in node.ChildNodes) {
                        switch (item.Name) {
                        case "msgid": row["MsgID"] = item.InnerText; break;
                        case "fromname": fromname = item.InnerText; break;
                        case "fromaddr": fromaddr = item.InnerText; break;
                        case "sentto": row["SentTo"] = item.InnerText; break;
                        case "subject": row["Subject"] = (item.InnerText.Length > 0) ? item.InnerText : "[제목없음]"; break;
                        case "rstime":
                            // The server time is shown in local time in the "s" format; the
                            // download handler reuses this text in zip entry names.
                            DateTime dateTime = DateTime.Parse(item.InnerText);
                            row["RsTime"] = dateTime.ToLocalTime().ToString("s");
                            break;
                        case "msgsize":
                            // MsgSize holds the readable size, and RawMsgSize holds the plain byte
                            // count used in the CSV.
                            int size = int.Parse(item.InnerText);
                            row["MsgSize"] = WebUtil.GetFormattedFileSize(size);
                            row["RawMsgSize"] = size;
                            break;
                        case "attachcount": row["AttachCount"] = item.InnerText; break;
                        case "attachments":
                            string attachList = "";
                            // In each file element, the first child is the name and the second is
                            // the size, which gives a list such as "a.pdf(size), b.txt(size)".
                            foreach (XmlElement file in item.ChildNodes) {
                                string name = file.ChildNodes[0].InnerText;
                                int fileSize = int.Parse(file.ChildNodes[1].InnerText);
                                if (attachList.Length > 0) attachList += ", ";
                                attachList += String.Format("{0}({1})", name, WebUtil.GetFormattedFileSize(fileSize));
                            }
                            row["AttachFiles"] = attachList;
                            break;
                        }
                    }

                    // Shows the display name followed by the address in parentheses; with no name,
                    // the text starts with a space.
                    row["From"] = String.Format("{0} ({1})", fromname, fromaddr);
                    dt.Rows.Add(row);
                }

                ScriptManager.RegisterStartupScript(this.Page, this.Page.GetType(),
                    "ShowSearchResult", "ShowSearchResult(" + dt.Rows.Count + ")", true);
            } catch (XmlException) {
                /* ignore the error */
            }
        }
        else {
            // Only license and socket failures show a client message. Any other failure leaves an
            // empty grid with no notice.
            switch (ac.LastErrorCode) {
            case ArchiveClient.ReturnCode.LicenseNotExist:
                ScriptManager.RegisterStartupScript(this.Page, this.Page.GetType(),
                    "ShowLicenseError", "ShowLicenseError()", true);
                break;
            case ArchiveClient.ReturnCode.ClientSocketError:
                ScriptManager.RegisterStartupScript(this.Page, this.Page.GetType(),
                    "ShowNetworkError", "ShowNetworkError()", true);
                break;
            default:
                break;
            }
        }

        MsgGrid.DataSource = dt;
    }

    protected void RecoverButton_Click(object sender, EventArgs e)
    {
        // Both values come from the last search. The handler returns when nothing is selected, no
        // user was found, or no mailbox was recorded.
        Guid duid = (ViewState["duId"] != null) ? (Guid)ViewState["duId"] : Guid.Empty;
        string mboxName = (string)ViewState["mailbox"];

        if (MsgGrid.SelectedItems.Count == 0 ||
            duid == Guid.Empty || mboxName == "") {
            return; // defence code
        }

        int successCount = 0;
        bool networkError = false;
        string clientIp = Request.UserHostAddress;
        string username = this.Context.User.Identity.Name;

        string connStr = GlobalConfig.ConnString;
        SqlConnection conn = new SqlConnection(connStr);

        try {
            string tempDir = Server.MapPath("~/WebTemp");
            FileGroup fileGroup = new FileGroup(connStr, tempDir);

            string serverIp; int port;
            GetConnInfo(conn, out serverIp, out port);

            Guid mboxId, folderId;
            // "inbox" maps to the mcInbox mailbox, and any other value maps to mcSent.
            GetMailboxInfo(conn, duid, (mboxName=="inbox")? "mcInbox" : "mcSent",
                out mboxId, out folderId);

            ArchiveClient ac = new ArchiveClient(serverIp, port);
            // The connection stays open for the whole loop and is closed in finally.
            conn.Open();

            for (int i = 0; i < MsgGrid.SelectedItems.Count; i++) {
                // The grid's data key values for the selected row carry the message id.
                Hashtable keyTable = (Hashtable)MsgGrid.SelectedItems[i].OwnerTableView.DataKeyValues[MsgGrid.SelectedItems[i].ItemIndex];
                Guid msgId = new Guid(keyTable["MsgID"].ToString());

                byte[] msgData;

                if (ac.GetMessage(duid, mboxName, msgId, clientIp, username, "recover", out msgData)) {
                    // Each message passes through a temp .eml file named by its id, which is
                    // deleted once saving is done.
                    string filename = string.Format("{0}\\{1}.eml", tempDir, msgId);

                    FileStream fs = new FileStream(filename, FileMode.Create);
                    BinaryWriter w = new BinaryWriter(fs);
                    w.Write(msgData);
                    w.Close(); fs.Close();

                    Guid groupId = Guid.NewGuid();
                    MailboxMsg msg = new MailboxMsg (connStr, fileGroup);
                    msg.SetInReplyToGroup(duid);

                    // The message is saved into the mailbox root folder as old with no action
                    // flag, and only a true result counts as recovered.
                    if (msg.SaveIntoFolder(filename, groupId, folderId,
                        Mcsp.MsgNewFlag.Old, Mcsp.MsgActionFlag.None, "")) {
                        successCount++;
                    }

                    File.Delete(filename);
                }
                else {
                    // A socket or license failure stops the loop and hides the result dialog.
                    // Other failures just skip that message.
                    if (ac.LastErrorCode == ArchiveClient.ReturnCode.ClientSocketError) {
                        ScriptManager.RegisterStartupScript(this.Page, this.Page.GetType(),
                            "ShowNetworkError", "ShowNetworkError()", true);
                        networkError = true;
                        break;
                    }
                    else if (ac.LastErrorCode == ArchiveClient.ReturnCode.LicenseNotExist) {
                        ScriptManager.RegisterStartupScript(this.Page, this.Page.GetType(),
                            "ShowLicenseError", "ShowLicenseError()", true);
                        networkError = true;
                        break;
                    }
                }
            }
        }
        catch {
            // ignore the error
        }
        finally {
            conn.Close();
        }

        // The count is reported even when it is zero or when an exception ended the loop early.
        if (!networkError) {
            ScriptManager.RegisterStartupScript(this.Page, this.Page.GetType(),
                "ShowRecoverResult", "ShowRecoverResult(" + successCount + ")", true);
        }
    }

    protected void DownloadButton_Click(object sender, EventArgs e)
    {
        Guid duid = (ViewState["duId"] != null) ? (Guid)ViewState["duId"] : Guid.Empty;
        string mboxName = (string)ViewState["mailbox"];

        string clientIp = Request.UserHostAddress;
        string username = this.Context.User.Identity.Name;

        int successCount = 0;
        bool networkError = false;
        // The zip is named from the typed address and the mailbox, for example
        // "<address>-inbox.zip", so a repeat download replaces the earlier file.
        string zipname = string.Format("{0}-{1}.zip", MailAddrTextBox.Text.Trim(), mboxName);

        string connStr = GlobalConfig.ConnString;
        SqlConnection conn = new SqlConnection(connStr);

        try {
            string tempDir = Server.MapPath("~/WebTemp");

            string serverIp; int port;
            GetConnInfo(conn, out serverIp, out port);

            string zippath = string.Format("{0}\\{1}", tempDir, zipname);

            // The typed address is part of the file name, so the resolved path must stay inside
            // WebTemp. If it does not, the handler returns without registering any script.
            if (!IsInFolder(tempDir, zippath)) {
                return;
            }

            using (Stream fs = File.Open(zippath, FileMode.Create)) {
                using (ZipArchive archive =
                    new ZipArchive(fs, ZipArchiveMode.Create, false, null)) {
                    ArchiveClient ac = new ArchiveClient(serverIp, port);

                    for (int i = 0; i < MsgGrid.SelectedItems.Count; i++) {
                        Hashtable keyTable = (Hashtable)MsgGrid.SelectedItems[i].OwnerTableView.DataKeyValues[MsgGrid.SelectedItems[i].ItemIndex];

                        Guid msgId = new Guid(keyTable["MsgID"].ToString());
                        string rstime = keyTable["RsTime"].ToString();

                        byte[] msgData;

                        if (ac.GetMessage(duid, mboxName, msgId, clientIp, username, "download", out msgData)) {
                            // Entries are numbered by successCount, so skipped messages leave no
                            // gaps: the third saved message becomes "0002-<rstime>.eml".
                            string entryName = string.Format("{0:D4}-{1}.eml",
                                successCount, rstime);
                            // Disposing the entry completes its data inside the archive before the
                            // next entry is created.
                            using (ZipArchiveEntry entry = archive.CreateEntry(entryName)) {
                                BinaryWriter w = new BinaryWriter(entry.Open());
                                w.Write(msgData);
                                w.Flush();
                            }

                            successCount++;
                        }
                        else {
                            if (ac.LastErrorCode == ArchiveClient.ReturnCode.ClientSocketError) {
                                ScriptManager.RegisterStartupScript(this.Page, this.Page.GetType(),
                                    "ShowNetworkError", "ShowNetworkError()", true);
                                networkError = true;
                                break;
                            }
                            else if (ac.LastErrorCode == ArchiveClient.ReturnCode.LicenseNotExist) {
                                ScriptManager.RegisterStartupScript(this.Page, this.Page.GetType(),
                                    "ShowLicenseError", "ShowLicenseError()", true);
                                networkError = true;
                                break;
                            }
                        }
                    }
                }
            }
        }
        catch {
            // no download link is offered for an incomplete zip
            networkError = true;
        }
        finally {
            conn.Close();
        }

        if (!networkError) {
            // The download link is a path relative to this page that points into WebTemp.
            string url = string.Format("../../WebTemp/{0}", zipname);

            ScriptManager.RegisterStartupScript(this.Page, this.Page.GetType(),
                "DownloadResult", "DownloadResult('" + url + "')", true);
        }
    }

    protected void CsvButton_Click(object sender, EventArgs e)
    {
        // Rebind reruns the search, so the export reflects the current filter values.
        MsgGrid.Rebind();
        DataTable dt = MsgGrid.DataSource as DataTable;

        // A random GUID file name keeps concurrent exports from overwriting each other.
        string filename = string.Format("{0}.csv", Guid.NewGuid());
        string path = string.Format("{0}\\{1}", Server.MapPath("~/WebTemp"), filename);

        using (StreamWriter sw = new StreamWriter(path, false, System.Text.Encoding.Default)) {
            // Writes a fixed header row of seven column titles. Every field after it is followed
            // by a comma, so each data line ends with one.
            sw.WriteLine("보낸 사람,받는 사람,제목,시각,크기,첨부 개수,첨부 파일");

            foreach (DataRow dr in dt.Rows) {
                WriteField(sw, (string)dr["From"], true);
                WriteField(sw, (string)dr["SentTo"], true);
                WriteField(sw, (string)dr["Subject"], true);
                WriteField(sw, (string)dr["RsTime"], true);
                WriteField(sw, (string)dr["RawMsgSize"], true);
                WriteField(sw, (string)dr["AttachCount"], true);

                // Messages whose reply had no attachments element leave AttachFiles as DBNull, so
                // that field is omitted from the line.
                if (! (dr["AttachFiles"] is DBNull)) {
                    WriteField(sw, (string)dr["AttachFiles"], true);
                }

                sw.WriteLine();
            }

            sw.Close();
        }

        // The same generated name is passed to Download.ashx as both the stored file and the
        // download name.
        string url = string.Format("Download.ashx?file={0}&name={0}", filename);
        ScriptManager.RegisterStartupScript(this.Page, this.Page.GetType(),
                "DownloadResult", "DownloadResult('" + url + "')", true);
    }

    private void GetConnInfo(SqlConnection conn, out string serverIp, out int port)
    {
        try {
            conn.Open();
            Mcsp.McGlobalConfigGetValue (conn, "MajServerIP", out serverIp);
            string portStr; Mcsp.McGlobalConfigGetValue (conn, "MajListenPort", out portStr);
            port = int.Parse(portStr);
        }
        catch {
            // Any failure while opening or reading the configuration falls back to the local host
            // and a fixed port, so both out values are set on every path.
            serverIp = "127.0.0.1";
            port = 19997;
        }
        finally {
            conn.Close();
        }
    }

    private Guid GetDomainUserId(SqlConnection conn, string mailAddress)
    {
        Guid duid = Guid.Empty;
        string[] splitted;
        splitted = mailAddress.Split('@');

        if (splitted.Length == 2) {
            DataSet findUserDs = Mcsp.McDomainUserSelectByUser(conn, splitted[0], splitted[1]);

            // Zero or several matching rows both leave the result as Guid.Empty.
            if (findUserDs.Tables[0].Rows.Count == 1) {
                duid = McspUtil.GetScalarGuid (findUserDs, "du_id");
            }
        }

        return duid;
    }

    private void GetMailboxInfo(SqlConnection conn, Guid duId, string mboxName, out Guid mailboxId, out Guid folderId)
    {
        mailboxId = Guid.Empty;
        folderId = Guid.Empty;
        DataSet mboxDs = Mcsp.McRsMailboxSelectByOwner(conn, duId);

        // The first mailbox whose name matches wins. If none matches, both ids stay Guid.Empty.
        foreach (DataRow dr in mboxDs.Tables[0].Rows) {
            string name = (string)dr["mb_name"];

            if (name == mboxName) {
                mailboxId = (Guid)dr["mb_id"];
                folderId = GetMailboxRootFolderId(conn, mailboxId);

                return;
            }
        }
    }

    private Guid GetMailboxRootFolderId(SqlConnection conn, Guid mailboxId)
    {
        DataSet folderDs = Mcsp.McMailboxFolderSelectByMbId(conn, mailboxId);
        // The root folder is the row whose parent is the empty Guid. Finding none or several
        // returns Guid.Empty.
        DataRow[] rowArr = folderDs.Tables[0].Select(string.Format("md_parent='{0}'", Guid.Empty.ToString()));
        
		if (rowArr.Length == 1) {
            return (Guid)rowArr[0]["md_id"];
        }

        return Guid.Empty;
    }

    /// <summary>
    /// Same containment check as on the header viewer page: resolve both paths and compare the
    /// prefix, ignoring case.
    /// </summary>
    private static bool IsInFolder(string baseDir, string path)
    {
        try {
            string root = Path.GetFullPath(baseDir).TrimEnd(Path.DirectorySeparatorChar, Path.AltDirectorySeparatorChar)
                + Path.DirectorySeparatorChar;
            return Path.GetFullPath(path.Replace('\\', Path.DirectorySeparatorChar)).StartsWith(root, StringComparison.OrdinalIgnoreCase);
        }
        catch {
            return false;
        }
    }

    internal static void WriteField(StreamWriter sw, string value, bool delimeter)
    {
        // A value containing a comma or newline is quoted with its quotes doubled, so a,"b" is
        // written as "a,""b""".
        if (value.IndexOf(',') >= 0 || value.IndexOf('\n') >= 0) {
            sw.Write("\"" + value.Replace("\"", "\"\"") + "\"");
        }
        else {
            sw.Write(value);
        }

        if (delimeter) {
            sw.Write(",");
        }
    }

    private void LoadAutoCompleteData()
    {
        SqlConnection conn = new SqlConnection(GlobalConfig.ConnString);
        bool added = false;
        System.Text.StringBuilder strBuf = new System.Text.StringBuilder();
        
		// Builds one JavaScript statement that declares autoCmplArray holding every domain user
		// address.
		strBuf.Append("var autoCmplArray = new Array(");

        DataSet ds = Mcsp.McDomainUserSelectAll(conn);

        if (ds.Tables[0].Rows.Count > 0) {
            foreach (DataRow dr in ds.Tables[0].Rows) {
                string mailAddr = dr[0].ToString();

                // The added flag places commas only between elements, so an empty table produces
                // "new Array();".
                if (added) {
                    strBuf.Append(",");
                }
                else {
                    added = true;
                }

                // Each address is escaped for JavaScript and wrapped in single quotes.
                strBuf.Append(string.Format("'{0}'", WebUtil.EncodeJsString2(mailAddr)));
            }
        }

        strBuf.Append(");");

        // The block is registered only once per page type and key.
        if (!ClientScript.IsClientScriptBlockRegistered(this.GetType(), "autoComplete")) {
            ClientScript.RegisterClientScriptBlock(this.GetType(), "autoComplete", strBuf.ToString(), true);
        }
    }

    protected void LoadEmptyAutoCompleteData()
    {
        string script = "var autoCmplArray = new Array();";
        
		// This uses the same "autoComplete" key, so whichever registration happens first in a
		// request is the one emitted.
		if (!ClientScript.IsClientScriptBlockRegistered(this.GetType(), "autoComplete")) {
            ClientScript.RegisterClientScriptBlock(this.GetType(), "autoComplete", script, true);
        }
    }
}
