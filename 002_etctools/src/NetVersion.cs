using System;
using System.Runtime.InteropServices;

namespace etctools
{
	/// <summary>
	/// The version of the .NET runtime this program runs on.
	/// </summary>
	class NetVersion
	{
		public void PrintVersion()
		{
			Console.WriteLine(".NET version: {0} ({1})", Environment.Version, RuntimeInformation.FrameworkDescription);
		}
	}
}
