/*
 * Lists one domain's accounts that are marked for deletion and lets an administrator restore the
 * selected ones or delete them at once. Domain access is checked on first load and again in each
 * button handler, since postbacks skip the first-load branch. Each selected item runs in its own
 * try block with its own admin log entry, so one failure is logged and reported without stopping
 * the rest. Restore goes back to the user list only when every item succeeded; delete stays on the
 * page and reloads the list.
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
using System.Data.SqlTypes;
using System.Threading;
using System.Globalization;
using TORVINIA.MailCarrier.StgBase;

public partial class Domain_User_UserRestore : System.Web.UI.Page
{
    /// <summary>
    /// Domain GUID read on every load; used by the access check, the list query and the redirect.
    /// </summary>
    Guid _domainId;

    protected override void InitializeCulture()
    {
        string sLangCode = WebUser.CurrentUser.UiLanguage;
        System.Threading.Thread.CurrentThread.CurrentCulture = CultureInfo.CreateSpecificCulture(sLangCode);
        System.Threading.Thread.CurrentThread.CurrentUICulture = new CultureInfo(sLangCode);
        base.InitializeCulture();
    }

    protected void Page_Load(object sender, EventArgs e)
    {
        _domainId = WebParam.GetGuidParamValue("domain");

        if (!IsPostBack)
        {
            // A domain admin of another domain gets a disabled Recover button and an empty list.
            if (!CanAccessDomain())
            {
                RecoverButton.Enabled = false;
                return;
            }

            using (SqlConnection conn = new SqlConnection(GlobalConfig.ConnString))
            {
                LoadAccountsTobeDeleted(conn);
            }
        }
    }

    protected void RecoverButton_Click(object sender, EventArgs e)
    {
        ErrorLabel.Visible = false;
        // Access denied on postback returns with no message shown.
        if (!CanAccessDomain())
            return;

        // SelectedIndex is -1 when nothing is selected; otherwise the loop walks every item so
        // that all selected entries are handled.
        if (AccountListBox.SelectedIndex != -1)
        {
            using (SqlConnection conn = new SqlConnection(GlobalConfig.ConnString))
            {
                conn.Open();

		        for (int i = 0; i < AccountListBox.Items.Count; ++i)
		        {
			        ListItem item = AccountListBox.Items[i];
			        if (item.Selected)
			        {
				        try 
				        {
                            // The item value is the account GUID string set by
                            // LoadAccountsTobeDeleted.
                            Mcsp.McDomainUserRecoverFromTobeDeleted(conn, new Guid(item.Value));
					        Mcsp.McAdminAccessLogInsert(conn, null, WebUtil.GetClientIP(),
						        WebUser.CurrentUser.UserId, (int)AdminLogType.AdminModified,
						        "계정 복원: " + item.Text + "(" + item.Value + ")");
				        }
				        catch (System.Exception)
				        {
					        // The failure is logged on the same connection and the loop moves to
					        // the next selected item.
					        Mcsp.McAdminAccessLogInsert(conn, null, WebUtil.GetClientIP(),
						        WebUser.CurrentUser.UserId, (int)AdminLogType.AdminModified,
						        "계정 복원 실패: " + item.Text + "(" + item.Value + ")");

					        ErrorLabel.Text = (string)GetLocalResourceObject("Error02");
                            ErrorLabel.Visible = true;
				        }
			        }
		        }
            }

            // ErrorLabel.Visible is the failure flag: reset at the top and set only in the catch
            // block, so the redirect happens only if every selected account was restored.
            if (ErrorLabel.Visible)
                return;

            GotoListPage();
        }
        else
        {
            ErrorLabel.Text = (string)GetLocalResourceObject("Error01");
            ErrorLabel.Visible = true;
        }
    }

    protected void RemoveButton_Click(object sender, EventArgs e)
    {
        ErrorLabel.Text = "";
        ErrorLabel.Visible = false;
        if (!CanAccessDomain())
            return;

        if (AccountListBox.SelectedIndex != -1)
        {
            using (SqlConnection conn = new SqlConnection(GlobalConfig.ConnString))
            {
                conn.Open();

                for (int i = 0; i < AccountListBox.Items.Count; ++i)
                {
                    ListItem item = AccountListBox.Items[i];
                    if (item.Selected)
                    {
                        try
                        {
                            Mcsp.McDomainUserDelete(conn, new Guid(item.Value));
                            Mcsp.McAdminAccessLogInsert(conn, null, WebUtil.GetClientIP(),
                                WebUser.CurrentUser.UserId, (int)AdminLogType.AdminModified,
                                "계정 즉시 삭제: " + item.Text + "(" + item.Value + ")");
                        }
                        catch (System.Exception)
                        {
                            Mcsp.McAdminAccessLogInsert(conn, null, WebUtil.GetClientIP(),
                                WebUser.CurrentUser.UserId, (int)AdminLogType.AdminModified,
                                "계정 즉시 삭제 실패: " + item.Text + "(" + item.Value + ")");

                            ErrorLabel.Text = (string)GetLocalResourceObject("Error04");
                            ErrorLabel.Visible = true;
                        }
                    }
                }

                // Reloaded after every delete pass, so deleted accounts leave the list and failed
                // ones stay.
                LoadAccountsTobeDeleted(conn);
            }
        }
        else
        {
            ErrorLabel.Text = (string)GetLocalResourceObject("Error03");
            ErrorLabel.Visible = true;
        }
    }

    protected void GoListButton_Click(object sender, EventArgs e)
    {
        GotoListPage();
    }

    private bool CanAccessDomain()
    {
        var acInfo = WebUser.CurrentUser;
        // Refuses only a domain admin bound to a different domain; other group types and this
        // domain's admin pass.
        return !(acInfo.GroupType == Mcsp.AccessGroupType.DomainAdmin && acInfo.DmId != _domainId);
    }

    void GotoListPage()
    {
        // Always returns to the first list page for this domain.
        Response.Redirect("UserList.aspx?value=" + _domainId.ToString() + "&page=0");
    }

    void LoadAccountsTobeDeleted(SqlConnection conn)
    {
        // Clearing first keeps a reload after deletes from adding duplicate entries.
        AccountListBox.Items.Clear();

        DataSet dsData = Mcsp.McDomainUserSelectAllTobeDeleted(conn, _domainId);
        foreach (DataRow row in dsData.Tables[0].Rows)
        {
            // Example: du_userid "user1***DEL***" with du_name "User One" shows as "user1 (User
            // One)".
            string text = string.Format("{0} ({1})", ((string)row["du_userid"]).Replace("***DEL***", ""), (string)row["du_name"]);
            Guid id = (Guid)row["du_id"];
            string value = id.ToString();

            AccountListBox.Items.Add(new ListItem(text, value));
        }
    }
}
