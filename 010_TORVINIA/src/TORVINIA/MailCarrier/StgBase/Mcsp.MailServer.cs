/*
 * Wraps the stored procedures that read and write the mail services' settings rows (McSmtpR,
 * McPop3, McImap, McSmtpS), the log and trash keep days, the user-defined domestic IPv4 ranges and
 * the sending service's message queue. Every method builds its command with
 * SqlCommandGenerator.GenerateCommand from the caller's open connection, a null and its own
 * arguments, then either passes it to the class's Fill for a DataSet or executes it. None of them
 * takes a SqlTransaction or sets command.Transaction, so each must run on a connection with no
 * pending local transaction, which SqlClient would otherwise reject. A service's settings are read
 * by its id and written back by the matching Update, Update2 or Update3 method.
 */
using System;
using System.Data;
using System.Data.SqlClient;
using System.Runtime.CompilerServices;
using TORVINIA.Mailer.StgBase;

namespace TORVINIA.MailCarrier.StgBase
{
	/// <summary>
	/// The mail-server services' settings (McSmtpR, McSmtpS, McPop3, McImap, McGlobal's keep days,
	/// the domestic IP ranges), which the services read; the sending service's queue.
	/// </summary>
	public partial class Mcsp
	{
		/// <summary>What a service does with changed settings (its reqflag).</summary>
		public enum ServiceRequestFlag
		{
			/// <summary>
			/// Passed as the int reqflag argument of the Update methods, e.g. (int)ReqRestart is 2.
			/// </summary>
			ValueOnly = 0,
			ConfigApplied = 1,
			ReqRestart = 2,
		}

		/// <summary>Which services' mail the archive server keeps (MajRecvFlag, MajSendFlag).</summary>
		[Flags]
		public enum ArchiveFlag
		{
			/// <summary>
			/// Bit flags to be combined with |, e.g. Smtpr | Pop3 is 0x11, that is 17; bit 0x04 has
			/// no name here.
			/// </summary>
			Smtpr = 0x01,
			Smtps = 0x02,
			Local = 0x08,
			Pop3 = 0x10,
		}

