/*
 * Gives the mailer's data access as static methods on one class. Most methods hand their own
 * arguments, in declaration order, to SqlCommandGenerator.GenerateCommand, bind the caller's
 * SqlTransaction when one is given, and then run the command. The methods without the
 * stored-procedure attributes build their SQL text themselves, either with typed parameters or by
 * formatting the integer campaign number into per-campaign table names. Results come back as a new
 * DataSet under a fixed table name, as an open SqlDataReader, as a row count, or as values read
 * from output parameters. The space-usage methods chain together: sp_spaceused KB strings become
 * bytes through ConvertSpaceUsed, and UpdateSpaceUsedEx stores the total through
 * CampaignUpdateSpaceUsed. Nested enums name the integer codes that these procedures store and
 * filter on.
 */
using System;
using System.Data;
using System.Data.SqlClient;
using System.Data.SqlTypes;
using System.Runtime.CompilerServices;

namespace TORVINIA.Mailer.StgBase
{
	/// <summary>
	/// Data-access helpers for the mailer. Most methods run a stored procedure and pass their
	/// values in the same order as their own parameter list, so the two lists must stay in step
	/// when a parameter is added or moved. Per-campaign tables are named with the campaign number
	/// as a suffix, for example SendLog_7 and SendLogDetail_7 when cno is 7.
	/// </summary>
	public class Tmsp
	{
		/// <summary>
		/// Records one link click for campaign cno. The row count from ExecuteNonQuery is dropped,
		/// so an insert that affects no row goes unnoticed here, while an error raised by the
		/// procedure reaches the caller as a SqlException. NoInlining keeps this method in its own
		/// stack frame instead of letting the JIT fold it into its caller, as on the other
		/// SqlCommandMethod wrappers in this class.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		[SqlCommandMethod(CommandType.StoredProcedure)]
		public static void LinkClickLogInsert(
			[NonCommandParameter] SqlConnection connection
			, [NonCommandParameter] SqlTransaction tran
			, int cno
			, Guid msgId
			, Guid clId
			, DateTime clickTime
		)
		{
			SqlCommand command = SqlCommandGenerator.GenerateCommand(
				connection
				, null
				, cno
				, msgId
				, clId
				, clickTime
			);
			// tran is optional. With null, the command runs on its own, and this only works while
			// no transaction is open on the connection.
			if( tran != null )
				command.Transaction = tran;
			
			// ExecuteNonQuery needs a connection that is already open. Unlike the DataSet methods,
			// nothing on this path opens it.
			command.ExecuteNonQuery();
		}

		/// <summary>
		/// Returns an open reader. The caller must close it before running another command on the
		/// same connection, unless multiple active result sets are enabled.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		[SqlCommandMethod(CommandType.StoredProcedure)]
		public static SqlDataReader LinkClickLogSelectAll(
			[NonCommandParameter] SqlConnection connection
			, int cno
			, [SqlParameter(500)] string subQuery
		)
		{
			// subQuery is passed to the procedure as a parameter value. How that text narrows the
			// rows is decided inside the procedure, not here.
			SqlCommand command = SqlCommandGenerator.GenerateCommand(
				connection
				, null
				, cno
				, subQuery
			);
			// The connection stays busy until the returned reader is closed.
			return command.ExecuteReader();
		}

		/// <summary>
		/// Returns the click-count rows of campaign cno as a DataSet. Fill opens a closed
		/// connection itself and closes it again afterwards, and leaves an open connection open, so
		/// the caller may pass either. The first result set is named LinkClickLog. Any further
		/// result sets would be named LinkClickLog1, LinkClickLog2 and so on.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		[SqlCommandMethod(CommandType.StoredProcedure)]
		public static DataSet LinkClickLogSelectClickCount(
			[NonCommandParameter] SqlConnection connection
			, int cno
		)
		{
			SqlCommand command = SqlCommandGenerator.GenerateCommand(
				connection
				, null
				, cno
			);

			// The adapter is given only a select command, so here it is used to read rows and
			// never to write changes back.
			SqlDataAdapter da = new SqlDataAdapter(command);
			DataSet dataSet = new DataSet();
			da.Fill( dataSet, "LinkClickLog" );
            
			return dataSet;
		}

		/// <summary>
		/// Passes cno, clId and subQuery in that order and returns the reader still open. As with
		/// LinkClickLogSelectAll, the caller owns the reader and must close it before running
		/// anything else on this connection.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		[SqlCommandMethod(CommandType.StoredProcedure)]
		public static SqlDataReader LinkClickLogSelectMsgId(
			[NonCommandParameter] SqlConnection connection
			, int cno
			, Guid clId
			, [SqlParameter(500)] string subQuery
		)
		{
			SqlCommand command = SqlCommandGenerator.GenerateCommand(
				connection
				, null
				, cno
				, clId
				, subQuery
			);
			// No transaction can be bound on this path. If a transaction is pending on the
			// connection, SqlClient throws InvalidOperationException here instead of running the
			// reader.
			return command.ExecuteReader();
		}

		/// <summary>
		/// Same reader contract as LinkClickLogSelectMsgId, with cno and clId as the only
		/// arguments. Disposing the returned reader frees the connection for the next command.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		[SqlCommandMethod(CommandType.StoredProcedure)]
		public static SqlDataReader LinkClickLogSelectByDomain(
			[NonCommandParameter] SqlConnection connection
			, int cno
			, Guid clId
		)
		{
			SqlCommand command = SqlCommandGenerator.GenerateCommand(
				connection
				, null
				, cno
				, clId
			);
			return command.ExecuteReader();
		}

		/// <summary>
		/// Returns ExecuteNonQuery's result, which is the row count the procedure reports. If the
		/// procedure sets NOCOUNT ON, the result is -1. Otherwise a msgId with no matching send log
		/// row gives 0, which lets the caller tell whether a read time was stored.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		[SqlCommandMethod(CommandType.StoredProcedure)]
		public static int SendLogSetReadTime(
			[NonCommandParameter] SqlConnection connection
			, [NonCommandParameter] SqlTransaction tran
			, int cno
			, Guid msgId
			, DateTime readTime
		)
		{
			SqlCommand command = SqlCommandGenerator.GenerateCommand(
				connection
				, null
				, cno
				, msgId
				, readTime
			);
			// Binding is skipped when tran is null, so the update commits on its own. It then
			// works only while no transaction is open on the connection.
			if( tran != null )
				command.Transaction = tran;
			
			return command.ExecuteNonQuery();
		}

		/// <summary>
		/// Takes no transaction, so the delete runs outside any unit of work the caller has open
		/// and cannot be rolled back together with it.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		[SqlCommandMethod(CommandType.StoredProcedure)]
		public static void SendLogDeleteAll(
			[NonCommandParameter] SqlConnection connection
			, int cno
		)
		{
			SqlCommand command = SqlCommandGenerator.GenerateCommand(
				connection
				, null
				, cno
			);
			// Deleting a whole campaign log can run long, so the timeout is 300 seconds instead of
			// SqlCommand's default of 30.
			command.CommandTimeout = 300;
			command.ExecuteNonQuery();
		}

		/// <summary>
		/// Returns one page of the campaign's send log. page and pageSize are passed straight to
		/// the procedure, so their numbering and limits are set there.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		[SqlCommandMethod(CommandType.StoredProcedure)]
		public static DataSet SendLogSelectPage(
			[NonCommandParameter] SqlConnection connection
			, int cno
			, int page
			, int pageSize
			, [SqlParameter(200)] string subQuery
		) {
			// subQuery is declared at 200 here, against 500 in SendLogSelectAll, so the two
			// methods do not accept the same length of filter text.
			SqlCommand command = SqlCommandGenerator.GenerateCommand(
				connection
				, null
				, cno
				, page
				, pageSize
				, subQuery
			);
			// Fill names the page's table SendLog. The caller reads the rows from
			// dataSet.Tables["SendLog"], or from Tables[0].
			SqlDataAdapter da = new SqlDataAdapter(command);
			DataSet dataSet = new DataSet();
			da.Fill( dataSet, "SendLog" );
            
			return dataSet;
		}

		/// <summary>
		/// Returns the open reader over the send log of campaign cno, filtered by subQuery in the
		/// procedure. The caller must close it before the connection can run another command.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		[SqlCommandMethod(CommandType.StoredProcedure)]
		public static SqlDataReader SendLogSelectAll(
			[NonCommandParameter] SqlConnection connection
			, int cno
			, [SqlParameter(500)] string subQuery
		)
		{
			SqlCommand command = SqlCommandGenerator.GenerateCommand(
				connection
				, null
				, cno
				, subQuery
			);
			return command.ExecuteReader();
		}

		/// <summary>
		/// The dates are SqlDateTime so that SqlDateTime.Null can be passed, which a plain DateTime
		/// cannot carry.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		[SqlCommandMethod(CommandType.StoredProcedure)]
		public static DataSet SendLogSelectSummary(
			[NonCommandParameter] SqlConnection connection
			, int cno
			, SqlDateTime beginDate
			, SqlDateTime endDate
		)
		{
			// Passing SqlDateTime.Null for beginDate or endDate sends a database NULL. Whether
			// that means an open-ended range is decided by the procedure.
			SqlCommand command = SqlCommandGenerator.GenerateCommand(
				connection
				, null
				, cno
				, beginDate
				, endDate
			);

			SqlDataAdapter da = new SqlDataAdapter(command);
			DataSet dataSet = new DataSet();
			da.Fill( dataSet, "SendLogSummary" );
            
			return dataSet;
		}

		/// <summary>
		/// Unlike the other date queries, this one takes DateTime and therefore cannot pass a null
		/// bound.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		[SqlCommandMethod(CommandType.StoredProcedure)]
		public static SqlDataReader SendLogSelectByDate(
			[NonCommandParameter] SqlConnection connection
			, int cno
			, DateTime beginDate
			, DateTime endDate
		)
		{
			// Both bounds are always sent as real values. To leave a range open, the caller has to
			// pick an actual date, because this signature cannot carry a null.
			SqlCommand command = SqlCommandGenerator.GenerateCommand(
				connection
				, null
				, cno
				, beginDate
				, endDate
			);
			return command.ExecuteReader();
		}

		/// <summary>
		/// Same argument shape as SendLogSelectSummary, and the result table is named
		/// SendLogByHour. Any grouping by hour is done in the procedure, not in this code.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		[SqlCommandMethod(CommandType.StoredProcedure)]
		public static DataSet SendLogSelectByHour(
			[NonCommandParameter] SqlConnection connection
			, int cno
			, SqlDateTime beginDate
			, SqlDateTime endDate
		)
		{
			SqlCommand command = SqlCommandGenerator.GenerateCommand(
				connection
				, null
				, cno
				, beginDate
				, endDate
			);

			SqlDataAdapter da = new SqlDataAdapter(command);
			DataSet dataSet = new DataSet();
			da.Fill( dataSet, "SendLogByHour" );
            
			return dataSet;
		}

		/// <summary>
		/// Passes the date range and rangeQuery, in that order, and returns an open reader that the
		/// caller must close. rangeQuery is declared at 100, shorter than the subQuery parameters
		/// of the other reader methods.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		[SqlCommandMethod(CommandType.StoredProcedure)]
		public static SqlDataReader SendLogSelectByToDomain(
			[NonCommandParameter] SqlConnection connection
			, int cno
			, SqlDateTime beginDate
			, SqlDateTime endDate
			, [SqlParameter(100)] string rangeQuery
		)
		{
			SqlCommand command = SqlCommandGenerator.GenerateCommand(
				connection
				, null
				, cno
				, beginDate
				, endDate
				, rangeQuery
			);
			return command.ExecuteReader();
		}

		/// <summary>
		/// Same signature and reader contract as SendLogSelectByToDomain. Only the method name
		/// differs, so any difference in the rows comes from the database side.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		[SqlCommandMethod(CommandType.StoredProcedure)]
		public static SqlDataReader SendLogSelectByErrDomain(
			[NonCommandParameter] SqlConnection connection
			, int cno
			, SqlDateTime beginDate
			, SqlDateTime endDate
			, [SqlParameter(100)] string rangeQuery
		)
		{
			SqlCommand command = SqlCommandGenerator.GenerateCommand(
				connection
				, null
				, cno
				, beginDate
				, endDate
				, rangeQuery
			);
			return command.ExecuteReader();
		}

