/*
 * Reads and changes the McFileGroup rows that say where files are stored, each method running one
 * stored procedure on the caller's connection. Insert and update pass the same five values in the
 * same order: id, type, name, path (up to 260 characters) and weight. The caller chooses the id,
 * even for an insert. Only insert and update can join a caller's transaction.
 */
using System;
using System.Data;
using System.Data.SqlClient;
using System.Runtime.CompilerServices;
using TORVINIA.Mailer.StgBase;

namespace TORVINIA.MailCarrier.StgBase
{
	/// <summary>
	/// Storage file groups: where message and data files are kept (McFileGroup).
	/// </summary>
	public partial class Mcsp
	{
		[MethodImpl(MethodImplOptions.NoInlining)]
		[SqlCommandMethod(CommandType.StoredProcedure)]
		public static DataSet McFileGroupSelectAll(
			[NonCommandParameter] SqlConnection connection
		)
		{
			SqlCommand command = SqlCommandGenerator.GenerateCommand(
				connection
				, null
			);
			return Fill(command, "McFileGroup");
		}

		/// <summary>
		/// When tran is set, the insert joins it and commits or rolls back with the caller's other
		/// steps; with null it runs on its own.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		[SqlCommandMethod(CommandType.StoredProcedure)]
		public static void McFileGroupInsert(
			[NonCommandParameter] SqlConnection connection
			, [NonCommandParameter] SqlTransaction tran
			, Guid fgId
			, int fgType
			, [SqlParameter(64)] string fgName
			, [SqlParameter(260)] string fgPath
			, int fgWeight
		)
		{
			SqlCommand command = SqlCommandGenerator.GenerateCommand(
				connection
				, null
				, fgId
				, fgType
				, fgName
				, fgPath
				, fgWeight
			);
			if( tran != null )
				command.Transaction = tran;

			command.ExecuteNonQuery();
		}

		/// <summary>
		/// Takes the full set of values, so any column the caller means to keep must be read first
		/// and passed back unchanged.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		[SqlCommandMethod(CommandType.StoredProcedure)]
		public static void McFileGroupUpdate(
			[NonCommandParameter] SqlConnection connection
			, [NonCommandParameter] SqlTransaction tran
			, Guid fgId
			, int fgType
			, [SqlParameter(64)] string fgName
			, [SqlParameter(260)] string fgPath
			, int fgWeight
		)
		{
			SqlCommand command = SqlCommandGenerator.GenerateCommand(
				connection
				, null
				, fgId
				, fgType
				, fgName
				, fgPath
				, fgWeight
			);
			if( tran != null )
				command.Transaction = tran;

			command.ExecuteNonQuery();
		}

		/// <summary>
		/// Takes no transaction, so it runs as its own statement; SqlClient throws if the
		/// connection has a local transaction open at that moment.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		[SqlCommandMethod(CommandType.StoredProcedure)]
		public static void McFileGroupDelete(
			[NonCommandParameter] SqlConnection connection
			, Guid fgId
		)
		{
			SqlCommand command = SqlCommandGenerator.GenerateCommand(
				connection
				, null
				, fgId
			);
			command.ExecuteNonQuery();
		}
	}
}
