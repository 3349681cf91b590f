public partial class Etc_About {
    protected global::System.Web.UI.WebControls.Label MainVersionLabel;
    protected global::System.Web.UI.WebControls.Label SchemaVersionLabel;
    protected global::System.Web.UI.WebControls.Label LicenseTypeLabel;
    protected global::System.Web.UI.WebControls.Label TrialLabel;
    protected global::System.Web.UI.WebControls.Label MaintLicLabel;
    protected global::System.Web.UI.WebControls.BulletedList LicFeatureList;
    protected global::System.Web.UI.WebControls.Label UserCountLabel;
    protected global::System.Web.UI.WebControls.Label SaPatternLabel;
    protected global::System.Web.UI.WebControls.Label AvVerLabel;
    protected global::System.Web.UI.WebControls.Label DbUsageLabel;
    protected global::System.Web.UI.WebControls.Label MailUsageLabel;
    protected global::System.Web.UI.WebControls.Label FileUsageLabel;
    protected global::System.Web.UI.WebControls.Label ArchiveUsageLabel;
    protected global::System.Web.UI.WebControls.Literal NewProductLiteral;
    protected global::System.Web.UI.WebControls.Panel NewProductPanel;
    protected global::System.Web.UI.WebControls.Label MessageLabel;
    protected global::System.Web.UI.WebControls.HyperLink ReleaseNoteLink;
    protected global::System.Web.UI.WebControls.HyperLink DownloadLink;
    protected global::System.Web.UI.WebControls.Panel NoNewProductPanel;
    protected global::System.Web.UI.WebControls.Label NoNewProductMsgLabel;
}
