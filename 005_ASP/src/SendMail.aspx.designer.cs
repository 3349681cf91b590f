public partial class Domain_User_SendMail {
    protected global::Telerik.Web.UI.RadAjaxManager RadAjaxManager1;
    protected global::System.Web.UI.WebControls.TextBox FromAddrTextBox;
    protected global::System.Web.UI.WebControls.TextBox FromNameTextBox;
    protected global::System.Web.UI.WebControls.TextBox SubjectTextBox;
    protected global::Telerik.Web.UI.RadEditor MsgEditor;
    protected global::System.Web.UI.WebControls.ListBox UserListBox;
    protected global::System.Web.UI.WebControls.ListBox ToListBox;
    protected global::System.Web.UI.WebControls.Button SendButton;
}
