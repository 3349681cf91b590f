/*
 * Frames a campaign's report: on first load it points the content pane at Reporting.aspx for the
 * requested campaign and fills the name, description and creation-time labels from its database
 * row.
 */
using System;
using System.Data;
using System.Data.SqlClient;
using System.Web;
using System.Web.UI;

public partial class Campaign_Send_ReportingFrame : System.Web.UI.Page
{
    protected Guid _campaignId;

    protected void Page_Load(object sender, EventArgs e)
    {
        _campaignId = WebParam.GetGuidParamValue("campaign");

        if (IsPostBack == false)
        {
            ContentPane.ContentUrl = String.Format("Reporting.aspx?campaign={0}", _campaignId.ToString());

            //캠페인 정보
            using (SqlConnection conn = new SqlConnection(GlobalConfig.ConnString))
            {
                DataSet ds = TORVINIA.Mailer.StgBase.Tmsp.CampaignSelectById(conn, _campaignId);
                // Expects the query to return at least one row for the campaign.
                DataRow dr = ds.Tables[0].Rows[0];
                // The as-cast yields null when the column holds DBNull, leaving the label blank.
                CampaignNameLabel.Text = dr["c_name"] as String;
                CampaignDescLabel.Text = dr["c_name_desc"] as String;
                CreateTimeLabel.Text = String.Format("{0:F}", dr["c_createtime"].ToString());
            }
        }

    }
}
