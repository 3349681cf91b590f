/*
 * Creates a new mail user in a domain or edits an existing one, from one tabbed form. Page_Load
 * reads the query parameters. On the first request it either fills defaults (SetNewUserConfig) or
 * loads the stored user (LoadUserConfig), and both end with license and domain quota checks that
 * leave the remaining allowance in ViewState. ApplyButton_Click repeats the admin's domain check,
 * then calls CreateNewUser or UpdateUser. Those turn the form controls into flag values, check the
 * sizes against the ViewState allowances, write in one transaction, then log, update LDAP, and
 * redirect or close. Group list items carry a one-letter prefix on their value (N, A or D) that
 * marks pending additions and removals for UpdateUser to apply.
 */
using System;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.HtmlControls;
using System.Data.SqlClient;
using System.Data.SqlTypes;
using System.Data;
using System.Text;
using Telerik.Web.UI;

using TORVINIA.MailCarrier;
using TORVINIA.MailCarrier.StgBase;
using static TORVINIA.MailCarrier.StgBase.Mcsp;
using TORVINIA.MailCarrier.AuxLib;
using TORVINIA.MailCarrier.WebSDK;
using TORVINIA.MailCarrier.WebSDK.User;

public partial class Domain_User_UserConfig : System.Web.UI.Page
{
    /// <summary>
    /// Only UpdateAccount2 throws it, for an invalid or already used second account id; UpdateUser
    /// catches it, shows its message and focuses the second id box.
    /// </summary>
    class DuplicateException : Exception
    {
        /// <summary>
        /// The message goes straight to SetErrorLabel, so it should be user-facing resource text.
        /// </summary>
        public DuplicateException(string errMsg)
            : base(errMsg)
        {
        }
    }

    /// <summary>
    /// True only when the "newuser" query value is exactly "true"; it is set again on every request
    /// in Page_Load.
    /// </summary>
    private bool _newUser;
    /// <summary>
    /// The user being edited and the domain the user is created in or belongs to, both read from
    /// the query string on each request.
    /// </summary>
    private Guid _userId, _domainId;
    /// <summary>
    /// List page number, "0" when absent, passed back to UserList.aspx by GotoListPage so the list
    /// reopens on the same page.
    /// </summary>
    private string _page;

    /// <summary>
    /// Protected so the markup can read it; when false, Page_Load hides IntranetPanel.
    /// </summary>
    protected bool _intranetZone;

    /// <summary>
    /// Runs before the controls load, so resource strings and formats such as the "G" date in
    /// LastChangedDateLabel follow the signed-in admin's UI language; CreateSpecificCulture turns a
    /// neutral name into a specific culture, which formatting needs.
    /// </summary>
    protected override void InitializeCulture()
    {
        string lang = WebUser.CurrentUser.UiLanguage;
        System.Threading.Thread.CurrentThread.CurrentCulture = System.Globalization.CultureInfo.CreateSpecificCulture(lang);
        System.Threading.Thread.CurrentThread.CurrentUICulture = new System.Globalization.CultureInfo(lang);
        base.InitializeCulture();
    }

    /// <summary>
    /// Fields are not kept between requests, so every request, postbacks included, reads them again
    /// from the query string.
    /// </summary>
    protected void Page_Load(object sender, EventArgs e)
    {
        _newUser = WebParam.GetStrParamValue("newuser") == "true";
        _userId = WebParam.GetGuidParamValue("user");
        _domainId = WebParam.GetGuidParamValue("domain");
        _page = WebParam.GetStrParamValue("page", "0");
        // Case-sensitive: only the exact text "true" turns the intranet zone on.
        _intranetZone = GlobalConfig.GetAppValue("IntranetZone", "false") == "true";

        // Controls keep their values through ViewState on postbacks, so the form is filled only on
        // the first request.
        if (!this.IsPostBack)
        {
            // Int64.MaxValue means no domain cap; CheckDomainResriction overwrites these only for
            // limits other than -1, and CheckDomainPermitSize reads them on apply.
            ViewState["permitMboxSize"] = Int64.MaxValue;
            ViewState["permitFboxSize"] = Int64.MaxValue;

            // 사용자가 relay이면 ApplyButton을 disable한다.
            WebUser.AdminInfo admin = WebUser.CurrentUser;
            // && binds before ||: a domain admin is stopped when the query domain is not theirs,
            // or, when editing, when the user's stored domain is not theirs; short-circuiting
            // means UserDomainId runs only in the edit case after the first test passes.
            if (admin.GroupType == AccessGroupType.DomainAdmin && (admin.DmId != _domainId || !_newUser && admin.DmId != UserDomainId()))
            {
                // Returning leaves Page_Load entirely, so the form stays empty and the referee
                // autocomplete script at the end is not registered on this request.
                ApplyButton.Enabled = false;
                return;
            }

            SqlConnection conn = new SqlConnection(GlobalConfig.ConnString);
            // 도메인 정보
            DataSet ds = Mcsp.McDomainSelectById(conn, _domainId);
            // When no domain row exists, both labels keep their markup text; otherwise both show
            // "@" and the domain name, which the admin log also appends to the account.
            if (ds.Tables[0].Rows.Count > 0)
            {
                DataRow drDomain = ds.Tables[0].Rows[0];

                DomainLabel.Text = DomainLabel2.Text = "@" + (string)drDomain["dm_name"];
            }

            if (_newUser)
            {
                SetNewUserConfig();
                // The tab is found by index, so reordering tabs in the markup changes which tab is
                // hidden.
                RadTabStrip1.Tabs[7].Visible = false;   // 사용자를 새로만드는 경우 전자서명 탭을 제외합니다.
            }
            else
            {
                LoadUserConfig();
                RadTabStrip1.Tabs[7].Visible = false;   // 현재는 제외합니다.
            }

            this.UserTextBox.Focus();

            if (!_intranetZone)
                IntranetPanel.Visible = false;
        }

        // Runs on every request, postbacks included, because a registered client script block is
        // emitted only in the response it was registered for.
        this.LoadAutoCompleteData4Referee();
    }

    /// <summary>
    /// A new user needs room under the license for one more user, while an existing user needs only
    /// a valid license; on failure the apply button is disabled and the error shown.
    /// </summary>
    private bool CheckLicense(bool newUser)
    {
        License license = new License(GlobalConfig.ConnString);
        bool validLicense = (newUser ? license.CanCreateUser() : license.IsValidUserLicense());
        if (!validLicense)
        {
            SetErrorLabel(Resources.ErrorMsg.InsufficientLicense);
            ApplyButton.Enabled = false;
            return false;
        }
        return true;
    }

