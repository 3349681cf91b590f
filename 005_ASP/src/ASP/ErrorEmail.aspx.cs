/*
 * Shows the failed deliveries of one campaign in a grid, offers an export link, and can mark
 * recipients as unsubscribed when their SMTP errors show that the mailbox does not exist.
 * Page_Load reads the campaign id from the query string on every request. On the first request it
 * loads the campaign number and type from the database and stores them in ViewState; on postbacks
 * it restores them from there. A date range filters the grid query and the export link only for
 * Relay campaigns whose no-range box is cleared. The delete action takes address book ids from the
 * campaign's target query, then updates matching contacts in batches of 500 per transaction.
 */
namespace ASP {
    using System;
    using System.Collections.Generic;
    using System.Data;
    using System.Data.SqlTypes;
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
    using static TORVINIA.Mailer.StgBase.Tmsp;
    using Telerik.Web.UI;

    public class Campaign_Report_ErrorEmail : System.Web.UI.Page, System.Web.SessionState.IRequiresSessionState {
        /// <summary>
        /// IsRcptNoSuchUser matches these fragments against the error text, ignoring case. A single
        /// match, together with a 5xx code, marks the recipient as nonexistent.
        /// </summary>
        private static string[] _no_such_user_responses = new string[] {
            "550 5.1.1"
            , "550-5.1.1"
            , "No such user"
            , "User unknown"
            , "mailbox unavailable"
            , "No such ID"
            , "no mail-box"
            , "no mailbox"
            , "unknown user"
            , "is unknown"
            , "is suspended"
            , "user unknown"
            , "user not found"
            , "Mailbox disabled"
            , "Mailbox is inactive"
            , "NOT allowed to RELAY"
            , "Invalid recipient"
            , "No inbox"
            , "No such account"
            , "No such ID"
            , "RDENY"
        };

        protected ScriptManager MainScriptManager;
        protected Image Image1;
        protected Label CampaignLabel;
        protected HtmlAnchor FilterLink;
        protected LinkButton RefreshButton;
        protected HyperLink ReportLink;
        protected RadDatePicker BeginDatePicker;
        protected RadDatePicker EndDatePicker;
        protected CheckBox NoRangeCheckBox;
        protected Button ApplyButton;
        protected LinkButton DelFailedMailLink;
        protected HyperLink ExportLink;
        protected RadAjaxLoadingPanel RadAjaxLoadingPanel1;
        protected RadGrid LogGrid;
        protected RadAjaxManager RadAjaxManager1;
        protected HtmlForm form1;

        /// <summary>
        /// _campaignId is set from the query string on each request. _campaignNo and _campaignType
        /// are filled by LoadCampaign or LoadCampaignFromViewState.
        /// </summary>
        protected Guid _campaignId;
        protected int _campaignNo;
        private CampaignType _campaignType;
        /// <summary>
        /// SetExportLink sets these to short-date strings only when the date range applies;
        /// otherwise they stay null.
        /// </summary>
        protected string _begin;
        protected string _end;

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
		
        /// <summary>
        /// Campaign data must be loaded before SetExportLink runs, because the link depends on the
        /// campaign type and number.
        /// </summary>
        protected void Page_Load(object sender, EventArgs e) {
            _campaignId = WebParam.GetGuidParamValue("campaign");
			
			if (!IsPostBack) {
				LoadCampaign();
				InitializeUI();

				SetExportLink();
			}
			else {
				// This relies on LoadCampaign having found exactly one campaign row on the first
				// request and written both ViewState keys.
				LoadCampaignFromViewState();

				SetExportLink();
			}
		}
		
