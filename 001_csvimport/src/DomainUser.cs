using System;
using System.Data;
using System.Data.SqlClient;
using TORVINIA.MailCarrier.StgBase;

namespace csvimport
{
	/// <summary>
	/// Creates a domain's users the way the web console's user page does: the account, its
	/// group, its five system mailboxes, its address book, fileboxes and calendar, each resource
	/// under the user's full control, in one transaction.
	/// </summary>
	public class DomainUser
	{
		private const string PrivateAddrBook = "Address Book";
		private const string PrivateFilebox = "Filebox";
		private const string GuestFilebox = "Guest Filebox";
		private const string PrivateCalendar = "Calendar";

		private string _connString;

		public DomainUser(string connString)
		{
			_connString = connString;
		}

		/// <summary>
		/// The domain users group of the domain, which every new user joins; Guid.Empty when the
		/// domain has none.
		/// </summary>
		public Guid GetDomainUsersAccessGroup(Guid dmId)
		{
			SqlConnection conn = new SqlConnection(_connString);
			DataSet ds = Mcsp.McAccessGroupSelectByDomain(conn, dmId);
			foreach (DataRow row in ds.Tables[0].Rows)
			{
				if ((Mcsp.AccessGroupType)(int)row["ag_type"] == Mcsp.AccessGroupType.SubDomain)
					return (Guid)row["ag_id"];
			}
			return Guid.Empty;
		}

		/// <summary>
		/// Creates an enabled user and returns its id, or Guid.Empty when the domain has the
		/// account already. The sizes are in bytes; the filebox gets the configured default size
		/// for users ("UserDefaultFileboxSizeMB", else 100 MB).
		/// </summary>
		public Guid CreateUser(Guid dmId, string userId, string name, string password,
			Mcsp.UserForwardFlag forward, string forwardList, Mcsp.UserSpamFlag spam, Mcsp.UserServiceFlag service,
			long permitMboxSize, long maxMsgSize, Guid accessGroupId)
		{
			using (SqlConnection conn = new SqlConnection(_connString))
			{
				conn.Open();
				if (Mcsp.McDomainUserExistAccount(conn, dmId, userId))
					return Guid.Empty;

				string config;
				long fboxMB;
				Mcsp.McGlobalConfigGetValue(conn, "UserDefaultFileboxSizeMB", out config);
				if (!long.TryParse(config, out fboxMB))
					fboxMB = 100;
				long permitFboxSize = fboxMB * 1024 * 1024;

				SqlTransaction tran = conn.BeginTransaction();
				try
				{
					Guid duId = Mcsp.McDomainUserInsert(conn, tran,
						dmId, userId, name, password, (int)Mcsp.UserStatusFlag.Use,
						(int)forward, forwardList, permitMboxSize,
						(int)spam, (int)service, permitFboxSize);
					McDomainUserUpdateMaxMsgSize(conn, tran, duId, maxMsgSize);

					if (accessGroupId != Guid.Empty)
						Mcsp.McAccessGroupUserInsert(conn, tran, accessGroupId, duId);

					int full = (int)Mcsp.ResCtlPermission.FullControl;
					Guid resId = Mcsp.McRsMailboxInsert(conn, tran, duId, "mcInbox", "", 1, (int)Mcsp.MailboxType.Inbox);
					Mcsp.McResourceDomainUserInsert(conn, tran, duId, resId, full);
					resId = Mcsp.McRsMailboxInsert(conn, tran, duId, "mcSent", "", 1, (int)Mcsp.MailboxType.Sent);
					Mcsp.McResourceDomainUserInsert(conn, tran, duId, resId, full);
					resId = Mcsp.McRsMailboxInsert(conn, tran, duId, "mcTemp", "", 1, (int)Mcsp.MailboxType.Draft);
					Mcsp.McResourceDomainUserInsert(conn, tran, duId, resId, full);
					resId = Mcsp.McRsMailboxInsert(conn, tran, duId, "mcSpam", "", 1, (int)Mcsp.MailboxType.Spam);
					Mcsp.McResourceDomainUserInsert(conn, tran, duId, resId, full);
					resId = Mcsp.McRsMailboxInsert(conn, tran, duId, "mcTrash", "", 1, (int)Mcsp.MailboxType.Trash);
					Mcsp.McResourceDomainUserInsert(conn, tran, duId, resId, full);

					resId = Mcsp.McRsAddressBookInsert(conn, tran, duId, PrivateAddrBook, "", 1);
					Mcsp.McResourceDomainUserInsert(conn, tran, duId, resId, full);

					resId = Mcsp.McRsFileboxInsert(conn, tran, duId, PrivateFilebox, "", 1, -1, 0, "", (int)Mcsp.FileboxPermFlag.None);
					Mcsp.McResourceDomainUserInsert(conn, tran, duId, resId, full);
					resId = Mcsp.McRsFileboxInsert(conn, tran, duId, GuestFilebox, "", 1, -1, 0, "", (int)Mcsp.FileboxPermFlag.None);
					Mcsp.McResourceDomainUserInsert(conn, tran, duId, resId, full);

					resId = Mcsp.McRsCalendarInsert(conn, tran, duId, PrivateCalendar, "", 1);
					Mcsp.McResourceDomainUserInsert(conn, tran, duId, resId, full);

					tran.Commit();
					return duId;
				}
				catch
				{
					tran.Rollback();
					throw;
				}
			}
		}

		private void McDomainUserUpdateMaxMsgSize(SqlConnection conn, SqlTransaction tran, Guid userId, long size)
		{
			string sql = "UPDATE dbo.McDomainUser SET du_maxMsgSize=@size WHERE du_id=@userid";
			SqlCommand cmd = new SqlCommand(sql, conn);
			cmd.Parameters.Add("@size", SqlDbType.BigInt).Value = size;
			cmd.Parameters.Add("@userid", SqlDbType.UniqueIdentifier).Value = userId;
			cmd.Transaction = tran;
			cmd.ExecuteNonQuery();
		}
	}
}
