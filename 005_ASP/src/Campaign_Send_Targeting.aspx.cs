/*
 * On the first request only, reads the campaign's send status and redirects the browser. A
 * campaign in the Wait status goes to DataSource.aspx, and any other status goes to
 * TargetingView.aspx, both with the campaign id in the query string.
 */
using System;
using System.Data;
using System.Data.SqlClient;
using System.Web;
using System.Web.UI;

public partial class Campaign_Send_Targeting : System.Web.UI.Page
{
    private Guid _campaign; //캠페인 아이디
    protected void Page_Load(object sender, EventArgs e)
    {

        _campaign = WebParam.GetGuidParamValue("campaign");

        if (IsPostBack == false)
        {
            TORVINIA.Mailer.StgBase.Tmsp.SendSvcStatus status = GetCampaignStatus(_campaign);
            String url = status != TORVINIA.Mailer.StgBase.Tmsp.SendSvcStatus.Wait ?
                String.Format("TargetingView.aspx?campaign={0}", _campaign.ToString()) :
                String.Format("DataSource.aspx?campaign={0}", _campaign.ToString());


            Response.Redirect(url);
        }
    }

    /// <summary>
    /// Takes so_status from the first row of the first table and casts it to SendSvcStatus; if the
    /// campaign has no row, Rows[0] throws.
    /// </summary>
    private TORVINIA.Mailer.StgBase.Tmsp.SendSvcStatus GetCampaignStatus(Guid campaign)
    {
        SqlConnection conn = new SqlConnection(GlobalConfig.ConnString);
        DataSet ds = TORVINIA.Mailer.StgBase.Tmsp.SendOptionSelectById(conn, campaign);
        DataRow dr = ds.Tables[0].Rows[0];
        return (TORVINIA.Mailer.StgBase.Tmsp.SendSvcStatus)dr["so_status"];
    }
}
