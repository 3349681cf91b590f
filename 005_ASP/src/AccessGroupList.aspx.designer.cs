public partial class Domain_Access_AccessGroupList {
    protected global::Telerik.Web.UI.RadGrid AgGrid;
}
