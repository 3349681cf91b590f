/*
 * Reads and adds a domain user's mail rules through two stored procedures of McUserFilter, passing
 * each method's values to SqlCommandGenerator.GenerateCommand in declared order; reading fills a
 * DataSet, while inserting runs on an open connection and an optional transaction.
 */
using System;
using System.Data;
using System.Data.SqlClient;
using System.Runtime.CompilerServices;
using TORVINIA.Mailer.StgBase;

namespace TORVINIA.MailCarrier.StgBase
{
	/// <summary>A domain user's mail rules (McUserFilter), applied by uf_sequence.</summary>
	public partial class Mcsp
	{
		/// <summary>The user's rules: every McUserFilter column, by uf_sequence.</summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		[SqlCommandMethod(CommandType.StoredProcedure)]
		public static DataSet McUserFilterSelectByUser(
			[NonCommandParameter] SqlConnection connection
			, Guid duId
		)
		{
			SqlCommand command = SqlCommandGenerator.GenerateCommand(
				connection
				, null
				, duId
			);
			// SqlDataAdapter opens and closes a closed connection itself, so this read needs no
			// open connection.
			return Fill(command, "McUserFilter");
		}

		/// <summary>Adds a rule after the user's others and returns its uf_id.</summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		[SqlCommandMethod(CommandType.StoredProcedure)]
		public static Guid McUserFilterInsert(
			[NonCommandParameter] SqlConnection connection
			, [NonCommandParameter] SqlTransaction tran
			, Guid duId
			, [SqlParameter(64)] string name
			, bool apply
			, int type
			, int field
			, [SqlParameter(256)] string keyword
			, int op
			, int action
			, [SqlParameter(256)] string actionParam
		)
		{
			SqlCommand command = SqlCommandGenerator.GenerateCommand(
				connection
				, null
				, duId
				, name
				, apply
				, type
				, field
				, keyword
				, op
				, action
				, actionParam
			);
			// With a null tran the insert runs outside any transaction.
			if( tran != null )
				command.Transaction = tran;

			// The first column of the first row must be a Guid; no row or a NULL value makes this
			// cast throw.
			return (Guid)command.ExecuteScalar();
		}
	}
}
