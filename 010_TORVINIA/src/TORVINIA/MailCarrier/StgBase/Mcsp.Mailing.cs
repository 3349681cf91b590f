/*
 * Wraps the stored procedures that list, read, add, change and remove a domain's mailing lists and
 * test whether an account name is taken by one. Each method builds its command with
 * SqlCommandGenerator.GenerateCommand from the caller's open connection and its arguments, and
 * none takes a transaction. A list is found by its domain (dmId) or by its own id (mlId).
 */
using System;
using System.Data;
using System.Data.SqlClient;
using System.Data.SqlTypes;
using System.Runtime.CompilerServices;
using TORVINIA.Mailer.StgBase;

namespace TORVINIA.MailCarrier.StgBase
{
	/// <summary>
	/// A domain's mailing lists (McMailingList): an account of the domain whose mail goes to the
	/// members listed in ml_list, each address followed by ';'.
	/// </summary>
	public partial class Mcsp
	{

		[MethodImpl(MethodImplOptions.NoInlining)]
		[SqlCommandMethod(CommandType.StoredProcedure)]
		public static DataSet McMailingListSelectAll(
			[NonCommandParameter] SqlConnection connection
			, Guid dmId
		)
		{
			SqlCommand command = SqlCommandGenerator.GenerateCommand(
				connection
				, null
				, dmId
			);
			return Fill(command, "McMailingList");
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		[SqlCommandMethod(CommandType.StoredProcedure)]
		public static DataSet McMailingListSelectById(
			[NonCommandParameter] SqlConnection connection
			, Guid mlId
		)
		{
			SqlCommand command = SqlCommandGenerator.GenerateCommand(
				connection
				, null
				, mlId
			);
			return Fill(command, "McMailingList");
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		[SqlCommandMethod(CommandType.StoredProcedure)]
		public static void McMailingListInsert(
			[NonCommandParameter] SqlConnection connection
			, Guid dmId
			, [SqlParameter(64)] string mailId
			, [SqlParameter(128)] string name
			, string list
			, int flag
		)
		{
			// Returns nothing, so the new list's ml_id can be learned only by reading the domain's
			// lists again; flag takes the same values as in McMailingListUpdate, and list has no
			// SqlParameter size set here.
			SqlCommand command = SqlCommandGenerator.GenerateCommand(
				connection
				, null
				, dmId
				, mailId
				, name
				, list
				, flag
			);
			command.ExecuteNonQuery();
		}

		/// <summary>flag 1: only authenticated senders may send to the list.</summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		[SqlCommandMethod(CommandType.StoredProcedure)]
		public static void McMailingListUpdate(
			[NonCommandParameter] SqlConnection connection
			, Guid mlId
			, [SqlParameter(128)] string name
			, string list
			, int flag
		)
		{
			// Update takes no mailId, so the list's account cannot be changed through this call.
			SqlCommand command = SqlCommandGenerator.GenerateCommand(
				connection
				, null
				, mlId
				, name
				, list
				, flag
			);
			command.ExecuteNonQuery();
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		[SqlCommandMethod(CommandType.StoredProcedure)]
		public static void McMailingListDelete(
			[NonCommandParameter] SqlConnection connection
			, Guid mlId
		)
		{
			SqlCommand command = SqlCommandGenerator.GenerateCommand(
				connection
				, null
				, mlId
			);
			// The affected-row count is dropped, so an mlId that matches no row raises nothing
			// here.
			command.ExecuteNonQuery();
		}

		/// <summary>True when the domain has a mailing list of that account, in any case.</summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		[SqlCommandMethod(CommandType.StoredProcedure)]
		public static bool McMailingListExistAccount(
			[NonCommandParameter] SqlConnection connection
			, Guid dmId
			, [SqlParameter(64)] string account
		)
		{
			SqlCommand command = SqlCommandGenerator.GenerateCommand(
				connection
				, null
				, dmId
				, account
			);
			// Convert.ToInt32 turns a null scalar into 0, so no matching row gives false, while a
			// count of 1 or more gives true.
			return Convert.ToInt32(command.ExecuteScalar()) > 0;
		}
	}
}
