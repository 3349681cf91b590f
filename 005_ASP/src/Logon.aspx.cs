/*
 * Runs the administrator logon page. On a first visit it signs out and logs any user who is still
 * authenticated, clears the session, preselects a language and stores a 10-letter random challenge
 * in the session. The logon click sends names without "@" to the system-admin check and names with
 * "@" to the domain-admin check. Each check reads the stored password, decrypts it if configured,
 * and verifies it through IsValidPassword. On success it sets a language cookie, writes an access
 * log entry and redirects with a prefixed ticket name. Every failure shows the same error message.
 */
using System;
using System.Data;
using System.Data.SqlTypes;
using System.Text;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;
using System.Security.Cryptography;
using System.Data.SqlClient;
using TORVINIA.MailCarrier.StgBase;
using TORVINIA.MailCarrier.Crypt;

public partial class Logon : System.Web.UI.Page, System.Web.SessionState.IRequiresSessionState
{
    #region Properties
    /// <summary>
    /// Copy of Session["secureKey"], refreshed on every request; it is protected so the page markup
    /// can read it.
    /// </summary>
    protected string _secureKey = "";
    #endregion

    #region Event Handlers
    protected void Page_Load(object sender, EventArgs e)
    {
        // Sign-out, session reset and a new challenge happen only on a first visit, never on a
        // post-back.
        if (!IsPostBack)
        {
            //이전에 로그인된 사용자 로그
            if (HttpContext.Current.User.Identity.IsAuthenticated)
            {
                SqlConnection conn = new SqlConnection(GlobalConfig.ConnString);
                try
                {
                    conn.Open();
                    // The sign-out is logged before FormsAuthentication.SignOut, while the request
                    // still carries the previous identity.
                    Mcsp.McAdminAccessLogInsert(conn
                         , null, WebUtil.GetClientIP(), WebUser.CurrentUser.UserId
                         , 2, "");
                }
                finally
                {
                    conn.Close();
                }
                FormsAuthentication.SignOut();
            }
            // Runs on every first visit, whether or not anyone was signed in.
            WebUser.ExpireSession();

            string langCode = GetDefaultLanguage();
            foreach (ListItem lang in LangComboBox.Items)
                if (lang.Value == langCode)
                    lang.Selected = true;

            UserTextbox.Focus();

            // Each fresh load replaces the challenge, so a hash computed against an earlier key no
            // longer matches.
            Session["secureKey"] = _secureKey = GetSecureString10();
            if (OnewayPassword.Applied)
            {
                // With one-way passwords, the button runs the client-side GeneralLogin() before
                // posting.
                LogonButton.OnClientClick = "GeneralLogin()";
            }
        }
        else
        {
            // If the session ended between render and post-back, a new key is generated here and
            // the value the client computed from the old key will not match.
            if (Session["secureKey"] == null)
                Session["secureKey"] = GetSecureString10();
            _secureKey = (string)Session["secureKey"];
        }
    }

    protected void LogonButton_Click(object sender, EventArgs e)
    {
        if (this.IsValid)
        {
            if (!UserTextbox.Text.Contains("@"))
                LogonSystemAdmin(UserTextbox.Text, PwdTextbox.Text);
            else
                LogonDomainAdmin(UserTextbox.Text, PwdTextbox.Text);
        }
    }
    #endregion

