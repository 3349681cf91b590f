public partial class Campaign_Send_SecureMail {
    protected global::Telerik.Web.UI.RadTabStrip TargetingTabStrip;
    protected global::System.Web.UI.WebControls.DropDownList SecurePwdDropDownList;
    protected global::System.Web.UI.WebControls.TextBox ActiveXTemplateTextBox;
    protected global::Telerik.Web.UI.RadEditor EncryptedMsgEditor;
    protected global::System.Web.UI.WebControls.Button PrevButton;
}
