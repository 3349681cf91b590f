public partial class Campaign_Report_SendPerDay {
    protected global::System.Web.UI.WebControls.Label CampaignLabel;
    protected global::System.Web.UI.WebControls.HyperLink ReportLink;
    protected global::System.Web.UI.WebControls.Panel FilterPanel;
    protected global::Telerik.Web.UI.RadDatePicker BeginDatePicker;
    protected global::Telerik.Web.UI.RadDatePicker EndDatePicker;
    protected global::Telerik.Web.UI.RadChart DayChart;
    protected global::Telerik.Web.UI.RadGrid DayGrid;
}
