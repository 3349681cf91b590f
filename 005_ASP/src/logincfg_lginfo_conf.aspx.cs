/*
 * Lets a system administrator view and change the global "ServiceNoLoginDays" setting, with the
 * page's culture taken from the current web user's UI language. On first load the stored value is
 * read into the text box, and the Apply button is disabled for anyone outside the SystemAdmin
 * group. Apply checks the group again, writes the trimmed text, records an admin-access log entry,
 * and then registers a client script call that reports the change was applied.
 */
using System;
using System.Data.SqlClient;
using System.Web.Profile;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Globalization;
using System.Threading;
using TORVINIA.MailCarrier.StgBase;

public partial class MailServer_LoginInfoConfig : Page, System.Web.SessionState.IRequiresSessionState
{
	protected new DefaultProfile Profile
	{
		get { return (DefaultProfile)Context.Profile; }
	}

	protected new ASP.global_asax ApplicationInstance
	{
		get { return (ASP.global_asax)Context.ApplicationInstance; }
	}

	/// <summary>
	/// Runs before controls load, so resources and formatting follow the user's language;
	/// CreateSpecificCulture turns a neutral name into a specific culture for formatting, while the
	/// UI culture keeps the name as given.
	/// </summary>
	protected override void InitializeCulture()
	{
		string culture = WebUser.CurrentUser.UiLanguage;
		Thread.CurrentThread.CurrentCulture = CultureInfo.CreateSpecificCulture(culture);
		Thread.CurrentThread.CurrentUICulture = new CultureInfo(culture);
		base.InitializeCulture();
	}

	protected void Page_Load(object sender, EventArgs e)
	{
		if (!IsPostBack) {
			// Disabling only changes the rendered button; ApplyButton_Click repeats the same
			// check.
			if (WebUser.CurrentUser.GroupType != Mcsp.AccessGroupType.SystemAdmin)
				this.ApplyButton.Enabled = false;
			SqlConnection conn = new SqlConnection(GlobalConfig.ConnString);
			try {
				conn.Open();
				string val;
				Mcsp.McGlobalConfigGetValue(conn, "ServiceNoLoginDays", out val);
				NoLoginDaysTextBox.Text = val;
			}
			finally {
				conn.Close();
			}
		}
	}

	protected void ApplyButton_Click(object sender, EventArgs e)
	{
		// The setting is written only for SystemAdmin users, whatever state the button was
		// rendered in.
		if (WebUser.CurrentUser.GroupType != Mcsp.AccessGroupType.SystemAdmin)
			return;

		SqlConnection conn = new SqlConnection(GlobalConfig.ConnString);
		try {
			conn.Open();

			// The same trimmed text is both stored and written into the log message below.
			Mcsp.McGlobalConfigUpdate(conn, "ServiceNoLoginDays", this.NoLoginDaysTextBox.Text.Trim());

			Mcsp.McAdminAccessLogInsert(conn, null, WebUtil.GetClientIP(), WebUser.CurrentUser.UserId, (int)AdminLogType.AdminModified,
				string.Format("{0}: ServiceNoLoginDays({1})", "로그인 정보 수정", this.NoLoginDaysTextBox.Text.Trim()));

			// Reached only if the update and the log insert both succeed; if either throws, the
			// finally block still closes the connection but no script is registered.
			ScriptManager.RegisterClientScriptBlock(this, this.GetType(),
				"OptionChangeApplied", "OptionChangeApplied();", true);
		}
		finally {
			conn.Close();
		}
	}
}
