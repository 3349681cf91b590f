/*
 * Serves a popup that renames one team of a shared organization chart and, on newer schemas, sets
 * its view order. The row for "id" fills the form on first load. The OK handler updates the team
 * and the access group with the same id in one transaction, then asks the client to close and
 * reload. A domain admin may only act on teams owned by their domain.
 */
using System;
using System.Data;
using System.Data.SqlClient;
using System.Data.SqlTypes;
using System.Web;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using Telerik.Web.Design;
using Telerik.Web.UI;
using TORVINIA.MailCarrier.StgBase;
using TORVINIA.MailCarrier.WebSDK;

public partial class Domain_Organization_OrgzPartItem : System.Web.UI.Page, System.Web.SessionState.IRequiresSessionState
{
	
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
		if (!IsPostBack)
		{
			WebUser.AdminInfo admin = WebUser.CurrentUser;
			if (admin.GroupType == Mcsp.AccessGroupType.DomainAdmin && admin.DmId != WebUtil.GetOrgzOwnerId(WebParam.GetGuidParamValue("id")))
				return;

			SqlConnection conn = new SqlConnection(GlobalConfig.ConnString);

			// 공유 조직도의 조직원 정보
			Guid id = WebParam.GetGuidParamValue("id");

			DataSet ds = Mcsp.McOrganizationSelectById2(conn, id);

			if (ds.Tables[0].Rows.Count == 1)
			{
				DataRow row = ds.Tables[0].Rows[0];
				NameTextBox.Text = (string)row["orz_name"];

				// The view order column exists only from schema version 725 on; a null value is
				// shown as 1.
				if (GlobalConfig.SchemaVersion >= 725)
				{
					int viewOrder = McspUtil.IsNull(row["orz_vieworder"], 1);
					ViewOrderTextBox.Value = viewOrder;
				}
			}
		}
	}

	protected void OKButton_Click(object sender, EventArgs e)
	{
		WebUser.AdminInfo admin = WebUser.CurrentUser;
		if (admin.GroupType == Mcsp.AccessGroupType.DomainAdmin && admin.DmId != WebUtil.GetOrgzOwnerId(WebParam.GetGuidParamValue("id")))
			return;

		SqlConnection conn = new SqlConnection(GlobalConfig.ConnString);
		SqlTransaction trans = null;

		try
		{
			Guid id = WebParam.GetGuidParamValue("id");
			string name = NameTextBox.Text.Trim();
			// An empty box gives 1, the same default that is used when loading.
			int viewOrder = (int)ViewOrderTextBox.Value.GetValueOrDefault(1);

			conn.Open();
			trans = conn.BeginTransaction();

			// Older schemas use the update without view order and pass a null title Guid.
			if (GlobalConfig.SchemaVersion < 725)
				Mcsp.McOrganizationUpdate(conn, trans, id, name, SqlGuid.Null);
			else
				Mcsp.McOrganizationUpdate3(conn, trans, id, name, viewOrder);

			// The access group shares the team's id and is renamed in the same transaction, so
			// both names change or neither does.
			Mcsp.McAccessGroupUpdate(conn, trans, id, name, SqlString.Null);

			trans.Commit();
		}
		catch (SqlException)
		{
			if (trans != null)
				trans.Rollback();
			ClientScript.RegisterClientScriptBlock(this.GetType(), "errorScript", "alert('The team could not be saved.');", true);
			return;
		}
		finally
		{
			conn.Close();
		}

		if (!ClientScript.IsClientScriptBlockRegistered(this.GetType(), "clientScript"))
			ClientScript.RegisterClientScriptBlock(this.GetType(), "clientScript", "CloseOnReload();", true);
	}
}
