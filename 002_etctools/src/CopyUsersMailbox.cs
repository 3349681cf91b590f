/*
 * Copies each listed account's mail into the same user id in another domain. Do reads the list,
 * resolves both user ids and calls CopyMailboxes per account. CopyMailboxes matches each source
 * mailbox to a target mailbox of the same name, creating it when missing. CopyFolder then walks
 * the folder tree from the root, storing each message anew and creating missing folders.
 * _fileGroup and _mboxMsg are set in Do before any copy, and the copied and failed counts are
 * passed by ref through the recursion.
 */
using System;
using System.Data;
using System.Data.SqlClient;
using System.IO;
using TORVINIA.MailCarrier.AuxLib;
using TORVINIA.MailCarrier.StgBase;

namespace etctools
{
	/// <summary>
	/// Copies the mailboxes of the accounts listed in a file, one user@domain a line, to the
	/// accounts of the same user ids in another domain: every mailbox, its folder tree and its
	/// messages, each message stored anew in the target's mailbox. A mailbox or folder the target
	/// lacks is made.
	/// </summary>
	class CopyUsersMailbox : DbTool
	{
		/// <summary>
		/// CopyFolder finds message files through this group, and _mboxMsg, built on the same
		/// group, stores the copies.
		/// </summary>
		private FileGroup _fileGroup;
		private MailboxMsg _mboxMsg;

		/// <param name="accounts">file listing the source accounts</param>
		/// <param name="targetDomain">domain whose same-named accounts receive the copies</param>
		public void Do(string accounts, string targetDomain)
		{
			if (!Initialize())
				return;

			string[] lines;
			try
			{
				// A list that cannot be read stops the run before any connection is opened.
				lines = File.ReadAllLines(accounts);
			}
			catch (Exception e) when (e is IOException || e is UnauthorizedAccessException || e is ArgumentException)
			{
				Console.WriteLine("Error: cannot read '{0}': {1}", accounts, e.Message);
				return;
			}

			_fileGroup = new FileGroup(_connString, "");
			_mboxMsg = new MailboxMsg(_connString, _fileGroup);
			using (SqlConnection conn = new SqlConnection(_connString))
			{
				conn.Open();
				foreach (string line in lines)
				{
					string account = line.Trim();
					if (account == "")
						continue;

					// An entry with no '@' or with more than one splits into a count other than 2,
					// so its source id stays Guid.Empty and it is reported as not found.
					string[] userDomain = account.Split('@');
					string target = userDomain[0] + "@" + targetDomain;
					Console.Write("Copying {0} to {1}...", account, target);
					Guid srcId = userDomain.Length == 2 ? SelectUserId(conn, userDomain[0], userDomain[1]) : Guid.Empty;
					Guid dstId = SelectUserId(conn, userDomain[0], targetDomain);
					if (srcId == Guid.Empty || dstId == Guid.Empty)
					{
						// When both accounts are missing, only the source account is named.
						Console.WriteLine("Error: cannot find {0}", srcId == Guid.Empty ? account : target);
						continue;
					}

					// The counts start again for each account, so each printed line covers one
					// account.
					int copied = 0, failed = 0;
					CopyMailboxes(conn, srcId, dstId, ref copied, ref failed);
					Console.WriteLine("{0} message(s) copied{1}", copied, failed > 0 ? string.Format(", {0} failed", failed) : "");
				}
			}
		}

		private Guid SelectUserId(SqlConnection conn, string userId, string domain)
		{
			return McspUtil.GetScalarGuid(Mcsp.McDomainUserSelectByUser(conn, userId, domain), "du_id");
		}

