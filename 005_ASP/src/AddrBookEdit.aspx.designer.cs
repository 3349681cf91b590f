public partial class AddrBook_AddrBookEdit {
    protected global::Telerik.Web.UI.RadAjaxManager RadAjaxManager;
    protected global::System.Web.UI.WebControls.Label PageTitle;
    protected global::System.Web.UI.WebControls.TextBox AddrBookNameTextBox;
    protected global::System.Web.UI.WebControls.TextBox AddrBookDescTextBox;
    protected global::System.Web.UI.WebControls.DropDownList PublicDropDownList;
}
