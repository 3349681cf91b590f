/*
 * Fills a grid with each user's permitted services and the last IP address and time for SMTP,
 * POP3, IMAP and web logins. NeedDataSource loads the rows from Mcsp.McLoginInfoSelect and copies
 * them into a 13-column string table. When the maintenance license is valid and not expired, each
 * IP is also matched against two IPv4 range tables, and overseas addresses get a localized suffix.
 * Those results are cached in the session through an IpLocation dictionary, so later binds skip
 * the range lookups. Refresh rebinds the grid, and grid init trims the filter menu.
 */
using System;
using System.Data;
using System.Data.SqlClient;
using System.Web.Profile;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Globalization;
using System.Threading;
using System.Collections.Generic;
using System.Net;
using System.Web;

using TORVINIA.MailCarrier.StgBase;
using TORVINIA.MailCarrier.AuxLib;

public partial class MailServer_LoginInfoView : Page, System.Web.SessionState.IRequiresSessionState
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
	/// Saved to ViewState on first load and restored on postback; NeedDataSource computes its own
	/// local license flag instead.
	/// </summary>
	private bool _validLicense;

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
			this.LoginInfoGrid.PageSize = AppSetting.GridDefaultPageSize;
			this.ViewState["validLicense"] = this._validLicense;
		}
		else {
			this._validLicense = (bool)this.ViewState["validLicense"];
		}
	}
	protected void LoginInfoGrid_NeedDataSource(object source, Telerik.Web.UI.GridNeedDataSourceEventArgs e)
	{
		License license = new License(GlobalConfig.ConnString);
		License.MaintenanceLicenseInfo info = license.GetMaintenanceLicenseInfo();
		// The license counts only if it is flagged Valid and the current time is not later than
		// ExpireDate.
		bool validLicense = info.Valid && DateTime.Now <= info.ExpireDate;

		DataTable tableIpLocation = new DataTable("rtlog");

		int i;
		DataColumn col;
		// Builds string columns col0..col12: 0 du_id, 1 email, 2 name, 3 service mask, then
		// IP/time pairs at 4–11 for smtp, pop3, imap and web, and 12 dm_id.
		for (i = 0; i <= 12; i++) {
			col = new DataColumn();
			col.DataType = System.Type.GetType("System.String");
			col.ColumnName = "col" + i.ToString();
			tableIpLocation.Columns.Add(col);
		}

		SqlConnection conn = new SqlConnection(GlobalConfig.ConnString);

		DataSet ds = Mcsp.McLoginInfoSelect(conn);
		if (validLicense) {
			// Reuses the session's cache across binds; it is written back after the loop so new
			// results persist.
			IpLocation ipLocation = (IpLocation)Session["IpLocation"];
			if (ipLocation == null)
				ipLocation = new IpLocation();

			DataTable dmsc1 = Mcsp.McIp4DomesticSelectAll(conn).Tables[0]; // Global IP
			DataTable dmsc2 = Mcsp.McIp4DomesticUserDefinedSelectAll(conn).Tables[0]; // User-defined IP

			foreach (DataRow r in ds.Tables[0].Rows) {
				DataRow newRow = tableIpLocation.NewRow();
				newRow[0] = ((Guid)r["du_id"]).ToString();
				newRow[1] = (string)r["du_email"];
				newRow[2] = (string)r["du_name"];
				newRow[3] = this.GetServicePermit((Mcsp.UserServiceFlag)r["du_permitProtocol"]);
				newRow[4] = this.ToIpAddr(dmsc1, dmsc2, r["li_smtp_ip"], ipLocation);
				newRow[5] = this.ToLastLoginTime(r["li_smtp_lat"]);
				newRow[6] = this.ToIpAddr(dmsc1, dmsc2, r["li_pop3_ip"], ipLocation);
				newRow[7] = this.ToLastLoginTime(r["li_pop3_lat"]);
				newRow[8] = this.ToIpAddr(dmsc1, dmsc2, r["li_imap_ip"], ipLocation);
				newRow[9] = this.ToLastLoginTime(r["li_imap_lat"]);
				newRow[10] = this.ToIpAddr(dmsc1, dmsc2, r["li_web_ip"], ipLocation);
				newRow[11] = this.ToLastLoginTime(r["li_web_lat"]);
				newRow[12] = ((Guid)r["dm_id"]).ToString();
				tableIpLocation.Rows.Add(newRow);
			}
			Session["IpLocation"] = ipLocation;
		}
		else {
			// Without a valid license, IPs are shown as stored, with no classification.
			foreach (DataRow r in ds.Tables[0].Rows) {
				DataRow newRow = tableIpLocation.NewRow();
				newRow[0] = ((Guid)r["du_id"]).ToString();
				newRow[1] = (string)r["du_email"];
				newRow[2] = (string)r["du_name"];
				newRow[3] = this.GetServicePermit((Mcsp.UserServiceFlag)r["du_permitProtocol"]);
				newRow[4] = this.ToIpAddr(r["li_smtp_ip"]);
				newRow[5] = this.ToLastLoginTime(r["li_smtp_lat"]);
				newRow[6] = this.ToIpAddr(r["li_pop3_ip"]);
				newRow[7] = this.ToLastLoginTime(r["li_pop3_lat"]);
				newRow[8] = this.ToIpAddr(r["li_imap_ip"]);
				newRow[9] = this.ToLastLoginTime(r["li_imap_lat"]);
				newRow[10] = this.ToIpAddr(r["li_web_ip"]);
				newRow[11] = this.ToLastLoginTime(r["li_web_lat"]);
				newRow[12] = ((Guid)r["dm_id"]).ToString();
				tableIpLocation.Rows.Add(newRow);
			}
		}
		this.LoginInfoGrid.DataSource = tableIpLocation;
	}

	protected void RadGrid1_Init(Object sender, EventArgs e)
	{
		Telerik.Web.UI.GridFilterMenu menu = this.LoginInfoGrid.FilterMenu;

		int i = 0;
		// Filters in place; i advances only when an item is kept, so removing an item never skips
		// the one after it.
		while (i < menu.Items.Count) {
			if (menu.Items[i].Text == "NoFilter" || menu.Items[i].Text == "Contains" ||
				menu.Items[i].Text == "EqualTo" || menu.Items[i].Text == "StartsWith" ||
				menu.Items[i].Text == "EndsWith")
				i++;
			else
				menu.Items.RemoveAt(i);
		}
	}

	protected void RefreshButton_Click(object sender, EventArgs e)
	{
		this.LoginInfoGrid.Rebind();
	}

	/// <summary>
	/// Returns "" for a null IP; otherwise uses the cached location, or works it out once and
	/// caches it.
	/// </summary>
	private string ToIpAddr(DataTable dmsc1, DataTable dmsc2, object ip, IpLocation ipLocation)
	{
		string ret = "";

		if (McspUtil.IsNull(ip) == false) {
			string ipAddr = (string)ip;

			IpLocation.Location location = ipLocation.GetLocation(ipAddr);
			if (location == IpLocation.Location.Unknown) {

				IPAddress ipAddrObj = IPAddress.Parse(ipAddr);
				byte[] bytes = ipAddrObj.GetAddressBytes();
				if (BitConverter.IsLittleEndian)
					Array.Reverse(bytes);
				if (bytes.Length == 4) { // IP for IPv4
					long ipNo = BitConverter.ToUInt32(bytes, 0);

					// Matches any row whose mi_sno..mi_eno range contains the number, with both
					// ends inclusive.
					string filter = string.Format("mi_sno <= {0} AND mi_eno >= {0}", ipNo);

					// Check from Global IP
					DataRow[] rows1 = dmsc1.Select(filter);
					// Check from User-defined IP
					DataRow[] rows2 = dmsc2.Select(filter);

					if (rows1.Length > 0 || rows2.Length > 0) {
						location = IpLocation.Location.Domestic;
						ipLocation.Add(ipAddr, true);
					}
					else {
						location = IpLocation.Location.Overseas;
						ipLocation.Add(ipAddr, false);
					}
				}
				else {
					// Addresses that are not 4 bytes (IPv6) are treated as domestic without a
					// lookup and cached that way.
					location = IpLocation.Location.Domestic;
					ipLocation.Add(ipAddr, true);
				}
			}
			// Only overseas addresses get the suffix from the "OverseasIP" local resource.
			if (location == IpLocation.Location.Overseas)
				ret = ipAddr + " " + this.GetLocalResourceObject("OverseasIP").ToString();
			else
				ret = ipAddr;
		}

		return ret;
	}

	private string ToIpAddr(object ip)
	{
		return McspUtil.IsNull(ip, "");
	}

	private string ToLastLoginTime(object lat)
	{
		// The "s" format gives the sortable yyyy-MM-ddTHH:mm:ss form; null gives "".
		return McspUtil.IsNull(lat) ? "" : ((DateTime)lat).ToString("s");
	}

	/// <summary>
	/// Builds a five-character mask with fixed positions S,P,I,W,O, using "_" for each flag that is
	/// not set; PopPubOk plus ImapOk gives "S_I__".
	/// </summary>
	private string GetServicePermit(Mcsp.UserServiceFlag flag)
	{
		string ret = "";
		ret += (flag & Mcsp.UserServiceFlag.PopPubOk) > 0 ? "S" : "_";
		ret += (flag & Mcsp.UserServiceFlag.PopPrivOk) > 0 ? "P" : "_";
		ret += (flag & Mcsp.UserServiceFlag.ImapOk) > 0 ? "I" : "_";
		ret += (flag & Mcsp.UserServiceFlag.WebAccOk) > 0 ? "W" : "_";
		ret += (flag & Mcsp.UserServiceFlag.OtpOk) > 0 ? "O" : "_";
		return ret;
	}

	private static object _thisLock4IpLocation = new object();
	/// <summary>
	/// Maps an IP string to true for domestic or false for overseas, and reports absent keys as
	/// Unknown. ToIpAddr calls Add only after GetLocation returned Unknown, so the same key is
	/// never added twice.
	/// </summary>
	private class IpLocation : Dictionary<string, bool>
	{
		public enum Location { Domestic, Overseas, Unknown };

		public IpLocation()
		{ }

		public Location GetLocation(string ip)
		{
			bool isDomestic;
			if (this.TryGetValue(ip, out isDomestic)) {
				if (isDomestic == false)
					return Location.Overseas;
				else
					return Location.Domestic;
			}
			return Location.Unknown;
		}
	}
}
