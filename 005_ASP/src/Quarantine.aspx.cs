/*
 * Sets the request thread's formatting and UI cultures from the current web user's UI language;
 * page load does nothing.
 */
using System;
using System.Data.SqlClient;
using System.Data.SqlTypes;
using System.Web.UI;
using System.Web.UI.WebControls;
using Telerik.Web.UI;
using TORVINIA.MailCarrier.StgBase;
using System.Threading;
using System.Globalization;



public partial class Antivirus_Quarantine : System.Web.UI.Page
{
	protected override void InitializeCulture()
	{
		string uiLangCode = WebUser.CurrentUser.UiLanguage;

		// Formatting needs a specific culture, so a neutral language code is mapped to one here.
		Thread.CurrentThread.CurrentCulture = CultureInfo.CreateSpecificCulture(uiLangCode);
		Thread.CurrentThread.CurrentUICulture = new CultureInfo(uiLangCode);
		base.InitializeCulture();
	}

	protected void Page_Load(object sender, EventArgs e)
	{
	}
}
