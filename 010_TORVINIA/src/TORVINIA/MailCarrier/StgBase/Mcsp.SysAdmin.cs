/*
 * Reads, updates and deletes the web console's system administrators through stored procedures.
 * Each method builds one command with SqlCommandGenerator from its own arguments. Reads come back
 * as DataSets through Fill, and writes run with ExecuteNonQuery. None of these methods takes a
 * transaction, so each write runs on the caller's connection by itself.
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
	/// System administrators of the web console (McSystemAdmin).
	/// </summary>
	public partial class Mcsp
	{
		[MethodImpl(MethodImplOptions.NoInlining)]
		[SqlCommandMethod(CommandType.StoredProcedure)]
		public static DataSet McSystemAdminSelectById(
			[NonCommandParameter] SqlConnection connection
			, [SqlParameter(64)] string saId
		)
		{
			// After the connection and null, the values follow the method's own parameters in
			// order, so a new parameter has to be added in both places.
			SqlCommand command = SqlCommandGenerator.GenerateCommand(
				connection
				, null
				, saId
			);
			return Fill(command, "McSystemAdmin");
		}

		/// <summary>
		/// A null password or name leaves the stored one as it is.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		[SqlCommandMethod(CommandType.StoredProcedure)]
		public static void McSystemAdminUpdate(
			[NonCommandParameter] SqlConnection connection
			, [SqlParameter(64)] string saId
			, [SqlParameter(256)] SqlString saPwd
			, [SqlParameter(64)] SqlString saName
			, DateTime saLastLogon
		)
		{
			// saPwd and saName are SqlString rather than string, so a caller can pass
			// SqlString.Null to keep the stored password or name.
			SqlCommand command = SqlCommandGenerator.GenerateCommand(
				connection
				, null
				, saId
				, saPwd
				, saName
				, saLastLogon
			);
			// No transaction is attached here; when the update should go together with other
			// writes, the caller has to arrange that on the connection.
			command.ExecuteNonQuery();
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		[SqlCommandMethod(CommandType.StoredProcedure)]
		public static DataSet McSystemAdminSelectAll(
			[NonCommandParameter] SqlConnection connection
		)
		{
			SqlCommand command = SqlCommandGenerator.GenerateCommand(
				connection
				, null
			);
			// Uses the table name McSystemAdmin, the same one McSystemAdminSelectById uses.
			return Fill(command, "McSystemAdmin");
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		[SqlCommandMethod(CommandType.StoredProcedure)]
		public static void McSystemAdminDelete(
			[NonCommandParameter] SqlConnection connection
			, [SqlParameter(64)] string saId
		)
		{
			// Deletes by the same string id, up to 64 characters, that the lookup and the update
			// take.
			SqlCommand command = SqlCommandGenerator.GenerateCommand(
				connection
				, null
				, saId
			);
			command.ExecuteNonQuery();
		}
	}
}
