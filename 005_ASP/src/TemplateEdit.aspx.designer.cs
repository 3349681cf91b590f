public partial class Domain_Approval_TemplateEdit {
    protected global::System.Web.UI.WebControls.Button ApplyButton;
    protected global::System.Web.UI.WebControls.TextBox CodeTextBox;
    protected global::System.Web.UI.WebControls.TextBox NameTextBox;
    protected global::System.Web.UI.WebControls.TextBox RemarkTextBox;
    protected global::System.Web.UI.WebControls.TextBox CategoryTextBox;
    protected global::System.Web.UI.WebControls.TextBox KeepDaysTextBox;
    protected global::System.Web.UI.WebControls.CheckBox ApvLineFixCheckBox;
    protected global::System.Web.UI.WebControls.CheckBox ApplyTemplateCheckBox;
    protected global::System.Web.UI.WebControls.TextBox RefereesTextBox;
    protected global::System.Web.UI.HtmlControls.HtmlInputHidden RefereesHidden;
    protected global::System.Web.UI.HtmlControls.HtmlInputHidden ApvLineHidden;
    protected global::Telerik.Web.UI.RadEditor ContentEditor;
    protected global::Telerik.Web.UI.RadGrid ApvLineGrid;
}
