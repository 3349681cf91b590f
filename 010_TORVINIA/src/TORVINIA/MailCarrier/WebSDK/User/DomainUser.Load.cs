using System;
using System.Data;
using System.Data.SqlClient;
using TORVINIA.MailCarrier.StgBase;

namespace TORVINIA.MailCarrier.WebSDK.User
{
	public partial class DomainUser
	{
		/// <summary>Reads the user duId; an unknown id leaves Name and MailAddress empty.</summary>
		public DomainUser(Guid duId)
		{
			Name = "";
			MailAddress = "";
			SqlConnection conn = new SqlConnection(GlobalConfig.ConnString);
			DataSet ds = Mcsp.McDomainUserSelectById(conn, duId);
			if (ds.Tables[0].Rows.Count != 1)
				return;
			DataRow row = ds.Tables[0].Rows[0];
			DataSet dm = Mcsp.McDomainSelectById(conn, (Guid)row["dm_id"]);
			Name = (string)row["du_name"];
			MailAddress = (string)row["du_userId"] + "@" + (dm.Tables[0].Rows.Count == 1 ? (string)dm.Tables[0].Rows[0]["dm_name"] : "");
		}

		public string Name { get; private set; }

		/// <summary>account@domain.</summary>
		public string MailAddress { get; private set; }
	}
}
