/*
 * Edits a campaign's recipient data source, a connection string and a query, and decides whether
 * the page may move on. On first load it fills both text boxes from the campaign target row and
 * stores in view state whether the campaign is of secure type, so that postbacks keep the flag.
 * Before rendering, it points the tabs at sibling pages for the same campaign. For secure
 * campaigns it shows the secure-mail tab and checks the stored license type.
 */
using System;
using System.Data;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;
using System.Data.SqlClient;

using Telerik.Web.UI;

using TORVINIA.Mailer.StgBase;

public partial class Campaign_Send_DataSource : System.Web.UI.Page
{
    protected Guid _campaign;
    protected bool _isSecureMail = false;

    protected void Page_Load(object sender, EventArgs e)
    {
        // Read on every request, including postbacks, so the tab links and the save always use the
        // campaign id from the query string.
        _campaign = WebParam.GetGuidParamValue("campaign");

        if (!IsPostBack)
        {
            using (SqlConnection conn = new SqlConnection(GlobalConfig.ConnString))
            {
                DataSet ds = Tmsp.CampaignTargetSelectById(conn, _campaign);
                // Takes the first row only; the campaign is expected to have a target row.
                DataRow row = ds.Tables[0].Rows[0];

                ConnStrTextBox.Text = row["ct_connstr"] as string;
                QueryTextBox.Text = row["ct_query"] as string;

                ds = Tmsp.CampaignSelectById(conn, _campaign);
                row = ds.Tables[0].Rows[0];

                Tmsp.CampaignType ctype = (Tmsp.CampaignType)row["c_type"];
                if (ctype == Tmsp.CampaignType.Secure)
                    _isSecureMail = true;

                // Page fields reset on each request, so the flag is kept in view state for the
                // postback branch below.
                ViewState["_isSecureMail"] = _isSecureMail;
            }
        }
        else
            _isSecureMail = (bool)ViewState["_isSecureMail"];
    }


    protected void Page_PreRender(object sender, EventArgs e)
    {
        string qstr = "?campaign=" + _campaign;

        TargetingTabStrip.Tabs[0].NavigateUrl = "DataSource.aspx" + qstr;
        TargetingTabStrip.Tabs[1].NavigateUrl = "MailMessage.aspx" + qstr;
        TargetingTabStrip.Tabs[2].NavigateUrl = "MailMessage2.aspx" + qstr;
        TargetingTabStrip.Tabs[3].NavigateUrl = "MailMessageLink.aspx" + qstr;
        TargetingTabStrip.Tabs[4].NavigateUrl = "SecureMail.aspx" + qstr;
        TargetingTabStrip.Tabs[5].NavigateUrl = "CampaignSend.aspx" + qstr;

        /**
         * 2009.11.09
         * License Type에 따른 보안 분석 작업 기능 제한
         */
        if (_isSecureMail)
        {
            TargetingTabStrip.Tabs[4].Visible = true;

            //2012.05.29 라이선스 타입 읽어오기
            SqlConnection conn = new SqlConnection(GlobalConfig.ConnString);
            conn.Open();
            string LicenseType;
            Tmsp.GlobalConfigGetValue(conn, "LicenseType", out LicenseType);
            // Only license types "2" and "6" leave Next enabled; any other value shows the notice
            // and blocks saving.
            if(LicenseType != "2" && LicenseType != "6")
            {
                    
                Literal1.Visible = true;
                NextButton.Enabled = false;
            }           
            conn.Close();                          
        }
    }

    protected void NextButton_Click(object sender, EventArgs e)
    {
        // Only the Mailer's login users, whose tree holds the campaigns, set a recipients query.
        if (Tmsp.LoginUserSelectByName(new SqlConnection(GlobalConfig.ConnString), User.Identity.Name).Tables[0].Rows.Count == 0)
            return;

        SqlConnection conn = new SqlConnection(GlobalConfig.ConnString);
        try
        {
            conn.Open();
            Tmsp.CampaignTargetDataSourceUpdate(conn, null, _campaign,
                ConnStrTextBox.Text, QueryTextBox.Text);
        }
        finally
        {
            conn.Close();
        }

        // Goes to the message step only after the update has run.
        Response.Redirect("MailMessage.aspx?campaign=" + _campaign.ToString());
    }
}
