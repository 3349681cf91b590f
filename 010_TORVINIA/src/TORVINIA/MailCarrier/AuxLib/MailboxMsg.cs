using System;
using System.Data;
using System.Data.SqlClient;
using System.IO;
using System.Text;
using TORVINIA.MailCarrier.AuxNet;
using TORVINIA.MailCarrier.StgBase;

namespace TORVINIA.MailCarrier.AuxLib
{
	/// <summary>
	/// Puts a message file into a mailbox folder: the file is copied into a storage file group
	/// and its row, filled from the message's headers, is added to McMailboxMsg.
	/// </summary>
	public class MailboxMsg
	{
		private string _connString;
		private FileGroup _fileGroup;

		private Guid _inReplyToGroup;

		/// <summary>
		/// The user whose messages a stored reply is grouped with (by In-Reply-To). The store keeps
		/// no conversation groups, so the user is only kept.
		/// </summary>
		public void SetInReplyToGroup(Guid duId)
		{
			_inReplyToGroup = duId;
		}

		public MailboxMsg(string connString, FileGroup fileGroup)
		{
			_connString = connString;
			_fileGroup = fileGroup;
		}

		/// <summary>
		/// Stores the message file eml as message msgId of folder folderId, with the given flags
		/// and search text. False when the folder does not exist, the file cannot be read, no
		/// mailbox file group takes files, or the row cannot be added; nothing stays stored then.
		/// </summary>
		public bool SaveIntoFolder(string eml, Guid msgId, Guid folderId, Mcsp.MsgNewFlag newFlag, Mcsp.MsgActionFlag actionFlag, string searchText)
		{
			string msgPath = "";
			try
			{
				using (SqlConnection conn = new SqlConnection(_connString))
				{
					DataSet ds = Mcsp.McMailboxFolderSelectById(conn, folderId);
					if (ds.Tables[0].Rows.Count != 1)
						return false;
					Guid mbId = (Guid)ds.Tables[0].Rows[0]["mb_id"];

					// Listing the attachments without saving them tells whether there are any.
					AuxMailParser parser = new AuxMailParser(true);
					if (!parser.ParseAll(eml, null, null, AuxMailParser.AttachFlag.PARSING | AuxMailParser.AttachFlag.ATTACH_NOSAVE))
						return false;

					Guid fgId = _fileGroup.GetNewMsgFileGroupId();
					if (fgId == Guid.Empty)
						return false;
					msgPath = _fileGroup.GetMsgFilePath(fgId, msgId);
					Directory.CreateDirectory(Path.GetDirectoryName(msgPath));
					File.Copy(eml, msgPath);

					StringBuilder sentTo = new StringBuilder();
					foreach (AuxRecipient rcpt in parser.To)
					{
						if (sentTo.Length > 0)
							sentTo.Append(", ");
						sentTo.Append(rcpt.Address);
					}
					// A message without a Date header takes the time it is stored.
					DateTime rsTime = parser.SentTime != DateTime.MinValue ? parser.SentTime : DateTime.Now;

					conn.Open();
					Mcsp.McMailboxMsgInsert(conn, null, msgId, mbId, folderId, fgId,
						parser.Subject, parser.FromName, parser.FromAddress, sentTo.ToString(), rsTime,
						new FileInfo(msgPath).Length, (int)newFlag, (int)actionFlag,
						parser.Attachments.Count > 0, searchText);
				}
				return true;
			}
			catch (Exception)
			{
				if (msgPath != "")
				{
					try { File.Delete(msgPath); }
					catch (Exception) { }
				}
				return false;
			}
		}
	}
}