    /// <summary>
    /// Reads the domain's permit row, where -1 means unlimited for each of user count, mailbox
    /// total and filebox total. For the count, a new user is blocked when sum &gt;= max (no room
    /// for one more), while an edit is blocked only when sum &gt; max. For example, max 10 and sum
    /// 10 blocks creation but allows editing.
    /// </summary>
    private bool CheckDomainResriction(bool newUser, long mboxSize, long fboxSize)
    {
        // Stays false when the domain row count is not exactly one; the ViewState allowances then
        // keep their Int64.MaxValue defaults.
        bool applyResult = false;

        SqlConnection conn = new SqlConnection(GlobalConfig.ConnString);
        DataSet ds = Mcsp.McDomainGetPermitInfo(conn, _domainId);
        if (ds.Tables[0].Rows.Count == 1)
        {
            applyResult = true;

            DataRow drDomain = ds.Tables[0].Rows[0];
            Int32 maxUser = (Int32)drDomain["dm_maxuser"];
            Int32 sumUser = (Int32)drDomain["dm_sumuser"];
            if (newUser)
            {
                if (maxUser != -1 && sumUser >= maxUser)
                {
                    SetErrorLabel(Resources.ErrorMsg.InsufficientUser);
                    ApplyButton.Enabled = false;
                    applyResult = false;
                }
            }
            else
            {
                if (maxUser != -1 && sumUser > maxUser)
                {
                    SetErrorLabel(Resources.ErrorMsg.InsufficientUser);
                    ApplyButton.Enabled = false;
                    applyResult = false;
                }
            }

            // The domain sum already includes this user's allocation, so an edit adds it back: max
            // 1000 MB, sum 900 MB and a user with 50 MB give 150 MB allowed; a negative result is
            // clamped to 0.
            Int64 maxMbox = (Int64)drDomain["dm_maxmbox"];
            Int64 sumMbox = (Int64)drDomain["dm_summbox"];
            if (maxMbox != -1)
            {
                Int64 permitMboxSize = maxMbox - sumMbox;
                if (!newUser)
                    permitMboxSize += mboxSize;
                if (permitMboxSize < 0)
                    permitMboxSize = 0;

                ViewState["permitMboxSize"] = permitMboxSize;
                // The allowance stays in bytes in ViewState, while the label shows whole MB by
                // integer division, so 1.5 MB shows as "1 MB".
                long permitMboxMB = (permitMboxSize / (1024 * 1024));
                MaxMboxLabel.Text = string.Format("{0} MB", permitMboxMB);
                // Only for a new user is the default size lowered to the allowance, and only when
                // the allowance is above 0 MB; with 0 the default remains and
                // CheckDomainPermitSize rejects it on apply. long.Parse relies on SetNewUserConfig
                // having filled the box.
                if (newUser)
                {
                    long userMboxMB = long.Parse(SizeTextBox.Text);
                    if (userMboxMB > permitMboxMB && permitMboxMB > 0)
                        SizeTextBox.Text = permitMboxMB.ToString();
                }
            }
            // Same calculation as the mailbox above, for the filebox total, its allowance and
            // FileboxSizeTextBox.
            Int64 maxFbox = (Int64)drDomain["dm_maxfbox"];
            Int64 sumFbox = (Int64)drDomain["dm_sumfbox"];
            if (maxFbox != -1)
            {
                Int64 permitFboxSize = maxFbox - sumFbox;
                if (!newUser)
                    permitFboxSize += fboxSize;
                if (permitFboxSize < 0)
                    permitFboxSize = 0;

                ViewState["permitFboxSize"] = permitFboxSize;
                long permitFboxMB = (permitFboxSize / (1024 * 1024));
                MaxFboxLabel.Text = string.Format("{0} MB", permitFboxMB);
                if (newUser)
                {
                    long userFboxMB = long.Parse(FileboxSizeTextBox.Text);
                    if (userFboxMB > permitFboxMB && permitFboxMB > 0)
                        FileboxSizeTextBox.Text = permitFboxMB.ToString();
                }
            }
        }

        return applyResult;
    }

    /// <summary>
    /// New users start enabled, with SMTP, POP3, IMAP, web mobile, webmail, IP block, archive and
    /// spam-box copy on, and with the extended protocol options and spam subject marking off.
    /// </summary>
    private void SetNewUserConfig()
    {
        PwdLabel.Visible = false;
        UseCheckBox.Checked = true;
        SmtpCheckBox.Checked = true;
        Pop3CheckBox.Checked = true;
        ImapCheckBox.Checked = true;
        WebMobileCheckBox.Checked = true;
        WebMailCheckBox.Checked = true;
        IpBlockCheckBox.Checked = true;
        ArchiveCheckBox.Checked = true;
        SmtpExCheckBox.Checked = false;
        Pop3ExCheckBox.Checked = false;
        ImapExCheckBox.Checked = false;                
		SpamSubjectCheckBox.Checked = false;
        SpamboxCheckBox.Checked = true;

        // The using block closes the connection even if a query throws.
        using (SqlConnection conn = new SqlConnection(GlobalConfig.ConnString))
        {
            conn.Open();

            // 그룹 정보
            DataSet ds = Mcsp.McAccessGroupSelectByDomain(conn, _domainId);
            // Each item value is "N" plus the group id, meaning no pending change. Relay-send
            // groups are skipped, SubDomain groups start in the member list so a new user joins
            // them, and the rest are offered as available.
            foreach (DataRow dr in ds.Tables[0].Rows)
            {
                string text = (string)dr["ag_name"];
                string value = "N" + dr["ag_id"].ToString();
                AccessGroupType type = (AccessGroupType)dr["ag_type"];
                if (type == AccessGroupType.RelaySendOnly)  // relay-send group은 포함하지 않도록 함
                    continue;
                else if (type == AccessGroupType.SubDomain)
                    MyGroupListBox.Items.Add(new ListItem(text, value));
                else
                    GroupListBox.Items.Add(new ListItem(text, value));
            }

            // Default sizes in MB come from the global config table; an empty value falls back to
            // the DefaultMailboxSize and DefaultFileboxSize app settings, then to 100.
            string config;
            Mcsp.McGlobalConfigGetValue(conn, "UserDefaultMailboxSizeMB", out config);
            SizeTextBox.Text = (config != "" ? config : GlobalConfig.GetAppIntValue("DefaultMailboxSize", 100).ToString());
            Mcsp.McGlobalConfigGetValue(conn, "UserDefaultFileboxSizeMB", out config);
            FileboxSizeTextBox.Text = (config != "" ? config : GlobalConfig.GetAppIntValue("DefaultFileboxSize", 100).ToString());
        }

        // With list=false a save ends in ClosePage instead of a redirect, so the list button is
        // swapped for Cancel.
        if(WebParam.GetStrParamValue("list") == "false")
        {
            GoListButton.Visible = false;
            CancelButton.Visible = true;
        }

        // Both run after the size boxes are filled, because CheckDomainResriction may lower them;
        // zeros are passed since a new user has no allocation to add back.
        CheckLicense(true);
        CheckDomainResriction(true, 0, 0);
    }