        protected void LogGrid_NeedDataSource(object source, GridNeedDataSourceEventArgs e) {
            SqlConnection conn = new SqlConnection(GlobalConfig.ConnString);
	
            DataSet ds;
            // The range applies only to Relay campaigns with the no-range box cleared. An empty
            // picker falls back to today. The upper bound is midnight after the chosen end day, so
            // an end date of 3/10 is sent as 3/11 00:00.
            if (_campaignType == CampaignType.Relay && !NoRangeCheckBox.Checked) {
                DateTime begin = BeginDatePicker.SelectedDate == null ? DateTime.Today : BeginDatePicker.SelectedDate.GetValueOrDefault();
                DateTime end = EndDatePicker.SelectedDate == null ? DateTime.Today : EndDatePicker.SelectedDate.GetValueOrDefault();
                ds = Tmsp.SendLogSelectErrorAll(conn, _campaignNo, 1000, begin, end.AddDays(1));
            }
            else {
                // For Send campaigns, or when no range is wanted, both bounds are passed as SQL
                // null.
                ds = Tmsp.SendLogSelectErrorAll(conn, _campaignNo, 1000, SqlDateTime.Null, SqlDateTime.Null);
            }

            LogGrid.DataSource = ds;
        }

        /// <summary>
        /// Rebind makes the grid raise NeedDataSource again, so the query runs with the current
        /// picker and checkbox values.
        /// </summary>
        protected void ApplyButton_Click(object sender, EventArgs e) {
            LogGrid.Rebind();
        }
		
		protected void RefreshButton_Click(object sender, EventArgs e)
		{
            LogGrid.Rebind();
        }
		
        /// <summary>
        /// The campaign fields are filled only when exactly one row comes back. With zero or
        /// several rows they keep their defaults, and nothing is stored in ViewState.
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
        /// The pickers default to the last seven days. Send campaigns hide the filter and force the
        /// no-range box on, so they always query the full log. Relay campaigns start with the range
        /// on and hide the delete link.
        /// </summary>
        private void InitializeUI() {
			BeginDatePicker.SelectedDate = DateTime.Today.AddDays(-7);
			EndDatePicker.SelectedDate = DateTime.Today;

            if (_campaignType == CampaignType.Send) {
                FilterLink.Visible = false;
                ReportLink.NavigateUrl = "../Send/Reporting.aspx?campaign=" + _campaignId.ToString();
                NoRangeCheckBox.Checked = true;
            }
            else {
                ReportLink.NavigateUrl = "../Relay/Reporting.aspx?campaign=" + _campaignId.ToString();
                NoRangeCheckBox.Enabled = true;
                NoRangeCheckBox.Checked = false;
                DelFailedMailLink.Visible = false;
            }
        }

        /// <summary>
        /// The value is cast to SmtpsErrType. Dns, Tcp, Smtp and System map to their labels; any
        /// other value, including success, returns "OK".
        /// </summary>
        protected string GetErrorType(int errType) {
            switch ((SmtpsErrType)errType) {
                case SmtpsErrType.Dns:
                return "DNS";
                
                case SmtpsErrType.Tcp:
                return "TCP";
                
                case SmtpsErrType.Smtp:
                return "SMTP";
                
                case SmtpsErrType.System:
                return "SYSTEM";
            }
            return "OK";
        }
		
		/// <summary>
		/// This uses the same range rule as LogGrid_NeedDataSource, but passes the end date itself
		/// rather than the next day. Dates are formatted with the current culture's short date
		/// pattern.
		/// </summary>
		private void SetExportLink()
		{
			string url;
            if (_campaignType == CampaignType.Relay && !NoRangeCheckBox.Checked) {
                DateTime begin = BeginDatePicker.SelectedDate == null ? DateTime.Today : BeginDatePicker.SelectedDate.GetValueOrDefault();
                DateTime end = EndDatePicker.SelectedDate == null ? DateTime.Today : EndDatePicker.SelectedDate.GetValueOrDefault();
                url = string.Format("ExportErrEmail.ashx?cno={0}&begin={1}&end={2}", _campaignNo, begin.ToShortDateString(), end.ToShortDateString());
				_begin = begin.ToShortDateString();
				_end = end.ToShortDateString();
            }
            else {
                url = string.Format("ExportErrEmail.ashx?cno={0}", _campaignNo);
			}
			ExportLink.NavigateUrl = url;
        }
		
