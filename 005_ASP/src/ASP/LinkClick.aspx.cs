/*
 * Lists every tracked link of a campaign with its click count. The grid calls the helper methods
 * to render counts as links to per-recipient and per-domain analysis pages for that link. Campaign
 * number and type are loaded on the first request and restored from ViewState on postbacks, as on
 * the other report pages.
 */
namespace ASP {
    using System;
    using System.Data;
    using System.Data.SqlClient;
    using System.Web;
    using System.Web.Profile;
    using System.Web.Security;
    using System.Web.UI;
    using System.Web.UI.WebControls;
    using System.Web.UI.WebControls.WebParts;
    using System.Web.UI.HtmlControls;
    
    using Telerik.Web.UI;
    using Telerik.Charting;
    using TORVINIA.Mailer.StgBase;
    using static TORVINIA.Mailer.StgBase.Tmsp;

    public class Campaign_Report_LinkClick : System.Web.UI.Page, System.Web.SessionState.IRequiresSessionState {
        protected ASP.global_asax ApplicationInstance {
            get {
                return ((ASP.global_asax)(this.Context.ApplicationInstance));
            }
        }

        protected DefaultProfile Profile {
            get {
                return ((DefaultProfile)(this.Context.Profile));
            }
        }

        protected Guid _campaignId;
        protected int _campaignNo;
        private CampaignType _campaignType;

        protected ScriptManager MainScriptManager;
        protected Image Image1;
        protected Label CampaignLabel;
        protected LinkButton RefreshButton;
        protected HyperLink ReportLink;
        protected RadGrid LogGrid;
        protected HtmlForm form1;

        protected void Page_Load(object sender, EventArgs e) {
            _campaignId = WebParam.GetGuidParamValue("campaign");

            if (!IsPostBack) {
                LoadCampaign();
                InitializeUI();
            }
            else {
                LoadCampaignFromViewState();
            }
        }

        private void InitializeUI() {
            // Only Send campaigns get a back link here; for other types, ReportLink keeps whatever
            // the markup gives it.
            if (_campaignType == CampaignType.Send) ReportLink.NavigateUrl = "../Send/Reporting.aspx?campaign=" + _campaignId.ToString();
        }

        /// <summary>
        /// If the query or connection throws, the grid is bound to an empty table with the columns
        /// cl_id, cl_name, cl_desturl and clickcount, so it renders with no rows instead of
        /// failing.
        /// </summary>
        protected void LogGrid_NeedDataSource(object source, GridNeedDataSourceEventArgs e) {
            try {
                SqlConnection conn = new SqlConnection(GlobalConfig.ConnString);

                DataSet ds = Tmsp.LinkClickLogSelectClickCount(conn, _campaignNo);
                LogGrid.DataSource = ds;
            }
            catch {
                DataTable emptyTable = new DataTable("LinkClickLog");
                emptyTable.Columns.Add("cl_id", typeof(Guid));
                emptyTable.Columns.Add("cl_name", typeof(string));
                emptyTable.Columns.Add("cl_desturl", typeof(string));
                emptyTable.Columns.Add("clickcount", typeof(int));
                LogGrid.DataSource = emptyTable;
            }
        }

        protected void ApplyButton_Click(object sender, EventArgs e) {
            LogGrid.Rebind();
        }
		
		protected void RefreshButton_Click(object sender, EventArgs e)
		{
            LogGrid.Rebind();
        }

        /// <summary>
        /// The campaign fields are filled only when exactly one row comes back, and only then
        /// stored in ViewState for postbacks.
        /// </summary>
        private void LoadCampaign() {
            SqlConnection conn = new SqlConnection(GlobalConfig.ConnString);

            DataSet ds = Tmsp.CampaignSelectById(conn, _campaignId);
            if (ds.Tables[0].Rows.Count == 1) {
                DataRow row = ds.Tables[0].Rows[0];
                _campaignId = (Guid)row["c_id"];
                _campaignNo = (int)row["c_no"];
                _campaignType = (CampaignType)row["c_type"];
                CampaignLabel.Text = (string)row["c_name"];

                ViewState["_campaignNo"] = _campaignNo;
                ViewState["_campaignType"] = _campaignType;
            }
        }

        private void LoadCampaignFromViewState() {
            _campaignNo = (int)ViewState["_campaignNo"];
            _campaignType = (CampaignType)ViewState["_campaignType"];
        }

        /// <summary>
        /// This builds an anchor to LinkClickPerMessage.aspx that carries the campaign id and link
        /// id, with the count as the link text.
        /// </summary>
        protected string GetClickCount(Guid link, int clickCount) {
            return string.Format("<a href=\"LinkClickPerMessage.aspx?campaign={0}&link={1}\" title=\"메일 수신자별 링크 클릭 분석\">{2}</a>", _campaignId, link, clickCount.ToString());
        }

        /// <summary>
        /// This is the same as GetClickCount, but it targets LinkClickByDomain.aspx; the count
        /// passed in is shown as the link text.
        /// </summary>
        protected string GetVisitCount(Guid link, int clickCount) {
            return string.Format("<a href=\"LinkClickByDomain.aspx?campaign={0}&link={1}\" title=\"수신 도메인별 링크 클릭 분석\">{2}</a>", _campaignId, link, clickCount.ToString());
        }

        /// <summary>
        /// The URL is returned unchanged.
        /// </summary>
        protected string GetDestUrl(string destUrl) {
            return destUrl;
        }
    }
}
