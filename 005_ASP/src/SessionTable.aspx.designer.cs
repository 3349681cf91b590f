public partial class MailServer_SessionTable {
    protected global::System.Web.UI.WebControls.DropDownList ServiceList;
    protected global::Telerik.Web.UI.RadGrid SessionTableGrid;
}
