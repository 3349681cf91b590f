/*
 * Lists the recipients who clicked one link of a campaign, with optional filters on recipient
 * address, recipient domain and click date. The link and campaign ids come from the query string
 * on each request. The first request also loads the campaign and shows the link's name and
 * destination. Paging is done by hand: the total count comes from the first result set, and rows
 * before the current page are read and skipped.
 */
namespace ASP {
    using System;
    using System.Data;
    using System.Data.SqlClient;
    using System.Data.SqlTypes;
    using System.Web;
    using System.Web.Profile;
    using System.Web.Security;
    using System.Web.UI;
    using System.Web.UI.WebControls;
    using System.Web.UI.WebControls.WebParts;
    using System.Web.UI.HtmlControls;
    
	using System.Text;
    using Telerik.Web.UI;
    using Telerik.Charting;
    using TORVINIA.Mailer.StgBase;
    using static TORVINIA.Mailer.StgBase.Tmsp;

    public class Campaign_Report_LinkClickPerMessage : System.Web.UI.Page, System.Web.SessionState.IRequiresSessionState {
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

        protected Guid _linkId;
        protected Guid _campaignId;
        protected int _campaignNo;
        private CampaignType _campaignType;

        protected ScriptManager MainScriptManager;
        protected Image Image1;
        protected Label CampaignLabel;
        protected Panel FilterPanel;
        protected HyperLink ReportLink;
        protected TextBox ToTextBox;
        protected TextBox ToDomainTextBox;
        protected RadDatePicker BeginDatePicker;
        protected RadDatePicker EndDatePicker;
        protected Button ApplyButton;
        protected Label LinkNameLabel;
        protected RadGrid LogGrid;
        protected HtmlForm form1;

        protected void Page_Load(object sender, EventArgs e) {
            _linkId = WebParam.GetGuidParamValue("link");
            _campaignId = WebParam.GetGuidParamValue("campaign");

            if (!IsPostBack) {
                LoadCampaign();
                LoadCampaignLink();
                InitializeUI();
            }
            else {
                LoadCampaignFromViewState();
            }
        }

        private void InitializeUI() {
            // For Send campaigns the back link points to the campaign's link click list.
            if (_campaignType == CampaignType.Send) ReportLink.NavigateUrl = "../Report/LinkClick.aspx?campaign=" + _campaignId.ToString();
        }

        protected void LogGrid_ItemDataBound(object sender, GridItemEventArgs e) {
        }

        protected void LogGrid_NeedDataSource(object source, GridNeedDataSourceEventArgs e) {
            SqlConnection conn = new SqlConnection(GlobalConfig.ConnString);
            // Starting from "1=1" lets every optional condition be appended as "AND ...". Single
            // quotes in typed values are doubled before insertion.
            StringBuilder filter = new StringBuilder("1=1 ");
            if (ToTextBox.Text != "") filter.AppendFormat("AND b.sl_to = '{0}' ", ToTextBox.Text.Replace("'", "''"));
            if (ToDomainTextBox.Text != "") filter.AppendFormat("AND b.sl_to_domain = '{0}' ", ToDomainTextBox.Text.Replace("'", "''"));
            // The date filter applies when either picker has a value, and a missing side falls
            // back to today. The end is moved one day on, so begin 3/1 and end 3/10 give clicks
            // from 3/1 up to but not including 3/11. Dates use the "d" short date format.
            if (BeginDatePicker.SelectedDate != null || EndDatePicker.SelectedDate != null) {
                DateTime begin = BeginDatePicker.SelectedDate == null ? DateTime.Today : BeginDatePicker.SelectedDate.GetValueOrDefault();
                DateTime end = EndDatePicker.SelectedDate == null ? DateTime.Today : EndDatePicker.SelectedDate.GetValueOrDefault();
                filter.AppendFormat("AND cl_clicktime >= '{0:d}' AND cl_clicktime < '{1:d}' ", begin, end.AddDays(1));
            }

            // This is a zero-based page index, used to work out how many rows to skip.
            int startIndexOffset = LogGrid.CurrentPageIndex;

            DataTable logTable = new DataTable("LinkClickLog");
            logTable.Columns.Add("sl_msgid", typeof(Guid));
            logTable.Columns.Add("sl_time", typeof(DateTime));
            logTable.Columns.Add("sl_from", typeof(string));
            logTable.Columns.Add("sl_to", typeof(string));
            logTable.Columns.Add("sl_read_time", typeof(DateTime));
            logTable.Columns.Add("cl_clicktime", typeof(DateTime));
            logTable.Columns.Add("cl_clickcount", typeof(int));
            
            try {
                conn.Open();
                SqlDataReader reader = Tmsp.LinkClickLogSelectMsgId(conn, _campaignNo, _linkId, filter.ToString());
                if (reader.Read()) {
                    // The first result set holds the total number of matching rows. It sets
                    // VirtualItemCount so the grid shows paging for all rows while the table holds
                    // only the current page.
                    LogGrid.MasterTableView.VirtualItemCount = (int)reader[0];
                    if (reader.NextResult()) {
                        // This skips the rows of earlier pages. For example, page index 2 with a
                        // page size of 20 skips 40 rows, and the next loop then reads rows 41–60.
                        for (int i = 0; i < startIndexOffset * LogGrid.PageSize; i++) reader.Read();
                        // If the reader runs out before PageSize rows, the loop adds nothing more,
                        // which gives a short last page.
                        for (int i = 0; i < LogGrid.PageSize; i++) {
                            if (reader.Read()) {
                                DataRow NewRow = logTable.NewRow();
                                NewRow["sl_msgid"] = reader["sl_msgid"];
                                NewRow["sl_time"] = reader["sl_time"];
                                NewRow["sl_from"] = reader["sl_from"];
                                NewRow["sl_to"] = reader["sl_to"];
                                NewRow["sl_read_time"] = reader["sl_read_time"];
                                NewRow["cl_clicktime"] = reader["cl_clicktime"];
                                NewRow["cl_clickcount"] = reader["cl_clickcount"];
                                logTable.Rows.Add(NewRow);
                            }
                        }
                    }
                }
                reader.Close();
            }
            finally {
                // The connection is closed even if the query or the reads throw.
                conn.Close();
            }
            // If the first result set is empty, the table stays empty and the grid shows no rows.
            LogGrid.DataSource = logTable;
        }

        protected void ApplyButton_Click(object sender, System.EventArgs e) {
            LogGrid.Rebind();
        }

        /// <summary>
        /// The campaign fields and ViewState are set only when exactly one campaign row comes back.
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
        /// The label shows "name (url)". ToString turns a database null into an empty string.
        /// </summary>
        private void LoadCampaignLink() {
            SqlConnection conn = new SqlConnection(GlobalConfig.ConnString);

            DataSet ds = Tmsp.CampaignLinkSelectById(conn, _linkId);
            if (ds.Tables[0].Rows.Count == 1) {
                DataRow row = ds.Tables[0].Rows[0];
                string linkName = row["cl_name"].ToString();
                string destUrl = row["cl_desturl"].ToString();

                LinkNameLabel.Text = string.Format("{0} ({1})", linkName, destUrl);
            }
        }
    }
}
