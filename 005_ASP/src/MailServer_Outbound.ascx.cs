/*
 * Edits outbound relay settings: an on/off switch, host address, port and authentication
 * credentials. The host sets the properties before the first Load, Page_Load copies them into the
 * controls, and the getters read the controls back, not the fields.
 */
using System;
using System.Web.UI.WebControls;

public class MailServer_Outbound : System.Web.UI.UserControl
{
    protected Localize Localize1;
    protected Localize Localize2;
    protected CheckBox OutboundCheckBox;
    protected Localize Localize3;
    protected TextBox IPTextBox;
    protected RegularExpressionValidator RegularExpressionValidator1;
    protected Localize Localize4;
    protected TextBox PortTextBox;
    protected RequiredFieldValidator RequiredFieldValidator1;
    protected Localize Localize5;
    protected TextBox IDTextBox;
    protected Localize Localize6;
    protected TextBox PwdTextBox;

    public bool Apply
    {
        get { return OutboundCheckBox.Checked; }
        set { _apply = value; }
    }

    public string IP
    {
        get
        {
            return IPTextBox.Text;
        }
        set { _ip = value; }
    }

    public int Port
    {
        get
        {
            // Int32.Parse throws on empty or non-numeric text. A RequiredFieldValidator is
            // attached to this box.
            return Int32.Parse(PortTextBox.Text);
        }
        set { _port = value; }
    }

    public String AuthId
    {
        get { return IDTextBox.Text; }
        set { _id = value; }
    }

    public String Password
    {
        get { return PwdTextBox.Text; }
        set { _password = value; }
    }

    private bool _apply;

    private string _ip;

    private int _port;

    private String _id;

    private String _password;

    protected void Page_Load(object sender, EventArgs e)
    {
        if (!IsPostBack)
        {
            // On the first request, a string left unset is null, which leaves the text box empty.
            OutboundCheckBox.Checked = _apply;
            IPTextBox.Text = _ip;
            PortTextBox.Text = _port.ToString();
            IDTextBox.Text = _id;
            PwdTextBox.Text = _password;
        }
    }
}
