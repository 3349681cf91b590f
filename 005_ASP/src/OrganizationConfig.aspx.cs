/*
 * Serves an admin page that creates or edits a shared organization chart in a domain: its name,
 * its description and the access list kept by the ResAccess control. Page_Load reads the query
 * parameters on every request and, on first load, fills the form for a new or an existing chart.
 * ApplyButton_Click uses the same fields to choose between create and update. Each write runs in
 * one SQL transaction together with the access entries, then logs the change and redirects to the
 * list page with the domain and page number.
 */
using System;
using System.Data;
using System.Data.Sql;
using System.Data.SqlClient;
using System.Threading;
using System.Web;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using Telerik.Web.Design;
using Telerik.Web.UI;
using TORVINIA.MailCarrier.StgBase;

public partial class Domain_Organization_OrganizationConfig : System.Web.UI.Page, System.Web.SessionState.IRequiresSessionState
{
	/// <summary>
	/// Fields are not kept between requests, so Page_Load sets them every time; postback handlers
	/// run after Page_Load and rely on them.
	/// </summary>
	bool _new;
	Guid _orgzId;
	Guid _domainId;
	string _page;
	
	
	protected override void InitializeCulture()
	{
		// CreateSpecificCulture turns a neutral name into a specific culture that can format
		// numbers and dates, while the UI culture takes the name as given for resource lookup.
		string culture = WebUser.CurrentUser.UiLanguage;

		System.Threading.Thread.CurrentThread.CurrentCulture =
		  System.Globalization.CultureInfo.CreateSpecificCulture(culture);
		System.Threading.Thread.CurrentThread.CurrentUICulture =
		  new System.Globalization.CultureInfo(culture);

		base.InitializeCulture();
	}

	protected void Page_Load(object sender, EventArgs e)
	{
		_new = (WebParam.GetStrParamValue("new") == "true");
		_orgzId = WebParam.GetGuidParamValue("id");
		_domainId = WebParam.GetGuidParamValue("domain");
		_page = WebParam.GetStrParamValue("page", "0");
		
		if (!IsPostBack)
		{
			WebUser.AdminInfo adminInfo = WebUser.CurrentUser;

			// && binds tighter than ||, so a domain admin is stopped if the domain parameter is
			// not theirs or, when editing, if the chart's owner is not their domain. For a new
			// chart only the first test applies, and other group types skip the check.
			if (adminInfo.GroupType == Mcsp.AccessGroupType.DomainAdmin && (adminInfo.DmId != this._domainId || !_new && adminInfo.DmId != WebUtil.GetOrganizationOwnerId(_orgzId)))
			{
				ApplyButton.Enabled = false;
				return;
			}

			if (_new)
			{
				SetNewOrganizationConfig();
			}
			else
			{
				LoadOrganizationConfig();
			}
		}
	}

	protected void ApplyButton_Click(object sender, EventArgs e)
	{
		WebUser.AdminInfo adminInfo = WebUser.CurrentUser;
		// Page_Load runs this check only on first load, so it is repeated for the postback.
		if (adminInfo.GroupType == Mcsp.AccessGroupType.DomainAdmin && (adminInfo.DmId != this._domainId || !_new && adminInfo.DmId != WebUtil.GetOrganizationOwnerId(_orgzId)))
			return;

		if (_new)
		{
			CreateOrganizationConfig();
		}
		else
		{
			UpdateOrganizationConfig();
		}
	}

	protected void GoListButton_Click(object sender, EventArgs e)
	{
		GotoListPage();
	}

	private void SetNewOrganizationConfig()
	{
		ResAccess.DomainId = _domainId;
		// A new chart starts with READ as its default flag, read-write-messenger rights for domain
		// admins and read for system admins.
		ResAccess.DefaultAccessFlag = (int)Mcsp.OrganizationAccessFlag.READ;
		ResAccess.AccessFlagXml = Resources.McRes.OrganizationAccessFlag;
		ResAccess.AddAccessGroup(Mcsp.AccessGroupType.DomainAdmin, (int)Mcsp.OrganizationAccessFlag.READ_WRITE_IMESSAGER);
		ResAccess.AddAccessGroup(Mcsp.AccessGroupType.SystemAdmin, (int)Mcsp.OrganizationAccessFlag.READ);
	}

	private void LoadOrganizationConfig()
	{
		ResAccess.DomainId = _domainId;
		ResAccess.ResourceId = _orgzId;
		ResAccess.DefaultAccessFlag = (int)Mcsp.OrganizationAccessFlag.READ;
		ResAccess.AccessFlagXml = Resources.McRes.OrganizationAccessFlag;

		SqlConnection conn = new SqlConnection(GlobalConfig.ConnString);
		DataSet dataSet = Mcsp.McRsOrganizationSelectById(conn, _orgzId);

		if (dataSet.Tables[0].Rows.Count > 0)
		{
			DataRow row = dataSet.Tables[0].Rows[0];

			IDLabel.Text = _orgzId.ToString();
			NameTextBox.Text = (string)row["or_name"];
			DescTextBox.Text = (string)row["or_desc"];
		}
	}

