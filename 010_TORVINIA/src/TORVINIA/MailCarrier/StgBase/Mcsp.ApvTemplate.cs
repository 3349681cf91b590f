/*
 * Stores a domain's approval document templates through stored procedures: listing and lookup,
 * insert, update, delete, and a check for a clashing code. Each method passes its arguments, in
 * the order it declares them, to SqlCommandGenerator.GenerateCommand. It then either fills a
 * DataSet or runs the command, joining the caller's transaction when one is given.
 */
using System;
using System.Data;
using System.Data.SqlClient;
using System.Runtime.CompilerServices;
using TORVINIA.Mailer.StgBase;

namespace TORVINIA.MailCarrier.StgBase
{
	/// <summary>
	/// Approval document templates of a domain (ApvTemplate).
	/// </summary>
	public partial class Mcsp
	{
		/// <summary>A domain's templates by code.</summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		[SqlCommandMethod(CommandType.StoredProcedure)]
		public static DataSet ApvTemplateSelectAll(
			[NonCommandParameter] SqlConnection connection
			, Guid dmId
		)
		{
			SqlCommand command = SqlCommandGenerator.GenerateCommand(
				connection
				, null
				, dmId
			);
			return Fill(command, "ApvTemplate");
		}

		/// <summary>
		/// NoInlining keeps each of these methods from being inlined into its caller, so each runs
		/// as its own method on the call stack.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		[SqlCommandMethod(CommandType.StoredProcedure)]
		public static DataSet ApvTemplateSelectById(
			[NonCommandParameter] SqlConnection connection
			, Guid aptId
		)
		{
			SqlCommand command = SqlCommandGenerator.GenerateCommand(
				connection
				, null
				, aptId
			);
			return Fill(command, "ApvTemplate");
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		[SqlCommandMethod(CommandType.StoredProcedure)]
		public static void ApvTemplateInsert(
			[NonCommandParameter] SqlConnection connection
			, [NonCommandParameter] SqlTransaction tran
			, Guid dmId
			, [SqlParameter(256)] string name
			, string content
			, [SqlParameter(512)] string remark
			, [SqlParameter(64)] string code
			, int keepDays
			, string referee
			, [SqlParameter(128)] string category
			, string apvLine
			, int apvLineFlag
			, int flag
		)
		{
			SqlCommand command = SqlCommandGenerator.GenerateCommand(
				connection
				, null
				, dmId
				, name
				, content
				, remark
				, code
				, keepDays
				, referee
				, category
				, apvLine
				, apvLineFlag
				, flag
			);
			// SqlClient will not run a command on a connection that has a local transaction open
			// unless the command is given that transaction, so the caller's tran is attached here.
			// With null, the command runs on its own.
			if( tran != null )
				command.Transaction = tran;

			command.ExecuteNonQuery();
		}

		/// <summary>
		/// Takes the same values as ApvTemplateInsert, except that the first one is the template's
		/// id in place of its domain's.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		[SqlCommandMethod(CommandType.StoredProcedure)]
		public static void ApvTemplateUpdate(
			[NonCommandParameter] SqlConnection connection
			, [NonCommandParameter] SqlTransaction tran
			, Guid aptId
			, [SqlParameter(256)] string name
			, string content
			, [SqlParameter(512)] string remark
			, [SqlParameter(64)] string code
			, int keepDays
			, string referee
			, [SqlParameter(128)] string category
			, string apvLine
			, int apvLineFlag
			, int flag
		)
		{
			SqlCommand command = SqlCommandGenerator.GenerateCommand(
				connection
				, null
				, aptId
				, name
				, content
				, remark
				, code
				, keepDays
				, referee
				, category
				, apvLine
				, apvLineFlag
				, flag
			);
			if( tran != null )
				command.Transaction = tran;

			command.ExecuteNonQuery();
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		[SqlCommandMethod(CommandType.StoredProcedure)]
		public static void ApvTemplateDelete(
			[NonCommandParameter] SqlConnection connection
			, [NonCommandParameter] SqlTransaction tran
			, Guid aptId
		)
		{
			SqlCommand command = SqlCommandGenerator.GenerateCommand(
				connection
				, null
				, aptId
			);
			if( tran != null )
				command.Transaction = tran;

			command.ExecuteNonQuery();
		}

		/// <summary>True when another template of the domain than aptId has this code.</summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		[SqlCommandMethod(CommandType.StoredProcedure)]
		public static bool ApvTemplateExistSameCode(
			[NonCommandParameter] SqlConnection connection
			, Guid dmId
			, Guid aptId
			, [SqlParameter(64)] string code
		)
		{
			// Because aptId itself is left out of the check, an update that keeps its template's
			// current code finds no clash.
			SqlCommand command = SqlCommandGenerator.GenerateCommand(
				connection
				, null
				, dmId
				, aptId
				, code
			);
			// ExecuteScalar gives null when no row comes back, and Convert.ToInt32(null) is 0, so
			// no row reads as false. A count of 2 reads as true.
			return Convert.ToInt32(command.ExecuteScalar()) > 0;
		}
	}
}
