using System;
using System.Data;
using System.Data.SqlClient;
using System.Net;
using System.Text.RegularExpressions;
using TORVINIA.MailCarrier.StgBase;

namespace etctools
{
	/// <summary>
	/// Board posts (McBoardThread): each post's search text made anew from its HTML content, as
	/// the plain text of it.
	/// </summary>
	class Board : DbTool
	{
		private static readonly Regex ScriptOrStyle = new Regex(@"<(script|style)\b.*?</\1\s*>", RegexOptions.IgnoreCase | RegexOptions.Singleline);
		private static readonly Regex Tag = new Regex(@"<[^>]*>");
		private static readonly Regex Space = new Regex(@"\s+");

		public void Do()
		{
			if (!Initialize())
				return;

			int count = 0;
			using (SqlConnection conn = new SqlConnection(_connString))
			{
				DataSet ds = Mcsp.McBoardThreadSelectAll(conn);
				conn.Open();
				foreach (DataRow row in ds.Tables[0].Rows)
				{
					Mcsp.McBoardThreadUpdateSearchText(conn, null, (int)row["bt_id"], GetText((string)row["bt_content"]));
					count++;
				}
			}
			Console.WriteLine("{0} board post(s) processed", count);
		}

		/// <summary>The text of HTML: tags, scripts and styles dropped, entities decoded, white space made single spaces.</summary>
		private static string GetText(string html)
		{
			string text = Tag.Replace(ScriptOrStyle.Replace(html, " "), " ");
			return Space.Replace(WebUtility.HtmlDecode(text), " ").Trim();
		}
	}
}
