/*
 * Lists the mail accounts of one domain in a paged grid, narrowed by the search boxes and option
 * checkboxes, and deletes accounts on request. Page_Load reads the domain id and page index from
 * the request and blocks domain administrators who open another domain. It also keeps the
 * password-encryption setting in ViewState so postbacks can use it. UserGrid_NeedDataSource loads
 * every account row, adds derived display columns, rewrites flag columns to 0/1, then passes the
 * row array through each checked option in turn before binding it and saving the search state in
 * Session. The GetPasswordPolicyCode overloads supply the policy code shown for each row.
 */
using System;
using System.Collections;
using System.Data;
using System.Data.SqlClient;
using System.Data.SqlTypes;
using System.Web.UI.WebControls;
using Telerik.Web.UI;
using TORVINIA.MailCarrier.WebSDK;
using TORVINIA.MailCarrier.StgBase;
using TORVINIA.MailCarrier.AuxLib;

public partial class Domain_User_UserList : System.Web.UI.Page
{
    /// <summary>
    /// Domain whose accounts are listed, read from the "value" request parameter on every load,
    /// postbacks included.
    /// </summary>
    protected Guid _domainId;
    /// <summary>
    /// Grid page index from the "page" parameter, 0 when absent.
    /// </summary>
    protected int _page;
    /// <summary>
    /// True when stored passwords must be decrypted before checking; set from app config on the
    /// first load and restored from ViewState on postbacks, so it is valid in any later handler.
    /// </summary>
    protected bool _useEncPasswd;

    /// <summary>
    /// Created on first use by the GetPasswordPolicyCode overloads and reused for every row in the
    /// same request.
    /// </summary>
    protected TORVINIA.MailCarrier.WebSDK.User.PasswordPolicy _passwordPolicy;

    /// <summary>
    /// Sets formatting and UI culture from the signed-in administrator's language before controls
    /// load, so the number formats in GetUsageString follow that language; formatting needs a
    /// specific culture, while resource lookup also accepts a neutral one.
    /// </summary>
    override protected void InitializeCulture()
    {
        string locale = WebUser.CurrentUser.UiLanguage;
        System.Threading.Thread.CurrentThread.CurrentCulture = System.Globalization.CultureInfo.CreateSpecificCulture(locale);
        System.Threading.Thread.CurrentThread.CurrentUICulture = new System.Globalization.CultureInfo(locale);

        base.InitializeCulture();
    }

    protected void Page_Load(object sender, EventArgs e)
    {
        // 현재 선택된 대행사의 ID를 가져옴
        _domainId = WebParam.GetGuidParamValue("value");
        _page = WebParam.GetIntParamValue("page", 0);

        if (!IsPostBack)
        {
            WebUser.AdminInfo ai = WebUser.CurrentUser;

            // A domain administrator opening another domain's list gets New and Restore disabled
            // and skips grid setup; UserGrid_NeedDataSource repeats the same check and assigns no
            // data.
            if (ai.GroupType == Mcsp.AccessGroupType.DomainAdmin &&
                ai.DmId != _domainId)
            {
                NewButton.Enabled = false;
                RestoreButton.Enabled = false;
                return;
            }

            // 그리드의 페이지 사이즈 설정
            UserGrid.PageSize = AppSetting.GridDefaultPageSize;
            // Restores the page position passed in the query string.
            UserGrid.CurrentPageIndex = _page;

            // Only the exact string "true" turns this on; "True" or any other value leaves it off.
            _useEncPasswd = GlobalConfig.GetAppValue("UseEncryptPassword", "false") == "true";
            // Fields are reset on every request and the config is read only on the first load, so
            // the value is carried in ViewState.
            ViewState["UseEncryptPassword"] = _useEncPasswd;

            // The retiree filter is offered only when this setting is on.
            if (AppSetting.EltedexRetiree == true)
            {
                RetireeCheckBox.Visible = true;
            }
        }
        else
        {
            // Restores the flag saved on the first load for handlers that decrypt passwords.
            _useEncPasswd = (bool)ViewState["UseEncryptPassword"];
        }
    }

