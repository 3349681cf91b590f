/*
 * Shows and saves archive settings kept in the global configuration table, and shows live database
 * statistics from the archive server. On the first request Page_Load reads each setting over one
 * SQL connection and fills the text boxes. It then splits the stored receive and send bitmasks
 * into checkboxes and asks the server at the configured address and port for its status.
 * ApplyButton_Click works the other way round: it rebuilds both bitmasks from the checkboxes,
 * raises the change counter, writes every field back and triggers a client-side notice. Both
 * handlers close the connection in finally, so a parse failure still releases it but still
 * propagates.
 */
using System;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;
using System.Data.SqlClient;
using TORVINIA.MailCarrier.AuxLib;
using TORVINIA.MailCarrier.StgBase;


public partial class MailServer_ArchiveConfig : System.Web.UI.Page
{
	/// <summary>
	/// Formatting needs a specific culture, so CreateSpecificCulture turns a neutral code such as
	/// "de" into one such as "de-DE". The UI culture may stay neutral because it only selects
	/// resources. Both are set before base.InitializeCulture runs.
	/// </summary>
	protected override void InitializeCulture()
	{
		string langCode = WebUser.CurrentUser.UiLanguage;
		System.Threading.Thread.CurrentThread.CurrentCulture = System.Globalization.CultureInfo.CreateSpecificCulture(langCode);
		System.Threading.Thread.CurrentThread.CurrentUICulture = new System.Globalization.CultureInfo(langCode);
		base.InitializeCulture();
	}
    protected void Page_Load(object sender, EventArgs e)
    {
		// The controls are filled only on the first request. On postbacks they keep what the user
		// typed, and ApplyButton_Click reads those values.
		if (!IsPostBack)
		{
			// Open db connection
			SqlConnection conn = new SqlConnection(GlobalConfig.ConnString);
			try
			{
				conn.Open();

				// Load global config
				string serverIp, listenPort, ipFilter, sendFlag, recvFlag, saveFolder, logRetainDays, days, cache;
				Mcsp.McGlobalConfigGetValue(conn, "MajServerIP", out serverIp);
				Mcsp.McGlobalConfigGetValue(conn, "MajListenPort", out listenPort);
				Mcsp.McGlobalConfigGetValue(conn, "MajIPFilter", out ipFilter);
				Mcsp.McGlobalConfigGetValue(conn, "MajSendFlag", out sendFlag);
				Mcsp.McGlobalConfigGetValue(conn, "MajRecvFlag", out recvFlag);
				Mcsp.McGlobalConfigGetValue(conn, "MajSaveFolder", out saveFolder);
				Mcsp.McGlobalConfigGetValue(conn, "MajLogRetainDays", out logRetainDays);
				Mcsp.McGlobalConfigGetValue(conn, "MajMsgRetainDays", out days);
				Mcsp.McGlobalConfigGetValue(conn, "MajEdbCacheMB", out cache);

				HostTextBox.Text = serverIp;
				PortTextBox.Text = listenPort;
				SaveFolderTextBox.Text = saveFolder;
				CacheTextBox.Text = cache;
				DaysTextBox.Text = days;
				IpFilterTextBox.Text = ipFilter;

				// The stored flag is a decimal integer string, and int.Parse throws if it is
				// missing or non-numeric. Each checkbox is ticked when its bit is set in the mask.
				Mcsp.ArchiveFlag recvArchiveFlag = (Mcsp.ArchiveFlag)int.Parse(recvFlag);
				RecvFlagCheckBox1.Checked = (((int)recvArchiveFlag & (int)Mcsp.ArchiveFlag.Smtpr) > 0);	// Smtpr
				RecvFlagCheckBox2.Checked = (((int)recvArchiveFlag & (int)Mcsp.ArchiveFlag.Smtps) > 0);	// Smtps
				RecvFlagCheckBox4.Checked = (((int)recvArchiveFlag & (int)Mcsp.ArchiveFlag.Local) > 0);	// Local
				RecvFlagCheckBox5.Checked = (((int)recvArchiveFlag & (int)Mcsp.ArchiveFlag.Pop3) > 0);	// Pop3

				// The send side has no Local checkbox, so that bit is neither shown nor written
				// back for sending.
				Mcsp.ArchiveFlag sendArchiveFlag = (Mcsp.ArchiveFlag)int.Parse(sendFlag);
				SendFlagCheckBox1.Checked = (((int)sendArchiveFlag & (int)Mcsp.ArchiveFlag.Smtpr) > 0);	// Smtpr
				SendFlagCheckBox2.Checked = (((int)sendArchiveFlag & (int)Mcsp.ArchiveFlag.Smtps) > 0);	// Smtps
				SendFlagCheckBox5.Checked = (((int)sendArchiveFlag & (int)Mcsp.ArchiveFlag.Pop3) > 0);	// Pop3

				// Retrieve server status
				ArchiveClient cl = new ArchiveClient(serverIp, int.Parse(listenPort));
				ArchiveClient.StatInfo si = new ArchiveClient.StatInfo();
				// If GetStat fails, the status labels keep their markup defaults.
				if (cl.GetStat(si))
				{
					AsDbVerLabel.Text = (si.DBVersion).ToString("X");
					// Byte counts are divided by 2^30. For example, a 2147483648-byte file with
					// 536870912 bytes available shows as 2.00 GB(25.0% free), because the P format
					// multiplies the ratio by 100.
					AsDbFileSizeLabel.Text = string.Format("{0:N2} GB({1:P1} free)\n", (double)si.DBFilesize / (double)(1024 * 1024 * 1024), (double)si.DBAvailable / (double)si.DBFilesize);
					AsDbDataSizeLabel.Text = string.Format("{0:N2} GB\n", (double)si.DBDatasize / (double)(1024 * 1024 * 1024));
					AsDiskSizeLabel.Text = string.Format("{0:N1}/{1:N1} GB\n", (double)si.DBDiskfree / (double)(1024 * 1024 * 1024), (double)si.DBDisktotal / (double)(1024 * 1024 * 1024));
				}
			}
			finally
			{
				conn.Close();
			}
		}
    }

