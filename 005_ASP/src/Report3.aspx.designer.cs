public partial class MailServer_Report_SmtprReport3 {
    protected global::Telerik.Web.UI.RadDatePicker BeginDatePicker;
    protected global::Telerik.Web.UI.RadDatePicker EndDatePicker;
    protected global::Telerik.Web.UI.RadChart Chart1;
    protected global::Telerik.Web.UI.RadGrid Grid1;
}
