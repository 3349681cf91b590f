public partial class MailServer_Report_SmtpsReport2
{
    protected global::Telerik.Web.UI.RadScriptManager RadScriptManager1;
    protected global::System.Web.UI.WebControls.Image Image2;
    protected global::System.Web.UI.WebControls.Localize Localize1;
    protected global::System.Web.UI.WebControls.Image Image1;
    protected global::System.Web.UI.WebControls.Localize Localize2;
    protected global::System.Web.UI.WebControls.Localize Localize3;
    protected global::Telerik.Web.UI.RadDatePicker BeginDatePicker;
    protected global::Telerik.Web.UI.RadDatePicker EndDatePicker;
    protected global::Telerik.Web.UI.RadButton ApplyButton;
    protected global::System.Web.UI.WebControls.Localize Localize4;
    protected global::System.Web.UI.WebControls.Localize Localize5;
    protected global::System.Web.UI.WebControls.Localize Localize6;
    protected global::System.Web.UI.WebControls.Localize Localize7;
    protected global::Telerik.Web.UI.RadChart Chart1;
    protected global::Telerik.Web.UI.RadGrid Grid1;
    protected global::System.Web.UI.WebControls.Localize Localize8;
    protected global::Telerik.Web.UI.RadGrid Grid2;
    protected global::System.Web.UI.HtmlControls.HtmlForm form1;
}
