public partial class Campaign_Report_SendPerHour {
    protected global::System.Web.UI.WebControls.Label CampaignLabel;
    protected global::System.Web.UI.WebControls.HyperLink ReportLink;
    protected global::System.Web.UI.WebControls.Panel FilterPanel;
    protected global::Telerik.Web.UI.RadDatePicker BeginDatePicker;
    protected global::Telerik.Web.UI.RadDatePicker EndDatePicker;
    protected global::System.Web.UI.WebControls.CheckBox NoRangeCheckBox;
    protected global::Telerik.Web.UI.RadChart HourChart;
    protected global::Telerik.Web.UI.RadGrid HourGrid;
}
