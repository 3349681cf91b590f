/*
 * Reads, adds and removes an account's referees through stored procedures, with each command built
 * by SqlCommandGenerator from the method's own arguments. A caller reads the current list with
 * McRefereeSelectByOwner and changes it with McRefereeDelete and McRefereeInsert. Those two can
 * share one SqlTransaction, so the whole change commits or rolls back together.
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
	/// Referees of an account (McReferee): who receives a copy of what the account sends.
	/// </summary>
	public partial class Mcsp
	{
		[MethodImpl(MethodImplOptions.NoInlining)]
		[SqlCommandMethod(CommandType.StoredProcedure)]
		public static DataSet McRefereeSelectByOwner(
			[NonCommandParameter] SqlConnection connection
			, Guid dmId
			, [SqlParameter(64)] string owner
		)
		{
			SqlCommand command = SqlCommandGenerator.GenerateCommand(
				connection
				, null
				, dmId
				, owner
			);
			return Fill(command, "McReferee");
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		[SqlCommandMethod(CommandType.StoredProcedure)]
		public static void McRefereeInsert(
			[NonCommandParameter] SqlConnection connection
			, [NonCommandParameter] SqlTransaction tran
			, Guid dmId
			, [SqlParameter(64)] string owner
			, [SqlParameter(256)] string referee
		)
		{
			SqlCommand command = SqlCommandGenerator.GenerateCommand(
				connection
				, null
				, dmId
				, owner
				, referee
			);
			// The transaction is attached only when one is given. With null, the write commits on
			// its own, and SqlClient throws if the connection has a pending local transaction that
			// the command was not given.
			if( tran != null )
				command.Transaction = tran;

			command.ExecuteNonQuery();
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		[SqlCommandMethod(CommandType.StoredProcedure)]
		public static void McRefereeDelete(
			[NonCommandParameter] SqlConnection connection
			, [NonCommandParameter] SqlTransaction tran
			, Guid dmId
			, [SqlParameter(64)] string owner
		)
		{
			SqlCommand command = SqlCommandGenerator.GenerateCommand(
				connection
				, null
				, dmId
				, owner
			);
			if( tran != null )
				command.Transaction = tran;

			command.ExecuteNonQuery();
		}
	}
}
