using System;
using System.Data;
using System.Data.SqlClient;
using System.Runtime.CompilerServices;
using TORVINIA.Mailer.StgBase;

namespace TORVINIA.MailCarrier.StgBase
{
	/// <summary>
	/// A user's accounts on external POP3 servers (McExtPop3) and the UIDLs of the messages already
	/// fetched from an account that leaves mail on its server (McExtPop3Uidl).
	/// </summary>
	public partial class Mcsp
	{
		[MethodImpl(MethodImplOptions.NoInlining)]
		[SqlCommandMethod(CommandType.StoredProcedure)]
		public static DataSet McExtPop3SelectById(
			[NonCommandParameter] SqlConnection connection
			, Guid duId
			, Guid epId
		)
		{
			SqlCommand command = SqlCommandGenerator.GenerateCommand(
				connection
				, null
				, duId
				, epId
			);
			return Fill(command, "McExtPop3");
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		[SqlCommandMethod(CommandType.StoredProcedure)]
		public static DataSet McExtPop3UidlSelectByEpId(
			[NonCommandParameter] SqlConnection connection
			, Guid epId
		)
		{
			SqlCommand command = SqlCommandGenerator.GenerateCommand(
				connection
				, null
				, epId
			);
			return Fill(command, "McExtPop3Uidl");
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		[SqlCommandMethod(CommandType.StoredProcedure)]
		public static void McExtPop3UidlInsert(
			[NonCommandParameter] SqlConnection connection
			, [NonCommandParameter] SqlTransaction tran
			, Guid epId
			, [SqlParameter(256)] string uidl
		)
		{
			SqlCommand command = SqlCommandGenerator.GenerateCommand(
				connection
				, null
				, epId
				, uidl
			);
			if( tran != null )
				command.Transaction = tran;

			command.ExecuteNonQuery();
		}
	}
}
