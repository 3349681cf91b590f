public partial class AddrBook_Contact {
    protected global::Telerik.Web.UI.RadAjaxManager RadAjaxManager;
    protected global::System.Web.UI.WebControls.Label PageTitle;
    protected global::Telerik.Web.UI.RadGrid ContactGrid;
    protected global::System.Web.UI.WebControls.TextBox FilterNameTextBox;
    protected global::System.Web.UI.WebControls.TextBox FilterEmailTextBox;
    protected global::System.Web.UI.WebControls.TextBox PageSizeTextBox;
}
