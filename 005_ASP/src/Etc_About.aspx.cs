/*
 * Shows the product's about page to system administrators: version numbers, license type and
 * feature notes, seat usage, SpamAssassin and antivirus versions, storage space in use, and
 * whether a new release exists. Page_Load runs each section in a fixed order on one shared
 * SqlConnection. GetBasicInfo returns an expiry flag that GetClamAvInfo uses to color the
 * antivirus version. The space helpers rely on the connection being closed between calls, which
 * GetSpamAssassinInfo and GetArchiveServerConnInfo ensure in their finally blocks. The
 * check-for-updates button repeats the version check with a larger argument and reports success or
 * failure in its own panels.
 */
using System;
using System.IO;
using System.Data;
using System.Drawing;
using System.Threading;
using System.Management;
using System.Data.SqlClient;
using System.Media;
using System.Web.Profile;
using Telerik.Web.UI;

using TORVINIA.MailCarrier.AuxLib;
using TORVINIA.MailCarrier.StgBase;

public partial class Etc_About : System.Web.UI.Page
{
    #region Property for StrongTypeDataSource Access
    /// <summary>
    /// Hides the base Profile with a typed version; the "as" cast yields null rather than throwing
    /// if the profile is of another type.
    /// </summary>
    protected new DefaultProfile Profile
    {
        get { return Context.Profile as DefaultProfile; }
    }

    protected new ASP.global_asax ApplicationInstance
    {
        get { return this.Context.ApplicationInstance as ASP.global_asax; }
    }
    #endregion


    #region Language Settings
    /// <summary>
    /// Uses the before all page load activities event to set the culture info of the UI thread.
    /// </summary>
    protected override void InitializeCulture()
    {
        // InitializeCulture runs before Page_Load, so every label and resource lookup below uses
        // the current user's language.
        string LanguageToUse = WebUser.CurrentUser.UiLanguage;

        // CreateSpecificCulture turns a neutral name such as "en" into a specific culture, which
        // number and date formatting need; the UI culture takes the name as given for resource
        // lookup.
        System.Threading.Thread.CurrentThread.CurrentCulture = System.Globalization.CultureInfo.CreateSpecificCulture(LanguageToUse);
        System.Threading.Thread.CurrentThread.CurrentUICulture = new System.Globalization.CultureInfo(LanguageToUse);
        base.InitializeCulture();
    }
    #endregion


    ////
    // -----------------------------------
    //		'$Event
    // -----------------------------------
    ////
    protected void Page_Load(object sender, EventArgs e)
    {
        if (!IsPostBack)
        {
            // Users other than system administrators get the page with none of the values filled
            // in.
            if (WebUser.CurrentUser.GroupType != Mcsp.AccessGroupType.SystemAdmin)
            {
                return;
            }

            bool expire;
            // The same connection goes to every helper; each one leaves it closed, so later
            // helpers can open it again or let a data adapter open it.
            SqlConnection conn = new SqlConnection(GlobalConfig.ConnString);
            // Must run before GetClamAvInfo, because the expire flag it sets decides whether the
            // antivirus version is shown in red.
            GetBasicInfo(conn, out expire);
            GetSpamAssassinInfo(conn);
            GetClamAvInfo(expire);
            GetSpaceUsageInfo(conn);
            GetNewVersionInfo();
        }
    }

