/*
 * Looks up a domain or a domain user by id for the web console, each as a stored procedure whose
 * rows come back in a DataSet on the caller's connection, with no transaction.
 */
using System;
using System.Data;
using System.Data.SqlClient;
using System.Runtime.CompilerServices;
using TORVINIA.Mailer.StgBase;

namespace TORVINIA.MailCarrier.StgBase
{
	/// <summary>
	/// Domains and users as the web console looks them up for a domain administrator (McDomain,
	/// McDomainUser).
	/// </summary>
	public partial class Mcsp
	{
		[MethodImpl(MethodImplOptions.NoInlining)]
		[SqlCommandMethod(CommandType.StoredProcedure)]
		public static DataSet McDomainSelectById(
			[NonCommandParameter] SqlConnection connection
			, Guid dmId
		)
		{
			SqlCommand command = SqlCommandGenerator.GenerateCommand(
				connection
				, null
				, dmId
			);
			return Fill(command, "McDomain");
		}

		/// <summary>The domain of a user.</summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		[SqlCommandMethod(CommandType.StoredProcedure)]
		public static DataSet McDomainSelectByUser(
			[NonCommandParameter] SqlConnection connection
			, Guid duId
		)
		{
			// Takes the same duId as McDomainUserSelectById, so a user's domain is found without
			// reading the user's row first.
			SqlCommand command = SqlCommandGenerator.GenerateCommand(
				connection
				, null
				, duId
			);
			return Fill(command, "McDomain");
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		[SqlCommandMethod(CommandType.StoredProcedure)]
		public static DataSet McDomainUserSelectById(
			[NonCommandParameter] SqlConnection connection
			, Guid duId
		)
		{
			SqlCommand command = SqlCommandGenerator.GenerateCommand(
				connection
				, null
				, duId
			);
			return Fill(command, "McDomainUser");
		}
	}
}