		/// <summary>
		/// NoInlining keeps each of these methods as its own frame on the call stack, so it stays
		/// visible at run time as the method that called GenerateCommand; every method here carries
		/// it along with the stored-procedure attribute.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		[SqlCommandMethod(CommandType.StoredProcedure)]
		public static DataSet McSmtpRSelectById(
			[NonCommandParameter] SqlConnection connection
			, Guid srId
		)
		{
			// The arguments after the null follow the method's own parameters in the same order,
			// without the connection; keep the two lists in step when a parameter is added.
			SqlCommand command = SqlCommandGenerator.GenerateCommand(
				connection
				, null
				, srId
			);
			// Passes the table name McSmtpR to Fill; McSmtpRUpdate, McSmtpRUpdate2 and
			// McSmtpRUpdate3 write this row's columns back under the same srId.
			return Fill(command, "McSmtpR");
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		[SqlCommandMethod(CommandType.StoredProcedure)]
		public static DataSet McPop3SelectById(
			[NonCommandParameter] SqlConnection connection
			, Guid p3Id
		)
		{
			SqlCommand command = SqlCommandGenerator.GenerateCommand(
				connection
				, null
				, p3Id
			);
			return Fill(command, "McPop3");
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		[SqlCommandMethod(CommandType.StoredProcedure)]
		public static DataSet McImapSelectById(
			[NonCommandParameter] SqlConnection connection
			, Guid imId
		)
		{
			SqlCommand command = SqlCommandGenerator.GenerateCommand(
				connection
				, null
				, imId
			);
			return Fill(command, "McImap");
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		[SqlCommandMethod(CommandType.StoredProcedure)]
		public static DataSet McSmtpSSelectById(
			[NonCommandParameter] SqlConnection connection
			, Guid ssId
		)
		{
			SqlCommand command = SqlCommandGenerator.GenerateCommand(
				connection
				, null
				, ssId
			);
			// The same ssId is the key that McSmtpsMsgQueueSelectLength and
			// McSmtpsMsgQueueSelectTop2 take for this service's queue.
			return Fill(command, "McSmtpS");
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		[SqlCommandMethod(CommandType.StoredProcedure)]
		public static void McSmtpRUpdate(
			[NonCommandParameter] SqlConnection connection
			, Guid srId
			, [SqlParameter(40)] string srIp
			, int srPort
			, int srReqflag
			, [SqlParameter(40)] string srDnsIp1
			, [SqlParameter(40)] string srDnsIp2
			, int srListenType
			, [SqlParameter(2000)] string srListenAllowIps
			, [SqlParameter(2000)] string srListenDenyIps
			, int srRelayType
			, [SqlParameter(2000)] string srRelayAllowIps
			, [SqlParameter(2000)] string srRelayDenyIps
			, int srAuthType
			, int srEtcflag
		)
		{
			// Every argument is required, so a caller changing one setting passes the others as
			// read by McSmtpRSelectById; the listen and relay allow and deny lists are text with a
			// SqlParameter size of 2000.
			SqlCommand command = SqlCommandGenerator.GenerateCommand(
				connection
				, null
				, srId
				, srIp
				, srPort
				, srReqflag
				, srDnsIp1
				, srDnsIp2
				, srListenType
				, srListenAllowIps
				, srListenDenyIps
				, srRelayType
				, srRelayAllowIps
				, srRelayDenyIps
				, srAuthType
				, srEtcflag
			);
			// The affected-row count from ExecuteNonQuery is dropped, so an srId that matches no
			// row raises nothing here.
			command.ExecuteNonQuery();
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		[SqlCommandMethod(CommandType.StoredProcedure)]
		public static void McPop3Update(
			[NonCommandParameter] SqlConnection connection
			, Guid p3Id
			, [SqlParameter(40)] string p3Ip
			, int p3Port
			, int p3SslPort
			, int p3Reqflag
			, int p3ListenType
			, [SqlParameter(2000)] string p3ListenAllowIps
			, [SqlParameter(2000)] string p3ListenDenyIps
			, int p3AuthType
			, int p3Etcflag
		)
		{
			// Unlike McSmtpRUpdate, this takes an SSL port besides the plain one and has no DNS or
			// relay arguments.
			SqlCommand command = SqlCommandGenerator.GenerateCommand(
				connection
				, null
				, p3Id
				, p3Ip
				, p3Port
				, p3SslPort
				, p3Reqflag
				, p3ListenType
				, p3ListenAllowIps
				, p3ListenDenyIps
				, p3AuthType
				, p3Etcflag
			);
			command.ExecuteNonQuery();
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		[SqlCommandMethod(CommandType.StoredProcedure)]
		public static void McImapUpdate(
			[NonCommandParameter] SqlConnection connection
			, Guid imId
			, [SqlParameter(40)] string imIp
			, int imPort
			, int imSslPort
			, int imReqflag
			, int imListenType
			, [SqlParameter(2000)] string imListenAllowIps
			, [SqlParameter(2000)] string imListenDenyIps
			, int imAuthType
			, int imEtcflag
		)
		{
			// Same parameter list as McPop3Update, in the same order, for the IMAP row.
			SqlCommand command = SqlCommandGenerator.GenerateCommand(
				connection
				, null
				, imId
				, imIp
				, imPort
				, imSslPort
				, imReqflag
				, imListenType
				, imListenAllowIps
				, imListenDenyIps
				, imAuthType
				, imEtcflag
			);
			command.ExecuteNonQuery();
		}

		/// <summary>Locking users out after failed logons.</summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		[SqlCommandMethod(CommandType.StoredProcedure)]
		public static void McSmtpRUpdate2(
			[NonCommandParameter] SqlConnection connection
			, Guid srId
			, int srReqflag
			, int srUselock
			, int srLocktime
			, int srLockfail
		)
		{
			// Takes only the lock settings (use, time, failure count) with a reqflag, none of
			// McSmtpRUpdate's arguments; McPop3Update2 and McImapUpdate2 follow the same shape.
			SqlCommand command = SqlCommandGenerator.GenerateCommand(
				connection
				, null
				, srId
				, srReqflag
				, srUselock
				, srLocktime
				, srLockfail
			);
			command.ExecuteNonQuery();
		}

		/// <summary>The intranet's addresses (IntranetZone).</summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		[SqlCommandMethod(CommandType.StoredProcedure)]
		public static void McSmtpRUpdate3(
			[NonCommandParameter] SqlConnection connection
			, Guid srId
			, int srIntranet
			, [SqlParameter(2000)] string srIntranetIps
		)
		{
			// Unlike McSmtpRUpdate2, this takes no reqflag; the intranet address list has a
			// SqlParameter size of 2000.
			SqlCommand command = SqlCommandGenerator.GenerateCommand(
				connection
				, null
				, srId
				, srIntranet
				, srIntranetIps
			);
			command.ExecuteNonQuery();
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		[SqlCommandMethod(CommandType.StoredProcedure)]
		public static void McPop3Update2(
			[NonCommandParameter] SqlConnection connection
			, Guid p3Id
			, int p3Reqflag
			, int p3Uselock
			, int p3Locktime
			, int p3Lockfail
		)
		{
			SqlCommand command = SqlCommandGenerator.GenerateCommand(
				connection
				, null
				, p3Id
				, p3Reqflag
				, p3Uselock
				, p3Locktime
				, p3Lockfail
			);
			command.ExecuteNonQuery();
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		[SqlCommandMethod(CommandType.StoredProcedure)]
		public static void McPop3Update3(
			[NonCommandParameter] SqlConnection connection
			, Guid p3Id
			, int p3Intranet
			, [SqlParameter(2000)] string p3IntranetIps
		)
		{
			// Same pair of intranet values as McSmtpRUpdate3, for a POP3 row.
			SqlCommand command = SqlCommandGenerator.GenerateCommand(
				connection
				, null
				, p3Id
				, p3Intranet
				, p3IntranetIps
			);
			command.ExecuteNonQuery();
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		[SqlCommandMethod(CommandType.StoredProcedure)]
		public static void McImapUpdate2(
			[NonCommandParameter] SqlConnection connection
			, Guid imId
			, int imReqflag
			, int imUselock
			, int imLocktime
			, int imLockfail
		)
		{
			SqlCommand command = SqlCommandGenerator.GenerateCommand(
				connection
				, null
				, imId
				, imReqflag
				, imUselock
				, imLocktime
				, imLockfail
			);
			command.ExecuteNonQuery();
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		[SqlCommandMethod(CommandType.StoredProcedure)]
		public static void McImapUpdate3(
			[NonCommandParameter] SqlConnection connection
			, Guid imId
			, int imIntranet
			, [SqlParameter(2000)] string imIntranetIps
		)
		{
			// Same pair of intranet values as McSmtpRUpdate3, for an IMAP row.
			SqlCommand command = SqlCommandGenerator.GenerateCommand(
				connection
				, null
				, imId
				, imIntranet
				, imIntranetIps
			);
			command.ExecuteNonQuery();
		}

		/// <summary>Asks the receiving services to read their settings again.</summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		[SqlCommandMethod(CommandType.StoredProcedure)]
		public static void McSmtprSetReqFlag(
			[NonCommandParameter] SqlConnection connection
		)
		{
			// No argument names a service, so the call is not tied to a single row.
			SqlCommand command = SqlCommandGenerator.GenerateCommand(
				connection
				, null
			);
			command.ExecuteNonQuery();
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		[SqlCommandMethod(CommandType.StoredProcedure)]
		public static void McSmtpSUpdate(
			[NonCommandParameter] SqlConnection connection
			, Guid ssId
			, [SqlParameter(40)] string ssIp
			, int ssReqflag
			, [SqlParameter(40)] string ssDnsIp1
			, [SqlParameter(40)] string ssDnsIp2
			, bool ssUseOutbound
			, [SqlParameter(256)] string ssOutboundIp
			, int ssOutboundPort
			, [SqlParameter(256)] string ssOutboundAuthId
			, [SqlParameter(256)] string ssOutboundAuthPwd
			, int ssEtcflag
			, [SqlParameter(2000)] string ssPermitdomain
			, [SqlParameter(256)] string ssRetfromname1
			, [SqlParameter(256)] string ssRetsubject1
			, [SqlParameter(2000)] string ssRetmsg1
			, [SqlParameter(256)] string ssRetfromname2
			, [SqlParameter(256)] string ssRetsubject2
			, [SqlParameter(2000)] string ssRetmsg2
		)
		{
			// ssUseOutbound is the only bool here; the outbound host, port and credentials are
			// passed as given even when it is false, and the return sender name, subject and
			// message come in two numbered sets, 1 and 2.
			SqlCommand command = SqlCommandGenerator.GenerateCommand(
				connection
				, null
				, ssId
				, ssIp
				, ssReqflag
				, ssDnsIp1
				, ssDnsIp2
				, ssUseOutbound
				, ssOutboundIp
				, ssOutboundPort
				, ssOutboundAuthId
				, ssOutboundAuthPwd
				, ssEtcflag
				, ssPermitdomain
				, ssRetfromname1
				, ssRetsubject1
				, ssRetmsg1
				, ssRetfromname2
				, ssRetsubject2
				, ssRetmsg2
			);
			command.ExecuteNonQuery();
		}

		/// <summary>How many messages the sending service has queued.</summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		[SqlCommandMethod(CommandType.StoredProcedure)]
		public static int McSmtpsMsgQueueSelectLength(
			[NonCommandParameter] SqlConnection connection
			, Guid ssId
		)
		{
			// ssId selects the sending service whose queue is counted.
			SqlCommand command = SqlCommandGenerator.GenerateCommand(
				connection
				, null
				, ssId
			);
			// ExecuteScalar gives the first column of the first row; Convert.ToInt32 turns a null
			// result (no row) into 0 and any integer type into int, e.g. a long 12 gives 12, while
			// a DBNull value throws InvalidCastException.
			return Convert.ToInt32(command.ExecuteScalar());
		}

		/// <summary>A batch of the sending service's queued messages (sq_msgid).</summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		[SqlCommandMethod(CommandType.StoredProcedure)]
		public static DataSet McSmtpsMsgQueueSelectTop2(
			[NonCommandParameter] SqlConnection connection
			, Guid ssId
		)
		{
			SqlCommand command = SqlCommandGenerator.GenerateCommand(
				connection
				, null
				, ssId
			);
			// Each row carries its sq_msgid; passing it to McSmtpsMsgQueueDelete removes that
			// queue entry, one call per message.
			return Fill(command, "McSmtpsMsgQueue");
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		[SqlCommandMethod(CommandType.StoredProcedure)]
		public static void McSmtpsMsgQueueDelete(
			[NonCommandParameter] SqlConnection connection
			, Guid sqMsgid
		)
		{
			// Takes no service id, so the message id alone picks the queue row.
			SqlCommand command = SqlCommandGenerator.GenerateCommand(
				connection
				, null
				, sqMsgid
			);
			command.ExecuteNonQuery();
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		[SqlCommandMethod(CommandType.StoredProcedure)]
		public static void McGlobalKeepDayUpdate(
			[NonCommandParameter] SqlConnection connection
			, int keepSmtpRLogDay
			, int keepSmtpSLogDay
			, int keepPop3LogDay
			, int keepWebLogDay
			, int keepEventLogDay
			, int keepSendFailMailDay
			, int keepTrashboxDay
		)
		{
			// Seven ints in a fixed order, from the receiving-SMTP log to the trash box; swapping
			// two of them still compiles but writes each value to the other's setting.
			SqlCommand command = SqlCommandGenerator.GenerateCommand(
				connection
				, null
				, keepSmtpRLogDay
				, keepSmtpSLogDay
				, keepPop3LogDay
				, keepWebLogDay
				, keepEventLogDay
				, keepSendFailMailDay
				, keepTrashboxDay
			);
			command.ExecuteNonQuery();
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		[SqlCommandMethod(CommandType.StoredProcedure)]
		public static DataSet McIp4DomesticUserDefinedSelect(
			[NonCommandParameter] SqlConnection connection
		)
		{
			// Reads the whole user-defined list; there is no key to filter by.
			SqlCommand command = SqlCommandGenerator.GenerateCommand(
				connection
				, null
			);
			return Fill(command, "McIp4DomesticUserDefined");
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		[SqlCommandMethod(CommandType.StoredProcedure)]
		public static void McIp4DomesticUserDefinedInsert(
			[NonCommandParameter] SqlConnection connection
			, long miSno
			, long miEno
			, [SqlParameter(40)] string miSnoip
			, [SqlParameter(40)] string miEnoip
		)
		{
			// Each range is given twice, as a pair of longs and as a pair of address texts, and
			// both pairs are passed unchanged.
			SqlCommand command = SqlCommandGenerator.GenerateCommand(
				connection
				, null
				, miSno
				, miEno
				, miSnoip
				, miEnoip
			);
			command.ExecuteNonQuery();
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		[SqlCommandMethod(CommandType.StoredProcedure)]
		public static void McIp4DomesticUserDefinedDelete(
			[NonCommandParameter] SqlConnection connection
			, [SqlParameter(40)] string miSnoip
			, [SqlParameter(40)] string miEnoip
		)
		{
			// Takes only the text pair, not the numeric one, to name the range.
			SqlCommand command = SqlCommandGenerator.GenerateCommand(
				connection
				, null
				, miSnoip
				, miEnoip
			);
			command.ExecuteNonQuery();
		}

		/// <summary>Every user's web-push subscription.</summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		[SqlCommandMethod(CommandType.StoredProcedure)]
		public static void WpuUserSubscriptionDeleteAll(
			[NonCommandParameter] SqlConnection connection
		)
		{
			// Takes no arguments and no transaction; the affected-row count is dropped as in the
			// other non-query calls.
			SqlCommand command = SqlCommandGenerator.GenerateCommand(
				connection
				, null
			);
			command.ExecuteNonQuery();
		}
	}
}
