using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;
using TORVINIA.MailCarrier.StgBase;

namespace TORVINIA.MailCarrier.WebSDK.Mail
{
	/// <summary>The mailboxes a domain user may use, read from the database GlobalConfig names.</summary>
	public class UserMailbox
	{
		private Guid _duId;

		public UserMailbox(Guid duId)
		{
			_duId = duId;
		}

		public Mailbox[] Mailboxes
		{
			get
			{
				SqlConnection conn = new SqlConnection(GlobalConfig.ConnString);
				List<Mailbox> list = new List<Mailbox>();
				foreach (DataRow row in Mcsp.McRsMailboxSelectByUser(conn, _duId).Tables[0].Rows)
					list.Add(new Mailbox((Guid)row["mb_id"], (string)row["mb_name"]));
				return list.ToArray();
			}
		}

		/// <summary>A new mailbox of the user, his to use fully; returns the id of its root folder.</summary>
		public Guid CreateMailbox(string name)
		{
			SqlConnection conn = new SqlConnection(GlobalConfig.ConnString);
			Guid mbId;
			try
			{
				conn.Open();
				mbId = Mcsp.McRsMailboxInsert(conn, null, _duId, name, "", 1, 0);
				Mcsp.McResourceDomainUserInsert(conn, null, _duId, mbId, (int)Mcsp.ResCtlPermission.FullControl);
			}
			finally
			{
				conn.Close();
			}
			return new Mailbox(mbId, name).RootFolder.ID;
		}
	}

	/// <summary>A mailbox (McRsMailbox) and its root folder.</summary>
	public class Mailbox
	{
		public Mailbox(Guid id, string name)
		{
			ID = id;
			Name = name;
		}

		public Guid ID { get; private set; }

		public string Name { get; private set; }

		/// <summary>The folder of the mailbox that has no parent folder.</summary>
		public MailboxFolder RootFolder
		{
			get
			{
				SqlConnection conn = new SqlConnection(GlobalConfig.ConnString);
				foreach (DataRow row in Mcsp.McMailboxFolderSelectByMbId(conn, ID).Tables[0].Rows)
					if ((Guid)row["md_parent"] == Guid.Empty)
						return new MailboxFolder((Guid)row["md_id"]);
				return null;
			}
		}
	}

	public class MailboxFolder
	{
		public MailboxFolder(Guid id)
		{
			ID = id;
		}

		/// <summary>md_id.</summary>
		public Guid ID { get; private set; }

		/// <summary>
		/// The root folder (parent: the empty GUID) of the user's mailbox of that name ("mcInbox"),
		/// or Guid.Empty when the user has no such mailbox.
		/// </summary>
		public static Guid GetRootFolderID(Guid duId, string mailboxName)
		{
			using (SqlConnection conn = new SqlConnection(GlobalConfig.ConnString))
			{
				foreach (DataRow mailbox in Mcsp.McRsMailboxSelectByUser(conn, duId).Tables[0].Rows)
				{
					if ((string)mailbox["mb_name"] != mailboxName)
						continue;
					foreach (DataRow folder in Mcsp.McMailboxFolderSelectByMbId(conn, (Guid)mailbox["mb_id"]).Tables[0].Rows)
						if ((Guid)folder["md_parent"] == Guid.Empty)
							return (Guid)folder["md_id"];
				}
			}
			return Guid.Empty;
		}
	}
}
