public partial class Template_Default {
    protected global::Telerik.Web.UI.RadGrid TemplateGrid;
}
