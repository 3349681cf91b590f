using System;
using System.Data.SqlClient;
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
