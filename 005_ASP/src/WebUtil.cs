/*
 * Static helpers for the mail application's web pages: they format file sizes, escape text for
 * HTML and JavaScript, clean attachment names, check the browser and the client address, wrap
 * editor HTML, and look up domain owners and names in the database. The owner lookups chain: an
 * orz_id resolves to its chart's or_id, which resolves to or_owner_id, each step reading the first
 * row through GetOwnerId. Each database helper opens a new SqlConnection from
 * GlobalConfig.ConnString. The editor helpers act only when AppSetting.UseNewEditorWrapTemplate is
 * set.
 */
using System;
using System.Data;
using System.Web;
using System.Text;
using System.IO;
using TORVINIA.MailCarrier.StgBase;
using TORVINIA.MailCarrier.AuxLib;

public class WebUtil
{
	public WebUtil()
	{
	}

    /// <summary>
    /// Sizes under 1MB show whole kilobytes by integer division, so 1536 gives "1KB" and 1048575
    /// gives "1,023KB". Any positive size below 1024 shows "1KB". Larger sizes get one decimal, so
    /// 1572864 gives "1.5MB".
    /// </summary>
    public static string GetFormattedFileSize(long fileSize)
    {
        if (fileSize == 0)
            return "0KB";
        else if (fileSize < 1024)
            return "1KB";
        else if (fileSize < 1024 * 1024)
        {
            //결과값에 천단위 , 찍기.
            return string.Format("{0:N0}KB", fileSize / 1024);
        }
        else if (fileSize < 1024 * 1024 * 1024)
        {
            return string.Format("{0:N1}MB", fileSize / (1024.0 * 1024.0));
        }
        else
        {
            return string.Format("{0:N1}GB", fileSize / (1024.0 * 1024.0 * 1024.0));
        }
    }

    /// <summary>
    /// The id in a column of a select's first row (Guid.Empty without a row): the domain that holds
    /// what the query names, which a domain administrator changes only where it is his own.
    /// </summary>
    public static Guid GetOwnerId(DataSet ds, string column)
    {
        // Only the first row is read, and the cast needs the column to hold a Guid.
        return ds.Tables[0].Rows.Count > 0 ? (Guid)ds.Tables[0].Rows[0][column] : Guid.Empty;
    }

    /// <summary>The domain that holds an organization chart (or_id).</summary>
    public static Guid GetOrganizationOwnerId(Guid orId)
    {
        // An orId with no matching row gives Guid.Empty.
        return GetOwnerId(Mcsp.McRsOrganizationSelectById(new System.Data.SqlClient.SqlConnection(GlobalConfig.ConnString), orId), "or_owner_id");
    }

    /// <summary>The domain that holds the organization chart of a chart's item (orz_id).</summary>
    public static Guid GetOrgzOwnerId(Guid orzId)
    {
        System.Data.SqlClient.SqlConnection conn = new System.Data.SqlClient.SqlConnection(GlobalConfig.ConnString);
        // The item's row gives its chart's or_id, which feeds the chart lookup on a second, new
        // connection. An unknown orzId passes Guid.Empty on to that lookup.
        return GetOrganizationOwnerId(GetOwnerId(Mcsp.McOrganizationSelectById(conn, orzId), "or_id"));
    }

    public static string GetFormattedPlainText(string text)
    {
        return GetFormattedPlainText(text, false);
    }
    /// <summary>
    /// "&amp;" is replaced first so the entities added for "&gt;" and "&lt;" are not escaped again,
    /// and "&lt;b&gt;" becomes "&amp;lt;b&amp;gt;". Quotes are left as they are, so the output fits
    /// element text, not attribute values.
    /// </summary>
    public static string GetFormattedPlainText(string text, bool processCrlf)
    {
        text = text.Replace("&", "&amp;");
        text = text.Replace(">", "&gt;");
        text = text.Replace("<", "&lt;");
        if (processCrlf)
        {
            // "\r\n" is replaced before a lone "\n", so a Windows line break becomes one <br />
            // with no stray carriage return.
            text = text.Replace("\r\n", "<br />");
            text = text.Replace("\n", "<br />");
        }
        return text;
    }
    public static string EncodeJsString(string s)
    {
        StringBuilder sb = new StringBuilder();
        foreach (char c in s)
        {
            switch (c)
            {
                case '\"':
                    sb.Append("\\\"");
                    break;
                case '\\':
                    sb.Append("\\\\");
                    break;
                case '\b':
                    sb.Append("\\b");
                    break;
                case '\f':
                    sb.Append("\\f");
                    break;
                case '\n': 
                    sb.Append("\\n");
                    break;
                case '\r':
                    sb.Append("\\r");
                    break;
                case '\t':
                    sb.Append("\\t");
                    break;
                default:
                    int i = (int)c;
                    if (i < 32 || i > 127)
                        sb.AppendFormat("\\u{0:X04}", i);
                    else
                        sb.Append(c);
                    break;
            }
        }
        return sb.ToString();
    }
    /// <summary>
    /// Works like EncodeJsString but for single-quoted literals: it escapes ' and leaves "
    /// unchanged.
    /// </summary>
    public static string EncodeJsString2(string s)
    {
        StringBuilder sb = new StringBuilder();
        foreach (char c in s)
        {
            switch (c)
            {
                case '\'':
                    sb.Append("\\'");
                    break;
                case '\\':
                    sb.Append("\\\\");
                    break;
                case '\b':
                    sb.Append("\\b");
                    break;
                case '\f':
                    sb.Append("\\f");
                    break;
                case '\n':
                    sb.Append("\\n");
                    break;
                case '\r':
                    sb.Append("\\r");
                    break;
                case '\t':
                    sb.Append("\\t");
                    break;
                default:
                    int i = (int)c;
                    if (i < 32 || i > 127)
                        sb.AppendFormat("\\u{0:X04}", i);
                    else
                        sb.Append(c);
                    break;
            }
        }
        return sb.ToString();
    }

