/*
 * Edits one shared address book for a domain. The query string says whether the book is new, which
 * book and domain it concerns, and which list page to return to. Page_Load checks access and fills
 * the form on the first request, and ApplyButton_Click repeats the check before creating or
 * updating. Both writes put the book row and its access entries in one transaction, then write an
 * admin log entry after commit and call SyncLdap, which compares the LDAP checkbox with the value
 * kept in view state at load time. The schema version picks the insert and update overloads and
 * decides whether the display order field is active.
 */
using System;
using System.Data;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Data.SqlClient;
using System.Globalization;
using System.Threading;
using TORVINIA.MailCarrier.StgBase;
using TORVINIA.MailCarrier.AuxLib;

public partial class Domain_Addrbook_AddrbookConfig : System.Web.UI.Page, System.Web.SessionState.IRequiresSessionState
{
    private bool _new;
    private Guid _addrbookId;
    private Guid _domainId;
    /// <summary>
    /// Kept as a string and passed unchanged into the list page's query string; it defaults to "0".
    /// </summary>
    private string _page;

    /// <summary>
    /// Takes formatting and resource lookups from the signed-in admin's UI language before controls
    /// are built. CreateSpecificCulture turns a neutral name into a specific culture for
    /// formatting, while the UI culture uses the name as given.
    /// </summary>
    protected override void InitializeCulture()
    {
        string uiLanguage = WebUser.CurrentUser.UiLanguage;
        Thread.CurrentThread.CurrentCulture = CultureInfo.CreateSpecificCulture(uiLanguage);
        Thread.CurrentThread.CurrentUICulture = new CultureInfo(uiLanguage);
        base.InitializeCulture();
    }

    protected void Page_Load(object sender, EventArgs e)
    {
        // _new is true only for the exact text "true". All four values are read again from the
        // query string on every request, postbacks included, so the Apply handler works on the
        // same ids the form was loaded with.
        _new = WebParam.GetStrParamValue("new") == "true";
        _addrbookId = WebParam.GetGuidParamValue("id");
        _domainId = WebParam.GetGuidParamValue("domain");
        _page = WebParam.GetStrParamValue("page", "0");
        
        if (!IsPostBack)
        {
            WebUser.AdminInfo adminInfo = WebUser.CurrentUser;
            // && binds tighter than ||. A domain admin is blocked when the page's domain is not
            // theirs, or when an existing book is owned by another domain. Other group types pass.
            // Blocking only disables Apply and leaves the form empty.
            if (adminInfo.GroupType == Mcsp.AccessGroupType.DomainAdmin &&
                (adminInfo.DmId != _domainId || !_new && adminInfo.DmId != AddrbookOwnerId()))
            {
                ApplyButton.Enabled = false;
                return;
            }
            
            // Set before loading, so a new book, or an id with no row, counts as not synced.
            // LoadAddrbookConfig overwrites it with the stored flag.
            ViewState["prevSyncLdap"] = false;

            if (_new)
            {
                SetNewAddrbookConfig();
            }
            else
            {
                LoadAddrbookConfig();
            }
        }
    }
    
    protected void ApplyButton_Click(object sender, EventArgs e)
    {
        WebUser.AdminInfo adminInfo = WebUser.CurrentUser;
        // The same check runs on the postback, against the ids read from this request's query
        // string.
        if (adminInfo.GroupType == Mcsp.AccessGroupType.DomainAdmin &&
            (adminInfo.DmId != _domainId || !_new && adminInfo.DmId != AddrbookOwnerId()))
        {
            ApplyButton.Enabled = false;
            return;
        }

        if (_new)
        {
            CreateAddrbookConfig();
        }
        else
        {
            UpdateAddrbookConfig();
        }
    }
    
    protected void GoListButton_Click(object sender, EventArgs e)
    {
        GotoListPage();
    }
    
    /// <summary>The domain that holds the address book the query names.</summary>
    private Guid AddrbookOwnerId()
    {
        // Reads the book by _addrbookId and takes its ab_ownerId column. Only the access checks
        // for an existing book call it.
        return WebUtil.GetOwnerId(Mcsp.McRsAddressBookSelectById(new SqlConnection(GlobalConfig.ConnString), _addrbookId), "ab_ownerId");
    }

    private void SetNewAddrbookConfig()
    {
        // Presets the access editor for a book that has no resource id yet: default flag 1, the
        // flag definitions from resources, and entries for the domain admin and subdomain groups
        // with flag values 25 and 9.
        ResAccess.DomainId = _domainId;
        ResAccess.DefaultAccessFlag = 1;
        ResAccess.AccessFlagXml = Resources.McRes.AddrbookAccessFlag;
        ResAccess.AddAccessGroup(Mcsp.AccessGroupType.DomainAdmin, 25);
        ResAccess.AddAccessGroup(Mcsp.AccessGroupType.SubDomain, 9);

        // Below schema version 715 the display order is not stored, so its field is disabled.
        if (GlobalConfig.SchemaVersion < 715)
            ShowOrder.Enabled = false;
    }
	
