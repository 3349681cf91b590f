/*
 * Lists send-type campaigns in a grid, either all of them or only those in the folder named by the
 * "folder" request value, and lets the user recompute each campaign's stored disk usage. Page_Load
 * reads the folder id into _folderId on every request. The grid's data source handler runs later
 * and reads it, so the same filter applies on first load and on postbacks. When a folder is given,
 * the recompute button is hidden and the title shows the folder's name. The Get* helpers format
 * row values for the grid's markup: a script link, a status label and a readable size.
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
using System.Threading;
using Telerik.Web.UI;
using TORVINIA.Mailer.StgBase;

public partial class Campaign_Send_CampaignList : System.Web.UI.Page
{
	/// <summary>
	/// Guid.Empty selects the unfiltered list in SendCampaign_NeedDataSource; any other value
	/// filters by folder.
	/// </summary>
	private Guid _folderId;

	protected void Page_Load(object sender, EventArgs e)
	{
		_folderId = WebParam.GetGuidParamValue("folder");

		if (!IsPostBack)
		{
			if (_folderId != Guid.Empty)
			{
				UpdateSpaceButton.Visible = false;
				using (SqlConnection conn = new SqlConnection(GlobalConfig.ConnString))
				{
					DataSet ds = Tmsp.CampaignTreeSelectById(conn, _folderId);
					// The title changes only when exactly one folder row matches; otherwise the
					// title from the markup stays. The folder name is HTML-encoded because it goes
					// into page text.
					if (ds.Tables[0].Rows.Count == 1)
						PageTitle.Text = string.Format("{0}: {1}", "일반 캠페인 목록", HttpUtility.HtmlEncode((string) ds.Tables[0].Rows[0]["ct_name"]));
				}
			}
		}
	}

	protected void SendCampaign_NeedDataSource(object source, GridNeedDataSourceEventArgs e)
	{
		using (SqlConnection conn = new SqlConnection(GlobalConfig.ConnString))
		{
			if (_folderId == Guid.Empty)
			{
				DataSet ds = Tmsp.CampaignSelectByType2(conn, (int)Tmsp.CampaignType.Send);
				SendCampaign.DataSource = ds;
			}
			else
			{
				DataSet ds = Tmsp.CampaignSelectByFolder(conn, _folderId);
				SendCampaign.DataSource = ds;
			}
		}
	}

	protected void UpdateSpaceButton_Click(object sender, EventArgs e)
	{
		SqlConnection conn = new SqlConnection(GlobalConfig.ConnString);
		try
		{
			conn.Open();
			DataSet ds = Tmsp.CampaignSelectByType2(conn, (int)Tmsp.CampaignType.Send);
			// Every send campaign is refreshed regardless of _folderId, because the button is only
			// visible in the unfiltered view.
			foreach (DataRow row in ds.Tables[0].Rows)
			{
				int no = (int) row["c_no"];
				long outlookSpaceUsed, oe6SpaceUsed;
				// Only the total is stored; the two per-client figures returned through the out
				// parameters are not used.
				long spaceUsed = Tmsp.SpaceUsedEx(conn, no, out outlookSpaceUsed, out oe6SpaceUsed);
				Tmsp.CampaignUpdateSpaceUsed(conn, null, no, spaceUsed);
			}
		}
		finally
		{
			conn.Close();
		}

		Thread.Sleep(500);
		// Rebind makes the grid call SendCampaign_NeedDataSource again, so the new sizes are
		// shown.
		SendCampaign.Rebind();
	}

	protected string GetCampaignLink(string id, string name)
	{
		// Builds a link that passes the id to the page script MoveToCampaign; only the name is
		// HTML-encoded for display.
		return string.Format("<a href=\"javascript:MoveToCampaign('{0}')\">{1}</a>", id, HttpUtility.HtmlEncode(name));
	}

	protected string GetCampaignStatus(int status)
	{
		// Any value outside the four known states, including numbers with no enum member, falls to
		// the last label.
		Tmsp.SendSvcStatus svcStatus = (Tmsp.SendSvcStatus) status;
		if (svcStatus == Tmsp.SendSvcStatus.Wait)
			return "대기";
		else if (svcStatus == Tmsp.SendSvcStatus.Start)
			return "시작";
		else if (svcStatus == Tmsp.SendSvcStatus.Stop)
			return "중지";
		else if (svcStatus == Tmsp.SendSvcStatus.Complete)
			return "완료";
		else
			return "오류";
	}

	protected string GetCampaignSpaceUsed(long spaceBytes)
	{
		return WebUtils.GetFormattedFileSize(spaceBytes);
	}
}
