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
	/// Reversible encryption of the stored passwords with CryptPassword: every user's password
	/// encrypted or decrypted in place, or shown decrypted; and a password of the older Blowfish
	/// form decrypted.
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

		/// <summary>
		/// Replaces every user's password by convert(password). A password convert refuses (one
		/// not encrypted, when decrypting) is reported and left as it is.
		/// </summary>
		private void ConvertUserPasswords(string action, Func<string, string> convert)
		{
			if (!Initialize())
				return;

			int count = 0;
			using (SqlConnection conn = new SqlConnection(_connString))
			{
				conn.Open();
				foreach (DataRow row in SelectAllUsers().Rows)
				{
					Console.Write("{0} {1}@{2}...", action, row["du_userId"], row["dm_name"]);
					string pwd;
					try
					{
						pwd = convert((string)row["du_pwd"]);
					}
					catch (Exception)
					{
						Console.WriteLine("Error: cannot convert the stored password");
						continue;
					}
					Mcsp.McDomainUserUpdatePassword(conn, null, (Guid)row["du_id"], pwd);
					Console.WriteLine("OK");
					count++;
				}
			}
			Console.WriteLine("{0} password(s) converted", count);
		}
	}
}
