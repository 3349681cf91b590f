/*
 * Serves an admin page that creates a new shared board or edits an existing one, chosen by the
 * "new", "id", "domain" and "page" query parameters, which are read on every request. On first
 * load it checks that a domain admin stays within their own domain and board. It then either
 * disables the access tab for a new board or fills the form and the ResAccess editor from the
 * board row. Apply repeats the same check and writes the board and its access entries in one
 * transaction, then logs the change after the commit. For an edit it also prunes subscriptions
 * whose owners lost view access before returning to the list.
 */
using System;
using System.Data;
using System.Linq;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Globalization;
using System.Threading;
using System.Data.SqlClient;
using System.Data.SqlTypes;
using System.Web.SessionState;

using TORVINIA.MailCarrier.WebSDK;
using TORVINIA.MailCarrier.WebSDK.Board;
using TORVINIA.MailCarrier.StgBase;

public class Domain_Board_BoardConfig : System.Web.UI.Page, IRequiresSessionState
{
	protected global::Telerik.Web.UI.RadScriptManager RadScriptManager1;
	protected global::System.Web.UI.WebControls.Image Image1;
	protected global::System.Web.UI.WebControls.Localize Localize1;
	protected global::Help_HelpLinkButtonControl HelpLinkButtonControl1;
	protected global::Telerik.Web.UI.RadTab Tab1;
	protected global::Telerik.Web.UI.RadTab Tab2;
	protected global::Telerik.Web.UI.RadTabStrip RadTabStrip1;
	protected global::System.Web.UI.WebControls.Localize Localize2;
	protected global::System.Web.UI.WebControls.Image Image2;
	protected global::System.Web.UI.WebControls.Localize Localize3;
	protected global::System.Web.UI.WebControls.Label IDLabel;
	protected global::System.Web.UI.WebControls.Localize Localize4;
	protected global::System.Web.UI.WebControls.TextBox NameTextBox;
	protected global::System.Web.UI.WebControls.RequiredFieldValidator RequiredFieldValidator2;
	protected global::System.Web.UI.WebControls.Localize Localize5;
	protected global::System.Web.UI.WebControls.TextBox DescTextBox;
	protected global::System.Web.UI.WebControls.Localize Localize10;
	protected global::System.Web.UI.WebControls.TextBox FolderTextBox;
	protected global::System.Web.UI.WebControls.Localize Localize6;
	protected global::System.Web.UI.WebControls.TextBox ShowOrder;
	protected global::System.Web.UI.WebControls.RequiredFieldValidator RequiredFieldValidator1;
	protected global::System.Web.UI.WebControls.RangeValidator RangeValidator1;
	protected global::System.Web.UI.WebControls.Localize Localize7;
	protected global::Telerik.Web.UI.RadComboBox TypeComboBox;
	protected global::System.Web.UI.WebControls.CheckBox PushCheckBox;
	protected global::System.Web.UI.WebControls.Label ErrorLabel;
	protected global::Telerik.Web.UI.RadPageView PageView1;
	protected global::System.Web.UI.WebControls.Localize Localize8;
	protected global::System.Web.UI.WebControls.Image Image3;
	protected global::System.Web.UI.WebControls.Localize Localize9;
	protected global::Domain_Access_ResourceAccess ResAccess;
	protected global::Telerik.Web.UI.RadPageView PageView2;
	protected global::Telerik.Web.UI.RadMultiPage RadMultiPage1;
	protected global::Telerik.Web.UI.RadButton ApplyButton;
	protected global::Telerik.Web.UI.RadButton GoListButton;
	protected global::System.Web.UI.HtmlControls.HtmlForm form1;

	/// <summary>
	/// Filled from the query string in Page_Load on every request, postbacks included, so they are
	/// already set when ApplyButton_Click runs later in the page lifecycle.
	/// </summary>
	private bool _new;
	private Guid _boardId;
	private Guid _domainId;
	private string _page;

	#region Properties

	/// <summary>
	/// Typed shortcuts over Context.Profile and Context.ApplicationInstance; each get casts, so an
	/// object of any other runtime type throws InvalidCastException.
	/// </summary>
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

	/// <summary>
	/// CurrentCulture needs a specific culture for formatting, so a neutral code such as "en" is
	/// widened to "en-US" by CreateSpecificCulture. CurrentUICulture takes the code as given for
	/// resource lookup.
	/// </summary>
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
		// Any value other than the exact string "true" means editing an existing board. "page"
		// falls back to "0" and is only carried back to the list.
		_new = (WebParam.GetStrParamValue("new") == "true");
		_boardId = WebParam.GetGuidParamValue("id");
		_domainId = WebParam.GetGuidParamValue("domain");
		_page = WebParam.GetStrParamValue("page", "0");