    #region Methods
    private void LogonSystemAdmin(string id, string password)
    {
        string remoteIP = WebUtil.GetClientIP();
        SqlConnection conn = new SqlConnection(GlobalConfig.ConnString);
        try
        {
            conn.Open();
            // Only the first returned row is used.
            DataSet ds = TORVINIA.MailCarrier.StgBase.Mcsp.McSystemAdminSelectById(conn, id);
            if (ds.Tables[0].Rows.Count > 0)
            {
                DataRow row = ds.Tables[0].Rows[0];
                string cmpPwd = (string)row["sa_pwd"];
                // Decryption runs only when the setting is exactly the lowercase string "true".
                if (GlobalConfig.GetAppValue("UseEncryptPassword", "false") == "true")
                    cmpPwd = CryptPassword.Decrypt(cmpPwd);
                if (IsValidPassword(id, password, cmpPwd))
                {
                    // GetDefaultLanguage reads this cookie back on later visits; it lasts 365
                    // days.
                    Response.Cookies["DefaultLanguage"].Value = LangComboBox.SelectedValue;
                    Response.Cookies["DefaultLanguage"].Expires = DateTime.Now.AddDays(365.0);
                    // Passes the current time as the last argument and SqlString.Null for the two
                    // string arguments.
                    Mcsp.McSystemAdminUpdate(conn, id, SqlString.Null, SqlString.Null, DateTime.Now);
                    Mcsp.McAdminAccessLogInsert(
                        conn, null, remoteIP, id, 1, "");
                    // The ticket name carries an "sa|" prefix before the typed id, and the cookie
                    // is not persistent.
                    FormsAuthentication.RedirectFromLoginPage("sa|" + id, false);
                }
                else
                {
                    SetErrorLabel(Resources.ErrorMsg.LogonFail4);
                    Mcsp.McAdminAccessLogInsert(
                        conn, null, remoteIP, id, 3, "");
                }
            }
            else
            {
                // An unknown id gets the same message and log code as a wrong password.
                SetErrorLabel(Resources.ErrorMsg.LogonFail4);
                Mcsp.McAdminAccessLogInsert(
                   conn, null, remoteIP, id, 3, "");
            }
        }
        catch (SqlException)
        {
        }
        finally
        {
            conn.Close();
        }
    }

    private void LogonDomainAdmin(string id, string password)
    {
        string remoteIP = WebUtil.GetClientIP();
        // Exactly one "@" is required; "a@b@c" splits into three parts, and the method then
        // returns with no message and no log entry.
        string[] userDomain = id.Split('@');
        if (userDomain.GetLength(0) == 2)
        {
            SqlConnection conn = new SqlConnection(GlobalConfig.ConnString);
            try
            {
                conn.Open();
                DataSet ds = TORVINIA.MailCarrier.StgBase.Mcsp.McDomainUserSelectByUser(conn, userDomain[0], userDomain[1]);
                if (ds.Tables[0].Rows.Count > 0)
                {
                    DataRow row = ds.Tables[0].Rows[0];
                    string cmpPwd = (string)row["du_pwd"];
                    if (GlobalConfig.GetAppValue("UseEncryptPassword", "false") == "true")
                        cmpPwd = CryptPassword.Decrypt(cmpPwd);
                    // Only the part before "@" is used as the hashing uid.
                    if (IsValidPassword(userDomain[0], password, cmpPwd))
                    {
                        // 도메인 사용자인데 도매인 관리자임
                        DataSet ds2 = TORVINIA.MailCarrier.StgBase.Mcsp.McAccessGroupSelectByUser(conn, (Guid)row["du_id"]);
                        // Only the first access-group row is checked, and it must be DomainAdmin.
                        if (ds2.Tables[0].Rows.Count > 0)
                        {
                            DataRow row2 = ds2.Tables[0].Rows[0];
                            TORVINIA.MailCarrier.StgBase.Mcsp.AccessGroupType type
                                = (TORVINIA.MailCarrier.StgBase.Mcsp.AccessGroupType)row2["ag_type"];
                            if (type == TORVINIA.MailCarrier.StgBase.Mcsp.AccessGroupType.DomainAdmin)
                            {
                                Response.Cookies["DefaultLanguage"].Value = LangComboBox.SelectedValue;
                                Response.Cookies["DefaultLanguage"].Expires = DateTime.Now.AddDays(365.0);
                                Mcsp.McAdminAccessLogInsert(conn,
                                    null, remoteIP, id, 1, "");
                                // The ticket holds the du_id GUID with a "du|" prefix, not the
                                // typed address.
                                FormsAuthentication.RedirectFromLoginPage("du|" + row["du_id"].ToString(), false);
                                // The return skips the failure logging below.
                                return;
                            }
                        }
                        // A correct password without a DomainAdmin group still fails, with the
                        // same message.
                        SetErrorLabel(Resources.ErrorMsg.LogonFail4);
                        Mcsp.McAdminAccessLogInsert(conn,
                          null, remoteIP, id, 3, "");
                    }
                    else
                    {
                        SetErrorLabel(Resources.ErrorMsg.LogonFail4);
                        Mcsp.McAdminAccessLogInsert(conn,
                          null, remoteIP, id, 3, "");
                    }
                }
                else
                {
                    SetErrorLabel(Resources.ErrorMsg.LogonFail4);
                    Mcsp.McAdminAccessLogInsert(conn,
                          null, remoteIP, id, 3, "");
                }
            }
            catch (SqlException)
            {
            }
            finally
            {
                conn.Close();
            }
        }
    }

