using System;
using System.Data;
using System.IO;
using System.Text;

namespace etctools
{
	/// <summary>
	/// Writes every user's stored password, as stored, to a file that PasswordRestore reads back:
	/// one line a user, "du_id TAB account@domain TAB password", in UTF-8.
	/// </summary>
	class PasswordBackup : DbTool
	{
		public void DoBackup(string file)
		{
			if (!Initialize())
				return;

			DataTable users = SelectAllUsers();
			try
			{
				using (StreamWriter writer = new StreamWriter(file, false, Encoding.UTF8))
				{
					foreach (DataRow row in users.Rows)
						writer.WriteLine("{0}\t{1}@{2}\t{3}", row["du_id"], row["du_userId"], row["dm_name"], row["du_pwd"]);
				}
			}
			catch (Exception e) when (e is IOException || e is UnauthorizedAccessException || e is ArgumentException)
			{
				Console.WriteLine("Error: cannot write '{0}': {1}", file, e.Message);
				return;
			}
			Console.WriteLine("{0} password(s) written to {1}", users.Rows.Count, file);
		}
	}
}
