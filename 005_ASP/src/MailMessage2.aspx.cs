/*
 * Edits the subject, HTML body and charset of a campaign message, and lists the data-source
 * columns as [%field%] tokens that can be pasted into the text. On first load it reads the
 * campaign target row, runs the campaign query only to get column names, stores those tokens in
 * ViewState, records the secure-mail flag and fills the template list. Before Next saves the
 * message, every [%...%] token in the subject and body is checked against the stored tokens. Prev
 * and Next write the message together with the sender and recipient fields reread from the
 * database. Ajax requests reload the attachment grid or load the selected template into the
 * editor, and a grid command deletes the selected attachments in one transaction.
 */
using System;
using System.Data;
using System.Collections;
using System.Web;
using System.Web.Profile;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;
using System.Data.SqlClient;
using System.Text.RegularExpressions;
using TORVINIA.Mailer.StgBase;
using Telerik.Web.UI;

public partial class Campaign_Send_MailMessage2 : System.Web.UI.Page
{
    protected Guid _campaign;
    protected bool _isSecureMail;
    /// <summary>
    /// Set to "none" in PreRender for secure campaigns and left empty otherwise; it is exposed to
    /// the page markup.
    /// </summary>
    protected string _displaySecureMode = "";

    protected void Page_Load(object sender, EventArgs e)
    {
        _campaign = WebParam.GetGuidParamValue("campaign");

        if (!IsPostBack)
        {
            using (SqlConnection conn = new SqlConnection(GlobalConfig.ConnString))
            {
                DataSet dataSet;
                DataRow dr;

                dataSet = Tmsp.CampaignTargetSelectById(conn, _campaign);
                dr = dataSet.Tables[0].Rows[0];
                SubjectTextBox.Text = dr["ct_subject"] as string;
                BodyEditor.Content = dr["ct_htmlbody"] as string;
                CharsetDropDownList.SelectedValue = dr["ct_charset"] as string;

                string connStr = dr["ct_connstr"] as string;
                string query = dr["ct_query"] as string;
                // Besides building the clickable field list, this fills ViewState["fieldNames"],
                // which NextButton_Click relies on through IsValidDbFields.
                LoadDateField(connStr, query);

                dataSet = Tmsp.CampaignSelectById(conn, _campaign);
                dr = dataSet.Tables[0].Rows[0];
                Tmsp.CampaignType type = (Tmsp.CampaignType)dr["c_type"];
                if (type == Tmsp.CampaignType.Secure)
                    _isSecureMail = true;
                this.ViewState["_isSecureMail"] = _isSecureMail;

                // Runs after the flag is stored, and on first load only, because the drop-down
                // items persist across postbacks.
                LoadTemplateList(conn);

            }
        }
        else
        {
            _isSecureMail = (bool)this.ViewState["_isSecureMail"];
        }

        // Runs on every request. For accounts of type "User", the editor's first image path
        // becomes a per-user folder named by the session login id, for example
        // ~/MediaFile/Users/alice.
        string _loginAccountType = (string)Session["userType"];
        if (_loginAccountType == "User")
            BodyEditor.ImageManager.ViewPaths[0] = string.Format("~/MediaFile/Users/{1}", GlobalConfig.MediaFolder, (string)Session["loginId"]);
    }

    protected void Page_PreRender(object sender, EventArgs e)
    {
        string query = "?campaign=" + _campaign;
        TargetingTabStrip.Tabs[0].NavigateUrl = "DataSource.aspx" + query;
        TargetingTabStrip.Tabs[1].NavigateUrl = "MailMessage.aspx" + query;
        TargetingTabStrip.Tabs[2].NavigateUrl = "MailMessage2.aspx" + query;
        TargetingTabStrip.Tabs[3].NavigateUrl = "MailMessageLink.aspx" + query;
        TargetingTabStrip.Tabs[4].NavigateUrl = "SecureMail.aspx" + query;
        TargetingTabStrip.Tabs[5].NavigateUrl = "CampaignSend.aspx" + query;

        // A secure campaign shows its tab and hides the attachment grid.
        if (_isSecureMail)
        {
            TargetingTabStrip.Tabs[4].Visible = true;
            _displaySecureMode = "none";
            AttachGrid.Visible = false;
        }

        // Set on every render, so the drop-down's change always calls the client function; the
        // server handles the resulting "LoadTemplate" Ajax argument.
        TemplateDropDownList.Attributes["onchange"] = "ClientSelectedIndexChanging();";
    }

