/*
 * Lists web login users in a Telerik RadGrid and lets a row be deleted. The grid asks for its rows
 * through NeedDataSource, which binds it to the result of selecting every web login user. The
 * delete command removes the chosen user by email and application name.
 */
using System;
using System.Web;
using System.Web.Security;
using System.Web.Profile;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Data.SqlClient;
using System.Globalization;
using System.Threading;

using TORVINIA.MailCarrier.StgBase;

public partial class MailServer_WebAccessConnList : Page, System.Web.SessionState.IRequiresSessionState
{
	protected new DefaultProfile Profile
	{
		get { return (DefaultProfile)Context.Profile; }
	}

	protected new ASP.global_asax ApplicationInstance
	{
		get { return (ASP.global_asax)Context.ApplicationInstance; }
	}

	protected override void InitializeCulture()
	{
		// Uses the signed-in user's UI language for formatting and resources, set before controls
		// are built.
		string culture = WebUser.CurrentUser.UiLanguage;
		Thread.CurrentThread.CurrentCulture = CultureInfo.CreateSpecificCulture(culture);
		Thread.CurrentThread.CurrentUICulture = new CultureInfo(culture);
		base.InitializeCulture();
	}

	protected void Page_Load(object sender, EventArgs e)
	{
	}

	protected void LoginGrid_NeedDataSource(object source, Telerik.Web.UI.GridNeedDataSourceEventArgs e)
	{
		// The using block disposes the connection as soon as the select call returns.
		using (SqlConnection conn = new SqlConnection(GlobalConfig.ConnString)) {
			this.LoginGrid.DataSource = Mcsp.McWebLoginUserSelectAll(conn);
		}
	}

	protected void LoginGrid_DeleteCommand(object source, Telerik.Web.UI.GridCommandEventArgs e)
	{
		// The row's data keys au_email and au_appname, looked up by item index, identify the user
		// to delete.
		int idx = e.Item.ItemIndex;
		string au_email = (string)((System.Collections.Hashtable)e.Item.OwnerTableView.DataKeyValues[idx])["au_email"];
		string au_app = (string)((System.Collections.Hashtable)e.Item.OwnerTableView.DataKeyValues[idx])["au_appname"];

		SqlConnection conn = new SqlConnection(GlobalConfig.ConnString);
		try {
			conn.Open();
			Mcsp.McWebLoginUserDeleteByEmail(conn, null, au_email, au_app);
		}
		finally {
			// Closing in finally releases the connection even if the delete throws.
			conn.Close();
		}
	}
}
