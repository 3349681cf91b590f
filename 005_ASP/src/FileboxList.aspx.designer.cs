public partial class Domain_Filebox_FileboxList {
    protected global::Telerik.Web.UI.RadGrid FileboxGrid;
}