		private void CopyMailboxes(SqlConnection conn, Guid srcId, Guid dstId, ref int copied, ref int failed)
		{
			// The target's mailboxes are read once per account, and mailboxes created below are
			// not added to this table.
			DataTable dstBoxes = Mcsp.McRsMailboxSelectByUser(conn, dstId).Tables[0];
			foreach (DataRow srcBox in Mcsp.McRsMailboxSelectByUser(conn, srcId).Tables[0].Rows)
			{
				Guid dstMbId = Guid.Empty;
				foreach (DataRow dstBox in dstBoxes.Rows)
				{
					// The loop does not break, so when the target has several mailboxes of one
					// name, the last one wins.
					if ((string)dstBox["mb_name"] == (string)srcBox["mb_name"])
						dstMbId = (Guid)dstBox["mb_id"];
				}
				if (dstMbId == Guid.Empty)
				{
					dstMbId = Mcsp.McRsMailboxInsert(conn, null, dstId, (string)srcBox["mb_name"], srcBox["mb_desc"] as string ?? "",
						(int)srcBox["mb_type"], (int)srcBox["mb_order"]);
					// The new mailbox gets the same access flag the source user had on the source
					// mailbox.
					Mcsp.McResourceDomainUserInsert(conn, null, dstId, dstMbId, (int)srcBox["accessFlag"]);
				}

				DataTable srcFolders = Mcsp.McMailboxFolderSelectByMbId(conn, (Guid)srcBox["mb_id"]).Tables[0];
				DataTable dstFolders = Mcsp.McMailboxFolderSelectByMbId(conn, dstMbId).Tables[0];
				// Each tree starts at the first folder whose parent is Guid.Empty.
				CopyFolder(conn, srcFolders, FindFolder(srcFolders, Guid.Empty, null), dstFolders, FindFolder(dstFolders, Guid.Empty, null),
					dstMbId, ref copied, ref failed);
			}
		}

		/// <summary>The folder under parentId named name (any name when null); null when there is none.</summary>
		private DataRow FindFolder(DataTable folders, Guid parentId, string name)
		{
			foreach (DataRow folder in folders.Rows)
			{
				if ((Guid)folder["md_parent"] == parentId && (name == null || (string)folder["md_name"] == name))
					return folder;
			}
			return null;
		}

		/// <summary>Copies the messages of srcFolder into dstFolder, then each subfolder into its namesake.</summary>
		private void CopyFolder(SqlConnection conn, DataTable srcFolders, DataRow srcFolder, DataTable dstFolders, DataRow dstFolder,
			Guid dstMbId, ref int copied, ref int failed)
		{
			Guid dstMdId = (Guid)dstFolder["md_id"];
			foreach (DataRow msg in Mcsp.McMailboxMsgSelectByMdId(conn, (Guid)srcFolder["md_id"]).Tables[0].Rows)
			{
				string msgFile = _fileGroup.GetMsgFilePath((Guid)msg["fg_id"], (Guid)msg["mm_id"]);
				// Each copy gets a fresh id and keeps the new flag, action flag and search text; a
				// false result counts as failed and the walk goes on.
				if (_mboxMsg.SaveIntoFolder(msgFile, Guid.NewGuid(), dstMdId, (Mcsp.MsgNewFlag)(int)msg["mm_newFlag"],
					(Mcsp.MsgActionFlag)(int)msg["mm_actionFlag"], (string)msg["mm_searchText"]))
					copied++;
				else
					failed++;
			}

			foreach (DataRow srcChild in srcFolders.Rows)
			{
				// Only direct children of srcFolder are taken; deeper folders are reached by the
				// recursion.
				if ((Guid)srcChild["md_parent"] != (Guid)srcFolder["md_id"])
					continue;
				string name = (string)srcChild["md_name"];
				DataRow dstChild = FindFolder(dstFolders, dstMdId, name);
				if (dstChild == null)
				{
					dstChild = dstFolders.NewRow();
					dstChild["md_id"] = Mcsp.McMailboxFolderInsert(conn, null, dstMbId, name, dstMdId);
					dstChild["mb_id"] = dstMbId;
					dstChild["md_name"] = name;
					dstChild["md_parent"] = dstMdId;
					// Adding the row lets a later source sibling of the same name find this
					// folder, so the two merge into it.
					dstFolders.Rows.Add(dstChild);
				}
				CopyFolder(conn, srcFolders, srcChild, dstFolders, dstChild, dstMbId, ref copied, ref failed);
			}
		}
	}
}
