/*
 * Serves a popup that edits one external member of a shared organization chart: its name, external
 * mail address and title. On first load it fills the title list for the chart given by "orid",
 * adds an entry for no title, and loads the member given by "id". The OK handler writes the
 * trimmed values back and asks the client to close and reload. A domain admin may only act on
 * members owned by their domain.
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
using TORVINIA.MailCarrier.WebSDK;

public partial class Domain_Organization_OrgzExtItem : System.Web.UI.Page, System.Web.SessionState.IRequiresSessionState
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
			// Stops a domain admin whose domain does not own the member, which leaves the form
			// empty.
			if (admin.GroupType == Mcsp.AccessGroupType.DomainAdmin && admin.DmId != WebUtil.GetOrgzOwnerId(WebParam.GetGuidParamValue("id")))
				return;

			SqlConnection conn = new SqlConnection(TORVINIA.MailCarrier.WebSDK.GlobalConfig.ConnString);
			Guid orId = WebParam.GetGuidParamValue("orid");

			// 직급 목록
			DataSet ds = Mcsp.McOrgzTitleSelectByOrId(conn, orId);

			foreach (DataRow row in ds.Tables[0].Rows)
				TitleComboBox.Items.Add(new RadComboBoxItem((string)row["ort_name"], row["ort_id"].ToString()));

			// The Guid.Empty value stands for no title; a null ort_id is mapped to Guid.Empty
			// below, so it selects this item.
			TitleComboBox.Items.Add(new RadComboBoxItem(GetLocalResourceObject("Unspecified").ToString(), Guid.Empty.ToString()));

			// 공유 조직도의 조직원 정보
			Guid id = WebParam.GetGuidParamValue("id");

			ds = Mcsp.McOrganizationSelectById2(conn, id);

			if (ds.Tables[0].Rows.Count == 1)
			{
				DataRow row = ds.Tables[0].Rows[0];
				NameTextBox.Text = (string)row["orz_name"];
				MailAddrTextBox.Text = (string)row["orz_extmailaddr"];
				TitleComboBox.SelectedValue = McspUtil.IsNull(row["ort_id"], Guid.Empty).ToString();
			}
		}
	}

	protected void OKButton_Click(object sender, EventArgs e)
	{
		WebUser.AdminInfo admin = WebUser.CurrentUser;
		if (admin.GroupType == Mcsp.AccessGroupType.DomainAdmin && admin.DmId != WebUtil.GetOrgzOwnerId(WebParam.GetGuidParamValue("id")))
			return;

		SqlConnection conn = new SqlConnection(TORVINIA.MailCarrier.WebSDK.GlobalConfig.ConnString);

		try
		{
			Guid id = WebParam.GetGuidParamValue("id");

			conn.Open();
			// The selected value is always a Guid string, either an ort_id or Guid.Empty, so new
			// Guid can parse it. Exceptions are not caught here; the finally block only closes the
			// connection.
			Mcsp.McOrganizationUpdate3(conn, null, id, NameTextBox.Text.Trim(), MailAddrTextBox.Text.Trim(), new Guid(TitleComboBox.SelectedValue));
		}
		finally
		{
			conn.Close();
		}

		// The script is registered only once per response, under the "clientScript" key.
		if (!ClientScript.IsClientScriptBlockRegistered(this.GetType(), "clientScript"))
			ClientScript.RegisterClientScriptBlock(this.GetType(), "clientScript", "CloseOnReload();", true);
	}
}
