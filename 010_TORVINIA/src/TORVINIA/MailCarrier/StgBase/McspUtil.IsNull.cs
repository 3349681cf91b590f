using System;

namespace TORVINIA.MailCarrier.StgBase
{
	public partial class McspUtil
	{
		/// <summary>Whether a column's value is NULL (DBNull) or missing.</summary>
		public static bool IsNull(object value)
		{
			return value == null || value == DBNull.Value;
		}

		/// <summary>A column's value, or defaultValue where it is NULL.</summary>
		public static T IsNull<T>(object value, T defaultValue)
		{
			return IsNull(value) ? defaultValue : (T)value;
		}
	}
}
