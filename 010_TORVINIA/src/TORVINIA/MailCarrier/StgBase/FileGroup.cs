using System;
using System.Data;
using System.Data.SqlClient;
using System.IO;

namespace TORVINIA.MailCarrier.StgBase
{
	/// <summary>
	/// The storage file groups (McFileGroup), read once when made: which group a new file goes
	/// to, and where a stored file is. A file lies in one of the hash folders 0000 to 5002 under
	/// its group's path, chosen by McspUtil.GetHashValueFromGuid of its id. Message files are
	/// kept in the groups of type 1 (mailbox), other files in those of type 2 (filebox).
	/// </summary>
	public class FileGroup
	{
		private const int MsgGroupType = 1;

		private static readonly Random _random = new Random();

		private DataTable _groups;

		/// <param name="tempDir">Where a message kept in the database would be written out to be
		/// read; unused, as messages are kept as files (IsStoreMsgDB).</param>
		public FileGroup(string connString, string tempDir)
		{
			_groups = Mcsp.McFileGroupSelectAll(new SqlConnection(connString)).Tables[0];
		}

		/// <summary>
		/// Messages are kept as files in the groups' folders, never in the database.
		/// </summary>
		public bool IsStoreMsgDB
		{
			get { return false; }
		}

		/// <summary>
		/// A mailbox group for a new message file, chosen at random in proportion to fg_weight;
		/// Guid.Empty when there is none with a weight above 0.
		/// </summary>
		public Guid GetNewMsgFileGroupId()
		{
			int total = 0;
			foreach (DataRow row in _groups.Rows)
			{
				if ((int)row["fg_type"] == MsgGroupType && (int)row["fg_weight"] > 0)
					total += (int)row["fg_weight"];
			}
			if (total == 0)
				return Guid.Empty;

			int pick;
			lock (_random)
				pick = _random.Next(total);
			foreach (DataRow row in _groups.Rows)
			{
				if ((int)row["fg_type"] != MsgGroupType || (int)row["fg_weight"] <= 0)
					continue;
				pick -= (int)row["fg_weight"];
				if (pick < 0)
					return (Guid)row["fg_id"];
			}
			return Guid.Empty;
		}

		/// <summary>The message file msgId in group fgId; "" when there is no such group.</summary>
		public string GetMsgFilePath(Guid fgId, Guid msgId)
		{
			return GetFilePath(fgId, msgId, msgId.ToString("D") + ".eml");
		}

		/// <summary>The data file id in group fgId; "" when there is no such group.</summary>
		public string GetDataFilePath(Guid fgId, Guid id)
		{
			return GetFilePath(fgId, id, id.ToString("D"));
		}

		private string GetFilePath(Guid fgId, Guid id, string fileName)
		{
			foreach (DataRow row in _groups.Rows)
			{
				if ((Guid)row["fg_id"] == fgId)
				{
					return Path.Combine(Path.Combine((string)row["fg_path"],
						McspUtil.GetHashValueFromGuid(id).ToString("0000")), fileName);
				}
			}
			return "";
		}
	}
}
