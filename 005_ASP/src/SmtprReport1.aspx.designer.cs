public partial class MailServer_Report_SmtprReport1 {
    protected global::Telerik.Web.UI.RadDatePicker BeginDatePicker;
    protected global::Telerik.Web.UI.RadDatePicker EndDatePicker;
    protected global::Telerik.Web.UI.RadChart Chart1;
    protected global::Telerik.Web.UI.RadChart Chart2;
    protected global::Telerik.Web.UI.RadGrid Grid1;
    protected global::Telerik.Web.UI.RadGrid Grid2;
}
