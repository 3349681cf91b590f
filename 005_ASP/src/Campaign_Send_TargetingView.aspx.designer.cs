public partial class Campaign_Send_TargetingView {
    protected global::System.Web.UI.WebControls.Label ConnStrLabel;
    protected global::System.Web.UI.WebControls.Label QueryLabel;
    protected global::System.Web.UI.WebControls.Label MailFromLabel;
    protected global::System.Web.UI.WebControls.Label SubjectLabel;
    protected global::System.Web.UI.WebControls.Label HtmlBodyLable;
    protected global::System.Web.UI.WebControls.Label UseTraceLabel;
    protected global::System.Web.UI.WebControls.Label TraceURLLabel;
    protected global::System.Web.UI.WebControls.Label ScheduleLabel;
    protected global::System.Web.UI.WebControls.Label ScheduleTimeLabel;
    protected global::System.Web.UI.WebControls.Label DkimLabel;
    protected global::System.Web.UI.WebControls.Label AttachLabel;
}
