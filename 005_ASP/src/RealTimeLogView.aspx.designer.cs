public partial class MailServer_RealTimeLogView {
    protected global::System.Web.UI.WebControls.DropDownList ServiceList;
    protected global::Telerik.Web.UI.RadGrid RealTimeLogGrid;
}