    /// <summary>
    /// The account name of an existing user cannot be changed here, so its box is disabled.
    /// </summary>
    private void LoadUserConfig()
    {
        // 사용자 계정 정보
        UserTextBox.Enabled = false;
        PwdLabel.Visible = true;

        // 파일박스, 메일박스 사이즈 기록
        long permitMboxSize = 0;
        // Both stay 0 when the user row is missing, so the domain check at the end then adds
        // nothing back.
        long permitFboxSize = 0;

        SqlConnection conn = new SqlConnection(GlobalConfig.ConnString);
        DataSet ds = Mcsp.McDomainUserSelectById(conn, _userId);
        // If the user row is missing, only the apply button is disabled; the list-button swap and
        // the license and domain checks below still run.
        if (ds.Tables[0].Rows.Count > 0)
        {
            DataRow drUser = ds.Tables[0].Rows[0];
            UserTextBox.Text = (string)drUser["du_userId"];
            NameTextBox.Text = (string)drUser["du_name"];
            DescTextBox.Text = McspUtil.IsNull(drUser["du_desc"], "");

            // Status is a bit set, and each box reflects one bit; the NoPwdAge and OnlyOutbound
            // boxes are hidden on schema versions below 715 and 730.
            UserStatusFlag usf = (UserStatusFlag)drUser["du_status"];
            UseCheckBox.Checked = ((int)usf & (int)UserStatusFlag.Use) > 0;
            NoPwdAgeCheckBox.Checked = ((int)usf & (int)UserStatusFlag.NoPwdAge) > 0;
            OnlyOutCheckBox.Checked = ((int)usf & (int)UserStatusFlag.OnlyOutbound) > 0;
            if (GlobalConfig.SchemaVersion < 715)
                NoPwdAgeCheckBox.Visible = false;
            if (GlobalConfig.SchemaVersion < 730)
                OnlyOutCheckBox.Visible = false;

            // The stored time is converted to local time and shown in the general "G" format of
            // the culture set in InitializeCulture.
            LastChangedDateLabel.Text = ((DateTime)drUser["du_pwdSetDate"]).ToLocalTime().ToString("G");

            this.LoadRetireeConfig(usf);

            // Sizes are stored in bytes and shown in MB with a floor of 1, so a 512 KB allocation
            // shows as 1, and saving unchanged would then write 1 MB.
            permitMboxSize = (Int64)drUser["du_permitMboxSize"];
            permitFboxSize = (Int64)drUser["du_permitFboxSize"];
            SizeTextBox.Text = Math.Max(1, (permitMboxSize / (1024 * 1024))).ToString();
            FileboxSizeTextBox.Text = Math.Max(1, (permitFboxSize / (1024 * 1024))).ToString();

            long permit, usage;
            Mcsp.McDomainUserGetMailboxUsage(conn, _userId, out permit, out usage);
            // Percent is usage * 100 / permit in double arithmetic: 52428800 of 104857600 bytes
            // shows "50.0 MB (50.0%)"; a zero permit gives a non-numeric percent rather than an
            // exception.
            MBoxUsageLabel.Text = string.Format("{0:F1} MB ({1:F1}%)", usage / 1048576.0, usage * 100.0 / permit);

            // The same two variables are passed by reference and reused for the filebox figures.
            Mcsp.McDomainUserGetFileboxUsage(conn, _userId, ref permit, ref usage);
            FBoxUsageLabel.Text = string.Format("{0:F1} MB ({1:F1}%)", usage / 1048576.0, usage * 100.0 / permit);

            // 수신전달정보
            UserForwardFlag fwFlag = (UserForwardFlag)drUser["du_forward"];
            // The forward list is one semicolon-separated string; SetForwardInfo splits it back
            // into list items.
            string strForwardList = (string)drUser["du_forwardList"];
            SetForwardInfo(fwFlag, strForwardList);

            // 사용허가 프로토콜
            UserServiceFlag usvf = (UserServiceFlag)drUser["du_permitProtocol"];
            SetServicePermitInfo(usvf);

            // Spam 옵션
            UserSpamFlag uspf = (UserSpamFlag)drUser["du_SpamOption"];
            SetSpamInfo(uspf);

            // 그룹 정보
            DataSet ds2 = Mcsp.McAccessGroupSelectByUser(conn, _userId);
            // Groups the user already belongs to go to the member list with an "N" prefix,
            // skipping relay-send groups.
            foreach (DataRow dr in ds2.Tables[0].Rows)
            {
                string text = (string)dr["ag_name"];
                string value = "N" + dr["ag_id"].ToString();
                AccessGroupType type = (AccessGroupType)dr["ag_type"];
                if (type == AccessGroupType.RelaySendOnly)  // relay-send group은 포함하지 않도록 함
                    continue;
                else
                    MyGroupListBox.Items.Add(new ListItem(text, value));
            }
            // With ag_id as primary key, Select below finds membership; setting the key throws if
            // the user's table holds the same ag_id twice.
            DataTable tb = ds2.Tables[0];
            tb.PrimaryKey = new DataColumn[1] { tb.Columns["ag_id"] };
            DataSet ds3 = Mcsp.McAccessGroupSelectByDomain(conn, _domainId);
            // Domain groups with no matching row in the user's table are offered in the available
            // list; relay-send groups are again left out.
            foreach (DataRow dr in ds3.Tables[0].Rows)
            {
                AccessGroupType type = (AccessGroupType)dr["ag_type"];
                if (type == AccessGroupType.RelaySendOnly)  // relay-send group은 포함하지 않도록 함
                    continue;
                DataRow[] rows = tb.Select(string.Format("ag_id='{0}'", dr["ag_id"].ToString()));
                if (rows.GetLength(0) == 0)
                {
                    string text = (string)dr["ag_name"];
                    string value = "N" + dr["ag_id"].ToString();
                    GroupListBox.Items.Add(new ListItem(text, value));
                }
            }

            // 할당 mbox size
	        permitMboxSize = (Int64)drUser["du_permitMboxSize"];

            // IMAP Client
            ClientDropDownList.SelectedIndex = 0;
            // A null IMAP client becomes 0; the dropdown item whose value text matches is
            // selected, and index 0 stays when none matches.
            int du_imapclient = McspUtil.IsNull(drUser["du_imapclient"], 0);
            string imapclient = du_imapclient.ToString();
            for (int i = 0; i < ClientDropDownList.Items.Count; ++i)
            {
                ListItem item = ClientDropDownList.Items[i];
                if (item.Value == imapclient)
                {
                    ClientDropDownList.SelectedIndex = i;
                    break;
                }
            }

            // A null daily limit reads as 100, and -1 means unlimited; then the unlimited option
            // is checked and the box prefilled with 100, so switching to limited has a value.
            int userPermitSentDaily = McspUtil.IsNull(drUser["du_permitSentDaily"], 100);
            UserEtcFlag uef = (UserEtcFlag)McspUtil.IsNull(drUser["du_etcflag"], 0);
            BlockCheckBox.Checked = ((int)uef & (int)UserEtcFlag.Block) > 0;
            if (userPermitSentDaily == -1)
            {
                UnlimitMaxRelayButton.Checked = true;
                MaxRelayTextBox.Text = "100";
            }
            else
            {
                LimitMaxRelayButton.Checked = true;
                MaxRelayTextBox.Text = userPermitSentDaily.ToString();
            }
            // Inverted bit: the archive box is checked when NoSentDaily is clear, and both save
            // paths set NoSentDaily when the box is unchecked.
            ArchiveCheckBox.Checked = ((int)uef & (int)UserEtcFlag.NoSentDaily) <= 0;  //false이면 체크 ON

            // When the panel stays hidden, the box stays unchecked, so UpdateUser clears the
            // AddReferer bit on save.
            if (AppSetting.UseSendMailReferer)
            {
                AutoRefererCheckBox.Checked = ((int)uef & (int)UserEtcFlag.AddReferer) > 0;
                AutoRefererPanel.Visible = true;
            }
            // Second account id, referees and one-time password state exist only from schema
            // version 730.
            if (GlobalConfig.SchemaVersion >= 730)
            {
                // password part      
                User2ndTextBox.Enabled = true;  // for updating

                RefereePanel.Visible = true;
                this.RefereeTextBox.Attributes["autocomplete"] = "off";
                this.RadAjaxPanel3.Visible = true;  // for referee document ready. 

                // A non-empty stored secret means a one-time password is set up, so the delete
                // button is enabled.
                if (McspUtil.IsNull(drUser["du_otpSecret"], "").Length > 0)
                {
                    OtpUseLabel.Text = Resources.McRes.GoogleOtpUse;
                    DeleteOtpButton.Enabled = true;
                }
                else
                {
                    OtpUseLabel.Text = Resources.McRes.GoogleOtpNotUse;
                    DeleteOtpButton.Enabled = false;
                }

                // The original second id is kept in ViewState so UpdateAccount2 can skip the
                // update when the text is unchanged, ignoring case.
                this.ViewState["User2ndTextBox.OringinValue"] = (User2ndTextBox.Text = McspUtil.IsNull(drUser["du_2ndUserId"], ""));

                // load referee
                RefereeTextBox.Text = "";
                // Each referee is prefixed with ";" and the leading one is dropped afterwards:
                // rows "a" and "b" give ";a;b", then "a;b".
                ds = Mcsp.McRefereeSelectByOwner(conn, _domainId, UserTextBox.Text);
                foreach (DataRow dr in ds.Tables[0].Rows)
                    RefereeTextBox.Text += ";" + (string)dr[0];
                if (RefereeTextBox.Text.Length > 0)
                    RefereeTextBox.Text = RefereeTextBox.Text.Substring(1);
            }
        }
        else
        {
            ApplyButton.Enabled = false;
        }

        if(WebParam.GetStrParamValue("list") == "false")
        {
            GoListButton.Visible = false;
            CancelButton.Visible = true;
        }

        CheckLicense(false);
        // Passes the user's current allocations in bytes so the domain check can add them back to
        // the allowance.
        CheckDomainResriction(false, permitMboxSize, permitFboxSize);
    }

