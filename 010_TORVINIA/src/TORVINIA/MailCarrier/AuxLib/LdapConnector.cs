using System;
using System.Data.SqlClient;
using TORVINIA.MailCarrier.StgBase;

namespace TORVINIA.MailCarrier.AuxLib
{
	/// <summary>
	/// Keeps a domain's accounts in the LDAP directory set on the console's LDAP page
	/// (McGlobalConfig "LdapHost", "LdapPort", "LdapRootDn", "LdapPassword"). Without a host
	/// there is no directory and nothing to do.
	/// </summary>
	public class LdapConnector
	{
		private string _connString;
		private Guid _dmId;

		public LdapConnector(string connString, Guid dmId)
		{
			_connString = connString;
			_dmId = dmId;
		}

		public void CreateUser(string userId, string password, string name)
		{
			Write("Writing accounts to");
		}

		public void ModifyUser(string userId, string password, string name)
		{
			Write("Writing accounts to");
		}

		public void DeleteUser(Guid duId)
		{
			Write("Removing accounts from");
		}

		/// <summary>Removes the domain's accounts from the directory.</summary>
		public void DeleteDomain()
		{
			Write("Removing accounts from");
		}

		/// <summary>Does nothing without a directory; with one, stops: no LDAP client is here.</summary>
		private void Write(string what)
		{
			string host;
			using (SqlConnection conn = new SqlConnection(_connString))
			{
				conn.Open();
				Mcsp.McGlobalConfigGetValue(conn, "LdapHost", out host);
			}
			if (host.Trim() == "")
				return;

			throw new NotSupportedException(what + " the LDAP directory at " + host + " is not supported.");
		}

		public void DeleteUser(string userId)
		{
			Write("Removing accounts from");
		}

		public void CreateShareAddressBook(Guid addrbookId)
		{
			Write("Writing address books to");
		}

		public void DeleteShareAddressBook(Guid addrbookId)
		{
			Write("Removing address books from");
		}
	}
}
