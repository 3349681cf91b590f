public partial class SysAdmin_AdminList {
    protected global::Telerik.Web.UI.RadGrid AdminGrid;
}
