public partial class MailServer_Report_SmtprReportList
{
    protected global::System.Web.UI.WebControls.Image Image2;
    protected global::System.Web.UI.WebControls.Localize Localize1;
    protected global::System.Web.UI.WebControls.Image Image1;
    protected global::System.Web.UI.WebControls.Localize Localize2;
    protected global::System.Web.UI.WebControls.Localize Localize3;
    protected global::System.Web.UI.WebControls.Image Image3;
    protected global::System.Web.UI.WebControls.Localize Localize4;
    protected global::System.Web.UI.WebControls.Localize Localize5;
    protected global::System.Web.UI.WebControls.Image Image4;
    protected global::System.Web.UI.WebControls.Localize Localize6;
    protected global::System.Web.UI.WebControls.Localize Localize7;
    protected global::System.Web.UI.HtmlControls.HtmlForm form1;
}
