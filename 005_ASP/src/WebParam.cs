using System;
using System.Web;

/// <summary>The request's query string parameters, read as the screens use them.</summary>
public class WebParam
{
	/// <summary>The parameter, or "" when the request has none.</summary>
	public static string GetStrParamValue(string name)
	{
		return HttpContext.Current.Request.QueryString[name] ?? "";
	}

	/// <summary>The parameter as a Guid; Guid.Empty when it is absent or no Guid.</summary>
	public static Guid GetGuidParamValue(string name)
	{
		Guid value;
		return Guid.TryParse(GetStrParamValue(name), out value) ? value : Guid.Empty;
	}

	/// <summary>The text as a number, or defaultValue when it is not one.</summary>
	public static int GetIntValue(string text, int defaultValue)
	{
		int value;
		return int.TryParse(text, out value) ? value : defaultValue;
	}

	/// <summary>The parameter, or defaultValue when the request has none.</summary>
	public static string GetStrParamValue(string name, string defaultValue)
	{
		return HttpContext.Current.Request.QueryString[name] ?? defaultValue;
	}

	/// <summary>The parameter as a number; defaultValue when it is absent or no number.</summary>
	public static int GetIntParamValue(string name, int defaultValue)
	{
		int value;
		return int.TryParse(GetStrParamValue(name), out value) ? value : defaultValue;
	}

	/// <summary>The parameter as a number; 0 when it is absent or no number.</summary>
	public static int GetIntParamValue(string name)
	{
		return GetIntParamValue(name, 0);
	}
}
