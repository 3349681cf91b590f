/*
 * Edits retention periods, in days, for several kinds of logs and mail. The host sets each
 * property before this control's first Load, and Page_Load copies those values into text boxes.
 * Reading a property parses the text box as it is now. It never reads the stored field, so a read
 * returns what the user posted. The panel for removing all old messages is shown only when the
 * application setting allows it.
 */
using System;
using System.Web.UI.WebControls;

public class MailServer_Maintenance : System.Web.UI.UserControl
{
    /// <summary>
    /// These fields only carry values from the setters into the text boxes on the first request.
    /// They stay 0 unless set, so an unset property shows as 0.
    /// </summary>
    private int _keepSmtpRLogDay;
    private int _keepSmtpSLogDay;
    private int _keepPop3LogDay;
    private int _keepWebLogDay;
    private int _keepEventLogDay;
    private int _keepSendFailMailDay;
    private int _keepTrashboxDay;
    private int _massAttachRetainDay;
    private int _removeAllMsgRetainDay;

    protected Localize Localize1;
    protected Localize Localize2;
    protected Localize Localize3;
    protected TextBox RLogTextBox;
    protected Localize Localize4;
    protected RequiredFieldValidator RequiredFieldValidator1;
    protected RangeValidator RangeValidator1;
    protected Localize Localize5;
    protected TextBox SLogTextBox;
    protected Localize Localize6;
    protected RequiredFieldValidator RequiredFieldValidator2;
    protected RangeValidator RangeValidator2;
    protected Localize Localize7;
    protected TextBox PLogTextBox;
    protected Localize Localize8;
    protected RequiredFieldValidator RequiredFieldValidator3;
    protected RangeValidator RangeValidator3;
    protected Localize Localize9;
    protected TextBox WLogTextBox;
    protected Localize Localize10;
    protected RequiredFieldValidator RequiredFieldValidator4;
    protected RangeValidator RangeValidator4;
    protected Localize Localize11;
    protected TextBox SFailTextBox;
    protected Localize Localize12;
    protected RequiredFieldValidator RequiredFieldValidator6;
    protected RangeValidator RangeValidator5;
    protected Localize Localize13;
    protected TextBox TrashTextBox;
    protected Localize Localize14;
    protected RequiredFieldValidator RequiredFieldValidator7;
    protected RangeValidator RangeValidator7;
    protected Localize Localize15;
    protected TextBox MassAttachTextBox;
    protected Localize Localize16;
    protected RequiredFieldValidator RequiredFieldValidator8;
    protected RangeValidator RangeValidator8;
    protected CompareValidator CompareValidator1;
    protected Localize Localize17;
    protected TextBox ELogTextBox;
    protected Localize Localize18;
    protected RequiredFieldValidator RequiredFieldValidator5;
    protected RangeValidator RangeValidator6;
    protected TextBox OldMsgTextBox;
    protected RangeValidator RangeValidator9;
    protected Panel RemoveOldLogPanel;

    /// <summary>
    /// The get and set sides are not symmetric: set writes the field, and get parses RLogTextBox.
    /// Int32.Parse throws on empty, non-numeric or out-of-range text. The other retention
    /// properties below follow the same pattern with their own text boxes.
    /// </summary>
    public int KeepSmtpRLogDay
    {
        get
        {
            return Int32.Parse(RLogTextBox.Text);
        }
        set { _keepSmtpRLogDay = value; }
    }

    public int KeepSmtpSLogDay
    {
        get
        {
            return Int32.Parse(SLogTextBox.Text);
        }
        set { _keepSmtpSLogDay = value; }
    }

    public int KeepPop3LogDay
    {
        get
        {
            return Int32.Parse(PLogTextBox.Text);
        }
        set { _keepPop3LogDay = value; }
    }

    public int KeepWebLogDay
    {
        get
        {
            return Int32.Parse(WLogTextBox.Text);
        }
        set { _keepWebLogDay = value; }
    }

    public int KeepEventLogDay
    {
        get
        {
            return Int32.Parse(ELogTextBox.Text);
        }
        set { _keepEventLogDay = value; }
    }

    public int KeepSendFailMailDay
    {
        get
        {
            return Int32.Parse(SFailTextBox.Text);
        }
        set { _keepSendFailMailDay = value; }
    }

    public int KeepTrashboxDay
    {
        get
        {
            return Int32.Parse(TrashTextBox.Text);
        }
        set { _keepTrashboxDay = value; }
    }

    /// <summary>
    /// Same pattern, backed by MassAttachTextBox, which carries both a range check and a
    /// CompareValidator.
    /// </summary>
    public int MassAttachRetainDay
    {
        get
        {
            return Int32.Parse(MassAttachTextBox.Text);
        }
        set { _massAttachRetainDay = value; }
    }

    /// <summary>
    /// Backed by OldMsgTextBox, which sits in RemoveOldLogPanel and has no RequiredFieldValidator,
    /// so empty text makes Int32.Parse throw.
    /// </summary>
    public int RemoveAllMsgRetainDay
    {
        get
        {
            return Int32.Parse(OldMsgTextBox.Text);
        }
        set { _removeAllMsgRetainDay = value; }
    }

    protected void Page_Load(object sender, EventArgs e)
    {
        // The fields are copied only on the first request. On postbacks the text boxes keep the
        // user's posted values, and those are what the getters read.
        if (!IsPostBack)
        {
            RLogTextBox.Text = _keepSmtpRLogDay.ToString();
            SLogTextBox.Text = _keepSmtpSLogDay.ToString();
            PLogTextBox.Text = _keepPop3LogDay.ToString();
            WLogTextBox.Text = _keepWebLogDay.ToString();
            ELogTextBox.Text = _keepEventLogDay.ToString();
            SFailTextBox.Text = _keepSendFailMailDay.ToString();
            TrashTextBox.Text = _keepTrashboxDay.ToString();
            MassAttachTextBox.Text = _massAttachRetainDay.ToString();
            OldMsgTextBox.Text = _removeAllMsgRetainDay.ToString();

            // The panel is only switched on here and never switched off in this code, so its
            // hidden state depends on its markup default.
            if (AppSetting.RemoveAllOldMsg)
                RemoveOldLogPanel.Visible = true;
        }
    }
}
