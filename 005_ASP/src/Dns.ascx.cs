/*
 * Edits two DNS server addresses: the setters only store values in fields that Page_Load copies
 * into the text boxes on the first request, while the getters always read the boxes.
 */
using System;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;

public partial class MailServer_Dns : System.Web.UI.UserControl
{
    string _dnsIp1;
    string _dnsIp2;

    public string DnsIP1
    {
        get { return Dns1TextBox.Text; }
        // Has no visible effect unless set before Page_Load runs on the first request.
        set { _dnsIp1 = value; }
    }

    public string DnsIP2
    {
        get { return Dns2TextBox.Text; }
        set { _dnsIp2 = value; }
    }

    protected void Page_Load(object sender, EventArgs e)
    {
        if (!IsPostBack)
        {
            Dns1TextBox.Text = _dnsIp1;
            Dns2TextBox.Text = _dnsIp2;
        }
    }
}
