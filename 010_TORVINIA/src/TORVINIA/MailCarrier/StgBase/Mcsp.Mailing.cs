using System;
using System.Data;
using System.Data.SqlClient;
using System.Data.SqlTypes;
using System.Runtime.CompilerServices;
using TORVINIA.Mailer.StgBase;

namespace TORVINIA.MailCarrier.StgBase
{
	/// <summary>
	/// Mailing lists (McMailingList).
	/// </summary>
	public partial class Mcsp
	{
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
			return Convert.ToInt32(command.ExecuteScalar()) > 0;
		}
	}
}
