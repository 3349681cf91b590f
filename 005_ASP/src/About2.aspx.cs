/*
 * Sets the request thread's formatting and UI cultures from the current web user's UI language
 * before the page is built; loading adds nothing.
 */
using System;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;
using System.Threading;
using System.Globalization;

public partial class Etc_About2 : System.Web.UI.Page
{
	protected override void InitializeCulture()
	{
		string langName = WebUser.CurrentUser.UiLanguage;
		// CreateSpecificCulture turns a neutral name like "de" into a specific culture for
		// formatting; the UI culture keeps the name as given.
		Thread.CurrentThread.CurrentCulture = CultureInfo.CreateSpecificCulture(langName);
		Thread.CurrentThread.CurrentUICulture = new CultureInfo(langName);
		base.InitializeCulture();
	}

	protected void Page_Load(object sender, EventArgs e)
	{

	}
}
