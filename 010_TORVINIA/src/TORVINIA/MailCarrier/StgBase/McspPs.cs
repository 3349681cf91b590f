/*
 * Wraps the send-permission stored procedures for confirm rules and their senders. Selects go
 * through the private Fill and return a DataSet. Inserts, updates and deletes run ExecuteNonQuery
 * on the caller's connection, and join the caller's transaction when one is passed. Rules are
 * looked up by dmId or crId, and senders are reached through their rule's crId. No state is kept
 * between calls; each method builds and runs its own command.
 */
using System;
using System.Data;
using System.Data.SqlClient;
using System.Runtime.CompilerServices;
using TORVINIA.Mailer.StgBase;

namespace TORVINIA.MailCarrier.StgBase
{
	/// <summary>
	/// Send permission: the confirmers of a domain (PsConfirmRule, cr_id being the confirmer's
	/// du_id) and the senders whose outgoing mail each confirms (PsConfirmRuleSender).
	/// </summary>
	public partial class McspPs
	{
		/// <summary>A domain's confirmers, with their name, account and number of senders.</summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		[SqlCommandMethod(CommandType.StoredProcedure)]
		public static DataSet PsConfirmRuleSelectByDmId(
			[NonCommandParameter] SqlConnection connection
			, Guid dmId
		)
		{
			// The connection is marked NonCommandParameter, so dmId is the only value that reaches
			// the procedure.
			SqlCommand command = SqlCommandGenerator.GenerateCommand(
				connection
				, null
				, dmId
			);
			return Fill(command, "PsConfirmRule");
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		[SqlCommandMethod(CommandType.StoredProcedure)]
		public static DataSet PsConfirmRuleSelectById(
			[NonCommandParameter] SqlConnection connection
			, Guid crId
		)
		{
			SqlCommand command = SqlCommandGenerator.GenerateCommand(
				connection
				, null
				, crId
			);
			return Fill(command, "PsConfirmRule");
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		[SqlCommandMethod(CommandType.StoredProcedure)]
		public static void PsConfirmRuleInsert(
			[NonCommandParameter] SqlConnection connection
			, [NonCommandParameter] SqlTransaction tran
			, Guid dmId
			, Guid confirmerId
			, [SqlParameter(256)] string name
			, int flag
		)
		{
			SqlCommand command = SqlCommandGenerator.GenerateCommand(
				connection
				, null
				, dmId
				, confirmerId
				, name
				, flag
			);
			// When a SqlTransaction is open on the connection, SqlClient rejects a command that is
			// not enlisted in it, so tran is attached whenever given; with null the statement runs
			// outside any transaction.
			if( tran != null )
				command.Transaction = tran;

			// ExecuteNonQuery does not open the connection the way the adapter in Fill does, so
			// callers must pass it already open.
			command.ExecuteNonQuery();
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		[SqlCommandMethod(CommandType.StoredProcedure)]
		public static void PsConfirmRuleUpdate(
			[NonCommandParameter] SqlConnection connection
			, [NonCommandParameter] SqlTransaction tran
			, Guid crId
			, [SqlParameter(256)] string name
			, int flag
		)
		{
			SqlCommand command = SqlCommandGenerator.GenerateCommand(
				connection
				, null
				, crId
				, name
				, flag
			);
			if( tran != null )
				command.Transaction = tran;

			command.ExecuteNonQuery();
		}

		/// <summary>The confirmer and his senders.</summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		[SqlCommandMethod(CommandType.StoredProcedure)]
		public static void PsConfirmRuleDelete(
			[NonCommandParameter] SqlConnection connection
			, [NonCommandParameter] SqlTransaction tran
			, Guid crId
		)
		{
			SqlCommand command = SqlCommandGenerator.GenerateCommand(
				connection
				, null
				, crId
			);
			if( tran != null )
				command.Transaction = tran;

			command.ExecuteNonQuery();
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		[SqlCommandMethod(CommandType.StoredProcedure)]
		public static DataSet PsConfirmRuleSenderSelectByCrId(
			[NonCommandParameter] SqlConnection connection
			, Guid crId
		)
		{
			SqlCommand command = SqlCommandGenerator.GenerateCommand(
				connection
				, null
				, crId
			);
			// Any number of sender rows for the rule come back in the one PsConfirmRuleSender
			// table; a rule with no senders gives that table with no rows.
			return Fill(command, "PsConfirmRuleSender");
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		[SqlCommandMethod(CommandType.StoredProcedure)]
		public static void PsConfirmRuleSenderInsert(
			[NonCommandParameter] SqlConnection connection
			, [NonCommandParameter] SqlTransaction tran
			, Guid crId
			, Guid senderId
			, [SqlParameter(256)] string senderName
		)
		{
			SqlCommand command = SqlCommandGenerator.GenerateCommand(
				connection
				, null
				, crId
				, senderId
				, senderName
			);
			if( tran != null )
				command.Transaction = tran;

			command.ExecuteNonQuery();
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		[SqlCommandMethod(CommandType.StoredProcedure)]
		public static void PsConfirmRuleSenderDelete(
			[NonCommandParameter] SqlConnection connection
			, [NonCommandParameter] SqlTransaction tran
			, Guid crId
		)
		{
			// Only crId is passed and no sender id reaches the procedure, so this call cannot pick
			// out a single sender of the rule.
			SqlCommand command = SqlCommandGenerator.GenerateCommand(
				connection
				, null
				, crId
			);
			if( tran != null )
				command.Transaction = tran;

			command.ExecuteNonQuery();
		}

		/// <summary>
		/// Shared by every select here; it adds no parameters and reads only the command's first
		/// result into the named table.
		/// </summary>
		private static DataSet Fill(SqlCommand command, string tableName)
		{
			// The adapter opens a closed connection for the fill and closes it again, but leaves
			// an already open one open.
			SqlDataAdapter da = new SqlDataAdapter(command);
			DataSet dataSet = new DataSet();
			da.Fill(dataSet, tableName);
			return dataSet;
		}
	}
}
