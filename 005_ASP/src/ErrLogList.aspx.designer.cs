public partial class Campaign_Report_ErrLogList {
    protected global::Telerik.Web.UI.RadGrid LogGrid;
}
