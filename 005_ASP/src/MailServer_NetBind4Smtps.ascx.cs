/*
 * A user control that chooses whether a mail server binds to all addresses or to one IP typed into
 * a text box, with an empty string meaning all addresses in both directions.
 */
using System;
using System.Web.UI.WebControls;

public class MailServer_NetBind4Smtps : System.Web.UI.UserControl
{
    protected Localize Localize1;
    protected Localize Localize2;
    protected RadioButton AllowAllButton;
    protected Localize Localize3;
    protected RadioButton AllowIpButton;
    protected Localize Localize4;
    protected TextBox IpTextBox;
    protected RegularExpressionValidator RegularExpressionValidator2;
    protected Localize Localize5;

    public string IP
    {
        get
        {
            if (AllowAllButton.Checked)
                return "";

            return IpTextBox.Text;
        }
        set { _ip = value; }
    }

    private string _ip = "";

    protected void Page_Load(object sender, EventArgs e)
    {
        if (!IsPostBack)
        {
            // This runs only on the first request, so the value set through IP must be assigned
            // before load, and later postbacks keep the user's choice.
            if (_ip == "")
                AllowAllButton.Checked = true;
            else
            {
                AllowIpButton.Checked = true;
                IpTextBox.Text = _ip;
            }
        }
    }
}
