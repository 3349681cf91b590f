public partial class Campaign_Send_CampaignSend {
    protected global::Telerik.Web.UI.RadAjaxManager RadAjaxManager;
    protected global::Telerik.Web.UI.RadTabStrip TargetingTabStrip;
    protected global::System.Web.UI.WebControls.CheckBox UseTraceCheckBox;
    protected global::System.Web.UI.WebControls.TextBox TraceURLTextBox;
    protected global::System.Web.UI.WebControls.TextBox TestToAddrTextBox;
    protected global::System.Web.UI.WebControls.RadioButton SendType1Radio;
    protected global::System.Web.UI.WebControls.RadioButton SendType2Radio;
    protected global::Telerik.Web.UI.RadDatePicker ScheduleDateTimePicker;
    protected global::System.Web.UI.WebControls.CheckBox DkimCheckBox;
    protected global::System.Web.UI.WebControls.DropDownList DkimList;
    protected global::System.Web.UI.WebControls.Button PrevButton;
}
