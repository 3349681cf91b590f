using System;
using System.Text.RegularExpressions;

/// <summary>
/// The Mailer's pages' helpers (campaign screens): WebUtil's file size, and the ones only the Mailer calls.
/// </summary>
public static partial class WebUtils
{
    public static string GetFormattedFileSize(long fileSize)
    {
        return WebUtil.GetFormattedFileSize(fileSize);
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
