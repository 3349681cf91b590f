/*
 * Edits a relay campaign's sending options. On first load, LoadSendOption spreads the send-option
 * row across several child page controls and decodes the so_flag bitmask into separate switches.
 * On Apply, UpdateCampaignNSendOption reads the controls back, rebuilds the bitmask and writes the
 * campaign name, description and send options in one transaction. After a successful write, the
 * relay service is asked to stop sending the campaign and the browser is shown a confirmation
 * alert.
 */
using System;
using System.Data;
using System.Data.SqlClient;
using Telerik.Web.UI;
using System.Threading;

using TORVINIA.Mailer.StgBase;

public partial class Campaign_Relay_SendOptions : System.Web.UI.Page
{
	private Guid _campaign;

	protected void Page_Load(object sender, EventArgs e)
	{
		_campaign = WebParam.GetGuidParamValue("campaign");
		
		if (!this.IsPostBack)
		{	
			LoadSendOption();
		}
	}

	protected void ApplyButton_Click(object sender, EventArgs e)
	{
		// A true result means the transaction committed; any failure is rolled back and rethrown,
		// so the alert is not shown.
		bool restart = UpdateCampaignNSendOption();

		if (restart)
		{
			// Asks the relay service to stop sending this campaign once the new options are
			// stored.
			ServiceCommand sc = new ServiceCommand();
			sc.StopCampaignSending(_campaign);
		}

		Thread.Sleep(1000);

		this.RadAjaxManager1.ResponseScripts.Add("alert('변경된 값이 적용되었습니다.');");
	}

	/// <summary>
	/// Reads a single send-option row, which must exist because Rows[0] is read directly. A null
	/// dk_id becomes Guid.Empty.
	/// </summary>
	private void LoadSendOption()
	{
		SqlConnection conn = new SqlConnection(GlobalConfig.ConnString);

		try
		{
			conn.Open();

			DataSet ds= Tmsp.SendOptionSelectById(conn, _campaign);
			DataRow dr = ds.Tables[0].Rows[0];

			CampaignConfigPage.Campaign = (Guid)dr["c_id"];
			HeloDomainPage.Name = dr["so_helo_domain"] as string;
			RetryPage.MaxSend = (int)dr["so_max_send"];
			RetryPage.RetryInterval = (int)dr["so_retry_intv"];
			OutboundPage.Apply = GetSendOptionFlag((int)dr["so_flag"], Tmsp.SendOptionFlag.UseOutbound);
			OutboundPage.Server = dr["so_out_server"] as string;
			OutboundPage.Port = (int)dr["so_out_port"];
			OutboundPage.AuthId = dr["so_out_authuser"] as string;
			OutboundPage.Password = dr["so_out_authpwd"] as string;

			DkimPage.Apply = GetSendOptionFlag((int)dr["so_flag"], Tmsp.SendOptionFlag.UseDkim);
			DkimPage.DkimID = dr["dk_id"] is DBNull ? Guid.Empty : (Guid)dr["dk_id"]; 
			EtcPage.CampaignType = Tmsp.CampaignType.Relay;
			EtcPage.DomainConn = GetSendOptionFlag((int)dr["so_flag"], Tmsp.SendOptionFlag.UseConnLimit);
			EtcPage.DomainTimeout = GetSendOptionFlag((int)dr["so_flag"], Tmsp.SendOptionFlag.UseTimeout);
			EtcPage.SaveSendLog = GetSendOptionFlag((int)dr["so_flag"], Tmsp.SendOptionFlag.SaveSendLog);
			EtcPage.UseMultiSend = GetSendOptionFlag((int)dr["so_flag"], Tmsp.SendOptionFlag.UseMultiSend);
		}
		finally
		{
			conn.Close();
		}
	}

	/// <summary>
	/// Used when the password box is left empty, so the stored password is kept instead of being
	/// overwritten.
	/// </summary>
	private string GetStoredOutboundPassword(SqlConnection conn)
	{
		DataSet ds = Tmsp.SendOptionSelectById(conn, _campaign);
		DataRow dr = ds.Tables[0].Rows[0];

		return dr["so_out_authpwd"] as string;
	}

	/// <summary>
	/// True when any bit of soFlag is also set in flag.
	/// </summary>
	private bool GetSendOptionFlag(int flag, Tmsp.SendOptionFlag soFlag)
	{
		return (flag & (int)soFlag) > 0;
	}

	/// <summary>
	/// Inverse of the decoding in LoadSendOption. It starts from 0 and ORs in one bit for each
	/// switch that is on, so any switch that is off leaves its bit cleared.
	/// </summary>
	private int GetSendOptionFlag()
	{
		int flag = 0;

		if (OutboundPage.Apply)
			flag |= (int)Tmsp.SendOptionFlag.UseOutbound;
		if (DkimPage.Apply)
			flag |= (int)Tmsp.SendOptionFlag.UseDkim;
		if (EtcPage.DomainConn)
			flag |= (int)Tmsp.SendOptionFlag.UseConnLimit;
		if (EtcPage.DomainTimeout)
			flag |= (int)Tmsp.SendOptionFlag.UseTimeout;
		if (EtcPage.SaveSendLog)
			flag |= (int)Tmsp.SendOptionFlag.SaveSendLog;
		if (EtcPage.UseMultiSend)
			flag |= (int)Tmsp.SendOptionFlag.UseMultiSend;

		return flag;
	}

	private bool UpdateCampaignNSendOption()
	{
		SqlConnection conn = new SqlConnection(GlobalConfig.ConnString);
		SqlTransaction tran = null;
		bool restart = false;

		try
		{
			conn.Open();

			// An empty password box means keep the stored password. That lookup happens before the
			// transaction starts.
			string password = "";
			if (OutboundPage.Password != "")
				password = OutboundPage.Password;
			else
				password = GetStoredOutboundPassword(conn);

			tran = conn.BeginTransaction();
			
			Tmsp.CampaignUpdate(conn, tran, _campaign, CampaignConfigPage.Name, CampaignConfigPage.Description);

			Tmsp.SendOptionUpdate(conn, tran, _campaign, RetryPage.MaxSend, RetryPage.RetryInterval, this.GetSendOptionFlag(), 
				HeloDomainPage.Name, OutboundPage.Server, OutboundPage.Port, OutboundPage.AuthId, password, DkimPage.DkimID);
			
			tran.Commit();

			restart = true;
		}
		catch
		{
			// tran is still null when opening the connection or the password lookup fails, so
			// there is nothing to roll back then.
			if (tran != null)
				tran.Rollback();
			throw;
		}
		finally
		{
			conn.Close();
		}

		return restart;
	}
}
