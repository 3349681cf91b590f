using System;
using System.Data;
using System.Data.SqlClient;
using System.Runtime.CompilerServices;
using TORVINIA.Mailer.StgBase;

namespace TORVINIA.MailCarrier.StgBase
{
	/// <summary>
	/// Data-access wrappers of the mail server's database, one static method per stored procedure
	/// with the procedure's name. The values go in the order of the method's own parameters. Select
	/// methods fill a DataSet and may be given an unopened connection; the others expect it open.
	/// The class is split by area into Mcsp.*.cs.
	/// </summary>
	public partial class Mcsp
	{
		[MethodImpl(MethodImplOptions.NoInlining)]
		[SqlCommandMethod(CommandType.StoredProcedure)]
		public static void McGlobalConfigGetValue(
			[NonCommandParameter] SqlConnection connection
			, [SqlParameter(40)] string attrName
			, [SqlParameter(260)] out string attrValue
		)
		{
			SqlCommand command = SqlCommandGenerator.GenerateCommand(
				connection
				, null
				, attrName
				, null
			);
			command.ExecuteNonQuery();

			// A missing name or a NULL value reads as "".
			attrValue = command.Parameters["@attrValue"].Value as string ?? "";
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		[SqlCommandMethod(CommandType.StoredProcedure)]
		public static void McGlobalConfigUpdate(
			[NonCommandParameter] SqlConnection connection
			, [NonCommandParameter] SqlTransaction tran
			, [SqlParameter(40)] string attrName
			, [SqlParameter(260)] string attrValue
		)
		{
			SqlCommand command = SqlCommandGenerator.GenerateCommand(
				connection
				, null
				, attrName
				, attrValue
			);
			if( tran != null )
				command.Transaction = tran;

			command.ExecuteNonQuery();
		}

		/// <summary>
		/// Fills a DataSet from the command; the adapter opens and closes the connection itself
		/// when it is not open.
		/// </summary>
		private static DataSet Fill(SqlCommand command, string tableName)
		{
			SqlDataAdapter da = new SqlDataAdapter(command);
			DataSet dataSet = new DataSet();
			da.Fill(dataSet, tableName);
			return dataSet;
		}
	}
}
