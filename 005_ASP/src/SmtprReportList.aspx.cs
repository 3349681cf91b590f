/*
 * Report page with no data logic: it sets the thread cultures from the current user's UI language,
 * and its empty Page_Load leaves the declared markup as it is; Profile and ApplicationInstance
 * cast the request's context objects.
 */
using System;
using System.Web;
using System.Web.Profile;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;

using TORVINIA.MailCarrier;
using TORVINIA.MailCarrier.StgBase;

public partial class MailServer_Report_SmtprReportList : System.Web.UI.Page
{
    /// <summary>
    /// Runs early in the page life cycle, so every control renders with these cultures.
    /// CreateSpecificCulture turns a neutral language code into one usable for number and date
    /// formatting.
    /// </summary>
    protected override void InitializeCulture()
    {
        string language = WebUser.CurrentUser.UiLanguage;
        System.Threading.Thread.CurrentThread.CurrentCulture = System.Globalization.CultureInfo.CreateSpecificCulture(language);
        System.Threading.Thread.CurrentThread.CurrentUICulture = new System.Globalization.CultureInfo(language);
        base.InitializeCulture();
    }

    /**
     * Fields & Properties
     */
    #region Fields & Properties
    protected DefaultProfile Profile
    {
        get { return (DefaultProfile)Context.Profile; }
    }

    protected ASP.global_asax ApplicationInstance
    {
        get { return (ASP.global_asax)Context.ApplicationInstance; }
    }

    #endregion Fields & Properties

    protected void Page_Load(object sender, EventArgs e)
    {
    }
}
