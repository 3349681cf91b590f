/*
 * Writes passwords from a backup file back to the database. Each line is split on tabs into user
 * id, account label and stored password, and that password goes unchanged to the user with the id.
 * A line that doesn't parse is reported by its 1-based number and skipped, and only restored lines
 * are counted.
 */
using System;
using System.Data.SqlClient;
using System.IO;
using System.Text;
using TORVINIA.MailCarrier.StgBase;

namespace etctools
{
	/// <summary>
	/// Puts back the stored passwords a PasswordBackup file holds, each to the user of its du_id.
	/// </summary>
	class PasswordRestore : DbTool
	{
		public void DoRestore(string file)
		{
			if (!Initialize())
				return;

			string[] lines;
			try
			{
				lines = File.ReadAllLines(file, Encoding.UTF8);
			}
			catch (Exception e) when (e is IOException || e is UnauthorizedAccessException || e is ArgumentException)
			{
				Console.WriteLine("Error: cannot read '{0}': {1}", file, e.Message);
				return;
			}

			int count = 0;
			using (SqlConnection conn = new SqlConnection(_connString))
			{
				conn.Open();
				for (int i = 0; i < lines.Length; i++)
				{
					// The limit of 3 keeps any tab inside the password in the third field.
					string[] fields = lines[i].Split(new char[] { '\t' }, 3);
					Guid duId;
					if (fields.Length != 3 || !Guid.TryParse(fields[0], out duId))
					{
						Console.WriteLine("Error: line {0} is not a backup line", i + 1);
						continue;
					}
					Console.Write("Restoring {0}...", fields[1]);
					Mcsp.McDomainUserUpdatePassword(conn, null, duId, fields[2]);
					Console.WriteLine("OK");
					count++;
				}
			}
			Console.WriteLine("{0} password(s) restored", count);
		}
	}
}