    protected void CheckNewButton_Click(object sender, EventArgs e)
    {
        NewVersion newVersion = new NewVersion();
        string result;
        // On true, Exist decides which panel is shown; on false, the text in result is appended to
        // the Msg02 message.
        if (newVersion.Check(15000, out result))
        {
            if (newVersion.Exist)
            {
                NewProductPanel.Visible = true;
                NoNewProductPanel.Visible = false;
                MessageLabel.Text = newVersion.Message;
                ReleaseNoteLink.Text = newVersion.Product;
                ReleaseNoteLink.NavigateUrl = newVersion.ReleaseNoteURL;
                DownloadLink.NavigateUrl = newVersion.DownloadURL;
            }
            else
            {
                NoNewProductMsgLabel.Text = GetLocalResourceObject("Msg01").ToString();
                NewProductPanel.Visible = false;
                NoNewProductPanel.Visible = true;
            }
        }
        else
        {
            NewProductPanel.Visible = false;
            NoNewProductPanel.Visible = true;
            NoNewProductMsgLabel.Text = string.Format("{0} {1}", GetLocalResourceObject("Msg02").ToString(), result);
        }
        // Set on every path so the panel area keeps the same spacing whichever panel is visible.
        NewProductLiteral.Text = "<br /><br />";
    }
    #region functions for about page

