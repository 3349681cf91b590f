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

		/// <summary>Every user's external POP3 accounts, with the user's account and domain name.</summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		[SqlCommandMethod(CommandType.StoredProcedure)]
		public static DataSet McExtPop3SelectAll(
			[NonCommandParameter] SqlConnection connection
		)
		{
			SqlCommand command = SqlCommandGenerator.GenerateCommand(
				connection
				, null
			);
			return Fill(command, "McExtPop3");
		}

		/// <summary>Sets an external POP3 account's stored password as given.</summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		[SqlCommandMethod(CommandType.StoredProcedure)]
		public static void McExtPop3UpdatePassword(
			[NonCommandParameter] SqlConnection connection
			, [NonCommandParameter] SqlTransaction tran
			, Guid epId
			, [SqlParameter(256)] string password
		)
		{
			SqlCommand command = SqlCommandGenerator.GenerateCommand(
				connection
				, null
				, epId
				, password
			);
			if( tran != null )
				command.Transaction = tran;

			command.ExecuteNonQuery();
		}
	}
}