        protected void DelFailedMailLink_Click(object sender, EventArgs e) {
            List<Guid> abIds = new List<Guid>();
            // IsTabsMailerAddrBook fills abIds. If no address book id can be found, the user gets
            // an alert and nothing is changed.
            if (!IsTabsMailerAddrBook(abIds)) {
                RadAjaxManager1.ResponseScripts.Add("alert('탭스 메일러 내부 주소록을 사용하지 않으므로 적용할 수 없습니다.');");
                return;
            }

            int totalCount = 0;
            SqlConnection conn = new SqlConnection(GlobalConfig.ConnString);
            SqlTransaction tx = null;
            try {
                DataSet ds = Tmsp.SendLogSelectSmtpRcptError(conn, _campaignNo);
                // The connection is opened only for the contact updates that follow.
                conn.Open();

                foreach (DataRow row in ds.Tables[0].Rows) {
                    int errCode = (int)row["sld_errcode"];
                    string errDesc = (string)row["sld_errmsg"];

                    // Only rows whose error code is 500–599 and whose text holds a known
                    // no-such-user fragment are processed.
                    if (IsRcptNoSuchUser(errCode, errDesc)) {
                        string email = (string)row["sl_to"];

                        // A new transaction starts, after the previous one commits, whenever the
                        // match count is 0, 500, 1000 and so on. For example, 1203 matches are
                        // committed in batches of 500, 500 and 203.
                        if ((totalCount % 500) == 0) {
                            if (tx != null) tx.Commit();
                            tx = conn.BeginTransaction();
                        }

                        // The same address is updated in every address book the campaign targets.
                        foreach (Guid abId in abIds) {
                            Tmsp.ContactSubscribeUpdateByEmail(conn, tx, abId, email);
                        }

                        totalCount++;
                    }
                }

                // This commits the last partial batch. If nothing matched, tx is still null and
                // nothing runs.
                if (tx != null) tx.Commit();
            }
            finally {
                // The connection is closed whether or not an update throws.
                conn.Close();
            }

            // The alert reports totalCount, the number of matching error rows processed.
            RadAjaxManager1.ResponseScripts.Add(string.Format("alert('{0}개의 메일이 수신 거부로 처리되었습니다.');", totalCount));
        }

        /// <summary>
        /// This scans ct_query for each ab_id='...' fragment, with \x27 being a single quote, and
        /// captures the quoted text. Text that is not a valid Guid is skipped by the empty catch.
        /// Ids are returned through the abIds list, and the result is true when at least one was
        /// parsed.
        /// </summary>
        private bool IsTabsMailerAddrBook(List<Guid> abIds) {
            SqlConnection conn = new SqlConnection(GlobalConfig.ConnString);

            DataSet ds = Tmsp.CampaignTargetSelectById(conn, _campaignId);
            if (ds.Tables[0].Rows.Count == 1) {
                DataRow row = ds.Tables[0].Rows[0];
                string ctq = (string)row["ct_query"];
                string pattern = @"ab_id=\x27([\w-\x28\x29]+)\x27";
                Regex re = new Regex(pattern, RegexOptions.IgnoreCase);
                for (Match m = re.Match(ctq); m.Success; m = m.NextMatch()) {
                    string abIdText = m.Groups[1].Value;
                    try {
                        abIds.Add(new Guid(abIdText));
                    }
                    catch {}
                }
            }

            return abIds.Count > 0;
        }

        /// <summary>
        /// Both conditions are required. For example, code 550 with "550 5.1.1 User unknown" gives
        /// true, while code 450 with the same text gives false.
        /// </summary>
        private bool IsRcptNoSuchUser(int errCode, string errDesc) {
		    bool rtn = false;
		    if (errCode >= 500 && errCode <= 599) {
			    foreach (string response in _no_such_user_responses) {
				    if (errDesc.IndexOf (response, System.StringComparison.OrdinalIgnoreCase) >= 0) {
					    rtn = true;
					    break;
				    }
			    }
		    }
            return rtn;
	    }
    }
}
