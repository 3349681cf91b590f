/*
 * Lets a page choose the network address and ports a mail service binds to, with one radio button
 * for all addresses and one for a specific IP. The setters only store values, which Page_Load
 * copies into the controls on the first request, so they must be set before then. The getters read
 * the controls directly.
 */
using System;
using System.Data.SqlClient;
using System.Web.Profile;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;

public partial class MailServer_NetBind : System.Web.UI.UserControl
{
	private string _ip = "";
	private int _port;
	private int _sslport;

	public string IP
	{
		get
		{
			// An empty string means bind to every address.
			if (this.AllowAllButton.Checked)
				return "";
			else
				return IpTextBox.Text;
		}
		set
		{
			this._ip = value;
		}
	}

	public int Port
	{
		// int.Parse throws FormatException if the box holds non-numeric text.
		get { return int.Parse(this.PortTextBox.Text); }
		set { this._port = value; }
	}

	public int SslPort
	{
		get { return int.Parse(this.SslPortTextBox.Text); }
		set { this._sslport = value; }
	}

	public string PortDesc1
	{
		set { this.PortDescLabel1.Text = value; }
	}

	public string PortDesc2
	{
		set { this.PortDescLabel2.Text = value; }
	}

	public string PortDesc3
	{
		set { this.PortDescLabel3.Text = value; }
	}

	protected new DefaultProfile Profile
	{
		get { return (DefaultProfile)Context.Profile; }
	}

	protected new ASP.global_asax ApplicationInstance
	{
		get { return (ASP.global_asax)Context.ApplicationInstance; }
	}

	protected void Page_Load(object sender, EventArgs e)
	{
		if (!IsPostBack) {
			if (this._ip == "")
				this.AllowAllButton.Checked = true;
			else {
				this.AllowIpButton.Checked = true;
				this.IpTextBox.Text = this._ip;
			}
			this.PortTextBox.Text = this._port.ToString();
			this.SslPortTextBox.Text = this._sslport.ToString();
			// A zero SSL port hides the SSL section.
			if (this._sslport == 0) {
				this.SslPanel.Visible = false;
			}
		}
	}
}