    protected void ApplyButton_Click(object sender, EventArgs e)
    {
		// Each ticked checkbox ORs in its bit, so a row with nothing ticked stores 0.
		Mcsp.ArchiveFlag recvFlag = 0;
		if (RecvFlagCheckBox1.Checked) recvFlag |= Mcsp.ArchiveFlag.Smtpr;
		if (RecvFlagCheckBox2.Checked) recvFlag |= Mcsp.ArchiveFlag.Smtps;
		if (RecvFlagCheckBox4.Checked) recvFlag |= Mcsp.ArchiveFlag.Local;
		if (RecvFlagCheckBox5.Checked) recvFlag |= Mcsp.ArchiveFlag.Pop3;

		Mcsp.ArchiveFlag sendFlag = 0;
		if (SendFlagCheckBox1.Checked) sendFlag |= Mcsp.ArchiveFlag.Smtpr;
		if (SendFlagCheckBox2.Checked) sendFlag |= Mcsp.ArchiveFlag.Smtps;
		if (SendFlagCheckBox5.Checked) sendFlag |= Mcsp.ArchiveFlag.Pop3;


		// Open db connection
		SqlConnection conn = new SqlConnection(GlobalConfig.ConnString);
		try
		{
			conn.Open();

			// Increase an option change version by 1
			string changeVersion;
			Mcsp.McGlobalConfigGetValue(conn, "MajCurrentChange", out changeVersion);
			// The counter is stored as text, so "41" becomes "42". A non-numeric value throws here
			// before any setting is written.
			int newchange = int.Parse(changeVersion) + 1;
			Mcsp.McGlobalConfigUpdate(conn, "MajCurrentChange", newchange.ToString());

			// Save new values
			Mcsp.McGlobalConfigUpdate(conn, "MajServerIP", HostTextBox.Text);
			Mcsp.McGlobalConfigUpdate(conn, "MajListenPort", PortTextBox.Text);
			Mcsp.McGlobalConfigUpdate(conn, "MajIPFilter", IpFilterTextBox.Text);
			Mcsp.McGlobalConfigUpdate(conn, "MajSendFlag", ((int)sendFlag).ToString());
			Mcsp.McGlobalConfigUpdate(conn, "MajRecvFlag", ((int)recvFlag).ToString());
			Mcsp.McGlobalConfigUpdate(conn, "MajSaveFolder", SaveFolderTextBox.Text);
			Mcsp.McGlobalConfigUpdate(conn, "MajMsgRetainDays", DaysTextBox.Text);
			Mcsp.McGlobalConfigUpdate(conn, "MajEdbCacheMB", CacheTextBox.Text);

			// Finally, show alert
			ScriptManager.RegisterClientScriptBlock(this, this.GetType(), "OptionChangeApplied", "OptionChangeApplied();", true);
		}
		finally
		{
			conn.Close();
		}
    }
}
