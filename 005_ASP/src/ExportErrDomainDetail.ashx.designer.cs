public partial class Campaign_Report_ErrDomainDetail {
    protected global::System.Web.UI.WebControls.Label DomainLabel;
    protected global::Telerik.Web.UI.RadGrid ErrorGrid;
    protected global::System.Web.UI.WebControls.HyperLink ExportLink;
}
