/*
 * Edits an IP access policy made of a default allow-all or deny-all mode plus two exception lists.
 * A parent stores the mode and semicolon-separated encoded lists through the setters. On the first
 * request Page_Load turns them into radio state and listbox items, and afterwards the getters
 * rebuild the strings from the listboxes. Entries are added through a Telerik ajax request and
 * removed with RemoveButton.
 */
using System;
using System.Web.UI.WebControls;
using Telerik.Web.UI;

public partial class System_Control_IpAccess : System.Web.UI.UserControl
{
    //ListenType = 0; AllowAllAccess
    //ListenType = 1; DenyAllAccess
    enum AccessType
    {
        AllowAllAccess = 0,
        DenyAllAccess = 1
    }

    private int _listenType;
    public int ListenType
    {
        get
        {
            // Returns 0 when AllowButton is checked and 1 otherwise, ignoring the stored value.
            if (AllowButton.Checked)
                return (int)AccessType.AllowAllAccess;
            else
                return (int)AccessType.DenyAllAccess;
        }

        set
        {
            _listenType = value;
        }
    }

    private string _allowIPs = "";
    public string AllowIPs
    {
        get
        {
            // Rebuilds the string from DenyExListBox on each read, adding a trailing ";" after
            // every item value; an empty list gives "".
            _allowIPs = "";
            foreach (ListItem li in DenyExListBox.Items)
                _allowIPs += (li.Value + ";");

            return _allowIPs;
        }

        set
        {
            _allowIPs = value;
        }
    }

    private string _denyIPs = "";
    public string DenyIPs
    {
        get
        {
            _denyIPs = "";
            // Reads AllowExListBox, the list that Page_Load fills from _denyIPs, so a value set
            // and then read back comes out the same.
            foreach (ListItem li in AllowExListBox.Items)
                _denyIPs += (li.Value + ";");

            return _denyIPs;
        }

        set
        {
            _denyIPs = value;
        }
    }

    protected void Page_Load(object sender, EventArgs e)
    {
        if (!IsPostBack)
        {
            if (_listenType == (int)AccessType.AllowAllAccess)
                AllowButton.Checked = true;
            else
                DenyButton.Checked = true;

            // The pairing is crosswise, matching the getters: AllowExListBox shows the deny string
            // and DenyExListBox shows the allow string.
            AddIpList(AllowExListBox, _denyIPs);
            AddIpList(DenyExListBox, _allowIPs);

            AllowButton.Attributes["onclick"] = "AllowButtonClick();";
            DenyButton.Attributes["onclick"] = "DenyButtonClick();";
        }

        RadAjaxManager manager = RadAjaxManager.GetCurrent(this.Page);
        // Event subscriptions are not kept across postbacks, so this one is repeated on every
        // request.
        manager.AjaxRequest += new RadAjaxControl.AjaxRequestDelegate(RadAjaxManagerProxy1_AjaxRequest);
    }

    /// <summary>
    /// 예외 IP 목록을 리스트박스에 추가
    /// </summary>
    private void AddIpList(ListBox listBox, string excludeIps)
    {
        // The first character of each entry picks its display format, and the item value keeps the
        // whole encoded entry so the getters return it unchanged. Empty pieces from the trailing
        // ";" and unknown prefixes are skipped.
        string[] items = excludeIps.Split(';');
        foreach (string ipItem in items)
            if (ipItem != "")
                switch (ipItem[0])
                {
                    case 'a':
                        {
                            listBox.Items.Add(new ListItem(ipItem.Substring(1), ipItem));
                        }
                        break;

                    case 'b':
                        {
                            string[] ipArray = ipItem.Substring(1).Split(',');
                            // Expects a comma inside the entry: "bX,Y" is shown as "X(Y)".
                            string ip = string.Format("{0}({1})", ipArray[0], ipArray[1]);
                            listBox.Items.Add(new ListItem(ip, ipItem));
                        }
                        break;

                    case 'c':
                        {
                            string[] ipArray = ipItem.Substring(1).Split(',');
                            // "cX,Y" is shown as "X~Y".
                            string ip = string.Format("{0}~{1}", ipArray[0], ipArray[1]);
                            listBox.Items.Add(new ListItem(ip, ipItem));
                        }
                        break;
                }
    }

    protected void RadAjaxManagerProxy1_AjaxRequest(object sender, AjaxRequestEventArgs e)
    {
        // Expects "list|text|value"; a list of "0" targets AllowExListBox and any other value
        // targets DenyExListBox. Arguments that do not have exactly three parts are ignored.
        string[] csvArray = e.Argument.Split('|');
        if (csvArray.Length == 3)
        {
            ListBox lb = csvArray[0] == "0" ? AllowExListBox : DenyExListBox;
            lb.Items.Add(new ListItem(csvArray[1], csvArray[2]));
        }
    }

    protected void RemoveButton_Click(object sender, EventArgs e)
    {
        // Removes an item from the list tied to the checked radio, and only when an item is
        // selected.
        ListBox lb = AllowButton.Checked ? AllowExListBox : DenyExListBox;
        if (lb.SelectedIndex != -1)
            lb.Items.RemoveAt(lb.SelectedIndex);

        RadAjaxManager manager = RadAjaxManager.GetCurrent(this.Page);
        // Queues the same client function that the checked radio's onclick calls, to run after the
        // ajax response.
        manager.ResponseScripts.Add(AllowButton.Checked ? "AllowButtonClick();" : "DenyButtonClick();");
    }
}