    protected void RecvDeniedButton_Click(object sender, EventArgs e)
    {
        string beginMarker = "<!--RecvDenied Begin-->";
        string endMarker = "<!--RecvDenied End-->";


        RadEditor editor = BodyEditor;

        string body = editor.Content;

        string fmt1 = @"<br />{0}<div style='background: #cccccc; height: 30px; padding: 10px'>본 메일은 회원가입시 메일수신 동의를 하신분에 한하여 발송되는 메일입니다.<br />메일수신을 원하지 않을 경우 <a href='{3}/RecvDeniedEx.aspx?campaign={2}&email=[%c_email%]'>[수신거부]</a>를 클릭하여 주십시오.</div>{1}<p>&nbsp</p>";

        editor.Content = body + string.Format(fmt1,
            beginMarker, endMarker, _campaign.ToString(),
            GetResolveUrl() + "/Trace"); 

    }

    private string GetResolveUrl()
    {
        string path = Request.Url.OriginalString;
        int last = path.IndexOf("/Campaign/Send/MailMessage2.aspx");
        return path.Substring(0, last);
    }

    protected void PrevButton_Click(object sender, EventArgs e)
    {
        SqlConnection conn = new SqlConnection(GlobalConfig.ConnString);

        try
        {
            DataSet dataSet;
            DataRow dr;

            // Sender and recipient fields are reread so the full-row update keeps what the
            // MailMessage page last saved.
            dataSet = Tmsp.CampaignTargetSelectById(conn, _campaign);
            dr = dataSet.Tables[0].Rows[0];
            string fromAddr = dr["ct_from_addr"] as string;
            string fromName = dr["ct_from_name"] as string;
            string toAddrField = dr["ct_toaddr_field"] as string;
            string toNameField = dr["ct_toname_field"] as string;

            conn.Open();

            Tmsp.CampaignTargetMessageUpdate(conn, null, _campaign,
                fromAddr, fromName, toAddrField, toNameField, SubjectTextBox.Text,
                BodyEditor.Content, CharsetDropDownList.SelectedValue);
        }
        finally
        {
            conn.Close();
        }

        Response.Redirect("MailMessage.aspx?campaign=" + _campaign.ToString());
    }

    /// <summary>
    /// Finds every [%name%] token, where the name starts with a letter or underscore, and looks for
    /// the whole token, brackets included, inside the concatenated list of known tokens. For
    /// example, with known tokens "[%c_email%][%c_name%]", "Dear [%c_name%]" passes, while
    /// "[%age%]" fails and is returned in errorField. Text with no tokens passes. Only the first
    /// unknown token is reported.
    /// </summary>
    private bool IsValidDbFields(string text, out string errorField)
    {
        errorField = "";

        string fieldNames = (string)this.ViewState["fieldNames"];


        string ptrn = @"\x5b\x25[a-zA-Z_][a-zA-Z0-9_]*\x25\x5d"; // [%dbfield%]
        Regex regx = new Regex(ptrn, RegexOptions.IgnoreCase);
        for (Match m = regx.Match(text); m.Success; m = m.NextMatch())
        {
            string val = m.ToString();

            if (fieldNames.IndexOf(val) < 0)
            {
                errorField = val;
                return false;
            }
        }

        return true;
    }