    protected void ApplyButton_Click(object sender, EventArgs e)
    {
        // Rebind raises NeedDataSource, which rereads the text boxes and checkboxes, so edits take
        // effect only through this button or paging.
        UserGrid.Rebind();
    }

    /// <summary>
    /// Builds the grid's row array on every bind: load, add derived columns, rewrite flags, then
    /// apply the text filter and each checked option in order.
    /// </summary>
    protected void UserGrid_NeedDataSource(object source, GridNeedDataSourceEventArgs e)
    {
        // (0) 대행사 권한을 가진 사용자가 접속한 경우 권한이 있는 대행사 외의 정보는 보여지지 않는다.
        WebUser.AdminInfo ai = WebUser.CurrentUser;
        if (ai.GroupType == Mcsp.AccessGroupType.DomainAdmin &&
            ai.DmId != _domainId)
        {
            return;
        }

        // (1) 대행사 정보를 가져온다.
        DataSet ds = null;
        System.Data.SqlClient.SqlConnection conn = new System.Data.SqlClient.SqlConnection(GlobalConfig.ConnString);
        // Table 0 of the result holds one row per account of the domain.
        ds = Mcsp.McDomainUserSelectAllEx(conn, _domainId);

        DataTable userTable = ds.Tables[0];

        try
        {
            // The block stops at the first column that already exists, so these Adds stay together
            // and in this order.
            userTable.Columns.Add("du_origin_status", typeof(int));
            userTable.Columns.Add("du_pwdpolicy");
            userTable.Columns.Add("du_blockip", typeof(int));
            userTable.Columns.Add("du_archive", typeof(int));
            userTable.Columns.Add("du_blocksend", typeof(int));
            userTable.Columns.Add("du_otpSecret");
            // When the query already returns du_otpSecret, its Add throws and this blanking is
            // skipped, so the database value survives for the masking below; otherwise the added
            // column is set to empty.
            foreach (DataRow r in userTable.Rows)
                r["du_otpSecret"] = "";
        }
        catch
        {
            // 동일 대행사 페이지 재진입에 따른 존재 컬럼 추가 예외 처리
        }

        // (2) 계정명과 계정 ID를 기준으로 데이터를 필터링
        DataRow[] userRows = null;
        // Stays empty when neither box has text; the value is also saved to Session below.
        string filter = "";

        if (UserIdTextBox.Text != "" && UserNameTextBox.Text != "")
        {
            // Both terms must match; each typed value goes through GetKeyword4Like before it is
            // placed between the % wildcards.
            filter = string.Format("du_userId LIKE '%{0}%' AND du_name LIKE '%{1}%'",
                McspUtil.GetKeyword4Like(UserIdTextBox.Text),
                McspUtil.GetKeyword4Like(UserNameTextBox.Text));
            userRows = userTable.Select(filter);
        }
        else if (UserIdTextBox.Text != "")
        {
            filter = string.Format("du_userId LIKE '%{0}%'", McspUtil.GetKeyword4Like(UserIdTextBox.Text));
            userRows = userTable.Select(filter);
        }
        else if (UserNameTextBox.Text != "")
        {
            filter = string.Format("du_name LIKE '%{0}%'", McspUtil.GetKeyword4Like(UserNameTextBox.Text));
            userRows = userTable.Select(filter);
        }
        else
        {
            // Select with no filter returns every row.
            userRows = userTable.Select();
        }

        // Flag columns are rewritten in place to 0/1 for display, so the full status bits are
        // copied to du_origin_status first; the policy check and the retiree filter read that
        // copy.
        foreach (DataRow row in userRows)
        {
            // (3) 자동전달/수신거부 플래그를 전달 처리함
            // (3-1) du_forward
            int du_forward = (int)row["du_forward"];
            // Any value with the AutomaticFarward bit set becomes 1, otherwise 0.
            row["du_forward"] = (du_forward & (int)Mcsp.UserExFlag.AutomaticFarward) > 0 ? 1 : 0;

            // (3-2) du_statu
            int du_status = (int)row["du_status"];
            row["du_status"] = (du_status & (int)Mcsp.UserStatusFlag.Enable) > 0 ? 1 : 0;
            row["du_origin_status"] = du_status;

            int du_permitProtocol = (int)row["du_permitProtocol"];
            // Only the low four bits are kept in the row; the local du_permitProtocol still holds
            // the full value and is read again for du_blockip.
            row["du_permitProtocol"] = du_permitProtocol & 0x0F; // 차단IP 통과를 사용자 서비스 정보에서 제거

            // (4) 계정 비밀번호 정책을 검증
            if (TORVINIA.MailCarrier.WebSDK.GlobalConfig.UseOnewayPassword && TORVINIA.MailCarrier.WebSDK.GlobalConfig.UseEvaluatePassword)
                row["du_pwdpolicy"] = GetPasswordPolicyCode(
                    (string)row["du_userId"],
                    row["du_pwdSetDate"],
                    (int)row["du_origin_status"],
                    McspUtil.IsNull(row["du_pwdLen"], 0),
                    McspUtil.IsNull(row["du_pwdCategory"], 0),
                    McspUtil.IsNull(row["du_pwdAccountDup"], 0));
            else
                row["du_pwdpolicy"] = GetPasswordPolicyCode((string)row["du_userId"], (string)row["du_pwd"], row["du_pwdSetDate"], (int)row["du_origin_status"]);

            // (5) 차단 IP 통과 여부 설정
            row["du_blockip"] = (du_permitProtocol & (int)Mcsp.PermitBlockIp.Pass) > 0 ? 1 : 0;

            // (6) 보관여부, 발신차단 여부 설정
            Mcsp.UserEtcFlag du_etcFlag = (Mcsp.UserEtcFlag)McspUtil.IsNull(row["du_etcflag"], 0);
            // du_archive is inverted: a set NotArchive bit gives 0, a clear one gives 1; a null
            // du_etcflag counts as 0, so archive 1 and block-send 0.
            row["du_archive"] = ((int)du_etcFlag & (int)Mcsp.UserEtcFlag.NotArchive) > 0 ? 0 : 1;
            row["du_blocksend"] = ((int)du_etcFlag & (int)Mcsp.UserEtcFlag.BlockSendMail) > 0 ? 1 : 0;
        }

        // The OTP and second-id columns are read only at schema version 730 or later.
        if (GlobalConfig.SchemaVersion >= 730)
        {
            foreach (DataRow row in userRows)
            {
                string s = McspUtil.IsNull(row["du_otpSecret"], "");
                // The secret itself never reaches the grid; it shows "o" when one is set and
                // nothing otherwise.
                row["du_otpSecret"] = s.Length > 0 ? "o" : "";

                string s2 = McspUtil.IsNull(row["du_2ndUserId"], "");
                // For example, user1 with second id alias1 is shown as "user1 (alias1)"; this runs
                // after the policy codes were computed from the plain id.
                if (s2.Length > 0)
                    row["du_userId"] = (string)row["du_userId"] + " (" + s2 + ")";
            }
        }

        // (7) 검색 옵션중에서 '일반계정만 보기'가 체크되었다면 암호정책 코드가 '-'인 레코드만 DataSource에 추가한다.
        if (NoComplexCheckBox.Checked)
        {
            // Every option filter below uses the same pattern: an array sized to the current rows
            // is filled from index 0 with the rows kept, then shrunk to that count, so the options
            // chain and each sees only the previous survivors.
            int cnt = 0;
            DataRow[] arRows = new DataRow[userRows.GetLength(0)];
            // From schema 715 the code already stored in du_pwdpolicy is reused; below it the
            // password is rechecked with the one-argument overload.
            if (GlobalConfig.SchemaVersion >= 715)
            {
                if (TORVINIA.MailCarrier.WebSDK.GlobalConfig.UseOnewayPassword && TORVINIA.MailCarrier.WebSDK.GlobalConfig.UseEvaluatePassword)
                {
                    foreach (DataRow row in userRows)
                    {
                        string policy = (string)row["du_pwdpolicy"];
                        // Only rows whose code is exactly "AC-L" or "ACDL" are dropped; any other
                        // code counts as an ordinary account.
                        if (policy != "AC-L" && policy != "ACDL")
                            arRows[cnt++] = row;
                    }
                }
                else
                {
                    foreach (DataRow row in userRows)
                    {
                        string policy = (string)row["du_pwdpolicy"];
                        // Here only "ACDL" is dropped.
                        if (policy != "ACDL")
                            arRows[cnt++] = row;
                    }
                }
            }
            else
            {
                foreach (DataRow row in userRows)
                {
                    // Rows are kept only when the simple check returns "-".
                    string policy = GetPasswordPolicyCode((string)row["du_pwd"]);

                    if (policy == "-")
                    {
                        arRows[cnt++] = row;
                    }
                }
            }
            
            // For example, 10 rows with 3 kept leave a 3-element array.
            Array.Resize(ref arRows, cnt);
            userRows = arRows;
        }

        // (8) 검색 옵션중에서 '용량 80% 넘은 계정만 보기' 가 체크되었다면 계정의 사용 용량이 허용 용량의 80%이상 차지한 레코드만 DataSource에 추가한다.
        if (FullMailboxCheckBox.Checked)
        {
            int cnt = 0;
            DataRow[] arRows = new DataRow[userRows.GetLength(0)];

            foreach (DataRow row in userRows)
            {
                long du_usedMboxSize = (long)row["du_usedMboxSize"];	// 이름만 usedMbox... 이고, DB에는 계산된 총 사용량(메일본문+첨부파일)을 갖고 있습니다.
                long du_permitMboxSize = (long)row["du_permitMboxSize"];

                // 첨부파일 제외 용량만 표시하는 9.2B 메일보관소 환경에서 첨부파일 용량까지 더해서 비교를 하니
                // 화면에 표시되는 용량은 70%면 넘어버리고 실제 DB 상으로는 첨부파일 용량 빼면 70% 밑일 경우가 생김.
                // => 총 사용량으로 수정.
                if (((du_usedMboxSize * 100)/du_permitMboxSize) >= 80)
                {
                    arRows[cnt++] = row;
                }
            }

            Array.Resize(ref arRows, cnt);
            userRows = arRows;
        }

        // (9) 검색 옵션중에서 '발신차단'이 체크되었다면 발신차단인 계정만 보이도록 한다.
        if (BlockSendingCheckBox.Checked)
        {
            int cnt = 0;
            DataRow[] arRows = new DataRow[userRows.GetLength(0)];
            foreach (DataRow row in userRows)
            {
                // Reads the 0/1 value set from BlockSendMail in the row loop above.
                if ((int)row["du_blocksend"] > 0)
                {
                    arRows[cnt++] = row;
                }
            }
            Array.Resize(ref arRows, cnt);
            userRows = arRows;
        }

        // (10) 검색 옵션중에서 'IP 통과'가 체크되었다면 IP 통과인 계정만 보이도록 한다.
        if (OvsIpCheckBox.Checked)
        {
            int cnt = 0;
            DataRow[] arRows = new DataRow[userRows.GetLength(0)];
            foreach (DataRow row in userRows)
            {
                // Keeps rows whose du_blockip is 0, that is, rows whose Pass bit was clear in
                // du_permitProtocol.
                if ((int)row["du_blockip"] == 0)
                {
                    arRows[cnt++] = row;
                }
            }
            Array.Resize(ref arRows, cnt);
            userRows = arRows;
        }

        if (RetireeCheckBox.Checked)
        {
            int cnt = 0;
            DataRow[] arRows = new DataRow[userRows.GetLength(0)];
            foreach (DataRow row in userRows)
            {
                // du_status now holds only 0/1, so the full bits come from du_origin_status.
                Mcsp.UserStatusFlag du_status = (Mcsp.UserStatusFlag)row["du_origin_status"];
                if (((int)du_status & (int)Mcsp.UserStatusFlag.Retiree) > 0)
                {
                    arRows[cnt++] = row;
                }
            }
            Array.Resize(ref arRows, cnt);
            userRows = arRows;
        }

        // (11) 필터링된 데이터를 그리드에 전달
        UserGrid.DataSource = userRows;

        // Excel 내보내기할 때 사용하기 위해 필터 정보를 저장해 둠
        Session["userlist_domainId"] = _domainId;
        // The text filter is stored as the finished DataTable expression, empty when no term was
        // entered.
        Session["userlist_filter"] = filter;
        Session["userlist_nocomplex"] = NoComplexCheckBox.Checked;
        Session["userlist_fullmailbox"] = FullMailboxCheckBox.Checked;
        Session["userlist_blocksending"] = BlockSendingCheckBox.Checked;
    }

