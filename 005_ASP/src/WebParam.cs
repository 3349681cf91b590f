using System;
using System.Web;

/// <summary>
/// Values a page reads from its request's query string or from text the user typed.
/// </summary>
public class WebParam
{
    /// <summary>The query string's value, or "" when it has none.</summary>
    public static string GetStrParamValue(string name)
    {
        return HttpContext.Current.Request.QueryString[name] ?? "";
    }

    /// <summary>The text as a number, or defaultValue when it is not one.</summary>
    public static int GetIntValue(string text, int defaultValue)
    {
        int value;
        return int.TryParse(text, out value) ? value : defaultValue;
    }
}
