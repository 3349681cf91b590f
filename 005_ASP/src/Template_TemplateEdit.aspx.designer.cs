public partial class Template_TemplateEdit {
    protected global::System.Web.UI.WebControls.TextBox TemplateNameTextBox;
    protected global::System.Web.UI.WebControls.TextBox TemplateContentTextBox;
    protected global::System.Web.UI.WebControls.DropDownList PublicDropDownList;
    protected global::System.Web.UI.WebControls.Button ApplyButton;
}
