public partial class Domain_FilterConfig {
    protected global::System.Web.UI.WebControls.Label TitleLabel;
    protected global::Domain_Filter FromFilterPage;
    protected global::Domain_Filter SubjectFilterPage;
    protected global::Domain_Filter BodyFilterPage;
    protected global::Domain_Filter AttachFilterPage;
    protected global::Domain_Filter MailFromFilterPage;
    protected global::System.Web.UI.WebControls.CheckBox SizeCheckBox;
    protected global::System.Web.UI.WebControls.TextBox SizeTextBox;
    protected global::System.Web.UI.WebControls.CheckBox NoTitleCheckBox;
    protected global::System.Web.UI.WebControls.CheckBox NoLocalCheckBox;
    protected global::Telerik.Web.UI.RadButton ApplyButton;
}
