public partial class Campaign_Send_DataSource {
    protected global::Telerik.Web.UI.RadTabStrip TargetingTabStrip;
    protected global::System.Web.UI.WebControls.TextBox ConnStrTextBox;
    protected global::System.Web.UI.WebControls.TextBox QueryTextBox;
    protected global::System.Web.UI.WebControls.Literal Literal1;
    protected global::System.Web.UI.WebControls.Button NextButton;
}
