/*
 * Maps the console's shared-resource operations onto stored procedures, with each command built by
 * SqlCommandGenerator from the method's own arguments. Selects return the DataSet from Fill,
 * inserts return the new row's Guid from ExecuteScalar, and updates and deletes run
 * ExecuteNonQuery. Methods with a SqlTransaction attach it only when it is not null, so a caller
 * can insert a resource and then grant access with the returned id inside one transaction. The
 * resource and holiday deletes, the holiday insert and every read take no transaction. The enums
 * supply the int type, flag and access values passed in.
 */
using System;
using System.Data;
using System.Data.SqlClient;
using System.Runtime.CompilerServices;
using TORVINIA.Mailer.StgBase;

namespace TORVINIA.MailCarrier.StgBase
{
	/// <summary>
	/// A domain's shared resources as the console manages them: mailboxes, address books,
	/// calendars and their holidays, fileboxes and boards, and who may use them: access groups
	/// (McResourceAccessGroup) beside users (McResourceDomainUser). Deleting a resource removes
	/// its access rows and what it holds.
	/// </summary>
	public partial class Mcsp
	{
		/// <summary>mb_type of a domain's shared mailbox.</summary>
		public enum DeliveryType
		{
			/// <summary>
			/// Passed as mbType to McRsMailboxInsert. This is the same 2 that marks a domain's
			/// shared resource, where 1 marks a user's own.
			/// </summary>
			SharedMbox = 2,
		}

		/// <summary>The access an owner added to a shared mailbox gets first (McRes.MailboxAccessFlag bits).</summary>
		public enum DefaultMailboxAcl
		{
			/// <summary>
			/// Bit 1 alone; a caller wanting more access ORs further bits into the accessFlag it
			/// passes to McResourceDomainUserInsert.
			/// </summary>
			User = 1,
		}

		/// <summary>ab_flag.</summary>
		[Flags]
		public enum RsAddressBookFlag
		{
			/// <summary>
			/// None (0) leaves every bit clear. Test SyncLdap with (abFlag &amp; 1) != 0 rather
			/// than abFlag == 1, so the test still holds if more bits are ORed into the int.
			/// </summary>
			None = 0,
			SyncLdap = 1,
		}

		/// <summary>b_flag: PUSH sends subscribers a notice of each new post.</summary>
		public enum BoardFlag
		{
			/// <summary>
			/// This enum is not [Flags]: the whole value goes as flag to the board inserts and
			/// updates, so it is one value, 0 or 1, rather than bits.
			/// </summary>
			NORMAL = 0,
			PUSH = 1,
		}

		/// <summary>b_rsType of a domain's shared board.</summary>
		public enum RsType
		{
			/// <summary>
			/// Passed as rsType to McRsBoardInsert and McRsBoardInsert2; neither board update sends
			/// an rsType.
			/// </summary>
			BOARD = 2,
		}

		/// <summary>c_type of a domain's shared calendar.</summary>
		public enum CalendarType
		{
			/// <summary>
			/// Passed as cType to McRsCalendarInsert; neither calendar update sends a type.
			/// </summary>
			Shared = 2,
		}

		/// <summary>Access to a calendar (McRes.CalendarAccessFlag bits): view, write, delete.</summary>
		[Flags]
		public enum CalendarAccessFlag
		{
			/// <summary>
			/// View alone: a flag of 1 lacks bits 2 and 4, the write and delete bits that make up
			/// the rest of 7.
			/// </summary>
			FA_VIEW = 1,
			/// <summary>
			/// 7 = 1 | 2 | 4, so (flag &amp; FA_ALL) == FA_ALL is true only when view, write and
			/// delete are all set. A flag of 3 fails this test because bit 4 is clear.
			/// </summary>
			FA_ALL = 7,
		}

