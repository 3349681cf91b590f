public partial class MailServer_BlockSending {
    protected global::System.Web.UI.WebControls.CheckBox BlockCheckBox;
    protected global::System.Web.UI.WebControls.CheckBox AttachCheckBox;
    protected global::System.Web.UI.WebControls.TextBox DomainTextBox;
    protected global::System.Web.UI.WebControls.TextBox RetFromTextBox;
    protected global::System.Web.UI.WebControls.TextBox RetSubjectTextBox;
    protected global::System.Web.UI.WebControls.TextBox RetMsgTextBox;
    protected global::System.Web.UI.WebControls.ListBox DomainListBox;
    protected global::System.Web.UI.WebControls.Button AddButton;
    protected global::System.Web.UI.WebControls.Button DelButton;
}
