using System;
using System.Data;
using System.Data.SqlClient;
using TORVINIA.MailCarrier.StgBase;

namespace TORVINIA.MailCarrier.WebSDK.Mail
{
	/// <summary>A folder of a user's mailbox (McMailboxFolder).</summary>
	public class MailboxFolder
	{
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
