using System;

namespace TORVINIA.MailCarrier.Crypt
{
	/// <summary>
	/// Keys for the licensed client-side components the console's pages embed (the photo
	/// editor of UserInfo). A key's format belongs to the component's maker and is not known
	/// here, and no licence key is made: the key is empty, and the component runs unlicensed.
	/// </summary>
	public static class CryptData
	{
		public static string Encrypt4PSX(DateTime from, DateTime to)
		{
			return "";
		}
	}
}
