using System;
using System.Web;

/// <summary>
/// The values of the request's query string (or form) parameters, read as the pages need them;
/// a missing or unreadable value gives the default.
/// </summary>
public class WebParam
{
    public static string GetStrParamValue(string name)
    {
        return GetStrParamValue(name, "");
    }

    public static string GetStrParamValue(string name, string defaultValue)
    {
        return HttpContext.Current.Request[name] ?? defaultValue;
    }

    public static Guid GetGuidParamValue(string name)
    {
        Guid value;
        return Guid.TryParse(GetStrParamValue(name), out value) ? value : Guid.Empty;
    }

    public static int GetIntParamValue(string name, int defaultValue)
    {
        int value;
        return int.TryParse(GetStrParamValue(name), out value) ? value : defaultValue;
    }
}
