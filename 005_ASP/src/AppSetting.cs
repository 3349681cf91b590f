using System;

/// <summary>
/// Display settings of the console's pages from web.config's appSettings, loaded when the
/// application starts.
/// </summary>
public class AppSetting
{
    /// <summary>Whether HTML from the editor is wrapped in a container with the default font.</summary>
    public static bool UseNewEditorWrapTemplate { get; private set; }
    public static string EditorDefaultFont { get; private set; }
    public static string EditorDefaultFontSize { get; private set; }
    public static string EditorDefaultLineHeight { get; private set; }
    /// <summary>Rows on a page of the console's grids.</summary>
    public static int GridDefaultPageSize { get; private set; }
    /// <summary>
    /// Whether a chart's team may have addresses that get a copy of what its members send:
    /// McGlobalConfig's UseSendMailReferer, read when asked.
    /// </summary>
    public static bool UseSendMailReferer
    {
        get
        {
            string value;
            using (System.Data.SqlClient.SqlConnection conn = new System.Data.SqlClient.SqlConnection(GlobalConfig.ConnString))
            {
                conn.Open();
                TORVINIA.MailCarrier.StgBase.Mcsp.McGlobalConfigGetValue(conn, "UseSendMailReferer", out value);
            }
            return value == "true";
        }
    }

    /// <summary>Whether users can be flagged as retired from a date (McRetiree).</summary>
    public static bool EltedexRetiree { get; private set; }

    /// <summary>Whether the maintenance settings offer removing all mail older than some days (web.config RemoveAllOldMsg).</summary>
    public static bool RemoveAllOldMsg { get; private set; }

    /// <summary>
    /// The product's install folder: the default value of HKLM\SOFTWARE\Tab\MailCarrier Enterprise\7
    /// ("" where it is missing).
    /// </summary>
    public static string AppPath
    {
        get
        {
            using (Microsoft.Win32.RegistryKey rk = Microsoft.Win32.Registry.LocalMachine.OpenSubKey(@"SOFTWARE\Tab\MailCarrier Enterprise\7", false))
                return rk == null ? "" : (rk.GetValue("") as string ?? "");
        }
    }

    public static void Load()
    {
        UseNewEditorWrapTemplate = GlobalConfig.GetAppValue("UseNewEditorWrapTemplate", "false") == "true";
        EditorDefaultFont = GlobalConfig.GetAppValue("EditorDefaultFont", "sans-serif");
        EditorDefaultFontSize = GlobalConfig.GetAppValue("EditorDefaultFontSize", "10pt");
        EditorDefaultLineHeight = GlobalConfig.GetAppValue("EditorDefaultLineHeight", "1.5");
        GridDefaultPageSize = int.Parse(GlobalConfig.GetAppValue("GridDefaultPageSize", "20"));
        EltedexRetiree = GlobalConfig.GetAppValue("EltedexRetiree", "false") == "true";
        RemoveAllOldMsg = GlobalConfig.GetAppValue("RemoveAllOldMsg", "false") == "true";
    }
}
