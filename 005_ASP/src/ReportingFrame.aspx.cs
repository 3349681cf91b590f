/*
 * Frame page for a relay campaign's report. On first load it points ContentPane at Reporting.aspx
 * for the same campaign and fills the name, description and creation-time labels from the campaign
 * row.
 */
using System;
using System.Data;
using System.Data.SqlClient;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;

using TORVINIA.Mailer.StgBase;

public partial class Campaign_Relay_ReportingFrame
    : System.Web.UI.Page
{
	protected Guid _campaignId;

	protected void Page_Load(object sender, EventArgs e)
	{
		_campaignId = WebParam.GetGuidParamValue("campaign");

		if (!this.IsPostBack)
		{
			this.ContentPane.ContentUrl = String.Format(@"Reporting.aspx?campaign={0}", _campaignId.ToString());

			using (SqlConnection conn = new SqlConnection(GlobalConfig.ConnString))
			{
				DataSet ds = Tmsp.CampaignSelectById(conn, _campaignId);
				// Throws if no campaign matches the GUID, since Rows[0] is read without a row
				// check.
				DataRow dr = ds.Tables[0].Rows[0];
	
				this.CampaignNameLabel.Text = dr["c_name"] as string;
				this.CampaignDescLabel.Text = dr["c_name_desc"] as string;
				this.CreateTimeLabel.Text = String.Format("{0:F}", dr["c_createtime"]);
			}
		}
	}
}