    /// <summary>
    /// Builds the inline script for a row's delete button; returning the confirm result lets the
    /// click go on only when the administrator confirms.
    /// </summary>
    protected string GetConfirmText(string userId)
    {
        return string.Format("return confirm('메일 계정을 삭제하면 포함된 모든 메일 및 주소록 데이터가 함께 삭제됩니다. [{0}] 계정을 삭제하시겠습니까?');", userId);
    }

    /// <summary>
    /// Joins the names of the set service bits, e.g. Smtp and Imap give "SMTP/IMAP"; TrimEnd drops
    /// the trailing slash, and no bits give an empty string.
    /// </summary>
    protected string GetPermitService(int flag)
    {
        Mcsp.UserServiceFlag sFlag = (Mcsp.UserServiceFlag)flag;
        string permitService = "";
        if ((sFlag & Mcsp.UserServiceFlag.Smtp) > 0)
            permitService += "SMTP/";
        if ((sFlag & Mcsp.UserServiceFlag.Pop3) > 0)
            permitService += "POP3/";
        if ((sFlag & Mcsp.UserServiceFlag.Imap) > 0)
            permitService += "IMAP/";
        if ((sFlag & Mcsp.UserServiceFlag.Web) > 0)
            permitService += "WEB/";

        return permitService.TrimEnd(' ', '/');
    }

