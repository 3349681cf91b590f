using System;
using System.Text.RegularExpressions;

/// <summary>
/// The Mailer's pages' helpers: WebUtil's, and the ones only the Mailer calls.
/// </summary>
public class WebUtils : WebUtil
{
    /// <summary>part as a share of total: "12.5% (1,234)".</summary>
    public static string GetPercentString(int total, int part)
    {
        double percent = total == 0 ? 0 : part * 100.0 / total;
        return string.Format("{0:N1}% ({1:N0})", percent, part);
    }

    /// <summary>The text made fit for a script's string: no quotes, back slashes or line breaks.</summary>
    public static string StripEscape(string text)
    {
        return Regex.Replace(text, "['\"\\\\\r\n]", " ");
    }

    public static bool ValidationEmail(string email)
    {
        return Regex.IsMatch(email ?? "", @"^[\w.+-]+@[\w-]+(\.[\w-]+)+$");
    }
}
