public partial class Etc_License {
    protected global::Telerik.Web.UI.RadGrid LicenseGrid;
}