    protected void UserGrid_DeleteCommand(object source, GridCommandEventArgs e)
    {
        int itemIndex = e.Item.ItemIndex;

        // The id comes from the grid's data keys, so du_id must be among the table view's key
        // names.
        Guid du_id = (Guid)((Hashtable)e.Item.OwnerTableView.DataKeyValues[itemIndex])["du_id"];

        // The directory entry is removed before any database step runs.
        LdapConnector lc = new LdapConnector(GlobalConfig.ConnString, _domainId);
        lc.DeleteUser(du_id);

        SqlConnection conn = new SqlConnection(GlobalConfig.ConnString);
        try
        {
            conn.Open();

            // The row is read first so the log text can carry user id and domain name; when no row
            // is found nothing more happens.
            DataSet ds = Mcsp.McDomainUserSelectById2(conn, du_id);

            if (ds.Tables[0].Rows.Count > 0)
            {
                DataRow row = ds.Tables[0].Rows[0];

                // Marking the account for later deletion is tried first; if that throws, the
                // account is deleted at once and the log records an immediate deletion.
                try
                {
                    Mcsp.McDomainUserTobeDeleted(conn, du_id);

                    Mcsp.McAdminAccessLogInsert(conn, null, WebUtil.GetClientIP(),
                        (SqlString)WebUser.CurrentUser.UserId, (int)AdminLogType.AdminModified,
                        (SqlString)string.Format("계정 삭제: {0}@{1}({2})", row["du_userId"], row["dm_name"], du_id));
                }
                catch
                {
                    Mcsp.McDomainUserDelete(conn, du_id);

                    Mcsp.McAdminAccessLogInsert(conn, null, WebUtil.GetClientIP(),
                        (SqlString)WebUser.CurrentUser.UserId, (int)AdminLogType.AdminModified,
                        (SqlString)string.Format("계정 즉시 삭제: {0}@{1}({2})", row["du_userId"], row["dm_name"], du_id));
                }
            }
        }
        finally
        {
            // Runs even when a step above throws.
            conn.Close();
        }
    }

