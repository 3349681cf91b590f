/*
 * Edits the global permit-send settings. On first load it reads each key from the global config
 * store into the form controls. Apply writes them back, sets an SMTP request flag, sends an
 * option-change notice and redirects to the domain list. Saving and loading share key names and
 * string formats: "true"/"false" for booleans and decimal integers for the retain days and filter
 * bits.
 */
using System;
using System.Data.SqlClient;
using System.Data.SqlTypes;
using System.Web.UI;
using System.Web.UI.WebControls;
using Telerik.Web.UI;
using TORVINIA.MailCarrier.StgBase;
using System.Collections.Generic;
using System.Web.SessionState;

using TORVINIA.MailCarrier.WebSDK.Mail.PermitSendEx;



public partial class Domain_PermitSend_Settings : System.Web.UI.Page, IRequiresSessionState
{
	/// <summary>
	/// Set from the "domain" request parameter on every request, postbacks included, and passed
	/// back to List.aspx on redirect.
	/// </summary>
	protected Guid _domainId;

	/// <summary>
	/// Bit values are saved as one integer, and the checkbox numbering does not follow the bit
	/// order.
	/// </summary>
	[Flags]
	public enum PermitSendFilterFlag
	{
		Attach         = 0x0001,
		DownloadLink   = 0x0002,
		AllMsg         = 0x0004,
	}

	protected void Page_Load(object sender, EventArgs e)
	{
		_domainId = WebParam.GetGuidParamValue("domain");

		// Loading only on the first request keeps a postback's user input from being overwritten
		// before ApplyButton_Click reads it.
		if (!IsPostBack)
			LoadConfig();
	}

	protected void ApplyButton_Click(object sender, EventArgs e)
	{
		using (SqlConnection conn = new SqlConnection(GlobalConfig.ConnString))
		{
			conn.Open();

			Mcsp.McGlobalConfigUpdate(conn, "PermitSendApply", ApplyCheckBox.Checked ? "true" : "false");
			// Casting to int drops any fraction of the numeric box value, so 7.9 is stored as "7".
			Mcsp.McGlobalConfigUpdate(conn, "PermitSendRetainDays", ((int)RetainDaysTextBox.Value.Value).ToString());

			PermitSendFilterFlag flag = 0;

			if (FilterCheckBox0.Checked) flag |= PermitSendFilterFlag.AllMsg;
			if (FilterCheckBox1.Checked) flag |= PermitSendFilterFlag.Attach;
			if (FilterCheckBox2.Checked) flag |= PermitSendFilterFlag.DownloadLink;

			// For example, with AllMsg and DownloadLink checked, 4 | 2 = 6 is stored as "6".
			Mcsp.McGlobalConfigUpdate(conn, "PermitSendFilterFlag", ((int)flag).ToString());
			Mcsp.McGlobalConfig2Update(conn, "PermitSendFilterUrl", FilterUrlTextBox.Text);

			Mcsp.McGlobalConfigUpdate(conn, "PermitSendRejectMailApply", RejectMailApplyCheckBox.Checked ? "true" : "false");
			Mcsp.McGlobalConfigUpdate(conn, "PermitSendRejectMailFromAddr", FromAddrTextBox.Text.Trim());
			Mcsp.McGlobalConfigUpdate(conn, "PermitSendRejectMailFromName", FromNameTextBox.Text.Trim());
			Mcsp.McGlobalConfigUpdate(conn, "PermitSendRejectMailSubject", SubjectTextBox.Text.Trim());
			Mcsp.McGlobalConfig2Update(conn, "PermitSendRejectMailBody", BodyTextBox.Text);

			// Comes after every key is written, so the flag and the notice follow the complete new
			// set of settings.
			Mcsp.McSmtpsSetReqFlag(conn);
			OptionNotifier.NotifySmtpsOptionChange();
		}

		GotoList();
	}

	protected void GoListButton_Click(object sender, EventArgs e)
	{
		GotoList();
	}

	private void LoadConfig()
	{
		using (SqlConnection conn = new SqlConnection(GlobalConfig.ConnString))
		{
			conn.Open();

			string value;

			Mcsp.McGlobalConfigGetValue(conn, "PermitSendApply", out value);
			ApplyCheckBox.Checked = value == "true";

			Mcsp.McGlobalConfigGetValue(conn, "PermitSendRetainDays", out value);
			RetainDaysTextBox.Value = int.Parse(value);

			Mcsp.McGlobalConfigGetValue(conn, "PermitSendFilterFlag", out value);
			// Each box tests one bit, so a stored "6" checks FilterCheckBox0 and FilterCheckBox2,
			// and any other bits are ignored.
			PermitSendFilterFlag flag = (PermitSendFilterFlag)int.Parse(value);
			FilterCheckBox0.Checked = (flag & PermitSendFilterFlag.AllMsg) != 0;
			FilterCheckBox1.Checked = (flag & PermitSendFilterFlag.Attach) != 0;
			FilterCheckBox2.Checked = (flag & PermitSendFilterFlag.DownloadLink) != 0;

			Mcsp.McGlobalConfig2GetValue(conn, "PermitSendFilterUrl", out value);
			FilterUrlTextBox.Text = value;

			Mcsp.McGlobalConfigGetValue(conn, "PermitSendRejectMailApply", out value);
			RejectMailApplyCheckBox.Checked = value == "true";

			Mcsp.McGlobalConfigGetValue(conn, "PermitSendRejectMailFromAddr", out value);
			FromAddrTextBox.Text = value.Trim();

			Mcsp.McGlobalConfigGetValue(conn, "PermitSendRejectMailFromName", out value);
			FromNameTextBox.Text = value.Trim();

			Mcsp.McGlobalConfigGetValue(conn, "PermitSendRejectMailSubject", out value);
			SubjectTextBox.Text = value.Trim();

			Mcsp.McGlobalConfig2GetValue(conn, "PermitSendRejectMailBody", out value);
			BodyTextBox.Text = value;
		}
	}

	private void GotoList()
	{
		Response.Redirect("List.aspx?value=" + _domainId.ToString());
	}
}
