public partial class Control_TitleControl {
    protected global::System.Web.UI.WebControls.Image TitleImage;
    protected global::System.Web.UI.WebControls.Label TitleLabel;
}
