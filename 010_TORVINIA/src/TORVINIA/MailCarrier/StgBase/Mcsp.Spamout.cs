using System;
using System.Data;
using System.Data.SqlClient;
using System.Runtime.CompilerServices;
using TORVINIA.Mailer.StgBase;

namespace TORVINIA.MailCarrier.StgBase
{
	/// <summary>
	/// The spam-out engine's messages (McSpamoutMsg: mm_mode 1 spam, 2 unsure, 3 learned as spam,
	/// 4 learned as ham; mm_learned once the engine has learned it) and its word corpus
	/// (McSpamoutCorpus), the spam-out, antivirus and POP3/IMAP request-flag settings of McGlobal and
	/// McGlobalConfig, and the IPs that RTDS has blocked (McBlockedIP).
	/// </summary>
	public partial class Mcsp
	{
		[MethodImpl(MethodImplOptions.NoInlining)]
		[SqlCommandMethod(CommandType.StoredProcedure)]
		public static DataSet McSpamoutMsgSelectAll(
			[NonCommandParameter] SqlConnection connection
			, int mode
		)
		{
			SqlCommand command = SqlCommandGenerator.GenerateCommand(
				connection
				, null
				, mode
			);
			return Fill(command, "McSpamoutMsg");
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		[SqlCommandMethod(CommandType.StoredProcedure)]
		public static void McSpamoutMsgDelete(
			[NonCommandParameter] SqlConnection connection
			, [NonCommandParameter] SqlTransaction tran
			, Guid mmId
		)
		{
			SqlCommand command = SqlCommandGenerator.GenerateCommand(
				connection
				, null
				, mmId
			);
			if( tran != null )
				command.Transaction = tran;

			command.ExecuteNonQuery();
		}

		/// <summary>Moves a message into another list; learned 0 has the engine learn it again.</summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		[SqlCommandMethod(CommandType.StoredProcedure)]
		public static void McSpamoutMsgUpdate(
			[NonCommandParameter] SqlConnection connection
			, [NonCommandParameter] SqlTransaction tran
			, Guid mmId
			, int mode
			, int learned
		)
		{
			SqlCommand command = SqlCommandGenerator.GenerateCommand(
				connection
				, null
				, mmId
				, mode
				, learned
			);
			if( tran != null )
				command.Transaction = tran;

			command.ExecuteNonQuery();
		}

		/// <summary>Marks every message not learned, so the engine learns them all again.</summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		[SqlCommandMethod(CommandType.StoredProcedure)]
		public static void McSpamoutMsgUpdateUnlearn(
			[NonCommandParameter] SqlConnection connection
			, [NonCommandParameter] SqlTransaction tran
		)
		{
			SqlCommand command = SqlCommandGenerator.GenerateCommand(
				connection
				, null
			);
			if( tran != null )
				command.Transaction = tran;

			command.ExecuteNonQuery();
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		[SqlCommandMethod(CommandType.StoredProcedure)]
		public static void McSpamoutCorpusDelete(
			[NonCommandParameter] SqlConnection connection
			, [NonCommandParameter] SqlTransaction tran
			, Guid userId
		)
		{
			SqlCommand command = SqlCommandGenerator.GenerateCommand(
				connection
				, null
				, userId
			);
			if( tran != null )
				command.Transaction = tran;

			command.ExecuteNonQuery();
		}

		/// <summary>A word's ham and spam counts (so_ham, so_spam) in the user's corpus.</summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		[SqlCommandMethod(CommandType.StoredProcedure)]
		public static DataSet McSpamoutCorpusSelectWord(
			[NonCommandParameter] SqlConnection connection
			, Guid userId
			, [SqlParameter(256)] string word
		)
		{
			SqlCommand command = SqlCommandGenerator.GenerateCommand(
				connection
				, null
				, userId
				, word
			);
			return Fill(command, "McSpamoutCorpus");
		}

		/// <summary>How many words the user's corpus holds (wordcount).</summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		[SqlCommandMethod(CommandType.StoredProcedure)]
		public static DataSet McSpamoutCorpusGetWordCount(
			[NonCommandParameter] SqlConnection connection
			, Guid userId
		)
		{
			SqlCommand command = SqlCommandGenerator.GenerateCommand(
				connection
				, null
				, userId
			);
			return Fill(command, "McSpamoutCorpus");
		}

		/// <summary>McGlobal's KeepSoMailDay, HamLimit, SpamLimit and SpamoutFlag.</summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		[SqlCommandMethod(CommandType.StoredProcedure)]
		public static void McGlobalSpamoutUpdate(
			[NonCommandParameter] SqlConnection connection
			, int keepSoMailDay
			, double hamLimit
			, double spamLimit
			, bool spamoutFlag
		)
		{
			SqlCommand command = SqlCommandGenerator.GenerateCommand(
				connection
				, null
				, keepSoMailDay
				, hamLimit
				, spamLimit
				, spamoutFlag
			);
			command.ExecuteNonQuery();
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		[SqlCommandMethod(CommandType.StoredProcedure)]
		public static void McGlobalAvUpdate(
			[NonCommandParameter] SqlConnection connection
			, int useAv
		)
		{
			SqlCommand command = SqlCommandGenerator.GenerateCommand(
				connection
				, null
				, useAv
			);
			command.ExecuteNonQuery();
		}

		/// <summary>Asks the POP3 services to read their settings again.</summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		[SqlCommandMethod(CommandType.StoredProcedure)]
		public static void McPop3SetReqFlag(
			[NonCommandParameter] SqlConnection connection
		)
		{
			SqlCommand command = SqlCommandGenerator.GenerateCommand(
				connection
				, null
			);
			command.ExecuteNonQuery();
		}

		/// <summary>Asks the IMAP services to read their settings again.</summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		[SqlCommandMethod(CommandType.StoredProcedure)]
		public static void McImapSetReqFlag(
			[NonCommandParameter] SqlConnection connection
		)
		{
			SqlCommand command = SqlCommandGenerator.GenerateCommand(
				connection
				, null
			);
			command.ExecuteNonQuery();
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		[SqlCommandMethod(CommandType.StoredProcedure)]
		public static DataSet McBlockedIPSelectAll(
			[NonCommandParameter] SqlConnection connection
		)
		{
			SqlCommand command = SqlCommandGenerator.GenerateCommand(
				connection
				, null
			);
			return Fill(command, "McBlockedIP");
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		[SqlCommandMethod(CommandType.StoredProcedure)]
		public static void McBlockedIPDelete(
			[NonCommandParameter] SqlConnection connection
			, [NonCommandParameter] SqlTransaction tran
			, [SqlParameter(40)] string ip
		)
		{
			SqlCommand command = SqlCommandGenerator.GenerateCommand(
				connection
				, null
				, ip
			);
			if( tran != null )
				command.Transaction = tran;

			command.ExecuteNonQuery();
		}

		/// <summary>Every domain user's mail address (first column), for the archive search's address list.</summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		[SqlCommandMethod(CommandType.StoredProcedure, "McDomainUserSelectAllAddress")]
		public static DataSet McDomainUserSelectAll(
			[NonCommandParameter] SqlConnection connection
		)
		{
			SqlCommand command = SqlCommandGenerator.GenerateCommand(
				connection
				, null
			);
			return Fill(command, "McDomainUser");
		}
	}
}
