/*
 * Builds the help link target: helpUrl points at the online manual for the configured help
 * version, plus a topic page when HelpIndex is set.
 */
using System;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using TORVINIA.MailCarrier.StgBase;
using System.Data.SqlClient;

public partial class Help_HelpLinkButtonControl : System.Web.UI.UserControl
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
        // Write-only; it only shows or hides the link button.
        set { HelpLinkButton.Visible = value; }
    }

    protected void Page_Load(object sender, EventArgs e)
    {
        // HelpIndex must be set before this Page_Load runs, for example in markup. A null or empty
        // index opens the manual's start page.
        if (!string.IsNullOrEmpty(this.helpIndex))
        {
            helpUrl = string.Format("https://welteto.jallatia.com/ko/mailcarrier/manual.asp?ver={0}&topic=html/{1}.htm", GlobalConfig.HelpVersion, this.helpIndex);
        }
        else
        {
            helpUrl = string.Format("https://welteto.jallatia.com/ko/mailcarrier/manual.asp?ver={0}", GlobalConfig.HelpVersion);
        }
    }
}
