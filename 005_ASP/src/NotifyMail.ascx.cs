/*
 * Notification settings for storage usage, mailbox limits and password expiry, exposed to the host
 * as strings. Check boxes map to and from "true" and "false". The numeric setters replace
 * out-of-range input with a default before filling their text box. All values go straight to the
 * controls, so the empty Page_Load plays no part.
 */
using System;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using TORVINIA.MailCarrier.StgBase;

public partial class MailServer_NotifyMail : System.Web.UI.UserControl
{
    public string NotifyStorageUsageApply
    {
        get
        {
            if (ApplyStgCheckBox.Checked == true)
                return "true";
            else
                return "false";
        }
        set
        {
            // Only the exact lowercase "true" checks the box; "True", null or any other value
            // unchecks it.
            ApplyStgCheckBox.Checked = (value == "true") ? true : false;
        }
    }
    public string NotifyAdminEmails
    {
        get { return MailsTextBox.Text; }
        set { MailsTextBox.Text = value; }
    }
    public string NotifyMailboxLimitApply
    {
        get
        {
            if (ApplyMboxLimitCheckBox.Checked == true)
                return "true";
            else
                return "false";
        }
        set
        {
            ApplyMboxLimitCheckBox.Checked = (value == "true") ? true : false;
        }
    }
    public string NotifyMailboxLimitPercent
    {
        get
        {
            // Returns the raw text, so a value typed by the user is not range-checked here.
            return MboxLimitTextBox.Text;
        }
        set
        {
            int percent;
            // TryParse leaves 0 for null or non-numeric input, which falls outside 50–100 and
            // becomes 90. For example, "120" becomes 90 and "75" stays 75.
            Int32.TryParse(value, out percent);
            if (percent < 50 || percent > 100)
                percent = 90;
            MboxLimitTextBox.Text = percent.ToString();
        }
    }
    public string NotifyPasswordExpireApply
    {
        get
        {
            if (PwdExpireCheckBox.Checked == true)
                return "true";
            else
                return "false";
        }
        set
        {
            PwdExpireCheckBox.Checked = (value == "true") ? true : false;
        }
    }
    public string NotifyPasswordExpireDays
    {
        get { return NotifyDaysTextBox.Text; }
        set
        {
            int days;
            // Uses the same pattern with a range of 3–100 and a default of 7: "abc" parses to 0
            // and shows as 7, while "30" stays 30.
            Int32.TryParse(value, out days);
            if (days < 3 || days > 100)
                days = 7;
            NotifyDaysTextBox.Text = days.ToString();
        }
    }
    public string NotifyPasswordExpireSendEveryday
    {
        get
        {
            if (EverydaySendCheckBox.Checked == true)
                return "true";
            else
                return "false";
        }
        set
        {
            EverydaySendCheckBox.Checked = (value == "true") ? true : false;
        }
    }

    protected void Page_Load(object sender, EventArgs e)
    {
    }
}