    /// <summary>
    /// Bytes to MB, e.g. 524288000 gives "500.0 MB".
    /// </summary>
    protected string GetUsageString(long permitSize)
    {
        return string.Format("{0:F1} MB", (double)permitSize / 1048576.0);
    }

    /// <summary>
    /// Bytes to GB with a percentage; above 80 percent the text is wrapped in red, e.g. 8.5 of 10
    /// GB gives 85.0% in red, while exactly 80.0% stays plain.
    /// </summary>
    protected string GetUsageString(long usedSize, long permitSize)
    {
        double percent = (double)usedSize * 100.0 / (double)permitSize;
        if (percent > 80)
        {
            return string.Format("<font color='red'>{0:F1}/{1:F1} GB ({2:F1}%)</font>",
                (double)usedSize / 1073741824.0, (double)permitSize / 1073741824.0, percent);
        }
        else
        {
            return string.Format("{0:F1}/{1:F1} GB ({2:F1}%)",
                (double)usedSize / 1073741824.0, (double)permitSize / 1073741824.0, percent);
        }
    }


    /// <summary>
    /// isAdmin comes from the Admin status bit and a missing set date becomes the current UTC time;
    /// the shared policy object writes the code into strPolicy.
    /// </summary>
    protected string GetPasswordPolicyCode(string account, object pwdSetDateField, int userStatus, int pwdLength, int pwdCategoryCount, int pwdAccountDupCheck)
    {
        if (null == _passwordPolicy)
            _passwordPolicy = new TORVINIA.MailCarrier.WebSDK.User.PasswordPolicy();

        bool isAdmin = ((userStatus & (int)Mcsp.UserStatusFlag.Admin) > 0);
        DateTime pwdSetDate = McspUtil.IsNull(pwdSetDateField, DateTime.UtcNow);

        string strPolicy;
        _passwordPolicy.Check4OnewayPassword(account, pwdSetDate, isAdmin, pwdLength, pwdCategoryCount, pwdAccountDupCheck, out strPolicy);

        return strPolicy;
    }

