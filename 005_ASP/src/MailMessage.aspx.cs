/*
 * Shows and saves the sender and recipient settings of a campaign's mail message, as one tab of a
 * step-by-step sequence of pages. On first load it reads the stored campaign target row, runs the
 * campaign's own data-source query to fill both recipient drop-downs with its column names, and
 * then selects the stored choices. The secure-mail flag is kept in ViewState so postbacks need no
 * database read. Prev and Next save the form, together with the subject, body and charset reread
 * from the database, and then redirect to the neighbouring page.
 */
using System;
using System.Data;
using System.Web;
using System.Web.Profile;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;
using System.Data.SqlClient;
using TORVINIA.Mailer.StgBase;

public partial class Campaign_Send_MailMessage : System.Web.UI.Page
{
    protected Guid _campaign;
    protected bool _isSecureMail;

    protected void Page_Load(object sender, EventArgs e)
    {
        // Read on every request, postbacks included, because the click handlers and PreRender need
        // the campaign id too.
        _campaign = WebParam.GetGuidParamValue("campaign");

        if (!IsPostBack)
        {
            using (SqlConnection conn = new SqlConnection(GlobalConfig.ConnString))
            {
                DataSet dataSet;
                DataRow dr;

                dataSet = Tmsp.CampaignTargetSelectById(conn, _campaign);
                dr = dataSet.Tables[0].Rows[0];
                string connStr = dr["ct_connstr"] as string;
                string query = dr["ct_query"] as string;
                // Must run before the SelectedValue assignments below, since a drop-down can only
                // select a value already among its items.
                LoadRcptToField(connStr, query);

                FromTextBox.Text = dr["ct_from_addr"] as string;
                FromNameTextBox.Text = dr["ct_from_name"] as string;
                ToAddrDropDownList.SelectedValue = dr["ct_toaddr_field"] as string;
                ToNameDropDownList.SelectedValue = dr["ct_toname_field"] as string;

                dataSet = Tmsp.CampaignSelectById(conn, _campaign);
                dr = dataSet.Tables[0].Rows[0];
                Tmsp.CampaignType type = (Tmsp.CampaignType)dr["c_type"];
                if (type == Tmsp.CampaignType.Secure)
                    _isSecureMail = true;
                // Stored because the field is lost between requests; the postback branch casts it
                // back, so it must be set on every first load.
                this.ViewState["_isSecureMail"] = _isSecureMail;

            }
        }
        else
        {
            _isSecureMail = (bool)this.ViewState["_isSecureMail"];
        }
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

        // Only the secure-mail tab is switched on here, and only for secure campaigns.
        if (_isSecureMail)
            TargetingTabStrip.Tabs[4].Visible = true;

        // Falls back to the column names c_email and c_name when nothing has been chosen, for
        // example when no stored field was set.
        if (ToAddrDropDownList.SelectedValue == "")
            ToAddrDropDownList.SelectedValue = "c_email";
        if (ToNameDropDownList.SelectedValue == "")
            ToNameDropDownList.SelectedValue = "c_name";
    }

    protected void PrevButton_Click(object sender, EventArgs e)
    {
        SqlConnection conn = new SqlConnection(GlobalConfig.ConnString);

        try
        {
            DataSet dataSet;
            DataRow dr;

            // Subject, body and charset are reread so that the update, which writes all message
            // columns together, keeps the values last saved on the MailMessage2 page.
            dataSet = Tmsp.CampaignTargetSelectById(conn, _campaign);
            dr = dataSet.Tables[0].Rows[0];
            string subject = dr["ct_subject"] as string;
            string htmlBody = dr["ct_htmlbody"] as string;
            string charset = dr["ct_charset"] as string;

            // Opened only now, for the update; the select above is given the connection while it
            // is still closed.
            conn.Open();

            Tmsp.CampaignTargetMessageUpdate(conn, null, _campaign,
                FromTextBox.Text, FromNameTextBox.Text,
                ToAddrDropDownList.SelectedValue, ToNameDropDownList.SelectedValue,
                subject, htmlBody, charset);
        }
        finally
        {
            conn.Close();
        }

        // Outside the try, so the redirect happens only when the update returned without an
        // exception.
        Response.Redirect("DataSource.aspx?campaign=" + _campaign.ToString());
    }