    private void LoadMaxSize()
    {
        SqlConnection conn = new SqlConnection(GlobalConfig.ConnString);
        DataSet ds = Mcsp.McDomainSelectById(conn, _domainId);
        if (ds.Tables[0].Rows.Count != 1)
            return;
    }

    #region update or insert
    /// <summary>
    /// Clicks arrive as postbacks, where Page_Load skips its domain check, so the same test is
    /// repeated here; a refused click returns without a message.
    /// </summary>
    protected void ApplyButton_Click(object sender, EventArgs e)
    {
        WebUser.AdminInfo admin = WebUser.CurrentUser;
        if (admin.GroupType == AccessGroupType.DomainAdmin && (admin.DmId != _domainId || !_newUser && admin.DmId != UserDomainId()))
            return;

        if (_newUser)
            CreateNewUser();
        else
            UpdateUser();
    }

    /// <summary>The domain of the user the query names.</summary>
    private Guid UserDomainId()
    {
        // Reads the user row again and takes its dm_id column through WebUtil.GetOwnerId.
        return WebUtil.GetOwnerId(Mcsp.McDomainUserSelectById(new SqlConnection(GlobalConfig.ConnString), _userId), "dm_id");
    }

    /// <summary>
    /// Compares requested bytes with the ViewState allowances left by CheckDomainResriction; the
    /// mailbox is tested first, so only the first failure is shown. An allowance of 150 MB against
    /// a request of 200 MB gives InsufficientMboxSize.
    /// </summary>
    private bool CheckDomainPermitSize(long mboxSize, long fboxSize)
    {
        long permitMboxSize = (long)ViewState["permitMboxSize"];
        long permitFboxSize = (long)ViewState["permitFboxSize"];

        if (mboxSize > permitMboxSize)
        {
            SetErrorLabel(Resources.ErrorMsg.InsufficientMboxSize);
            return false;
        }
        if (fboxSize > permitFboxSize)
        {
            SetErrorLabel(Resources.ErrorMsg.InsufficientFboxSize);
            return false;
        }
        return true;
    }

    private void CreateNewUser()
    {
        string account = UserTextBox.Text.Trim();
        // Validation stops at the first failure: account format first, then a password of at least
        // four characters.
        if (!MailUtil.IsValidMailAccount(account))
        {
            SetErrorLabel(Resources.ErrorMsg.InvalidAccount);
            return;
        }
        if (PwdTextBox1.Text.Length < 4)
        {
            SetErrorLabel(Resources.ErrorMsg.InvalidPassword);
            return;
        }

        // Empty size boxes become 100 MB so Int64.Parse below gets a number; other non-numeric
        // text still makes it throw.
        if (SizeTextBox.Text == "")
            SizeTextBox.Text = "100";
        if (FileboxSizeTextBox.Text == "")
            FileboxSizeTextBox.Text = "100";

        // User 계정정보
        UserStatusFlag usflag = (UseCheckBox.Checked ? UserStatusFlag.Use : UserStatusFlag.NoUse);
        // Retiree is never set for a new user; only UpdateUser adds that bit.
        if (NoPwdAgeCheckBox.Checked) usflag |= UserStatusFlag.NoPwdAge;
        if (OnlyOutCheckBox.Checked) usflag |= UserStatusFlag.OnlyOutbound;

        // 수신전달정보
        UserForwardFlag fwFlag;
        string fwList;
        GetForwardInfo(out fwFlag, out fwList);

        // 사용설정
        Int64 permitMboxSize = Int64.Parse(SizeTextBox.Text) * 1024 * 1024;
        Int64 permitFboxSize = Int64.Parse(FileboxSizeTextBox.Text) * 1024 * 1024;
        // Checked before the connection opens, so a size rejection touches no database.
        if (!CheckDomainPermitSize(permitMboxSize, permitFboxSize))
            return;

        UserSpamFlag uspFlag = GetSpamInfo();
        UserServiceFlag svcFlag = GetServicePermitInfo();

        SqlConnection conn = new SqlConnection(GlobalConfig.ConnString);
        // Stays null until BeginTransaction succeeds, which the SqlException handler tests before
        // rolling back.
        SqlTransaction tran = null;
        try
        {
            conn.Open();
            tran = conn.BeginTransaction();

            // 계정정보
            string name = NameTextBox.Text.Trim();
            string password = PwdTextBox1.Text.Trim();
            // Length, character-category count and account similarity are measured on the plain
            // password before it is transformed; they are saved only under one-way passwords with
            // evaluation on.
            int pwdLength = password.Length;
            int pwdCX = DomainUser.GetPasswordCharCategoryCount(password);
            int pwdAD = DomainUser.EvalPasswordAccountDuplication(account, password);
            // Stored form: a SHA-256 hash computed from account and password (optionally the
            // Unicode variant) under one-way mode, else reversible encryption when
            // UseEncryptPassword is "true", else the text unchanged.
            if (OnewayPassword.Applied)
            {
                if (OnewayPassword.UnicodeApplied)
                    password = OnewayPassword.GetSha256HashUnicode(account, password);
                else
                    password = OnewayPassword.GetSha256Hash(account, password);
            }
            else
            {
                string sUseEncryptPassword = GlobalConfig.GetAppValue("UseEncryptPassword", "false");
                if (sUseEncryptPassword == "true")
                    password = TORVINIA.MailCarrier.Crypt.CryptPassword.Encrypt(password);
            }

            // 계정생성
            Guid userId = Mcsp.McDomainUserInsert(conn, tran, 
                    _domainId, account, name, password, (int)usflag,
                    (int)fwFlag, fwList, permitMboxSize,
                    (int)uspFlag, (int)svcFlag, permitFboxSize);

            Mcsp.McDomainUserUpdateDesc(conn, tran, userId, DescTextBox.Text.Trim());
            
            if (OnewayPassword.Applied && GlobalConfig.UseEvaluatePassword)
                McspEx.McDomainUserUpdatePasswordEvaluate(conn, tran, userId, pwdLength, pwdCX, pwdAD);

            // 그룹설정
            foreach (ListItem item in MyGroupListBox.Items)
                Mcsp.McAccessGroupUserInsert(conn, tran, new Guid(item.Value.Substring(1)), userId);

            ////////////////////////////////////////////////////////////////////////////
            // 하위 리소스 생성

            // 메일박스 생성
            Guid resId = Mcsp.McRsMailboxInsert(conn, tran, userId, "mcInbox", "", 1, (int)MailboxType.Inbox);
            Mcsp.McResourceDomainUserInsert(conn, tran, userId, resId, (int)ResCtlPermission.FullControl);
            resId = Mcsp.McRsMailboxInsert(conn, tran, userId, "mcSent", "", 1, (int)MailboxType.Sent);
            Mcsp.McResourceDomainUserInsert(conn, tran, userId, resId, (int)ResCtlPermission.FullControl);
            resId = Mcsp.McRsMailboxInsert(conn, tran, userId, "mcTemp", "", 1, (int)MailboxType.Draft);
            Mcsp.McResourceDomainUserInsert(conn, tran, userId, resId, (int)ResCtlPermission.FullControl);
            resId = Mcsp.McRsMailboxInsert(conn, tran, userId, "mcSpam", "", 1, (int)MailboxType.Spam);
            Mcsp.McResourceDomainUserInsert(conn, tran, userId, resId, (int)ResCtlPermission.FullControl);
            resId = Mcsp.McRsMailboxInsert(conn, tran, userId, "mcTrash", "", 1, (int)MailboxType.Trash);
            Mcsp.McResourceDomainUserInsert(conn, tran, userId, resId, (int)ResCtlPermission.FullControl);

            // 주소록 생성
            resId = Mcsp.McRsAddressBookInsert(conn, tran, userId, Resources.McRes.PrivateAddrBook, "", 1);
            Mcsp.McResourceDomainUserInsert(conn, tran, userId, resId, (int)ResCtlPermission.FullControl);

            // 파일박스 생성    
            resId = Mcsp.McRsFileboxInsert(conn, tran, userId, Resources.McRes.PrivateFilebox, "", 1, -1, 0, "", (int)FileboxPermFlag.None);
            Mcsp.McResourceDomainUserInsert(conn, tran, userId, resId, (int)ResCtlPermission.FullControl);
            resId = Mcsp.McRsFileboxInsert(conn, tran, userId, Resources.McRes.GuestFilebox, "", 1, -1, 0, "", (int)FileboxPermFlag.None);
            Mcsp.McResourceDomainUserInsert(conn, tran, userId, resId, (int)ResCtlPermission.FullControl);

            // 캘린더 생성
            resId = Mcsp.McRsCalendarInsert(conn, tran, userId, Resources.McRes.PrivateCalendar, "", 1);
            Mcsp.McResourceDomainUserInsert(conn, tran, userId, resId, (int)ResCtlPermission.FullControl);

            // Only Block and NoSentDaily are set for a new user; AddReferer is not.
            UserEtcFlag ueff = (BlockCheckBox.Checked ? UserEtcFlag.Block : UserEtcFlag.None);
            if (!ArchiveCheckBox.Checked)
                ueff |= UserEtcFlag.NoSentDaily;
            // Runs in the same transaction, after the insert, because it updates the row that
            // insert created.
            this.McDomainUserUpdateFlag(conn, tran, userId, (int)ueff);

            // The admin log and the LDAP call come after the commit, so they are not part of the
            // transaction and cannot undo it.
            tran.Commit();

            // adminlog
            Mcsp.McAdminAccessLogInsert(conn, null, WebUtil.GetClientIP(), WebUser.CurrentUser.UserId, (int)AdminHistoryServiceType.UserConfigChanged,
                                        string.Format("계정 생성: {0}{1}({2})", account, this.DomainLabel.Text, userId));

            LdapConnector lc = new LdapConnector(GlobalConfig.ConnString, _domainId);
            // LDAP receives the trimmed plain password, not the hashed or encrypted stored form.
            lc.CreateUser(account, PwdTextBox1.Text.Trim(), name);

            // With list=false the page registers a script call carrying the new id; otherwise it
            // redirects to the user list.
            if (WebParam.GetStrParamValue("list") == "false")
                ClosePage(userId);   // close this page.
            else
                GotoListPage();
        }
        catch (SqlException)
        {
            // After Commit the transaction's Connection is null, so an SqlException from the later
            // log insert skips the rollback.
            if (tran != null && tran.Connection != null)
                tran.Rollback();
            SetErrorLabel(Resources.ErrorMsg.UserCreateFail);
        }
        catch (DuplicateException derr)
        {
            // Shows the exception's message and returns focus to the account box.
            SetErrorLabel(derr.Message);
            this.UserTextBox.Focus();
        }
        finally
        {
            // Closes the connection on success and on every handled failure.
            conn.Close();
        }

    }

