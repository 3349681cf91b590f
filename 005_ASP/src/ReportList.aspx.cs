/*
 * Sets the thread culture from the current user's UI language, so the page's formatting and local
 * resources match that user. The load handler does nothing further.
 */
using System;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;

public partial class MailServer_Report_SmtpsReportList : System.Web.UI.Page, System.Web.SessionState.IRequiresSessionState
{
    #region Methods
    /// <summary>
    /// CreateSpecificCulture gives a culture that can format numbers and dates, and the UI culture
    /// picks the resource set.
    /// </summary>
    protected override void InitializeCulture()
    {
        string culture = WebUser.CurrentUser.UiLanguage;
        System.Threading.Thread.CurrentThread.CurrentCulture =
            System.Globalization.CultureInfo.CreateSpecificCulture(culture);
        System.Threading.Thread.CurrentThread.CurrentUICulture =
            new System.Globalization.CultureInfo(culture);
        base.InitializeCulture();
    }
    #endregion

    #region Event Handlers
    protected void Page_Load(object sender, EventArgs e)
    {
    }
    #endregion
}
