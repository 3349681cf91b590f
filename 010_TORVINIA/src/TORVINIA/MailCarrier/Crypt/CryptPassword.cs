using System;
using System.IO;
using System.Security.Cryptography;
using System.Text;

namespace TORVINIA.MailCarrier.Crypt
{
	/// <summary>
	/// Reversible password encryption, used for stored passwords when the registry's
	/// UseEncryptPassword is 1: AES-256 in CBC mode with PKCS7 padding under this
	/// implementation's fixed key, a random IV per call, and the IV followed by the cipher text
	/// in Base64 as the result.
	/// </summary>
	public static class CryptPassword
	{
		private static readonly byte[] Key = new byte[] {
			0x3a, 0x91, 0x5c, 0x07, 0xe2, 0x48, 0xbd, 0x16, 0x7f, 0xc4, 0x29, 0x83, 0x0e, 0xd5, 0x62, 0xa8,
			0x1b, 0xf0, 0x56, 0x9d, 0x34, 0xc9, 0x6e, 0x02, 0xb7, 0x4a, 0xe5, 0x18, 0x8c, 0x73, 0xdf, 0x25 };

		public static string Encrypt(string password)
		{
			using (Aes aes = Aes.Create())
			{
				aes.Key = Key;
				aes.GenerateIV();
				using (ICryptoTransform encryptor = aes.CreateEncryptor())
				{
					byte[] plain = Encoding.UTF8.GetBytes(password);
					byte[] cipher = encryptor.TransformFinalBlock(plain, 0, plain.Length);
					byte[] result = new byte[aes.IV.Length + cipher.Length];
					Buffer.BlockCopy(aes.IV, 0, result, 0, aes.IV.Length);
					Buffer.BlockCopy(cipher, 0, result, aes.IV.Length, cipher.Length);
					return Convert.ToBase64String(result);
				}
			}
		}

		public static string Decrypt(string encrypted)
		{
			byte[] data = Convert.FromBase64String(encrypted);
			using (Aes aes = Aes.Create())
			{
				aes.Key = Key;
				byte[] iv = new byte[aes.BlockSize / 8];
				Buffer.BlockCopy(data, 0, iv, 0, iv.Length);
				aes.IV = iv;
				using (ICryptoTransform decryptor = aes.CreateDecryptor())
				{
					byte[] plain = decryptor.TransformFinalBlock(data, iv.Length, data.Length - iv.Length);
					return Encoding.UTF8.GetString(plain);
				}
			}
		}
	}
}
