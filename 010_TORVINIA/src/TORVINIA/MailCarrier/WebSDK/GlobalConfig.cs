using System;
using TORVINIA.MailCarrier.StgBase;

namespace TORVINIA.MailCarrier.WebSDK
{
	/// <summary>
	/// The settings the library's callers share: the database and the storage file groups.
	/// </summary>
	public class GlobalConfig
	{
		private static string _connString = "";
		private static string _tempDir = "";
		private static FileGroup _fileGroup;

		/// <param name="isWeb">true from the web console; the tools pass false.</param>
		public static void Initialize(string connString, string tempDir, bool isWeb)
		{
			_connString = connString;
			_tempDir = tempDir;
			_fileGroup = null;
		}

		public static void Uninitialize()
		{
			_connString = "";
			_tempDir = "";
			_fileGroup = null;
		}

		public static string ConnString
		{
			get { return _connString; }
		}

		/// <summary>The file groups, read from the database when first asked for.</summary>
		public static FileGroup FileGroup
		{
			get
			{
				if (_fileGroup == null)
					_fileGroup = new FileGroup(_connString, _tempDir);
				return _fileGroup;
			}
		}
	}
}
