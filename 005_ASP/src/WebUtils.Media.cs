using System;
using System.Security.Cryptography;
using System.Text;

/// <summary>The helpers of the Mailer's image manager.</summary>
public static partial class WebUtils
{
	public static string GetFormattedFileSize(long fileSize)
	{
		return WebUtil.GetFormattedFileSize(fileSize);
	}

	public static string EncodeJsString2(string s)
	{
		return WebUtil.EncodeJsString2(s);
	}

	/// <summary>The MD5 hash of the text (UTF-8) in lower-case hex.</summary>
	public static string GetMd5Hash(string text)
	{
		using (MD5 md5 = MD5.Create())
			return BitConverter.ToString(md5.ComputeHash(Encoding.UTF8.GetBytes(text))).Replace("-", "").ToLower();
	}

	/// <summary>Whether the extension (with its dot) is one of the images the manager shows.</summary>
	public static bool IsImageExtension(string extension)
	{
		return Array.IndexOf(new[] { ".jpg", ".jpeg", ".gif", ".png" }, extension.ToLower()) >= 0;
	}
}
