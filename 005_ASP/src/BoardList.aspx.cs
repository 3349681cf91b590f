/*
 * Lists the shared boards of the domain given by the value query parameter in a grid, opening on
 * the page given by the page parameter. The grid gets its rows through NeedDataSource and deletes
 * a board through the delete command, which also writes an admin log entry. Two format helpers
 * show each board's type name and used size.
 */
using System;
using System.Collections;
using System.Data;
using System.Drawing;
using System.Web;
using System.Web.SessionState;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.HtmlControls;
using System.Data.SqlClient;
using System.Data.SqlTypes;
using System.Threading;
using System.Globalization;

using TORVINIA.MailCarrier.WebSDK.Board;
using TORVINIA.MailCarrier.WebSDK;
using TORVINIA.MailCarrier.StgBase;

public class Domain_Board_BoardList : System.Web.UI.Page, IRequiresSessionState
{
	protected global::Telerik.Web.UI.RadScriptManager RadScriptManager1;
	protected global::System.Web.UI.WebControls.Image Image1;
	protected global::System.Web.UI.WebControls.Localize Localize1;
	protected global::Help_HelpLinkButtonControl HelpLinkButtonControl1;
	protected global::Telerik.Web.UI.RadGrid BoardGrid;
	protected global::Telerik.Web.UI.RadCodeBlock RadCodeBlock1;
	protected global::Telerik.Web.UI.RadButton NewButton;
	protected global::Telerik.Web.UI.RadAjaxLoadingPanel RadAjaxLoadingPanel1;
	protected global::Telerik.Web.UI.RadAjaxManager RadAjaxManager1;
	protected global::System.Web.UI.HtmlControls.HtmlForm form1;

	#region properties

	protected Guid _domainId;
	protected int _page;

	protected new System.Web.Profile.DefaultProfile Profile
	{
		get { return (System.Web.Profile.DefaultProfile)Context.Profile; }
	}

	protected new ASP.global_asax ApplicationInstance
	{
		get { return (ASP.global_asax)Context.ApplicationInstance; }
	}

	#endregion

	#region Handling Events

	protected override void InitializeCulture()
	{
		string uiLang = WebUser.CurrentUser.UiLanguage;

		System.Threading.Thread.CurrentThread.CurrentCulture =
			CultureInfo.CreateSpecificCulture(uiLang);
		System.Threading.Thread.CurrentThread.CurrentUICulture =
			new CultureInfo(uiLang);

		base.InitializeCulture();
	}

	protected void Page_Load(object sender, EventArgs e)
	{
		_domainId = WebParam.GetGuidParamValue("value");
		// The page index is applied only on first load, so returning from the config page reopens
		// the same page, while later paging is left to the grid.
		_page = WebParam.GetIntParamValue("page", 0);

		if (!IsPostBack)
			BoardGrid.CurrentPageIndex = _page;
	}

	#endregion

	#region Sever-side codes

	protected void BoardGrid_NeedDataSource(object source, Telerik.Web.UI.GridNeedDataSourceEventArgs e)
	{
		WebUser.AdminInfo adm = WebUser.CurrentUser;
		// A domain admin viewing another domain gets no data source, so the grid shows no boards.
		if (adm.GroupType == Mcsp.AccessGroupType.DomainAdmin && adm.DmId != _domainId)
			return;

		SqlConnection conn = new SqlConnection(GlobalConfig.ConnString);
		DataSet ds = Mcsp.McRsBoardSelectByOwner(conn, _domainId);

		BoardGrid.DataSource = ds;

		// Column 7 is shown only when the app setting DownloadBoardList is exactly "true"; any
		// other value, or a missing setting, keeps its markup visibility.
		if (GlobalConfig.GetAppValue("DownloadBoardList", "false") == "true")
			BoardGrid.MasterTableView.Columns[7].Visible = true;
	}

	protected void BoardGrid_DeleteCommand(object source, Telerik.Web.UI.GridCommandEventArgs e)
	{
		// Board id and name come from the grid's data keys at the clicked row's index. Delete and
		// log run on one connection with no transaction, and an exception propagates after the
		// connection closes.
		int idx = e.Item.ItemIndex;
		Hashtable table = (Hashtable) e.Item.OwnerTableView.DataKeyValues[idx];

		Guid boardId = (Guid) table["b_id"];
		string boardName = (string) table["b_name"];

		SqlConnection conn = new SqlConnection(GlobalConfig.ConnString);
		try
		{
			conn.Open();

			Mcsp.McRsBoardDelete(conn, boardId);
			Mcsp.McAdminAccessLogInsert(conn, null, WebUtil.GetClientIP(),
				WebUser.CurrentUser.UserId, (int)AdminLogType.AdminModified,
				string.Format("공유 게시판 삭제: {0}/{1}({2})", boardName, WebUtil.GetDomainName( _domainId), boardId));
		}
		finally
		{
			conn.Close();
		}
	}

	protected string GetBoardType(Board.BoardType boardType)
	{
		string str = "";

		// Unknown board types give an empty string.
		switch (boardType)
		{
		case Board.BoardType.GENERAL:
			str = Resources.McRes.GeneralBoard;
			break;
		case Board.BoardType.ONE2ONE:
			str = Resources.McRes.InquiryBoard;
			break;
		}

		return str;
	}

	protected string GetBoardUsage(long usedSize)
	{
		// Converts bytes to gigabytes with one decimal; 1610612736 bytes gives "1.5 GB", and
		// anything under about 0.05 GB shows as "0.0 GB".
		return string.Format("{0:F1} GB", (double) usedSize / (1024 * 1024 * 1024));
	}

	#endregion
}
