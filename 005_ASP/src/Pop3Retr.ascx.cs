/*
 * Exposes the automatic POP3 retrieval settings to a host page as strings. The setters parse each
 * value and clamp it into a fixed range, replacing unparsable or out-of-range text with a default.
 * The getters return the control text as entered.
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

public partial class MailServer_Pop3Retr : System.Web.UI.UserControl
{
    protected void Page_Load(object sender, EventArgs e)
    {
    }

	#region	Properties
	public string AutoPop3Retrieval
	{
		get
		{
			if (Pop3CheckBox.Checked) return "true";
			return "false";
		}
		set
		{
			// Only the exact lowercase "true" ticks the box; "True" leaves it clear.
			Pop3CheckBox.Checked = (value == "true");
		}
	}

	public string AutoPop3RetrInterval
	{
		get
		{
			return IntervalTextBox.Text;
		}
		set
		{
			int tmp;
			// Unparsable text leaves tmp at 0, which fails the range test. For example, "3" and
			// "abc" both become 10, while "60" is kept.
			int.TryParse(value, out tmp);
			if (tmp < 5 || tmp > 120) tmp = 10;
			IntervalTextBox.Text = tmp.ToString();
		}
	}

	public string AutoPop3MaxRetrCount
	{
		get
		{
			return RetrCountTextBox.Text;
		}
		set
		{
			int tmp;
			int.TryParse(value, out tmp);
			if (tmp < 10 || tmp > 100) tmp = 10;
			RetrCountTextBox.Text = tmp.ToString();
		}
	}

	public string AutoPop3RetrTimeoutSec
	{
		get
		{
			return TimeoutTextBox.Text;
		}
		set
		{
			int tmp;
			int.TryParse(value, out tmp);
			// Same clamping with a range of 30 to 300, so "20" is shown as 30.
			if (tmp < 30 || tmp > 300) tmp = 30;
			TimeoutTextBox.Text = tmp.ToString();
		}
	}
	#endregion
}