	private void LoadAddrbookConfig()
    {
        ResAccess.DomainId = _domainId;
        ResAccess.ResourceId = _addrbookId;
        ResAccess.DefaultAccessFlag = 1;
        ResAccess.AccessFlagXml = Resources.McRes.AddrbookAccessFlag;

        SqlConnection cnn = new SqlConnection(GlobalConfig.ConnString);
        DataSet dataSet = Mcsp.McRsAddressBookSelectById(cnn, _addrbookId);
        // If the id matches no row, the fields stay blank and the LDAP checkbox stays unchecked.
        if (dataSet.Tables[0].Rows.Count > 0)
        {
            DataRow dr = dataSet.Tables[0].Rows[0];
            IDLabel.Text = _addrbookId.ToString();
            NameTextBox.Text = (string) dr["ab_name"];
            DescTextBox.Text = (string) dr["ab_desc"];
            if (GlobalConfig.SchemaVersion >= 715)
                ShowOrder.Text = dr["ab_order"].ToString();
            else
                ShowOrder.Enabled = false;
            
            // A null ab_flag reads as 0. The checkbox is ticked when the SyncLdap bit is set,
            // whatever other bits the value holds.
            Mcsp.RsAddressBookFlag abFlag = (Mcsp.RsAddressBookFlag) McspUtil.IsNull(dr["ab_flag"], 0);
            LdapCheckBox.Checked = ((int)abFlag & (int)Mcsp.RsAddressBookFlag.SyncLdap) > 0;
            // Records the stored state so that SyncLdap can tell after saving whether the checkbox
            // changed.
            ViewState["prevSyncLdap"] = LdapCheckBox.Checked;
        }
    }

    private void CreateAddrbookConfig()
    {
        SqlConnection cnn = new SqlConnection(GlobalConfig.ConnString);
        SqlTransaction tran = null;
        bool committed = false;
        try
        {
            cnn.Open();
            tran = cnn.BeginTransaction();

            Guid resId;
    		// There are three schema ranges. Up to 700 the insert takes no flag, 715 and up also
    		// takes the display order, and 701 to 714 takes the flag only. int.Parse throws on a
    		// blank or non-numeric order, and the catch turns that into a rollback and an error
    		// message.
    		if (GlobalConfig.SchemaVersion <= 700)
                resId = Mcsp.McRsAddressBookInsert(cnn, tran, _domainId, NameTextBox.Text, DescTextBox.Text, 2);
            else if (GlobalConfig.SchemaVersion >= 715)
            {
                Mcsp.RsAddressBookFlag abFlag = (LdapCheckBox.Checked == true) ? Mcsp.RsAddressBookFlag.SyncLdap : Mcsp.RsAddressBookFlag.None;
                resId = Mcsp.McRsAddressBookInsert(cnn, tran, _domainId, NameTextBox.Text, DescTextBox.Text, 2, (int) abFlag, int.Parse(ShowOrder.Text));
            }
            else
            {
                Mcsp.RsAddressBookFlag abFlag = (LdapCheckBox.Checked == true) ? Mcsp.RsAddressBookFlag.SyncLdap : Mcsp.RsAddressBookFlag.None;
                resId = Mcsp.McRsAddressBookInsert(cnn, tran, _domainId, NameTextBox.Text, DescTextBox.Text, 2, (int) abFlag);
            }

            // The grants use the new id inside the same transaction, so a failed grant rolls back
            // the book as well.
            foreach (ResourceAccess ra in ResAccess.ResourceAccessList)
            {
                if (ra.OwnerType == Mcsp.ResourceAccessType.AccessGroup)
                    Mcsp.McResourceAccessGroupInsert(cnn, tran, ra.OwnerId, resId, ra.AccessFlag);
                else
                    Mcsp.McResourceDomainUserInsert(cnn, tran, ra.OwnerId, resId, ra.AccessFlag);
            }
    		
            tran.Commit();
            committed = true;
            
            // Logging and LDAP sync run after commit. If either throws, committed is already true,
            // so the catch neither rolls back nor shows an error, and the redirect still happens.
            Mcsp.McAdminAccessLogInsert(cnn, null, WebUtil.GetClientIP(), WebUser.CurrentUser.UserId,
                (int) AdminLogType.AdminModified, string.Format("공유 주소록 생성: {0}/{1}({2})",
                NameTextBox.Text, WebUtil.GetDomainName(_domainId), resId));

            SyncLdap(resId, LdapCheckBox.Checked);
        }
        catch (Exception)
        {
            // tran is still null if Open or BeginTransaction threw, so there is nothing to roll
            // back then.
            if (tran != null && !committed) tran.Rollback();
            if (!committed) SetErrorLabel(Resources.ErrorMsg.AddrbookCreateFail);
        }
        finally
        {
            cnn.Close();
        }
        if (committed) GotoListPage();
    }

