/*
 * Builds the main admin frame for the signed-in user. InitializeCulture applies the user's UI
 * language to the thread before controls load. On a first visit, the menu file is picked by group
 * type and language, and users who are not system admins get the About2 page in the right pane.
 */
using System;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;
using TORVINIA.MailCarrier.StgBase;

public partial class _Default : System.Web.UI.Page, System.Web.SessionState.IRequiresSessionState
{
    #region Properties
    protected string _helpUrl;
    #endregion

    #region Methods
    protected override void InitializeCulture()
    {
        string culture = WebUser.CurrentUser.UiLanguage;
        // The specific culture drives formatting; a neutral name such as "ko" becomes "ko-KR". The
        // UI culture keeps the name as given.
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
        if (!IsPostBack)
        {
            string menuData = "";
            if (WebUser.CurrentUser.GroupType == TORVINIA.MailCarrier.StgBase.Mcsp.AccessGroupType.SystemAdmin)
                menuData = string.Format("~/App_Data/MainMenuAdmin.{0}.xml", WebUser.CurrentUser.UiLanguage);
            else
                menuData = string.Format("~/App_Data/MainMenuDomain.{0}.xml", WebUser.CurrentUser.UiLanguage);
            MainMenu.LoadContentFile(menuData);
            if (WebUser.CurrentUser.GroupType != TORVINIA.MailCarrier.StgBase.Mcsp.AccessGroupType.SystemAdmin)
                RightPane.ContentUrl = "Etc/About2.aspx";
        }
        // Rebuilt on every request, including post-backs, from the configured help version.
        _helpUrl = string.Format("http://manual.example/ko/mailcarrier/manual.asp?ver={0}", GlobalConfig.HelpVersion);
    }
    #endregion
}
