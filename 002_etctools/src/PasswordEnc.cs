using System;
using System.Data;
using System.Data.SqlClient;
using System.Text;
using Org.BouncyCastle.Crypto;
using Org.BouncyCastle.Crypto.Engines;
using Org.BouncyCastle.Crypto.Modes;
using Org.BouncyCastle.Crypto.Paddings;
using Org.BouncyCastle.Crypto.Parameters;
using TORVINIA.MailCarrier.Crypt;
using TORVINIA.MailCarrier.StgBase;

namespace etctools
{
	/// <summary>
	/// Reversible encryption of the stored passwords with CryptPassword: every user's password, or
	/// every external POP3 account's, encrypted or decrypted in place; the users' shown decrypted;
	/// and a password of the older Blowfish form decrypted.
	/// </summary>
	class PasswordEnc : DbTool
	{
		/// <summary>
		/// The Blowfish form: Base64 of the password's UTF-8 bytes, PKCS7-padded and encrypted
		/// block by block (ECB) under this key.
		/// </summary>
		private static readonly byte[] BlowfishKey = new byte[] {
			0x5d, 0x1e, 0xa7, 0x3c, 0x92, 0x08, 0xf4, 0x6b, 0xc1, 0x57, 0x2e, 0x8a, 0x13, 0xd9, 0x64, 0xb0 };

		public void Encrypt()
		{
			ConvertUserPasswords("Encrypting", CryptPassword.Encrypt);
		}

		public void Decrypt()
		{
			ConvertUserPasswords("Decrypting", CryptPassword.Decrypt);
		}

		public void EncryptExtPop3()
		{
			ConvertExtPop3Passwords("Encrypting", CryptPassword.Encrypt);
		}

		public void DecryptExtPop3()
		{
			ConvertExtPop3Passwords("Decrypting", CryptPassword.Decrypt);
		}

		/// <summary>Prints every user's password decrypted, changing nothing.</summary>
		public void ViewDecrypt()
		{
			if (!Initialize())
				return;

			foreach (DataRow row in SelectAllUsers().Rows)
			{
				string plain;
				try
				{
					plain = CryptPassword.Decrypt((string)row["du_pwd"]);
				}
				catch (Exception)
				{
					plain = "Error: cannot decrypt";
				}
				Console.WriteLine("{0}@{1}: {2}", row["du_userId"], row["dm_name"], plain);
			}
		}

		/// <summary>A Blowfish-encrypted password in plain text; "" when it is not one.</summary>
		public string Decrypt(string encrypted)
		{
			try
			{
				PaddedBufferedBlockCipher cipher = new PaddedBufferedBlockCipher(new EcbBlockCipher(new BlowfishEngine()));
				cipher.Init(false, new KeyParameter(BlowfishKey));
				return Encoding.UTF8.GetString(cipher.DoFinal(Convert.FromBase64String(encrypted)));
			}
			catch (Exception e) when (e is FormatException || e is CryptoException)
			{
				Console.WriteLine("Error: '{0}' is not a Blowfish-encrypted password.", encrypted);
				return "";
			}
		}

		private void ConvertUserPasswords(string action, Func<string, string> convert)
		{
			if (!Initialize())
				return;

			ConvertPasswords(action, convert, SelectAllUsers(), "du_pwd",
				row => string.Format("{0}@{1}", row["du_userId"], row["dm_name"]),
				(conn, row, pwd) => Mcsp.McDomainUserUpdatePassword(conn, null, (Guid)row["du_id"], pwd));
		}

		private void ConvertExtPop3Passwords(string action, Func<string, string> convert)
		{
			if (!Initialize())
				return;

			ConvertPasswords(action, convert, Mcsp.McExtPop3SelectAll(new SqlConnection(_connString)).Tables[0], "ep_password",
				row => string.Format("{0} on {1} of {2}@{3}", row["ep_account"], row["ep_server"], row["du_userId"], row["dm_name"]),
				(conn, row, pwd) => Mcsp.McExtPop3UpdatePassword(conn, null, (Guid)row["ep_id"], pwd));
		}

		/// <summary>
		/// Replaces each row's stored password by convert(password). A password convert refuses (one
		/// not encrypted, when decrypting) is reported and left as it is.
		/// </summary>
		private void ConvertPasswords(string action, Func<string, string> convert, DataTable rows, string column,
			Func<DataRow, string> name, Action<SqlConnection, DataRow, string> update)
		{
			int count = 0;
			using (SqlConnection conn = new SqlConnection(_connString))
			{
				conn.Open();
				foreach (DataRow row in rows.Rows)
				{
					Console.Write("{0} {1}...", action, name(row));
					string pwd;
					try
					{
						pwd = convert((string)row[column]);
					}
					catch (Exception)
					{
						Console.WriteLine("Error: cannot convert the stored password");
						continue;
					}
					update(conn, row, pwd);
					Console.WriteLine("OK");
					count++;
				}
			}
			Console.WriteLine("{0} password(s) converted", count);
		}
	}
}
