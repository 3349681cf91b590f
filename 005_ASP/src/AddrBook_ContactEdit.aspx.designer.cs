public partial class AddrBook_ContactEdit {
    protected global::Telerik.Web.UI.RadAjaxManager RadAjaxManager;
    protected global::System.Web.UI.WebControls.Label PageTitle;
    protected global::System.Web.UI.WebControls.TextBox ContactNameTextBox;
    protected global::System.Web.UI.WebControls.TextBox ContactEmailTextBox;
    protected global::System.Web.UI.WebControls.CheckBox UseContactCheckBox;
    protected global::System.Web.UI.WebControls.TextBox TextBox1;
    protected global::System.Web.UI.WebControls.TextBox TextBox2;
    protected global::System.Web.UI.WebControls.TextBox TextBox3;
    protected global::System.Web.UI.WebControls.TextBox TextBox4;
    protected global::System.Web.UI.WebControls.TextBox TextBox5;
}
