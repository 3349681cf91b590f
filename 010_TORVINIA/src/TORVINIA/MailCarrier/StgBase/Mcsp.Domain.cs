using System;
using System.Data;
using System.Data.SqlClient;
using System.Runtime.CompilerServices;
using TORVINIA.Mailer.StgBase;

namespace TORVINIA.MailCarrier.StgBase
{
	/// <summary>
	/// Mail domains (McDomain).
	/// </summary>
	public partial class Mcsp
	{
		[MethodImpl(MethodImplOptions.NoInlining)]
		[SqlCommandMethod(CommandType.StoredProcedure)]
		public static DataSet McDomainSelectAll(
			[NonCommandParameter] SqlConnection connection
		)
		{
			SqlCommand command = SqlCommandGenerator.GenerateCommand(
				connection
				, null
			);
			return Fill(command, "McDomain");
		}

		/// <summary>
		/// Adds a domain with its built-in access groups and returns its id. A name that exists
		/// already fails with a SqlException.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		[SqlCommandMethod(CommandType.StoredProcedure)]
		public static Guid McDomainInsert(
			[NonCommandParameter] SqlConnection connection
			, [NonCommandParameter] SqlTransaction tran
			, [SqlParameter(128)] string dmName
			, [SqlParameter(256)] string dmDesc
		)
		{
			SqlCommand command = SqlCommandGenerator.GenerateCommand(
				connection
				, null
				, dmName
				, dmDesc
			);
			if( tran != null )
				command.Transaction = tran;

			return (Guid)command.ExecuteScalar();
		}
	}
}
