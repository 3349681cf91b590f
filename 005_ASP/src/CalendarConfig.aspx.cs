/*
 * Admin page that creates or edits a shared calendar of a domain: its name, description, display
 * order and the access list held by the ResAccess control. Page_Load reads the mode, calendar id,
 * domain and list page from the query string on every request. On first load only, it either fills
 * in defaults for a new calendar or loads the stored row. ApplyButton_Click repeats the
 * domain-admin check, then inserts or updates the calendar and its access rows inside one SQL
 * transaction, writes an admin log entry and redirects back to the list. The order field is used
 * only when GlobalConfig.SchemaVersion is 715 or more.
 */
using System;
using System.Data;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.HtmlControls;
using System.Data.SqlTypes;
using System.Data.SqlClient;
using Telerik.Web.UI;

using TORVINIA.MailCarrier.StgBase;

public partial class Domain_Calendar_CalendarConfig : System.Web.UI.Page
{
    /// <summary>
    /// Set from the query parameter "new": only the exact text "true" selects create mode, and
    /// anything else, or no value, means edit.
    /// </summary>
    private bool _new;
    private Guid _calendarId;
    private Guid _domainId;
    /// <summary>
    /// List page number to return to; it defaults to "0" and goes back unchanged in the redirect.
    /// </summary>
    private string _page;

	protected new System.Web.Profile.DefaultProfile Profile
	{
		get	{ return ((System.Web.Profile.DefaultProfile)(this.Context.Profile)); }
	}
    protected new ASP.global_asax ApplicationInstance
    {
        get
        {
            return (ASP.global_asax)(this.Context.ApplicationInstance);
        }
    }

    /// <summary>
    /// Runs before controls load, so text and numbers render in the admin's language.
    /// </summary>
    protected override void InitializeCulture()
    {
        string lan = WebUser.CurrentUser.UiLanguage;
        // CreateSpecificCulture turns a neutral name such as "ko" into a specific culture such as
        // ko-KR, which formatting needs; the UI culture takes the name as it is.
        System.Threading.Thread.CurrentThread.CurrentCulture = System.Globalization.CultureInfo.CreateSpecificCulture(lan);
        System.Threading.Thread.CurrentThread.CurrentUICulture = new System.Globalization.CultureInfo(lan);
        base.InitializeCulture();
    }

    protected void Page_Load(object sender, EventArgs e)
    {
        // These are re-read on every request, postbacks included, because the fields are not kept
        // between requests.
        _new = WebParam.GetStrParamValue("new") == "true" ? true : false;
        _calendarId = WebParam.GetGuidParamValue("id");
        _domainId = WebParam.GetGuidParamValue("domain");
        _page = WebParam.GetStrParamValue("page", "0");
        
        if (!IsPostBack)
        {
            WebUser.AdminInfo ai = WebUser.CurrentUser;
            // && binds tighter than ||, so only domain admins are limited. They pass when the
            // domain parameter is their own and, in edit mode, the calendar's owner is also their
            // domain. Example: a domain admin editing a calendar owned by another domain fails the
            // second test, so the page renders with Apply disabled and nothing loaded.
            if ((ai.GroupType == Mcsp.AccessGroupType.DomainAdmin) && (ai.DmId != _domainId || !_new && ai.DmId != CalendarOwnerId()))
            {
                ApplyButton.Enabled = false;
                return;
            }
            if (_new)
            {
                SetNewCalendarConfig();
            }
            else
            {
                LoadCalendarConfig();
            }
        }
    }

    protected void ApplyButton_Click(object sender, EventArgs e)
    {
        WebUser.AdminInfo ai = WebUser.CurrentUser;
        // Repeated here because a disabled button does not stop a postback from reaching this
        // handler.
        if ((ai.GroupType == Mcsp.AccessGroupType.DomainAdmin) && (ai.DmId != _domainId || !_new && ai.DmId != CalendarOwnerId()))
            return;

        if (_new)
        {
            CreateCalendarConfig();
        }
        else
        {
            UpdateCalendarConfig();
        }
    }

    protected void GoListButton_Click(object sender, EventArgs e)
    {
        GotoListPage();
    }
    #region
    /// <summary>The domain that holds the calendar the query names.</summary>
    private Guid CalendarOwnerId()
    {
        // Reads the owner column "c_owner_id" of the row for the calendar id taken from the query
        // string.
        return WebUtil.GetOwnerId(Mcsp.McRsCalendarSelectById(new SqlConnection(GlobalConfig.ConnString), _calendarId), "c_owner_id");
    }

    // New mode method
    private void SetNewCalendarConfig()
    {
        // default Access flag
        ResAccess.DomainId = _domainId;
        // A new calendar starts with default access flag 1, full access for the domain admin group
        // and view-only access for the system admin group.
        ResAccess.DefaultAccessFlag = 1;
        ResAccess.AccessFlagXml = Resources.McRes.CalendarAccessFlag;
    	ResAccess.AddAccessGroup(Mcsp.AccessGroupType.DomainAdmin, (int)Mcsp.CalendarAccessFlag.FA_ALL);
        ResAccess.AddAccessGroup(Mcsp.AccessGroupType.SystemAdmin, (int)Mcsp.CalendarAccessFlag.FA_VIEW);

		// Below this schema version the field is disabled and its value is never read by the
		// create or update code.
		if (GlobalConfig.SchemaVersion < 715)
			this.ShowOrder.Enabled = false;
    }

