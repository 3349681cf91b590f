using System;
using System.Data;
using System.Data.SqlClient;
using System.Web.UI;
using System.Web.UI.WebControls;
using TORVINIA.Mailer.StgBase;

// The parts of a campaign's send options page (Campaign/Send/SendOptions.aspx and the relay one),
// each a user control in web/Campaign/Control/ whose values the page reads and sets.

/// <summary>The campaign's name and description, read from the campaign once it is given.</summary>
public class Campaign_Control_CampaignConfig : UserControl
{
    protected TextBox NameTextBox;
    protected TextBox DescTextBox;

    public Guid Campaign
    {
        set
        {
            using (SqlConnection conn = new SqlConnection(GlobalConfig.ConnString))
            {
                DataRow row = Tmsp.CampaignSelectById(conn, value).Tables[0].Rows[0];
                NameTextBox.Text = row["c_name"] as string;
                DescTextBox.Text = row["c_name_desc"] as string;
            }
        }
    }

    public string Name { get { return NameTextBox.Text; } }

    public string Description { get { return DescTextBox.Text; } }
}

/// <summary>The domain the sender gives in HELO.</summary>
public class Campaign_Control_HeloDomain : UserControl
{
    protected TextBox NameTextBox;

    public string Name
    {
        get { return NameTextBox.Text; }
        set { NameTextBox.Text = value; }
    }
}

/// <summary>How often a message is tried and how many minutes apart.</summary>
public class Campaign_Control_Retry : UserControl
{
    protected TextBox MaxSendTextBox;
    protected TextBox RetryIntervalTextBox;

    public int MaxSend
    {
        get { return int.Parse(MaxSendTextBox.Text); }
        set { MaxSendTextBox.Text = value.ToString(); }
    }

    public int RetryInterval
    {
        get { return int.Parse(RetryIntervalTextBox.Text); }
        set { RetryIntervalTextBox.Text = value.ToString(); }
    }
}

/// <summary>An outbound (smart host) server to send through; the password is not shown again.</summary>
public class Campaign_Control_Outbound : UserControl
{
    protected CheckBox ApplyCheckBox;
    protected TextBox ServerTextBox;
    protected TextBox PortTextBox;
    protected TextBox AuthIdTextBox;
    protected TextBox PasswordTextBox;

    public bool Apply
    {
        get { return ApplyCheckBox.Checked; }
        set { ApplyCheckBox.Checked = value; }
    }

    public string Server
    {
        get { return ServerTextBox.Text; }
        set { ServerTextBox.Text = value; }
    }

    public int Port
    {
        get { return int.Parse(PortTextBox.Text); }
        set { PortTextBox.Text = value.ToString(); }
    }

    public string AuthId
    {
        get { return AuthIdTextBox.Text; }
        set { AuthIdTextBox.Text = value; }
    }

    public string Password
    {
        get { return PasswordTextBox.Text; }
        set { PasswordTextBox.Text = value; }
    }
}

/// <summary>Whether the messages are signed, and with which of the DKIM keys.</summary>
public class Campaign_Control_Dkim : UserControl
{
    protected CheckBox ApplyCheckBox;
    protected DropDownList DkimList;

    protected void Page_Load(object sender, EventArgs e)
    {
        if (DkimList.Items.Count == 0)
            LoadDkimList();
    }

    private void LoadDkimList()
    {
        DkimList.Items.Add(new ListItem("-", Guid.Empty.ToString()));
        using (SqlConnection conn = new SqlConnection(GlobalConfig.ConnString))
        {
            foreach (DataRow row in Tmsp.DkimOptionSelectAll(conn).Tables[0].Rows)
                DkimList.Items.Add(new ListItem(string.Format("{0}._domainkey.{1}", row["dk_selector"], row["dk_domain"]), row["dk_id"].ToString()));
        }
    }

    public bool Apply
    {
        get { return ApplyCheckBox.Checked; }
        set { ApplyCheckBox.Checked = value; }
    }

    public Guid DkimID
    {
        get { return new Guid(DkimList.SelectedValue); }
        set
        {
            if (DkimList.Items.Count == 0)
                LoadDkimList();
            DkimList.SelectedValue = value.ToString();
        }
    }
}

/// <summary>The other options; keeping the send log is a relay campaign's choice only.</summary>
public class Campaign_Control_Etc : UserControl
{
    protected CheckBox DomainConnCheckBox;
    protected CheckBox DomainTimeoutCheckBox;
    protected CheckBox SaveSendLogCheckBox;
    protected CheckBox UseMultiSendCheckBox;

    public Tmsp.CampaignType CampaignType
    {
        set { SaveSendLogCheckBox.Visible = value == Tmsp.CampaignType.Relay; }
    }

    public bool DomainConn
    {
        get { return DomainConnCheckBox.Checked; }
        set { DomainConnCheckBox.Checked = value; }
    }

    public bool DomainTimeout
    {
        get { return DomainTimeoutCheckBox.Checked; }
        set { DomainTimeoutCheckBox.Checked = value; }
    }

    public bool SaveSendLog
    {
        get { return SaveSendLogCheckBox.Checked; }
        set { SaveSendLogCheckBox.Checked = value; }
    }

    public bool UseMultiSend
    {
        get { return UseMultiSendCheckBox.Checked; }
        set { UseMultiSendCheckBox.Checked = value; }
    }
}