    private void UpdateAddrbookConfig()
    {
        SqlConnection cnn = new SqlConnection(GlobalConfig.ConnString);
        SqlTransaction tran = null;
        bool committed = false;
        try
        {
            cnn.Open();
            tran = cnn.BeginTransaction();

    		if (GlobalConfig.SchemaVersion <= 700)
                Mcsp.McRsAddressBookUpdate(cnn, tran, _addrbookId, NameTextBox.Text, DescTextBox.Text);
            else if (GlobalConfig.SchemaVersion >= 715)
            {
                Mcsp.RsAddressBookFlag abFlag = (LdapCheckBox.Checked == true) ? Mcsp.RsAddressBookFlag.SyncLdap : Mcsp.RsAddressBookFlag.None;
                Mcsp.McRsAddressBookUpdate(cnn, tran, _addrbookId, NameTextBox.Text, DescTextBox.Text, (int) abFlag, int.Parse(ShowOrder.Text));
            }
            else
            {
                Mcsp.RsAddressBookFlag abFlag = (LdapCheckBox.Checked == true) ? Mcsp.RsAddressBookFlag.SyncLdap : Mcsp.RsAddressBookFlag.None;
                Mcsp.McRsAddressBookUpdate(cnn, tran, _addrbookId, NameTextBox.Text, DescTextBox.Text, (int) abFlag);
            }
			
			// Deletes for removed entries run before the inserts, in the same transaction as the
			// book update.
			foreach (ResourceAccess ra in ResAccess.DeletedResourceAccessList)
            {
                if (ra.OwnerType == Mcsp.ResourceAccessType.AccessGroup)
                    Mcsp.McResourceAccessGroupDelete(cnn, tran, ra.OwnerId, _addrbookId);
                else
                    Mcsp.McResourceDomainUserDelete(cnn, tran, ra.OwnerId, _addrbookId);
            }

            foreach (ResourceAccess ra in ResAccess.ResourceAccessList)
            {
                if (ra.OwnerType == Mcsp.ResourceAccessType.AccessGroup)
                    Mcsp.McResourceAccessGroupInsert(cnn, tran, ra.OwnerId, _addrbookId, ra.AccessFlag);
                else
                    Mcsp.McResourceDomainUserInsert(cnn, tran, ra.OwnerId, _addrbookId, ra.AccessFlag);
            }

            tran.Commit();
            committed = true;

            Mcsp.McAdminAccessLogInsert(cnn, null, WebUtil.GetClientIP(), WebUser.CurrentUser.UserId,
                (int)AdminLogType.AdminModified, string.Format("공유 주소록 수정: {0}/{1}({2})",
                NameTextBox.Text, WebUtil.GetDomainName(_domainId), _addrbookId));

            SyncLdap(_addrbookId, LdapCheckBox.Checked);
        }
        catch (Exception ex)
        {
            // On failure before commit, the error is shown on the label.
            if (tran != null && !committed) tran.Rollback();
            if (!committed) SetErrorLabel(ex.Message);
        }
        finally
        {
            cnn.Close();
        }
        if (committed) GotoListPage();
    }
    
    private void SyncLdap(Guid addrbookId, bool syncLdap)
    {
        // Acts only on a change. Going from unchecked to checked creates the LDAP share, going
        // from checked to unchecked deletes it, and an unchanged value does nothing. The cast
        // relies on Page_Load having stored the value on the first request.
        bool prevSyncLdap = (bool) ViewState["prevSyncLdap"];
        if (prevSyncLdap == false)
        {
            if (syncLdap == true)
            {
                LdapConnector ldapCon = new LdapConnector(GlobalConfig.ConnString, _domainId);
                ldapCon.CreateShareAddressBook(addrbookId);
            }
        }
        else if (prevSyncLdap == true)
        {
            if (syncLdap == false)
            {
                LdapConnector ldapCon = new LdapConnector(GlobalConfig.ConnString, _domainId);
                ldapCon.DeleteShareAddressBook(addrbookId);
            }
        }
    }

    private void GotoListPage()
    {
        // Carries the domain and page back so the list reopens where it was left.
        // Not ended here: the callers redirect from inside a try whose catch (Exception) would take
        // the end of the response for an error and roll back a committed transaction.
        Response.Redirect("AddrbookList.aspx?value=" + _domainId.ToString() + "&page=" + _page, false);
    }
    
    /// <summary>
    /// Shows the message and selects index 0 on both the tab strip and the multipage, so the two
    /// stay in step.
    /// </summary>
    private void SetErrorLabel(string text)
    {
        ErrorLabel.Visible = true;
        ErrorLabel.Text = text;
        RadTabStrip1.SelectedIndex = 0;
        RadMultiPage1.SelectedIndex = 0;
    }
}
