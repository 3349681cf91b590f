/*
 * Pages through the log tables, one stored procedure per table, all taking the same page, pageSize
 * and filter and returning the same two-table shape. The caller's filter text goes to the
 * procedure unchanged as the WHERE clause. It decides both the count in the first table and which
 * rows the page holds. No method here takes a transaction.
 */
using System;
using System.Data;
using System.Data.SqlClient;
using System.Runtime.CompilerServices;
using TORVINIA.Mailer.StgBase;

namespace TORVINIA.MailCarrier.StgBase
{
	/// <summary>
	/// The logs the services write into the database (McSmtprLog, McSmtpsLog, McPop3Log, McImapLog,
	/// McWebAccessLog, McFileboxLog) and the console's McAdminAccessLog, read a page at a time.
	/// </summary>
	public partial class Mcsp
	{
		/// <summary>One page of the log: the first table holds the number of rows the filter (a WHERE clause) keeps, the second the rows of page (from 0), newest first.</summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		[SqlCommandMethod(CommandType.StoredProcedure)]
		public static DataSet McSmtprLogSelectPage(
			[NonCommandParameter] SqlConnection connection
			, int page
			, int pageSize
			, string filter
		)
		{
			// Worked example: page 2 with pageSize 50 asks for the 101st to 150th newest rows; a
			// count of 230 gives pages 0 to 4, the last holding 30 rows.
			SqlCommand command = SqlCommandGenerator.GenerateCommand(
				connection
				, null
				, page
				, pageSize
				, filter
			);
			return Fill(command, "McSmtprLog");
		}

		/// <summary>
		/// Same page, size and filter rules as McSmtprLogSelectPage, over McSmtpsLog.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		[SqlCommandMethod(CommandType.StoredProcedure)]
		public static DataSet McSmtpsLogSelectPage(
			[NonCommandParameter] SqlConnection connection
			, int page
			, int pageSize
			, string filter
		)
		{
			SqlCommand command = SqlCommandGenerator.GenerateCommand(
				connection
				, null
				, page
				, pageSize
				, filter
			);
			return Fill(command, "McSmtpsLog");
		}

		/// <summary>
		/// Same page, size and filter rules as McSmtprLogSelectPage, over McPop3Log.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		[SqlCommandMethod(CommandType.StoredProcedure)]
		public static DataSet McPop3LogSelectPage(
			[NonCommandParameter] SqlConnection connection
			, int page
			, int pageSize
			, string filter
		)
		{
			SqlCommand command = SqlCommandGenerator.GenerateCommand(
				connection
				, null
				, page
				, pageSize
				, filter
			);
			return Fill(command, "McPop3Log");
		}

		/// <summary>
		/// Same page, size and filter rules as McSmtprLogSelectPage, over McImapLog.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		[SqlCommandMethod(CommandType.StoredProcedure)]
		public static DataSet McImapLogSelectPage(
			[NonCommandParameter] SqlConnection connection
			, int page
			, int pageSize
			, string filter
		)
		{
			SqlCommand command = SqlCommandGenerator.GenerateCommand(
				connection
				, null
				, page
				, pageSize
				, filter
			);
			return Fill(command, "McImapLog");
		}

		/// <summary>
		/// Same page, size and filter rules as McSmtprLogSelectPage, over McWebAccessLog.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		[SqlCommandMethod(CommandType.StoredProcedure)]
		public static DataSet McWebAccessLogSelectPage(
			[NonCommandParameter] SqlConnection connection
			, int page
			, int pageSize
			, string filter
		)
		{
			SqlCommand command = SqlCommandGenerator.GenerateCommand(
				connection
				, null
				, page
				, pageSize
				, filter
			);
			return Fill(command, "McWebAccessLog");
		}

		/// <summary>
		/// Same page, size and filter rules as McSmtprLogSelectPage, over McFileboxLog.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		[SqlCommandMethod(CommandType.StoredProcedure)]
		public static DataSet McFileboxLogSelectPage(
			[NonCommandParameter] SqlConnection connection
			, int page
			, int pageSize
			, string filter
		)
		{
			SqlCommand command = SqlCommandGenerator.GenerateCommand(
				connection
				, null
				, page
				, pageSize
				, filter
			);
			return Fill(command, "McFileboxLog");
		}

		/// <summary>
		/// Same rules again, but over the console's own McAdminAccessLog rather than a service's
		/// log.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		[SqlCommandMethod(CommandType.StoredProcedure)]
		public static DataSet McAdminAccessLogSelectPage(
			[NonCommandParameter] SqlConnection connection
			, int page
			, int pageSize
			, string filter
		)
		{
			SqlCommand command = SqlCommandGenerator.GenerateCommand(
				connection
				, null
				, page
				, pageSize
				, filter
			);
			return Fill(command, "McAdminAccessLog");
		}
	}
}
