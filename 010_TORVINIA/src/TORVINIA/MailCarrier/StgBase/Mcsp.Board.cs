/*
 * Reads and removes board attachment rows and reads and updates board posts through stored
 * procedures, each with the same build-then-run pattern on the caller's connection. A change joins
 * the caller's transaction only when one is passed. An attachment's file is found with
 * FileGroup.GetDataFilePath from the row's fg_id and its id. None of these methods touches that
 * file.
 */
using System;
using System.Data;
using System.Data.SqlClient;
using System.Runtime.CompilerServices;
using TORVINIA.Mailer.StgBase;

namespace TORVINIA.MailCarrier.StgBase
{
	/// <summary>
	/// Files attached on boards (McBoardFile): each lies in a data file group (fg_id)
	/// as a file named by its id.
	/// </summary>
	public partial class Mcsp
	{
		[MethodImpl(MethodImplOptions.NoInlining)]
		[SqlCommandMethod(CommandType.StoredProcedure)]
		public static DataSet McBoardFileSelectById(
			[NonCommandParameter] SqlConnection connection
			, Guid bfId
		)
		{
			SqlCommand command = SqlCommandGenerator.GenerateCommand(
				connection
				, null
				, bfId
			);
			return Fill(command, "McBoardFile");
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		[SqlCommandMethod(CommandType.StoredProcedure)]
		public static void McBoardFileDelete(
			[NonCommandParameter] SqlConnection connection
			, [NonCommandParameter] SqlTransaction tran
			, Guid bfId
		)
		{
			// Only the database row is removed. The attachment's file in its file group stays on
			// disk unless the caller deletes it, and the path is read from McBoardFileSelectById
			// before this call.
			SqlCommand command = SqlCommandGenerator.GenerateCommand(
				connection
				, null
				, bfId
			);
			if( tran != null )
				command.Transaction = tran;

			command.ExecuteNonQuery();
		}

		/// <summary>Every board post (McBoardThread).</summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		[SqlCommandMethod(CommandType.StoredProcedure)]
		public static DataSet McBoardThreadSelectAll(
			[NonCommandParameter] SqlConnection connection
		)
		{
			SqlCommand command = SqlCommandGenerator.GenerateCommand(
				connection
				, null
			);
			return Fill(command, "McBoardThread");
		}

		/// <summary>Sets the plain text a board post is searched by.</summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		[SqlCommandMethod(CommandType.StoredProcedure)]
		public static void McBoardThreadUpdateSearchText(
			[NonCommandParameter] SqlConnection connection
			, [NonCommandParameter] SqlTransaction tran
			, int btId
			, string searchText
		)
		{
			// A post is keyed by an int btId here, not by a Guid like the attachments.
			SqlCommand command = SqlCommandGenerator.GenerateCommand(
				connection
				, null
				, btId
				, searchText
			);
			if( tran != null )
				command.Transaction = tran;

			command.ExecuteNonQuery();
		}
	}
}
