/*
 * Shows the header block of a message file kept in the web temp folder. Page_Load joins the folder
 * path with the "eml" query value, and IsInFolder checks that the result stays inside that folder.
 * GetAllHeader then reads lines up to the first blank line, and the text is formatted and wrapped
 * in a pre block.
 */
using System;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;
using System.IO;
using TORVINIA.MailCarrier.StgBase;

public partial class MailServer_Archive_HeaderView : System.Web.UI.Page
{
    /// <summary>
    /// This runs before the page builds its controls, so the user's language drives both number and
    /// date formatting and resource lookup.
    /// </summary>
    protected override void InitializeCulture()
    {
        string culture = WebUser.CurrentUser.UiLanguage;

        // Formatting needs a specific culture, so one is derived from the language value; the UI
        // culture takes the value as given.
        System.Threading.Thread.CurrentThread.CurrentCulture =
            System.Globalization.CultureInfo.CreateSpecificCulture(culture);
        System.Threading.Thread.CurrentThread.CurrentUICulture =
            new System.Globalization.CultureInfo(culture);

        base.InitializeCulture();
    }

    protected void Page_Load(object sender, EventArgs e)
    {
        if (!IsPostBack) {
            string tempDir = Server.MapPath("~/WebTemp");
            string emlPath = string.Format("{0}\\{1}",
                tempDir, WebParam.GetStrParamValue("eml"));
            // If the path leaves the temp folder or cannot be resolved, an empty header is shown
            // and the file is never opened.
            string allHeader = IsInFolder(tempDir, emlPath) ? GetAllHeader(emlPath) : "";

            string html = "<pre>\n" 
                + WebUtil.GetFormattedPlainText(allHeader, false)
                + "</pre>" ;

            MsgHeaderHolder.Controls.Add(new LiteralControl(html));
        }
    }

    private static bool IsInFolder(string baseDir, string path)
    {
        try {
            // Trimming and then re-adding one separator makes the root end in exactly one
            // separator, so "WebTemp2\a.eml" does not match the prefix "WebTemp\".
            string root = Path.GetFullPath(baseDir).TrimEnd(Path.DirectorySeparatorChar, Path.AltDirectorySeparatorChar)
                + Path.DirectorySeparatorChar;
            return Path.GetFullPath(path.Replace('\\', Path.DirectorySeparatorChar)).StartsWith(root, StringComparison.OrdinalIgnoreCase);
        }
        catch {
            return false;
        }
    }

    private string GetAllHeader(string emlPath)
    {
        System.Text.StringBuilder strBuf = new System.Text.StringBuilder();

        try {
            using (StreamReader sr = new StreamReader(emlPath, System.Text.Encoding.GetEncoding(0)))
            {
                for (string line; (line = sr.ReadLine()) != null; ) {
                // A blank line ends the header section, so the body is never read. A read error
                // keeps whatever lines were already collected.
                if (line == "")
                        break;
                
				strBuf.Append(line + "\r\n");
                }
            }
        }
        catch {
        }

        return strBuf.ToString();
    }
}
