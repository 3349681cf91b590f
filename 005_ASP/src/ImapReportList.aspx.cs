/*
 * Sets the thread's formatting and UI cultures from the signed-in user's language, and has an
 * empty load handler.
 */
using System;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;

/// <summary>
/// IMAP-Report
/// </summary>
public partial class MailServer_Report_ImapReportList : System.Web.UI.Page
{
    protected override void InitializeCulture()
    {
        // This runs before controls load, so resource lookups and formats use this language.
        string culture = WebUser.CurrentUser.UiLanguage;
        System.Threading.Thread.CurrentThread.CurrentCulture = System.Globalization.CultureInfo.CreateSpecificCulture(culture);
        System.Threading.Thread.CurrentThread.CurrentUICulture = new System.Globalization.CultureInfo(culture);
        base.InitializeCulture();
    }

    protected void Page_Load(object sender, EventArgs e)
    {
    }
}
