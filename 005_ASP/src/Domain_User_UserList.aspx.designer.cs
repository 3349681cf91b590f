public partial class Domain_User_UserList {
    protected global::System.Web.UI.WebControls.TextBox UserIdTextBox;
    protected global::System.Web.UI.WebControls.TextBox UserNameTextBox;
    protected global::System.Web.UI.WebControls.CheckBox NoComplexCheckBox;
    protected global::System.Web.UI.WebControls.CheckBox FullMailboxCheckBox;
    protected global::System.Web.UI.WebControls.CheckBox BlockSendingCheckBox;
    protected global::System.Web.UI.WebControls.CheckBox OvsIpCheckBox;
    protected global::System.Web.UI.WebControls.CheckBox RetireeCheckBox;
    protected global::System.Web.UI.WebControls.Button NewButton;
    protected global::System.Web.UI.WebControls.Button RestoreButton;
    protected global::Telerik.Web.UI.RadGrid UserGrid;
}
