/*
 * Shows one relay campaign's details, sending status, database usage and delivery summary, and
 * lets the user start or stop sending, clear the send queue or send log, and refresh. The campaign
 * GUID comes from the "campaign" request parameter on every request. LoadCampaign resolves that
 * GUID to a campaign number and keeps it in ViewState, where the timer, the delete buttons and the
 * summary grid read it back on postbacks. A status change is written to the send-option row first;
 * InitializeUI then switches the labels and the polling timer to match.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;
using System.Data.SqlTypes;
using System.Threading;
using System.Web.UI;
using System.Web.UI.WebControls;

using Telerik.Web.UI;

using TORVINIA.Mailer.StgBase;

public partial class Campaign_Relay_SendProperties : Page
{
	/// <summary>
	/// Read from the request on every load, so it is set before any event handler runs.
	/// </summary>
	protected Guid _campaign;
	/// <summary>
	/// Set only when LoadCampaign runs; on other postbacks it stays 0, which is why the handlers
	/// read the number from ViewState instead.
	/// </summary>
	protected int _cno;

	protected void Page_Load(object sender, EventArgs e)
	{
		_campaign = WebParam.GetGuidParamValue("campaign");

		if (!this.IsPostBack)
		{
			LoadCampaign();
			LoadSendOption();
		}
	}

	/// <summary>
	/// Fires only while the timer is enabled, which InitializeUI does for the Start status. Each
	/// tick refreshes the usage labels and the event log.
	/// </summary>
	protected void SendQTimer_Tick(object sender, EventArgs e)
	{		
		using (SqlConnection conn = new SqlConnection(GlobalConfig.ConnString))
		{
			try
			{
				conn.Open();

				LoadDatabaseUsage(conn, (int)this.ViewState["cno"]);
				this.EventLogGrid.Rebind();
			}
			finally
			{
				conn.Close();
			}
		}
	}

	/// <summary>
	/// Toggles sending between Start and Stop. A status of -1 means no send-option row was found;
	/// then nothing is written and the UI is left as it is.
	/// </summary>
	protected void ChangeStatusButton_Click(object sender, EventArgs e)
	{
		int currentStatus = this.GetSendOptionStatus(_campaign);

		if (currentStatus != -1)
		{
			Tmsp.RelaySvcStatus newStatus = (Tmsp.RelaySvcStatus)currentStatus;

			// Any status other than Start or Stop is written back unchanged.
			if (newStatus == Tmsp.RelaySvcStatus.Start)
				newStatus = Tmsp.RelaySvcStatus.Stop;
			else if (newStatus == Tmsp.RelaySvcStatus.Stop)
				newStatus = Tmsp.RelaySvcStatus.Start;
					
			// UpdateSendOptionStatus returns the status it stored, so the relay service is told to
			// stop sending this campaign only when that status has the Stop bit set.
			if ((this.UpdateSendOptionStatus(newStatus) & Tmsp.RelaySvcStatus.Stop) > 0)
			{
				ServiceCommand sc = new ServiceCommand();
				sc.StopCampaignSending(_campaign);
			}

			InitializeUI(newStatus);
		}

		Thread.Sleep(1000);
	}

	protected void DeleteSendQueueButton_Click(object sender, EventArgs e)
	{
		SqlConnection conn = new SqlConnection(GlobalConfig.ConnString);
		
		try
		{
			conn.Open();

			// The campaign number is looked up again from the database for the delete, while the
			// usage refresh uses the number kept in ViewState.
			Tmsp.SendQueueDeleteAll(conn, GetCampaignNo(conn, _campaign));

			LoadDatabaseUsage(conn, (int)this.ViewState["cno"]);
		}
		finally
		{
			conn.Close();
		}

		Thread.Sleep(1000);
	}

	protected void DeleteLogButton_Click(object sender, EventArgs e)
	{
		SqlConnection conn = new SqlConnection(GlobalConfig.ConnString);
		
		try
		{
			conn.Open();

			Tmsp.SendLogDeleteAll(conn, GetCampaignNo(conn, _campaign));

			LoadDatabaseUsage(conn, (int)this.ViewState["cno"]);
		}
		finally
		{
			conn.Close();
		}

		Thread.Sleep(1000);
	}

	/// <summary>
	/// Reloads the campaign details and status, which also resets ViewState["cno"], then rebinds
	/// both grids so they query again.
	/// </summary>
	protected void RefreshButton_Click(object sender, EventArgs e)
	{
		LoadCampaign();
		LoadSendOption();

		EventLogGrid.Rebind();
		SummaryGrid.Rebind();

		Thread.Sleep(1000);
	}

	protected void EventLogGrid_NeedDataSource(object source, GridNeedDataSourceEventArgs e)
	{
		SqlConnection conn = new SqlConnection(GlobalConfig.ConnString);
		
		DataSet ds = Tmsp.EventLogSelectById(conn, _campaign);

		EventLogGrid.DataSource = ds;
	}

	/// <summary>
	/// Builds the seven-row delivery summary shown in SummaryGrid from the campaign's grouped
	/// send-log counts.
	/// </summary>
	protected void SummaryGrid_NeedDataSource(object source, GridNeedDataSourceEventArgs e)
	{
		SqlConnection conn = new SqlConnection(GlobalConfig.ConnString);

		int cno			= (int)this.ViewState["cno"];
		DataSet ds		= Tmsp.SendLogSelectSummary(conn, cno, SqlDateTime.Null, SqlDateTime.Null);
		int successCount	= 0;
		int failCount		= 0;
		int readCount		= 0;
		int dnsCount		= 0;
		int tcpCount		= 0;
		int smtpCount		= 0;

		// Each row is a count for one error type and read flag. For example, rows (Dns, 2,
		// unread), (other, 5, read) and (other, 3, unread) give success 8, fail 2, dns 2, read 5
		// and total 10.
		foreach (DataRow dr in ds.Tables[0].Rows)
		{
			Tmsp.SmtpsErrType ec = (Tmsp.SmtpsErrType)dr["sl_errtype"];
			int count = (int)dr["sl_count"];

			switch (ec)
			{
				case Tmsp.SmtpsErrType.Dns:
					failCount += count;
					dnsCount += count;
					break;
				case Tmsp.SmtpsErrType.Tcp:
					failCount += count;
					tcpCount += count;
					break;
				case Tmsp.SmtpsErrType.Smtp:
					failCount += count;
					smtpCount += count;
					break;
				// Any error type other than Dns, Tcp or Smtp counts as a successful send.
				default:
					successCount += count;
					break;
			}

			if ((bool)dr["sl_read"])
				readCount += count;
		}

		int totalCount = successCount + failCount;

		List<TitleCountRow> rows = new List<TitleCountRow>(10);
		rows.Add(new TitleCountRow("전체 발송", String.Format("{0:N0}", totalCount), totalCount));
		rows.Add(new TitleCountRow("발송 성공", WebUtils.GetPercentString(totalCount, successCount), successCount));
		// The read rate is taken against successful sends, and each error subtype against total
		// failures, not against the overall total.
		rows.Add(new TitleCountRow("수신 확인", WebUtils.GetPercentString(successCount, readCount), readCount));
		rows.Add(new TitleCountRow("발송 실패", WebUtils.GetPercentString(totalCount, failCount), failCount));
		rows.Add(new TitleCountRow(" - DNS 오류", WebUtils.GetPercentString(failCount, dnsCount), dnsCount));
		rows.Add(new TitleCountRow(" - TCP 오류", WebUtils.GetPercentString(failCount, tcpCount), tcpCount));
		rows.Add(new TitleCountRow(" - SMTP 오류", WebUtils.GetPercentString(failCount, smtpCount), smtpCount));

		SummaryGrid.DataSource = rows;
	}

	protected void SummaryGrid_ItemCreated(object sender, GridItemEventArgs e)
	{
		if (e.Item is GridHeaderItem)
		{
			GridHeaderItem headerItem = e.Item as GridHeaderItem;

			ImageButton button = new ImageButton();

			button.ImageUrl = "~/Images/refresh_16.gif";
			// Returning false stops the image button from posting the page back and leaves the
			// refresh to the client-side RefreshSummary script.
			button.Attributes["onclick"] = "RefreshSummary();return false;";
			
			headerItem["CountString"].Controls.Add(button);

			// Registers the button with the AJAX manager so that SummaryPanel is the region
			// updated, with the loading panel shown meanwhile.
			this.RadAjaxManager.AjaxSettings.AddAjaxSetting(button, this.SummaryPanel, this.RadAjaxLoadingPanel1);
		}
	}

	protected void RadAjaxManager_AjaxRequest(object sender, AjaxRequestEventArgs e)
	{
		this.SummaryGrid.Rebind();
	}

	/// <summary>
	/// Assumes the campaign row exists; Rows[0] throws when the GUID matches no campaign.
	/// </summary>
	private void LoadCampaign()
	{
		using (SqlConnection conn = new SqlConnection(GlobalConfig.ConnString))
		{
			try
			{
				conn.Open();

				DataSet ds = Tmsp.CampaignSelectById(conn, _campaign);
				DataRow drCampaign = ds.Tables[0].Rows[0];

				CampaignNameLabel.Text = drCampaign["c_name"] as string;
				CampaignDescLabel.Text = drCampaign["c_name_desc"] as string;
				CampaignIDLabel.Text = ((Guid)drCampaign["c_id"]).ToString("B").ToUpper();
				CreateTimeLabel.Text = String.Format("{0:F}", drCampaign["c_createtime"]);
				int cno = (int)drCampaign["c_no"];
				CampaignNoLabel.Text = cno.ToString();

				LoadDatabaseUsage(conn, cno);

				// Stored in ViewState so that postback handlers, which do not call LoadCampaign,
				// can still get the campaign number.
				this.ViewState["cno"] = cno;
				_cno = cno;
			}
			finally
			{
				conn.Close();
			}
		}
	}

	/// <summary>
	/// Fills the usage labels and the send-queue and send-log count links. Each caller passes a
	/// connection it has already opened.
	/// </summary>
	private void LoadDatabaseUsage(SqlConnection conn, int cno)
	{
		long spaceUsedTotal;
		long spaceUsedLog;

		long size = Tmsp.UpdateSpaceUsedEx(conn, cno, out spaceUsedTotal, out spaceUsedLog);
		int mqSize = GetMsgQueueLength(conn, cno);
		int lqSize = GetLogQueueLength(conn, cno);

		this.DatabaseUsageLabel.Text	= WebUtils.GetFormattedFileSize(size);
		this.LogUsageLabel.Text			= WebUtils.GetFormattedFileSize(spaceUsedLog);
		this.SendQueueUsageLabel.Text	= WebUtils.GetFormattedFileSize(spaceUsedTotal);
		this.SendQueueSizeLink.Text		= mqSize.ToString();
		this.SendLogLink.Text			= lqSize.ToString();
	}

	private long ConvertSpaceUsed(string used)
	{
		return long.Parse(used.Substring(0, used.IndexOf("KB")));
	}
	
	/// <summary>
	/// Rows[0] throws if the campaign has no send-option row, unlike GetSendOptionStatus, which
	/// returns -1 in that case.
	/// </summary>
	private void LoadSendOption()
	{
		using (SqlConnection conn = new SqlConnection(GlobalConfig.ConnString))
		{
			DataSet ds = Tmsp.SendOptionSelectById(conn, _campaign);
			DataRow drSendOption = ds.Tables[0].Rows[0];

			InitializeUI((Tmsp.RelaySvcStatus)drSendOption["so_status"]);
		}
	}

	/// <summary>
	/// Returns the stored so_status as an int, or -1 when no send-option row exists.
	/// </summary>
	private int GetSendOptionStatus(Guid campaign)
	{
		using (SqlConnection conn = new SqlConnection(GlobalConfig.ConnString))
		{
			DataSet ds = Tmsp.SendOptionSelectById(conn, campaign);

			if (ds.Tables[0].Rows.Count > 0)
			{
				DataRow drSendOption = ds.Tables[0].Rows[0];

				return (int)drSendOption["so_status"];
			}
		}

		return -1;
	}

	private Tmsp.RelaySvcStatus UpdateSendOptionStatus(Tmsp.RelaySvcStatus status)
	{
		SqlConnection conn = new SqlConnection(GlobalConfig.ConnString);

		try
		{
			conn.Open();

			Tmsp.SendOptionUpdateStatus(conn, null, _campaign, (int)status);
		}
		finally
		{
			conn.Close();
		}

		return status;
	}

	private int GetMsgQueueLength(SqlConnection conn, int cno)
	{
		DataSet ds = Tmsp.SendQueueLength(conn, cno);

		if (ds.Tables[0].Rows.Count > 0)
		{
			DataRow dr = ds.Tables[0].Rows[0];

			return (int)dr["sq_size"];
		}

		return 0;
	}

	private int GetLogQueueLength(SqlConnection conn, int cno)
	{
		SqlInt32 totalCount;

		Tmsp.SendLogGetTotalCount(conn, null, cno, out totalCount);

		if (!totalCount.IsNull)
			return totalCount.Value;

		return 0;
	}

	private int GetCampaignNo(SqlConnection conn, Guid campaign)
	{
		DataSet ds = Tmsp.CampaignSelectById(conn, campaign);
		DataRow dr = ds.Tables[0].Rows[0];

		return (int)dr["c_no"];
	}

	/// <summary>
	/// Only Start and Stop change the labels and the timer; any other status leaves the controls as
	/// they were.
	/// </summary>
	private void InitializeUI(Tmsp.RelaySvcStatus status)
	{
		switch (status)
		{
			case Tmsp.RelaySvcStatus.Start:
				StatusLabel.Text = "발송 시작";
				ChangeStatusButton.Text = "발송 중단";
				SendQTimer.Enabled = true;
				break;
			case Tmsp.RelaySvcStatus.Stop:
				StatusLabel.Text = "발송 중단";
				ChangeStatusButton.Text = "발송 시작";
				SendQTimer.Enabled = false;
				break;
		}
	}

	/// <summary>
	/// Maps an event-log type number to its display text; unknown types yield an empty string.
	/// </summary>
	protected string GetEventType(int type)
	{
		string et = "";

		switch ((Tmsp.EventLogType)type)
		{
			case Tmsp.EventLogType.Information:
				et = "정보";
				break;
			case Tmsp.EventLogType.Caution:
				et = "경고";
				break;
			case Tmsp.EventLogType.Error:
				et = "오류";
				break;
		}

		return  et;
	}
}
