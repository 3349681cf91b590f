using System;
using System.Data;
using System.Data.SqlClient;
using Microsoft.Win32;
using TORVINIA.MailCarrier.Crypt;
using TORVINIA.MailCarrier.StgBase;

namespace etctools
{
	/// <summary>
	/// The one-way password form (McGlobalConfig UseOnewayPassword), as the console and csvimport
	/// store it: OnewayPassword.GetSha256Hash of the account and the password.
	/// </summary>
	class PasswordHash : DbTool
	{
		/// <summary>Prints the hash of a value given as account:password.</summary>
		public void CreateHash(string value)
		{
			int colon = value.IndexOf(':');
			if (colon < 0)
			{
				Console.WriteLine("Error: give the value as account:password.");
				return;
			}
			Console.WriteLine("Hash: {0}", OnewayPassword.GetSha256Hash(value.Substring(0, colon), value.Substring(colon + 1)));
		}

		/// <summary>
		/// Replaces every user's stored password by its hash. Where the registry's
		/// UseEncryptPassword is 1 the stored passwords are encrypted, and are decrypted first; one
		/// that cannot be is reported and left as it is.
		/// </summary>
		public void DoHash()
		{
			if (!Initialize())
				return;

			bool useEncPassword = false;
			using (RegistryKey baseKey = Registry.LocalMachine.OpenSubKey("SOFTWARE\\Tab\\MailCarrier Enterprise\\7\\System", false))
			{
				if (baseKey != null)
					useEncPassword = ((int)baseKey.GetValue("UseEncryptPassword", 0)) == 1;
			}

			int count = 0;
			using (SqlConnection conn = new SqlConnection(_connString))
			{
				conn.Open();
				foreach (DataRow row in SelectAllUsers().Rows)
				{
					Console.Write("Hashing {0}@{1}...", row["du_userId"], row["dm_name"]);
					string pwd = (string)row["du_pwd"];
					if (useEncPassword)
					{
						try
						{
							pwd = CryptPassword.Decrypt(pwd);
						}
						catch (Exception)
						{
							Console.WriteLine("Error: cannot decrypt the stored password");
							continue;
						}
					}
					Mcsp.McDomainUserUpdatePassword(conn, null, (Guid)row["du_id"], OnewayPassword.GetSha256Hash((string)row["du_userId"], pwd));
					Console.WriteLine("OK");
					count++;
				}
			}
			Console.WriteLine("{0} password(s) hashed", count);
		}
	}
}
