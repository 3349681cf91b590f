using System;
using System.Data;
using System.Data.SqlClient;
using System.Data.SqlTypes;
using System.Runtime.CompilerServices;
using TORVINIA.Mailer.StgBase;

namespace TORVINIA.MailCarrier.StgBase
{
	/// <summary>
	/// The access log of the web console's administrators (McAdminAccessLog): who logged on, off or
	/// failed, and what they changed. al_operation: 1 logon, 2 logoff, 3 failed logon.
	/// </summary>
	public partial class Mcsp
	{
		[MethodImpl(MethodImplOptions.NoInlining)]
		[SqlCommandMethod(CommandType.StoredProcedure)]
		public static void McAdminAccessLogInsert(
			[NonCommandParameter] SqlConnection connection
			, [NonCommandParameter] SqlTransaction tran
			, [SqlParameter(40)] string alIp
			, [SqlParameter(128)] SqlString alLoginaddr
			, int alOperation
			, [SqlParameter(512)] SqlString alDesc
		)
		{
			SqlCommand command = SqlCommandGenerator.GenerateCommand(
				connection
				, null
				, alIp
				, alLoginaddr
				, alOperation
				, alDesc
			);
			if( tran != null )
				command.Transaction = tran;

			command.ExecuteNonQuery();
		}
	}
}