    protected void NextButton_Click(object sender, EventArgs e)
    {
        SqlConnection conn = new SqlConnection(GlobalConfig.ConnString);

        try
        {
            DataSet dataSet;
            DataRow dr;

            dataSet = Tmsp.CampaignTargetSelectById(conn, _campaign);
            dr = dataSet.Tables[0].Rows[0];
            string subject = dr["ct_subject"] as string;
            string htmlBody = dr["ct_htmlbody"] as string;
            string charset = dr["ct_charset"] as string;

            conn.Open();

            Tmsp.CampaignTargetMessageUpdate(conn, null, _campaign,
                FromTextBox.Text, FromNameTextBox.Text,
                ToAddrDropDownList.SelectedValue, ToNameDropDownList.SelectedValue,
                subject, htmlBody, charset);
        }
        finally
        {
            conn.Close();
        }

        // Same save as PrevButton_Click; only the target page differs.
        Response.Redirect("MailMessage2.aspx?campaign=" + _campaign.ToString());
    }

    /// <summary>
    /// Takes the column names from the campaign query's result and adds each name to both
    /// drop-downs in result order. For example, a query returning c_email and c_name gives each
    /// list those two items. The adapter opens and closes the connection itself. Any failure, such
    /// as a missing data source or a bad query, is swallowed and leaves the lists as they are.
    /// </summary>
    private void LoadRcptToField(string connStr, string query)
    {
        bool isODBCConnStr = IsODBCConnectionString(connStr);

        try
        {

            System.Data.IDbConnection conn;
            System.Data.IDbCommand cmd;
            System.Data.IDataAdapter adapter;

            if (isODBCConnStr)
            {
                conn = new System.Data.Odbc.OdbcConnection(connStr);
                cmd = new System.Data.Odbc.OdbcCommand(query, conn as System.Data.Odbc.OdbcConnection);
                adapter = new System.Data.Odbc.OdbcDataAdapter(cmd as System.Data.Odbc.OdbcCommand);
            }
            else
            {
                conn = new System.Data.OleDb.OleDbConnection(connStr);
                cmd = new System.Data.OleDb.OleDbCommand(query, conn as System.Data.OleDb.OleDbConnection);
                adapter = new System.Data.OleDb.OleDbDataAdapter(cmd as System.Data.OleDb.OleDbCommand);
            }

            DataSet dataSet = new DataSet();
            // Runs the whole query and loads its rows, although only the column schema of the
            // first table is used.
            adapter.Fill(dataSet);

            foreach (DataColumn col in dataSet.Tables[0].Columns)
            {
                ToAddrDropDownList.Items.Add(new ListItem(col.ColumnName));
                ToNameDropDownList.Items.Add(new ListItem(col.ColumnName));
            }
        }
        catch
        {
        }
    }

    /// <summary>
    /// Returns true only when the string contains the MySQL ODBC driver marker; every other string,
    /// including one for a different ODBC driver, goes to OleDb.
    /// </summary>
    private bool IsODBCConnectionString(string connectionString)
    {
        bool ret = false;

        if (connectionString.IndexOf("Driver={MySQL ODBC") != -1)
            ret = true;

        return ret;
    }

    /// <summary>
    /// Typed accessors that hide the base page members by casting the current context's profile and
    /// application objects.
    /// </summary>
    protected new DefaultProfile Profile
    {
        get { return (DefaultProfile)base.Context.Profile; }
    }
    protected new ASP.global_asax ApplicationInstance
    {
        get { return (ASP.global_asax)base.Context.ApplicationInstance; }
    }
}
