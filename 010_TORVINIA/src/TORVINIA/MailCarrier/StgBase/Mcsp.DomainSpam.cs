/*
 * Reads and writes a domain's spam settings in four stored-procedure groups: the settings row, the
 * excepted IP addresses, the excepted domains, and the spam summary mail. The update methods for
 * the settings row and for the summary mail take no transaction. The except lists add and delete
 * one entry per call, matched by the domain's id and the address or domain name.
 */
using System;
using System.Data;
using System.Data.SqlClient;
using System.Runtime.CompilerServices;
using TORVINIA.Mailer.StgBase;

namespace TORVINIA.MailCarrier.StgBase
{
	/// <summary>
	/// A domain's spam settings and message filters (McDomainSpam, one row a domain, dms_flag
	/// holding SpamFilterFlag and MqCv.MsgFilterFlag bits), the IP addresses and domains kept out
	/// of its spam checks, and the spam summary mail sent to its users (McDomainSpamNotify).
	/// </summary>
	public partial class Mcsp
	{
		/// <summary>The spam checks of a domain (dms_flag).</summary>
		[Flags]
		public enum SpamFilterFlag
		{
			/// <summary>
			/// Each check is its own bit, so dms_flag combines them: RcptToValid with SpfMail is
			/// 0x1 | 0x4 = 5.
			/// </summary>
			RcptToValid = 0x1,
			IPReverse = 0x2,
			SpfMail = 0x4,
			SpamOutBound = 0x8,
			SenderPolicy = 0x10,
			ContactCheck = 0x20,
			ScriptFilter = 0x40,
			PeAttFilter = 0x80,
			/// <summary>
			/// The MqCv.MsgFilterFlag bits share dms_flag with these nine, so a new check needs a
			/// bit that neither enum uses yet.
			/// </summary>
			VbaFilter = 0x100,
		}

		/// <summary>The domain's row; a domain that has none reads as all off.</summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		[SqlCommandMethod(CommandType.StoredProcedure)]
		public static DataSet McDomainSpamSelectById(
			[NonCommandParameter] SqlConnection connection
			, Guid dmId
		)
		{
			SqlCommand command = SqlCommandGenerator.GenerateCommand(
				connection
				, null
				, dmId
			);
			return Fill(command, "McDomainSpam");
		}

