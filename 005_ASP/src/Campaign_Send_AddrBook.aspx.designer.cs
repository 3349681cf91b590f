public partial class Campaign_Send_AddrBook {
    protected global::Telerik.Web.UI.RadGrid AddrBookGrid;
}
