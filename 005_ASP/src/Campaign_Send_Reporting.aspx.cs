/*
 * Code-behind for a campaign reporting page that, on each load, reads the campaign's Guid from the
 * request for use by the page.
 */
using System;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;
using TORVINIA.Mailer.StgBase;

public partial class Campaign_Send_Reporting : System.Web.UI.Page {
    /// <summary>
    /// Protected, so the page's markup can read it. It is set again on every load, including
    /// postbacks.
    /// </summary>
    protected Guid _campaignId;

    protected void Page_Load(object sender, EventArgs e) {
        _campaignId = WebParam.GetGuidParamValue("campaign");
    }
}
