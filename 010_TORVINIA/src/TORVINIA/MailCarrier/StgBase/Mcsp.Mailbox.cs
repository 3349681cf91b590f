using System;
using System.Data;
using System.Data.SqlClient;
using System.Runtime.CompilerServices;
using TORVINIA.Mailer.StgBase;

namespace TORVINIA.MailCarrier.StgBase
{
	/// <summary>
	/// A mailbox's folders (McMailboxFolder) and the messages kept in them (McMailboxMsg). Every
	/// mailbox has one root folder, the one whose parent is the empty GUID.
	/// </summary>
	public partial class Mcsp
	{
		/// <summary>mm_newFlag: whether the message is still to be read. Names of one state share its value.</summary>
		public enum MsgNewFlag
		{
			Old = 0,
			Read = Old,
			NewAndRead = Old,
			New = 1,
			Unread = New,
			NewAndUnread = New,
		}

		/// <summary>mm_actionFlag: what the message is to its owner. Names of one kind share its value.</summary>
		public enum MsgActionFlag
		{
			None = 0,
			Sent = 1,
			IncomingMsg = Sent,
			Temporary = 2,
			Draft = Temporary,
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		[SqlCommandMethod(CommandType.StoredProcedure)]
		public static DataSet McMailboxFolderSelectById(
			[NonCommandParameter] SqlConnection connection
			, Guid mdId
		)
		{
			SqlCommand command = SqlCommandGenerator.GenerateCommand(
				connection
				, null
				, mdId
			);
			return Fill(command, "McMailboxFolder");
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		[SqlCommandMethod(CommandType.StoredProcedure)]
		public static DataSet McMailboxFolderSelectByMbId(
			[NonCommandParameter] SqlConnection connection
			, Guid mbId
		)
		{
			SqlCommand command = SqlCommandGenerator.GenerateCommand(
				connection
				, null
				, mbId
			);
			return Fill(command, "McMailboxFolder");
		}

		/// <summary>Adds a folder under the parent folder and returns its id.</summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		[SqlCommandMethod(CommandType.StoredProcedure)]
		public static Guid McMailboxFolderInsert(
			[NonCommandParameter] SqlConnection connection
			, [NonCommandParameter] SqlTransaction tran
			, Guid mbId
			, [SqlParameter(128)] string name
			, Guid parentId
		)
		{
			SqlCommand command = SqlCommandGenerator.GenerateCommand(
				connection
				, null
				, mbId
				, name
				, parentId
			);
			if( tran != null )
				command.Transaction = tran;

			return (Guid)command.ExecuteScalar();
		}

		/// <summary>Adds a message stored in file group fgId to folder mdId of mailbox mbId.</summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		[SqlCommandMethod(CommandType.StoredProcedure)]
		public static void McMailboxMsgInsert(
			[NonCommandParameter] SqlConnection connection
			, [NonCommandParameter] SqlTransaction tran
			, Guid mmId
			, Guid mbId
			, Guid mdId
			, Guid fgId
			, [SqlParameter(512)] string subject
			, [SqlParameter(128)] string fromName
			, [SqlParameter(256)] string fromAddr
			, string sentTo
			, DateTime rsTime
			, long size
			, int newFlag
			, int actionFlag
			, bool attach
			, string searchText
		)
		{
			SqlCommand command = SqlCommandGenerator.GenerateCommand(
				connection
				, null
				, mmId
				, mbId
				, mdId
				, fgId
				, subject
				, fromName
				, fromAddr
				, sentTo
				, rsTime
				, size
				, newFlag
				, actionFlag
				, attach
				, searchText
			);
			if( tran != null )
				command.Transaction = tran;

			command.ExecuteNonQuery();
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		[SqlCommandMethod(CommandType.StoredProcedure)]
		public static DataSet McMailboxMsgSelectById(
			[NonCommandParameter] SqlConnection connection
			, Guid mmId
		)
		{
			SqlCommand command = SqlCommandGenerator.GenerateCommand(
				connection
				, null
				, mmId
			);
			return Fill(command, "McMailboxMsg");
		}

		/// <summary>Removes the message's row; its file is left where it is.</summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		[SqlCommandMethod(CommandType.StoredProcedure)]
		public static void McMailboxMsgDeleteEx(
			[NonCommandParameter] SqlConnection connection
			, Guid mmId
		)
		{
			SqlCommand command = SqlCommandGenerator.GenerateCommand(
				connection
				, null
				, mmId
			);
			command.ExecuteNonQuery();
		}

		/// <summary>The messages of a folder.</summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		[SqlCommandMethod(CommandType.StoredProcedure)]
		public static DataSet McMailboxMsgSelectByMdId(
			[NonCommandParameter] SqlConnection connection
			, Guid mdId
		)
		{
			SqlCommand command = SqlCommandGenerator.GenerateCommand(
				connection
				, null
				, mdId
			);
			return Fill(command, "McMailboxMsg");
		}
	}
}
