using System;
using System.IO;

namespace TORVINIA.MailCarrier.AuxLib
{
	/// <summary>
	/// The antivirus engine as the running antivirus host service shows it: the first line of the
	/// Status folder's AntiVirus.txt is the engine's version, written while the service runs.
	/// </summary>
	public class AntiVirus
	{
		private string _path;

		/// <summary>False when the service shows no engine (it is not running).</summary>
		public bool Open()
		{
			_path = ServiceStatus.GetPath("AntiVirus.txt");
			return File.Exists(_path);
		}

		public string GetVersion()
		{
			using (ServiceStatus.Lock(_path))
			using (StreamReader reader = new StreamReader(_path))
				return reader.ReadLine() ?? "";
		}

		public void Close()
		{
			_path = null;
		}
	}
}