		/// <summary>
		/// topCount is passed to the procedure together with the date range. Any row limit is
		/// applied there.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		[SqlCommandMethod(CommandType.StoredProcedure)]
		public static DataSet SendLogSelectErrorAll(
			[NonCommandParameter] SqlConnection connection
			, int cno
			, int topCount
			, SqlDateTime beginDate
			, SqlDateTime endDate
		)
		{
			// The argument order is cno, topCount, beginDate, endDate, matching the parameter
			// list. Swapping topCount and cno, which are both int, would still compile but would
			// send each value to the wrong procedure parameter.
			SqlCommand command = SqlCommandGenerator.GenerateCommand(
				connection
				, null
				, cno
				, topCount
				, beginDate
				, endDate
			);

			SqlDataAdapter da = new SqlDataAdapter(command);
			DataSet dataSet = new DataSet();
			da.Fill( dataSet, "SendLog" );
            
			return dataSet;
		}

		/// <summary>
		/// Reads the total through an output parameter. count is set to SqlInt32.Null first because
		/// an out argument must be assigned before it can be passed on as a value.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		[SqlCommandMethod(CommandType.StoredProcedure)]
		public static void SendLogGetTotalCount(
			[NonCommandParameter] SqlConnection connection
			, [NonCommandParameter] SqlTransaction tran
			, int cno
			, out SqlInt32 count
		)
		{
			count = SqlInt32.Null;
			// The Null that count holds at this point is the value passed in. The real total
			// replaces it only after the command has run.
			SqlCommand command = SqlCommandGenerator.GenerateCommand(
				connection
				, null
				, cno
				, count
			);
			if( tran != null )
				command.Transaction = tran;
			
			command.ExecuteNonQuery();
			// Index 1 is the output parameter because cno is passed first and count second. If the
			// parameter order changes, this index must change with it.
			count = (SqlInt32)command.Parameters[1].Value;
		}

