using System;
using System.Data;
using System.Data.SqlClient;
using stgchk;
using TORVINIA.MailCarrier.StgBase;

namespace etctools
{
	/// <summary>
	/// What the commands working on the database share: the connection string from the registry
	/// (read as stgchk reads it) and the list of every domain's users.
	/// </summary>
	abstract class DbTool
	{
		protected string _connString = "";

		/// <summary>Reads the settings and tests the database; false, with the reason printed, when either fails.</summary>
		protected bool Initialize()
		{
			AppConfig config = new AppConfig();
			if (!config.Initialize(""))
			{
				Console.WriteLine("Error: cannot initialize this program.");
				return false;
			}
			_connString = config.ConnString;
			return config.TestDatabase();
		}

		/// <summary>Every user of every domain, with the domain's name in "dm_name".</summary>
		protected DataTable SelectAllUsers()
		{
			SqlConnection conn = new SqlConnection(_connString);
			DataTable users = new DataTable();
			foreach (DataRow dm in Mcsp.McDomainSelectAll(conn).Tables[0].Rows)
			{
				DataTable domainUsers = Mcsp.McDomainUserSelectAll(conn, (Guid)dm["dm_id"]).Tables[0];
				domainUsers.Columns.Add("dm_name", typeof(string));
				foreach (DataRow row in domainUsers.Rows)
					row["dm_name"] = dm["dm_name"];
				users.Merge(domainUsers);
			}
			return users;
		}
	}
}
