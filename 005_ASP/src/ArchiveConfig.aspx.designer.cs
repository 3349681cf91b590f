public partial class MailServer_ArchiveConfig {
    protected global::System.Web.UI.WebControls.Label AsDbVerLabel;
    protected global::System.Web.UI.WebControls.Label AsDbFileSizeLabel;
    protected global::System.Web.UI.WebControls.Label AsDbDataSizeLabel;
    protected global::System.Web.UI.WebControls.Label AsDiskSizeLabel;
    protected global::System.Web.UI.WebControls.TextBox HostTextBox;
    protected global::System.Web.UI.WebControls.TextBox PortTextBox;
    protected global::System.Web.UI.WebControls.TextBox IpFilterTextBox;
    protected global::System.Web.UI.WebControls.TextBox SaveFolderTextBox;
    protected global::System.Web.UI.WebControls.TextBox DaysTextBox;
    protected global::System.Web.UI.WebControls.TextBox CacheTextBox;
    protected global::System.Web.UI.WebControls.CheckBox RecvFlagCheckBox1;
    protected global::System.Web.UI.WebControls.CheckBox RecvFlagCheckBox2;
    protected global::System.Web.UI.WebControls.CheckBox RecvFlagCheckBox4;
    protected global::System.Web.UI.WebControls.CheckBox RecvFlagCheckBox5;
    protected global::System.Web.UI.WebControls.CheckBox SendFlagCheckBox1;
    protected global::System.Web.UI.WebControls.CheckBox SendFlagCheckBox2;
    protected global::System.Web.UI.WebControls.CheckBox SendFlagCheckBox5;
}
