/*
 * Loads and saves SMTP server settings, which are stored as name/value rows in the SMTP
 * configuration, plus one global value for keeping relay campaign logs. On first load each row is
 * routed to the matching property of the page's child controls: network binding, authentication,
 * IP access and log retention. Apply writes every value back inside one transaction and, only
 * after the commit, calls ServiceCommand.SetConfig. It then queues the client function
 * optionChanged.
 */
using System;
using System.Data;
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

public partial class System_SmtprConfig : System.Web.UI.Page
{
	protected void Page_Load(object sender, EventArgs e)
	{
		if (!IsPostBack)
		{
			using (SqlConnection conn = new SqlConnection(GlobalConfig.ConnString))
			{
				DataSet ds = Tmsp.SmtpConfigSelectAll(conn);
				foreach (DataRow row in ds.Tables[0].Rows)
					BindSmtpConfig(row);

				conn.Open();
				string value;
				Tmsp.GlobalConfigGetValue(conn, "RelayCampaignKeepLogDay", out value);
				// int.Parse throws if the stored RelayCampaignKeepLogDay value is not a number,
				// and the first load fails.
				EtcPgae.KeepRelayLogDay = int.Parse(value);
				conn.Close();
			}
		}
	}

	private void BindSmtpConfig(DataRow row)
	{
		// Names without a case are ignored. The numeric cases use int.Parse, so a stored value
		// that is not a number makes the page load throw.
		switch (row["s_attr_name"] as string)
		{
			case "ServerIP":
				NetBindPage.IP = row["s_attr_value"] as string;
				break;
			case "ServerPort":
				NetBindPage.Port = int.Parse(row["s_attr_value"] as string);
				break;
			case "AuthType":
				AuthPage.AuthType = int.Parse(row["s_attr_value"] as string);
				break;
			case "AuthLoginId":
				AuthPage.AuthId = row["s_attr_value"] as string;
				break;
			case "AuthLoginPwd":
				AuthPage.AuthPwd = row["s_attr_value"] as string;
				break;
			case "Listen":
				IpAccessPage.ListenType = int.Parse(row["s_attr_value"] as string);
				break;
			case "ListenDenyIPs":
				IpAccessPage.DenyIPs = row["s_attr_value"] as string;
				break;
			case "ListenAllowIPs":
				IpAccessPage.AllowIPs = row["s_attr_value"] as string;
				break;
			case "KeepLogDay":
				EtcPgae.KeepLogDay = int.Parse(row["s_attr_value"] as string);
				break;
		}
	}

	protected void ApplyButton_Click(object sender, EventArgs e)
	{
		SqlConnection conn = new SqlConnection(GlobalConfig.ConnString);
		SqlTransaction trans = null;		
		try
		{
			conn.Open();
			trans = conn.BeginTransaction();
			Tmsp.SmtpConfigValueUpdate(conn, trans, "ServerIP", NetBindPage.IP);
			Tmsp.SmtpConfigValueUpdate(conn, trans, "ServerPort", NetBindPage.Port.ToString());
			Tmsp.SmtpConfigValueUpdate(conn, trans, "AuthType", AuthPage.AuthType.ToString());
			Tmsp.SmtpConfigValueUpdate(conn, trans, "AuthLoginId", AuthPage.AuthId);
			// An empty password field leaves the stored password unchanged, so other settings can
			// be saved without typing the password again.
			if (AuthPage.AuthPwd != "")
				Tmsp.SmtpConfigValueUpdate(conn, trans, "AuthLoginPwd", AuthPage.AuthPwd);
			Tmsp.SmtpConfigValueUpdate(conn, trans, "Listen", IpAccessPage.ListenType.ToString());
			Tmsp.SmtpConfigValueUpdate(conn, trans, "ListenDenyIPs", IpAccessPage.DenyIPs);
			Tmsp.SmtpConfigValueUpdate(conn, trans, "ListenAllowIPs", IpAccessPage.AllowIPs);
			Tmsp.SmtpConfigValueUpdate(conn, trans, "KeepLogDay", EtcPgae.KeepLogDay.ToString());
			// This value goes to the global configuration, not the SMTP rows, but it shares the
			// same transaction, so it commits or rolls back together with them.
			Tmsp.GlobalConfigUpdate(conn, trans, "RelayCampaignKeepLogDay", EtcPgae.KeepRelayLogDay.ToString());
			trans.Commit();

			ServiceCommand svcCommand = new ServiceCommand();
			svcCommand.SetConfig();
    }
		catch
		{
			if (trans != null)
				trans.Rollback();
			// After the rollback the error is rethrown, so the delay and the client script call
			// below are skipped.
			throw;
		}
		finally
		{
			conn.Close();
		}

		Thread.Sleep(1000);
		// Queues optionChanged to run in the browser when this AJAX response is processed.
		RadAjaxManager1.ResponseScripts.Add("optionChanged();");
	}
}
