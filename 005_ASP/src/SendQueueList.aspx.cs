/*
 * Binds QueueGrid to the send-queue entries of the campaign named by the "campaign" query value,
 * and shows that campaign's name. The lookup runs on every NeedDataSource call.
 */
using System;
using System.Data;
using System.Data.SqlClient;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;

using TORVINIA.Mailer.StgBase;

public partial class Campaign_Report_SendQueueList : System.Web.UI.Page
{
	protected void Page_Load(object sender, EventArgs e)
	{

	}
	protected void QueueGrid_NeedDataSource(object sender, Telerik.Web.UI.GridNeedDataSourceEventArgs e)
	{
		SqlConnection dbconn = new SqlConnection(GlobalConfig.ConnString);
		Guid campaignId = WebParam.GetGuidParamValue("campaign");
		DataSet campaignDs = Tmsp.CampaignSelectById(dbconn, campaignId );
		// If no single campaign row matches, no data source is assigned and the label stays
		// unchanged.
		if( campaignDs.Tables[0].Rows.Count == 1 )
		{
			DataRow dr = campaignDs.Tables[0].Rows[0];

			Guid cid = (Guid)dr["c_id"];
			int cno = (int)dr["c_no"];

			CampaignLabel.Text = (string)dr["c_name"];

			// The queue is queried by the campaign number read from the campaign row, not by its
			// GUID.
			DataSet queueDs = Tmsp.SendQueueSelectAllTop(dbconn, cno );
			QueueGrid.DataSource = queueDs;
		}
	}
}
