/*
 * Fills a checkbox tree with the access groups of the domain named by the "domain" parameter,
 * leaving out folder-owner groups. The tree is built only on the first request, so postbacks keep
 * the nodes and their check states from view state. A domain admin asking for another domain's
 * groups gets an empty tree.
 */
using System;
using System.Data;
using System.Data.SqlClient;
using System.Web;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using Telerik.Web.Design;
using Telerik.Web.UI;
using TORVINIA.MailCarrier.StgBase;


public partial class Domain_Access_GroupDlg : System.Web.UI.Page, System.Web.SessionState.IRequiresSessionState
{
	/// <summary>
	/// Read on every load, including postbacks, but used only on the first request.
	/// </summary>
	Guid _domainId;

	
	protected override void InitializeCulture()
	{
		string culture = WebUser.CurrentUser.UiLanguage;

		System.Threading.Thread.CurrentThread.CurrentCulture =
		  System.Globalization.CultureInfo.CreateSpecificCulture(culture);
		System.Threading.Thread.CurrentThread.CurrentUICulture =
		  new System.Globalization.CultureInfo(culture);

		base.InitializeCulture();
	}

	
	protected void Page_Load(object sender, EventArgs e)
	{
		_domainId = WebParam.GetGuidParamValue("domain");

		if (!IsPostBack)
		{
			WebUser.AdminInfo adminInfo = WebUser.CurrentUser;

			// Returning before LoadAccessGroup leaves the tree with no nodes.
			if (adminInfo.GroupType == Mcsp.AccessGroupType.DomainAdmin && adminInfo.DmId != this._domainId)
				return;

			LoadAccessGroup();
		}
	}

	
	/// <summary>
	/// Clearing the nodes first prevents duplicates if this runs again on the same tree.
	/// </summary>
	protected void LoadAccessGroup()
	{
		GroupView.CheckBoxes = true;
		GroupView.Nodes.Clear();

		SqlConnection conn = new SqlConnection(GlobalConfig.ConnString);
		DataSet dataSet = Mcsp.McAccessGroupSelectByDomain(conn, _domainId);

		foreach (DataRow dr in dataSet.Tables[0].Rows)
		{
			string text = (string)dr["ag_name"];
			// The node value holds the group id as text, so code that reads checked nodes must
			// parse it back to a Guid.
			string value = dr["ag_id"].ToString();

			// 폴더 소유자 그룹 제외
			if ((Mcsp.AccessGroupType)(dr["ag_type"]) != Mcsp.AccessGroupType.FolderOwner)
				GroupView.Nodes.Add(new RadTreeNode(text, value));
		}
	}
	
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
