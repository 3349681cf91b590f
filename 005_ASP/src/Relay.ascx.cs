/*
 * Edits relay access settings: a radio pair picks allow or deny mode, and two list boxes hold
 * exception entries. Callers set RelayType, AllowIps and DenyIps before the first load. Page_Load
 * turns those values into the radio state and into list items through AddIpList. Ajax requests
 * append items, RemoveButton drops the selected one, and the getters read the current controls
 * back into strings. The stored fields matter only on the first request; after that the values
 * come from the controls.
 */
using System;
using System.Web;
using System.Web.Security;
using System.Web.Profile;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;
using TORVINIA.MailCarrier.StgBase;
using Telerik.Web.UI;
using ASP;

public partial class MailServer_Relay : System.Web.UI.UserControl
{
    #region AccessType
    private enum AccessType
    {
        AllowRelay = 0,
        DenyRelay = 1
    }
    #endregion

    #region HelperProperties
    protected new DefaultProfile Profile
    {
        get { return (DefaultProfile)Context.Profile; }
    }

    protected new global_asax ApplicationInstance
    {
        get { return (global_asax)Context.ApplicationInstance; }
    }
    #endregion

    #region Public Field
    private int _relayType;
    private string _allowIps = "";
    private string _denyIps = "";

    public int RelayType
    {
        get 
        {
            // Reads the radio button rather than _relayType, so a value set by a caller only seeds
            // the first render.
            return (AllowButton.Checked ? (int)AccessType.AllowRelay : (int)AccessType.DenyRelay); 
        }
        set 
        {
            _relayType = value;
        }
    }

    public string AllowIps
    {
        get 
        {
            // Rebuilt from DenyExListBox on every read, with each value followed by ';'. For
            // example, items "a1" and "c1,2" give "a1;c1,2;". Page_Load fills DenyExListBox from
            // _allowIps, so the string round-trips.
            _allowIps = "";
            foreach (ListItem li in DenyExListBox.Items)
                _allowIps += li.Value + ";";

            return _allowIps; 
        }
        set 
        { 
            _allowIps = value; 
        }
    }

    public string DenyIps
    {
        get 
        {
            _denyIps = "";
            // Rebuilt from AllowExListBox, the list that Page_Load fills from _denyIps, in the
            // same "value;" form.
            foreach (ListItem li in AllowExListBox.Items)
                _denyIps += li.Value + ";";

            return _denyIps;
        }
        set 
        { 
            _denyIps = value; 
        }
    }
    #endregion

    // --------------------------------------------------------------------

    #region Page_PreRender
    protected void Page_PreRender(object sender, EventArgs e)
    {
        // Tells the page's RadAjaxManager which controls to refresh, so Ajax additions and
        // removals redraw both lists.
        RadAjaxManager ajaxManager = RadAjaxManager.GetCurrent(Page);

        // 아이프 추가리스트 박스의 변경을 감지하여 자동으로 갱신
        ajaxManager.AjaxSettings.AddAjaxSetting(ajaxManager, AllowExListBox);
        ajaxManager.AjaxSettings.AddAjaxSetting(ajaxManager, DenyExListBox);

        // 아이템 삭제 버튼 클릭시에는 갱신 요청
        ajaxManager.AjaxSettings.AddAjaxSetting(RemoveButton, AllowExListBox);
        ajaxManager.AjaxSettings.AddAjaxSetting(RemoveButton, DenyExListBox);
    }
    #endregion

    #region AjaxManager_AjaxRequest (UpdateControls and DataBind)
    protected void AjaxManager_AjaxRequest(object sender, AjaxRequestEventArgs e)
    {
        // The argument is read as "list|caption|value". A first part of "0" picks AllowExListBox
        // and anything else picks DenyExListBox. A message without exactly three parts is ignored.
        string[] args = e.Argument.Split('|');
        if (args.Length == 3)
        {
            ListBox listBox = (args[0] == "0") ? AllowExListBox : DenyExListBox;
            listBox.Items.Add(new ListItem(args[1], args[2]));
        }
    }
    #endregion

    #region Page_Load
    protected void Page_Load(object sender, EventArgs e)
    {
        AllowButton.Attributes["onclick"] = "javascript:Relay_AllowButtonClick()";
        DenyButton.Attributes["onclick"] = "javascript:Relay_DenyButtonClick()";

        // Runs only on the first request. On postbacks, the radio state and list items come from
        // the controls themselves, so setting the properties later has no effect on them.
        if (!IsPostBack)
        {
            if (_relayType == (int)AccessType.AllowRelay)
                AllowButton.Checked = true;
            else
                DenyButton.Checked = true;

            AddIpList(AllowExListBox, _denyIps);
            AddIpList(DenyExListBox, _allowIps);
        }
    }
    #endregion

    #region RadAjaxManager1_AjaxRequest
    protected void RadAjaxManager1_AjaxRequest(object sender, AjaxRequestEventArgs e)
    {
        // Same parsing as AjaxManager_AjaxRequest: "list|caption|value", where "0" selects
        // AllowExListBox.
        string[] args = e.Argument.Split('|');
        if (args.Length == 3)
        {
            ListBox listBox = (args[0] == "0") ? AllowExListBox : DenyExListBox;
            listBox.Items.Add(new ListItem(args[1], args[2]));
        }
    }
    #endregion

    #region RemoveButton_Click
    protected void RemoveButton_Click(object sender, EventArgs e)
    {
        // Removes from the list tied to the mode that is currently checked; with no selection,
        // nothing happens.
        ListBox listBox = AllowButton.Checked ? AllowExListBox : DenyExListBox;
        if (listBox.SelectedIndex != -1)
            listBox.Items.RemoveAt(listBox.SelectedIndex);
    }
    #endregion

    // --------------------------------------------------------------------

    #region AddIpList
    protected static void AddIpList(ListBox listBox, string excludeIps)
    {
        // Empty pieces, such as the one after a trailing ';', are skipped. Entries whose first
        // letter is not a, b or c are dropped.
        string[] ips = excludeIps.Split(';');
        foreach (string ip in ips)
        {
            if (ip == "") 
                continue;

            string caption;
            string[] ipSplited;

            switch (ip[0])
            {
                case 'a':
                    // The value keeps the prefix letter, so the getters return the entry
                    // unchanged; only the caption drops it.
                    listBox.Items.Add(new ListItem(ip.Substring(1), ip));
                    break;
                case 'b':
                    // For example, "b1,2" shows as "1(2)". An entry without a comma makes
                    // ipSplited[1] throw IndexOutOfRangeException.
                    ipSplited = ip.Substring(1).Split(',');
                    caption = string.Format("{0}({1})", ipSplited[0], ipSplited[1]);

                    listBox.Items.Add(new ListItem(caption, ip));
                    break;
                case 'c':
                    ipSplited = ip.Substring(1).Split(',');
                    // For example, "c1,2" shows as "1~2".
                    caption = string.Format("{0}~{1}", ipSplited[0], ipSplited[1]);

                    listBox.Items.Add(new ListItem(caption, ip));
                    break;
            }
        }
    }
    #endregion
}