    protected void NextButton_Click(object sender, EventArgs e)
    {
        string errorField;
        // The subject is checked before the body, and the first failure shows a client message and
        // returns without saving or redirecting.
        if (!IsValidDbFields(SubjectTextBox.Text, out errorField))
        {
            string script = string.Format("ShowInvalidFieldInSubject('{0}')", errorField);
            System.Web.UI.ScriptManager.RegisterStartupScript(this.Page, this.GetType(),
                "ShowInvalidFieldInSubject", script, true);
            return;
        }
        if (!IsValidDbFields(BodyEditor.Content, out errorField))
        {
            string script = string.Format("ShowInvalidFieldInBody('{0}')", errorField);
            System.Web.UI.ScriptManager.RegisterStartupScript(this.Page, this.GetType(),
                "ShowInvalidFieldInBody", script, true);
            return;
        }

        SqlConnection conn = new SqlConnection(GlobalConfig.ConnString);

        try
        {
            DataSet dataSet;
            DataRow dr;

            dataSet = Tmsp.CampaignTargetSelectById(conn, _campaign);
            dr = dataSet.Tables[0].Rows[0];
            string fromAddr = dr["ct_from_addr"] as string;
            string fromName = dr["ct_from_name"] as string;
            string toAddrField = dr["ct_toaddr_field"] as string;
            string toNameField = dr["ct_toname_field"] as string;

            conn.Open();

            Tmsp.CampaignTargetMessageUpdate(conn, null, _campaign,
                fromAddr, fromName, toAddrField, toNameField, SubjectTextBox.Text,
                BodyEditor.Content, CharsetDropDownList.SelectedValue);
        }
        finally
        {
            conn.Close();
        }

        Response.Redirect("MailMessageLink.aspx?campaign=" + _campaign.ToString());
    }

    /// <summary>
    /// Dispatches on the argument string sent by the client; unknown arguments do nothing.
    /// </summary>
    protected void RadAjaxManager_AjaxRequest(object sender, AjaxRequestEventArgs e)
    {
        if (e.Argument == "AttachFileRefresh")
        {
            AttachGrid.Rebind();
        }
        else if (e.Argument == "LoadTemplate")
        {
            LoadTemplate();
        }
    }

    protected void AttachGrid_NeedDataSource(object source, GridNeedDataSourceEventArgs e)
    {
        SqlConnection conn = new SqlConnection(GlobalConfig.ConnString);
        // Attachments are listed only for this campaign; the grid calls this whenever it needs
        // data, including after Rebind.
        DataSet dataSet = Tmsp.CampaignAttachSelectById(conn, _campaign);

        AttachGrid.DataSource = dataSet;
    }

    protected void AttachGrid_ItemCommand(object source, GridCommandEventArgs e)
    {
        if (e.CommandName == "DeleteSelected")
            DeleteCampaignAttachedFile(e);
    }

    /// <summary>
    /// SelectedValue is a template id for bound items. The inserted "NoTemplates" entry fails
    /// Guid.TryParse, so choosing it leaves the body unchanged. The body is replaced only when
    /// exactly one template row comes back.
    /// </summary>
    protected void LoadTemplate()
    {
        Guid id;
        if (Guid.TryParse(TemplateDropDownList.SelectedValue, out id))
        {
            using (SqlConnection conn = new SqlConnection(GlobalConfig.ConnString))
            {
                DataSet dataSet = Tmsp.TemplateSelectById(conn, id);
                if (dataSet.Tables[0].Rows.Count == 1)
                {
                    DataRow dr = dataSet.Tables[0].Rows[0];
                    BodyEditor.Content = (string)dr["tp_content"];
                }
            }
        }
    }

    /// <summary>
    /// Deletes all selected attachments inside one transaction, so they go together or not at all.
    /// On any exception the transaction is rolled back when it was started, and the exception is
    /// not rethrown. The grid is rebound in both cases.
    /// </summary>
    private void DeleteCampaignAttachedFile(GridCommandEventArgs e)
    {
        SqlConnection conn = new SqlConnection(GlobalConfig.ConnString);
        SqlTransaction tx = null;

        try
        {
            conn.Open();
            tx = conn.BeginTransaction();


            foreach (GridItem item in AttachGrid.SelectedItems)
            {
                // Each row's ca_id comes from the grid's data-key table, indexed by the item's
                // position.
                Guid id = (Guid)((Hashtable)item.OwnerTableView.DataKeyValues[item.ItemIndex])["ca_id"];
                Tmsp.CampaignAttachDelete(conn, tx, id);
            }

            tx.Commit();
        }
        catch
        {
            if (tx != null)
                tx.Rollback();
        }
        finally
        {
            conn.Close();
        }

        AttachGrid.Rebind();
    }

    protected string GetFileSize(int fileSize)
    {
        return WebUtils.GetFormattedFileSize(fileSize);
    }

