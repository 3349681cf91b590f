/*
 * Edits the LDAP connection settings (host, port, root DN and password), which are kept as global
 * configuration values in the SQL database. The first request reads the four values into text
 * boxes. The apply button writes the box contents back and then runs a client script to report the
 * change.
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

public partial class MailServer_LdapConfig : Page, System.Web.SessionState.IRequiresSessionState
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
	/// Uses the signed-in user's UI language. CreateSpecificCulture gives a specific culture for
	/// number and date formatting, while the UI culture selects resources, and this must run before
	/// controls are built.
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
		// Values are loaded only on the first request so that posted edits are not overwritten on
		// postback.
		if (!IsPostBack) {
			SqlConnection conn = new SqlConnection(GlobalConfig.ConnString);
			try {
				conn.Open();
				string host;
				Mcsp.McGlobalConfigGetValue(conn, "LdapHost", out host);
				string port;
				Mcsp.McGlobalConfigGetValue(conn, "LdapPort", out port);
				string root;
				Mcsp.McGlobalConfigGetValue(conn, "LdapRootDn", out root);
				string pwd;
				Mcsp.McGlobalConfigGetValue(conn, "LdapPassword", out pwd);
				HostTextBox.Text = host;
				PortTextBox.Text = port;
				DnTextBox.Text = root;
				PasswdTextBox.Text = pwd;
			}
			finally {
				// Closing in finally releases the connection even if a read throws.
				conn.Close();
			}
		}
	}

	protected void ApplyButton_Click(object sender, EventArgs e)
	{
		SqlConnection conn = new SqlConnection(GlobalConfig.ConnString);
		try {
			conn.Open();
			// Each key is updated with the text box contents exactly as entered.
			Mcsp.McGlobalConfigUpdate(conn, "LdapHost", HostTextBox.Text);
			Mcsp.McGlobalConfigUpdate(conn, "LdapPort", PortTextBox.Text);
			Mcsp.McGlobalConfigUpdate(conn, "LdapRootDn", DnTextBox.Text);
			Mcsp.McGlobalConfigUpdate(conn, "LdapPassword", PasswdTextBox.Text);

			// Calls the client-side OptionChangeApplied function after the updates. If any update
			// throws, the script is not registered.
			ScriptManager.RegisterClientScriptBlock(this, this.GetType(),
				"OptionChangeApplied", "OptionChangeApplied();", true);
		}
		finally {
			conn.Close();
		}
	}
}
