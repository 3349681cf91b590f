/*
 * Edits an intranet setting made of an on/off flag and a list of address entries. The host sets
 * Type and IPs before the first Page_Load, which copies them into the check box and, through
 * AddIpList, into the list box. After that the controls hold the state, and the getters read back
 * from them. AJAX requests append entries and RemoveButton deletes the selected one.
 */
using System;
using System.Web.UI;
using System.Web.UI.WebControls;
using Telerik.Web.UI;

public partial class MailServer_Intranet : System.Web.UI.UserControl
{
    /// <summary>
    /// Holds the incoming list only until the first Page_Load; the IPs getter overwrites it with
    /// the list box contents.
    /// </summary>
    private string _intranetIps = "";
    private IntranetType _intranetType;

    enum IntranetType { NotUse, Use }

    public string Description1
    {
        set { DescLabel1.Text = value; }
    }

    public string Description2
    {
        set { DescLabel2.Text = value; }
    }

    public int Type
    {
        get { return (ApplyCheckBox.Checked ? (int)IntranetType.Use : (int)IntranetType.NotUse); }
        // Only stored for the first Page_Load; the getter reads the check box, so a value set on a
        // postback is not what is read back.
        set { _intranetType = (IntranetType)value; }
    }

    public string IPs
    {
        get
        {
            _intranetIps = "";
            foreach (ListItem item in IntranetListBox.Items)
                _intranetIps = _intranetIps + item.Value + ";";
            return _intranetIps;
        }
        set { _intranetIps = value; }
    }

    protected void Page_PreRender(object sender, EventArgs e)
    {
        RadAjaxManager ajaxManager = RadAjaxManager.GetCurrent(this.Page);
        ajaxManager.AjaxSettings.AddAjaxSetting(ajaxManager, IntranetListBox);
        ajaxManager.AjaxSettings.AddAjaxSetting(RemoveButton, IntranetListBox);
    }

    protected void AjaxManager_AjaxRequest(object sender, AjaxRequestEventArgs e)
    {
        // The argument is x|text|value; the first field is ignored here, and an argument without
        // exactly three fields adds nothing.
        string[] opts = e.Argument.Split('|');
        if (opts.Length == 3)
        {
            IntranetListBox.Items.Add(new ListItem(opts[1], opts[2]));
        }
    }

    protected void Page_Load(object sender, EventArgs e)
    {
        if (!IsPostBack)
        {
            ApplyCheckBox.Checked = (_intranetType == IntranetType.Use);
            AddIpList(IntranetListBox, _intranetIps);
        }
    }

    protected void RadAjaxManager1_AjaxRequest(object sender, AjaxRequestEventArgs e)
    {
        string[] opts = e.Argument.Split('|');
        if (opts.Length == 3)
        {
            IntranetListBox.Items.Add(new ListItem(opts[1], opts[2]));
        }
    }

    protected void RemoveButton_Click(object sender, EventArgs e)
    {
        if (IntranetListBox.SelectedIndex != -1)
            IntranetListBox.Items.RemoveAt(IntranetListBox.SelectedIndex);
    }

    protected static void AddIpList(ListBox listBox, string excludeIps)
    {
        string[] ips = excludeIps.Split(';');
        foreach (string s in ips)
        {
            if (s != "")
            {
                string[] values;
                string str;
                switch (s[0])
                {
                    case 'a':
                        listBox.Items.Add(new ListItem(s.Substring(1), s));
                        break;
                    case 'b':
                        values = s.Substring(1).Split(',');
                        str = string.Format("{0}({1})", values[0], values[1]);
                        listBox.Items.Add(new ListItem(str, s));
                        break;
                    case 'c':
                        values = s.Substring(1).Split(',');
                        str = string.Format("{0}~{1}", values[0], values[1]);
                        listBox.Items.Add(new ListItem(str, s));
                        break;
                }
            }
        }
    }
}