		/// <summary>
		/// ownerId is the same id the insert methods took as ownerId, so this lists what was added
		/// for that owner under the McRsMailbox table.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		[SqlCommandMethod(CommandType.StoredProcedure)]
		public static DataSet McRsMailboxSelectByOwner(
			[NonCommandParameter] SqlConnection connection
			, Guid ownerId
		)
		{
			SqlCommand command = SqlCommandGenerator.GenerateCommand(
				connection
				, null
				, ownerId
			);
			return Fill(command, "McRsMailbox");
		}

		/// <summary>
		/// Uses the same McRsMailbox table name as the owner query, so one reader of the DataSet
		/// serves both results.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		[SqlCommandMethod(CommandType.StoredProcedure)]
		public static DataSet McRsMailboxSelectById(
			[NonCommandParameter] SqlConnection connection
			, Guid mbId
		)
		{
			SqlCommand command = SqlCommandGenerator.GenerateCommand(
				connection
				, null
				, mbId
			);
			return Fill(command, "McRsMailbox");
		}

		/// <summary>
		/// Sends name, desc and mbOrder every time and never an mbType, so this call does not
		/// change a mailbox's type.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		[SqlCommandMethod(CommandType.StoredProcedure)]
		public static void McRsMailboxUpdate(
			[NonCommandParameter] SqlConnection connection
			, [NonCommandParameter] SqlTransaction tran
			, Guid mbId
			, [SqlParameter(64)] string name
			, [SqlParameter(256)] string desc
			, int mbOrder
		)
		{
			SqlCommand command = SqlCommandGenerator.GenerateCommand(
				connection
				, null
				, mbId
				, name
				, desc
				, mbOrder
			);
			// With tran null the command runs in autocommit. SqlClient refuses it if the
			// connection has a pending local transaction, so a caller inside one must pass it
			// here.
			if( tran != null )
				command.Transaction = tran;

			command.ExecuteNonQuery();
		}

		/// <summary>
		/// Runs without a transaction and commits on its own. It cannot be rolled back with a
		/// caller's other writes, and SqlClient throws if the connection has a pending local
		/// transaction.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		[SqlCommandMethod(CommandType.StoredProcedure)]
		public static void McRsMailboxDelete(
			[NonCommandParameter] SqlConnection connection
			, Guid mbId
		)
		{
			SqlCommand command = SqlCommandGenerator.GenerateCommand(
				connection
				, null
				, mbId
			);
			command.ExecuteNonQuery();
		}

