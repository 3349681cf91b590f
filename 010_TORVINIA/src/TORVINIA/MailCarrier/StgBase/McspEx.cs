using System;
using System.Data;
using System.Data.SqlClient;
using System.Runtime.CompilerServices;
using TORVINIA.Mailer.StgBase;

namespace TORVINIA.MailCarrier.StgBase
{
	/// <summary>
	/// Data-access wrappers of the procedures of later schema versions, in the style of Mcsp.
	/// </summary>
	public class McspEx
	{
		/// <summary>
		/// Keeps what was learnt of a user's plain password when only its one-way hash is stored:
		/// its length, its number of character categories and its account duplication score.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		[SqlCommandMethod(CommandType.StoredProcedure)]
		public static void McDomainUserUpdatePasswordEvaluate(
			[NonCommandParameter] SqlConnection connection
			, [NonCommandParameter] SqlTransaction tran
			, Guid duId
			, int pwdLen
			, int pwdCategory
			, int pwdAccountDup
		)
		{
			SqlCommand command = SqlCommandGenerator.GenerateCommand(
				connection
				, null
				, duId
				, pwdLen
				, pwdCategory
				, pwdAccountDup
			);
			if( tran != null )
				command.Transaction = tran;

			command.ExecuteNonQuery();
		}
	}
}
