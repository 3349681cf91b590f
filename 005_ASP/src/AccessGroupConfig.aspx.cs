/*
 * Lets an administrator create an access group in a domain or edit one, including its name, its
 * description and which domain users belong to it. Every request reads the "new", "domain" and
 * "group" query values. Only the first request loads data: it checks that the admin may act on
 * this domain and group, then fills GroupListBox with members and UserListBox with the other
 * users. Add and Delete move selected users between the two lists and re-prefix their values to
 * track changes. Apply repeats the access check, writes everything in one transaction, logs the
 * action and redirects to the list page.
 */
using System;
using System.Data;
using System.Data.SqlClient;
using System.Web;
using System.Web.SessionState;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.HtmlControls;
using System.Collections.Generic;

using TORVINIA.MailCarrier.StgBase;
using Mc = TORVINIA.MailCarrier.StgBase.Mcsp;



public partial class Domain_Access_AccessGroupConfig : System.Web.UI.Page, IRequiresSessionState
{
    /// <summary>
    /// True only when the "new" query value is exactly "true". Any other value, or none, means an
    /// existing group is being edited.
    /// </summary>
    protected bool _newAg;

    /// <summary>
    /// Both ids are re-read from the query string on every request, postbacks included, so the
    /// click handlers see the same values as the first load.
    /// </summary>
    protected Guid _domainId;
    protected Guid _groupId;


    protected void Page_Load(object sender, EventArgs e)
    {
        _newAg = WebParam.GetStrParamValue("new") == "true";
        _domainId = WebParam.GetGuidParamValue("domain");
        _groupId = WebParam.GetGuidParamValue("group");


        // Postbacks skip loading, so the moves made with Add and Delete survive in the list boxes
        // until Apply reads them.
        if (!IsPostBack)
        {
            // A domain admin of another domain, or of a group another domain holds, can't apply,
            // and no data is loaded.
            if (!IsDomainAccessAllowed())
            {
                // Returning here leaves both lists and the text boxes empty.
                ApplyButton.Enabled = false;
                return;
            }

            if (_newAg)
                SetNewAccessGroup();
            else
                LoadAccessGroup();
        }
    }


    protected override void InitializeCulture()
    {
        // The culture comes from the signed-in admin and must be set before
        // base.InitializeCulture. CreateSpecificCulture yields a specific culture for formatting,
        // while the UI culture uses the name as given for resource lookup.
        string lang = WebUser.CurrentUser.UiLanguage;
        System.Threading.Thread.CurrentThread.CurrentCulture = System.Globalization.CultureInfo.CreateSpecificCulture(lang);
        System.Threading.Thread.CurrentThread.CurrentUICulture = new System.Globalization.CultureInfo(lang);
        base.InitializeCulture();
    }


    /// <summary>
    /// For a new group, every domain user starts in UserListBox and GroupListBox starts empty.
    /// </summary>
    private void SetNewAccessGroup()
    {
        SqlConnection conn = new SqlConnection(GlobalConfig.ConnString);

        DataSet ds = Mc.McDomainUserSelectAll(conn, _domainId);
        foreach (DataRow dr in ds.Tables[0].Rows)
        {
            // Display text is "userid (name)". The same format is used wherever a user is listed,
            // so items keep their text when moved.
            string name = String.Format("{0} ({1})", (string)dr["du_userid"], (string)dr["du_name"]);
            // Prefixes mark membership state: 'N' is as loaded, 'A' was added in this session, and
            // 'D' was removed in this session. An update writes only 'A' and 'D' items. Moving an
            // item back to the list it was loaded in restores its 'N' prefix.
            string value = "N" + dr["du_id"].ToString();

            UserListBox.Items.Add(new ListItem(name, value));
        }
    }


