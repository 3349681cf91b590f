/*
 * Reads the settings rows of the four mail services. Each service has its own method, which takes
 * only the connection, builds its stored procedure command through SqlCommandGenerator and returns
 * the DataSet from Fill under the service's table name. None of these methods writes, so none
 * takes a transaction.
 */
using System;
using System.Data;
using System.Data.SqlClient;
using System.Runtime.CompilerServices;
using TORVINIA.Mailer.StgBase;

namespace TORVINIA.MailCarrier.StgBase
{
	/// <summary>
	/// The mail services: SMTP receive (McSmtpR), SMTP send (McSmtpS), POP3 (McPop3), IMAP (McImap).
	/// </summary>
	public partial class Mcsp
	{
		public enum ServiceStatusFlag
		{
			/// <summary>
			/// This is the only value declared: 1 marks a service as stopped.
			/// </summary>
			Stop = 1,
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		[SqlCommandMethod(CommandType.StoredProcedure)]
		public static DataSet McSmtpRSelectAll(
			[NonCommandParameter] SqlConnection connection
		)
		{
			SqlCommand command = SqlCommandGenerator.GenerateCommand(
				connection
				, null
			);
			// The same shape serves McSmtpS, McPop3 and McImap: only the connection goes in, so no
			// filter value reaches the procedure.
			return Fill(command, "McSmtpR");
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		[SqlCommandMethod(CommandType.StoredProcedure)]
		public static DataSet McSmtpSSelectAll(
			[NonCommandParameter] SqlConnection connection
		)
		{
			SqlCommand command = SqlCommandGenerator.GenerateCommand(
				connection
				, null
			);
			return Fill(command, "McSmtpS");
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		[SqlCommandMethod(CommandType.StoredProcedure)]
		public static DataSet McPop3SelectAll(
			[NonCommandParameter] SqlConnection connection
		)
		{
			SqlCommand command = SqlCommandGenerator.GenerateCommand(
				connection
				, null
			);
			return Fill(command, "McPop3");
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		[SqlCommandMethod(CommandType.StoredProcedure)]
		public static DataSet McImapSelectAll(
			[NonCommandParameter] SqlConnection connection
		)
		{
			SqlCommand command = SqlCommandGenerator.GenerateCommand(
				connection
				, null
			);
			return Fill(command, "McImap");
		}
	}
}
