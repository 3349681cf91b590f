/*
 * Lets a host page read and set two logging switches, one for file logging and one for database
 * logging, packed into one integer bitmask.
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


public partial class MailServer_LogOption : System.Web.UI.UserControl
{
	#region	Constants, Enums, Structs

	private enum EnumEtcFlag
	{
		FileLogging = 0x01,
		DatabaseLogging = 0x02,
	}

	#endregion

	#region	Member Variables
	/// <summary>
	/// Holds the value handed in by the host page. Page_Load decodes it into the checkboxes on the
	/// first request, so it must be set before then.
	/// </summary>
	private int _etcFlag;
	#endregion

	#region	Properties
	public int EtcFlag
	{
		// Rebuilt from the checkboxes on every read, so it reflects the user's edits rather than
		// the value last set. Both boxes ticked gives 0x01 + 0x02 = 3.
		get	
		{
			_etcFlag = (FileCheckBox.Checked ? (int)EnumEtcFlag.FileLogging : 0)
				 + (DbCheckBox.Checked ? (int)EnumEtcFlag.DatabaseLogging : 0);
			return _etcFlag;
		}
		set { _etcFlag = value; }
	}

	public string FileLoggingDesc
	{
		set { this.DescLabel1.Text = value; }
	}

	public string DbLoggingDesc
	{
		set { this.DescLabel2.Text = value; }
	}
	#endregion

	#region	Page Events
	protected void Page_Load(object sender, EventArgs e)
	{
		if (!IsPostBack)
		{
			this.FileCheckBox.Checked = ((_etcFlag & (int)EnumEtcFlag.FileLogging) > 0);
			this.DbCheckBox.Checked = ((_etcFlag & (int)EnumEtcFlag.DatabaseLogging) > 0);
		}
	}
	#endregion
}
