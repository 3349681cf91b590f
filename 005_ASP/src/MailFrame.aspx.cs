/*
 * Frames an archived mail. On first load it points the main pane at MailView.aspx with this page's
 * own query string and builds an .eml file name from the mbox and mid parameters. That name is
 * kept in view state so postbacks can read it back. Toolbar buttons whose value starts with Enc_
 * reload the view with a chosen charset.
 */
using System;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;

public partial class MailServer_Archive_MailFrame : System.Web.UI.Page
{
    protected override void InitializeCulture() 
    {
        string lang = WebUser.CurrentUser.UiLanguage;
        System.Threading.Thread.CurrentThread.CurrentCulture = System.Globalization.CultureInfo.CreateSpecificCulture(lang);
        System.Threading.Thread.CurrentThread.CurrentUICulture = new System.Globalization.CultureInfo(lang);

        base.InitializeCulture();
    }

    protected void Page_Load(object sender, EventArgs e)
    {
        if (!IsPostBack)
        {
            // 唤醒MailView.aspx
            MainPane.ContentUrl = "MailView.aspx?" + Request.QueryString.ToString();

            Guid mid = WebParam.GetGuidParamValue("mid");
            string mbox = WebParam.GetStrParamValue("mbox");
            if (mid != Guid.Empty)
            {
                // With mbox "in" and a mid Guid, this gives "in_" plus the hyphenated 36-character
                // Guid plus ".eml". When mid is empty, the name stays the empty default.
                _emlFile = string.Format("{0}_{1}.eml", mbox, mid.ToString("D"));
                ViewState["_emlFile"] = _emlFile;
            }
        }
        else
        {
            _emlFile = (string)ViewState["_emlFile"];
        }
    }

    protected void RadToolBar1_ButtonClick(object sender, Telerik.Web.UI.RadToolBarEventArgs e)
    {
        if (e.Item.Value.IndexOf("Enc_") == 0)
        {
            // The four-character Enc_ prefix is stripped, so the value "Enc_utf-8" yields charset
            // "utf-8", which is appended after the original query string.
            string charset = e.Item.Value.Substring(4);
            MainPane.ContentUrl = "MailView.aspx?" + Request.QueryString.ToString() + "&charset=" + charset;
        }
    }

    protected string _emlFile = "";
}