    /// <summary>
    /// Reloads the stored row to get the current password and the fields the form does not edit; if
    /// the row is gone, nothing is saved.
    /// </summary>
    private void UpdateUser()
    {
        SqlConnection conn = new SqlConnection(GlobalConfig.ConnString);
        DataSet ds = Mcsp.McDomainUserSelectById(conn, _userId);
        if (ds.Tables[0].Rows.Count > 0) {
            DataRow drUser = ds.Tables[0].Rows[0];

            int pwdLength = 0;
            int pwdCategory = 0;
            int pwdEvaluate = 0;

            // 계정정보
            string pwd;
            string decodedPassword;
            // An empty password box keeps the stored value; for LDAP it is decrypted only under
            // reversible encryption, and the evaluation figures stay 0, which later skips the
            // evaluation update.
            if (PwdTextBox1.Text.Length == 0) {    // 비밀번호를 수정하지 않음
                pwd = (string)drUser["du_pwd"];
                decodedPassword = pwd;
                if (!OnewayPassword.Applied && GlobalConfig.GetAppValue("UseEncryptPassword", "false") == "true")
                    decodedPassword = TORVINIA.MailCarrier.Crypt.CryptPassword.Decrypt(pwd);
            } else {
                // A new password goes through the same transform as CreateNewUser, using the
                // account shown in the disabled user box.
                pwd = PwdTextBox1.Text.Trim();
                pwdLength = pwd.Length;
                pwdCategory = DomainUser.GetPasswordCharCategoryCount(pwd);
                pwdEvaluate = DomainUser.EvalPasswordAccountDuplication(UserTextBox.Text, pwd);
                decodedPassword = pwd;
                if (OnewayPassword.Applied) {
                    if (OnewayPassword.UnicodeApplied)
                        pwd = OnewayPassword.GetSha256HashUnicode(UserTextBox.Text, pwd);
                    else
                        pwd = OnewayPassword.GetSha256Hash(UserTextBox.Text, pwd);
                } else {
                    string sUseEncryptPassword = GlobalConfig.GetAppValue("UseEncryptPassword", "false");
                    if (sUseEncryptPassword == "true")
                        pwd = TORVINIA.MailCarrier.Crypt.CryptPassword.Encrypt(pwd);
                }
            }
            if (SizeTextBox.Text == "")
                SizeTextBox.Text = "100";
            if (FileboxSizeTextBox.Text == "")
                FileboxSizeTextBox.Text = "100";

            UserStatusFlag usflag = (UseCheckBox.Checked ? UserStatusFlag.Use : UserStatusFlag.NoUse);
            if (NoPwdAgeCheckBox.Checked) usflag |= UserStatusFlag.NoPwdAge;
            if (OnlyOutCheckBox.Checked) usflag |= UserStatusFlag.OnlyOutbound;
            // Unlike creation, an edit can mark the user as a retiree, from the retiree panel.
            if (RetireeCheckBox.Checked) usflag |= UserStatusFlag.Retiree;

            // 수신전달정보
            UserForwardFlag fwFlag;
            string fwList;
            GetForwardInfo(out fwFlag, out fwList);

            // 사용설정
            Int64 permitMboxSize = Int64.Parse(SizeTextBox.Text) * 1024 * 1024;
            Int64 permitFboxSize = Int64.Parse(FileboxSizeTextBox.Text) * 1024 * 1024;
            if (!CheckDomainPermitSize(permitMboxSize, permitFboxSize))
                return;

            UserSpamFlag uspFlag = GetSpamInfo();
            UserServiceFlag svcFlag = GetServicePermitInfo();
            // The selected dropdown value must be an integer, as LoadUserConfig matched it against
            // the stored number.
            int imapClient = int.Parse(ClientDropDownList.SelectedItem.Value);

            // 화면에서 제공 하지 않는 사용자 정보는 기존값 가져옴.
            bool useSignature = (bool)drUser["du_useSignature"];
            SqlString textSignature = drUser["du_textSignature"] is System.DBNull ? SqlString.Null : (SqlString)(string)drUser["du_textSignature"];
            SqlString htmlSignature = drUser["du_htmlSignature"] is System.DBNull ? SqlString.Null : (SqlString)(string)drUser["du_htmlSignature"];
            // Starts from the stored flags so bits not handled here are kept; only Block,
            // AddReferer and NoSentDaily are set or cleared from their boxes.
            UserEtcFlag ueff = (UserEtcFlag)McspUtil.IsNull(drUser["du_etcflag"], 0);
            if (BlockCheckBox.Checked) ueff |= UserEtcFlag.Block; else ueff &= ~UserEtcFlag.Block;
            if (AutoRefererCheckBox.Checked) ueff |= UserEtcFlag.AddReferer; else ueff &= ~UserEtcFlag.AddReferer;
            if (!ArchiveCheckBox.Checked) ueff |= UserEtcFlag.NoSentDaily; else ueff &= ~UserEtcFlag.NoSentDaily;
            // Unlimited is stored as -1, which LoadUserConfig reads back as the unlimited option.
            int userPermitSentDaily = UnlimitMaxRelayButton.Checked ? -1 : int.Parse(MaxRelayTextBox.Text);

            SqlTransaction tran = null;
            try
            {
                conn.Open();
                tran = conn.BeginTransaction();

                Mcsp.McDomainUserUpdate(conn, tran, _userId, NameTextBox.Text.Trim(), pwd, (int)usflag,
                                    (int)fwFlag, fwList, useSignature, textSignature, htmlSignature,
                                    permitMboxSize, (int)uspFlag, (int)svcFlag, permitFboxSize, imapClient, 
                                    (int)ueff, userPermitSentDaily);

                Mcsp.McDomainUserUpdateDesc(conn, tran, _userId, DescTextBox.Text.Trim());

                // Evaluation figures are written only when a new password was typed, since
                // pwdLength stays 0 otherwise.
                if (OnewayPassword.Applied && GlobalConfig.UseEvaluatePassword && (pwdLength > 0))
                    McspEx.McDomainUserUpdatePasswordEvaluate(conn, tran, _userId, pwdLength, pwdCategory, pwdEvaluate);

                // 그룹설정
                foreach (ListItem item in GroupListBox.Items)    //삭제된 그룹
                    if (item.Value[0] == 'D')
                        Mcsp.McAccessGroupUserDelete(conn, tran, new Guid(item.Value.Substring(1)), _userId);
                foreach (ListItem item in MyGroupListBox.Items) //추가된 그룹
                    if (item.Value[0] == 'A')
                        Mcsp.McAccessGroupUserInsert(conn, tran, new Guid(item.Value.Substring(1)), _userId);

                tran.Commit();

                // adminlog
                Mcsp.McAdminAccessLogInsert(conn, null, WebUtil.GetClientIP(), WebUser.CurrentUser.UserId, (int)AdminHistoryServiceType.UserConfigChanged,
                                            string.Format("계정 수정: {0}{1}({2})", (string)drUser["du_userid"], this.DomainLabel.Text, _userId));

                // An enabled user is updated in LDAP with the plain or decrypted password; when
                // the NoUse bit is set instead, the LDAP entry is deleted by id.
                LdapConnector lc = new LdapConnector(GlobalConfig.ConnString, _domainId);
                if ((usflag & UserStatusFlag.Use) > 0)
                    lc.ModifyUser(UserTextBox.Text.Trim(), decodedPassword, NameTextBox.Text.Trim());
                else if ((usflag & UserStatusFlag.NoUse) > 0)
                    lc.DeleteUser(_userId);

                // These run after the commit, each on its own connection; a DuplicateException
                // from UpdateAccount2 skips the referee, retiree and redirect steps while the main
                // update stays saved.
                UpdateAccount2();
                this.UpdateReferee();
                this.UpdateRetiree();

                if (WebParam.GetStrParamValue("list") == "false")
                    ClosePage(_userId);   // close this page.
                else
                    GotoListPage();
            }
            catch (SqlException)
            {
                // An SqlException rethrown by UpdateReferee arrives after the commit, when
                // Connection is null, so no rollback happens.
                if (tran != null && tran.Connection != null)
                    tran.Rollback();
                SetErrorLabel(Resources.ErrorMsg.UserUpdateFail);
            }
            catch (DuplicateException derr)
            {
                // Focuses the second id box, since only UpdateAccount2 throws this exception.
                SetErrorLabel(derr.Message);
                User2ndTextBox.Focus();
            }
            finally
            {
                conn.Close();
            }
        }
    }