    private void SetErrorLabel(string errMsg)
    {
        ErrorLabel.Text = errMsg;
    }

    /// <summary>
    /// In one-way mode, the stored value must equal either of two SHA-256 forms of uid and
    /// password. Otherwise, the posted password is treated as a hex MD5 of the session key followed
    /// by the stored password. For example, key "QWERTYUIOP" and stored "abc" require the MD5 of
    /// "QWERTYUIOPabc".
    /// </summary>
    private bool IsValidPassword(string uid, string password, string cmpPwd)
    {
        string hash;
        string hashUnicode;
        if (OnewayPassword.Applied)
        {
            hash = OnewayPassword.GetSha256Hash(uid, password);
            hashUnicode = OnewayPassword.GetSha256HashUnicode(uid, password);
            if (hash == cmpPwd || hashUnicode == cmpPwd)
                return true;
        }
        else
        {
            // Page_Load fills the key on every post-back before the click handler runs, so it is
            // set here.
            string input = Session["secureKey"].ToString() + cmpPwd;
            return verifyMd5Hash(input, password);
        }
        return false;
    }
    private string getMd5Hash(string input)
    {
        // The bytes depend on the server's default code page, so non-ASCII input hashes
        // differently across servers.
        MD5 md5Hash = MD5.Create();
        // Convert the input string to a byte array and compute the hash.
        byte[] data = md5Hash.ComputeHash(Encoding.Default.GetBytes(input));

        // Create a new Stringbuilder to collect the bytes
        // and create a string.
        StringBuilder sBuilder = new StringBuilder();

        // Loop through each byte of the hashed data 
        // and format each one as a hexadecimal string.
        for (int i = 0; i < data.Length; i++)
        {
            // Two lowercase hex digits per byte turn the 16-byte digest into 32 characters.
            sBuilder.Append(data[i].ToString("x2"));
        }

        // Return the hexadecimal string.
        return sBuilder.ToString();
    }

    // Verify a hash against a string.
    private bool verifyMd5Hash(string input, string hash)
    {
        // Hash the input.
        string hashOfInput = getMd5Hash(input);

        // Create a StringComparer an compare the hashes.
        StringComparer comparer = StringComparer.OrdinalIgnoreCase;

        // The comparison ignores case, so an uppercase hex digest from the client also matches.
        if (0 != comparer.Compare(hashOfInput, hash))
        {
            return false;
        }
        else
        {
            return true;
        }
    }

    /// <summary>
    /// Each random byte maps to 'A' + byte % 26; byte 200 gives 200 % 26 = 18, which is 'S'.
    /// </summary>
    private string GetSecureString10()
    {
        StringBuilder sb = new StringBuilder();
        byte[] buffer = new byte[10];
        using (RandomNumberGenerator rng = RandomNumberGenerator.Create())
        {
            rng.GetBytes(buffer);
        }
        for (int i = 0; i < 10; i++)
        {
            // A..Z
            char s = Convert.ToChar(65 + buffer[i] % 26);
            sb.Append(s);
        }
        return sb.ToString();
    }
    /// <summary>
    /// 쿠키에 저장된 언어가 없으면 컬쳐정보를 보고 기본 언어를 선택한다.
    /// 컬쳐정보에 ``ko``가 포함되면 ``ko``로, 그외 모든 경우 ``en``으로 제공한다.
    /// </summary>
    private string GetDefaultLanguage()
    {
        // A missing or empty cookie falls back to the UI culture, where "ko-KR" gives "ko" and
        // "en-US" gives "en". A non-empty cookie value is returned as is, even if no list item
        // matches it.
        string defaultLangCode = "";
        if (Request.Cookies["DefaultLanguage"] != null)
            defaultLangCode = Request.Cookies["DefaultLanguage"].Value;
        if (defaultLangCode == "")
            if (System.Threading.Thread.CurrentThread.CurrentUICulture.Name.IndexOf("ko") != -1)
                defaultLangCode = "ko";
            else
                defaultLangCode = "en";
        return defaultLangCode;
    }
    #endregion
}
