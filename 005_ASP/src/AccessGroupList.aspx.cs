/*
 * Shows a domain's access groups in a Telerik grid and lets an admin delete the custom ones. The
 * domain id comes from the "value" request parameter on every load. NeedDataSource builds a
 * filtered, sorted view of the groups. ItemDataBound hides the delete button on rows that are not
 * custom. DeleteCommand removes the group and writes an admin log entry. A domain admin whose own
 * domain differs from the requested one gets no data bound.
 */
using System;
using System.Collections;
using System.Data;
using System.Data.SqlClient;
using System.Web;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using Telerik.Web.Design;
using Telerik.Web.UI;
using TORVINIA.MailCarrier.StgBase;

public partial class Domain_Access_AccessGroupList : System.Web.UI.Page, System.Web.SessionState.IRequiresSessionState
{
	/// <summary>
	/// Read anew from the request on each load, so the grid handlers and the delete handler all act
	/// on the same domain.
	/// </summary>
	protected System.Guid _domainId;

	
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
	
	protected void Page_Load(object sender, EventArgs e)
	{
		_domainId = WebParam.GetGuidParamValue("value");
	}
	
	/// <summary>
	/// CreateSpecificCulture turns a neutral name such as "en" into "en-US" for number and date
	/// formatting, while the UI culture keeps the name exactly as given.
	/// </summary>
	protected override void InitializeCulture()
	{
		string culture = WebUser.CurrentUser.UiLanguage;

		System.Threading.Thread.CurrentThread.CurrentCulture =
			 System.Globalization.CultureInfo.CreateSpecificCulture(culture);
		System.Threading.Thread.CurrentThread.CurrentUICulture =
			 new System.Globalization.CultureInfo(culture);

		base.InitializeCulture();
	}

	protected void AgGrid_NeedDataSource(object source, GridNeedDataSourceEventArgs e)
	{
		WebUser.AdminInfo adminInfo = WebUser.CurrentUser;

		// Returning here leaves DataSource unset, so the grid shows no rows.
		if (adminInfo.GroupType == Mcsp.AccessGroupType.DomainAdmin && adminInfo.DmId != this._domainId)
			return;

		SqlConnection conn = new SqlConnection(GlobalConfig.ConnString);
		DataSet dataSet = Mcsp.McAccessGroupSelectByDomain(conn, _domainId);
		// Folder-owner groups are filtered out and the rest are sorted by ag_type, so groups of
		// the same type sit together.
		DataView view = new DataView(dataSet.Tables[0], string.Format("ag_type <> {0}", (int)Mcsp.AccessGroupType.FolderOwner), "ag_type", DataViewRowState.CurrentRows);

		AgGrid.DataSource = view;
	}
	
	protected void AgGrid_DeleteCommand(object source, GridCommandEventArgs e)
	{
		int rowIndex = e.Item.ItemIndex;
		// DataKeyValues only holds "ag_id" and "ag_name" if the grid declares them as data keys;
		// ItemIndex selects this row's entry.
		System.Guid agId = (System.Guid)((Hashtable)e.Item.OwnerTableView.DataKeyValues[rowIndex])["ag_id"];
		string agName = (string)((Hashtable)e.Item.OwnerTableView.DataKeyValues[rowIndex])["ag_name"];

		SqlConnection conn = new SqlConnection(GlobalConfig.ConnString);

		try
		{
			conn.Open();

			// The delete and the log insert run on one open connection with no transaction, so
			// each one commits on its own.
			Mcsp.McAccessGroupDelete(conn, null, agId);
			Mcsp.McAdminAccessLogInsert(conn, null, WebUtil.GetClientIP(), WebUser.CurrentUser.UserId, (int)AdminLogType.AdminModified,
				string.Format("보안 그룹 삭제: {0}/{1}({2})", agName, WebUtil.GetDomainName(_domainId), agId));
		}
		finally
		{
			conn.Close();
		}
	}

	protected void AgGrid_ItemDataBound(object sender, GridItemEventArgs e)
	{
		if (e.Item is GridDataItem)
		{
			GridDataItem item = e.Item as GridDataItem;
			// The ag_type cell must render as a plain integer, or int.Parse throws during binding.
			Mcsp.AccessGroupType agType = (Mcsp.AccessGroupType)int.Parse(item["ag_type"].Text);
			ImageButton deleteButton = item["DeleteColumn"].Controls[0] as ImageButton;

			deleteButton.Visible = (agType == Mcsp.AccessGroupType.Custom);
		}
	}
}
