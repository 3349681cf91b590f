using System;
using System.Data.SqlClient;
using System.Net;
using TORVINIA.MailCarrier.StgBase;

namespace TORVINIA.MailCarrier.AuxLib
{
	/// <summary>
	/// The product licence, read from the licence key stored in McGlobalConfig ("LicenseKey").
	/// The key's format belongs to the maker and is not known here, so no key reads as valid:
	/// every check that needs a valid licence refuses.
	/// </summary>
	public class License
	{
		/// <summary>What a licence key grants.</summary>
		public class LicenseInfo
		{
			public bool Valid { get; set; }
			public string LicenseName { get; set; }
			public int PermitCount { get; set; }
		}

		/// <summary>What a maintenance key grants: updates and support until ExpireDate.</summary>
		public class MaintenanceLicenseInfo
		{
			public bool Valid { get; set; }
			public string LicenseName { get; set; }
			public DateTime ExpireDate { get; set; }
		}

		/// <summary>
		/// What the stored licence key grants, by kind. Every kind is false and every count 0
		/// unless the key reads as valid.
		/// </summary>
		public class LicenseSummary
		{
			private LicenseInfo _info;

			public LicenseSummary(LicenseInfo info)
			{
				_info = info;
			}

			public bool IsTrial { get { return _info.Valid && _info.LicenseName == "Trial"; } }
			public bool IsTrialExpired { get { return false; } }
			public bool IsFreeKey { get { return _info.Valid && _info.LicenseName == "Free"; } }
			public bool IsExpress { get { return _info.Valid && _info.LicenseName == "Express"; } }
			public bool IsPermanent { get { return _info.Valid && _info.LicenseName == "User Permanent"; } }

			/// <summary>The users the key grants ("" names the users).</summary>
			public int this[string feature]
			{
				get { return _info.Valid ? _info.PermitCount : 0; }
			}
		}

		private string _connString;

		public License(string connString)
		{
			_connString = connString;
		}

		/// <summary>
		/// Reads a licence key. No key is known to be valid here, so the result is always invalid.
		/// </summary>
		public LicenseInfo GetLicenseInfo(string key)
		{
			LicenseInfo info = new LicenseInfo();
			info.Valid = false;
			info.LicenseName = "";
			info.PermitCount = 0;
			return info;
		}

		/// <summary>
		/// Reads a maintenance key. As with GetLicenseInfo, no key is known to be valid here.
		/// </summary>
		public MaintenanceLicenseInfo GetMaintenanceLicenseInfo(string key)
		{
			MaintenanceLicenseInfo info = new MaintenanceLicenseInfo();
			info.Valid = false;
			info.LicenseName = "";
			info.ExpireDate = DateTime.MinValue;
			return info;
		}

		/// <summary>The stored maintenance key (McGlobalConfig "MaintenanceKey"), read.</summary>
		public MaintenanceLicenseInfo GetMaintenanceLicenseInfo()
		{
			using (SqlConnection conn = new SqlConnection(_connString))
			{
				conn.Open();
				string key;
				Mcsp.McGlobalConfigGetValue(conn, "MaintenanceKey", out key);
				return GetMaintenanceLicenseInfo(key);
			}
		}

		/// <summary>The stored licence key (McGlobalConfig "LicenseKey"), read.</summary>
		public LicenseSummary GetLicenseSummary()
		{
			using (SqlConnection conn = new SqlConnection(_connString))
			{
				conn.Open();
				string key;
				Mcsp.McGlobalConfigGetValue(conn, "LicenseKey", out key);
				return new LicenseSummary(GetLicenseInfo(key));
			}
		}

		/// <summary>Activates a key at the maker's licence server: 1 activated, 0 refused, 2 the server could not be asked.</summary>
		public int Activation(string key, string version)
		{
			return Activate("activate", key, version);
		}

		/// <summary>Activates a free or express key, as Activation does.</summary>
		public int FreeActivation(string key, string version)
		{
			return Activate("freeactivate", key, version);
		}

		/// <summary>
		/// Asks the licence server whose address McGlobalConfig "ActivationUrl" holds, with the key
		/// and the product version; it answers "1" for an activated key.
		/// </summary>
		private int Activate(string kind, string key, string version)
		{
			try
			{
				string url;
				using (SqlConnection conn = new SqlConnection(_connString))
				{
					conn.Open();
					Mcsp.McGlobalConfigGetValue(conn, "ActivationUrl", out url);
				}
				using (WebClient client = new WebClient())
				{
					client.QueryString.Add("kind", kind);
					client.QueryString.Add("key", key);
					client.QueryString.Add("version", version);
					return client.DownloadString(url).Trim() == "1" ? 1 : 0;
				}
			}
			catch (Exception)
			{
				return 2;
			}
		}

		/// <summary>
		/// True when the stored key is valid and grants more users than the database holds now.
		/// </summary>
		public bool CanCreateUser()
		{
			using (SqlConnection conn = new SqlConnection(_connString))
			{
				conn.Open();
				string key;
				Mcsp.McGlobalConfigGetValue(conn, "LicenseKey", out key);
				LicenseInfo info = GetLicenseInfo(key);
				if (!info.Valid)
					return false;

				SqlCommand cmd = new SqlCommand("SELECT COUNT(*) FROM dbo.McDomainUser", conn);
				int users = Convert.ToInt32(cmd.ExecuteScalar());
				return users < info.PermitCount;
			}
		}

		/// <summary>
		/// True when the stored key is valid and grants at least the users the database holds now.
		/// </summary>
		public bool IsValidUserLicense()
		{
			using (SqlConnection conn = new SqlConnection(_connString))
			{
				conn.Open();
				string key;
				Mcsp.McGlobalConfigGetValue(conn, "LicenseKey", out key);
				LicenseInfo info = GetLicenseInfo(key);
				if (!info.Valid)
					return false;

				SqlCommand cmd = new SqlCommand("SELECT COUNT(*) FROM dbo.McDomainUser", conn);
				int users = Convert.ToInt32(cmd.ExecuteScalar());
				return users <= info.PermitCount;
			}
		}
	}
}
