using System;
using System.Data.SqlClient;
using TORVINIA.MailCarrier.StgBase;

namespace TORVINIA.MailCarrier.WebSDK
{
	/// <summary>
	/// Settings of the web SDK: the database it works on, its temporary folder and, when asked for,
	/// the mail server's login settings read once from McGlobalConfig. The web console and the
	/// tools call Initialize before anything else of the SDK.
	/// </summary>
	public static class GlobalConfig
	{
		public static string ConnString { get; private set; } = "";

		public static string TempDirectory { get; private set; } = "";

		public static ConcurrentLoginType PreventConcurrentLoginType { get; private set; }

		public static bool UseOnewayPassword { get; private set; }

		public static bool UseEvaluatePassword { get; private set; }

		/// <summary>One-way passwords are hashed from their UTF-8 bytes (else ASCII).</summary>
		public static bool UseOnewayPasswordUnicode { get; private set; }

		private static FileGroup _fileGroup;

		/// <summary>The storage file groups, read from the database when first asked for.</summary>
		public static FileGroup FileGroup
		{
			get
			{
				if (_fileGroup == null)
					_fileGroup = new FileGroup(ConnString, TempDirectory);
				return _fileGroup;
			}
		}

		/// <param name="loadSettings">Reads the login settings from McGlobalConfig (the web console does).</param>
		public static void Initialize(string connString, string tempDirectory, bool loadSettings)
		{
			ConnString = connString;
			TempDirectory = tempDirectory;
			_fileGroup = null;
			if (!loadSettings)
				return;

			using (SqlConnection conn = new SqlConnection(connString))
			{
				conn.Open();
				PreventConcurrentLoginType = (ConcurrentLoginType)GetInt(conn, "PreventConcurrentLoginType");
				UseOnewayPassword = GetValue(conn, "UseOnewayPassword") == "true";
				UseEvaluatePassword = GetValue(conn, "UseEvaluatePassword") == "true";
				UseOnewayPasswordUnicode = GetValue(conn, "UseOnewayPasswordUnicode") == "true";
			}
		}

		public static void Uninitialize()
		{
			ConnString = "";
			TempDirectory = "";
			_fileGroup = null;
		}

		static string GetValue(SqlConnection conn, string name)
		{
			string value;
			Mcsp.McGlobalConfigGetValue(conn, name, out value);
			return value;
		}

		static int GetInt(SqlConnection conn, string name)
		{
			int value;
			int.TryParse(GetValue(conn, name), out value);
			return value;
		}
	}
}
