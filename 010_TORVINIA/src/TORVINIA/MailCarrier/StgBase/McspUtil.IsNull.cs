using System;

namespace TORVINIA.MailCarrier.StgBase
{
	public partial class McspUtil
	{
		/// <summary>The value of a nullable column, or defaultValue when it is DBNull or null.</summary>
		public static int IsNull(object value, int defaultValue)
		{
			return (value == null || value is DBNull) ? defaultValue : Convert.ToInt32(value);
		}
	}
}
