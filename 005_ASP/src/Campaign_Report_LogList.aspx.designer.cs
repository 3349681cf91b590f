public partial class Campaign_Report_LogList {
    protected global::System.Web.UI.WebControls.Label CampaignLabel;
    protected global::System.Web.UI.WebControls.HyperLink ReportLink;
    protected global::System.Web.UI.WebControls.Panel DatePanel;
    protected global::Telerik.Web.UI.RadDatePicker BeginDatePicker;
    protected global::Telerik.Web.UI.RadDatePicker EndDatePicker;
    protected global::System.Web.UI.WebControls.CheckBox NoRangeCheckBox;
    protected global::System.Web.UI.WebControls.TextBox FromTextBox;
    protected global::System.Web.UI.WebControls.TextBox FromDomainTextBox;
    protected global::System.Web.UI.WebControls.TextBox ToTextBox;
    protected global::System.Web.UI.WebControls.TextBox ToDomainTextBox;
    protected global::System.Web.UI.WebControls.DropDownList ErrTypeList;
    protected global::System.Web.UI.WebControls.HyperLink ExportLink;
    protected global::Telerik.Web.UI.RadGrid LogGrid;
}
