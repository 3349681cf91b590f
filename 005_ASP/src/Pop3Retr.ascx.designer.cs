public partial class MailServer_Pop3Retr {
    protected global::System.Web.UI.WebControls.CheckBox Pop3CheckBox;
    protected global::System.Web.UI.WebControls.TextBox IntervalTextBox;
    protected global::System.Web.UI.WebControls.TextBox RetrCountTextBox;
    protected global::System.Web.UI.WebControls.TextBox TimeoutTextBox;
}