		/// <summary>
		/// Lists every send whose detail row has error type 3, which is SmtpsErrType.Smtp, ordered
		/// by message id so that the detail rows of one message sit together.
		/// </summary>
		public static DataSet SendLogSelectSmtpError(
			[NonCommandParameter] SqlConnection connection
			, int cno
		)
		{
			// cno becomes part of both table names. For example, cno = 12 gives FROM SendLog_12 s1
			// JOIN SendLogDetail_12 s2. cno must not be negative: -3 would give SendLog_-3, which
			// SQL Server parses as SendLog_ minus 3 and rejects as invalid syntax.
			string query = string.Format(
@"SELECT s1.sl_msgid, s1.sl_to, s2.sld_errcode, s2.sld_errmsg
 FROM SendLog_{0} s1
 JOIN SendLogDetail_{0} s2
  ON s1.sl_msgid = s2.sl_msgid
 WHERE s2.sld_errtype = 3
 ORDER BY s1.sl_msgid", cno);
			
			// The command stays CommandType.Text with the default 30-second timeout. It has no
			// transaction bound, so it cannot run while a transaction is pending on the
			// connection.
			SqlCommand command = new SqlCommand( query, connection );
			SqlDataAdapter da = new SqlDataAdapter(command);
			DataSet dataSet = new DataSet();
			da.Fill( dataSet, "SendLog" );
            
			return dataSet;
		}
		
		/// <summary>
		/// Narrows the SMTP errors to reply codes 500 through 599 whose message starts with
		/// "RCPT:". The filter in LIKE is case-sensitive or not depending on the column collation.
		/// </summary>
		public static DataSet SendLogSelectSmtpRcptError(
			[NonCommandParameter] SqlConnection connection
			, int cno
		)
		{
			// The code range is inclusive at both ends. For example, 550 passes, while 499 and 600
			// do not. A row must also have sld_errtype 3 and a message starting with "RCPT:".
			string query = string.Format(
@"SELECT s1.sl_msgid, s1.sl_to, s2.sld_errcode, s2.sld_errmsg
 FROM SendLog_{0} s1
 JOIN SendLogDetail_{0} s2
  ON s1.sl_msgid = s2.sl_msgid
 WHERE s2.sld_errtype = 3
  AND s2.sld_errcode >= 500 AND s2.sld_errcode <= 599
  AND sld_errmsg like 'RCPT:%'
 ORDER BY s1.sl_msgid", cno);
			
			SqlCommand command = new SqlCommand( query, connection );
			SqlDataAdapter da = new SqlDataAdapter(command);
			DataSet dataSet = new DataSet();
			da.Fill( dataSet, "SendLog" );
            
			return dataSet;
		}
		
		/// <summary>
		/// Returns the detail rows for one message of campaign cno in a table named SendLogDetail.
		/// A msgId with no detail rows gives that table with no rows, not a null DataSet.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		[SqlCommandMethod(CommandType.StoredProcedure)]
		public static DataSet SendLogDetailSelectByMsgId(
			[NonCommandParameter] SqlConnection connection
			, int cno
			, Guid msgId
		)
		{
			SqlCommand command = SqlCommandGenerator.GenerateCommand(
				connection
				, null
				, cno
				, msgId
			);

			SqlDataAdapter da = new SqlDataAdapter(command);
			DataSet dataSet = new DataSet();
			da.Fill( dataSet, "SendLogDetail" );
            
			return dataSet;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		[SqlCommandMethod(CommandType.StoredProcedure)]
		public static DataSet SendLogDetailSelectByDomain(
			[NonCommandParameter] SqlConnection connection
			, int cno
			, [SqlParameter(64)] string toDomain
			, int topCount
			, SqlDateTime beginDate
			, SqlDateTime endDate
		)
		{
			SqlCommand command = SqlCommandGenerator.GenerateCommand(
				connection
				, null
				, cno
				, toDomain
				, topCount
				, beginDate
				, endDate
			);

			SqlDataAdapter da = new SqlDataAdapter(command);
			DataSet dataSet = new DataSet();
			da.Fill( dataSet, "SendLogDetail" );
            
			return dataSet;
		}

		/// <summary>
		/// Takes only the connection. The result table is named "AddBook", so lookups such as
		/// dataSet.Tables["AddBook"] must use that exact spelling.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		[SqlCommandMethod(CommandType.StoredProcedure)]
		public static DataSet AddrBookSelectAll(
			[NonCommandParameter] SqlConnection connection
		)
		{
			SqlCommand command = SqlCommandGenerator.GenerateCommand(
				connection
				, null
			);

			SqlDataAdapter da = new SqlDataAdapter(command);
			DataSet dataSet = new DataSet();
			da.Fill( dataSet, "AddBook" );
            
			return dataSet;
		}

		/// <summary>
		/// ownerId is declared at 60, the same size as the ownerId in AddrBookInsert, so a value
		/// accepted on insert fits this lookup.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		[SqlCommandMethod(CommandType.StoredProcedure)]
		public static DataSet AddrBookSelectByOwnerId(
			[NonCommandParameter] SqlConnection connection
			, [SqlParameter(60)] string ownerId
		)
		{
			SqlCommand command = SqlCommandGenerator.GenerateCommand(
				connection
				, null
				, ownerId
			);

			SqlDataAdapter da = new SqlDataAdapter(command);
			DataSet dataSet = new DataSet();
			da.Fill( dataSet, "AddBook" );
            
			return dataSet;
		}

		/// <summary>
		/// Looks up one address book by its Guid. The result table is again named "AddBook",
		/// matching the other address-book queries.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		[SqlCommandMethod(CommandType.StoredProcedure)]
		public static DataSet AddrBookSelectById(
			[NonCommandParameter] SqlConnection connection
			, Guid addrBookId
		)
		{
			SqlCommand command = SqlCommandGenerator.GenerateCommand(
				connection
				, null
				, addrBookId
			);

			SqlDataAdapter da = new SqlDataAdapter(command);
			DataSet dataSet = new DataSet();
			da.Fill( dataSet, "AddBook" );
            
			return dataSet;
		}

		/// <summary>
		/// count is stored as the caller gives it. AddrBookCountUpdate can recompute it later from
		/// the Contact rows, so a wrong starting value does not have to persist. abPublic is a
		/// plain int flag.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		[SqlCommandMethod(CommandType.StoredProcedure)]
		public static int AddrBookInsert(
			[NonCommandParameter] SqlConnection connection
			, [NonCommandParameter] SqlTransaction tran
			, Guid addrBookId
			, [SqlParameter(60)] string name
			, [SqlParameter(250)] string desc
			, [SqlParameter(60)] string ownerId
			, int count
			, int abPublic
		)
		{
			SqlCommand command = SqlCommandGenerator.GenerateCommand(
				connection
				, null
				, addrBookId
				, name
				, desc
				, ownerId
				, count
				, abPublic
			);
			if( tran != null )
				command.Transaction = tran;
			
			return command.ExecuteNonQuery();
		}

		/// <summary>
		/// Changes only the name and returns the affected-row count reported by the procedure. For
		/// example, an unknown addrBookId would give 0 unless the procedure sets NOCOUNT ON, in
		/// which case the result is -1.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		[SqlCommandMethod(CommandType.StoredProcedure)]
		public static int AddrBookNameUpdate(
			[NonCommandParameter] SqlConnection connection
			, [NonCommandParameter] SqlTransaction tran
			, Guid addrBookId
			, [SqlParameter(60)] string name
		)
		{
			SqlCommand command = SqlCommandGenerator.GenerateCommand(
				connection
				, null
				, addrBookId
				, name
			);
			if( tran != null )
				command.Transaction = tran;
			
			return command.ExecuteNonQuery();
		}

		/// <summary>
		/// Updates name, description and the public flag, but not ownerId or count. Ownership is
		/// changed through no method in this class.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		[SqlCommandMethod(CommandType.StoredProcedure)]
		public static int AddrBookUpdate(
			[NonCommandParameter] SqlConnection connection
			, [NonCommandParameter] SqlTransaction tran
			, Guid addrBookId
			, [SqlParameter(60)] string name
			, [SqlParameter(250)] string desc
			, int abPublic
		)
		{
			SqlCommand command = SqlCommandGenerator.GenerateCommand(
				connection
				, null
				, addrBookId
				, name
				, desc
				, abPublic
			);
			if( tran != null )
				command.Transaction = tran;
			
			return command.ExecuteNonQuery();
		}

		/// <summary>
		/// Deletes the book with the given Guid and returns nothing. Whether its contacts go with
		/// it is decided by the procedure, so callers should not rely on ContactDeleteAll being
		/// needed or not.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		[SqlCommandMethod(CommandType.StoredProcedure)]
		public static void AddrBookDelete(
			[NonCommandParameter] SqlConnection connection
			, [NonCommandParameter] SqlTransaction tran
			, Guid addrBookId
		)
		{
			SqlCommand command = SqlCommandGenerator.GenerateCommand(
				connection
				, null
				, addrBookId
			);
			if( tran != null )
				command.Transaction = tran;
			
			// 300 seconds, because removing a book may also remove many contacts.
			command.CommandTimeout = 300;
			command.ExecuteNonQuery();
		}

		/// <summary>
		/// Same paging contract as SendLogSelectPage, but scoped to one address book.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		[SqlCommandMethod(CommandType.StoredProcedure)]
		public static DataSet ContactSelectPage(
			[NonCommandParameter] SqlConnection connection
			, Guid addrBookId
			, int page
			, int pageSize
			, [SqlParameter(255)] string subQuery
		) {
			// Argument order is addrBookId, page, pageSize, subQuery. subQuery is declared at 255
			// here, against 200 in SendLogSelectPage.
			SqlCommand command = SqlCommandGenerator.GenerateCommand(
				connection
				, null
				, addrBookId
				, page
				, pageSize
				, subQuery
			);
			SqlDataAdapter da = new SqlDataAdapter(command);
			DataSet dataSet = new DataSet();
			da.Fill( dataSet, "Contact" );
            
			return dataSet;
		}

		/// <summary>
		/// Contacts are keyed by an int cid, unlike address books and campaigns, which use Guids.
		/// This cid is not the campaign Guid that other methods also call cid.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		[SqlCommandMethod(CommandType.StoredProcedure)]
		public static DataSet ContactSelectById(
			[NonCommandParameter] SqlConnection connection
			, int cid
		)
		{
			SqlCommand command = SqlCommandGenerator.GenerateCommand(
				connection
				, null
				, cid
			);

			SqlDataAdapter da = new SqlDataAdapter(command);
			DataSet dataSet = new DataSet();
			da.Fill( dataSet, "Contact" );
            
			return dataSet;
		}

		/// <summary>
		/// The five optional user columns default to null and are passed along as they are.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		[SqlCommandMethod(CommandType.StoredProcedure)]
		public static int ContactUpdate(
			[NonCommandParameter] SqlConnection connection
			, [NonCommandParameter] SqlTransaction tran
			, int cid
			, [SqlParameter(128)] string name
			, [SqlParameter(128)] string email
			, int subscribe
			, [SqlParameter(100)] string usrcol01 = null
			, [SqlParameter(100)] string usrcol02 = null
			, [SqlParameter(100)] string usrcol03 = null
			, [SqlParameter(100)] string usrcol04 = null
			, [SqlParameter(100)] string usrcol05 = null
		)
		{
			// Callers that leave out the usrcol arguments pass null for them, the same as passing
			// null on purpose. This method cannot tell the two apart, so the procedure receives
			// the same input either way.
			SqlCommand command = SqlCommandGenerator.GenerateCommand(
				connection
				, null
				, cid
				, name
				, email
				, subscribe
				, usrcol01
				, usrcol02
				, usrcol03
				, usrcol04
				, usrcol05
			);
			if( tran != null )
				command.Transaction = tran;
			
			return command.ExecuteNonQuery();
		}

		/// <summary>
		/// Finds the contact by address within addrBookId, not by contact id.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		[SqlCommandMethod(CommandType.StoredProcedure)]
		public static int ContactUpdateByEmail(
			[NonCommandParameter] SqlConnection connection
			, [NonCommandParameter] SqlTransaction tran
			, Guid addrBookId
			, [SqlParameter(128)] string name
			, [SqlParameter(128)] string email
			, int subscribe
			, [SqlParameter(100)] string usrcol01 = null
			, [SqlParameter(100)] string usrcol02 = null
			, [SqlParameter(100)] string usrcol03 = null
			, [SqlParameter(100)] string usrcol04 = null
			, [SqlParameter(100)] string usrcol05 = null
		)
		{
			// Same value list as ContactUpdate, except that addrBookId stands first in place of
			// cid. The address book and email together select the contact to change.
			SqlCommand command = SqlCommandGenerator.GenerateCommand(
				connection
				, null
				, addrBookId
				, name
				, email
				, subscribe
				, usrcol01
				, usrcol02
				, usrcol03
				, usrcol04
				, usrcol05
			);
			if( tran != null )
				command.Transaction = tran;
			
			return command.ExecuteNonQuery();
		}

		/// <summary>
		/// Deletes by exact address within one address book and returns the number of rows removed.
		/// The result is 0 when the address is not present, and more than 1 if the address occurs
		/// more than once.
		/// </summary>
		public static int ContactDeleteByEmail(
			SqlConnection conn
			, SqlTransaction tran
			, Guid addrBookId
			, string email
		)
		{
			// The address book id is part of the filter, so the same address in other books is
			// left untouched.
			string q = "DELETE FROM dbo.Contact WHERE ab_id=@id AND c_email=@Email";
			// The @Email parameter has no size set, so SqlClient sizes it from the string value. A
			// null email leaves @Email without a value, and SQL Server rejects the statement with
			// a missing-parameter error.
			SqlCommand cmd = new SqlCommand( q, conn );
			cmd.Parameters.Add( "@id", SqlDbType.UniqueIdentifier );
			cmd.Parameters["@id"].Value = addrBookId;
			cmd.Parameters.Add( "@Email", SqlDbType.NVarChar );
			cmd.Parameters["@Email"].Value = email;
			// tran is assigned even when it is null. If the connection has an open transaction,
			// SqlClient requires the command to be enlisted in it; otherwise the command throws.
			cmd.Transaction = tran;
			return cmd.ExecuteNonQuery();
		}

		/// <summary>
		/// Sends only the book and the address. No subscribe value is passed, so the procedure
		/// itself decides what the subscription field becomes.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		[SqlCommandMethod(CommandType.StoredProcedure)]
		public static int ContactSubscribeUpdateByEmail(
			[NonCommandParameter] SqlConnection connection
			, [NonCommandParameter] SqlTransaction tran
			, Guid abId
			, [SqlParameter(128)] string email
		)
		{
			SqlCommand command = SqlCommandGenerator.GenerateCommand(
				connection
				, null
				, abId
				, email
			);
			if( tran != null )
				command.Transaction = tran;
			
			return command.ExecuteNonQuery();
		}

		/// <summary>
		/// Takes the same values as ContactUpdateByEmail and returns the insert's row count. After
		/// a batch of inserts, AddrBookCountUpdate brings ab_count in line with the rows.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		[SqlCommandMethod(CommandType.StoredProcedure)]
		public static int ContactInsert(
			[NonCommandParameter] SqlConnection connection
			, [NonCommandParameter] SqlTransaction tran
			, Guid addrBookId
			, [SqlParameter(128)] string name
			, [SqlParameter(128)] string email
			, int subscribe
			, [SqlParameter(100)] string usrcol01 = null
			, [SqlParameter(100)] string usrcol02 = null
			, [SqlParameter(100)] string usrcol03 = null
			, [SqlParameter(100)] string usrcol04 = null
			, [SqlParameter(100)] string usrcol05 = null
		)
		{
			SqlCommand command = SqlCommandGenerator.GenerateCommand(
				connection
				, null
				, addrBookId
				, name
				, email
				, subscribe
				, usrcol01
				, usrcol02
				, usrcol03
				, usrcol04
				, usrcol05
			);
			if( tran != null )
				command.Transaction = tran;
			
			return command.ExecuteNonQuery();
		}

		/// <summary>
		/// Takes both the book Guid and the contact int id, so the procedure can check that the
		/// contact belongs to that book. The five-minute limit matches the other bulk deletes in
		/// this class.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		[SqlCommandMethod(CommandType.StoredProcedure)]
		public static void ContactDelete(
			[NonCommandParameter] SqlConnection connection
			, [NonCommandParameter] SqlTransaction tran
			, Guid abId
			, int cid
		)
		{
			SqlCommand command = SqlCommandGenerator.GenerateCommand(
				connection
				, null
				, abId
				, cid
			);
			if( tran != null )
				command.Transaction = tran;
			
			command.CommandTimeout = 300;
			command.ExecuteNonQuery();
		}

		/// <summary>
		/// Returns every contact of one book in a single DataSet, without the page and filter of
		/// ContactSelectPage. For a large book this loads all rows into memory at once.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		[SqlCommandMethod(CommandType.StoredProcedure)]
		public static DataSet ContactSelectByAbId(
			[NonCommandParameter] SqlConnection connection
			, Guid abId
		)
		{
			SqlCommand command = SqlCommandGenerator.GenerateCommand(
				connection
				, null
				, abId
			);

			SqlDataAdapter da = new SqlDataAdapter(command);
			DataSet dataSet = new DataSet();
			da.Fill( dataSet, "Contact" );
            
			return dataSet;
		}

		/// <summary>
		/// Matches by email alone, with no address-book argument, so a change can reach the same
		/// address in more than one book, depending on the procedure.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		[SqlCommandMethod(CommandType.StoredProcedure)]
		public static int ContactSubscribeUpdate(
			[NonCommandParameter] SqlConnection connection
			, [NonCommandParameter] SqlTransaction tran
			, [SqlParameter(128)] string email
			, int subscribe
		)
		{
			SqlCommand command = SqlCommandGenerator.GenerateCommand(
				connection
				, null
				, email
				, subscribe
			);
			if( tran != null )
				command.Transaction = tran;
			
			return command.ExecuteNonQuery();
		}

		/// <summary>
		/// Removes every contact of the book. ab_count is not changed here; see
		/// AddrBookCountUpdate.
		/// </summary>
		public static void ContactDeleteAll(SqlConnection conn, SqlTransaction tran, Guid abId)
		{
			// One statement removes all rows for the book. On an empty book it affects 0 rows, and
			// since the count is dropped, that case is not reported.
			string q = "DELETE FROM dbo.Contact WHERE ab_id=@id";
			SqlCommand cmd = new SqlCommand( q, conn );
			cmd.Parameters.Add( "@id", SqlDbType.UniqueIdentifier );
			cmd.Parameters["@id"].Value = abId;

			cmd.Transaction = tran;
			cmd.ExecuteNonQuery();
		}

		/// <summary>
		/// Deletes only the contacts whose c_subscribe is 0, in the given book.
		/// </summary>
		public static void ContactDeleteRejected(SqlConnection conn, SqlTransaction tran, Guid abId)
		{
			// For example, a book with 120 contacts, 20 of them with c_subscribe = 0, keeps 100
			// rows. ab_count still reads 120 until AddrBookCountUpdate runs.
			string q = "DELETE FROM dbo.Contact WHERE ab_id=@id AND c_subscribe=0";
			SqlCommand cmd = new SqlCommand( q, conn );
			cmd.Parameters.Add( "@id", SqlDbType.UniqueIdentifier );
			cmd.Parameters["@id"].Value = abId;

			cmd.Transaction = tran;
			cmd.ExecuteNonQuery();
		}

		/// <summary>
		/// Recomputes ab_count from the Contact rows instead of adjusting it by a delta. Call it
		/// after contacts are added or deleted, inside the same transaction, so the stored count
		/// matches the rows.
		/// </summary>
		public static void AddrBookCountUpdate(SqlConnection conn, SqlTransaction tran, Guid abId)
		{
			// The correlated subquery counts rows for the same ab_id. A book with no contacts gets
			// COUNT(*) = 0, not NULL. An unknown abId updates no row and raises no error.
			string q = "UPDATE dbo.AddrBook SET ab_count = (SELECT COUNT(*) FROM dbo.Contact c WHERE c.ab_id = a.ab_id) FROM dbo.AddrBook a WHERE a.ab_id = @id";
			SqlCommand cmd = new SqlCommand( q, conn );
			cmd.Parameters.Add( "@id", SqlDbType.UniqueIdentifier );
			cmd.Parameters["@id"].Value = abId;

			cmd.Transaction = tran;
			cmd.ExecuteNonQuery();
		}

		/// <summary>
		/// cid is the campaign Guid and clid the link Guid. desturl is declared at 1500, the
		/// longest sized parameter in this class.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		[SqlCommandMethod(CommandType.StoredProcedure)]
		public static int CampaignLinkInsert(
			[NonCommandParameter] SqlConnection connection
			, [NonCommandParameter] SqlTransaction tran
			, Guid cid
			, Guid clid
			, [SqlParameter(500)] string name
			, [SqlParameter(1500)] string desturl
		)
		{
			SqlCommand command = SqlCommandGenerator.GenerateCommand(
				connection
				, null
				, cid
				, clid
				, name
				, desturl
			);
			if( tran != null )
				command.Transaction = tran;
			
			return command.ExecuteNonQuery();
		}

		/// <summary>
		/// Removes one link by clid with the five-minute timeout. Links of a whole campaign are
		/// removed instead through CampaignLinkDeleteAll.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		[SqlCommandMethod(CommandType.StoredProcedure)]
		public static void CampaignLinkDelete(
			[NonCommandParameter] SqlConnection connection
			, [NonCommandParameter] SqlTransaction tran
			, Guid clid
		)
		{
			SqlCommand command = SqlCommandGenerator.GenerateCommand(
				connection
				, null
				, clid
			);
			if( tran != null )
				command.Transaction = tran;
			
			command.CommandTimeout = 300;
			command.ExecuteNonQuery();
		}

		/// <summary>
		/// Lists all links of one campaign in a table named CampaignLink. The same table name is
		/// used by CampaignLinkSelectById, so code that reads either result can share one lookup.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		[SqlCommandMethod(CommandType.StoredProcedure)]
		public static DataSet CampaignLinkSelectByCid(
			[NonCommandParameter] SqlConnection connection
			, Guid cid
		)
		{
			SqlCommand command = SqlCommandGenerator.GenerateCommand(
				connection
				, null
				, cid
			);

			SqlDataAdapter da = new SqlDataAdapter(command);
			DataSet dataSet = new DataSet();
			da.Fill( dataSet, "CampaignLink" );
            
			return dataSet;
		}

		/// <summary>
		/// Fetches one link by clid. A missing link yields an empty CampaignLink table, so callers
		/// must check Rows.Count before reading Rows[0].
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		[SqlCommandMethod(CommandType.StoredProcedure)]
		public static DataSet CampaignLinkSelectById(
			[NonCommandParameter] SqlConnection connection
			, Guid clid
		)
		{
			SqlCommand command = SqlCommandGenerator.GenerateCommand(
				connection
				, null
				, clid
			);

			SqlDataAdapter da = new SqlDataAdapter(command);
			DataSet dataSet = new DataSet();
			da.Fill( dataSet, "CampaignLink" );
            
			return dataSet;
		}

		/// <summary>
		/// Unlike the address-book updates, this method returns void, so the caller cannot see
		/// whether any link row matched clid.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		[SqlCommandMethod(CommandType.StoredProcedure)]
		public static void CampaignLinkUpdate(
			[NonCommandParameter] SqlConnection connection
			, [NonCommandParameter] SqlTransaction tran
			, Guid clid
			, [SqlParameter(500)] string name
			, [SqlParameter(1500)] string desturl
		)
		{
			SqlCommand command = SqlCommandGenerator.GenerateCommand(
				connection
				, null
				, clid
				, name
				, desturl
			);
			if( tran != null )
				command.Transaction = tran;
			
			command.ExecuteNonQuery();
		}

		/// <summary>
		/// Deletes all tracked links of one campaign.
		/// </summary>
		public static void CampaignLinkDeleteAll(SqlConnection conn, SqlTransaction tran, Guid cid)
		{
			// For example, a campaign with 15 tracked links loses all 15 rows in one statement.
			// The default 30-second timeout applies, not the 300 seconds used by the
			// stored-procedure deletes.
			string q = "DELETE FROM dbo.CampaignLink WHERE c_id=@id";
			SqlCommand cmd = new SqlCommand( q, conn );
			cmd.Parameters.Add( "@id", SqlDbType.UniqueIdentifier );
			cmd.Parameters["@id"].Value = cid;
			cmd.Transaction = tran;
			cmd.ExecuteNonQuery();
		}
		
		/// <summary>
		/// Returns the procedure's answer for the queue of campaign cno in a table named SendQueue.
		/// The length is read from that table's row, not returned as a number.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		[SqlCommandMethod(CommandType.StoredProcedure)]
		public static DataSet SendQueueLength(
			[NonCommandParameter] SqlConnection connection
			, int cno
		)
		{
			SqlCommand command = SqlCommandGenerator.GenerateCommand(
				connection
				, null
				, cno
			);

			SqlDataAdapter da = new SqlDataAdapter(command);
			DataSet dataSet = new DataSet();
			da.Fill( dataSet, "SendQueue" );
            
			return dataSet;
		}

		/// <summary>
		/// Like SendLogDeleteAll, this takes no transaction, so it commits on its own and cannot be
		/// rolled back together with other work.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		[SqlCommandMethod(CommandType.StoredProcedure)]
		public static void SendQueueDeleteAll(
			[NonCommandParameter] SqlConnection connection
			, int cno
		)
		{
			SqlCommand command = SqlCommandGenerator.GenerateCommand(
				connection
				, null
				, cno
			);
			// 300 seconds, because the whole queue of the campaign is removed at once.
			command.CommandTimeout = 300;
			command.ExecuteNonQuery();
		}

		/// <summary>
		/// Same argument and table name as SendQueueLength. Any row limit implied by the name is
		/// applied inside the procedure.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		[SqlCommandMethod(CommandType.StoredProcedure)]
		public static DataSet SendQueueSelectAllTop(
			[NonCommandParameter] SqlConnection connection
			, int cno
		)
		{
			SqlCommand command = SqlCommandGenerator.GenerateCommand(
				connection
				, null
				, cno
			);

			SqlDataAdapter da = new SqlDataAdapter(command);
			DataSet dataSet = new DataSet();
			da.Fill( dataSet, "SendQueue" );
            
			return dataSet;
		}

		/// <summary>
		/// Returns all login users in a table named LoginUser, the same name used by the other
		/// LoginUser queries.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		[SqlCommandMethod(CommandType.StoredProcedure)]
		public static DataSet LoginUserSelectAll(
			[NonCommandParameter] SqlConnection connection
		)
		{
			SqlCommand command = SqlCommandGenerator.GenerateCommand(
				connection
				, null
			);

			SqlDataAdapter da = new SqlDataAdapter(command);
			DataSet dataSet = new DataSet();
			da.Fill( dataSet, "LoginUser" );
            
			return dataSet;
		}

		/// <summary>
		/// Looks up one user by Guid. A missing user gives an empty LoginUser table rather than an
		/// exception.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		[SqlCommandMethod(CommandType.StoredProcedure)]
		public static DataSet LoginUserSelectById(
			[NonCommandParameter] SqlConnection connection
			, Guid userId
		)
		{
			SqlCommand command = SqlCommandGenerator.GenerateCommand(
				connection
				, null
				, userId
			);

			SqlDataAdapter da = new SqlDataAdapter(command);
			DataSet dataSet = new DataSet();
			da.Fill( dataSet, "LoginUser" );
            
			return dataSet;
		}

		/// <summary>
		/// name is declared at 60, the same size as in LoginUserInsert and LoginUserUpdate, so any
		/// stored name fits this lookup.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		[SqlCommandMethod(CommandType.StoredProcedure)]
		public static DataSet LoginUserSelectByName(
			[NonCommandParameter] SqlConnection connection
			, [SqlParameter(60)] string name
		)
		{
			SqlCommand command = SqlCommandGenerator.GenerateCommand(
				connection
				, null
				, name
			);

			SqlDataAdapter da = new SqlDataAdapter(command);
			DataSet dataSet = new DataSet();
			da.Fill( dataSet, "LoginUser" );
            
			return dataSet;
		}

		/// <summary>
		/// Runs the insert through a DataAdapter, so whatever rows the procedure returns come back
		/// as the "LoginUser" table. The transaction, if one is given, applies to that fill as
		/// well.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		[SqlCommandMethod(CommandType.StoredProcedure)]
		public static DataSet LoginUserInsert(
			[NonCommandParameter] SqlConnection connection
			, [NonCommandParameter] SqlTransaction tran
			, Guid userId
			, [SqlParameter(60)] string name
			, [SqlParameter(60)] string pwd
			, int type
			, int status
			, [SqlParameter(250)] string desc
		)
		{
			// The values go in the order userId, name, pwd, type, status, desc. Because type and
			// status are both int, swapping them would still compile but would store each value in
			// the wrong field.
			SqlCommand command = SqlCommandGenerator.GenerateCommand(
				connection
				, null
				, userId
				, name
				, pwd
				, type
				, status
				, desc
			);
			if( tran != null )
				command.Transaction = tran;
			
			SqlDataAdapter da = new SqlDataAdapter(command);
			DataSet dataSet = new DataSet();
			da.Fill( dataSet, "LoginUser" );
            
			return dataSet;
		}

		/// <summary>
		/// Same value list as LoginUserInsert, but it returns the row count instead of a DataSet,
		/// so any rows the procedure selects are not read.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		[SqlCommandMethod(CommandType.StoredProcedure)]
		public static int LoginUserUpdate(
			[NonCommandParameter] SqlConnection connection
			, [NonCommandParameter] SqlTransaction tran
			, Guid userId
			, [SqlParameter(60)] string name
			, [SqlParameter(60)] string pwd
			, int type
			, int status
			, [SqlParameter(250)] string desc
		)
		{
			SqlCommand command = SqlCommandGenerator.GenerateCommand(
				connection
				, null
				, userId
				, name
				, pwd
				, type
				, status
				, desc
			);
			if( tran != null )
				command.Transaction = tran;
			
			return command.ExecuteNonQuery();
		}

		/// <summary>
		/// Deletes one user by Guid with the five-minute timeout and returns nothing, so a missing
		/// user goes unreported.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		[SqlCommandMethod(CommandType.StoredProcedure)]
		public static void LoginUserDelete(
			[NonCommandParameter] SqlConnection connection
			, [NonCommandParameter] SqlTransaction tran
			, Guid userId
		)
		{
			SqlCommand command = SqlCommandGenerator.GenerateCommand(
				connection
				, null
				, userId
			);
			if( tran != null )
				command.Transaction = tran;
			
			command.CommandTimeout = 300;
			command.ExecuteNonQuery();
		}

		/// <summary>
		/// The time comes from the database server through GETDATE(), not from the web server's
		/// clock.
		/// </summary>
		public static void LoginUserUpdateLoginTime(
			SqlConnection conn
			, SqlTransaction tran
			, Guid userId
		)
		{
			// An unknown userId updates no row, and since the count is dropped, the call then does
			// nothing without any signal.
			string q = "UPDATE dbo.LoginUser SET lu_last_logintime=GETDATE() WHERE lu_id=@userId";

			SqlCommand cmd = new SqlCommand( q, conn );
			cmd.Parameters.Add( "@userId", SqlDbType.UniqueIdentifier );
			cmd.Parameters["@userId"].Value = userId;

			cmd.Transaction = tran;
			cmd.ExecuteNonQuery();
		}
		
		/// <summary>
		/// Loads every SMTP setting at once into a table named SmtpConfig. SmtpConfigGetValue
		/// fetches a single value instead.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		[SqlCommandMethod(CommandType.StoredProcedure)]
		public static DataSet SmtpConfigSelectAll(
			[NonCommandParameter] SqlConnection connection
		)
		{
			SqlCommand command = SqlCommandGenerator.GenerateCommand(
				connection
				, null
			);
			
			SqlDataAdapter da = new SqlDataAdapter(command);
			DataSet dataSet = new DataSet();
			da.Fill( dataSet, "SmtpConfig" );
            
			return dataSet;
		}

		/// <summary>
		/// Returns the value for attrName, and also hands it back through attrValue. A database
		/// NULL leaves the empty string that was set before the call.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		[SqlCommandMethod(CommandType.StoredProcedure)]
		public static string SmtpConfigGetValue(
			[NonCommandParameter] SqlConnection connection
			, [SqlParameter(40)] string attrName
			, [SqlParameter(260)] out string attrValue
		)
		{
			// The out parameter has to be assigned before it can be passed to the generator. The
			// empty string is also the result when the procedure returns NULL.
			attrValue = "";
			SqlCommand command = SqlCommandGenerator.GenerateCommand(
				connection
				, null
				, attrName
				, attrValue
			);
			command.ExecuteNonQuery();
			// The check is against DBNull because ADO.NET reports a database NULL that way, not as
			// a C# null. Without it, the string cast would throw InvalidCastException.
			if( ( command.Parameters["@AttrValue"].Value is DBNull) == false )
				attrValue = (string)command.Parameters["@AttrValue"].Value;

			return attrValue;
		}

		/// <summary>
		/// name and value are sent in that order, with declared sizes of 80 and 520. The procedure
		/// decides whether an unknown name is inserted or ignored.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		[SqlCommandMethod(CommandType.StoredProcedure)]
		public static void SmtpConfigValueUpdate(
			[NonCommandParameter] SqlConnection connection
			, [NonCommandParameter] SqlTransaction tran
			, [SqlParameter(80)] string name
			, [SqlParameter(520)] string value
		)
		{
			SqlCommand command = SqlCommandGenerator.GenerateCommand(
				connection
				, null
				, name
				, value
			);
			if( tran != null) command.Transaction = tran;
			
			command.ExecuteNonQuery();
		}
		
		/// <summary>
		/// Returns the per-domain connection limits in a table named MaxDomainConn.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		[SqlCommandMethod(CommandType.StoredProcedure)]
		public static DataSet MaxDomainConnSelectAll(
			[NonCommandParameter] SqlConnection connection
		)
		{
			SqlCommand command = SqlCommandGenerator.GenerateCommand(
				connection
				, null
			);
			
			SqlDataAdapter da = new SqlDataAdapter(command);
			DataSet dataSet = new DataSet();
			da.Fill( dataSet, "MaxDomainConn" );
            
			return dataSet;
		}

		/// <summary>
		/// Inserts one domain limit. domain is declared at 64, the same size as in
		/// MaxDomainConnDelete, so any stored domain can be deleted by the same string.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		[SqlCommandMethod(CommandType.StoredProcedure)]
		public static int MaxDomainConnInsert(
			[NonCommandParameter] SqlConnection connection
			, [NonCommandParameter] SqlTransaction transaction
			, [SqlParameter(64)] string domain
			, int maxConn
		)
		{
			SqlCommand command = SqlCommandGenerator.GenerateCommand(
				connection
				, null
				, domain
				, maxConn
				);
			if( transaction != null ) command.Transaction = transaction;

			return command.ExecuteNonQuery();
		}

		/// <summary>
		/// Deletes by domain and returns the row count. For example, a domain with no limit gives 0
		/// unless the procedure sets NOCOUNT ON.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		[SqlCommandMethod(CommandType.StoredProcedure)]
		public static int MaxDomainConnDelete(
			[NonCommandParameter] SqlConnection connection
			, [NonCommandParameter] SqlTransaction transaction
			, [SqlParameter(64)] string domain
		)
		{
			SqlCommand command = SqlCommandGenerator.GenerateCommand(
				connection
				, null
				, domain
			);
			if( transaction != null ) command.Transaction = transaction;
			
			return command.ExecuteNonQuery();
		}
		
		/// <summary>
		/// Returns the per-domain timeouts in a table named MaxDomainTimeout, in the same form as
		/// MaxDomainConnSelectAll.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		[SqlCommandMethod(CommandType.StoredProcedure)]
		public static DataSet MaxDomainTimeoutSelectAll(
			[NonCommandParameter] SqlConnection connection
		)
		{
			SqlCommand command = SqlCommandGenerator.GenerateCommand(
				connection
				, null
			);
			
			SqlDataAdapter da = new SqlDataAdapter(command);
			DataSet dataSet = new DataSet();
			da.Fill( dataSet, "MaxDomainTimeout" );
            
			return dataSet;
		}

		/// <summary>
		/// Same shape as MaxDomainConnInsert, with timeout in place of maxConn. The unit of timeout
		/// is whatever the procedure and its readers agree on.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		[SqlCommandMethod(CommandType.StoredProcedure)]
		public static int MaxDomainTimeoutInsert(
			[NonCommandParameter] SqlConnection connection
			, [NonCommandParameter] SqlTransaction transaction
			, [SqlParameter(64)] string domain
			, int timeout
		)
		{
			SqlCommand command = SqlCommandGenerator.GenerateCommand(
				connection
				, null
				, domain
				, timeout
				);
			if( transaction != null ) command.Transaction = transaction;

			return command.ExecuteNonQuery();
		}

		/// <summary>
		/// Removes the timeout row for one domain and returns the count reported by the procedure.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		[SqlCommandMethod(CommandType.StoredProcedure)]
		public static int MaxDomainTimeoutDelete(
			[NonCommandParameter] SqlConnection connection
			, [NonCommandParameter] SqlTransaction transaction
			, [SqlParameter(64)] string domain
		)
		{
			SqlCommand command = SqlCommandGenerator.GenerateCommand(
				connection
				, null
				, domain
			);
			if( transaction != null ) command.Transaction = transaction;
			
			return command.ExecuteNonQuery();
		}
		
		/// <summary>
		/// Returns the raw sp_spaceused output for the send log, send log detail and send queue
		/// tables. Fill names the first table "SpaceUsed" and the following ones "SpaceUsed1" and
		/// "SpaceUsed2", in batch order.
		/// </summary>
		public static DataSet SpaceUsed(
			[NonCommandParameter] SqlConnection connection
			, int cno
		)
		{
			// cno is an int, so the formatted table names contain only digits after the
			// underscore.
			string query =
				string.Format("exec sp_spaceused SendLog_{0} ", cno) +
				string.Format("exec sp_spaceused SendLogDetail_{0} ", cno) +
				string.Format("exec sp_spaceused SendQueue_{0} ", cno);

			// Each statement keeps its own exec keyword, because only the first statement of a
			// batch may call a procedure without it. The statements are separated only by the
			// trailing spaces in the format strings.
			SqlCommand command = new SqlCommand(query, connection);

			SqlDataAdapter da = new SqlDataAdapter(command);
			DataSet dataSet = new DataSet();
			// A missing per-campaign table makes sp_spaceused raise an error, and Fill then throws
			// a SqlException to the caller. Nothing here catches it.
			da.Fill( dataSet, "SpaceUsed" );

			return dataSet;
		}

		/// <summary>
		/// Returns the reserved size of the whole database in bytes. Without a table name,
		/// sp_spaceused returns two result sets, and the "reserved" column is in the second one,
		/// which is why Tables[1] is read.
		/// </summary>
		public static long SpaceUsed(
			[NonCommandParameter] SqlConnection connection
		)
		{
			// This overload differs from the one above only by leaving out cno. It reports the
			// whole database as one number.
			SqlCommand command = new SqlCommand("exec sp_spaceused", connection);

			SqlDataAdapter da = new SqlDataAdapter(command);
			DataSet dataSet = new DataSet();
			da.Fill( dataSet, "SpaceUsed" );

			// If sp_spaceused returned fewer than two result sets, Tables[1] would throw
			// IndexOutOfRangeException.
			DataRow row = dataSet.Tables[1].Rows[0];
			string used = (string)row["reserved"];

			// For example, a reserved value of "3456 KB" gives 3456 * 1024 = 3,538,944 bytes.
			return ConvertSpaceUsed(used) * 1024;
		}

		/// <summary>
		/// Measures the reserved space of one campaign's per-campaign tables and returns it in
		/// bytes. queueSize covers SendQueue_{cno}, and logSize covers the send log, its detail
		/// and, when present, the link-click log. The return value is always queueSize + logSize.
		/// </summary>
		public static long SpaceUsedEx(
			[NonCommandParameter] SqlConnection connection
			, int cno
			, out long queueSize
			, out long logSize
		)
		{
			// The result sets come back in batch order: 0 = SendLog, 1 = SendLogDetail, 2 =
			// LinkClickLog, 3 = SendQueue. The row reads below depend on that order.
			string query =
				string.Format("exec sp_spaceused SendLog_{0} ", cno) +
				string.Format("exec sp_spaceused SendLogDetail_{0} ", cno) +
				string.Format("exec sp_spaceused LinkClickLog_{0} ", cno) +
				string.Format("exec sp_spaceused SendQueue_{0} ", cno);

			SqlCommand command = new SqlCommand(query, connection);

			SqlDataAdapter da = new SqlDataAdapter(command);
			DataSet dataSet = new DataSet();
			try
			{
				// Any SqlException from this batch, including one raised when a table is missing,
				// sends control to the three-table fallback below. Other exceptions, such as a
				// cast failing on a DBNull reserved value, are not caught and reach the caller.
				da.Fill( dataSet, "SpaceUsed" );

				// Each sp_spaceused call yields one table with a single row, so Rows[0] is the
				// whole result for that table.
				DataRow sendLogRow = dataSet.Tables[0].Rows[0];
				DataRow detailRow = dataSet.Tables[1].Rows[0];
				DataRow clickLogRow = dataSet.Tables[2].Rows[0];
				DataRow queueRow = dataSet.Tables[3].Rows[0];

				// sp_spaceused reports sizes in KB. For example, "2048 KB" becomes 2048 * 1024 =
				// 2,097,152 bytes.
				queueSize = ConvertSpaceUsed((string)queueRow["reserved"]) * 1024;
				// The three log tables are summed in KB before the single multiplication. For
				// example, 1024 + 256 + 64 = 1344 KB gives 1,376,256 bytes.
				logSize = (
					ConvertSpaceUsed((string)sendLogRow["reserved"])
					+ ConvertSpaceUsed((string)detailRow["reserved"])
					+ ConvertSpaceUsed((string)clickLogRow["reserved"])) * 1024;
			}
			catch( SqlException )
			{
				// 스토어드 프로시저 수정전 프로그램 버전이면, 이런 익셉션이 발생함.
				// 원래 방식대로 처리

				query =
					string.Format("exec sp_spaceused SendLog_{0} ", cno) +
					string.Format("exec sp_spaceused SendLogDetail_{0} ", cno) +
					string.Format("exec sp_spaceused SendQueue_{0} ", cno);

				// The fallback batch has only three result sets, so SendQueue is table 2 here
				// rather than table 3, and logSize leaves out the link-click log.
				command = new SqlCommand(query, connection);

				da = new SqlDataAdapter(command);
				// Both out values are assigned on this path too. The compiler requires that on
				// every path that returns normally.
				da.Fill( dataSet, "SpaceUsed" );

				DataRow sendLogRow = dataSet.Tables[0].Rows[0];
				DataRow detailRow = dataSet.Tables[1].Rows[0];
				DataRow queueRow = dataSet.Tables[2].Rows[0];

				queueSize = ConvertSpaceUsed((string)queueRow["reserved"]) * 1024;
				logSize = (
					ConvertSpaceUsed((string)sendLogRow["reserved"])
					+ ConvertSpaceUsed((string)detailRow["reserved"])) * 1024;
			}

			// For example, a queueSize of 524,288 and a logSize of 1,376,256 return 1,900,544
			// bytes.
			return queueSize + logSize;
		}
		
		/// <summary>
		/// Measures the campaign's space, then stores the total through CampaignUpdateSpaceUsed.
		/// The update runs outside any transaction because null is passed for tran.
		/// </summary>
		public static long UpdateSpaceUsedEx(
			[NonCommandParameter] SqlConnection connection
			, int cno
			, out long queueSize
			, out long logSize
		)
		{
			// The two out arguments are passed straight through, so the caller gets the same split
			// that SpaceUsedEx computed.
			long spaceUsed = SpaceUsedEx(
				connection
				, cno
				, out queueSize
				, out logSize
			);

			// The stored value is in bytes and is the sum of queueSize and logSize. If SpaceUsedEx
			// throws, this update never runs and the stored value stays as it was.
			Tmsp.CampaignUpdateSpaceUsed(connection, null, cno, spaceUsed);

			return spaceUsed;
		}
		
		/// <summary>
		/// Turns an sp_spaceused size string into a whole number of KB. For example, "1536 KB"
		/// gives 1536. The text before "KB" may keep a trailing space because long.Parse ignores
		/// surrounding whitespace. A string with no "KB" gives IndexOf = -1, and Substring then
		/// throws ArgumentOutOfRangeException.
		/// </summary>
		private static long ConvertSpaceUsed(string used)
		{
			// For example, with "2048 KB", IndexOf returns 5, Substring(0, 5) gives "2048 ", and
			// long.Parse gives 2048. A number with a group separator, such as "1,024 KB", would
			// make long.Parse throw FormatException.
			return long.Parse(used.Substring(0, used.IndexOf("KB")));
		}
		
		public static void GetVersion(SqlConnection connection, out bool express, out bool sql2005)
		{
			const string query = "SELECT @@VERSION";

			SqlCommand command = new SqlCommand(query, connection);

			SqlDataAdapter da = new SqlDataAdapter(command);
			DataSet dataSet = new DataSet();
			da.Fill( dataSet, "Version" );

			string version = (string)dataSet.Tables[0].Rows[0][0];
			// The test is > 0, not >= 0, so a match at the very start of the text counts as not
			// found. That differs from the usual != -1 check.
			express = (version.IndexOf("Express Edition") > 0);
			sql2005 = (version.IndexOf("SQL Server 2005") > 0);
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		[SqlCommandMethod(CommandType.StoredProcedure)]
		public static void CampaignAttachInsert(
			[NonCommandParameter] SqlConnection connection
			, [NonCommandParameter] SqlTransaction tran
			, Guid cid
			, Guid caid
			, [SqlParameter(200)] string fileName
			, int fileSize
			, [SqlParameter(16)] ref SqlBinary pointer
		)
		{
			SqlCommand command = SqlCommandGenerator.GenerateCommand(
				connection
				, null
				, cid
				, caid
				, fileName
				, fileSize
				, pointer
			);
			if( tran != null )
				command.Transaction = tran;
			
			command.ExecuteNonQuery();
			// The value is read by the name "@Pointer", not by index, so adding parameters before
			// it does not break this read. The cast assumes the value is a SqlBinary.
			pointer = (SqlBinary)command.Parameters["@Pointer"].Value;
		}

		/// <summary>
		/// Removes one attachment by caid with the five-minute timeout. Nothing here deletes file
		/// data outside the database.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		[SqlCommandMethod(CommandType.StoredProcedure)]
		public static void CampaignAttachDelete(
			[NonCommandParameter] SqlConnection connection
			, [NonCommandParameter] SqlTransaction tran
			, Guid caid
		)
		{
			SqlCommand command = SqlCommandGenerator.GenerateCommand(
				connection
				, null
				, caid
			);
			if( tran != null )
				command.Transaction = tran;
			
			command.CommandTimeout = 300;
			command.ExecuteNonQuery();
		}

		/// <summary>
		/// Takes cid, not caid, and returns rows in a table named CampaignAttach. A campaign with
		/// several attachments can therefore give several rows.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		[SqlCommandMethod(CommandType.StoredProcedure)]
		public static DataSet CampaignAttachSelectById(
			[NonCommandParameter] SqlConnection connection
			, Guid cid
		)
		{
			SqlCommand command = SqlCommandGenerator.GenerateCommand(
				connection
				, null
				, cid
			);

			SqlDataAdapter da = new SqlDataAdapter(command);
			DataSet dataSet = new DataSet();
			da.Fill( dataSet, "CampaignAttach" );
            
			return dataSet;
		}
		
		/// <summary>
		/// Loads every global setting into a table named GlobalConfig, as SmtpConfigSelectAll does
		/// for SMTP settings.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		[SqlCommandMethod(CommandType.StoredProcedure)]
		public static DataSet GlobalConfigSelectAll(
			[NonCommandParameter] SqlConnection connection
		)
		{
			SqlCommand command = SqlCommandGenerator.GenerateCommand(
				connection
				, null
			);
			
			SqlDataAdapter da = new SqlDataAdapter(command);
			DataSet dataSet = new DataSet();
			da.Fill( dataSet, "GlobalConfig" );
            
			return dataSet;
		}

		/// <summary>
		/// Same contract as SmtpConfigGetValue, but for global settings. A NULL value comes back as
		/// the empty string.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		[SqlCommandMethod(CommandType.StoredProcedure)]
		public static string GlobalConfigGetValue(
			[NonCommandParameter] SqlConnection connection
			, [SqlParameter(40)] string attrName
			, [SqlParameter(260)] out string attrValue
		)
		{
			attrValue = "";
			SqlCommand command = SqlCommandGenerator.GenerateCommand(
				connection
				, null
				, attrName
				, attrValue
			);
			command.ExecuteNonQuery();
			// Reads the output back by the name "@AttrValue", the same as SmtpConfigGetValue, so
			// both procedures must use that parameter name.
			if( ( command.Parameters["@AttrValue"].Value is DBNull) == false )
				attrValue = (string)command.Parameters["@AttrValue"].Value;

			return attrValue;
		}

		/// <summary>
		/// Sizes are 40 and 260, the same as in GlobalConfigGetValue, so any value written here can
		/// be read back without being cut short.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		[SqlCommandMethod(CommandType.StoredProcedure)]
		public static void GlobalConfigUpdate(
			[NonCommandParameter] SqlConnection connection
			, [NonCommandParameter] SqlTransaction transaction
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
			
			if( transaction != null) command.Transaction = transaction;
			command.ExecuteNonQuery();
		}

		/// <summary>
		/// Severity levels for event log entries.
		/// </summary>
		public enum EventLogType : int
		{
			/// <summary>
			/// No member has the value 0. default(EventLogType) and an unassigned field are
			/// therefore 0, which prints as "0" rather than as a name.
			/// </summary>
			Information = 1,
			Caution = 2,
			Error = 3
		}
	
		/// <summary>
		/// Returns the send options of one campaign in a table named SendOption. A campaign with no
		/// option row gives an empty table.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		[SqlCommandMethod(CommandType.StoredProcedure)]
		public static DataSet SendOptionSelectById(
			[NonCommandParameter] SqlConnection connection
			, Guid cid
		)
		{
			SqlCommand command = SqlCommandGenerator.GenerateCommand(
				connection
				, null
				, cid
			);

			SqlDataAdapter da = new SqlDataAdapter(command);
			DataSet dataSet = new DataSet();
			da.Fill( dataSet, "SendOption" );
            
			return dataSet;
		}

		/// <summary>
		/// flag carries SendOptionFlag bits. For example, UseOutbound | UseDkim = 0x0001 | 0x0080 =
		/// 0x0081.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		[SqlCommandMethod(CommandType.StoredProcedure)]
		public static void SendOptionUpdate(
			[NonCommandParameter] SqlConnection connection
			, [NonCommandParameter] SqlTransaction tran
			, Guid cid
			, int maxSend
			, int retryIntv
			, int flag
			, [SqlParameter(255)] string helo
			, [SqlParameter(255)] string ip
			, int port
			, [SqlParameter(255)] string authId
			, [SqlParameter(255)] string password
			, Guid dkimId
		)
		{
			// Ten values follow cid, and their order must match the parameter list exactly. ip,
			// helo, authId and password are all strings of the same size, so swapping any two of
			// them would still compile.
			SqlCommand command = SqlCommandGenerator.GenerateCommand(
				connection
				, null
				, cid
				, maxSend
				, retryIntv
				, flag
				, helo
				, ip
				, port
				, authId
				, password
				, dkimId
			);
			if( tran != null )
				command.Transaction = tran;
			
			command.ExecuteNonQuery();
		}

		/// <summary>
		/// status is a plain int, and nothing here limits it to the SendSvcStatus values. For
		/// example, passing (int)SendSvcStatus.Stop sends 2.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		[SqlCommandMethod(CommandType.StoredProcedure)]
		public static void SendOptionUpdateStatus(
			[NonCommandParameter] SqlConnection connection
			, [NonCommandParameter] SqlTransaction tran
			, Guid cid
			, int status
		)
		{
			SqlCommand command = SqlCommandGenerator.GenerateCommand(
				connection
				, null
				, cid
				, status
			);
			if( tran != null )
				command.Transaction = tran;
			
			command.ExecuteNonQuery();
		}

		/// <summary>
		/// schedule is a DateTime, so it cannot be null. Turning scheduling off is done by clearing
		/// UseSchedule through SendOptionUpdateUnSetFlag, not through this method.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		[SqlCommandMethod(CommandType.StoredProcedure)]
		public static void SendOptionUpdateSchedule(
			[NonCommandParameter] SqlConnection connection
			, [NonCommandParameter] SqlTransaction tran
			, Guid cid
			, DateTime schedule
		)
		{
			SqlCommand command = SqlCommandGenerator.GenerateCommand(
				connection
				, null
				, cid
				, schedule
			);
			if( tran != null )
				command.Transaction = tran;
			
			command.ExecuteNonQuery();
		}
		/// <summary>
		/// Clears the bits of flag in the stored options. Pass a SendOptionFlag mask, for example
		/// UseSchedule = 0x0008.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		[SqlCommandMethod(CommandType.StoredProcedure)]
		public static void SendOptionUpdateUnSetFlag(
			[NonCommandParameter] SqlConnection connection
			, [NonCommandParameter] SqlTransaction tran
			, Guid cid
			, int flag
		)
		{
			// For example, if the stored flags are 0x0089 (UseOutbound, UseSchedule and UseDkim),
			// clearing 0x0008 as the summary describes leaves 0x0081.
			SqlCommand command = SqlCommandGenerator.GenerateCommand(
				connection
				, null
				, cid
				, flag
			);
			if( tran != null )
				command.Transaction = tran;
			
			command.ExecuteNonQuery();
		}

		/// <summary>
		/// Sets the bits of flag in the stored options, using the same mask form as
		/// SendOptionUpdateUnSetFlag.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		[SqlCommandMethod(CommandType.StoredProcedure)]
		public static void SendOptionUpdateSetFlag(
			[NonCommandParameter] SqlConnection connection
			, [NonCommandParameter] SqlTransaction tran
			, Guid cid
			, int flag
		)
		{
			// For example, setting 0x0010 (SaveSendLog) on stored flags of 0x0001 gives 0x0011.
			// Bits that are already set stay set.
			SqlCommand command = SqlCommandGenerator.GenerateCommand(
				connection
				, null
				, cid
				, flag
			);
			if( tran != null )
				command.Transaction = tran;
			
			command.ExecuteNonQuery();
		}
		
		[MethodImpl(MethodImplOptions.NoInlining)]
		[SqlCommandMethod(CommandType.StoredProcedure)]
		public static void SendOptionUpdateDkim(
			[NonCommandParameter] SqlConnection connection
			, [NonCommandParameter] SqlTransaction tran
			, Guid cid
			, Guid dkimId
		)
		{
			// Changes only the linked DKIM row. Whether signing is used also depends on the
			// UseDkim bit, which is set or cleared separately.
			SqlCommand command = SqlCommandGenerator.GenerateCommand(
				connection
				, null
				, cid
				, dkimId
			);
			if( tran != null )
				command.Transaction = tran;
			
			command.ExecuteNonQuery();
		}

		/// <summary>
		/// Returns the target and message settings of one campaign in a table named CampaignTarget.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		[SqlCommandMethod(CommandType.StoredProcedure)]
		public static DataSet CampaignTargetSelectById(
			[NonCommandParameter] SqlConnection connection
			, Guid cid
		)
		{
			SqlCommand command = SqlCommandGenerator.GenerateCommand(
				connection
				, null
				, cid
			);

			SqlDataAdapter da = new SqlDataAdapter(command);
			DataSet dataSet = new DataSet();
			da.Fill( dataSet, "CampaignTarget" );
            
			return dataSet;
		}

		/// <summary>
		/// query and body carry no length attribute, unlike the other string parameters here.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		[SqlCommandMethod(CommandType.StoredProcedure)]
		public static void CampaignTargetUpdate(
			[NonCommandParameter] SqlConnection connection
			, [NonCommandParameter] SqlTransaction tran
			, Guid cid
			, [SqlParameter(200)] string connStr
			, string query
			, [SqlParameter(128)] string fromAddr
			, [SqlParameter(128)] string fromName
			, [SqlParameter(100)] string toAddrField
			, [SqlParameter(100)] string toAddrNameField
			, [SqlParameter(200)] string subject
			, string body
			, [SqlParameter(50)] string charset
			, int useTrace
			, [SqlParameter(200)] string traceUrl
			, [SqlParameter(128)] string testToAddr
		)
		{
			// Sends all thirteen target values in one call. The methods below update smaller
			// groups of the same fields in the same order.
			SqlCommand command = SqlCommandGenerator.GenerateCommand(
				connection
				, null
				, cid
				, connStr
				, query
				, fromAddr
				, fromName
				, toAddrField
				, toAddrNameField
				, subject
				, body
				, charset
				, useTrace
				, traceUrl
				, testToAddr
			);
			if( tran != null )
				command.Transaction = tran;
			
			command.ExecuteNonQuery();
		}

		/// <summary>
		/// Updates only connStr and query, the first two values after cid in CampaignTargetUpdate.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		[SqlCommandMethod(CommandType.StoredProcedure)]
		public static void CampaignTargetDataSourceUpdate(
			[NonCommandParameter] SqlConnection connection
			, [NonCommandParameter] SqlTransaction tran
			, Guid cid
			, [SqlParameter(200)] string connStr
			, string query
		)
		{
			SqlCommand command = SqlCommandGenerator.GenerateCommand(
				connection
				, null
				, cid
				, connStr
				, query
			);
			if( tran != null )
				command.Transaction = tran;
			
			command.ExecuteNonQuery();
		}

		/// <summary>
		/// Updates the sender, the recipient fields, the subject, the body and the charset, the
		/// middle group of CampaignTargetUpdate's values.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		[SqlCommandMethod(CommandType.StoredProcedure)]
		public static void CampaignTargetMessageUpdate(
			[NonCommandParameter] SqlConnection connection
			, [NonCommandParameter] SqlTransaction tran
			, Guid cid
			, [SqlParameter(128)] string fromAddr
			, [SqlParameter(128)] string fromName
			, [SqlParameter(100)] string toAddrField
			, [SqlParameter(100)] string toAddrNameField
			, [SqlParameter(200)] string subject
			, string body
			, [SqlParameter(50)] string charset
		)
		{
			SqlCommand command = SqlCommandGenerator.GenerateCommand(
				connection
				, null
				, cid
				, fromAddr
				, fromName
				, toAddrField
				, toAddrNameField
				, subject
				, body
				, charset
			);
			if( tran != null )
				command.Transaction = tran;
			
			command.ExecuteNonQuery();
		}

		/// <summary>
		/// Updates the last three values of CampaignTargetUpdate: useTrace, traceUrl and
		/// testToAddr.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		[SqlCommandMethod(CommandType.StoredProcedure)]
		public static void CampaignTargetSendUpdate(
			[NonCommandParameter] SqlConnection connection
			, [NonCommandParameter] SqlTransaction tran
			, Guid cid
			, int useTrace
			, [SqlParameter(200)] string traceUrl
			, [SqlParameter(128)] string testToAddr
		)
		{
			SqlCommand command = SqlCommandGenerator.GenerateCommand(
				connection
				, null
				, cid
				, useTrace
				, traceUrl
				, testToAddr
			);
			if( tran != null )
				command.Transaction = tran;
			
			command.ExecuteNonQuery();
		}

		/// <summary>
		/// Changes only the test recipient address, which is also part of CampaignTargetSendUpdate.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		[SqlCommandMethod(CommandType.StoredProcedure)]
		public static void CampaignTargetUpdateTestToAddr(
			[NonCommandParameter] SqlConnection connection
			, [NonCommandParameter] SqlTransaction tran
			, Guid cid
			, [SqlParameter(128)] string testToAddr
		)
		{
			SqlCommand command = SqlCommandGenerator.GenerateCommand(
				connection
				, null
				, cid
				, testToAddr
			);
			if( tran != null )
				command.Transaction = tran;
			
			command.ExecuteNonQuery();
		}

		/// <summary>
		/// activexTemplate and encryptBody have no length attribute, while the three
		/// password-related fields are sized at 100 and 200.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		[SqlCommandMethod(CommandType.StoredProcedure)]
		public static void CampaignTargetSecureMailUpdate(
			[NonCommandParameter] SqlConnection connection
			, [NonCommandParameter] SqlTransaction tran
			, Guid cid
			, string activexTemplate
			, [SqlParameter(100)] string pwdField
			, [SqlParameter(200)] string pwdHint
			, [SqlParameter(200)] string pwdFail
			, string encryptBody
		)
		{
			SqlCommand command = SqlCommandGenerator.GenerateCommand(
				connection
				, null
				, cid
				, activexTemplate
				, pwdField
				, pwdHint
				, pwdFail
				, encryptBody
			);
			if( tran != null )
				command.Transaction = tran;
			
			command.ExecuteNonQuery();
		}

		/// <summary>
		/// Stores the single finalHtmlBody string for campaign cid. It has no length attribute,
		/// like body in CampaignTargetUpdate.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		[SqlCommandMethod(CommandType.StoredProcedure)]
		public static void CampaignTargetFinalHtmlBodyUpdate(
			[NonCommandParameter] SqlConnection connection
			, [NonCommandParameter] SqlTransaction tran
			, Guid cid
			, string finalHtmlBody
		)
		{
			SqlCommand command = SqlCommandGenerator.GenerateCommand(
				connection
				, null
				, cid
				, finalHtmlBody
			);
			if( tran != null )
				command.Transaction = tran;
			
			command.ExecuteNonQuery();
		}

		/// <summary>
		/// Deletes the test log rows of one campaign with the five-minute timeout.
		/// CampaignTestLogSelectById reads the same rows.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		[SqlCommandMethod(CommandType.StoredProcedure)]
		public static void CampaignTestLogDelete(
			[NonCommandParameter] SqlConnection connection
			, [NonCommandParameter] SqlTransaction tran
			, Guid cid
		)
		{
			SqlCommand command = SqlCommandGenerator.GenerateCommand(
				connection
				, null
				, cid
			);
			if( tran != null )
				command.Transaction = tran;
			
			command.CommandTimeout = 300;
			command.ExecuteNonQuery();
		}
		
		/// <summary>
		/// Takes only the connection and returns a table named SendProcess.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		[SqlCommandMethod(CommandType.StoredProcedure)]
		public static DataSet SendProcessSelectAll(
			[NonCommandParameter] SqlConnection connection
		)
		{
			SqlCommand command = SqlCommandGenerator.GenerateCommand(
				connection
				, null
			);

			SqlDataAdapter da = new SqlDataAdapter(command);
			DataSet dataSet = new DataSet();
			da.Fill( dataSet, "SendProcess" );
            
			return dataSet;
		}

		/// <summary>
		/// Returns the events for one campaign in a table named EventLog. SystemEventLogSelectAll
		/// covers the events that have no campaign.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		[SqlCommandMethod(CommandType.StoredProcedure)]
		public static DataSet EventLogSelectById(
			[NonCommandParameter] SqlConnection connection
			, Guid campaignId
		)
		{
			SqlCommand command = SqlCommandGenerator.GenerateCommand(
				connection
				, null
				, campaignId
			);

			SqlDataAdapter da = new SqlDataAdapter(command);
			DataSet dataSet = new DataSet();
			da.Fill( dataSet, "EventLog" );
            
			return dataSet;
		}

		/// <summary>
		/// System-level events are the EventLog rows that have no campaign id.
		/// </summary>
		public static DataSet SystemEventLogSelectAll(
			[NonCommandParameter] SqlConnection connection
		)
		{
			// The query uses IS NULL because, under the default ANSI_NULLS setting, el_cid = NULL
			// is never true and would return no rows.
			const string query = "SELECT * FROM dbo.EventLog WHERE el_cid IS NULL";

			SqlCommand command = new SqlCommand(query, connection);

			SqlDataAdapter da = new SqlDataAdapter(command);
			DataSet dataSet = new DataSet();
			da.Fill( dataSet, "EventLog" );

			return dataSet;
		}
		
		/// <summary>
		/// Campaign kinds. CreateSendCampaign, CreateRelayCampaign and CreateSecureCampaign each
		/// create one of these.
		/// </summary>
		public enum CampaignType : int
		{
			/// <summary>
			/// Stored as int. For example, (int)CampaignType.Relay is 2, the form
			/// CampaignSelectByType expects.
			/// </summary>
			Send = 1,
			Relay = 2,
			Secure = 3
		}

		/// <summary>
		/// Looks up one campaign by Guid in a table named Campaign. A missing campaign gives an
		/// empty table.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		[SqlCommandMethod(CommandType.StoredProcedure)]
		public static DataSet CampaignSelectById(
			[NonCommandParameter] SqlConnection connection
			, Guid campaignId
		)
		{
			SqlCommand command = SqlCommandGenerator.GenerateCommand(
				connection
				, null
				, campaignId
			);

			SqlDataAdapter da = new SqlDataAdapter(command);
			DataSet dataSet = new DataSet();
			da.Fill( dataSet, "Campaign" );
            
			return dataSet;
		}

		/// <summary>
		/// type is a plain int, usually taken from CampaignType. For example, passing 3 asks for
		/// secure campaigns.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		[SqlCommandMethod(CommandType.StoredProcedure)]
		public static DataSet CampaignSelectByType(
			[NonCommandParameter] SqlConnection connection
			, int type
		)
		{
			SqlCommand command = SqlCommandGenerator.GenerateCommand(
				connection
				, null
				, type
			);

			SqlDataAdapter da = new SqlDataAdapter(command);
			DataSet dataSet = new DataSet();
			da.Fill( dataSet, "Campaign" );
            
			return dataSet;
		}

		/// <summary>
		/// The body is identical to CampaignSelectByType's, so any difference in the rows comes
		/// from the database side, not from this code.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		[SqlCommandMethod(CommandType.StoredProcedure)]
		public static DataSet CampaignSelectByType2(
			[NonCommandParameter] SqlConnection connection
			, int type
		)
		{
			SqlCommand command = SqlCommandGenerator.GenerateCommand(
				connection
				, null
				, type
			);

			SqlDataAdapter da = new SqlDataAdapter(command);
			DataSet dataSet = new DataSet();
			da.Fill( dataSet, "Campaign" );
            
			return dataSet;
		}

		/// <summary>
		/// Returns the campaigns under one folder Guid in a table named Campaign, the same name as
		/// the other campaign queries.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		[SqlCommandMethod(CommandType.StoredProcedure)]
		public static DataSet CampaignSelectByFolder(
			[NonCommandParameter] SqlConnection connection
			, Guid folderId
		)
		{
			SqlCommand command = SqlCommandGenerator.GenerateCommand(
				connection
				, null
				, folderId
			);

			SqlDataAdapter da = new SqlDataAdapter(command);
			DataSet dataSet = new DataSet();
			da.Fill( dataSet, "Campaign" );
            
			return dataSet;
		}

		/// <summary>
		/// Updates the name and description only. name is declared at 100 here, while the create
		/// methods declare it at 60.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		[SqlCommandMethod(CommandType.StoredProcedure)]
		public static void CampaignUpdate(
			[NonCommandParameter] SqlConnection connection
			, [NonCommandParameter] SqlTransaction tran
			, Guid cid
			, [SqlParameter(100)] string name
			, [SqlParameter(500)] string description
		)
		{
			SqlCommand command = SqlCommandGenerator.GenerateCommand(
				connection
				, null
				, cid
				, name
				, description
			);
			if( tran != null )
				command.Transaction = tran;
			
			command.ExecuteNonQuery();
		}

		/// <summary>
		/// spaceUsed is a long byte count, as produced by SpaceUsedEx. For example, the 1,900,544
		/// bytes worked out there would be stored as they are.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		[SqlCommandMethod(CommandType.StoredProcedure)]
		public static void CampaignUpdateSpaceUsed(
			[NonCommandParameter] SqlConnection connection
			, [NonCommandParameter] SqlTransaction tran
			, int cno
			, long spaceUsed
		)
		{
			SqlCommand command = SqlCommandGenerator.GenerateCommand(
				connection
				, null
				, cno
				, spaceUsed
			);
			if( tran != null )
				command.Transaction = tran;
			
			command.ExecuteNonQuery();
		}
		
		/// <summary>
		/// Returns the whole campaign tree in one table named CampaignTree. Building a hierarchy
		/// from parent links is left to the caller.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		[SqlCommandMethod(CommandType.StoredProcedure)]
		public static DataSet CampaignTreeSelectAll(
			[NonCommandParameter] SqlConnection connection
		)
		{
			SqlCommand command = SqlCommandGenerator.GenerateCommand(
				connection
				, null
			);

			SqlDataAdapter da = new SqlDataAdapter(command);
			DataSet dataSet = new DataSet();
			da.Fill( dataSet, "CampaignTree" );
            
			return dataSet;
		}

		/// <summary>
		/// Looks up one tree node by cid in a table named CampaignTree.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		[SqlCommandMethod(CommandType.StoredProcedure)]
		public static DataSet CampaignTreeSelectById(
			[NonCommandParameter] SqlConnection connection
			, Guid cid
		)
		{
			SqlCommand command = SqlCommandGenerator.GenerateCommand(
				connection
				, null
				, cid
			);

			SqlDataAdapter da = new SqlDataAdapter(command);
			DataSet dataSet = new DataSet();
			da.Fill( dataSet, "CampaignTree" );
            
			return dataSet;
		}

		/// <summary>
		/// parent is a Guid, and type is a plain int node kind. The values go in the order cid,
		/// name, parent, type.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		[SqlCommandMethod(CommandType.StoredProcedure)]
		public static void CampaignTreeInsert(
			[NonCommandParameter] SqlConnection connection
			, [NonCommandParameter] SqlTransaction tran
			, Guid cid
			, [SqlParameter(120)] string name
			, Guid parent
			, int type
		)
		{
			SqlCommand command = SqlCommandGenerator.GenerateCommand(
				connection
				, null
				, cid
				, name
				, parent
				, type
			);
			if( tran != null )
				command.Transaction = tran;
			
			command.ExecuteNonQuery();
		}

		/// <summary>
		/// Renames one tree node. name is declared at 100 here, against 120 in CampaignTreeInsert.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		[SqlCommandMethod(CommandType.StoredProcedure)]
		public static void CampaignTreeNameUpdate(
			[NonCommandParameter] SqlConnection connection
			, [NonCommandParameter] SqlTransaction tran
			, Guid cid
			, [SqlParameter(100)] string name
		)
		{
			SqlCommand command = SqlCommandGenerator.GenerateCommand(
				connection
				, null
				, cid
				, name
			);
			if( tran != null )
				command.Transaction = tran;
			
			command.ExecuteNonQuery();
		}

		/// <summary>
		/// Creates a relay campaign and returns its new campaign number through campaignNo.
		/// copyCampaignId is a SqlGuid, so it can carry SqlGuid.Null.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		[SqlCommandMethod(CommandType.StoredProcedure)]
		public static void CreateRelayCampaign(
			[NonCommandParameter] SqlConnection connection
			, [NonCommandParameter] SqlTransaction tran
			, Guid campaignId
			, Guid parentId
			, [SqlParameter(60)] string name
			, [SqlParameter(250)] string desc
			, SqlGuid copyCampaignId
			, out SqlInt32 campaignNo
		)
		{
			// The output slot must be assigned before it is passed on. The value read back from
			// @CampaignNo after execution replaces it.
			campaignNo = SqlInt32.Null;
			// The output is read back by name, so copyCampaignId and the other inputs can be
			// reordered together with the procedure without breaking this read.
			SqlCommand command = SqlCommandGenerator.GenerateCommand(
				connection
				, null
				, campaignId
				, parentId
				, name
				, desc
				, copyCampaignId
				, campaignNo
			);
			if( tran != null )
				command.Transaction = tran;
			
			command.ExecuteNonQuery();
			// Check campaignNo.IsNull before using campaignNo.Value, because Value on
			// SqlInt32.Null throws SqlNullValueException.
			campaignNo = (SqlInt32)command.Parameters["@CampaignNo"].Value;
		}

		/// <summary>
		/// Same arguments and output handling as CreateRelayCampaign. The campaign number comes
		/// back through campaignNo and is then used as the cno of per-campaign tables such as
		/// SendLog_{cno}.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		[SqlCommandMethod(CommandType.StoredProcedure)]
		public static void CreateSendCampaign(
			[NonCommandParameter] SqlConnection connection
			, [NonCommandParameter] SqlTransaction tran
			, Guid campaignId
			, Guid parentId
			, [SqlParameter(60)] string name
			, [SqlParameter(250)] string desc
			, SqlGuid copyCampaignId
			, out SqlInt32 campaignNo
		)
		{
			campaignNo = SqlInt32.Null;
			SqlCommand command = SqlCommandGenerator.GenerateCommand(
				connection
				, null
				, campaignId
				, parentId
				, name
				, desc
				, copyCampaignId
				, campaignNo
			);
			if( tran != null )
				command.Transaction = tran;
			
			command.ExecuteNonQuery();
			campaignNo = (SqlInt32)command.Parameters["@CampaignNo"].Value;
		}

		/// <summary>
		/// Same shape as CreateSendCampaign. Passing SqlGuid.Null for copyCampaignId sends a
		/// database NULL.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		[SqlCommandMethod(CommandType.StoredProcedure)]
		public static void CreateSecureCampaign(
			[NonCommandParameter] SqlConnection connection
			, [NonCommandParameter] SqlTransaction tran
			, Guid campaignId
			, Guid parentId
			, [SqlParameter(60)] string name
			, [SqlParameter(250)] string desc
			, SqlGuid copyCampaignId
			, out SqlInt32 campaignNo
		)
		{
			campaignNo = SqlInt32.Null;
			SqlCommand command = SqlCommandGenerator.GenerateCommand(
				connection
				, null
				, campaignId
				, parentId
				, name
				, desc
				, copyCampaignId
				, campaignNo
			);
			if( tran != null )
				command.Transaction = tran;
			
			command.ExecuteNonQuery();
			campaignNo = (SqlInt32)command.Parameters["@CampaignNo"].Value;
		}

		/// <summary>
		/// Takes the campaign number, not the Guid, because per-campaign tables are named with that
		/// number. For example, cno 7 corresponds to SendLog_7.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		[SqlCommandMethod(CommandType.StoredProcedure)]
		public static void CreateSendLogTable(
			[NonCommandParameter] SqlConnection connection
			, [NonCommandParameter] SqlTransaction tran
			, int cno
		)
		{
			SqlCommand command = SqlCommandGenerator.GenerateCommand(
				connection
				, null
				, cno
			);
			if( tran != null )
				command.Transaction = tran;
			
			command.ExecuteNonQuery();
		}

		/// <summary>
		/// Deletes one tree node by cid. The five-minute limit is set after the transaction is
		/// bound, and the order of those two steps does not matter.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		[SqlCommandMethod(CommandType.StoredProcedure)]
		public static void CampaignTreeDelete(
			[NonCommandParameter] SqlConnection connection
			, [NonCommandParameter] SqlTransaction tran
			, Guid cid
		)
		{
			SqlCommand command = SqlCommandGenerator.GenerateCommand(
				connection
				, null
				, cid
			);
			if( tran != null )
				command.Transaction = tran;
			
			// 300 seconds, because removing a tree node can take dependent rows with it.
			command.CommandTimeout = 300;
			command.ExecuteNonQuery();
		}
		
		/// <summary>
		/// Returns the test log of one campaign in a table named CampaignTestLog.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		[SqlCommandMethod(CommandType.StoredProcedure)]
		public static DataSet CampaignTestLogSelectById(
			[NonCommandParameter] SqlConnection connection
			, Guid cid
		)
		{
			SqlCommand command = SqlCommandGenerator.GenerateCommand(
				connection
				, null
				, cid
			);

			SqlDataAdapter da = new SqlDataAdapter(command);
			DataSet dataSet = new DataSet();
			da.Fill( dataSet, "CampaignTestLog" );
            
			return dataSet;
		}

		/// <summary>
		/// Returns all templates in a table named Template, the same name used by the owner and id
		/// lookups.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		[SqlCommandMethod(CommandType.StoredProcedure)]
		public static DataSet TemplateSelectAll(
			[NonCommandParameter] SqlConnection connection
		)
		{
			SqlCommand command = SqlCommandGenerator.GenerateCommand(
				connection
				, null
			);

			SqlDataAdapter da = new SqlDataAdapter(command);
			DataSet dataSet = new DataSet();
			da.Fill( dataSet, "Template" );
            
			return dataSet;
		}

		/// <summary>
		/// ownerId is declared at 60, the same size as in TemplateInsert.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		[SqlCommandMethod(CommandType.StoredProcedure)]
		public static DataSet TemplateSelectByOwnerId(
			[NonCommandParameter] SqlConnection connection
			, [SqlParameter(60)] string ownerId
		)
		{
			SqlCommand command = SqlCommandGenerator.GenerateCommand(
				connection
				, null
				, ownerId
			);

			SqlDataAdapter da = new SqlDataAdapter(command);
			DataSet dataSet = new DataSet();
			da.Fill( dataSet, "Template" );
            
			return dataSet;
		}

		/// <summary>
		/// Looks up one template by Guid. A missing template gives an empty Template table.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		[SqlCommandMethod(CommandType.StoredProcedure)]
		public static DataSet TemplateSelectById(
			[NonCommandParameter] SqlConnection connection
			, Guid templateId
		)
		{
			SqlCommand command = SqlCommandGenerator.GenerateCommand(
				connection
				, null
				, templateId
			);

			SqlDataAdapter da = new SqlDataAdapter(command);
			DataSet dataSet = new DataSet();
			da.Fill( dataSet, "Template" );
            
			return dataSet;
		}

		/// <summary>
		/// content has no length attribute. tpPublic is a plain int flag, like abPublic in
		/// AddrBookInsert.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		[SqlCommandMethod(CommandType.StoredProcedure)]
		public static int TemplateInsert(
			[NonCommandParameter] SqlConnection connection
			, [NonCommandParameter] SqlTransaction tran
			, Guid templateId
			, [SqlParameter(120)] string name
			, string content
			, [SqlParameter(60)] string ownerId
			, int tpPublic
		)
		{
			SqlCommand command = SqlCommandGenerator.GenerateCommand(
				connection
				, null
				, templateId
				, name
				, content
				, ownerId
				, tpPublic
			);
			if( tran != null )
				command.Transaction = tran;
			
			return command.ExecuteNonQuery();
		}

		/// <summary>
		/// Changes the name, content and public flag but not the owner. It returns the count
		/// reported by the procedure.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		[SqlCommandMethod(CommandType.StoredProcedure)]
		public static int TemplateUpdate(
			[NonCommandParameter] SqlConnection connection
			, [NonCommandParameter] SqlTransaction tran
			, Guid templateId
			, [SqlParameter(120)] string name
			, string content
			, int tpPublic
		)
		{
			SqlCommand command = SqlCommandGenerator.GenerateCommand(
				connection
				, null
				, templateId
				, name
				, content
				, tpPublic
			);
			if( tran != null )
				command.Transaction = tran;
			
			return command.ExecuteNonQuery();
		}

		/// <summary>
		/// Deletes one template with the five-minute timeout and returns nothing.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		[SqlCommandMethod(CommandType.StoredProcedure)]
		public static void TemplateDelete(
			[NonCommandParameter] SqlConnection connection
			, [NonCommandParameter] SqlTransaction tran
			, Guid templateId
		)
		{
			SqlCommand command = SqlCommandGenerator.GenerateCommand(
				connection
				, null
				, templateId
			);
			if( tran != null )
				command.Transaction = tran;
			
			command.CommandTimeout = 300;
			command.ExecuteNonQuery();
		}

		/// <summary>
		/// Returns all DKIM option rows in a table named DkimOption.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		[SqlCommandMethod(CommandType.StoredProcedure)]
		public static DataSet DkimOptionSelectAll(
			[NonCommandParameter] SqlConnection connection
		)
		{
			SqlCommand command = SqlCommandGenerator.GenerateCommand(
				connection
				, null
			);

			SqlDataAdapter da = new SqlDataAdapter(command);
			DataSet dataSet = new DataSet();
			da.Fill( dataSet, "DkimOption" );
            
			return dataSet;
		}

		/// <summary>
		/// Looks up one DKIM row by dkId. This is the id stored through SendOptionUpdate and
		/// SendOptionUpdateDkim.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		[SqlCommandMethod(CommandType.StoredProcedure)]
		public static DataSet DkimOptionSelectById(
			[NonCommandParameter] SqlConnection connection
			, Guid dkId
		)
		{
			SqlCommand command = SqlCommandGenerator.GenerateCommand(
				connection
				, null
				, dkId
			);

			SqlDataAdapter da = new SqlDataAdapter(command);
			DataSet dataSet = new DataSet();
			da.Fill( dataSet, "DkimOption" );
            
			return dataSet;
		}

		/// <summary>
		/// The keys are SqlString, so SqlString.Null can be sent for either key. domain and
		/// selector are declared at 100.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		[SqlCommandMethod(CommandType.StoredProcedure)]
		public static int DkimOptionInsert(
			[NonCommandParameter] SqlConnection connection
			, [NonCommandParameter] SqlTransaction tran
			, Guid dkId
			, [SqlParameter(100)] string domain
			, [SqlParameter(100)] string selector
			, SqlString privateKey
			, SqlString publicKey
		)
		{
			SqlCommand command = SqlCommandGenerator.GenerateCommand(
				connection
				, null
				, dkId
				, domain
				, selector
				, privateKey
				, publicKey
			);
			if( tran != null )
				command.Transaction = tran;
			
			return command.ExecuteNonQuery();
		}

		/// <summary>
		/// Updates the selector and both keys but not the domain, which is set only at insert.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		[SqlCommandMethod(CommandType.StoredProcedure)]
		public static int DkimOptionUpdate(
			[NonCommandParameter] SqlConnection connection
			, [NonCommandParameter] SqlTransaction tran
			, Guid dkId
			, [SqlParameter(100)] string selector
			, SqlString privateKey
			, SqlString publicKey
		)
		{
			SqlCommand command = SqlCommandGenerator.GenerateCommand(
				connection
				, null
				, dkId
				, selector
				, privateKey
				, publicKey
			);
			if( tran != null )
				command.Transaction = tran;
			
			return command.ExecuteNonQuery();
		}

		/// <summary>
		/// Unlike the other deletes in this class, this keeps the default 30-second timeout.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		[SqlCommandMethod(CommandType.StoredProcedure)]
		public static void DkimOptionDelete(
			[NonCommandParameter] SqlConnection connection
			, [NonCommandParameter] SqlTransaction tran
			, Guid dkId
		)
		{
			SqlCommand command = SqlCommandGenerator.GenerateCommand(
				connection
				, null
				, dkId
			);
			if( tran != null )
				command.Transaction = tran;
			
			command.ExecuteNonQuery();
		}
		
		/// <summary>
		/// Queues a named command with two string arguments of up to 200 each. The command is bound
		/// to transaction only when one is given.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		[SqlCommandMethod(CommandType.StoredProcedure)]
		public static void CommandQueueInsert(
			[NonCommandParameter] SqlConnection connection
			, [NonCommandParameter] SqlTransaction transaction
			, [SqlParameter(40)] string cmdName
			, [SqlParameter(200)] string cmdParam1
			, [SqlParameter(200)] string cmdParam2
		)
		{
			SqlCommand command = SqlCommandGenerator.GenerateCommand(
				connection
				, null
				, cmdName
				, cmdParam1
				, cmdParam2
			);
			if( transaction != null ) command.Transaction = transaction;

			command.ExecuteNonQuery();
		}

		/// <summary>
		/// Error categories for sends. The value 3 (Smtp) is the sld_errtype used by the SMTP error
		/// queries above.
		/// </summary>
		public enum SmtpsErrType : int
		{
			/// <summary>
			/// None and ERR_SUCCESS share the value 0, so they compare equal. ToString on 0 may
			/// return either name, because .NET does not define which duplicate it picks.
			/// </summary>
			None = 0,
			ERR_SUCCESS = 0,
			Dns = 1,
			Tcp = 2,
			/// <summary>
			/// This is the value 3 that the SMTP error queries compare sld_errtype against.
			/// </summary>
			Smtp = 3,
			System = 4
		}

		/// <summary>
		/// Send service states, stored as int.
		/// </summary>
		public enum SendSvcStatus : int
		{
			/// <summary>
			/// Wait is 0, so a new or unset SendSvcStatus value reads as Wait.
			/// </summary>
			Wait = 0,
			Start = 1,
			Stop = 2,
			Complete = 3
		}

		/// <summary>
		/// No member has the value 0, so default(RelaySvcStatus) prints as "0" instead of a name.
		/// </summary>
		public enum RelaySvcStatus : int
		{
			Start = 1,
			Stop = 2
		}

		/// <summary>
		/// Bit flags that are stored combined in one int, so each value must stay a single distinct
		/// bit.
		/// </summary>
		[Flags]
		public enum SendOptionFlag : int
		{
			/// <summary>
			/// Values combine with |. For example, UseOutbound | SaveSendLog = 0x0011, and ToString
			/// on it gives "UseOutbound, SaveSendLog" because of the Flags attribute.
			/// </summary>
			UseOutbound = 0x0001,
			UseConnLimit = 0x0002,
			UseTimeout = 0x0004,
			UseSchedule = 0x0008,
			SaveSendLog = 0x0010,
			UseMultiSend = 0x0020,
			/// <summary>
			/// Sending with a DKIM signature also needs a DkimOption row, which is linked through
			/// dkimId in SendOptionUpdate and SendOptionUpdateDkim.
			/// </summary>
			UseDkim = 0x0080,		// DKIM 서명
			/// <summary>
			/// 0x0100 sits above the DKIM bit, so SendOptionUpdateSetFlag and
			/// SendOptionUpdateUnSetFlag can set and clear it without touching the lower bits.
			/// </summary>
			SuccessCreateMsg = 0x0100
		}
	}
}
