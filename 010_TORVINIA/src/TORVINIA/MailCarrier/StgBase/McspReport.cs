using System;
using System.Data;
using System.Data.SqlClient;
using System.Runtime.CompilerServices;
using TORVINIA.Mailer.StgBase;

namespace TORVINIA.MailCarrier.StgBase
{
	/// <summary>
	/// The mail-server reports, in the style of Mcsp: the services' log rows (McSmtprLog, McSmtpsLog,
	/// McPop3Log, McImapLog) from beginTime up to endTime (not included), or their sums.
	/// </summary>
	public partial class McspReport
	{
		static DataSet Fill(SqlCommand command, string tableName)
		{
			DataSet ds = new DataSet();
			new SqlDataAdapter(command).Fill(ds, tableName);
			return ds;
		}

		/// <summary>The receive log's rows of the range (time, spam type, recipients, relays, bytes).</summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		[SqlCommandMethod(CommandType.StoredProcedure)]
		public static DataSet McSmtprLogSelectDailySum(
			[NonCommandParameter] SqlConnection connection
			, DateTime beginTime
			, DateTime endTime
		)
		{
			SqlCommand command = SqlCommandGenerator.GenerateCommand(
				connection
				, null
				, beginTime
				, endTime
			);
			return Fill(command, "McSmtprLog");
		}

		/// <summary>The receive log's sums by the sender's domain.</summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		[SqlCommandMethod(CommandType.StoredProcedure)]
		public static DataSet McSmtprLogSelectDomainSum(
			[NonCommandParameter] SqlConnection connection
			, DateTime beginTime
			, DateTime endTime
		)
		{
			SqlCommand command = SqlCommandGenerator.GenerateCommand(
				connection
				, null
				, beginTime
				, endTime
			);
			return Fill(command, "McSmtprLog");
		}

		/// <summary>The spam each client address sent, by spam type.</summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		[SqlCommandMethod(CommandType.StoredProcedure)]
		public static DataSet McSmtprLogSelectIpSum(
			[NonCommandParameter] SqlConnection connection
			, DateTime beginTime
			, DateTime endTime
		)
		{
			SqlCommand command = SqlCommandGenerator.GenerateCommand(
				connection
				, null
				, beginTime
				, endTime
			);
			return Fill(command, "McSmtprLog");
		}

		/// <summary>The receive sessions by authentication result (sl_auth, authcount).</summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		[SqlCommandMethod(CommandType.StoredProcedure)]
		public static DataSet McSmtprLogSelectAuthSum(
			[NonCommandParameter] SqlConnection connection
			, DateTime beginTime
			, DateTime endTime
		)
		{
			SqlCommand command = SqlCommandGenerator.GenerateCommand(
				connection
				, null
				, beginTime
				, endTime
			);
			return Fill(command, "McSmtprLog");
		}

		/// <summary>The authenticating sessions by client address and result.</summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		[SqlCommandMethod(CommandType.StoredProcedure)]
		public static DataSet McSmtprLogSelectAuthSum2(
			[NonCommandParameter] SqlConnection connection
			, DateTime beginTime
			, DateTime endTime
		)
		{
			SqlCommand command = SqlCommandGenerator.GenerateCommand(
				connection
				, null
				, beginTime
				, endTime
			);
			return Fill(command, "McSmtprLog");
		}

		/// <summary>The send log's rows of the range (time, error type, bytes).</summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		[SqlCommandMethod(CommandType.StoredProcedure)]
		public static DataSet McSmtpsLogSelectDailySum(
			[NonCommandParameter] SqlConnection connection
			, DateTime beginTime
			, DateTime endTime
		)
		{
			SqlCommand command = SqlCommandGenerator.GenerateCommand(
				connection
				, null
				, beginTime
				, endTime
			);
			return Fill(command, "McSmtpsLog");
		}