    /// <summary>
    /// Builds a link whose click calls the client function OpenCampaignLink with the guid, showing
    /// the name as its text.
    /// </summary>
    protected string GetCampaignLink(Guid link, string name)
    {
        return string.Format(@"<a href=""#link"" onclick=""return OpenCampaignLink('{0}')"">{1}</a>", link.ToString(), name);
    }

    /// <summary>
    /// Opens a reader on the campaign query and uses only its column names, without reading rows.
    /// For columns c_email and c_name, Literal1 gets two comma-separated paste links and fieldNames
    /// becomes "[%c_email%][%c_name%]".
    /// </summary>
    private void LoadDateField(string connectionString, string query)
    {
        bool isODBCConnStr = IsODBCConnectionString(connectionString);
        IDbConnection conn = null;
        IDbCommand cmd = null;
        IDataReader reader = null;
        try
        {
            if (isODBCConnStr)
            {
                conn = new System.Data.Odbc.OdbcConnection(connectionString);
                cmd = new System.Data.Odbc.OdbcCommand(query, conn as System.Data.Odbc.OdbcConnection);
            }
            else
            {
                conn = new System.Data.OleDb.OleDbConnection(connectionString);
                cmd = new System.Data.OleDb.OleDbCommand(query, conn as System.Data.OleDb.OleDbConnection);
            }


            // The reader and connection are closed in finally, whether the query succeeds or
            // fails.
            conn.Open();

            reader = cmd.ExecuteReader();
            
            string fieldNames = "";
            for (int count = 0; count < reader.FieldCount; count++)
            {
                DataColumn newColumn = new DataColumn();
                newColumn.ColumnName = reader.GetName(count);

                if (Literal1.Text != "")
                    Literal1.Text += ", ";

                Literal1.Text += string.Format(@"<a style='text-decoration: none' href='javascript:PasteField(""{0}"")'>[%{0}%]</a>", reader.GetName(count));
                fieldNames += string.Format("[%{0}%]", reader.GetName(count));
            }

            this.ViewState["fieldNames"] = fieldNames;
        }
        catch
        {
            // No fields where the data source is not chosen yet or does not answer.
            this.ViewState["fieldNames"] = "";
        }
        finally
        {
            if (reader != null)
                reader.Close();
            if (conn != null)
                conn.Close();
        }
    }

    /// <summary>
    /// Administrators get every template; everyone else gets only templates owned by their login
    /// name. An unknown user gets type 0 from GetAccountType.
    /// </summary>
    private void LoadTemplateList(SqlConnection conn)
    {
        string loginId = System.Web.HttpContext.Current.User.Identity.Name;

        int accountType = GetAccountType(loginId);

        DataSet dataSet = (accountType == (int)global::User.AccountType.Adminstrator) ?
            Tmsp.TemplateSelectAll(conn) :
            Tmsp.TemplateSelectByOwnerId(conn, loginId);

        if (dataSet.Tables[0].Rows.Count > 0)
        {
            TemplateDropDownList.DataSource = dataSet;
            TemplateDropDownList.DataBind();
        }

        // Inserted after binding so the placeholder is always the first item, even when no
        // templates exist.
        TemplateDropDownList.Items.Insert(0, new ListItem("템플릿 없음", "NoTemplates"));
    }

    private bool IsODBCConnectionString(string connectionString)
    {
        bool ret = false;

        if (connectionString.IndexOf("Driver={MySQL ODBC") != -1)
            ret = true;

        return ret;
    }

    /// <summary>
    /// Returns lu_type from the first matching login row, or 0 when no row is found.
    /// </summary>
    private int GetAccountType(string loginId)
    {
        int type = 0;

        SqlConnection conn = new SqlConnection(GlobalConfig.ConnString);
        DataSet dataSet = Tmsp.LoginUserSelectByName(conn, loginId);
        if (dataSet.Tables[0].Rows.Count > 0)
        {
            DataRow dr = dataSet.Tables[0].Rows[0];
            type = (int)dr["lu_type"];
        }

        return type;
    }

    protected new DefaultProfile Profile
    {
        get { return (DefaultProfile)base.Context.Profile; }
    }
    protected new ASP.global_asax ApplicationInstance
    {
        get { return (ASP.global_asax)base.Context.ApplicationInstance; }
    }
}
