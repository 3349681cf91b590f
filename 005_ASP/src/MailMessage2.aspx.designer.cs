public partial class Campaign_Send_MailMessage2 {
    protected global::Telerik.Web.UI.RadTabStrip TargetingTabStrip;
    protected global::System.Web.UI.WebControls.TextBox SubjectTextBox;
    protected global::System.Web.UI.WebControls.DropDownList CharsetDropDownList;
    protected global::System.Web.UI.WebControls.DropDownList TemplateDropDownList;
    protected global::System.Web.UI.WebControls.Literal Literal1;
    protected global::Telerik.Web.UI.RadEditor BodyEditor;
    protected global::Telerik.Web.UI.RadGrid AttachGrid;
}