    /// <summary>
    /// Fills the text boxes, lists current members in GroupListBox and every other domain user in
    /// UserListBox, then locks controls by group type. If no row matches the group id, nothing is
    /// loaded and all controls stay enabled.
    /// </summary>
    private void LoadAccessGroup()
    {
        SqlConnection conn = new SqlConnection(GlobalConfig.ConnString);

        DataSet ds = Mc.McAccessGroupSelectById(conn, _groupId);
        if (ds.Tables[0].Rows.Count > 0)
        {
            DataRow row = ds.Tables[0].Rows[0];
            NameTextBox.Text = (string)row["ag_name"];
            DescTextBox.Text = (string)row["ag_desc"];
            // The type is read now because ds is reassigned to other result sets below.
            Mc.AccessGroupType gt = (Mc.AccessGroupType)row["ag_type"];


            ds = Mc.McAccessGroupUserSelectByGroup(conn, _groupId, _domainId);
            foreach (DataRow dr in ds.Tables[0].Rows)
            {
                string name = String.Format("{0} ({1})", (string)dr["du_userid"], (string)dr["du_name"]);
                string value = "N" + dr["du_id"].ToString();

                GroupListBox.Items.Add(new ListItem(name, value));
            }


            // 전체 사용자 목록
            DataTable dt = ds.Tables[0];
            // Domain users are checked against the member table. For example, with domain users A,
            // B and C and member B, GroupListBox gets B and UserListBox gets A and C.
            dt.PrimaryKey = new DataColumn[] { dt.Columns["du_id"] };

            ds = Mc.McDomainUserSelectAll(conn, _domainId);
            foreach (DataRow dr in ds.Tables[0].Rows)
            {
                // An empty match means this domain user is not yet a member.
                DataRow[] rows = dt.Select(String.Format("du_id='{0}'", dr["du_id"].ToString()));
                if (rows.GetLength(0) == 0)
                {
                    string name = String.Format("{0} ({1})", (string)dr["du_userid"], (string)dr["du_name"]);
                    string value = "N" + dr["du_id"].ToString();

                    UserListBox.Items.Add(new ListItem(name, value));
                }
            }

            // Built-in groups keep a fixed name and description. Only a SystemAdmin may change
            // their membership, and a SubDomain group's membership is locked for everyone.
            if (gt != Mc.AccessGroupType.Custom)
            {
                NameTextBox.Enabled = false;
                DescTextBox.Enabled = false;
            }
            // A non-SystemAdmin gets a read-only view of a built-in group, with Apply disabled
            // too.
            if (WebUser.CurrentUser.GroupType != Mc.AccessGroupType.SystemAdmin 
                && gt != Mc.AccessGroupType.Custom)
            {
                AddButton.Enabled = false;
                DelButton.Enabled = false;
                ApplyButton.Enabled = false;
                GroupListBox.Enabled = false;
                UserListBox.Enabled = false;
            }
            // This applies after the SystemAdmin check, so it locks SubDomain groups even for a
            // SystemAdmin.
            if (gt == Mc.AccessGroupType.SubDomain)
            {
                AddButton.Enabled = false;
                DelButton.Enabled = false;
                ApplyButton.Enabled = false;
                GroupListBox.Enabled = false;
                UserListBox.Enabled = false;
            }
        }
    }


    // 추가 버튼
    protected void AddButton_Click(object sender, EventArgs e)
    {
        // SelectedIndex is -1 when nothing is selected. The loop below handles every selected
        // item, not just the first.
        if (UserListBox.SelectedIndex != -1)
        {
            List<int> indexList = new List<int>();

            for (int i = 0; i < UserListBox.Items.Count; ++i)
            {
                ListItem item = UserListBox.Items[i];
                if (item.Selected)
                {
                    // In UserListBox, 'D' marks a loaded member that was removed, so moving it
                    // back restores 'N'. Anything else becomes 'A'. For example, "N1234…" becomes
                    // "A1234…" and "D1234…" becomes "N1234…".
                    string value = (item.Value[0] == 'D' ? "N" : "A") + item.Value.Substring(1);
                    ListItem newitem = new ListItem(item.Text, value);
                    GroupListBox.Items.Add(newitem);

                    indexList.Add(i);
                }
            }

            // Items are removed from the highest index down so earlier removals don't shift later
            // ones. With selected indexes 1 and 3, removing 1 first would move the old item 3 to
            // index 2.
            indexList.Reverse();

            foreach (int i in indexList)
                UserListBox.Items.RemoveAt(i);
        }
    }


    // 삭제 버튼
    protected void DelButton_Click(object sender, EventArgs e)
    {
        if (GroupListBox.SelectedIndex != -1)
        {
            List<int> indexList = new List<int>();

            for (int i = 0; i < GroupListBox.Items.Count; ++i)
            {
                ListItem item = GroupListBox.Items[i];
                if (item.Selected)
                {
                    // This mirrors Add: an 'A' item, added this session, reverts to 'N', and a
                    // loaded member becomes 'D'.
                    string value = (item.Value[0] == 'A' ? "N" : "D") + item.Value.Substring(1);
                    ListItem newitem = new ListItem(item.Text, value);
                    UserListBox.Items.Add(newitem);

                    indexList.Add(i);
                }
            }

            indexList.Reverse();

            foreach (int i in indexList)
                GroupListBox.Items.RemoveAt(i);
        }
    }


    // 적용 버튼
    protected void ApplyButton_Click(object sender, EventArgs e)
    {
        // The check is repeated on the postback because the domain and group ids come from the
        // query string again on this request.
        if (!IsDomainAccessAllowed())
        {
            ApplyButton.Enabled = false;
            return;
        }

        if (_newAg)
        {
            CreateNewAccessGroup();
            return;
        }

        UpdateAccessGroup();
    }


