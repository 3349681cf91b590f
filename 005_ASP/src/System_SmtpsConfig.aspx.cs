/*
 * Edits two SMTP settings, GlobalHostName and UseStartTLS, through Tmsp calls on an opened
 * connection. The first load fills the text box and check box, and postbacks keep the user's
 * edits. ApplyButton_Click saves both values, waits one second, then queues the client script
 * optionChanged() through the Ajax manager.
 */
using System;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;
using System.Data.SqlClient;
using System.Threading;
using Telerik.Web.UI;
using TORVINIA.Mailer.StgBase;

public partial class System_SmtpsConfig : System.Web.UI.Page
{
	protected void Page_Load(object sender, EventArgs e)
	{
		if (!IsPostBack)
		{
			using (SqlConnection conn = new SqlConnection(GlobalConfig.ConnString))
			{
				conn.Open();
				string value;
				Tmsp.SmtpConfigGetValue(conn, "GlobalHostName", out value);
				GlobalHostNameTextBox.Text = value;
				Tmsp.SmtpConfigGetValue(conn, "UseStartTLS", out value);
				// Only the exact lowercase string "true" checks the box.
				TlsCheckBox.Checked = value == "true";
			}
		}
	}

	protected void ApplyButton_Click(object sender, EventArgs e)
	{
		using (SqlConnection conn = new SqlConnection(GlobalConfig.ConnString))
		{
			conn.Open();
			Tmsp.SmtpConfigValueUpdate(conn, null, "GlobalHostName", GlobalHostNameTextBox.Text.Trim());
			Tmsp.SmtpConfigValueUpdate(conn, null, "UseStartTLS", TlsCheckBox.Checked ? "true" : "false");
		}

		Thread.Sleep(1000);
		RadAjaxManager1.ResponseScripts.Add("optionChanged();");
	}
}
