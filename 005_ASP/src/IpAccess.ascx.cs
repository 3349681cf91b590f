/*
 * Edits an IP access rule: a default of allowing or denying all access, plus an exception list for
 * each default. The host sets ListenType, AllowIps and DenyIps before the first Page_Load, which
 * selects the matching radio button and fills both lists through AddIpList; afterwards the getters
 * read back from the controls. AllowIps pairs with DenyExListBox and DenyIps with AllowExListBox,
 * both when filling and when reading, so the values round-trip. AJAX requests add entries to
 * either list, and RemoveButton deletes from the list of the selected default.
 */
using System;
using System.Web.UI;
using System.Web.UI.WebControls;
using Telerik.Web.UI;
using TORVINIA.MailCarrier.StgBase;

public partial class MailServer_IpAccess : System.Web.UI.UserControl
{
    /// <summary>
    /// Only read on the first Page_Load: 0 (AllowAllAccess) checks AllowButton, and any other value
    /// checks DenyButton.
    /// </summary>
    private int _listenType;
    private string _allowIps = "";
    private string _denyIps = "";

    enum AccessType
    {
        AllowAllAccess,
        DenyAllAccess
    };

    public int ListenType
    {
        get { return (AllowButton.Checked ? (int)AccessType.AllowAllAccess : (int)AccessType.DenyAllAccess); }
        set { _listenType = value; }
    }

    public string AllowIps
    {
        get
        {
            _allowIps = "";
            // The items keep their type-prefixed values, so the result is the same ';'-terminated
            // format AddIpList parses.
            foreach (ListItem item in DenyExListBox.Items)
                _allowIps = _allowIps + item.Value + ";";
            return _allowIps;
        }
        set { _allowIps = value; }
    }

    public string DenyIps
    {
        get
        {
            _denyIps = "";
            foreach (ListItem item in AllowExListBox.Items)
                _denyIps = _denyIps + item.Value + ";";
            return _denyIps;
        }
        set { _denyIps = value; }
    }


    protected void Page_PreRender(object sender, EventArgs e)
    {
        RadAjaxManager ajaxManager = RadAjaxManager.GetCurrent(this.Page);
        ajaxManager.AjaxSettings.AddAjaxSetting(ajaxManager, AllowExListBox);
        ajaxManager.AjaxSettings.AddAjaxSetting(ajaxManager, DenyExListBox);

        ajaxManager.AjaxSettings.AddAjaxSetting(RemoveButton, AllowExListBox);
        ajaxManager.AjaxSettings.AddAjaxSetting(RemoveButton, DenyExListBox);
    }

    protected void Page_Load(object sender, EventArgs e)
    {
        AllowButton.Attributes["onclick"] = "javascript:AllowButtonClick()";
        DenyButton.Attributes["onclick"] = "javascript:DenyButtonClick()";

        if (!IsPostBack)
        {
            if (_listenType == (int)AccessType.AllowAllAccess)
                AllowButton.Checked = true;
            else
                DenyButton.Checked = true;

            AddIpList(AllowExListBox, _denyIps);
            AddIpList(DenyExListBox, _allowIps);
        }
    }

    protected void RadAjaxManager1_AjaxRequest(object sender, AjaxRequestEventArgs e)
    {
        // The argument is list|text|value; list "0" targets AllowExListBox and any other value
        // DenyExListBox. An argument without exactly three fields adds nothing.
        string[] opts = e.Argument.Split('|');
        if (opts.Length == 3)
        {
            ListBox listBox = (opts[0] == "0") ? AllowExListBox : DenyExListBox;
            listBox.Items.Add(new ListItem(opts[1], opts[2]));
        }
    }

    protected void RemoveButton_Click(object sender, EventArgs e)
    {
        // Removes only from the list matching the selected default, even when an item is selected
        // in the other list.
        ListBox curList = AllowButton.Checked ? AllowExListBox : DenyExListBox;
        if (curList.SelectedIndex != -1)
            curList.Items.RemoveAt(curList.SelectedIndex);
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