    private void UpdateReferee()
    {
        if (GlobalConfig.SchemaVersion >= 730)
        {
            // Referees may be separated by commas, spaces or semicolons, and empty pieces are
            // dropped: "a; b,c" gives a, b and c.
            string[] arrReferee = RefereeTextBox.Text.Split(new char[] { ',', ' ', ';' }, StringSplitOptions.RemoveEmptyEntries);
            SqlConnection conn = new SqlConnection(GlobalConfig.ConnString);
            try
            {
                conn.Open();
                // All referees of the owner are deleted, then the listed ones inserted, with no
                // transaction around the pair.
                Mcsp.McRefereeDelete(conn, null, _domainId, UserTextBox.Text);
                foreach (string referee in arrReferee)
                    Mcsp.McRefereeInsert(conn, null, _domainId, UserTextBox.Text, referee);
            }
            catch (SqlException err)
            {
                // The SqlException passes up to UpdateUser's handler.
                throw err;
            }
            finally
            {
                conn.Close();
            }
        }
    }
    /// <summary>
    /// Updates the second account id; an unchanged value (ignoring case) returns at once, and an
    /// empty value clears it without the existence checks.
    /// </summary>
    private void UpdateAccount2()
    {
        if (GlobalConfig.SchemaVersion >= 730)
        {
            string user2id = User2ndTextBox.Text.Trim();
            if (string.Compare(user2id, (string)ViewState["User2ndTextBox.OringinValue"], true) == 0)
                return;

            // Format and duplicate failures use DuplicateException so UpdateUser can show the
            // specific message; SqlExceptions are shown here and not passed up.
            if (user2id.Length > 0 && !MailUtil.IsValidMailAccount(user2id))
                throw new DuplicateException(Resources.ErrorMsg.InvalidAccount);

            SqlConnection conn = new SqlConnection(GlobalConfig.ConnString);
            try
            {
                conn.Open();
                if (user2id.Length > 0)
                {
                    // The id must not already exist as an account or alias in the domain, nor as a
                    // mailing list there, and each case has its own message.
                    if (Mcsp.McDomainUserExistAccount(conn, _domainId, user2id))
                        throw new DuplicateException(Resources.ErrorMsg.UserUpdateFail2);      // 계정1ID가 도메인 내에 계정, 별칭에 이미 있음
                    if (Mcsp.McMailingListExistAccount(conn, _domainId, user2id))
                        throw new DuplicateException(Resources.ErrorMsg.UserUpdateFail3);      // 계정1ID가 도메인 내에 계정, 별칭에 이미 있음
                }
                Mcsp.McDomainUserUpdate2ndUserId(conn, null, _userId, user2id);
            }
            catch (SqlException)
            {
                SetErrorLabel(Resources.ErrorMsg.UserUpdateFail);
            }
            finally
            {
                conn.Close();
            }
        }
    }
    #endregion
    #region forward Information
    /// <summary>
    /// Each entry gets a trailing ";": entries "a@x" and "b@y" give "a@x;b@y;"; SetForwardInfo
    /// drops the empty piece after the last separator, so the list reads back unchanged.
    /// </summary>
    private void GetForwardInfo(out UserForwardFlag fwFlag, out string fwList)
    {
        fwFlag = UserForwardFlag.None;
        if (FwApplyCheckBox.Checked) fwFlag |= UserForwardFlag.Apply;
        if (FwCopyCheckBox.Checked) fwFlag |= UserForwardFlag.SaveCopy;
        fwList = "";
        foreach (ListItem item in FwListBox.Items)
            fwList += item.Text + ";";
    }