		/// <summary>The send log's sums by recipient domain and error type.</summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		[SqlCommandMethod(CommandType.StoredProcedure)]
		public static DataSet McSmtpsLogSelectDomainSum(
			[NonCommandParameter] SqlConnection connection
			, DateTime beginTime
			, DateTime endTime
		)
		{
			SqlCommand command = SqlCommandGenerator.GenerateCommand(
				connection
				, null
				, beginTime
				, endTime
			);
			return Fill(command, "McSmtpsLog");
		}

		/// <summary>The send log's sums by sender domain and error type.</summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		[SqlCommandMethod(CommandType.StoredProcedure)]
		public static DataSet McSmtpsLogSelectFromDomainSum(
			[NonCommandParameter] SqlConnection connection
			, DateTime beginTime
			, DateTime endTime
		)
		{
			SqlCommand command = SqlCommandGenerator.GenerateCommand(
				connection
				, null
				, beginTime
				, endTime
			);
			return Fill(command, "McSmtpsLog");
		}

		/// <summary>The failed sends by sender and recipient domain and error code.</summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		[SqlCommandMethod(CommandType.StoredProcedure)]
		public static DataSet McSmtpsLogSelectErrorDomain(
			[NonCommandParameter] SqlConnection connection
			, DateTime beginTime
			, DateTime endTime
		)
		{
			SqlCommand command = SqlCommandGenerator.GenerateCommand(
				connection
				, null
				, beginTime
				, endTime
			);
			return Fill(command, "McSmtpsLog");
		}

		/// <summary>The POP3 log's rows of the range (time, result, messages and bytes sent).</summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		[SqlCommandMethod(CommandType.StoredProcedure)]
		public static DataSet McPop3LogSelectDailySum(
			[NonCommandParameter] SqlConnection connection
			, DateTime beginTime
			, DateTime endTime
		)
		{
			SqlCommand command = SqlCommandGenerator.GenerateCommand(
				connection
				, null
				, beginTime
				, endTime
			);
			return Fill(command, "McPop3Log");
		}

		/// <summary>The POP3 log's sums by the user's domain and result.</summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		[SqlCommandMethod(CommandType.StoredProcedure)]
		public static DataSet McPop3LogSelectDomainSum(
			[NonCommandParameter] SqlConnection connection
			, DateTime beginTime
			, DateTime endTime
		)
		{
			SqlCommand command = SqlCommandGenerator.GenerateCommand(
				connection
				, null
				, beginTime
				, endTime
			);
			return Fill(command, "McPop3Log");
		}

		/// <summary>The IMAP log's rows of the range (time, result, messages and bytes sent).</summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		[SqlCommandMethod(CommandType.StoredProcedure)]
		public static DataSet McImapLogSelectDailySum(
			[NonCommandParameter] SqlConnection connection
			, DateTime beginTime
			, DateTime endTime
		)
		{
			SqlCommand command = SqlCommandGenerator.GenerateCommand(
				connection
				, null
				, beginTime
				, endTime
			);
			return Fill(command, "McImapLog");
		}

		/// <summary>The IMAP log's sums by the user's domain and result.</summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		[SqlCommandMethod(CommandType.StoredProcedure)]
		public static DataSet McImapLogSelectDomainSum(
			[NonCommandParameter] SqlConnection connection
			, DateTime beginTime
			, DateTime endTime
		)
		{
			SqlCommand command = SqlCommandGenerator.GenerateCommand(
				connection
				, null
				, beginTime
				, endTime
			);
			return Fill(command, "McImapLog");
		}

		/// <summary>The failed sends of one sender domain, recipient domain and error code.</summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		[SqlCommandMethod(CommandType.StoredProcedure)]
		public static DataSet McSmtpsLogSelectErrorDomainEx(
			[NonCommandParameter] SqlConnection connection
			, DateTime beginTime
			, DateTime endTime
			, string domainFrom
			, string domainTo
			, int errCode
		)
		{
			SqlCommand command = SqlCommandGenerator.GenerateCommand(
				connection
				, null
				, beginTime
				, endTime
				, domainFrom
				, domainTo
				, errCode
			);
			return Fill(command, "McSmtpsLog");
		}
	}
}
