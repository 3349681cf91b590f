using System;
using System.IO;
using System.Threading;
using Microsoft.Win32;

namespace TORVINIA.MailCarrier.AuxLib
{
	/// <summary>
	/// Where the running mail services keep what they show to others (the real-time log, the
	/// session tables): files in the install folder's Status folder, each written and read under a
	/// lock file the services and readers share.
	/// </summary>
	internal static class ServiceStatus
	{
		/// <summary>A file of the Status folder; the install folder is HKLM\SOFTWARE\Tab\MailCarrier Enterprise\7's default value.</summary>
		public static string GetPath(string fileName)
		{
			string appPath = "";
			using (RegistryKey rk = Registry.LocalMachine.OpenSubKey(@"SOFTWARE\Tab\MailCarrier Enterprise\7", false))
			{
				if (rk != null)
					appPath = rk.GetValue("") as string ?? "";
			}
			return Path.Combine(appPath, "Status", fileName);
		}

		/// <summary>
		/// Takes the lock of a status file: its ".lock" file, created only when absent. A lock left
		/// by a process that ended (older than ten seconds) is taken over.
		/// </summary>
		public static FileStream Lock(string path)
		{
			string lockPath = path + ".lock";
			while (true)
			{
				try
				{
					return new FileStream(lockPath, FileMode.CreateNew, FileAccess.Write, FileShare.None, 1, FileOptions.DeleteOnClose);
				}
				catch (IOException)
				{
					if (File.GetLastWriteTimeUtc(lockPath) < DateTime.UtcNow.AddSeconds(-10))
						File.Delete(lockPath);
					Thread.Sleep(10);
				}
			}
		}
	}
}