		if (!IsPostBack)
		{
			WebUser.AdminInfo adm = WebUser.CurrentUser;
			// && binds tighter than ||, so a domain admin is refused when the domain differs, or
			// when editing a board whose owner domain differs. BoardOwnerId is queried only in
			// that last case. Other group types pass. On refusal the form stays empty and Apply is
			// disabled.
			if (adm.GroupType == Mcsp.AccessGroupType.DomainAdmin && (adm.DmId != _domainId || !_new && adm.DmId != BoardOwnerId()))
			{
				ApplyButton.Enabled = false;
				return;
			}

			// Folder names are handled only at schema version 744 or later. Below that the box
			// keeps its markup state, and the insert and update calls without a folder are used.
			if (GlobalConfig.SchemaVersion >= 744)
			{
				FolderTextBox.Enabled = true;
			}

			if (_new)
				SetNewBoardConfig();
			else
				LoadBoardConfig();
		}
	}

	protected void ApplyButton_Click(object sender, EventArgs e)
	{
		WebUser.AdminInfo adm = WebUser.CurrentUser;
		// The first-load check only disables the button; this check is what blocks the write on a
		// postback.
		if (adm.GroupType == Mcsp.AccessGroupType.DomainAdmin && (adm.DmId != _domainId || !_new && adm.DmId != BoardOwnerId()))
			return;

		if (_new)
			CreateBoardConfig();
		else
			UpdateBoardConfig();
	}

	protected void GoListButton_Click(object sender, EventArgs e)
	{
		GotoListPage();
	}

	#endregion

	#region Sever-side codes

	/// <summary>The domain that holds the board the query names.</summary>
	private Guid BoardOwnerId()
	{
		// Reads the board row for _boardId and returns its b_ownerId column through
		// WebUtil.GetOwnerId.
		return WebUtil.GetOwnerId(Mcsp.McRsBoardSelectById(new SqlConnection(GlobalConfig.ConnString), _boardId), "b_ownerId");
	}

	private void SetNewBoardConfig()
	{
		// The access editor gets a domain and board id only in LoadBoardConfig, so its tab is
		// disabled until the board exists.
		RadTabStrip1.Tabs[1].Enabled = false;
	}

	private void LoadBoardConfig()
	{
		ResAccess.DomainId = _domainId;
		ResAccess.ResourceId = _boardId;

		SqlConnection conn = new SqlConnection(GlobalConfig.ConnString);
		DataSet ds = Mcsp.McRsBoardSelectById(conn, _boardId);

		// A missing board leaves the form blank; only the first row is used.
		if (ds.Tables[0].Rows.Count > 0)
		{
			DataRow row = ds.Tables[0].Rows[0];
			IDLabel.Text = _boardId.ToString();
			NameTextBox.Text = (string) row["b_name"];
			DescTextBox.Text = (string) row["b_desc"];
			ShowOrder.Text = row["b_order"].ToString();
			PushCheckBox.Checked = (((int) row["b_flag"] & (int) Mcsp.BoardFlag.PUSH) != 0);
			// A null folder name shows as an empty box.
			FolderTextBox.Text = McspUtil.IsNull(row["b_foldername"], "");

			// The combo index follows the board type, GENERAL 0 and ONE2ONE 1. Each type loads its
			// own access-flag list into the editor, with VIEW as the default. Any other type
			// leaves the editor's list unset. The combo is then locked because the update calls
			// take no type.
			switch ((Board.BoardType) row["b_boardType"])
			{
			case Board.BoardType.GENERAL:
				ResAccess.AccessFlagXml = Resources.McRes.BoardAccessFlag;
				ResAccess.DefaultAccessFlag = (int) Board.RsAccessFlag.VIEW;
				TypeComboBox.SelectedIndex = 0;
				break;
			case Board.BoardType.ONE2ONE:
				ResAccess.AccessFlagXml = Resources.McRes.BoardOne2oneAccessFlag;
				ResAccess.DefaultAccessFlag = (int) Board.RsAccessFlag.VIEW;
				TypeComboBox.SelectedIndex = 1;
				break;
			}
			TypeComboBox.Enabled = false;
		}
	}

	private void CreateBoardConfig()
	{
		SqlConnection conn = new SqlConnection(GlobalConfig.ConnString);
		SqlTransaction trans = null;

		try
		{
			conn.Open();
			trans = conn.BeginTransaction();

			// A parse failure here or on ShowOrder throws into the catch, which rolls the
			// transaction back and shows BoardCreateFail.
			Board.BoardType bt = (Board.BoardType) int.Parse(TypeComboBox.SelectedValue);
			string folderName = FolderTextBox.Text.Trim();
			string name = NameTextBox.Text.Trim();
			Mcsp.BoardFlag bf = (PushCheckBox.Checked) ? Mcsp.BoardFlag.PUSH : Mcsp.BoardFlag.NORMAL;
			Guid boardId;
			if (GlobalConfig.SchemaVersion >= 744)
			{
				boardId = Mcsp.McRsBoardInsert2(conn, trans,
					_domainId, folderName, name, DescTextBox.Text,
					(int) Mcsp.RsType.BOARD, (int) bt, (int) bf, int.Parse(ShowOrder.Text));
			}
			else
			{
				boardId = Mcsp.McRsBoardInsert(conn, trans,
					_domainId, name, DescTextBox.Text,
					(int) Mcsp.RsType.BOARD, (int) bt, (int) bf, int.Parse(ShowOrder.Text));
			}

			//	게시판 생성후 기본 권한 설정
			Board.RsAccessFlag domainUserFlag = Board.RsAccessFlag.NONE;
			Board.RsAccessFlag userFlag = Board.RsAccessFlag.NONE;

			// Any other type leaves both flags NONE, so both groups are still inserted, but with
			// no rights.
			switch (bt)
			{
			case Board.BoardType.GENERAL:
				domainUserFlag = Board.RsAccessFlag.VIEW | Board.RsAccessFlag.WRITE | Board.RsAccessFlag.READ_N_WRITE;
				userFlag = Board.RsAccessFlag.VIEW | Board.RsAccessFlag.READ_N_WRITE;
				break;
			case Board.BoardType.ONE2ONE:
				domainUserFlag = Board.RsAccessFlag.VIEW | Board.RsAccessFlag.WRITE | Board.RsAccessFlag.READ_N_WRITE;
				userFlag = Board.RsAccessFlag.VIEW;
				break;
			}
			// Group ids come from GetAccessGroupId on its own connection, outside this
			// transaction. A missing group or a lookup error yields Guid.Empty, which is passed on
			// as is.
			Mcsp.McResourceAccessGroupInsert(conn, trans,
				GetAccessGroupId(_domainId, Mcsp.AccessGroupType.SubDomain), boardId, (int) domainUserFlag);
			Mcsp.McResourceAccessGroupInsert(conn, trans,
				GetAccessGroupId(_domainId, Mcsp.AccessGroupType.FolderOwner), boardId, (int) userFlag);

			trans.Commit();
			// Cleared so that a failure in the log insert or the redirect, which still lands in
			// the catch, does not roll back a committed transaction. The error label is still
			// shown in that case.
			trans = null;
			
			Mcsp.McAdminAccessLogInsert(conn, null, WebUtil.GetClientIP(),
				WebUser.CurrentUser.UserId, (int)AdminLogType.AdminModified,
				string.Format("공유 게시판 생성: {0}/{1}({2})", name, WebUtil.GetDomainName(_domainId), boardId ));

			GotoListPage();
		}
		catch (Exception)
		{
			if (trans != null)
				trans.Rollback();

			SetErrorLabel(Resources.ErrorMsg.BoardCreateFail);
		}
		finally
		{
			conn.Close();
		}
	}

	private void UpdateBoardConfig()
	{
		SqlConnection conn = new SqlConnection(GlobalConfig.ConnString);
		SqlTransaction trans = null;

		try
		{
			conn.Open();
			trans = conn.BeginTransaction();

			string folderName = FolderTextBox.Text.Trim();
			string name = NameTextBox.Text.Trim();
			Mcsp.BoardFlag bf = (PushCheckBox.Checked) ? Mcsp.BoardFlag.PUSH : Mcsp.BoardFlag.NORMAL;

			if (GlobalConfig.SchemaVersion >= 744)
			{
				Mcsp.McRsBoardUpdate2(conn, trans,
					_boardId, folderName, name, DescTextBox.Text, (int) bf, int.Parse(ShowOrder.Text));
			}
			else
			{
				Mcsp.McRsBoardUpdate(conn, trans,
					_boardId, name, DescTextBox.Text, (int) bf, int.Parse(ShowOrder.Text));
			}

			// Deletions run before inserts, so an owner in both lists is removed and then written
			// back with its current flag. Each entry goes to the group table or the domain-user
			// table according to its OwnerType.
			foreach (ResourceAccess resAccess in ResAccess.DeletedResourceAccessList)
			{
				if (resAccess.OwnerType == ResourceAccess.OwnerTypeEnum.GROUP)
					Mcsp.McResourceAccessGroupDelete(conn, trans,
						resAccess.OwnerId, _boardId);
				else
					Mcsp.McResourceDomainUserDelete(conn, trans,
						resAccess.OwnerId, _boardId);
			}

			foreach (ResourceAccess resAccess in ResAccess.ResourceAccessList)
			{
				if (resAccess.OwnerType == ResourceAccess.OwnerTypeEnum.GROUP)
					Mcsp.McResourceAccessGroupInsert(conn, trans,
						resAccess.OwnerId, _boardId, resAccess.AccessFlag);
				else
					Mcsp.McResourceDomainUserInsert(conn, trans,
						resAccess.OwnerId, _boardId, resAccess.AccessFlag);
			}

			trans.Commit();
			// Cleared so that a later failure in the log insert, the subscription cleanup or the
			// redirect skips the rollback.
			trans = null;
			
			Mcsp.McAdminAccessLogInsert(conn, null, WebUtil.GetClientIP(),
				WebUser.CurrentUser.UserId, (int)AdminLogType.AdminModified,
				string.Format("공유 게시판 수정: {0}/{1}({2})", name, WebUtil.GetDomainName(_domainId), _boardId));

			// 게시판 구독정보 중 유효하지 않은 정보를 삭제한다.
			RemoveInvalidSubscription();

			GotoListPage();
		}
		catch (Exception ex)
		{
			// Errors raised before BeginTransaction or after the commit are swallowed without a
			// message. Only a failure inside the transaction rolls back and shows the exception
			// text.
			if (trans != null)
			{
				trans.Rollback();
				SetErrorLabel(ex.Message);
			}
		}
		finally
		{
			conn.Close();
		}
	}

	/// <summary>
	/// Returns to the list for the same domain, on the list page the request came from.
	/// </summary>
	private void GotoListPage()
	{
		// Not ended here: the callers redirect from inside a try whose catch (Exception) would take
		// the end of the response for an error and roll back a committed transaction.
		Response.Redirect("BoardList.aspx?value=" + _domainId.ToString() + "&page=" + _page, false);
	}

	private void SetErrorLabel(string text)
	{
		ErrorLabel.Visible = true;
		ErrorLabel.Text = text;

		// Selects the first tab and its page view together so the strip and the multipage stay in
		// step.
		RadTabStrip1.SelectedIndex = 0;
		RadMultiPage1.SelectedIndex = 0;
	}

	private Guid GetAccessGroupId(Guid domainId, Mcsp.AccessGroupType groupType)
	{
		Guid groupId = Guid.Empty;
		SqlConnection conn = new SqlConnection(GlobalConfig.ConnString);

		try
		{
			DataSet ds = Mcsp.McAccessGroupSelectByDomain(conn, domainId);
			// Filters the domain's access groups by type and keeps the first match; no match, or
			// any exception, returns Guid.Empty.
			DataRow[] foundRow = ds.Tables[0].Select(string.Format("ag_type={0}", (int) groupType));
			foreach (DataRow row in foundRow)
			{
				groupId = (Guid) row["ag_id"];
				break;
			}
		}
		catch (Exception)
		{
		}

		return groupId;
	}

	/// <summary>
	/// Called after the update commits, so McspGetAccessFlag sees the new access rows. For each
	/// subscriber it reads the effective flag and deletes the subscription when the VIEW bit is
	/// clear; for example, a user left with READ_N_WRITE but no VIEW is removed. Exceptions are not
	/// caught here and reach UpdateBoardConfig's catch after the commit.
	/// </summary>
	private void RemoveInvalidSubscription()
	{
		SqlConnection conn = new SqlConnection(GlobalConfig.ConnString);
		int intRsFlag;

		try
		{
			conn.Open();

			DataSet ds = Mcsp.McBoardSubscribeSelectByBoard(conn, _boardId);
			foreach (DataRow row in ds.Tables[0].Rows)
			{
				Guid userId = (Guid) row["du_id"];
				Mcsp.McspGetAccessFlag(conn, userId, _boardId, out intRsFlag);
				
				Board.RsAccessFlag rsFlag = (Board.RsAccessFlag) intRsFlag;
				if ((rsFlag & Board.RsAccessFlag.VIEW) == 0)
				{
					Mcsp.McBoardSubscribeDelete(conn, null, _boardId, userId);
				}
			}
		}
		finally
		{
			conn.Close();
		}
	}

	#endregion
}