    /// <summary>
    /// 해당 페이지의 기본정보를 출력
    /// </summary>
    private void GetBasicInfo(SqlConnection conn, out bool expire)
    {
        // Stays false for trial, free and express licenses; only the maintenance branch below can
        // set it to true.
        expire = false;

        MainVersionLabel.Text = GlobalConfig.MainVersion;
        SchemaVersionLabel.Text = GlobalConfig.SchemaVersion.ToString();

        License lic = new License(GlobalConfig.ConnString);
        License.LicenseSummary summary = lic.GetLicenseSummary();
        int cur = Mcsp.McDomainUserCount(conn);
        int max = summary[""];

        // The license kinds are tested in this order (trial, free key, express, then permanent or
        // lease), so a summary that matches more than one kind is treated as the first.
        if (summary.IsTrial)
        {
            // Trial
            TrialLabel.Visible = true;
            LicenseTypeLabel.Text = GetLocalResourceObject("P01").ToString();
            DataSet ds = Mcsp.McGlobalSelectAll(conn);
            // With no global settings row, the P05 text is used, and it is formatted without
            // install and expire dates.
            if (ds.Tables[0].Rows.Count > 0)
            {
                DataRow drow = ds.Tables[0].Rows[0];
                TrialLabel.Text = string.Format(GetLocalResourceObject("P02").ToString(), (summary.IsTrialExpired ? GetLocalResourceObject("P03").ToString() : GetLocalResourceObject("P04").ToString()),
                    drow["InstallDate"], drow["ExpireDate"]);
            
            }
            else
                TrialLabel.Text = string.Format(GetLocalResourceObject("P05").ToString(), (summary.IsTrialExpired ? GetLocalResourceObject("P06").ToString() : GetLocalResourceObject("P07").ToString()));
            TrialLabel.ForeColor = Color.Red;
        }
        else if (summary.IsFreeKey)
        {
            // Free License Key	
            LicenseTypeLabel.Text = GetLocalResourceObject("P08").ToString();
        }
        else if (summary.IsExpress)
        {
            LicenseTypeLabel.Text = GetLocalResourceObject("P09").ToString();
        }
        else
        {
            TrialLabel.Visible = false;
            if (summary.IsPermanent)
                LicenseTypeLabel.Text = GetLocalResourceObject("P10").ToString();
            else
                LicenseTypeLabel.Text = GetLocalResourceObject("P11").ToString();
        }
        // Cleared first, because each branch below only adds items.
        LicFeatureList.Items.Clear();
        if (summary.IsTrial)
        {
            LicFeatureList.Items.Add(GetLocalResourceObject("P12").ToString());
        }
        else if (summary.IsFreeKey)
        {
            LicFeatureList.Items.Add(GetLocalResourceObject("LM01").ToString());
            LicFeatureList.Items.Add(GetLocalResourceObject("LM02").ToString());
            LicFeatureList.Items.Add(GetLocalResourceObject("LM03").ToString());
            LicFeatureList.Items.Add(GetLocalResourceObject("LM04").ToString());
            LicFeatureList.Items.Add(GetLocalResourceObject("LM16").ToString());
            LicFeatureList.Items.Add(GetLocalResourceObject("LM05").ToString());
            LicFeatureList.Items.Add(GetLocalResourceObject("LM06").ToString());
            LicFeatureList.Items.Add(GetLocalResourceObject("LM14").ToString());
        }
        else if (summary.IsExpress)
        {
            LicFeatureList.Items.Add(GetLocalResourceObject("P12").ToString());
        }
        else
        {
            // isExpire covers both "expires within 30 days" and "already expired", and it picks
            // the feature list. The out flag expire is set only when the license has actually
            // expired or is invalid.
            bool isExpire = false;
            MaintLicLabel.ForeColor = SystemColors.ControlText;
            License.MaintenanceLicenseInfo maintInfo = lic.GetMaintenanceLicenseInfo();
            if (maintInfo.Valid)
            {
                // Expire Date 
                MaintLicLabel.Text = string.Format(GetLocalResourceObject("P13").ToString(), maintInfo.ExpireDate);
                if (DateTime.Now <= maintInfo.ExpireDate)
                {
                    // Example: with an expiry 10 days away, the label turns red, P14 is added and
                    // isExpire is true, but expire stays false, so the antivirus version keeps its
                    // normal color.
                    if (maintInfo.ExpireDate.Subtract(DateTime.Now).TotalDays < 30)
                    {
                        MaintLicLabel.ForeColor = Color.Red;

                        LicFeatureList.Items.Add(GetLocalResourceObject("P14").ToString());
                        isExpire = true;
                    }
                }
                else
                {
                    // Expire
                    MaintLicLabel.ForeColor = Color.Red;

                    LicFeatureList.Items.Add(GetLocalResourceObject("P15").ToString());
                    expire = true;
                    isExpire = true;
                }
            }
            else
            {
                // Without valid maintenance information, the license is treated the same as
                // expired, both for the feature list and for the antivirus color.
                MaintLicLabel.ForeColor = Color.Red;
                LicFeatureList.Items.Add(GetLocalResourceObject("P12").ToString());
                expire = true;
                isExpire = true;
            }

            if (isExpire)
            {
                LicFeatureList.Items.Add(GetLocalResourceObject("LM07").ToString());
                LicFeatureList.Items.Add(GetLocalResourceObject("LM08").ToString());
                LicFeatureList.Items.Add(GetLocalResourceObject("LM09").ToString());
                LicFeatureList.Items.Add(GetLocalResourceObject("LM10").ToString());
                LicFeatureList.Items.Add(GetLocalResourceObject("LM17").ToString());
                LicFeatureList.Items.Add(GetLocalResourceObject("LM11").ToString());
                LicFeatureList.Items.Add(GetLocalResourceObject("LM12").ToString());
                LicFeatureList.Items.Add(GetLocalResourceObject("LM15").ToString());
            }
            else
            {
                LicFeatureList.Items.Add(GetLocalResourceObject("LM13").ToString());
                LicFeatureList.Items.Add(GetLocalResourceObject("LM03").ToString());
                LicFeatureList.Items.Add(GetLocalResourceObject("LM04").ToString());
                LicFeatureList.Items.Add(GetLocalResourceObject("LM16").ToString());
                LicFeatureList.Items.Add(GetLocalResourceObject("LM05").ToString());
                LicFeatureList.Items.Add(GetLocalResourceObject("LM06").ToString());
                LicFeatureList.Items.Add(GetLocalResourceObject("LM14").ToString());
            }
        }

        // Shown as current users over the limit, for example "46 / 50".
        UserCountLabel.Text = string.Format("{0} / {1}", cur, max);

        if (max > 0)
        {
            // Integer percent: with 46 of 50, 4600/50 = 92, which is above 90, so red; with 45 it
            // is 90 and stays normal. Testing max first keeps a zero limit from dividing by zero
            // and shows it in red.
            UserCountLabel.ForeColor = ((cur * 100 / max) > 90) ? Color.Red : SystemColors.ControlText;
        }
        else
        {
            UserCountLabel.ForeColor = Color.Red;
        }
    }


