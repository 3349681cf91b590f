public partial class MailServer_NotifyMail {
    protected global::System.Web.UI.WebControls.CheckBox ApplyStgCheckBox;
    protected global::System.Web.UI.WebControls.CheckBox ApplyMboxLimitCheckBox;
    protected global::System.Web.UI.WebControls.CheckBox PwdExpireCheckBox;
    protected global::System.Web.UI.WebControls.CheckBox EverydaySendCheckBox;
    protected global::System.Web.UI.WebControls.TextBox MailsTextBox;
    protected global::System.Web.UI.WebControls.TextBox MboxLimitTextBox;
    protected global::System.Web.UI.WebControls.TextBox NotifyDaysTextBox;
}
