public partial class MailServer_IpExcept {
    protected global::System.Web.UI.HtmlControls.HtmlInputRadioButton IpType1;
    protected global::System.Web.UI.HtmlControls.HtmlInputRadioButton IpType2;
    protected global::System.Web.UI.HtmlControls.HtmlInputRadioButton IpType3;
    protected global::System.Web.UI.WebControls.TextBox Ip1;
    protected global::System.Web.UI.WebControls.TextBox Ip2Subnet;
    protected global::System.Web.UI.WebControls.TextBox Ip2Mask;
}