    private void GetSpamAssassinInfo(SqlConnection conn)
    {
        try
        {
            // Any failure leaves SaPatternLabel at its markup value; the finally closes the
            // connection for the helpers that follow.
            conn.Open();
            string pat;
            string exe;
            Mcsp.McGlobalConfigGetValue(conn, "SpamAssassinUpdateVersion", out pat);
            Mcsp.McGlobalConfigGetValue(conn, "SpamAssassinSamexVersion", out exe);
            SaPatternLabel.Text = string.Format("{0}({1})", pat, exe);
        }
        catch
        {
        }
        finally
        {
            conn.Close();
        }
    }

    private void GetClamAvInfo(bool expire)
    {
        // Stays "-" when the antivirus engine cannot be opened.
        AvVerLabel.Text = "-";
        AntiVirus av = new AntiVirus();
        if (av.Open())
        {
            string version = av.GetVersion();
            av.Close();
            AvVerLabel.Text = version;
            AvVerLabel.ForeColor = expire ? Color.Red : SystemColors.ControlText;
        }
    }

    private void GetSpaceUsageInfo(SqlConnection conn)
    {
        // GetDatabaseSpaceUsed returns megabytes, so 2048 is shown as "2.0 GB".
        DbUsageLabel.Text = string.Format("{0:N1} GB", GetDatabaseSpaceUsed(conn) / 1024.0);
      
        int mail = GetMailStorageSpaceUsed(conn);
        int file = GetFileStorageSpaceUsed(conn);
        // The archive size comes back in bytes and is brought down to megabytes here, like the
        // mail and file figures.
        int archive = (int)(GetArchiveStatInfo(conn) / (1024 * 1024));

        // Zero is shown as "0 MB" rather than "0.0 GB"; 1536 MB is shown as "1.5 GB".
        MailUsageLabel.Text = mail == 0 ? "0 MB" : string.Format("{0:N1} GB", (mail / 1024.0));
        FileUsageLabel.Text = file == 0 ? "0 MB" : string.Format("{0:N1} GB", (file / 1024.0));
        ArchiveUsageLabel.Text = archive == 0 ? "0 MB" : string.Format("{0:N1} GB", (archive / 1024.0));
    }

 
    private int GetDatabaseSpaceUsed(SqlConnection conn)
    {
        string sql = "exec sp_spaceused";
        SqlCommand cmd = new SqlCommand(sql, conn);
        SqlDataAdapter adapter = new SqlDataAdapter(cmd);
        DataSet ds = new DataSet();
        // Fill opens a closed connection itself and closes it again afterwards, so this works on
        // the closed shared connection.
        adapter.Fill(ds, "SpaceUsed");

        DataRow row = ds.Tables[0].Rows[0];
        string dbSize = ((string)row["database_size"]);
        // database_size holds text such as "1234.56 MB"; the part before 'M' is parsed, rounded to
        // 1235, and the value falls back to 0 if it cannot be parsed.
        dbSize = dbSize.Substring(0, dbSize.IndexOf('M'));
        double value;
        if (!double.TryParse(dbSize, out value)) value = 0.0;
        return (int)Math.Round(value);
    }


    /// <summary>
    /// 메일 저장소 용량을 구한다 Mail Storage
    /// </summary>
    private int GetMailStorageSpaceUsed(SqlConnection conn)
    {
        string sql = "SELECT SUM(mb_usedSize) FROM dbo.McRsMailBox";
        SqlCommand cmd = new SqlCommand(sql, conn);
        SqlDataAdapter adapter = new SqlDataAdapter(cmd);
        DataSet ds = new DataSet();
        adapter.Fill(ds, "SpaceUsed");
        // SUM yields NULL when the table is empty, and 0L is passed as the value to use in that
        // case; the total is then divided by 1024*1024.
        long size = McspUtil.IsNull(ds.Tables[0].Rows[0][0], 0L);

        return (int)(size / (1024 * 1024));
    }

