/*
 * Holds a listen address and port. The setters stage values that Page_Load puts into the radio
 * buttons and text boxes on the first request, and the getters read them back from those controls.
 * An empty IP stands for all addresses.
 */
using System;
using Telerik.Web.UI;

public partial class System_Control_NetBind : System.Web.UI.UserControl
{
    private string _ip = "";
    public string IP
    {
        get
        {
            // Returns empty whenever the all-addresses radio is checked, whatever the text box
            // holds, matching the empty value Page_Load maps to that radio.
            if (AllowAllRadio.Checked)
                return "";
            else
                return IPTextBox.Text;
        }

        set
        {
            _ip = value;
        }
    }

    private int _port;
    public int Port
    {
        get
        {
            // Throws FormatException on empty or non-numeric text and OverflowException when the
            // text is outside the int range.
            return int.Parse(PortTextBox.Text);
        }

        set
        {
            _port = value;
        }
    }

    protected void Page_Load(object sender, EventArgs e)
    {
        if (!IsPostBack)
        {
            if (_ip == "")
            {
                AllowAllRadio.Checked = true;
            }
            else
            {
                AllowIPRadio.Checked = true;
                IPTextBox.Text = _ip;
            }

            PortTextBox.Text = _port.ToString();
        }
    }

}
