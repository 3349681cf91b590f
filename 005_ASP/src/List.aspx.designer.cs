public partial class Domain_PermitSend_List {
    protected global::Telerik.Web.UI.RadGrid PsGrid;
}
