/*
 * Creates or edits a shared mailbox and its access list. Query parameters choose create or edit
 * mode. The first load fills the form and the ResAccess access-list control. Apply writes the
 * mailbox row and its access entries in one transaction. Page_Load and ApplyButton_Click apply the
 * same rule: a domain administrator may only work in their own domain and on a mailbox that domain
 * owns. After a commit the change is logged and the browser returns to the mailbox list, keeping
 * the domain and page it came from.
 */
using System;
using System.Data;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;
using System.Data.SqlClient;
using System.Globalization;
using System.Threading;
using System.Web.Profile;
using ASP;
using TORVINIA.MailCarrier.StgBase;
using Telerik.Web.UI;

public partial class Domain_Mailbox_MailboxConfig : System.Web.UI.Page
{
    #region HelperProperties
    protected new DefaultProfile Profile
    {
        get { return (DefaultProfile)Context.Profile; }
    }

    protected new global_asax ApplicationInstance
    {
        get { return (global_asax)Context.ApplicationInstance; }
    }

    /// <summary>
    /// CreateSpecificCulture turns a neutral name such as "en" into a specific culture (en-US),
    /// which number and date formatting need, while the UI culture keeps the name as given.
    /// </summary>
    protected override void InitializeCulture()
    {
        string uiCulture = WebUser.CurrentUser.UiLanguage;
        Thread.CurrentThread.CurrentCulture = CultureInfo.CreateSpecificCulture(uiCulture);
        Thread.CurrentThread.CurrentUICulture = new CultureInfo(uiCulture);

        base.InitializeCulture();
    }
    #endregion

    #region Private Field
    /// <summary>
    /// Page_Load reads these from the query string on every request, postbacks included, before any
    /// button handler runs.
    /// </summary>
    private bool _new;
    private Guid _mailboxId;
    private Guid _domainId;
    private string _page;
    #endregion

    #region  Page_Load
    protected void Page_Load(object sender, EventArgs e)
    {
        // Only the exact, case-sensitive value "true" selects create mode; any other value or a
        // missing one means edit. _page defaults to "0".
        _new = (WebParam.GetStrParamValue("new") == "true");
        _mailboxId = WebParam.GetGuidParamValue("id");
        _domainId = WebParam.GetGuidParamValue("domain");
        _page = WebParam.GetStrParamValue("page", "0");

        if (!IsPostBack)
        {
            WebUser.AdminInfo user = WebUser.CurrentUser;
            // Other group types always pass. A domain admin is refused if the query's domain isn't
            // theirs or, when editing, if the mailbox's owner differs; for a new mailbox the owner
            // lookup is skipped by short-circuit. A refused first load leaves the form empty and
            // Apply disabled.
            if (user.GroupType == Mcsp.AccessGroupType.DomainAdmin &&
                (user.DmId != _domainId || !_new && user.DmId != MailboxOwnerId()))
            {
                ApplyButton.Enabled = false;
                return;
            }

            if (_new)
                SetNewMailboxConfig();
            else
                LoadMailboxConfig();
        }
    }
    #endregion

    #region  Button Event Handler
    protected void ApplyButton_Click(object sender, EventArgs e)
    {
        WebUser.AdminInfo user = WebUser.CurrentUser;
        // The same rule is checked again on postback, with fields taken from the current query
        // string; a refused click returns silently, with no message.
        if (user.GroupType == Mcsp.AccessGroupType.DomainAdmin && (user.DmId != _domainId || !_new && user.DmId != MailboxOwnerId()))
            return;

        if (_new)
            CreateMailboxConfig();
        else
            UpdateMailboxConfig();
    }

    protected void GoListButton_Click(object sender, EventArgs e)
    {
        GotoListPage();
    }
    #endregion

    #region private method
    /// <summary>The domain that holds the mailbox the query names.</summary>
    private Guid MailboxOwnerId()
    {
        return WebUtil.GetOwnerId(Mcsp.McRsMailboxSelectById(new SqlConnection(GlobalConfig.ConnString), _mailboxId), "mb_ownerId");
    }

    private void SetNewMailboxConfig()
    {
        // A new mailbox has no ResourceId yet, so the access control starts empty, with the User
        // ACL as its default flag.
        ResAccess.DomainId = _domainId;
        ResAccess.DefaultAccessFlag = (int)Mcsp.DefaultMailboxAcl.User;
        ResAccess.AccessFlagXml = Resources.McRes.MailboxAccessFlag;
    }

    private void LoadMailboxConfig()
    {
        ResAccess.DomainId = _domainId;
        ResAccess.ResourceId = _mailboxId;
        ResAccess.DefaultAccessFlag = (int)Mcsp.DefaultMailboxAcl.User;
        ResAccess.AccessFlagXml = Resources.McRes.MailboxAccessFlag;

        SqlConnection conn = new SqlConnection(GlobalConfig.ConnString);
        DataSet ds = Mcsp.McRsMailboxSelectById(conn, _mailboxId);

        // If no row matches the id, the text boxes stay empty and only the access control is set
        // up.
        if (ds.Tables[0].Rows.Count > 0)
        {
            DataRow dr = ds.Tables[0].Rows[0];

            IDLabel.Text = _mailboxId.ToString();
            NameTextBox.Text = (string)dr["mb_name"];
            DescTextBox.Text = (string)dr["mb_desc"];
            // The order is shown as text; Apply parses it back with Int32.Parse.
            ShowOrder.Text = dr["mb_order"].ToString();
        }
    }

