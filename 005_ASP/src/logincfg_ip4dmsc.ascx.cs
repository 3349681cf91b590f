/*
 * Keeps an editable list of IPv4 address ranges for a user control, showing each range in a list
 * box and tracking which ones were added or removed. The host page loads existing ranges with
 * AddIpRanges, adds ranges through AddIpRange, and the remove button deletes the selected one.
 * GetModifiedIpRanges then hands back the pending changes. Both lists live in ViewState so they
 * survive postbacks, and Page_Load restores them before any click handler runs.
 */
using System;
using System.Data;
using System.Data.SqlClient;
using System.Collections.Generic;
using System.Web.Profile;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.HtmlControls;

using TORVINIA.MailCarrier.StgBase;

public partial class MailServer_Ip4Domestic : System.Web.UI.UserControl
{
	/// <summary>
	/// Marked serializable because instances are stored in ViewState, which must serialize them
	/// across postbacks.
	/// </summary>
	[Serializable]
	public class IpRange
	{
		public IpRange(string ip1, string ip2)
		{
			this.IP1 = ip1;
			this.IP2 = ip2;
			this._ip1Number = Ipv4ToLong(this.IP1);
			this._ip2Number = Ipv4ToLong(this.IP2);
			this._valid = this._ip1Number > 0 && this._ip2Number >= this._ip1Number;
		}

		public string IP1 { get; set; }
		public string IP2 { get; set; }

		public long IP1_Number
		{
			get { return this._ip1Number; }
		}

		public long IP2_Number
		{
			get { return this._ip2Number; }
		}

		public string Operation { get; set; }

		public bool IsValid()
		{
			return this._valid;
		}

		public string GetKey()
		{
			return this.IP1 + "~" + this.IP2;
		}

		public override string ToString()
		{
			return string.Format("{0} ~ {1}", this.IP1, this.IP2);
		}

		// IP Number is set on constructor: They are not in IpRange object always.
		// So Setters are not provided intentially
		private bool _valid;
		private long _ip1Number;
		private long _ip2Number;

		/// <summary>
		/// Converts dotted IPv4 text to its unsigned 32-bit value. IPv6 input yields 0, and
		/// unparsable text throws from IPAddress.Parse.
		/// </summary>
		private long Ipv4ToLong(string ip)
		{
			long ret = (long)0;
			System.Net.IPAddress ipa = System.Net.IPAddress.Parse(ip);
			byte[] bytes = ipa.GetAddressBytes();
			if (BitConverter.IsLittleEndian)
				Array.Reverse(bytes);
			if (bytes.Length == 4)
				ret = (long)BitConverter.ToUInt32(bytes, 0);
			return ret;
		}
	}

	/// <summary>
	/// Ranges currently shown in the list box, in the same order as its items.
	/// </summary>
	private List<IpRange> _ipList = new List<IpRange>();
	/// <summary>
	/// Pending changes, each tagged "added" or "removed", in the order they were made.
	/// </summary>
	private List<IpRange> _ipList4Edit = new List<IpRange>();

	protected new DefaultProfile Profile
	{
		get { return (DefaultProfile)Context.Profile; }
	}

	protected new ASP.global_asax ApplicationInstance
	{
		get { return (ASP.global_asax)Context.ApplicationInstance; }
	}

	protected void Page_Load(object sender, EventArgs e)
	{
		// The first request seeds ViewState with empty lists, and postbacks swap in the stored
		// lists before event handlers use them.
		if (!IsPostBack) {
			this.ViewState["_ipList"] = this._ipList;
			this.ViewState["_ipList4Edit"] = this._ipList4Edit;
		}
		else {
			this._ipList = (List<IpRange>)this.ViewState["_ipList"];
			this._ipList4Edit = (List<IpRange>)this.ViewState["_ipList4Edit"];
		}
	}

	protected void Page_PreRender(object sender, EventArgs e)
	{
		Telerik.Web.UI.RadAjaxManager radAjaxManager = Telerik.Web.UI.RadAjaxManager.GetCurrent(this.Page);
		radAjaxManager.AjaxSettings.AddAjaxSetting(radAjaxManager, this.IpListBox);
		radAjaxManager.AjaxSettings.AddAjaxSetting(this.RemoveButton, this.IpListBox);
	}

	protected void RemoveButton_Click(object sender, EventArgs e)
	{
		if (IpListBox.SelectedIndex != -1) {
			string key = this.IpListBox.SelectedItem.Value;

			this.IpListBox.Items.RemoveAt(this.IpListBox.SelectedIndex);

			// Finds the first range whose key matches the selected item, since ranges with equal
			// ends share a key.
			IpRange range = this._ipList.Find(delegate (IpRange iprange) {
				return iprange.GetKey() == key;
			});
			// The removal is recorded rather than discarded so the caller can apply it through
			// GetModifiedIpRanges.
			range.Operation = "removed";
			this._ipList4Edit.Add(range);
			this._ipList.Remove(range);

			this.ViewState["_ipList"] = this._ipList;
			this.ViewState["_ipList4Edit"] = this._ipList4Edit;
		}
	}

	public void AddIpRange(string ip1, string ip2)
	{
		IpRange new_ip = new IpRange(ip1, ip2);
		new_ip.Operation = "added";
		this._ipList4Edit.Add(new_ip);
		this._ipList.Add(new_ip);

		this.ViewState["_ipList"] = this._ipList;
		this.ViewState["_ipList4Edit"] = this._ipList4Edit;

		this.IpListBox.Items.Add(new ListItem(new_ip.ToString(), new_ip.GetKey()));
	}

	public void AddIpRanges(DataSet ds)
	{
		// Reads start and end addresses from columns mi_snoip and mi_enoip of the first table.
		// These ranges get no Operation and are not put in the change list, so they count as
		// already stored.
		foreach (DataRow r in ds.Tables[0].Rows) {
			IpRange new_ip = new IpRange((string)r["mi_snoip"], (string)r["mi_enoip"]);

			this._ipList.Add(new_ip);

			this.IpListBox.Items.Add(new ListItem(new_ip.ToString(), new_ip.GetKey()));
		}

		this.ViewState["_ipList"] = this._ipList;
	}

	public List<IpRange> GetModifiedIpRanges()
	{
		return this._ipList4Edit;
	}
}
