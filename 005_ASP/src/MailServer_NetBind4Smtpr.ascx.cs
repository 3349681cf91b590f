/*
 * Binds the SMTP receiver to a listen address and port. The host sets IP, Port and EtcFlag,
 * Page_Load turns them into the radio buttons, the text boxes and two check boxes on the first
 * request, and the getters rebuild the values from those controls.
 */
using System;
using System.Web.UI.WebControls;

public class MailServer_NetBind4Smtpr : System.Web.UI.UserControl
{
    protected Localize Localize1;
    protected Localize Localize2;
    protected RadioButton AllowAllButton;
    protected Localize Localize4;
    protected RadioButton AllowIpButton;
    protected Localize Localize5;
    protected TextBox IpTextBox;
    protected RegularExpressionValidator RegularExpressionValidator2;
    protected Localize Localize6;
    protected Localize Localize7;
    protected Localize Localize8;
    protected TextBox PortTextBox;
    protected RegularExpressionValidator RegularExpressionValidator1;
    protected CheckBox NoAuth25CheckBox;
    protected CheckBox Port587CheckBox;
    protected Localize Localize3;

    public string IP
    {
        get
        {
            // An empty string means "all addresses", which matches how Page_Load picks
            // AllowAllButton when _ip is empty.
            if (AllowAllButton.Checked)
                return "";

            return IpTextBox.Text;
        }
        set { _ip = value; }
    }

    public int Port
    {
        get
        {
            return Int32.Parse(PortTextBox.Text);
        }
        set { _port = value; }
    }

    public int EtcFlag
    {
        get
        {
            // Each check box adds one bit: 587 only gives 4, both give 4|8 = 12. Any other bits in
            // the value the host set are not carried into this result.
            int flag = Port587CheckBox.Checked ? (int) EnumEtcFlag.Use587Port : 0;
            flag = flag | (NoAuth25CheckBox.Checked ? (int) EnumEtcFlag.NoAuth25Port : 0);
            return (flag);
        }
        set { _etcFlag = value; }
    }

    private int _port;
    private int _etcFlag;
    private string _ip = "";

    enum EnumEtcFlag
    {
        Use587Port = 0x4 ,
        NoAuth25Port = 0x8
    }

    protected void Page_Load(object sender, EventArgs e)
    {
        if (!IsPostBack)
        {
            // An IP that was never set keeps its "" initializer, so the control defaults to
            // allowing all addresses.
            if (_ip == "")
                AllowAllButton.Checked = true;
            else
            {
                AllowIpButton.Checked = true;
                IpTextBox.Text = _ip;
            }

            PortTextBox.Text = _port.ToString();
            // Each bit is tested separately: a stored flag of 12 checks both boxes, and 4 checks
            // only Port587CheckBox.
            Port587CheckBox.Checked = ((_etcFlag & (int) EnumEtcFlag.Use587Port) > 0);
            NoAuth25CheckBox.Checked = ((_etcFlag & (int) EnumEtcFlag.NoAuth25Port) > 0);
        }
    }
}
