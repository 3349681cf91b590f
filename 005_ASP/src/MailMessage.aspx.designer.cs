public partial class Campaign_Send_MailMessage {
    protected global::Telerik.Web.UI.RadTabStrip TargetingTabStrip;
    protected global::System.Web.UI.WebControls.TextBox FromTextBox;
    protected global::System.Web.UI.WebControls.TextBox FromNameTextBox;
    protected global::System.Web.UI.WebControls.DropDownList ToAddrDropDownList;
    protected global::System.Web.UI.WebControls.DropDownList ToNameDropDownList;
}
