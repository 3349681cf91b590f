using System;
using System.Text.RegularExpressions;

/// <summary>
/// The Mailer's pages' helpers (campaign screens): the ones only the Mailer's campaign pages call.
/// </summary>
public static partial class WebUtils
{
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
