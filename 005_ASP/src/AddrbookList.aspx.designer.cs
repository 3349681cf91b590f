public partial class Domain_Addrbook_AddrbookList {
    protected global::Telerik.Web.UI.RadGrid BookGrid;
}
