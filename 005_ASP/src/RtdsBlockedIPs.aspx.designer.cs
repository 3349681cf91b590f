public partial class Rtds_RtdsBlockedIPs {
    protected global::Telerik.Web.UI.RadGrid RtdsGrid;
}