    private void CreateMailboxConfig()
    {
        SqlConnection conn = new SqlConnection(GlobalConfig.ConnString);
        SqlTransaction trans = null;
        bool committed = false;

        try
        {
            conn.Open();
            trans = conn.BeginTransaction();

            // Int32.Parse throws on an empty or non-numeric order, e.g. "abc". This happens after
            // BeginTransaction, so the catch rolls back and shows the create-failure message. The
            // returned id keys the access rows below.
            Guid mailboxId = Mcsp.McRsMailboxInsert(conn, trans, _domainId, NameTextBox.Text, DescTextBox.Text, 
                (int)Mcsp.DeliveryType.SharedMbox, Int32.Parse(ShowOrder.Text));

            // Entries whose OwnerType is Group go to the group table; every other owner type is
            // written as a domain user.
            foreach (ResourceAccess ra in ResAccess.ResourceAccessList)
                if ((Mcsp.OwnerType)ra.OwnerType == Mcsp.OwnerType.Group)
                    Mcsp.McResourceAccessGroupInsert(conn, trans, ra.OwnerId, mailboxId, ra.AccessFlag);
                else
                    Mcsp.McResourceDomainUserInsert(conn, trans, ra.OwnerId, mailboxId, ra.AccessFlag);

            trans.Commit();
            committed = true;

            // The log is written after the commit, outside the transaction. If it or the redirect
            // throws, committed is already true, so nothing is rolled back and no message appears.
            Mcsp.McAdminAccessLogInsert(conn, null,
                WebUtil.GetClientIP(),
                WebUser.CurrentUser.UserId,
                (int)AdminLogType.AdminModified,
                string.Format("공유 메일함 생성: {0}/{1}({2})", NameTextBox.Text, WebUtil.GetDomainName(_domainId), mailboxId));

            GotoListPage();
        }
        catch (Exception)
        {
            if (trans != null && !committed)
                trans.Rollback();

            if (!committed)
                SetErrorLabel(Resources.ErrorMsg.MailboxCreateFail);
        }
        finally
        {
            // Runs on every path, including when Open itself failed.
            conn.Close();
        }
    }

    /// <summary>
    /// Order within the transaction: common fields, then deletion of the entries removed in the
    /// control, then insertion of every current entry. Any failure, including an unparsable order,
    /// undoes all three steps.
    /// </summary>
    private void UpdateMailboxConfig()
    {
        SqlConnection conn = new SqlConnection(GlobalConfig.ConnString);
        SqlTransaction trans = null;
        bool committed = false;

        try
        {
            conn.Open();
            trans = conn.BeginTransaction();

            // Update Common
            Mcsp.McRsMailboxUpdate(conn, trans, _mailboxId, NameTextBox.Text, DescTextBox.Text, Int32.Parse(ShowOrder.Text));

            // delete ACL
            foreach (ResourceAccess ra in ResAccess.DeletedResourceAccessList)
                if ((Mcsp.OwnerType)ra.OwnerType == Mcsp.OwnerType.Group)
                    Mcsp.McResourceAccessGroupDelete(conn, trans, ra.OwnerId, _mailboxId);
                else
                    Mcsp.McResourceDomainUserDelete(conn, trans, ra.OwnerId, _mailboxId);

            // insert ACL
            foreach (ResourceAccess ra in ResAccess.ResourceAccessList)
                if ((Mcsp.OwnerType)ra.OwnerType == Mcsp.OwnerType.Group)
                    Mcsp.McResourceAccessGroupInsert(conn, trans, ra.OwnerId, _mailboxId, ra.AccessFlag);
                else
                    Mcsp.McResourceDomainUserInsert(conn, trans, ra.OwnerId, _mailboxId, ra.AccessFlag);

            trans.Commit();
            committed = true;

            Mcsp.McAdminAccessLogInsert(conn, null,
                WebUtil.GetClientIP(),
                WebUser.CurrentUser.UserId,
                (int)AdminLogType.AdminModified,
                string.Format("공유 메일함 수정: {0}/{1}({2})", NameTextBox.Text, WebUtil.GetDomainName(_domainId), _mailboxId));

            GotoListPage();
        }
        catch (Exception ex)
        {
            if (trans != null && !committed)
                trans.Rollback();

            // Unlike create, which shows a fixed resource message, update shows the raw exception
            // text.
            if (!committed)
                SetErrorLabel(ex.Message);
        }
        finally
        {
            conn.Close();
        }
    }

    private void GotoListPage()
    {
        // Not ended here: the callers redirect from inside a try whose catch (Exception) would take
        // the end of the response for an error and roll back a committed transaction.
        Response.Redirect("MailboxList.aspx?value=" + _domainId.ToString() + "&page=" + _page, false);
    }

    private void SetErrorLabel(string text)
    {
        ErrorLabel.Visible = true;
        ErrorLabel.Text = text;
        // Both the tab strip and the multipage go back to the first tab, which holds the error
        // label.
        RadTabStrip1.SelectedIndex = 0;
        RadMultiPage1.SelectedIndex = 0;
    }
    #endregion
}
