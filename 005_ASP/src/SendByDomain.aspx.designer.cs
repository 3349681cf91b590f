public partial class Campaign_Report_SendPerDomain2 {
    protected global::System.Web.UI.WebControls.Label CampaignLabel;
    protected global::System.Web.UI.HtmlControls.HtmlAnchor FilterLink;
    protected global::System.Web.UI.WebControls.HyperLink ReportLink;
    protected global::Telerik.Web.UI.RadDatePicker BeginDatePicker;
    protected global::Telerik.Web.UI.RadDatePicker EndDatePicker;
    protected global::System.Web.UI.WebControls.CheckBox NoRangeCheckBox;
    protected global::System.Web.UI.WebControls.HyperLink ExportLink;
    protected global::Telerik.Web.UI.RadGrid DomainGrid;
}
