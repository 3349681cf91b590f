public partial class System_Control_Etc {
    protected global::Telerik.Web.UI.RadNumericTextBox KeepLogDayNumeric;
    protected global::Telerik.Web.UI.RadNumericTextBox KeepRelayLogDayNumeric;
}