    /// <summary>
    /// Path separators are invalid file-name chars, so they become '_' before the name is split,
    /// and no directory part is dropped. The name before the extension is cut to 100 chars, while
    /// the extension is kept whole: a 150-char name with ".pdf" becomes 100 chars plus ".pdf".
    /// </summary>
    public static string InvalidAttachFileName(string attach)
    {
        char[] invalidChars = Path.GetInvalidFileNameChars();
        foreach (char invalid in invalidChars)
            attach = attach.Replace(invalid, '_');
        string filename = Path.GetFileNameWithoutExtension(attach);
        string fileext = Path.GetExtension(attach);
        int maxlength = filename.Length >= 100 ? 100 : filename.Length;
        return String.Format("{0}{1}", filename.Substring(0, maxlength), fileext);
    }

    public static bool IsIE(HttpRequest request)
    {
        // Any browser name containing "IE" after upper-casing counts as a match.
        string browser = request.Browser.Browser.ToUpper();
        if (browser.IndexOf("IE") >= 0
            || browser.IndexOf("INTERNETEXPLORER") >= 0)
            return true;
        else
            return false;
    }

    public static string GetFullHtmlWithContainer(string html)
    {
        if (AppSetting.UseNewEditorWrapTemplate)
        {
            HtmlStripper stripper = new HtmlStripper();
            html = stripper.GetEditableHtml(html);

            string mc_container = html;
            // The container is added only when the stripped HTML does not already start with it at
            // position 0.
            if (html.IndexOf("<div id=\"mc_container\"") != 0)
                mc_container = string.Format("<div id=\"mc_container\" style=\"font-family:{0};font-size:{1};line-height:{2};\">{3}</div>",
                    AppSetting.EditorDefaultFont,
                    AppSetting.EditorDefaultFontSize,
                    AppSetting.EditorDefaultLineHeight,
                    html);
            // Doubled braces stand for literal { and } in string.Format. The style removes the top
            // and bottom margins of paragraphs.
            return string.Format("<html><head><style>p{{margin-top:0px;margin-bottom:0px;}}</style></head><body>{0}</body></html>", mc_container);
        }
        else
        {
            return html;
        }
    }
    /// <summary>
    /// Applies only the HtmlStripper step of GetFullHtmlWithContainer, with no container or
    /// document wrapper.
    /// </summary>
    public static string GetHtml4WebEditor(string html)
    {
        if (AppSetting.UseNewEditorWrapTemplate)
        {
            HtmlStripper stripper = new HtmlStripper();
            return stripper.GetEditableHtml(html);
        }
        else
        {
            return html;
        }
    }

    public static string GetClientIP()
    {
        string remoteIP = System.Web.HttpContext.Current.Request.UserHostAddress;
        string forwarded = System.Web.HttpContext.Current.Request.ServerVariables["HTTP_X_FORWARDED_FOR"];
        System.Net.IPAddress peer;

        // X-Forwarded-For is used only when the direct peer is a loopback address. Its last entry
        // is the hop next to that peer, so "a, b" gives "b". Otherwise the connecting address is
        // returned.
        if (!string.IsNullOrEmpty(forwarded) && System.Net.IPAddress.TryParse(remoteIP, out peer) && System.Net.IPAddress.IsLoopback(peer))
        {
            string[] hops = forwarded.Split(',');
            remoteIP = hops[hops.Length - 1].Trim();
        }

        return remoteIP;
    }


    public static string GetDomainName(Guid id)
    {
        string dmName = "";
        System.Data.SqlClient.SqlConnection conn = new System.Data.SqlClient.SqlConnection(GlobalConfig.ConnString);
        System.Data.DataSet ds = TORVINIA.MailCarrier.StgBase.Mcsp.McDomainSelectById(conn, id);
        // An id with no matching domain gives "".
        if (ds.Tables[0].Rows.Count > 0)
            dmName = (string)ds.Tables[0].Rows[0]["dm_name"];
        return dmName;
    }
}