		/// <summary>A user's access to a resource: the user's own flags with those of the user's access groups.</summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		[SqlCommandMethod(CommandType.StoredProcedure)]
		public static void McspGetAccessFlag(
			[NonCommandParameter] SqlConnection connection
			, Guid duId
			, Guid resourceId
			, out int accessFlag
		)
		{
			SqlCommand command = SqlCommandGenerator.GenerateCommand(
				connection
				, null
				, duId
				, resourceId
				, null
			);
			command.ExecuteNonQuery();
			// The output is read only after ExecuteNonQuery returns, when the procedure has set
			// it. A NULL output comes back as DBNull.Value, and the (int) cast then throws
			// InvalidCastException.
			accessFlag = (int)command.Parameters["@accessFlag"].Value;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		[SqlCommandMethod(CommandType.StoredProcedure)]
		public static DataSet McRsAddressBookSelectByOwner(
			[NonCommandParameter] SqlConnection connection
			, Guid ownerId
		)
		{
			SqlCommand command = SqlCommandGenerator.GenerateCommand(
				connection
				, null
				, ownerId
			);
			return Fill(command, "McRsAddressBook");
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		[SqlCommandMethod(CommandType.StoredProcedure)]
		public static DataSet McRsAddressBookSelectById(
			[NonCommandParameter] SqlConnection connection
			, Guid abId
		)
		{
			SqlCommand command = SqlCommandGenerator.GenerateCommand(
				connection
				, null
				, abId
			);
			return Fill(command, "McRsAddressBook");
		}

		/// <summary>Adds an address book with its flag (RsAddressBookFlag) and returns its id.</summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		[SqlCommandMethod(CommandType.StoredProcedure)]
		public static Guid McRsAddressBookInsert(
			[NonCommandParameter] SqlConnection connection
			, [NonCommandParameter] SqlTransaction tran
			, Guid ownerId
			, [SqlParameter(64)] string name
			, [SqlParameter(256)] string desc
			, int abType
			, int abFlag
		)
		{
			// abFlag takes RsAddressBookFlag values: 0 for None, 1 for SyncLdap.
			SqlCommand command = SqlCommandGenerator.GenerateCommand(
				connection
				, null
				, ownerId
				, name
				, desc
				, abType
				, abFlag
			);
			if( tran != null )
				command.Transaction = tran;

			// ExecuteScalar gives the first column of the first row. If the procedure returns no
			// row, the result is null and unboxing it to Guid throws NullReferenceException; a
			// DBNull result throws InvalidCastException.
			return (Guid)command.ExecuteScalar();
		}

		/// <summary>Adds an address book with its flag and display order and returns its id.</summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		[SqlCommandMethod(CommandType.StoredProcedure)]
		public static Guid McRsAddressBookInsert(
			[NonCommandParameter] SqlConnection connection
			, [NonCommandParameter] SqlTransaction tran
			, Guid ownerId
			, [SqlParameter(64)] string name
			, [SqlParameter(256)] string desc
			, int abType
			, int abFlag
			, int abOrder
		)
		{
			// Same as the seven-argument overload plus abOrder, so the choice of overload decides
			// whether a display order is sent at all.
			SqlCommand command = SqlCommandGenerator.GenerateCommand(
				connection
				, null
				, ownerId
				, name
				, desc
				, abType
				, abFlag
				, abOrder
			);
			if( tran != null )
				command.Transaction = tran;

			return (Guid)command.ExecuteScalar();
		}

		/// <summary>
		/// The three update overloads are picked by argument count: no int after desc selects this
		/// one, one int selects the abFlag version, and two ints select the one that also sends
		/// abOrder.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		[SqlCommandMethod(CommandType.StoredProcedure)]
		public static void McRsAddressBookUpdate(
			[NonCommandParameter] SqlConnection connection
			, [NonCommandParameter] SqlTransaction tran
			, Guid abId
			, [SqlParameter(64)] string name
			, [SqlParameter(256)] string desc
		)
		{
			SqlCommand command = SqlCommandGenerator.GenerateCommand(
				connection
				, null
				, abId
				, name
				, desc
			);
			if( tran != null )
				command.Transaction = tran;

			command.ExecuteNonQuery();
		}

		/// <summary>
		/// Sends abFlag but not abOrder; for example, abFlag 1 sets SyncLdap while no order value
		/// goes with it.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		[SqlCommandMethod(CommandType.StoredProcedure)]
		public static void McRsAddressBookUpdate(
			[NonCommandParameter] SqlConnection connection
			, [NonCommandParameter] SqlTransaction tran
			, Guid abId
			, [SqlParameter(64)] string name
			, [SqlParameter(256)] string desc
			, int abFlag
		)
		{
			SqlCommand command = SqlCommandGenerator.GenerateCommand(
				connection
				, null
				, abId
				, name
				, desc
				, abFlag
			);
			if( tran != null )
				command.Transaction = tran;

			command.ExecuteNonQuery();
		}

		/// <summary>
		/// The widest overload, sending flag and order together; abOrder is the same display order
		/// that the eight-argument insert takes.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		[SqlCommandMethod(CommandType.StoredProcedure)]
		public static void McRsAddressBookUpdate(
			[NonCommandParameter] SqlConnection connection
			, [NonCommandParameter] SqlTransaction tran
			, Guid abId
			, [SqlParameter(64)] string name
			, [SqlParameter(256)] string desc
			, int abFlag
			, int abOrder
		)
		{
			SqlCommand command = SqlCommandGenerator.GenerateCommand(
				connection
				, null
				, abId
				, name
				, desc
				, abFlag
				, abOrder
			);
			if( tran != null )
				command.Transaction = tran;

			command.ExecuteNonQuery();
		}

		/// <summary>
		/// Like the other resource deletes here, this runs without a transaction and commits alone.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		[SqlCommandMethod(CommandType.StoredProcedure)]
		public static void McRsAddressBookDelete(
			[NonCommandParameter] SqlConnection connection
			, Guid abId
		)
		{
			SqlCommand command = SqlCommandGenerator.GenerateCommand(
				connection
				, null
				, abId
			);
			command.ExecuteNonQuery();
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		[SqlCommandMethod(CommandType.StoredProcedure)]
		public static DataSet McRsCalendarSelectByOwner(
			[NonCommandParameter] SqlConnection connection
			, Guid ownerId
		)
		{
			SqlCommand command = SqlCommandGenerator.GenerateCommand(
				connection
				, null
				, ownerId
			);
			return Fill(command, "McRsCalendar");
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		[SqlCommandMethod(CommandType.StoredProcedure)]
		public static DataSet McRsCalendarSelectById(
			[NonCommandParameter] SqlConnection connection
			, Guid id
		)
		{
			SqlCommand command = SqlCommandGenerator.GenerateCommand(
				connection
				, null
				, id
			);
			return Fill(command, "McRsCalendar");
		}

		/// <summary>Adds a calendar with its display order and returns its id.</summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		[SqlCommandMethod(CommandType.StoredProcedure)]
		public static Guid McRsCalendarInsert(
			[NonCommandParameter] SqlConnection connection
			, [NonCommandParameter] SqlTransaction tran
			, Guid ownerId
			, [SqlParameter(64)] string name
			, [SqlParameter(256)] string desc
			, int cType
			, int cOrder
		)
		{
			// cType takes a CalendarType value, 2 for Shared. The shorter McRsCalendarInsert
			// overload in this class sends no cOrder.
			SqlCommand command = SqlCommandGenerator.GenerateCommand(
				connection
				, null
				, ownerId
				, name
				, desc
				, cType
				, cOrder
			);
			if( tran != null )
				command.Transaction = tran;

			return (Guid)command.ExecuteScalar();
		}

		/// <summary>
		/// The two calendar updates differ only by cOrder: one int after desc selects the cOrder
		/// version, and none selects this one.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		[SqlCommandMethod(CommandType.StoredProcedure)]
		public static void McRsCalendarUpdate(
			[NonCommandParameter] SqlConnection connection
			, [NonCommandParameter] SqlTransaction tran
			, Guid cId
			, [SqlParameter(64)] string name
			, [SqlParameter(256)] string desc
		)
		{
			SqlCommand command = SqlCommandGenerator.GenerateCommand(
				connection
				, null
				, cId
				, name
				, desc
			);
			if( tran != null )
				command.Transaction = tran;

			command.ExecuteNonQuery();
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		[SqlCommandMethod(CommandType.StoredProcedure)]
		public static void McRsCalendarUpdate(
			[NonCommandParameter] SqlConnection connection
			, [NonCommandParameter] SqlTransaction tran
			, Guid cId
			, [SqlParameter(64)] string name
			, [SqlParameter(256)] string desc
			, int cOrder
		)
		{
			SqlCommand command = SqlCommandGenerator.GenerateCommand(
				connection
				, null
				, cId
				, name
				, desc
				, cOrder
			);
			if( tran != null )
				command.Transaction = tran;

			command.ExecuteNonQuery();
		}

		/// <summary>
		/// cId is the id of a row read through McRsCalendarSelectByOwner or McRsCalendarSelectById.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		[SqlCommandMethod(CommandType.StoredProcedure)]
		public static void McRsCalendarDelete(
			[NonCommandParameter] SqlConnection connection
			, Guid cId
		)
		{
			SqlCommand command = SqlCommandGenerator.GenerateCommand(
				connection
				, null
				, cId
			);
			command.ExecuteNonQuery();
		}

		/// <summary>A domain's holidays of one culture (McHoliday).</summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		[SqlCommandMethod(CommandType.StoredProcedure)]
		public static DataSet McHolidaySelectByCulture(
			[NonCommandParameter] SqlConnection connection
			, Guid dmId
			, [SqlParameter(16)] string culture
		)
		{
			// culture holds up to 16 characters and is sent with dmId, so it has to match the
			// string McHolidayInsert stored for the rows to be read back.
			SqlCommand command = SqlCommandGenerator.GenerateCommand(
				connection
				, null
				, dmId
				, culture
			);
			return Fill(command, "McHoliday");
		}

		/// <summary>hType 1: every year on month/day (lunar 1: of the lunar calendar); 2: on that year only.</summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		[SqlCommandMethod(CommandType.StoredProcedure)]
		public static void McHolidayInsert(
			[NonCommandParameter] SqlConnection connection
			, Guid dmId
			, int hType
			, int year
			, int month
			, int day
			, [SqlParameter(128)] string name
			, int lunar
			, int dayoff
			, [SqlParameter(16)] string culture
		)
		{
			// No transaction: each holiday insert commits alone, so if a caller adds several
			// holidays and fails partway, the earlier ones stay in place.
			SqlCommand command = SqlCommandGenerator.GenerateCommand(
				connection
				, null
				, dmId
				, hType
				, year
				, month
				, day
				, name
				, lunar
				, dayoff
				, culture
			);
			command.ExecuteNonQuery();
		}

		/// <summary>
		/// Only hId is sent, so the id comes from a row read through McHolidaySelectByCulture.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		[SqlCommandMethod(CommandType.StoredProcedure)]
		public static void McHolidayDelete(
			[NonCommandParameter] SqlConnection connection
			, Guid hId
		)
		{
			SqlCommand command = SqlCommandGenerator.GenerateCommand(
				connection
				, null
				, hId
			);
			command.ExecuteNonQuery();
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		[SqlCommandMethod(CommandType.StoredProcedure)]
		public static DataSet McRsFileboxSelectByOwner(
			[NonCommandParameter] SqlConnection connection
			, Guid ownerId
		)
		{
			SqlCommand command = SqlCommandGenerator.GenerateCommand(
				connection
				, null
				, ownerId
			);
			return Fill(command, "McRsFileBox");
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		[SqlCommandMethod(CommandType.StoredProcedure)]
		public static void McRsFileboxDelete(
			[NonCommandParameter] SqlConnection connection
			, Guid fbId
		)
		{
			SqlCommand command = SqlCommandGenerator.GenerateCommand(
				connection
				, null
				, fbId
			);
			command.ExecuteNonQuery();
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		[SqlCommandMethod(CommandType.StoredProcedure)]
		public static DataSet McRsBoardSelectByOwner(
			[NonCommandParameter] SqlConnection connection
			, Guid ownerId
		)
		{
			SqlCommand command = SqlCommandGenerator.GenerateCommand(
				connection
				, null
				, ownerId
			);
			return Fill(command, "McRsBoard");
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		[SqlCommandMethod(CommandType.StoredProcedure)]
		public static DataSet McRsBoardSelectById(
			[NonCommandParameter] SqlConnection connection
			, Guid bId
		)
		{
			SqlCommand command = SqlCommandGenerator.GenerateCommand(
				connection
				, null
				, bId
			);
			return Fill(command, "McRsBoard");
		}

		/// <summary>Adds a board and returns its id.</summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		[SqlCommandMethod(CommandType.StoredProcedure)]
		public static Guid McRsBoardInsert(
			[NonCommandParameter] SqlConnection connection
			, [NonCommandParameter] SqlTransaction tran
			, Guid ownerId
			, [SqlParameter(64)] string name
			, [SqlParameter(256)] string desc
			, int rsType
			, int boardType
			, int flag
			, int order
		)
		{
			// rsType takes RsType (2 for BOARD) and flag takes BoardFlag (0 NORMAL, 1 PUSH);
			// boardType and order are sent as given.
			SqlCommand command = SqlCommandGenerator.GenerateCommand(
				connection
				, null
				, ownerId
				, name
				, desc
				, rsType
				, boardType
				, flag
				, order
			);
			if( tran != null )
				command.Transaction = tran;

			return (Guid)command.ExecuteScalar();
		}

		/// <summary>Adds a board kept in a folder of its own name and returns its id.</summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		[SqlCommandMethod(CommandType.StoredProcedure)]
		public static Guid McRsBoardInsert2(
			[NonCommandParameter] SqlConnection connection
			, [NonCommandParameter] SqlTransaction tran
			, Guid ownerId
			, [SqlParameter(64)] string folderName
			, [SqlParameter(64)] string name
			, [SqlParameter(256)] string desc
			, int rsType
			, int boardType
			, int flag
			, int order
		)
		{
			// Same as McRsBoardInsert, with folderName (up to 64 characters) sent before name.
			SqlCommand command = SqlCommandGenerator.GenerateCommand(
				connection
				, null
				, ownerId
				, folderName
				, name
				, desc
				, rsType
				, boardType
				, flag
				, order
			);
			if( tran != null )
				command.Transaction = tran;

			return (Guid)command.ExecuteScalar();
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		[SqlCommandMethod(CommandType.StoredProcedure)]
		public static void McRsBoardUpdate(
			[NonCommandParameter] SqlConnection connection
			, [NonCommandParameter] SqlTransaction tran
			, Guid bId
			, [SqlParameter(64)] string name
			, [SqlParameter(256)] string desc
			, int flag
			, int order
		)
		{
			// Sends flag and order but neither rsType nor boardType, so this call cannot change a
			// board's type. McRsBoardUpdate2 adds folderName to the same values.
			SqlCommand command = SqlCommandGenerator.GenerateCommand(
				connection
				, null
				, bId
				, name
				, desc
				, flag
				, order
			);
			if( tran != null )
				command.Transaction = tran;

			command.ExecuteNonQuery();
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		[SqlCommandMethod(CommandType.StoredProcedure)]
		public static void McRsBoardUpdate2(
			[NonCommandParameter] SqlConnection connection
			, [NonCommandParameter] SqlTransaction tran
			, Guid bId
			, [SqlParameter(64)] string folderName
			, [SqlParameter(64)] string name
			, [SqlParameter(256)] string desc
			, int flag
			, int order
		)
		{
			SqlCommand command = SqlCommandGenerator.GenerateCommand(
				connection
				, null
				, bId
				, folderName
				, name
				, desc
				, flag
				, order
			);
			if( tran != null )
				command.Transaction = tran;

			command.ExecuteNonQuery();
		}

		/// <summary>
		/// Unlike McBoardSubscribeDelete, the board delete takes no transaction and commits on its
		/// own.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		[SqlCommandMethod(CommandType.StoredProcedure)]
		public static void McRsBoardDelete(
			[NonCommandParameter] SqlConnection connection
			, Guid bId
		)
		{
			SqlCommand command = SqlCommandGenerator.GenerateCommand(
				connection
				, null
				, bId
			);
			command.ExecuteNonQuery();
		}

		/// <summary>The users subscribed to a board's new posts (McBoardSubscribe).</summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		[SqlCommandMethod(CommandType.StoredProcedure)]
		public static DataSet McBoardSubscribeSelectByBoard(
			[NonCommandParameter] SqlConnection connection
			, Guid bId
		)
		{
			SqlCommand command = SqlCommandGenerator.GenerateCommand(
				connection
				, null
				, bId
			);
			return Fill(command, "McBoardSubscribe");
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		[SqlCommandMethod(CommandType.StoredProcedure)]
		public static void McBoardSubscribeDelete(
			[NonCommandParameter] SqlConnection connection
			, [NonCommandParameter] SqlTransaction tran
			, Guid bId
			, Guid duId
		)
		{
			// Removes one user's subscription, identified by the pair bId and duId. The tran lets
			// this delete join the caller's other writes.
			SqlCommand command = SqlCommandGenerator.GenerateCommand(
				connection
				, null
				, bId
				, duId
			);
			if( tran != null )
				command.Transaction = tran;

			command.ExecuteNonQuery();
		}
	}
}
