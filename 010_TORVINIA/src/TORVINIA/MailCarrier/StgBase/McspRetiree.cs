using System;
using System.Data;
using System.Data.SqlClient;
using System.Runtime.CompilerServices;
using TORVINIA.Mailer.StgBase;

namespace TORVINIA.MailCarrier.StgBase
{
	/// <summary>
	/// Retirement dates of users (McRetiree), in the style of Mcsp: the date from which a
	/// user flagged Retiree is retired.
	/// </summary>
	public class McspRetiree
	{
		/// <summary>The user's row (rt_time), or null when the user has none.</summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		[SqlCommandMethod(CommandType.StoredProcedure, "McRetireeSelectByDuId")]
		public static DataRow SelectByDuId(
			[NonCommandParameter] SqlConnection connection
			, Guid duId
		)
		{
			SqlCommand command = SqlCommandGenerator.GenerateCommand(
				connection
				, null
				, duId
			);
			DataSet ds = new DataSet();
			new SqlDataAdapter(command).Fill(ds, "McRetiree");
			return ds.Tables[0].Rows.Count > 0 ? ds.Tables[0].Rows[0] : null;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		[SqlCommandMethod(CommandType.StoredProcedure, "McRetireeInsertOrUpdate")]
		public static void InsertOrUpdate(
			[NonCommandParameter] SqlConnection connection
			, Guid duId
			, DateTime rtTime
		)
		{
			SqlCommand command = SqlCommandGenerator.GenerateCommand(
				connection
				, null
				, duId
				, rtTime
			);
			command.ExecuteNonQuery();
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		[SqlCommandMethod(CommandType.StoredProcedure, "McRetireeDelete")]
		public static void Delete(
			[NonCommandParameter] SqlConnection connection
			, Guid duId
		)
		{
			SqlCommand command = SqlCommandGenerator.GenerateCommand(
				connection
				, null
				, duId
			);
			command.ExecuteNonQuery();
		}
	}
}
