/*
 * Builds the help page address this control exposes through helpUrl, from the configured help base
 * URL and an optional topic index.
 */
using System;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;

using TORVINIA.Mailer.StgBase;

public partial class Control_HelpLinkButtonControl : System.Web.UI.UserControl
{
	private string helpIndex;
	protected string helpUrl;

	public string HelpIndex
	{
		get { return helpIndex; }
		set { helpIndex = value; }
	}

	public bool EnableText
	{
		set
		{
			HekpLinkButton.Visible = value;
		}
	}

	protected void Page_Load(object sender, EventArgs e)
	{
		string helpUrlBase = GlobalConfig.HelpURL;

		// With HelpIndex "send", the address becomes the base followed by /html/send.htm. An empty
		// or null index gives the base plus a trailing slash.
		if (!String.IsNullOrEmpty(helpIndex))
		{
			helpUrl = String.Format("{0}/html/{1}.htm", helpUrlBase, helpIndex);
		}
		else
		{
			helpUrl = helpUrlBase + "/";
		}
	}
}
