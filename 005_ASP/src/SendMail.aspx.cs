/*
 * Lets an administrator pick users of one domain and place an HTML message directly into each
 * chosen user's inbox, without sending it over the network. Page_Load checks the admin's scope,
 * then fills the sender address and the user list. The list buttons copy tab-joined user records
 * between UserListBox and ToListBox. On send, GetRelatedText turns inline base64 PNG images into
 * temporary related files, one .eml per recipient is written, stored in that user's inbox and
 * deleted, and the image files are deleted once all recipients are done.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Data;

using System.Data.SqlClient;

using TORVINIA.MailCarrier.StgBase;
using TORVINIA.MailCarrier.WebSDK;

using System.IO;

using Telerik.Web.UI;

using System.Text.RegularExpressions;

public partial class Domain_User_SendMail : System.Web.UI.Page
{
    /// <summary>
    /// Recipient record carried as a ListItem value so it survives postbacks; ToString and
    /// FromString round-trip it through tab-separated text.
    /// </summary>
    class ToUserInfo
    {
        public Guid    UserID      { get; set; }
        public string  UserName    { get; set; }
        public string  UserEmail   { get; set; }

        public override string ToString()
        {
            return string.Format("{0}\t{1}\t{2}", UserID.ToString(), UserName, UserEmail);
        }

        public static ToUserInfo FromString(string str)
        {
            // '\x0009' is the tab used by ToString; fewer than three items throws
            // IndexOutOfRangeException, and a non-GUID first item throws FormatException.
            string[] items = str.Split('\x0009');

            return new ToUserInfo()
            {
                UserID     = new Guid(items[0]), 
                UserName   = items[1], 
                UserEmail  = items[2]
            };
        }
    }


    /// <summary>
    /// Taken from the "domain" request parameter on every request, including postbacks, so the
    /// click handlers can use it.
    /// </summary>
    protected Guid      _domainId;

    protected override void InitializeCulture()
    {
        string userlang = WebUser.CurrentUser.UiLanguage;

        // Set before base.InitializeCulture so resource lookups and formatting use the admin's
        // language; CreateSpecificCulture turns a neutral name into a specific culture for number
        // and date formatting.
        System.Threading.Thread.CurrentThread.CurrentCulture = System.Globalization.CultureInfo.CreateSpecificCulture(userlang);
        System.Threading.Thread.CurrentThread.CurrentUICulture = new System.Globalization.CultureInfo(userlang);

        base.InitializeCulture();
    }
    
    protected void Page_Load(object sender, EventArgs e)
    {
        _domainId = WebParam.GetGuidParamValue("domain");
        
        if (!this.IsPostBack)
        {
            WebUser.AdminInfo user = WebUser.CurrentUser;

            // A domain admin viewing another domain gets a disabled send button and no loaded
            // lists; other group types can load any domain.
            if (user.GroupType == Mcsp.AccessGroupType.DomainAdmin)
            {
                if (user.DmId != _domainId)
                {
                    SendButton.Enabled = false;
                    return;
                }
            }

            LoadDomainInfo();
        }
    }

    protected void SendButton_Click(object sender, EventArgs e)
    {
        TORVINIA.MailCarrier.AuxNet.AuxMailMaker mailMaker = new TORVINIA.MailCarrier.AuxNet.AuxMailMaker();

        mailMaker.Charset = "utf-8";
        mailMaker.Encoding = TORVINIA.MailCarrier.AuxNet.AuxMailMaker.EncodingType.QuotedPrintable;
        mailMaker.FromAddress = this.FromAddrTextBox.Text.Trim();
        mailMaker.FromName = this.FromNameTextBox.Text.Trim();
        mailMaker.Priority = TORVINIA.MailCarrier.AuxNet.AuxMailMaker.PriorityType.Normal;
        mailMaker.Subject = this.SubjectTextBox.Text;
        mailMaker.BodyFormat = TORVINIA.MailCarrier.AuxNet.AuxMailMaker.BodyFormatType.HTML;
        mailMaker.AlterBody = this.MsgEditor.Text;

        // Must run before Body is built, since it rewrites image sources and adds the decoded
        // images to RelateFiles, which are deleted after the loop.
        string content = GetRelatedText(mailMaker, this.MsgEditor.Content);

        // Doubled braces are literal braces in the format string; only {0} receives the rewritten
        // content.
        mailMaker.Body = string.Format(
            "<html><head><style>p{{margin-top:0px;margin-bottom:0px;}}</style></head><body><div style=\"font-family:맑은 고딕;font-size:10pt;line-height:normal\">{0}</div></body></html>", 
            content);

        int okCount = 0;

        TORVINIA.MailCarrier.AuxLib.MailboxMsg mm = new TORVINIA.MailCarrier.AuxLib.MailboxMsg(GlobalConfig.ConnString, GlobalConfig.FileGroup);

        // One message file per recipient: To is cleared each pass so every file names a single
        // recipient, while body and related files are shared.
        foreach (System.Web.UI.WebControls.ListItem item in ToListBox.Items)
        {
            ToUserInfo ti = ToUserInfo.FromString(item.Value);

            mailMaker.To.Clear();
            mailMaker.To.Add(new TORVINIA.MailCarrier.AuxNet.AuxRcpt(ti.UserEmail, ti.UserName));

            int size = 0;
            // The same GUID names the temporary file and is passed to SaveIntoFolder as the
            // message id.
            Guid fileID = Guid.NewGuid();
            string filePath = string.Format("{0}\\{1}.eml", GlobalConfig.WebTempPath, fileID);
            if (mailMaker.CreateSaveMsg(filePath, ref size))
            {
                Guid folderID = TORVINIA.MailCarrier.WebSDK.Mail.MailboxFolder.GetRootFolderID(ti.UserID, "mcInbox");
                // okCount counts only successful saves; if CreateSaveMsg fails, the recipient is
                // skipped and nothing is counted.
                if (mm.SaveIntoFolder(filePath, fileID, folderID, Mcsp.MsgNewFlag.New, Mcsp.MsgActionFlag.None, ""))
                    okCount++;

                // Deletion errors are swallowed so the remaining recipients are still processed.
                try
                {
                    File.Delete(filePath);
                }
                catch
                {                    
                }
            }
        }

        try
        {
            // Runs after every recipient because all messages reference the same image files; the
            // first failing delete ends this loop.
            foreach (TORVINIA.MailCarrier.AuxNet.AuxAttachFile file in mailMaker.RelateFiles)
                File.Delete(file.FilePath);
        }
        catch
        {
        }

        // The SuccessMsg resource receives the count, for example 3 saved out of 5 chosen gives
        // {0} = 3; the text is escaped before being embedded in a JavaScript string literal.
        string alertMessage = string.Format(GetLocalResourceObject("SuccessMsg").ToString(), okCount);
        RadAjaxManager1.ResponseScripts.Add(string.Format("Success('{0}')", WebUtil.EncodeJsString2(alertMessage)));
    }

    protected void AddButton_Click(object sender, EventArgs e)
    {
        if (UserListBox.SelectedIndex != -1)
        {
            for (int i = 0; i < UserListBox.Items.Count; i++)
            {
                ListItem item = UserListBox.Items[i];
                if (item.Selected)
                {
                    // Compares serialized values, so a user already in ToListBox is not added
                    // twice.
                    if (ToListBox.Items.FindByValue(item.Value) == null)
                        ToListBox.Items.Add(new ListItem(item.Text, item.Value));
                }
            }
        }
    }
    
    protected void DelButton_Click(object sender, EventArgs e)
    {
        if (ToListBox.SelectedIndex != -1)
        {
            int i = 0;

            // i advances only when nothing is removed, because RemoveAt shifts the next item into
            // position i.
            while (i < ToListBox.Items.Count)
            {
                if (ToListBox.Items[i].Selected)
                    ToListBox.Items.RemoveAt(i);
                else
                    i++;
            }
        }
    }

    protected void AddAllButton_Click(object sender, EventArgs e)
    {
        // Clearing first lets the full copy run without duplicate checks.
        ToListBox.Items.Clear();

        for (int i = 0; i < UserListBox.Items.Count; i++)
        {
            ListItem item = UserListBox.Items[i];
            ToListBox.Items.Add(new ListItem(item.Text, item.Value));
        }
    }

    protected void DelAllButton_Click(object sender, EventArgs e)
    {
        ToListBox.Items.Clear();
    }
    protected void GoListButton_Click(object sender, EventArgs e)
    {
        Response.Redirect("UserList.aspx?value=" + _domainId.ToString());
    }


    private void LoadDomainInfo()
    {
        string dmName = "";

        SqlConnection cn = new SqlConnection(GlobalConfig.ConnString);

        DataSet ds = Mcsp.McDomainSelectById(cn, _domainId);
        // If the domain is not found, dmName stays empty: the From box keeps its text and every
        // address becomes "userid@".
        if (ds.Tables[0].Rows.Count > 0)
        {
            DataRow dr = ds.Tables[0].Rows[0];

            dmName = (string)dr["dm_name"];
            FromAddrTextBox.Text = string.Format("postmaster@{0}", dmName);
        }

        // One instance is reused for every row; this works because ToString copies its values into
        // lb_value before the next row overwrites them.
        ToUserInfo item = new ToUserInfo();

        ds = Mcsp.McDomainUserSelectAll(cn, _domainId);
        foreach (DataRow dr in ds.Tables[0].Rows)
        {
            item.UserID = (Guid)dr["du_id"];
            item.UserName = (string)dr["du_name"];
            item.UserEmail = string.Format("{0}@{1}", (string)dr["du_userid"], dmName);

            string lb_text = string.Format("{0} ({1})", (string)dr["du_userid"], (string)dr["du_name"]);
            string lb_value = item.ToString();

            UserListBox.Items.Add(new ListItem(lb_text, lb_value));
        }
    }
    
    // ex) src="data:image/png;base64,
    private string GetRelatedText(TORVINIA.MailCarrier.AuxNet.AuxMailMaker mailMaker, string html)
    {
        // The lazy group stops at the first closing quote, and only PNG data URIs match.
        string pattern = "src=\"data:image/png;base64,(.*?)\"";
        Regex regex = new Regex(pattern, RegexOptions.IgnoreCase);
        
        Match match = regex.Match(html);
        // Any failure, such as bad base64 or a file error, ends the conversion silently and
        // returns html with the images converted so far.
        try
        {
            while (match.Success)
            {
                string base64Img = match.Groups[1].Value;
                string filename = string.Format("{0:N}.png", Guid.NewGuid());

                byte[] decodedImg = Convert.FromBase64String(base64Img);

                string filepath = string.Format("{0}\\{1}", GlobalConfig.WebTempPath, filename);

                // FileMode.Create overwrites an existing file of the same name.
                using (FileStream fs = new FileStream(filepath, FileMode.Create, FileAccess.Write))
                {
                    fs.Write(decodedImg, 0, decodedImg.Length);
                    fs.Close();
                    
                    string tmp = string.Format("src=\"{0}\"", filename);

                    // The replacement is made by position, and the search restarts on the new html
                    // because indexes shift; the replaced source no longer matches, so the loop
                    // ends.
                    html = html.Remove(match.Index, match.Length).Insert(match.Index, tmp);

                    mailMaker.RelateFiles.Add(new TORVINIA.MailCarrier.AuxNet.AuxAttachFile(filepath, filename));
                }

                match = regex.Match(html);
            }
        }
        catch
        {
        }

        return html;
    }
}