    private void SetForwardInfo(UserForwardFlag fwFlag, string fwList)
    {
        FwApplyCheckBox.Checked = ((int)fwFlag & (int)UserForwardFlag.Apply) > 0;
        FwCopyCheckBox.Checked = ((int)fwFlag & (int)UserForwardFlag.SaveCopy) > 0;
        // Keeping a copy only applies when forwarding is on, so the copy box is enabled only then,
        // as in FwApplyCheckBox_CheckedChanged.
        FwCopyCheckBox.Enabled = FwApplyCheckBox.Checked;

        string[] lists = fwList.Split(new char[] { ';' });
        foreach (string item in lists)
            if (item != "")
                FwListBox.Items.Add(new ListItem(item));
    }
    #endregion
    #region service and spam information
    /// <summary>
    /// Each checkbox maps to one UserServiceFlag bit; SetServicePermitInfo below reads them back
    /// the same way.
    /// </summary>
    private UserServiceFlag GetServicePermitInfo()   // 사용허가프로토콜
    {
        UserServiceFlag uf = UserServiceFlag.None;
        if (SmtpCheckBox.Checked) uf |= UserServiceFlag.Smtp;
        if (Pop3CheckBox.Checked) uf |= UserServiceFlag.Pop3;
        if (ImapCheckBox.Checked) uf |= UserServiceFlag.Imap;
        if (WebMobileCheckBox.Checked) uf |= UserServiceFlag.WebAppMobile;
        if (WebMailCheckBox.Checked) uf |= UserServiceFlag.WebMail;
        if (IpBlockCheckBox.Checked) uf |= UserServiceFlag.IpBlock;
        if (SmtpExCheckBox.Checked) uf |= UserServiceFlag.SmtpEx;
        if (Pop3ExCheckBox.Checked) uf |= UserServiceFlag.Pop3Ex;
        if (ImapExCheckBox.Checked) uf |= UserServiceFlag.ImapEx;

        return uf;
    }

    private void SetServicePermitInfo(UserServiceFlag flag)
    {
        SmtpCheckBox.Checked = (((int)flag & (int)UserServiceFlag.Smtp) > 0);
        Pop3CheckBox.Checked = (((int)flag & (int)UserServiceFlag.Pop3) > 0);
        ImapCheckBox.Checked = (((int)flag & (int)UserServiceFlag.Imap) > 0);
        WebMobileCheckBox.Checked = (((int)flag & (int)UserServiceFlag.WebAppMobile) > 0);
        WebMailCheckBox.Checked = (((int)flag & (int)UserServiceFlag.WebMail) > 0);
        IpBlockCheckBox.Checked = (((int)flag & (int)UserServiceFlag.IpBlock) > 0);
        SmtpExCheckBox.Checked = (((int)flag & (int)UserServiceFlag.SmtpEx) > 0);
        Pop3ExCheckBox.Checked = (((int)flag & (int)UserServiceFlag.Pop3Ex) > 0);
        ImapExCheckBox.Checked = (((int)flag & (int)UserServiceFlag.ImapEx) > 0);
    }

    /// <summary>
    /// Each spam checkbox maps to one UserSpamFlag bit; SetSpamInfo reads them back the same way.
    /// </summary>
    private UserSpamFlag GetSpamInfo()    // 스팸 필터 
    {
        UserSpamFlag uf = UserSpamFlag.None;
        if (SpamSubjectCheckBox.Checked) uf |= UserSpamFlag.SpamSubject;
        if (SpamboxCheckBox.Checked) uf |= UserSpamFlag.CopySpambox;
        if (CharsetEnCheckBox.Checked) uf |= UserSpamFlag.CharsetEn;
        if (CharsetRuCheckBox.Checked) uf |= UserSpamFlag.CharsetRu;
        if (CharsetCnCheckBox.Checked) uf |= UserSpamFlag.CharsetCn;
        if (CharsetJpCheckBox.Checked) uf |= UserSpamFlag.CharsetJp;
        return uf;
    }

    private void SetSpamInfo(UserSpamFlag flag)
    {
        SpamSubjectCheckBox.Checked = (((int)flag & (int)UserSpamFlag.SpamSubject) > 0);
        SpamboxCheckBox.Checked = (((int)flag & (int)UserSpamFlag.CopySpambox) > 0);
        CharsetEnCheckBox.Checked = (((int)flag & (int)UserSpamFlag.CharsetEn) > 0);
        CharsetRuCheckBox.Checked = (((int)flag & (int)UserSpamFlag.CharsetRu) > 0);
        CharsetCnCheckBox.Checked = (((int)flag & (int)UserSpamFlag.CharsetCn) > 0);
        CharsetJpCheckBox.Checked = (((int)flag & (int)UserSpamFlag.CharsetJp) > 0);
    }
    #endregion

    private void SetErrorLabel(string text)
    {
        ErrorLabel.Visible = true;
        ErrorLabel.Text = text;

        // Switches the tab strip and multipage to index 0 so the form opens on its first tab along
        // with the error.
        RadTabStrip1.SelectedIndex = 0;
        RadMultiPage1.SelectedIndex = 0;
    }

    protected void FwApplyCheckBox_CheckedChanged(object sender, EventArgs e)
    {
        FwCopyCheckBox.Enabled = FwApplyCheckBox.Checked;
    }

    protected void FwAddButton_Click(object sender, EventArgs e)
    {
        if (FwEmailTextBox.Text != "")
        {
            // The address is lowercased before the duplicate check, so matches among added entries
            // ignore case.
            string text = FwEmailTextBox.Text.ToLower();
            if (FwListBox.Items.FindByText(text) == null)
            {
                // Counts each entry plus its separator, matching the stored string from
                // GetForwardInfo.
                int length = 0;
                foreach (ListItem item in FwListBox.Items)
                    length += item.Text.Length + 1;

                // Before schema 716 the stored list must stay under 255 characters: 240 existing
                // plus a 20-character address gives 261 and is rejected.
                if (GlobalConfig.SchemaVersion >= 716 || length + text.Length + 1 < 255)
                {
                    FwListBox.Items.Add(new ListItem(text));
                    FwEmailTextBox.Text = "";
                }
                else
                {
                    RadAjaxPanel2.Alert(Resources.ErrorMsg.UserForwardFail1);
                }
            }
            else
            {
                RadAjaxPanel2.Alert(Resources.ErrorMsg.UserForwardFail2);
            }
        }
    }

    protected void FwDelButton_Click(object sender, EventArgs e)
    {
        // With no selection, SelectedIndex is -1 and nothing is removed.
        if (FwListBox.SelectedIndex != -1)
            FwListBox.Items.RemoveAt(FwListBox.SelectedIndex);
    }

    // normal button event handlers
    protected void GoListButton_Click(object sender, EventArgs e)
    {
        GotoListPage();
    }