    /// <summary>
    /// 파일저장소 용량을 구한다 File Storage + Board file + Approval file
    /// </summary>
    private int GetFileStorageSpaceUsed(SqlConnection conn)
    {
        // The three statements give three result tables, one each for the file box, board files
        // and approval files. ISNULL makes each sum 0 on an empty table, so the unboxing below
        // always finds a value.
        string sql = "SELECT ISNULL(SUM(fb_usedSize), 0) FROM dbo.McRsFileBox;" +
            "SELECT ISNULL(SUM(bf_size), 0) FROM dbo.McBoardFile;" +
            "SELECT ISNULL(SUM(apf_size), 0) FROM dbo.ApvFile";
        SqlCommand cmd = new SqlCommand(sql, conn);
        SqlDataAdapter adapter = new SqlDataAdapter(cmd);
        DataSet ds = new DataSet();
        adapter.Fill(ds, "SpaceUsed");
        long size = (long)ds.Tables[0].Rows[0][0] + (long)ds.Tables[1].Rows[0][0]
            + (long)ds.Tables[2].Rows[0][0];

        return (int)(size / (1024 * 1024));
    }
    

    /// <summary>
    /// 장치정보수를 구한다
    /// </summary>
    private int AsSyncKeyCacheGetDeviceCount(SqlConnection connection)
    {
        // Counts each device once, no matter how many sync key rows it has.
        string sql = "SELECT COUNT(DISTINCT sc_deviceid) FROM dbo.AsSyncKeyCache";
        SqlCommand cmd = new SqlCommand(sql, connection);
        SqlDataAdapter adapter = new SqlDataAdapter(cmd);
        DataSet ds = new DataSet();
        adapter.Fill(ds, "AsSyncKeyCache");
        return (int)ds.Tables[0].Rows[0][0];
    }

    private long GetArchiveStatInfo(SqlConnection connection)
    {
        long size = 0;
        string serverIp;
        int serverPort;
        GetArchiveServerConnInfo(connection, out serverIp, out serverPort);
        ArchiveClient archive = new ArchiveClient(serverIp, serverPort);
        ArchiveClient.StatInfo statInfo = new ArchiveClient.StatInfo();
        // When GetStat fails, the size stays 0 and the page shows "0 MB".
        if (archive.GetStat(statInfo))
            size = statInfo.DBFilesize + statInfo.DBDatasize;
        return size;
    }

    public void GetArchiveServerConnInfo(SqlConnection conn, out string serverIp, out int port)
    {
        // The out parameters must be assigned on every path; the catch does so for any failure,
        // including a port value that int.Parse rejects.
        try
        {
            conn.Open();
            Mcsp.McGlobalConfigGetValue(conn, "MajServerIP", out serverIp);
            string ret;
            Mcsp.McGlobalConfigGetValue(conn, "MajListenPort", out ret);
            port = int.Parse(ret);
        }
        catch
        {
            // Fallback address and port, used whenever the settings cannot be read.
            serverIp = "127.0.0.1";
            port = 19997;
        }
        finally
        {
            conn.Close();
        }
    }


    private void GetNewVersionInfo()
    {
        NewVersion newVersion = new NewVersion();
        string result;
        // The return value is ignored here; the panel is shown only if both Exist and NeedNotify
        // are true, so a failed check shows nothing.
        newVersion.Check(3000, out result);
        if (newVersion.Exist && newVersion.NeedNotify)
        {
            NewProductPanel.Visible = true;
            NewProductLiteral.Text = "<br /><br />";

            MessageLabel.Text = newVersion.Message;
            ReleaseNoteLink.Text = newVersion.Product;
            ReleaseNoteLink.NavigateUrl = newVersion.ReleaseNoteURL;
            DownloadLink.NavigateUrl = newVersion.DownloadURL;
        }
    }

    #endregion
}