		/// <summary>rbls: "name,T;" (on) or "name,F;" each; the filters: "word;" each.</summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		[SqlCommandMethod(CommandType.StoredProcedure)]
		public static void McDomainSpamUpdate(
			[NonCommandParameter] SqlConnection connection
			, Guid dmId
			, int flag
			, int maxRcpt
			, string rbls
			, int maxMailSize
			, string fromFilter
			, string subjectFilter
			, string bodyFilter
			, string attachFilter
			, string blockDomains
		)
		{
			// rbls of "a,T;b,F;" turns list a on and list b off. A fromFilter of "x;y;" holds the
			// two words x and y.
			SqlCommand command = SqlCommandGenerator.GenerateCommand(
				connection
				, null
				, dmId
				, flag
				, maxRcpt
				, rbls
				, maxMailSize
				, fromFilter
				, subjectFilter
				, bodyFilter
				, attachFilter
				, blockDomains
			);
			// With no tran parameter, this command can only run on a connection that has no local
			// transaction open, because SqlClient refuses a command left outside the open one.
			command.ExecuteNonQuery();
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		[SqlCommandMethod(CommandType.StoredProcedure)]
		public static DataSet McDomainSpamExceptSelectById(
			[NonCommandParameter] SqlConnection connection
			, Guid dmId
		)
		{
			SqlCommand command = SqlCommandGenerator.GenerateCommand(
				connection
				, null
				, dmId
			);
			return Fill(command, "McDomainSpamExcept");
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		[SqlCommandMethod(CommandType.StoredProcedure)]
		public static void McDomainSpamExceptInsert(
			[NonCommandParameter] SqlConnection connection
			, [NonCommandParameter] SqlTransaction tran
			, Guid dmId
			, [SqlParameter(64)] string ip
			, [SqlParameter(128)] string tag
		)
		{
			SqlCommand command = SqlCommandGenerator.GenerateCommand(
				connection
				, null
				, dmId
				, ip
				, tag
			);
			if( tran != null )
				command.Transaction = tran;

			command.ExecuteNonQuery();
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		[SqlCommandMethod(CommandType.StoredProcedure)]
		public static void McDomainSpamExceptDelete(
			[NonCommandParameter] SqlConnection connection
			, [NonCommandParameter] SqlTransaction tran
			, Guid dmId
			, [SqlParameter(64)] string ip
		)
		{
			// An entry is matched by the domain together with the address, so the same address
			// excepted for another domain stays in place.
			SqlCommand command = SqlCommandGenerator.GenerateCommand(
				connection
				, null
				, dmId
				, ip
			);
			if( tran != null )
				command.Transaction = tran;

			command.ExecuteNonQuery();
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		[SqlCommandMethod(CommandType.StoredProcedure)]
		public static DataSet McDomainSpamExcept2SelectById(
			[NonCommandParameter] SqlConnection connection
			, Guid dmId
		)
		{
			SqlCommand command = SqlCommandGenerator.GenerateCommand(
				connection
				, null
				, dmId
			);
			return Fill(command, "McDomainSpamExcept2");
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		[SqlCommandMethod(CommandType.StoredProcedure)]
		public static void McDomainSpamExcept2Insert(
			[NonCommandParameter] SqlConnection connection
			, [NonCommandParameter] SqlTransaction tran
			, Guid dmId
			, [SqlParameter(128)] string domain
		)
		{
			SqlCommand command = SqlCommandGenerator.GenerateCommand(
				connection
				, null
				, dmId
				, domain
			);
			if( tran != null )
				command.Transaction = tran;

			command.ExecuteNonQuery();
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		[SqlCommandMethod(CommandType.StoredProcedure)]
		public static void McDomainSpamExcept2Delete(
			[NonCommandParameter] SqlConnection connection
			, [NonCommandParameter] SqlTransaction tran
			, Guid dmId
			, [SqlParameter(128)] string domain
		)
		{
			SqlCommand command = SqlCommandGenerator.GenerateCommand(
				connection
				, null
				, dmId
				, domain
			);
			if( tran != null )
				command.Transaction = tran;

			command.ExecuteNonQuery();
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		[SqlCommandMethod(CommandType.StoredProcedure)]
		public static DataSet McDomainSpamNotifySelectById(
			[NonCommandParameter] SqlConnection connection
			, Guid dmId
		)
		{
			SqlCommand command = SqlCommandGenerator.GenerateCommand(
				connection
				, null
				, dmId
			);
			return Fill(command, "McDomainSpamNotify");
		}

		/// <summary>week: a bit a day from Sunday (1); timeList: "HH:mm;" each.</summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		[SqlCommandMethod(CommandType.StoredProcedure)]
		public static void McDomainSpamNotifyUpdate(
			[NonCommandParameter] SqlConnection connection
			, Guid dmId
			, int apply
			, int week
			, [SqlParameter(256)] string timeList
			, [SqlParameter(256)] string fromAddr
			, [SqlParameter(128)] string fromName
			, [SqlParameter(256)] string subject
			, string bodyHtml
			, int linkValidHour
		)
		{
			// week sets one bit a day, starting with Sunday as 1, so Monday to Friday is 2 + 4 + 8
			// + 16 + 32 = 62. A timeList of "09:00;18:00;" gives two times a day.
			SqlCommand command = SqlCommandGenerator.GenerateCommand(
				connection
				, null
				, dmId
				, apply
				, week
				, timeList
				, fromAddr
				, fromName
				, subject
				, bodyHtml
				, linkValidHour
			);
			// Like McDomainSpamUpdate, this takes no transaction and so must not run while the
			// connection has one open.
			command.ExecuteNonQuery();
		}

		/// <summary>The domain of that name, whatever its case.</summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		[SqlCommandMethod(CommandType.StoredProcedure)]
		public static DataSet McDomainSelectByDomain(
			[NonCommandParameter] SqlConnection connection
			, [SqlParameter(128)] string dmName
		)
		{
			// The domain is looked up by name rather than id. McDomainSelectById is the lookup by
			// id.
			SqlCommand command = SqlCommandGenerator.GenerateCommand(
				connection
				, null
				, dmName
			);
			return Fill(command, "McDomain");
		}
	}
}
