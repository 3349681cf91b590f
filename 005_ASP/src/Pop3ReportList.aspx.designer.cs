public partial class MailServer_Report_Pop3ReportList
{
    protected global::System.Web.UI.WebControls.Image Image2;
    protected global::System.Web.UI.WebControls.Localize Localize1;
    protected global::System.Web.UI.WebControls.Image Image1;
    protected global::System.Web.UI.WebControls.Localize Localize2;
    protected global::System.Web.UI.WebControls.Localize Localize3;
    protected global::System.Web.UI.HtmlControls.HtmlForm form1;
}
