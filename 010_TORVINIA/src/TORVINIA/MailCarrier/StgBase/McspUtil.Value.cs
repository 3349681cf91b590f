using System;

namespace TORVINIA.MailCarrier.StgBase
{
	/// <summary>
	/// Reading column values that may be NULL, and text put into a LIKE pattern.
	/// </summary>
	public partial class McspUtil
	{
		/// <summary>True for null and DBNull.</summary>
		public static bool IsNull(object value)
		{
			return value == null || value is DBNull;
		}

		/// <summary>The value as a string, or defaultValue when it is NULL.</summary>
		public static string IsNull(object value, string defaultValue)
		{
			return IsNull(value) ? defaultValue : value.ToString();
		}

		/// <summary>
		/// The text to go between quotes in a LIKE pattern: quotes doubled, and the pattern's own
		/// characters (%, _, [) matched as themselves.
		/// </summary>
		public static string GetKeyword4Like(string keyword)
		{
			return keyword.Replace("'", "''").Replace("[", "[[]").Replace("%", "[%]").Replace("_", "[_]");
		}
	}
}
