using System;
using System.Configuration;
using System.Data.SqlClient;
using TORVINIA.MailCarrier.StgBase;

/// <summary>
/// Settings of the web console, read when the application starts: the MC7DB connection string
/// and the appSettings of web.config, and the database's schema version (McGlobalConfig).
/// </summary>
public partial class GlobalConfig
{
    public static string ConnString { get; private set; }

    public static int SchemaVersion { get; private set; }

    /// <summary>The product's version, shown on About and sent with a licence activation.</summary>
    public static string MainVersion { get; private set; }

    /// <summary>Version given to the MailCarrier manual's address.</summary>
    public static string HelpVersion { get; private set; }

    /// <summary>Base address of the Mailer's help pages.</summary>
    public static string HelpURL { get; private set; }

    // The Mailer's parts shown in its tree.
    public static bool EnableSend { get; private set; }
    public static bool EnableRelay { get; private set; }
    public static bool EnableSecureMailCampaign { get; private set; }
    public static bool EnableAddrBook { get; private set; }
    public static bool EnableMedia { get; private set; }
    public static bool EnableLoginUser { get; private set; }
    public static bool EnableSystem { get; private set; }

    /// <summary>Sort order of the Mailer's campaign tree (a DataTable sort expression).</summary>
    public static string CampaignOrderBy { get; private set; }

    public static void InitConfig()
    {
        ConnString = ConfigurationManager.ConnectionStrings["MC7DB"].ConnectionString;
        MainVersion = GetAppValue("MainVersion", "");
        HelpVersion = GetAppValue("HelpVersion", "");
        HelpURL = GetAppValue("HelpURL", "");
        EnableSend = GetAppValue("EnableSend", "true") == "true";
        EnableRelay = GetAppValue("EnableRelay", "true") == "true";
        EnableSecureMailCampaign = GetAppValue("EnableSecureMailCampaign", "true") == "true";
        EnableAddrBook = GetAppValue("EnableAddrBook", "true") == "true";
        EnableMedia = GetAppValue("EnableMedia", "true") == "true";
        EnableLoginUser = GetAppValue("EnableLoginUser", "true") == "true";
        EnableSystem = GetAppValue("EnableSystem", "true") == "true";
        CampaignOrderBy = GetAppValue("CampaignOrderBy", "ct_name");

        string version;
        using (SqlConnection conn = new SqlConnection(ConnString))
        {
            conn.Open();
            Mcsp.McGlobalConfigGetValue(conn, "SchemaVersion", out version);
        }
        SchemaVersion = int.Parse(version);
    }

    /// <summary>The appSettings value as a number, or defaultValue when it has none.</summary>
    public static int GetAppIntValue(string key, int defaultValue)
    {
        int value;
        return int.TryParse(GetAppValue(key, ""), out value) ? value : defaultValue;
    }

    /// <summary>Whether mail is parsed with 8-bit MIME support (appSettings Support8BitMime "true").</summary>
    public static bool Support8BitMime
    {
        get { return GetAppValue("Support8BitMime", "false") == "true"; }
    }

    /// <summary>The storage file groups (TORVINIA's, read from the database).</summary>
    public static TORVINIA.MailCarrier.StgBase.FileGroup FileGroup
    {
        get { return TORVINIA.MailCarrier.WebSDK.GlobalConfig.FileGroup; }
    }

    /// <summary>The web root's WebTemp folder, for files a page makes.</summary>
    public static string WebTempPath
    {
        get { return TORVINIA.MailCarrier.WebSDK.GlobalConfig.TempDirectory; }
    }

    /// <summary>Whether a one-way password's strength is recorded when it is set (McGlobalConfig).</summary>
    public static bool UseEvaluatePassword
    {
        get { return TORVINIA.MailCarrier.WebSDK.GlobalConfig.UseEvaluatePassword; }
    }

    /// <summary>The appSettings value of web.config, or defaultValue when it has none.</summary>
    public static string GetAppValue(string key, string defaultValue)
    {
        return ConfigurationManager.AppSettings[key] ?? defaultValue;
    }
}
