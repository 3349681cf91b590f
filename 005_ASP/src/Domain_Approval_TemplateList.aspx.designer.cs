public partial class Domain_Approval_TemplateList {
    protected global::Telerik.Web.UI.RadGrid ApvTemplateGrid;
}
