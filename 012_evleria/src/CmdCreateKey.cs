using System;
using WebPush;

namespace evleria
{
	/// <summary>
	/// Makes a new VAPID key pair and prints "OK publicKey privateKey" on one line without a line
	/// break; the console's WebPush page reads the line and splits it at the spaces.
	/// </summary>
	class CmdCreateKey
	{
		public void CreateKey()
		{
			VapidDetails keys = VapidHelper.GenerateVapidKeys();
			Console.Write("OK {0} {1}", keys.PublicKey, keys.PrivateKey);
		}
	}
}
