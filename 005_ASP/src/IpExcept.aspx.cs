/*
 * Page for entering an IP exception. It sets the culture from the current user's UI language, and
 * on the first request it picks single-address or range entry from the "select" parameter.
 */
using System;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using Telerik.Web.UI;

public partial class MailServer_IpExcept : System.Web.UI.Page
{
    /// <summary>
    /// UI 언어에 따라 동적으로 culture 설정
    /// </summary>
    protected override void InitializeCulture()
    {
        string language;

        language = WebUser.CurrentUser.UiLanguage;

        // CreateSpecificCulture gives formatting a specific culture even when the language is
        // neutral (for example "en" becomes "en-US"). The UI culture keeps the language exactly as
        // given.
        System.Threading.Thread.CurrentThread.CurrentCulture =
            System.Globalization.CultureInfo.CreateSpecificCulture(language);

        System.Threading.Thread.CurrentThread.CurrentUICulture =
            new System.Globalization.CultureInfo(language);

        base.InitializeCulture();
    }

    protected void Page_Load(object sender, EventArgs e)
    {
        if (!IsPostBack)
        {
            //ip는 1번 라디오버튼을 초기값 사용자입력에 의해 바뀜.
            //범위는 범위를 기본값으로 함.
            if (WebParam.GetStrParamValue("select") == "range")
            {
                IpType1.Disabled = true;
                IpType2.Disabled = true;
                IpType3.Checked = true;
                Ip1.Enabled = false;
                Ip2Subnet.Enabled = false;
                Ip2Mask.Enabled =false;
            }
            else
                IpType1.Checked = true;
        }
    }
}
