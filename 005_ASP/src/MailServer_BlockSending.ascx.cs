/*
 * A user control for editing outbound-sending blocks. It holds two checkboxes that map to bits of
 * an integer flag, a list of domains, and three text fields for a return message. The host page
 * sets EtcFlag, DomainList and the Return* properties into backing fields, and on the first
 * request Page_Load copies those fields into the controls. Every getter reads the controls, not
 * the fields, so it returns what the user edited. Setter values only show up if they are assigned
 * before this control's Page_Load runs on a non-postback request.
 */
using System;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;
using System.Data.SqlClient;
using TORVINIA.MailCarrier.StgBase;
using static TORVINIA.MailCarrier.StgBase.Mcsp;
using Telerik.Web.UI;

public partial class MailServer_BlockSending : System.Web.UI.UserControl
{
    /// <summary>
    /// Holds the incoming semicolon-separated list until Page_Load splits it into the list box. The
    /// getter overwrites it with the list box contents.
    /// </summary>
    private string _domainList = "";

    private int _etcFlag;
    private string _retFromName = "";
    private string _retSubject = "";
    private string _retMsg = "";

    /// <summary>
    /// This control reads and writes only bits 0x04 and 0x08. Any other bits passed to the setter
    /// are not kept, because the getter starts again from 0.
    /// </summary>
    [Flags]
    private enum EnumEtcFlag
    {
        BlockSending = 0x04,         // 외부 발신 차단
        BlockSendingAttach = 0x08,   // 첨부 메일 차단
    }

    public int EtcFlag
    {
        get
        {
            // Rebuilt from the checkboxes on every read. With both boxes checked, 0x04 | 0x08
            // gives 12.
            _etcFlag = 0;
            if (BlockCheckBox.Checked) _etcFlag |= (int)(EnumEtcFlag.BlockSending);
            if (AttachCheckBox.Checked) _etcFlag |= (int)(EnumEtcFlag.BlockSendingAttach);
            return _etcFlag;
        }
        set
        {
            _etcFlag = value;
        }
    }

    public string DomainList
    {
        get
        {
            // Joins the list items with ';' and puts no separator before the first one. Items
            // a.com and b.org give "a.com;b.org"; an empty list gives "".
            _domainList = "";
            foreach (ListItem item in DomainListBox.Items)
            {
                if (_domainList != "") _domainList += ";";
                _domainList += item.Text;
            }
            return _domainList;
        }
        set
        {
            _domainList = value;
        }
    }

    public string ReturnFromName
    {
        // The getter reads the text box, while the setter only stores the value for Page_Load to
        // copy into the text box on the first request.
        get { return RetFromTextBox.Text; }
        set { _retFromName = value; }
    }

    public string ReturnSubject
    {
        get { return RetSubjectTextBox.Text; }
        set { _retSubject = value; }
    }

    public string ReturnMsg
    {
        get { return RetMsgTextBox.Text; }
        set { _retMsg = value; }
    }

    protected System.Web.Profile.DefaultProfile Profile { get { return (System.Web.Profile.DefaultProfile)this.Context.Profile; } }
    protected ASP.global_asax ApplicationInstance { get { return (ASP.global_asax)this.Context.ApplicationInstance; } }

    protected void Page_PreRender(object sender, EventArgs e)
    {
        // Makes the Add button refresh the domain text box and list box through AJAX, and the Del
        // button refresh the list box. GetCurrent needs a RadAjaxManager on the page.
        RadAjaxManager ajax = RadAjaxManager.GetCurrent(this.Page);
        ajax.AjaxSettings.AddAjaxSetting(AddButton, DomainTextBox);
        ajax.AjaxSettings.AddAjaxSetting(AddButton, DomainListBox);
        ajax.AjaxSettings.AddAjaxSetting(DelButton, DomainListBox);
    }

    protected void Page_Load(object sender, EventArgs e)
    {
        if (!IsPostBack)
        {
            BlockCheckBox.Checked = (_etcFlag & (int)EnumEtcFlag.BlockSending) > 0;
            AttachCheckBox.Checked = (_etcFlag & (int)EnumEtcFlag.BlockSendingAttach) > 0;

            // 도메인 분리하여 리스트박스에 추가
            string[] items = _domainList.Split(';');
            // Splitting "a.com; ;b.org" gives three parts. Trimming turns the middle one into "",
            // so only two items are added.
            foreach (string item in items)
            {
                string i = item.Trim();
                if (i != "") DomainListBox.Items.Add(new ListItem(i));
            }

            RetFromTextBox.Text = _retFromName;
            RetSubjectTextBox.Text = _retSubject;
            RetMsgTextBox.Text = _retMsg;
        }
    }

    protected void AddButton_Click(object sender, EventArgs e)
    {
        // Input is lowercased, but items loaded in Page_Load keep their case, so the duplicate
        // test against those items is case-sensitive.
        string domain = DomainTextBox.Text.Trim().ToLower();
        // The only format check is for a dot. "example.com" is added, while "localhost" is ignored
        // and left in the text box.
        if (domain.IndexOf('.') != -1) // 도메인 형식이면
        {
            bool dup = false;
            foreach (ListItem item in DomainListBox.Items)
                if (domain == item.Text) { dup = true; break; }    // 같은 아이템이 있는지 체크

            if (dup == false)
            {
                // The text box is cleared only when an item is added, so a duplicate stays visible
                // for the user to change.
                DomainListBox.Items.Add(new ListItem(domain));
                DomainTextBox.Text = "";
            }
        }
    }
    protected void DelButton_Click(object sender, EventArgs e)
    {
        // With nothing selected SelectedIndex is -1, and the click does nothing.
        if (DomainListBox.SelectedIndex != -1)
            DomainListBox.Items.RemoveAt(DomainListBox.SelectedIndex);

    }
}
