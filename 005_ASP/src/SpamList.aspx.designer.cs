public partial class Spamout_SpamList {
    protected global::System.Web.UI.WebControls.Image TitleImage;
    protected global::System.Web.UI.WebControls.Label TitleLabel;
    protected global::System.Web.UI.WebControls.Label CountLabel;
    protected global::Telerik.Web.UI.RadGrid MailGrid;
}
