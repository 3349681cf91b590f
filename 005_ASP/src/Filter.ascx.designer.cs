public partial class Domain_Filter {
    protected global::System.Web.UI.WebControls.Label TitleLabel;
    protected global::System.Web.UI.WebControls.Label DescLabel;
    protected global::System.Web.UI.WebControls.CheckBox ApplyCheckBox;
    protected global::System.Web.UI.WebControls.TextBox WordTextBox;
    protected global::System.Web.UI.WebControls.ListBox WordListBox;
}
