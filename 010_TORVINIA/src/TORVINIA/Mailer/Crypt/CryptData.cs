using System;

namespace TORVINIA.Mailer.Crypt
{
	/// <summary>
	/// Keys for the licensed client-side components the Mailer's pages embed (the file upload
	/// component of the image manager). As with TORVINIA.MailCarrier.Crypt.CryptData, a key's
	/// format belongs to the component's maker and is not known here, and no licence key is
	/// made: the key is empty.
	/// </summary>
	public static class CryptData
	{
		public static string Encrypt4FileupX(DateTime from, DateTime to)
		{
			return "";
		}
	}
}
