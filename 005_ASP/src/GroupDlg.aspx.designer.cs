public partial class Domain_Access_GroupDlg {
    protected global::Telerik.Web.UI.RadTreeView GroupView;
}