	private void CreateOrganizationConfig()
	{
		SqlConnection conn = new SqlConnection(GlobalConfig.ConnString);
		SqlTransaction trans = null;

		try
		{
			conn.Open();
			trans = conn.BeginTransaction();

			// The insert returns the new chart id, and every access entry is bound to it.
			Guid orgzId = Mcsp.McRsOrganizationInsert(conn, trans, _domainId, NameTextBox.Text, DescTextBox.Text);

			foreach (ResourceAccess access in ResAccess.ResourceAccessList)
			{
				// Each entry is either an access group or a single domain user, and each kind is
				// written to its own table.
				if (access.OwnerType == Mcsp.ResourceAccessOwnerType.AccessGroup)
					Mcsp.McResourceAccessGroupInsert(conn, trans, access.OwnerId, orgzId, access.AccessFlag);
				else
					Mcsp.McResourceDomainUserInsert(conn, trans, access.OwnerId, orgzId, access.AccessFlag);
			}

			trans.Commit();

			// The log entry is written after the commit and outside the transaction; it records
			// the name, the domain name and the new id.
			Mcsp.McAdminAccessLogInsert(conn, null, WebUtil.GetClientIP(), WebUser.CurrentUser.UserId, (int)AdminLogType.AdminModified,
				string.Format("공유 조직도 생성: {0}/{1}({2})", NameTextBox.Text, WebUtil.GetDomainName(_domainId), orgzId));

			GotoListPage();
		}
		catch (Exception)
		{
			// After a commit SqlTransaction.Connection is null, so a failure while logging skips
			// the rollback instead of throwing from it.
			if (trans != null && trans.Connection != null)
				trans.Rollback();

			SetErrorLabel(Resources.ErrorMsg.AddrbookCreateFail);
		}
		finally
		{
			conn.Close();
		}
	}

	private void UpdateOrganizationConfig()
	{
		SqlConnection conn = new SqlConnection(GlobalConfig.ConnString);
		SqlTransaction trans = null;

		try
		{
			conn.Open();
			trans = conn.BeginTransaction();

			Mcsp.McRsOrganizationUpdate(conn, trans, _orgzId, NameTextBox.Text, DescTextBox.Text);

			// Entries removed in the control are deleted first, then every entry in the current
			// list is inserted, all in the same transaction as the rename.
			foreach (ResourceAccess access in ResAccess.DeletedResourceAccessList)
			{
				if (access.OwnerType == Mcsp.ResourceAccessOwnerType.AccessGroup)
					Mcsp.McResourceAccessGroupDelete(conn, trans, access.OwnerId, _orgzId);
				else
					Mcsp.McResourceDomainUserDelete(conn, trans, access.OwnerId, _orgzId);
			}

			foreach (ResourceAccess access in ResAccess.ResourceAccessList)
			{
				if (access.OwnerType == Mcsp.ResourceAccessOwnerType.AccessGroup)
					Mcsp.McResourceAccessGroupInsert(conn, trans, access.OwnerId, _orgzId, access.AccessFlag);
				else
					Mcsp.McResourceDomainUserInsert(conn, trans, access.OwnerId, _orgzId, access.AccessFlag);
			}

			trans.Commit();

			Mcsp.McAdminAccessLogInsert(conn, null, WebUtil.GetClientIP(), WebUser.CurrentUser.UserId, (int)AdminLogType.AdminModified,
				string.Format("공유 조직도 수정: {0}/{1}({2})", NameTextBox.Text, WebUtil.GetDomainName(_domainId), _orgzId));

			GotoListPage();
		}
		catch (Exception)
		{
			if (trans != null && trans.Connection != null)
				trans.Rollback();
		}
		finally
		{
			conn.Close();
		}
	}

	private void GotoListPage()
	{
		// Not ended here: the callers redirect from inside a try whose catch (Exception) would take
		// the end of the response for an error and roll back a committed transaction.
		Response.Redirect("OrganizationList.aspx?value=" + _domainId.ToString() + "&page=" + _page, false);
	}

	/// <summary>
	/// Shows the message and moves the tab strip and the multipage back to their first view, where
	/// the label is shown.
	/// </summary>
	private void SetErrorLabel(string text)
	{
		// Label
		ErrorLabel.Visible = true;
		ErrorLabel.Text = text;

		// Tab
		RadTabStrip1.SelectedIndex = 0;

		// PageView
		RadMultiPage1.SelectedIndex = 0;
	}
	
	/// <summary>
	/// Typed accessors that hide the base members by casting the context's profile and application
	/// instance.
	/// </summary>
	protected new System.Web.Profile.DefaultProfile Profile
	{
		get
		{
			return (System.Web.Profile.DefaultProfile)this.Context.Profile;
		}
	}
	
	protected new ASP.global_asax ApplicationInstance
	{
		get
		{
			return (ASP.global_asax)this.Context.ApplicationInstance;
		}
	}
}
