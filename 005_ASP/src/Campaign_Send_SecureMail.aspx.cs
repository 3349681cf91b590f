/*
 * Edits a campaign's secure-mail settings. On first load it reads the campaign target row and runs
 * that row's stored query to list the result's column names in the password-field dropdown. It
 * then fills the ActiveX template, falling back to Template/maintemplateU.html when the template
 * is empty, and fills the encrypted body. It records in ViewState whether the campaign type is
 * Secure, so postbacks can restore the flag. PreRender points the tab links at sibling pages with
 * the campaign id, and for secure campaigns it shows the fifth tab and hooks a client handler on
 * Prev. Next saves the fields and redirects to CampaignSend.aspx.
 */
using System;
using System.Data;
using System.Data.Odbc;
using System.Data.OleDb;
using System.Data.SqlClient;
using System.IO;
using System.Web.UI.WebControls;

public partial class Campaign_Send_SecureMail : System.Web.UI.Page
{
    protected Guid _campaign;
    protected Boolean _isSecureMail;

    protected void Page_Load(object sender, EventArgs e)
    {
        _campaign = WebParam.GetGuidParamValue("campaign");

        if (IsPostBack == false)
        {
            using (SqlConnection conn = new SqlConnection(GlobalConfig.ConnString))
            {
                DataSet ds = TORVINIA.Mailer.StgBase.Tmsp.CampaignTargetSelectById(conn, _campaign);
                // If the campaign has no target row, Rows[0] throws.
                DataRow dr = ds.Tables[0].Rows[0];

                String connStr = dr["ct_connstr"] as String;
                String query = dr["ct_query"] as String;

                // This must run before SelectedValue is set below, so the stored column name can
                // be matched among the loaded items.
                LoadPasswordField(connStr, query);

                SecurePwdDropDownList.SelectedValue = dr["ct_pwd_field"] as String;
                ActiveXTemplateTextBox.Text = dr["ct_activex_template"] as String;
                // A DBNull column also lands here, because the as-cast gives null and TextBox.Text
                // reads back as empty.
                if (ActiveXTemplateTextBox.Text == "")
                {
                    String template = File.ReadAllText(Server.MapPath("~/Template/maintemplateU.html"));
                    ActiveXTemplateTextBox.Text = template;
                }
                EncryptedMsgEditor.Content = dr["ct_encrypt_body"] as String;

                ds = TORVINIA.Mailer.StgBase.Tmsp.CampaignSelectById(conn, _campaign);
                dr = ds.Tables[0].Rows[0];

                if ((TORVINIA.Mailer.StgBase.Tmsp.CampaignType)dr["c_type"] == TORVINIA.Mailer.StgBase.Tmsp.CampaignType.Secure)
                    _isSecureMail = true;

                // A later postback reads this entry back directly, so it must be written on every
                // first load.
                ViewState["_isSecureMail"] = _isSecureMail;
            }
        }
        else
        {
            _isSecureMail = (Boolean)ViewState["_isSecureMail"];
        }
    }

    protected void Page_PreRender(object sender, EventArgs e)
    {
        // The Guid prints in its default hyphenated form, e.g.
        // "?campaign=1b4e28ba-2fa1-11d2-883f-0016d3cca427".
        String queryString = "?campaign=" + _campaign;

        TargetingTabStrip.Tabs[0].NavigateUrl = "DataSource.aspx" + queryString;
        TargetingTabStrip.Tabs[1].NavigateUrl = "MailMessage.aspx" + queryString;
        TargetingTabStrip.Tabs[2].NavigateUrl = "MailMessage2.aspx" + queryString;
        TargetingTabStrip.Tabs[3].NavigateUrl = "MailMessageLink.aspx" + queryString;
        TargetingTabStrip.Tabs[4].NavigateUrl = "SecureMail.aspx" + queryString;
        TargetingTabStrip.Tabs[5].NavigateUrl = "CampaignSend.aspx" + queryString;

        // Non-secure campaigns keep the tab visibility and Prev behaviour set in the markup.
        if (_isSecureMail)
        {
            TargetingTabStrip.Tabs[4].Visible = true;
            PrevButton.OnClientClick = "return PrevButtonClientClick()";
        }
    }

    protected void PrevButton_Click(object sender, EventArgs e)
    {
        Response.Redirect("MailMessageLink.aspx?campaign=" + _campaign.ToString());
    }

    protected void NextButton_Click(object sender, EventArgs e)
    {
        SqlConnection conn = new SqlConnection(GlobalConfig.ConnString);
        try
        {
            String actveXTemplate = ActiveXTemplateTextBox.Text;
            String securePwdField = SecurePwdDropDownList.SelectedValue;
            // The ID caption and secure-info field are always saved as empty strings from this
            // page.
            String iDCaption = "";
            String secureInfoField = "";
            String encryptedMsg = EncryptedMsgEditor.Content;

            conn.Open();
            TORVINIA.Mailer.StgBase.Tmsp.CampaignTargetSecureMailUpdate(conn, null, _campaign, actveXTemplate, securePwdField, iDCaption, secureInfoField, encryptedMsg);
        }
        finally
        {
            // The finally block closes the connection even when the update throws. In that case
            // the redirect below is skipped.
            conn.Close();
        }

        Response.Redirect("CampaignSend.aspx?campaign=" + _campaign.ToString());
    }

    private void LoadPasswordField(String connStr, String query)
    {
        //ODBC connectionString 확인
        Boolean isOdbc = IsODBCConnectionString(connStr);

        try
        {
            IDbConnection conn;
            IDbCommand cmd;
            IDataAdapter da;

            if (isOdbc)
            {
                conn = new OdbcConnection(connStr);
                cmd = new OdbcCommand(query, (conn as OdbcConnection));
                da = new OdbcDataAdapter(cmd as OdbcCommand);
            }
            else
            {
                conn = new OleDbConnection(connStr);
                cmd = new OleDbCommand(query, (conn as OleDbConnection));
                da = new OleDbDataAdapter(cmd as OleDbCommand);
            }

            DataSet ds = new DataSet();
            // Fill runs the whole query only to learn its column names. Any failure leaves the
            // dropdown empty, because the catch below discards it.
            da.Fill(ds);
            foreach (DataColumn dc in ds.Tables[0].Columns)
            {
                SecurePwdDropDownList.Items.Add(new ListItem(dc.ColumnName));
            }
        }
        catch
        {
            //IGNORE
        }
    }

    private Boolean IsODBCConnectionString(string connectionString)
    {
        Boolean isODBC = false;

        // This is the same case-sensitive MySQL ODBC substring test used to choose between ODBC
        // and OLE DB.
        if (connectionString.IndexOf("Driver={MySQL ODBC") != -1)
        {
            isODBC = true;
        }

        return isODBC;
    }
}
