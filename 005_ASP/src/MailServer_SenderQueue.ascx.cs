/*
 * A user control that shows an SMTP service's outgoing message queue length and lets the user
 * refresh it or empty the queue. It also exposes the return-message, HELO and TLS settings, which
 * are bound directly to its text boxes and check box. The SmtpsID setter writes the service id to
 * view state, and every load reads it back, so the host must set it before the first request. The
 * queue count and deletions go through Mcsp calls on connections built from
 * GlobalConfig.ConnString.
 */
using System;
using System.Data;
using System.Data.SqlClient;
using System.Web.UI.WebControls;
using TORVINIA.MailCarrier.StgBase;

public class MailServer_SenderQueue : System.Web.UI.UserControl
{
    private Guid _smtpsId;

    protected Localize Localize1;
    protected System.Web.UI.WebControls.Image Image1;
    protected Localize Localize2;
    protected Localize Localize3;
    protected Localize Localize4;
    protected Label MsgCountLabel;
    protected Telerik.Web.UI.RadButton RefreshButton;
    protected Telerik.Web.UI.RadButton DeleteButton;
    protected Localize Localize5;
    protected System.Web.UI.WebControls.Image Image2;
    protected Localize Localize6;
    protected Localize Localize7;
    protected TextBox RetFromTextBox;
    protected Localize Localize8;
    protected Localize Localize15;
    protected TextBox RetSubjectTextBox;
    protected Localize Localize9;
    protected Localize Localize10;
    protected Localize Localize11;
    protected TextBox RetMsgTextBox;
    protected Localize Localize12;
    protected Localize Localize13;
    protected TextBox HeloTextBox;
    protected Localize Localize14;
    protected CheckBox TlsCheckBox;
    protected Telerik.Web.UI.RadAjaxManager RadAjaxManager1;

    public Guid SmtpsID
    {
        set
        {
            _smtpsId = value;
            // Keeping the id in view state lets postback handlers, which run on a new control
            // instance, still know which service to act on.
            this.ViewState["SmtpsID"] = _smtpsId;
        }
    }

    public String ReturnFromName
    {
        get { return RetFromTextBox.Text; }
        set { RetFromTextBox.Text = value; }
    }

    public String ReturnSubject
    {
        get { return RetSubjectTextBox.Text; }
        set { RetSubjectTextBox.Text = value; }
    }

    public String ReturnMsg
    {
        get { return RetMsgTextBox.Text; }
        set { RetMsgTextBox.Text = value; }
    }

    public String HeloDomain
    {
        get { return HeloTextBox.Text; }
        set { HeloTextBox.Text = value; }
    }

    public Boolean UseTLS
    {
        get { return TlsCheckBox.Checked; }
        set { TlsCheckBox.Checked = value; }
    }

    protected void Page_Load(object sender, EventArgs e)
    {
        _smtpsId = (Guid) this.ViewState["SmtpsID"];

        if (!IsPostBack)
        {
            LoadMsgQueueLength();

            // The TLS option stays disabled when the database schema version is below 740.
            if (GlobalConfig.SchemaVersion < 740)
                TlsCheckBox.Enabled = false;
        }
    }

    protected void RefreshButton_Click(object sender, EventArgs e)
    {
        LoadMsgQueueLength();
    }

    protected void DeleteButton_Click(object sender, EventArgs e)
    {
        SqlConnection sconn = new SqlConnection(GlobalConfig.ConnString);

        bool isRunning = true;
        // Each pass fetches a batch of queued messages and deletes each one by its sq_msgid. The
        // loop repeats until the select returns no rows, so the whole queue is emptied one batch
        // at a time.
        while (isRunning)
        {
            DataSet ds = Mcsp.McSmtpsMsgQueueSelectTop2(sconn, _smtpsId);

            if (ds.Tables[0].Rows.Count > 0)
            {
                try
                {
                    // The connection is opened only for the deletes and is closed in finally, even
                    // if a delete throws.
                    sconn.Open();
                    foreach (DataRow dr in ds.Tables[0].Rows)
                    {
                        Guid msgID = (Guid) dr["sq_msgid"];
                        Mcsp.McSmtpsMsgQueueDelete(sconn, msgID);
                    }
                }
                finally
                {
                    sconn.Close();
                }
            }
            else
                isRunning = false;
        }

        // Reloading the count makes the label show the emptied queue.
        LoadMsgQueueLength();
    }

    protected void LoadMsgQueueLength()
    {
        SqlConnection sconn = new SqlConnection(GlobalConfig.ConnString);

        try
        {
            sconn.Open();
            int length = Mcsp.McSmtpsMsgQueueSelectLength(sconn, _smtpsId);
            MsgCountLabel.Text = length.ToString();
        }
        finally
        {
            sconn.Close();
        }
    }
}
