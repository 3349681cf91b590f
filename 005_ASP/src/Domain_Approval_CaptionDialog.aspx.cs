/*
 * Sets the thread's formatting culture and UI culture from the current user's UI language before
 * the page builds its controls. It then focuses the caption text box on the first load only, not
 * on postbacks.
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

public partial class Domain_Approval_CaptionDialog : System.Web.UI.Page
{
    protected override void InitializeCulture()
    {
        string culture = WebUser.CurrentUser.UiLanguage;

        Thread.CurrentThread.CurrentCulture =
                                    CultureInfo.CreateSpecificCulture(culture);
        Thread.CurrentThread.CurrentUICulture = new CultureInfo(culture);
        base.InitializeCulture();
    }
    protected void Page_Load(object sender, EventArgs e)
    {
        if (!IsPostBack)
            SetFocus(CaptionTextBox);
    }
}
