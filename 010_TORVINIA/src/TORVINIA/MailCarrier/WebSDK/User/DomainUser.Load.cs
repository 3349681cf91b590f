/*
 * Name and MailAddress load lazily: the first read of either runs Load, which queries the user and
 * his domain, and a non-null _name marks the values as loaded.
 */
using System;
using System.Data;
using System.Data.SqlClient;
using TORVINIA.MailCarrier.StgBase;

namespace TORVINIA.MailCarrier.WebSDK.User
{
	public partial class DomainUser
	{
		private string _name;
		private string _mailAddress;

		/// <summary>The user's display name; "" for an unknown user.</summary>
		public string Name
		{
			get { Load(); return _name; }
		}

		/// <summary>account@domain; "" for an unknown user.</summary>
		public string MailAddress
		{
			get { Load(); return _mailAddress; }
		}

		private void Load()
		{
			if (_name != null)
				return;
			// Set first, so an unknown user stays "" and is not queried again.
			_name = "";
			_mailAddress = "";
			SqlConnection conn = new SqlConnection(GlobalConfig.ConnString);
			DataSet ds = Mcsp.McDomainUserSelectById(conn, _duId);
			if (ds.Tables[0].Rows.Count != 1)
				return;
			DataRow row = ds.Tables[0].Rows[0];
			DataSet dm = Mcsp.McDomainSelectById(conn, (Guid)row["dm_id"]);
			_name = (string)row["du_name"];
			// Without the domain row the address ends in "@".
			_mailAddress = (string)row["du_userId"] + "@" + (dm.Tables[0].Rows.Count == 1 ? (string)dm.Tables[0].Rows[0]["dm_name"] : "");
		}
	}
}
