/*
 * Lists mail domains in a grid and lets a system administrator add or delete them. The grid
 * reloads every domain from the database whenever it asks for data. Insert and delete commands
 * arrive through the grid's item-command handler, which writes to the database, records an
 * audit-log entry and, on success, queues a client script that refreshes the main tree. The
 * Get*Text helpers format row values for display and turn -1 limits into a localized no-limit
 * label, using the culture set from the current user's language.
 */
using System;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.SessionState;
using System.Web.Profile;
using System.Globalization;
using System.Threading;
using System.Data;
using System.Data.SqlClient;
using System.Collections;

using Telerik.Web.UI;

using TORVINIA.MailCarrier.StgBase;
using TORVINIA.MailCarrier.AuxLib;
using Mcsp = TORVINIA.MailCarrier.StgBase.Mcsp;

public partial class Domain_DomainList : System.Web.UI.Page, IRequiresSessionState
{
    /// <summary>
    /// Runs before controls load, so resource lookups and number formatting follow the user's
    /// language; the thread culture is built with CreateSpecificCulture, while the UI culture takes
    /// the language as given.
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
        // This check runs only on first load, so users outside the system-admin group never see
        // the grid and cannot raise its commands.
        if (!this.IsPostBack && WebUser.CurrentUser.GroupType != Mcsp.AccessGroupType.SystemAdmin)
            DomainGrid.Visible = false;
    }

    /// <summary>
    /// The grid calls this whenever it needs rows, including the rebind after an insert or delete;
    /// the connection is handed to McDomainSelectAll2 unopened.
    /// </summary>
    protected void DomainGrid_NeedDataSource(object source, GridNeedDataSourceEventArgs e)
    {
        SqlConnection conn = new SqlConnection(GlobalConfig.ConnString);
        DataSet ds = Mcsp.McDomainSelectAll2(conn);

        DomainGrid.DataSource = ds;
    }

    protected void DomainGrid_ItemCommand(object source, GridCommandEventArgs e)
    {
        // Set only when an insert or delete completes, so the tree refresh is sent only after a
        // change.
        bool reloadTree = false;

        // 도메인 추가
        if (e.CommandName == "PerformInsert")
        {
            if (e.Item is GridEditFormItem)
            {
                // 폼 아이템 색인
                GridEditFormItem item = e.Item as GridEditFormItem;

                // 컨트롤 객체 획인
                TextBox pDomainTextBox = item.FindControl("DomainTextBox") as TextBox;
                TextBox pDescTextBox = item.FindControl("DescTextBox") as TextBox;

                SqlTransaction tx = null;
                SqlConnection conn = new SqlConnection(GlobalConfig.ConnString);
                try
                {
                    conn.Open();
                    tx = conn.BeginTransaction();

                    // The name is trimmed and lowercased before storing, so " Example.COM " is
                    // saved as "example.com".
                    string domain_name = pDomainTextBox.Text.Trim().ToLower();

                    // 도메인 데이터 생성
                    Mcsp.McDomainInsert(conn, tx, domain_name, pDescTextBox.Text);

                    // The audit entry is written after the commit and outside the transaction.
                    tx.Commit();

                    // 감사로그 입력
                    Mcsp.McAdminAccessLogInsert(conn, null, WebUtil.GetClientIP(),
                                                                WebUser.CurrentUser.UserId,
                                                                (int)AdminAccessLogType.Domains,
                                                                string.Format("도메인 생성: {0}", domain_name));

                    reloadTree = true;
                }
                catch (SqlException)
                {
                    // Any SqlException rolls back and shows the duplicate-domain message, whatever
                    // the actual cause.
                    if (tx != null) tx.Rollback();

                    RadAjaxManager1.ResponseScripts.Add("ShowErrorDupDomain()");
                }
                finally
                {
                    conn.Close();
                }
            }
        }
        // 삭제 수행
        else if (e.CommandName == "Delete")
        {
            // 삭제될 레코드 Row 색인 획득
            int rowIndex = e.Item.ItemIndex;

            // 삭제될 항목의 DataKeyValues 컬럼에 설정된 도메인 id 를 읽음
            Guid dm_id = (Guid)((Hashtable)e.Item.OwnerTableView.DataKeyValues[rowIndex])["dm_id"];
            // Both values come from the grid's data keys for the clicked row; dm_name is used only
            // in the audit message.
            string dm_name = (string)((Hashtable)e.Item.OwnerTableView.DataKeyValues[rowIndex])["dm_name"];

            // MCEAM 에서 해당 도메인에 속한 유저를 삭제함
            LdapConnector ldap = new LdapConnector(GlobalConfig.ConnString, dm_id);
            // Directory entries are removed before the database row, and the two steps share no
            // transaction.
            ldap.DeleteDomain();

            // DB 에서 불필요한 항목 삭제
            SqlConnection conn = new SqlConnection(GlobalConfig.ConnString);
            try
            {
                conn.Open();
                // With a null transaction, the delete and the audit entry are each committed on
                // their own.
                Mcsp.McDomainDelete(conn, null, dm_id);

                // 감사로그 입력
                Mcsp.McAdminAccessLogInsert(conn, null, WebUtil.GetClientIP(),
                                                            WebUser.CurrentUser.UserId,
                                                            (int)AdminAccessLogType.Domains,
                                                            string.Format("도메인 삭제: {0}", dm_name));

                reloadTree = true;
            }
            finally
            {
                conn.Close();
            }
        }
        if (reloadTree)
            RadAjaxManager1.ResponseScripts.Add("RefreshMainTree()");
    }

    protected string GetDomainText(string domainName, int defaultDomain)
    {
        if (defaultDomain == (int)YesNoType.Yes)
            return string.Format("{0} {1}", domainName, GetLocalResourceObject("DefaultDomain").ToString());
        else
            return domainName;
    }

    protected string GetMaxUserText(int maxUser)
    {
        // Only -1 means no limit; any other value, including 0, is printed as a number.
        return (maxUser != -1) ? maxUser.ToString() : GetLocalResourceObject("NoLimit").ToString();
    }

    protected string GetMaxCountText(int maxCount)
    {
        return (maxCount != -1) ? maxCount.ToString() : GetLocalResourceObject("NoLimit").ToString();
    }

    protected string GetMaxMboxText(long maxBytes)
    {
        // Integer division truncates, so 1572864 bytes is shown as "1 MB".
        return (maxBytes != -1) ? string.Format("{0} MB", maxBytes / 1048576) :
                        GetLocalResourceObject("NoLimit").ToString();
    }

    #region For Cassini

    /// <summary>
    /// Typed accessor that casts the context profile to DefaultProfile.
    /// </summary>
    protected DefaultProfile Profile
    {
        get { return (DefaultProfile)Context.Profile; }
    }

    protected ASP.global_asax ApplicationInstance
    {
        get { return (ASP.global_asax)Context.ApplicationInstance; }
    }

    #endregion
}
