public partial class Help_HelpLinkButtonControl {
    protected global::System.Web.UI.WebControls.PlaceHolder HelpLinkButton;
}
