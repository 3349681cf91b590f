using System;
using System.Data;

namespace TORVINIA.MailCarrier.StgBase
{
	/// <summary>
	/// Helpers around the Mcsp wrappers: reading their results, and where a stored file goes.
	/// </summary>
	public partial class McspUtil
	{
		/// <summary>The number of hash folders under a file group's path: 0000 to 5002.</summary>
		public const int HashFolderCount = 5003;

		/// <summary>
		/// The hash folder of a stored file: the GUID read as one 128-bit number (the bytes of
		/// Guid.ToByteArray, first byte highest), modulo HashFolderCount.
		/// </summary>
		public static int GetHashValueFromGuid(Guid id)
		{
			int hash = 0;
			foreach (byte b in id.ToByteArray())
				hash = (hash * 256 + b) % HashFolderCount;
			return hash;
		}

		/// <summary>
		/// The GUID in that column of the first table's first row; Guid.Empty when there is no row
		/// or the value is NULL.
		/// </summary>
		public static Guid GetScalarGuid(DataSet ds, string columnName)
		{
			if (ds.Tables.Count == 0 || ds.Tables[0].Rows.Count == 0)
				return Guid.Empty;
			object value = ds.Tables[0].Rows[0][columnName];
			return value is Guid ? (Guid)value : Guid.Empty;
		}

		/// <summary>A keyword for a DataTable LIKE filter: its wildcards and quotes taken literally.</summary>
		public static string GetKeyword4Like(string keyword)
		{
			System.Text.StringBuilder sb = new System.Text.StringBuilder();
			foreach (char c in keyword)
			{
				if (c == '[' || c == ']' || c == '*' || c == '%')
					sb.Append('[').Append(c).Append(']');
				else
					sb.Append(c == '\'' ? "''" : c.ToString());
			}
			return sb.ToString();
		}
	}
}
