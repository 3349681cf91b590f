/*
 * Page whose culture follows the current user's UI language.
 */
using System;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Globalization;
using System.Threading;

public partial class Navigator_Navigator : System.Web.UI.Page
{
    /// <summary>
    /// Sets the formatting culture with CreateSpecificCulture, so a neutral code such as en still
    /// yields a specific culture. Then sets the UI culture for resource lookup, before calling
    /// base.
    /// </summary>
    protected override void InitializeCulture()
    {
        string uiLang = WebUser.CurrentUser.UiLanguage;
        Thread.CurrentThread.CurrentCulture =
            CultureInfo.CreateSpecificCulture(uiLang);
        Thread.CurrentThread.CurrentUICulture =
            new CultureInfo(uiLang);
        base.InitializeCulture();
    }

    protected void Page_Load(object sender, EventArgs e)
    {
    }
}