    /// <summary>
    /// Inserts the group and then every GroupListBox item as a member in one transaction. Prefixes
    /// are only stripped here, since a new group has no earlier state to compare against.
    /// </summary>
    protected void CreateNewAccessGroup()
    {
        SqlConnection conn = new SqlConnection(GlobalConfig.ConnString);
        SqlTransaction tran = null;


        try
        {
            conn.Open();
            // BeginTransaction runs after Open, so tran stays null if the connection fails to
            // open, and the catch block then skips Rollback.
            tran = conn.BeginTransaction();

            // AccessGroup 생성
            Guid newId = Mc.McAccessGroupInsert(conn, tran, _domainId, 
                                NameTextBox.Text, DescTextBox.Text);

            // 보안 그룹 사용자 추가
            foreach (ListItem item in GroupListBox.Items)
                Mc.McAccessGroupUserInsert(conn, tran, newId, new Guid(item.Value.Substring(1)));

            tran.Commit();


            // The log entry is written after the commit, with no transaction, so it is not part of
            // the group change.
            Mc.McAdminAccessLogInsert(conn, null, WebUtil.GetClientIP(),
                    WebUser.CurrentUser.UserId,
                    (int)AdminLogType.AdminModified,
                    String.Format("보안 그룹 생성: {0}/{1}({2})", NameTextBox.Text, WebUtil.GetDomainName(_domainId), newId));
           
            
            // The redirect leaves this method. The finally block still closes the connection.
            GotoListPage();
        }
        catch (SqlException)
        {
            if (tran != null)
                tran.Rollback();

            SetErrorLabel(Resources.ErrorMsg.AccessGroupCreateFail);
        }
        finally
        {
            conn.Close();
        }
    }


    /// <summary>
    /// Applies only the differences from the loaded state. It updates the name and description,
    /// deletes 'D' users and inserts 'A' users, all in one transaction. 'N' items are left
    /// untouched.
    /// </summary>
    protected void UpdateAccessGroup()
    {
        SqlConnection conn = new SqlConnection(GlobalConfig.ConnString);
        SqlTransaction tran = null;


        try
        {
            conn.Open();
            tran = conn.BeginTransaction();

            // AccessGroup 수정
            Mc.McAccessGroupUpdate(conn, tran, _groupId, 
                            NameTextBox.Text, DescTextBox.Text);


            // 보안 그룹 사용자 삭제
            foreach (ListItem item in UserListBox.Items)
            {
                // 'D' items can only be in UserListBox, because Delete creates them and Add turns
                // them back into 'N'.
                if (item.Value[0] == 'D')
                {
                    Mc.McAccessGroupUserDelete(conn, tran, _groupId, 
                                new Guid(item.Value.Substring(1)));
                }
            }

            // 보안 그룹 사용자 추가
            foreach (ListItem item in GroupListBox.Items)
            {
                // 'A' items sit in GroupListBox, because Add creates them and Delete turns them
                // back into 'N'.
                if (item.Value[0] == 'A')
                {
                    Mc.McAccessGroupUserInsert(conn, tran, _groupId, 
                                new Guid(item.Value.Substring(1)));
                }
            }

            tran.Commit();


            Mc.McAdminAccessLogInsert(conn, null, WebUtil.GetClientIP(),
                    WebUser.CurrentUser.UserId,
                    (int)AdminLogType.AdminModified,
                    String.Format("보안 그룹 수정: {0}/{1}({2})", NameTextBox.Text, WebUtil.GetDomainName(_domainId), _groupId));


            GotoListPage();
        }
        catch (SqlException)
        {
            if (tran != null)
                tran.Rollback();

            SetErrorLabel(Resources.ErrorMsg.AccessGroupCreateFail);
        }
        finally
        {
            conn.Close();
        }
    }


    protected void GoListButton_Click(object sender, EventArgs e)
    {
        GotoListPage();
    }

    /// <summary>
    /// Admins other than DomainAdmin are always allowed. A DomainAdmin needs the page's domain to
    /// be their own and, when editing, the group id must appear among that domain's groups. The ids
    /// are compared by their string form.
    /// </summary>
    private bool IsDomainAccessAllowed()
    {
        WebUser.AdminInfo ai = WebUser.CurrentUser;
        if (ai.GroupType != Mc.AccessGroupType.DomainAdmin)
            return true;
        if (ai.DmId != _domainId)
            return false;
        if (_newAg)
            return true;

        SqlConnection conn = new SqlConnection(GlobalConfig.ConnString);
        DataSet ds = Mc.McAccessGroupSelectByDomain(conn, _domainId);
        foreach (DataRow dr in ds.Tables[0].Rows)
        {
            if (dr["ag_id"].ToString() == _groupId.ToString())
                return true;
        }

        return false;
    }

    private void SetErrorLabel(string text)
    {
        ErrorLabel.Visible = true;
        ErrorLabel.Text = text;
    }

    private void GotoListPage()
    {
        // Returns to the group list for the same domain, passed as the "value" query parameter.
        Response.Redirect("AccessGroupList.aspx?value=" + _domainId.ToString());
    }
}