    private void GotoListPage()
    {
        // Passes the domain and the remembered page number so the list reopens where the admin
        // left it.
        Response.Redirect("UserList.aspx?value=" + _domainId + "&page=" + _page);
    }

    private void ClosePage(Guid userId)
    {
        // Registered under one key, so it is added at most once per request; the script passes the
        // user id to NewUserCreated.
        if (!this.ClientScript.IsClientScriptBlockRegistered(this.GetType(), "clientScript"))
            this.ClientScript.RegisterClientScriptBlock(this.GetType(), "clientScript", string.Format("NewUserCreated('{0}');", userId), true);
    }

    // 사용자 그룹설정 
    protected void GroupAddButton_Click(object sender, EventArgs e)
    {
        // Non-system admins may move only Custom groups. A "D" item (a pending removal) becomes
        // "N" again, and any other item becomes "A", a pending addition.
        if (GroupListBox.SelectedIndex != -1)
        {
            string groupId = GroupListBox.SelectedItem.Value.Substring(1);
            AccessGroupType groupType = GetGroupType(groupId);
            if (WebUser.CurrentUser.GroupType == AccessGroupType.SystemAdmin || groupType == AccessGroupType.Custom)
            {
                string aValue = (GroupListBox.SelectedItem.Value[0] == 'D' ? "N" : "A") + GroupListBox.SelectedItem.Value.Substring(1);
                ListItem li = new ListItem(GroupListBox.SelectedItem.Text, aValue);

                MyGroupListBox.Items.Add(li);
                GroupListBox.Items.RemoveAt(GroupListBox.SelectedIndex);
                GroupErrorLabel.Visible = false;
            }
            else
            {
                GroupErrorLabel.Text = Resources.ErrorMsg.AccessGroupNoAuth;
                GroupErrorLabel.Visible = true;
            }
        }
    }

    protected void GroupDelButton_Click(object sender, EventArgs e)
    {
        // The reverse of GroupAddButton_Click: an "A" item (a pending addition) returns as "N",
        // and any other item becomes "D", a pending removal.
        if (MyGroupListBox.SelectedIndex != -1)
        {
            string groupId = MyGroupListBox.SelectedItem.Value.Substring(1);
            AccessGroupType groupType = GetGroupType(groupId);
            if (WebUser.CurrentUser.GroupType == AccessGroupType.SystemAdmin || groupType == AccessGroupType.Custom)
            {
                string dValue = (MyGroupListBox.SelectedItem.Value[0] == 'A' ? "N" : "D") + MyGroupListBox.SelectedItem.Value.Substring(1);
                ListItem li = new ListItem(MyGroupListBox.SelectedItem.Text, dValue);

                GroupListBox.Items.Add(li);
                MyGroupListBox.Items.RemoveAt(MyGroupListBox.SelectedIndex);
                GroupErrorLabel.Visible = false;
            }
            else
            {
                GroupErrorLabel.Text = Resources.ErrorMsg.AccessGroupNoAuth;
                GroupErrorLabel.Visible = true;
            }
        }
    }

    private AccessGroupType GetGroupType(string groupId)
    {
        SqlConnection conn = new SqlConnection(GlobalConfig.ConnString);
        DataSet ds = Mcsp.McAccessGroupSelectById(conn, new Guid(groupId));
        if (ds.Tables[0].Rows.Count > 0)
        {
            DataRow drGroup = ds.Tables[0].Rows[0];
            return (AccessGroupType)drGroup["ag_type"];
        }
        // Returns 0 when the group row is not found.
        return 0;
    }

    /// <summary>
    /// Updates only du_etcflag through parameters, on the caller's connection and transaction; the
    /// connection must already be open.
    /// </summary>
    private void McDomainUserUpdateFlag(SqlConnection conn, SqlTransaction tran, Guid userId, int flag)
    {
        string sql = "UPDATE dbo.McDomainUser SET du_etcflag=@flag WHERE du_id=@userid";
        SqlCommand cmd = new SqlCommand(sql, conn);
        cmd.Parameters.Add("@flag", SqlDbType.Int);
        cmd.Parameters.Add("@userid", SqlDbType.UniqueIdentifier);

        cmd.Parameters["@flag"].Value = flag;
        cmd.Parameters["@userid"].Value = userId;

        cmd.Transaction = tran;
        cmd.ExecuteNonQuery();
    }

    /// <summary>
    /// Builds a JavaScript array of every user id in the domain, each escaped by
    /// WebUtil.EncodeJsString2 and single-quoted: ids a and b give "var autoCmplArray = new
    /// Array('a','b');", and an empty domain gives "new Array();".
    /// </summary>
    private void LoadAutoCompleteData4Referee()
    {
        SqlConnection conn = new SqlConnection(GlobalConfig.ConnString);
        bool bFirst = false;
        StringBuilder sb = new StringBuilder();
        sb.Append("var autoCmplArray = new Array(");
        DataSet ds = Mcsp.McDomainUserSelectAll(conn, _domainId);
        if (ds.Tables[0].Rows.Count > 0)
        {
            foreach (DataRow dr in ds.Tables[0].Rows)
            {
                // bFirst puts a comma before every element except the first.
                if (bFirst)
                    sb.Append(",");
                else
                    bFirst = true;
                sb.Append(string.Format("'{0}'", WebUtil.EncodeJsString2(dr["du_userId"].ToString())));
            }
        }
        sb.Append(");");
        if (!this.ClientScript.IsClientScriptBlockRegistered(this.GetType(), "autoComplete"))
            this.ClientScript.RegisterClientScriptBlock(this.GetType(), "autoComplete", sb.ToString(), true);
    }

    #region Users GoogleOTP
    protected void DeleteOtpButton_Click(object sender, EventArgs e)
    {
        // Clears the stored secret by setting an empty key, then updates the label and button
        // directly without reloading the user.
        DomainUser du = new DomainUser(_userId);
        du.SetOtpSecretKey("", "webmanager");
        OtpUseLabel.Text = Resources.McRes.GoogleOtpNotUse;
        DeleteOtpButton.Enabled = false;
    }
    #endregion

    /// <summary>
    /// Only with the EltedexRetiree setting on: the box follows the Retiree status bit, and the
    /// date defaults to today unless a stored retiree row supplies rt_time.
    /// </summary>
    private void LoadRetireeConfig(UserStatusFlag usf)
    {
        if (AppSetting.EltedexRetiree)
        {
            this.RetireeCheckBox.Checked = ((int)usf & (int)UserStatusFlag.Retiree) > 0;
            this.RetireDatePicker.SelectedDate = DateTime.Today;

            using (SqlConnection conn = new SqlConnection(GlobalConfig.ConnString))
            {
                DataRow drRetiree = McspRetiree.SelectByDuId(conn, _userId);
                if (drRetiree != null)
                    this.RetireDatePicker.SelectedDate = (DateTime)drRetiree["rt_time"];
            }

            this.RetrieePanel.Visible = true;
        }
    }

    /// <summary>
    /// On save, a checked box inserts or updates the retiree date (today if none was picked), and
    /// an unchecked box deletes the record; the Retiree bit itself is saved by UpdateUser.
    /// </summary>
    private void UpdateRetiree()
    {
        if (AppSetting.EltedexRetiree)
        {
            using (SqlConnection conn = new SqlConnection(GlobalConfig.ConnString))
            {
                conn.Open();
                if (this.RetireeCheckBox.Checked)
                    McspRetiree.InsertOrUpdate(conn, _userId, this.RetireDatePicker.SelectedDate ?? DateTime.Today);
                else
                    McspRetiree.Delete(conn, _userId);
            }
        }
    }
}
