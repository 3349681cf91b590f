/*
 * Shows and saves the global malware-blocking settings. On the first request it reads one global
 * row and several keyed config values into the controls. On Apply it writes them back, raises the
 * request flag, notifies both option listeners and records an admin audit entry. Only system
 * administrators can save: the button is disabled for everyone else, and the click handler checks
 * the role again.
 */
using System;
using System.Data.SqlClient;
using System.Data.SqlTypes;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.Configuration;
using System.Web.UI.HtmlControls;
using System.Threading;
using System.Globalization;
using Telerik.Windows.Zip;

using Telerik.Web.UI;

using TORVINIA.MailCarrier.StgBase;
using System.Data;
using Telerik.Web.UI.RadUploadModel;

public partial class Antivirus_AvConfig : System.Web.UI.Page
{

/// <summary>
/// CreateSpecificCulture is used for formatting, so even a neutral language code gives a culture
/// that can format numbers and dates.
/// </summary>
protected override void InitializeCulture()
	{
		string uiLangCode = WebUser.CurrentUser.UiLanguage;

		Thread.CurrentThread.CurrentCulture = CultureInfo.CreateSpecificCulture(uiLangCode);
		Thread.CurrentThread.CurrentUICulture = new CultureInfo(uiLangCode);
		base.InitializeCulture();
	}

	protected void Page_Load(object sender, EventArgs e)
	{
		// Controls are filled only on the first request, because reloading them on a postback
		// would overwrite the admin's edits before Apply reads them.
		if (!IsPostBack)
		{
			if (WebUser.CurrentUser.GroupType != Mcsp.AccessGroupType.SystemAdmin)
				ApplyButton.Enabled = false;

			using (SqlConnection conn = new SqlConnection(GlobalConfig.ConnString))
			{
				conn.Open();

				DataSet ds = Mcsp.McGlobalSelectAll(conn);

				// With no global row, every control keeps its designer default.
				if (ds.Tables[0].Rows.Count > 0)
				{
					DataRow row = ds.Tables[0].Rows[0];

					SophosCheckBox.Checked = (Mcsp.AntiVirusFlag)row["UseAv"] == Mcsp.AntiVirusFlag.Use;

					string avEngine;
					Mcsp.McGlobalConfigGetValue(conn, "AvEngine", out avEngine);
					avEngine = avEngine.ToLower();

					// Engine names are compared in lowercase, and an unrecognised value leaves all
					// three radio buttons unchecked.
					switch (avEngine)
					{
						case "avast":
							AvastButton.Checked = true;
							break;
						case "clamav":
							ClamavButton.Checked = true;
							break;
						case "mse":
							MseButton.Checked = true;
							break;
					}

					string denyMalware;
					Mcsp.McGlobalConfigGetValue(conn, "DenyRecvMalware", out denyMalware);
					// Flags are stored as text, and only a case-insensitive "true" checks the box.
					PreVirusCheckBox.Checked = denyMalware.ToLower() == "true";

					string denyScript;
					Mcsp.McGlobalConfigGetValue(conn, "DenyRecvDangerousScript", out denyScript);
					DenyCheckBox.Checked = denyScript.ToLower() == "true";

					string unsafeAttach;
					Mcsp.McGlobalConfigGetValue(conn, "UnsafeAttach", out unsafeAttach);
					UnsafeAttachLabel.Text = unsafeAttach.ToLower();

					// The local is reused here. UnsafeAttach is only displayed, while
					// UnsafeAttach2 is the one Apply writes back.
					Mcsp.McGlobalConfigGetValue(conn, "UnsafeAttach2", out unsafeAttach);
					UnsafeAttach2.Text = unsafeAttach.ToLower();

					string denyVba;
					Mcsp.McGlobalConfigGetValue(conn, "DenyRecvVbaScript", out denyVba);
					DenyVbaCheckBox.Checked = denyVba.ToLower() == "true";
				}
			}

			AvastButton.Visible = false;
		}
	}

	protected void ApplyButton_Click(object sender, EventArgs e)
	{
		// This guard does not depend on the button state set during load.
		if (WebUser.CurrentUser.GroupType != Mcsp.AccessGroupType.SystemAdmin)
			return;

		using (SqlConnection conn = new SqlConnection(GlobalConfig.ConnString))
		{
			conn.Open();

			int useAv = SophosCheckBox.Checked ? (int)Mcsp.AntiVirusFlag.Use : (int)Mcsp.AntiVirusFlag.NotUse;
			Mcsp.McGlobalAvUpdate(conn, useAv);

			// If neither clamav nor avast is checked, the value falls through to "mse".
			string avEngine;
			if (ClamavButton.Checked) avEngine = "clamav";
			else if (AvastButton.Checked) avEngine = "avast";
			else avEngine = "mse";

			Mcsp.McGlobalConfigUpdate(conn, "AvEngine", avEngine);
			Mcsp.McGlobalConfigUpdate(conn, "DenyRecvMalware", PreVirusCheckBox.Checked ? "true" : "false");
			Mcsp.McGlobalConfigUpdate(conn, "DenyRecvDangerousScript", DenyCheckBox.Checked ? "true" : "false");
			Mcsp.McGlobalConfigUpdate(conn, "UnsafeAttach2", UnsafeAttach2.Text.Trim());
			Mcsp.McGlobalConfigUpdate(conn, "DenyRecvVbaScript", DenyVbaCheckBox.Checked ? "true" : "false");

			// The values are written before the request flag and notifications, so the listeners
			// find the new settings.
			Mcsp.McSmtprSetReqFlag(conn);
			OptionNotifier.NotifySmtprOptionChange();

			Mcsp.McGlobalConfigUpdate(conn, "ServicAvHostNotify", "true");
			OptionNotifier.NotifyAvhostOptionChange();

			// The audit text logs useAv as its integer and the flags as lowercase booleans.
			// UnsafeAttach2 is not logged.
			Mcsp.McAdminAccessLogInsert(conn, null, WebUtil.GetClientIP(),
				WebUser.CurrentUser.UserId, (int)AdminLogType.AdminModified,
				string.Format("악성코드 차단 설정 수정: Use({0}) AvEngine({1}) DenyRecvMalware({2}) DenyRecvDangerousScript({3}) DenyRecvVbaScript({4})",
					useAv, avEngine,
					PreVirusCheckBox.Checked.ToString().ToLower(),
					DenyCheckBox.Checked.ToString().ToLower(),
					DenyVbaCheckBox.Checked.ToString().ToLower()));

			// Calls the client-side OptionChangeApplied function, which the page markup must
			// define.
			ScriptManager.RegisterClientScriptBlock(this, this.GetType(), "OptionChangeApplied", "OptionChangeApplied();", true);
		}
	}
}
