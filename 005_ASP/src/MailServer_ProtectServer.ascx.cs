/*
 * Holds the server-protection options: a send-queue switch stored as bit 1 of a flag, and a queue
 * threshold. Values set by the host are shown on the first request, and the getters read back what
 * the controls now hold.
 */
using System;
using System.Web.UI.WebControls;

public class MailServer_ProtectServer : System.Web.UI.UserControl
{
    private int _psFlag;
    private int _psSendQueueThreshold = 1024;

    protected Localize Localize1;
    protected Localize Localize2;
    protected Localize Localize3;
    protected CheckBox SendQueueCheckBox;
    protected Localize Localize4;
    protected Localize Localize5;
    protected Localize Localize6;
    protected TextBox SendQueueTextBox;
    protected RequiredFieldValidator RequiredFieldValidator1;
    protected RangeValidator RangeValidator1;

    public int ProtectServerFlag
    {
        get
        {
            // The getter only returns 0 or 1, so any other bits in the flag the host set are lost
            // when it is read back.
            if (SendQueueCheckBox.Checked)
                return 1;
            return 0;
        }
        set { _psFlag = value; }
    }

    public int SendQueueThreshold
    {
        get
        {
            return Int32.Parse(SendQueueTextBox.Text);
        }
        // A threshold the host never sets keeps its 1024 initializer, which Page_Load shows.
        set { _psSendQueueThreshold = value; }
    }

    protected void Page_Load(object sender, EventArgs e)
    {
        if (!IsPostBack)
        {
            SendQueueCheckBox.Checked = ((_psFlag & 1) > 0);

            SendQueueTextBox.Text = _psSendQueueThreshold.ToString();
        }
    }
}
