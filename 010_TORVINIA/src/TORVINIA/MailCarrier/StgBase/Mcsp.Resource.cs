using System;
using System.Data;
using System.Data.SqlClient;
using System.Runtime.CompilerServices;
using TORVINIA.Mailer.StgBase;

namespace TORVINIA.MailCarrier.StgBase
{
	/// <summary>
	/// A user's or a domain's resources: mailboxes (McRsMailbox), address books (McRsAddressBook),
	/// fileboxes (McRsFileBox) and calendars (McRsCalendar), and a user's access to a resource
	/// (McResourceDomainUser). The resource type argument is 1 for a user's own resource and 2
	/// for a domain's shared one.
	/// </summary>
	public partial class Mcsp
	{
		/// <summary>The five system mailboxes every user gets; the value is the mailbox's order.</summary>
		public enum MailboxType
		{
			Inbox = 1,
			Sent = 2,
			Draft = 3,
			Spam = 4,
			Trash = 5,
		}

		/// <summary>A user's access to a resource (accessFlag).</summary>
		public enum ResCtlPermission
		{
			FullControl = 0xfffffff,
		}

		/// <summary>fb_permFlag.</summary>
		[Flags]
		public enum FileboxPermFlag
		{
			None = 0,
		}

		/// <summary>Adds a mailbox and returns its id.</summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		[SqlCommandMethod(CommandType.StoredProcedure)]
		public static Guid McRsMailboxInsert(
			[NonCommandParameter] SqlConnection connection
			, [NonCommandParameter] SqlTransaction tran
			, Guid ownerId
			, [SqlParameter(64)] string name
			, [SqlParameter(256)] string desc
			, int mbType
			, int mbOrder
		)
		{
			SqlCommand command = SqlCommandGenerator.GenerateCommand(
				connection
				, null
				, ownerId
				, name
				, desc
				, mbType
				, mbOrder
			);
			if( tran != null )
				command.Transaction = tran;

			return (Guid)command.ExecuteScalar();
		}

		/// <summary>Adds an address book and returns its id.</summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		[SqlCommandMethod(CommandType.StoredProcedure)]
		public static Guid McRsAddressBookInsert(
			[NonCommandParameter] SqlConnection connection
			, [NonCommandParameter] SqlTransaction tran
			, Guid ownerId
			, [SqlParameter(64)] string name
			, [SqlParameter(256)] string desc
			, int abType
		)
		{
			SqlCommand command = SqlCommandGenerator.GenerateCommand(
				connection
				, null
				, ownerId
				, name
				, desc
				, abType
			);
			if( tran != null )
				command.Transaction = tran;

			return (Guid)command.ExecuteScalar();
		}

		/// <summary>Adds a filebox and returns its id. A permitted size of -1 means no limit.</summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		[SqlCommandMethod(CommandType.StoredProcedure)]
		public static Guid McRsFileboxInsert(
			[NonCommandParameter] SqlConnection connection
			, [NonCommandParameter] SqlTransaction tran
			, Guid ownerId
			, [SqlParameter(64)] string name
			, [SqlParameter(256)] string desc
			, int fbType
			, long permitSize
			, int fbOrder
			, [SqlParameter(64)] string fbPassword
			, int permFlag
		)
		{
			SqlCommand command = SqlCommandGenerator.GenerateCommand(
				connection
				, null
				, ownerId
				, name
				, desc
				, fbType
				, permitSize
				, fbOrder
				, fbPassword
				, permFlag
			);
			if( tran != null )
				command.Transaction = tran;

			return (Guid)command.ExecuteScalar();
		}

		/// <summary>Adds a calendar and returns its id.</summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		[SqlCommandMethod(CommandType.StoredProcedure)]
		public static Guid McRsCalendarInsert(
			[NonCommandParameter] SqlConnection connection
			, [NonCommandParameter] SqlTransaction tran
			, Guid ownerId
			, [SqlParameter(64)] string name
			, [SqlParameter(256)] string desc
			, int cType
		)
		{
			SqlCommand command = SqlCommandGenerator.GenerateCommand(
				connection
				, null
				, ownerId
				, name
				, desc
				, cType
			);
			if( tran != null )
				command.Transaction = tran;

			return (Guid)command.ExecuteScalar();
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		[SqlCommandMethod(CommandType.StoredProcedure)]
		public static void McResourceDomainUserInsert(
			[NonCommandParameter] SqlConnection connection
			, [NonCommandParameter] SqlTransaction tran
			, Guid duId
			, Guid resourceId
			, int accessFlag
		)
		{
			SqlCommand command = SqlCommandGenerator.GenerateCommand(
				connection
				, null
				, duId
				, resourceId
				, accessFlag
			);
			if( tran != null )
				command.Transaction = tran;

			command.ExecuteNonQuery();
		}

		/// <summary>The mailboxes a user has access to: resourceId, accessFlag and the mb_ columns.</summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		[SqlCommandMethod(CommandType.StoredProcedure)]
		public static DataSet McRsMailboxSelectByUser(
			[NonCommandParameter] SqlConnection connection
			, Guid duId
		)
		{
			SqlCommand command = SqlCommandGenerator.GenerateCommand(
				connection
				, null
				, duId
			);
			return Fill(command, "McRsMailbox");
		}
	}
}