    protected string GetPasswordPolicyCode(string account, string passwd, object pwdSetDateField, int userStatus)
    {
        // Stored passwords are decrypted first when the encryption setting is on.
        if (_useEncPasswd)
            passwd = TORVINIA.MailCarrier.Crypt.CryptPassword.Decrypt(passwd);

        if (null == _passwordPolicy)
            _passwordPolicy = new TORVINIA.MailCarrier.WebSDK.User.PasswordPolicy();

        bool isAdmin = ((userStatus & (int)Mcsp.UserStatusFlag.Admin) > 0);
        DateTime pwdSetDate = McspUtil.IsNull(pwdSetDateField, DateTime.UtcNow);

        string strPolicy;
        // With one-way passwords the check gets the current time and a non-admin flag, so the
        // password and the stored date play no part.
        if (TORVINIA.MailCarrier.WebSDK.GlobalConfig.UseOnewayPassword)
            _passwordPolicy.Check4OnewayPassword(account, DateTime.UtcNow, false, out strPolicy);
        else
            _passwordPolicy.Check(account, passwd, pwdSetDate, isAdmin, out strPolicy);

        return strPolicy;
    }

    /// <summary>
    /// Simple rule for older schemas: fewer than 6 characters gives "-"; otherwise at least two of
    /// upper case, lower case, digit and special gives "O". For example "abcdef1" has lower case
    /// and a digit and gives "O", while "abcdefg" gives "-".
    /// </summary>
    protected string GetPasswordPolicyCode(string passwd)
    {
        if (_useEncPasswd)
            passwd = TORVINIA.MailCarrier.Crypt.CryptPassword.Decrypt(passwd);

        if (passwd.Length < 6)
            return "-";

        // Only ASCII letters, digits and these symbols count; any other character adds to no
        // class.
        string specials = "`~!@#$%^&*()-_=+\\|[{]};:'\",<.>/?";
        bool hasUpperCase = false;
        bool hasLowerCase = false;
        bool hasNumeric = false;
        bool hasSpecial = false;

        string tmpPasswd = passwd;
        for (int i = 0; i < tmpPasswd.Length; i++)
        {
            char ch = tmpPasswd[i];
            if (ch >= 'A' && ch <= 'Z')
                hasUpperCase = true;
            if (ch >= 'a' && ch <= 'z')
                hasLowerCase = true;
            if (ch >= '0' && ch <= '9')
                hasNumeric = true;
            if (specials.IndexOf(ch) != -1)
                hasSpecial = true;
        }

        int weight = 0;
        if (hasUpperCase == true) weight++;
        if (hasLowerCase == true) weight++;
        if (hasNumeric == true) weight++;
        if (hasSpecial == true) weight++;

        if (weight < 2)
            return "-";

        return "O";
    }
}