    // Edit mode methods
    private void LoadCalendarConfig()
    {
        ResAccess.DomainId = _domainId;
        ResAccess.ResourceId = _calendarId;
        ResAccess.DefaultAccessFlag = 1;
        ResAccess.AccessFlagXml = Resources.McRes.CalendarAccessFlag;
        SqlConnection conn = new SqlConnection(GlobalConfig.ConnString);
        DataSet calendarConfig = Mcsp.McRsCalendarSelectById(conn, _calendarId);

        // When no row matches the id, the form stays empty and no error is shown.
        if (calendarConfig.Tables[0].Rows.Count > 0)
        {
            DataRow row = calendarConfig.Tables[0].Rows[0];

            IDLabel.Text = _calendarId.ToString();
            NameTextBox.Text = (string)row["c_name"];
            DescTextBox.Text = (string)row["c_desc"];
			if (GlobalConfig.SchemaVersion >= 715)
			{
				// ToString turns the column value into text for the box whatever its column type.
				this.ShowOrder.Text = row["c_order"].ToString();
			}
			else
			{
				this.ShowOrder.Enabled = false;
			}
		}
	}

	private void CreateCalendarConfig()
	{
		SqlConnection conn = new SqlConnection(GlobalConfig.ConnString);
		SqlTransaction trs = null;
		try
		{
			conn.Open();
			trs = conn.BeginTransaction();
			Guid calendarId;
			// int.Parse throws on an empty or non-numeric order; the catch below then rolls back
			// and shows the error label.
			if (GlobalConfig.SchemaVersion >= 715)
				calendarId = Mcsp.McRsCalendarInsert(conn, trs, _domainId, NameTextBox.Text, DescTextBox.Text, (int)Mcsp.CalendarType.Shared, int.Parse(this.ShowOrder.Text));
			else
				calendarId = Mcsp.McRsCalendarInsert(conn, trs, _domainId, NameTextBox.Text, DescTextBox.Text, (int)Mcsp.CalendarType.Shared);
			// Each access entry goes to the group table or the domain-user table, chosen by
			// OwnerType, under the newly returned calendar id.
			foreach (ResourceAccess item in ResAccess.ResourceAccessList)
			{
				if (item.OwnerType == Mcsp.ResourceAccessType.AccessGroup)
					Mcsp.McResourceAccessGroupInsert(conn, trs, item.OwnerId, calendarId, item.AccessFlag);
				else
					Mcsp.McResourceDomainUserInsert(conn, trs, item.OwnerId, calendarId, item.AccessFlag);
			}
			trs.Commit();
			// Cleared after commit so that a failure in the log write or redirect below does not
			// try to roll back a committed transaction.
			trs = null;
			Mcsp.McAdminAccessLogInsert(conn, null, WebUtil.GetClientIP(), WebUser.CurrentUser.UserId, (int)AdminLogType.AdminModified, string.Format("공유 일정표 생성: {0}/{1}({2})", NameTextBox.Text, WebUtil.GetDomainName(_domainId), calendarId));
			GotoListPage();
		}
		catch (Exception)
		{
			if (trs != null)
				trs.Rollback();
			SetErrorLabel(Resources.ErrorMsg.BoardCreateFail);
		}
		finally
		{
			conn.Close();
		}
	}

    private void UpdateCalendarConfig()
    {
        SqlConnection conn = new SqlConnection(GlobalConfig.ConnString);
        SqlTransaction trs = null;
        try
        {
            conn.Open();
            trs = conn.BeginTransaction();
			if (GlobalConfig.SchemaVersion >= 715)
				Mcsp.McRsCalendarUpdate(conn, trs, _calendarId, NameTextBox.Text, DescTextBox.Text, int.Parse(this.ShowOrder.Text));
			else
				Mcsp.McRsCalendarUpdate(conn, trs, _calendarId, NameTextBox.Text, DescTextBox.Text);
			// Removed entries are deleted before the current list is inserted, in the same
			// transaction, so a failure in either step undoes both.
			foreach (ResourceAccess dItem in ResAccess.DeletedResourceAccessList)
            {
                if (dItem.OwnerType == Mcsp.ResourceAccessType.AccessGroup)
                    Mcsp.McResourceAccessGroupDelete(conn, trs, dItem.OwnerId, _calendarId);
                else
                    Mcsp.McResourceDomainUserDelete(conn, trs, dItem.OwnerId, _calendarId);
            }
            foreach (ResourceAccess item in ResAccess.ResourceAccessList)
            {
                if (item.OwnerType == Mcsp.ResourceAccessType.AccessGroup)
                    Mcsp.McResourceAccessGroupInsert(conn, trs, item.OwnerId, _calendarId, item.AccessFlag);
                else
                    Mcsp.McResourceDomainUserInsert(conn, trs, item.OwnerId, _calendarId, item.AccessFlag);
            }
            trs.Commit();
            trs = null;
            // Written with no transaction after the commit, so a log entry exists only for a saved
            // change.
            Mcsp.McAdminAccessLogInsert(conn, null, WebUtil.GetClientIP(), WebUser.CurrentUser.UserId, (int)AdminLogType.AdminModified, string.Format("공유 일정표 수정: {0}/{1}({2})", NameTextBox.Text, WebUtil.GetDomainName(_domainId), this._calendarId));
            GotoListPage();
        }
        catch (Exception ex)
        {
            if (trs != null)
            {
                trs.Rollback();
                SetErrorLabel(ex.Message);
            }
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
        Response.Redirect("CalendarList.aspx?value=" + _domainId.ToString() + "&page=" + _page, false);
    }

    /// <summary>
    /// Shows the message and moves the tab strip and its multi-page view back to their first tab.
    /// </summary>
    private void SetErrorLabel(string text)
    {
        ErrorLabel.Visible = true;
        ErrorLabel.Text = text;
        RadTabStrip1.SelectedIndex = 0;
        RadMultiPage1.SelectedIndex = 0;
    }
    #endregion
}
