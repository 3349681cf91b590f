using System;
using System.Data;
using System.Data.SqlClient;
using System.Runtime.CompilerServices;
using TORVINIA.Mailer.StgBase;

namespace TORVINIA.MailCarrier.StgBase
{
	/// <summary>
	/// Domain users (McDomainUser).
	/// </summary>
	public partial class Mcsp
	{
		/// <summary>du_status. Enable is another name of Use.</summary>
		[Flags]
		public enum UserStatusFlag
		{
			Use = 0x01,
			Enable = Use,
			NoUse = 0x02,
			NoPwdAge = 0x04,
			OnlyOutbound = 0x08,
			Retiree = 0x10,
			Admin = 0x20,
		}

		/// <summary>du_forward. Normal is another name of None: no forwarding.</summary>
		[Flags]
		public enum UserForwardFlag
		{
			None = 0,
			Normal = None,
			Apply = 0x01,
			SaveCopy = 0x02,
		}

		/// <summary>du_SpamOption. Mark is another name of SpamSubject: the subject is marked.</summary>
		[Flags]
		public enum UserSpamFlag
		{
			None = 0,
			SpamSubject = 0x01,
			Mark = SpamSubject,
			CopySpambox = 0x02,
			CharsetEn = 0x04,
			CharsetRu = 0x08,
			CharsetCn = 0x10,
			CharsetJp = 0x20,
		}

		/// <summary>
		/// du_permitProtocol: the services a user may use. The four services SMTP, POP3, IMAP and
		/// web mail are the low four bits (the user list masks them with 0x0F); the login-info
		/// names PopPubOk, PopPrivOk, ImapOk and WebAccOk are the same four bits, and IpBlock is
		/// PermitBlockIp.Pass.
		/// </summary>
		[Flags]
		public enum UserServiceFlag
		{
			None = 0,
			Smtp = 0x01,
			PopPubOk = Smtp,
			Pop3 = 0x02,
			PopPrivOk = Pop3,
			Imap = 0x04,
			ImapOk = Imap,
			WebMail = 0x08,
			Web = WebMail,
			WebAccOk = WebMail,
			IpBlock = 0x10,
			WebAppMobile = 0x20,
			SmtpEx = 0x40,
			Pop3Ex = 0x80,
			ImapEx = 0x100,
			OtpOk = 0x200,
			UseAll = Smtp | Pop3 | Imap | WebMail | WebAppMobile,
		}

		/// <summary>The bit of du_permitProtocol that lets a user pass the blocked IP list.</summary>
		public enum PermitBlockIp
		{
			Pass = (int)UserServiceFlag.IpBlock,
		}

		/// <summary>du_etcflag. BlockSendMail is another name of Block, NotArchive of NoSentDaily.</summary>
		[Flags]
		public enum UserEtcFlag
		{
			None = 0,
			Block = 0x01,
			BlockSendMail = Block,
			NoSentDaily = 0x02,
			NotArchive = NoSentDaily,
			AddReferer = 0x04,
		}

		/// <summary>Adds a user to a domain and returns the user's id (du_id).</summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		[SqlCommandMethod(CommandType.StoredProcedure)]
		public static Guid McDomainUserInsert(
			[NonCommandParameter] SqlConnection connection
			, [NonCommandParameter] SqlTransaction tran
			, Guid dmId
			, [SqlParameter(64)] string userId
			, [SqlParameter(128)] string name
			, [SqlParameter(256)] string pwd
			, int status
			, int forward
			, string forwardList
			, long permitMboxSize
			, int spamOption
			, int permitProtocol
			, long permitFboxSize
		)
		{
			SqlCommand command = SqlCommandGenerator.GenerateCommand(
				connection
				, null
				, dmId
				, userId
				, name
				, pwd
				, status
				, forward
				, forwardList
				, permitMboxSize
				, spamOption
				, permitProtocol
				, permitFboxSize
			);
			if( tran != null )
				command.Transaction = tran;

			return (Guid)command.ExecuteScalar();
		}

		/// <summary>
		/// True when the domain has the id as an account or a second account id, in any case.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		[SqlCommandMethod(CommandType.StoredProcedure)]
		public static bool McDomainUserExistAccount(
			[NonCommandParameter] SqlConnection connection
			, Guid dmId
			, [SqlParameter(64)] string userId
		)
		{
			SqlCommand command = SqlCommandGenerator.GenerateCommand(
				connection
				, null
				, dmId
				, userId
			);
			return Convert.ToInt32(command.ExecuteScalar()) > 0;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		[SqlCommandMethod(CommandType.StoredProcedure)]
		public static DataSet McDomainUserSelectAll(
			[NonCommandParameter] SqlConnection connection
			, Guid dmId
		)
		{
			SqlCommand command = SqlCommandGenerator.GenerateCommand(
				connection
				, null
				, dmId
			);
			return Fill(command, "McDomainUser");
		}

		/// <summary>The user of an account and a domain name (user@domain), in any case.</summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		[SqlCommandMethod(CommandType.StoredProcedure)]
		public static DataSet McDomainUserSelectByUser(
			[NonCommandParameter] SqlConnection connection
			, [SqlParameter(64)] string userId
			, [SqlParameter(128)] string dmName
		)
		{
			SqlCommand command = SqlCommandGenerator.GenerateCommand(
				connection
				, null
				, userId
				, dmName
			);
			return Fill(command, "McDomainUser");
		}

		/// <summary>Sets a user's stored password (du_pwd) as given: plain, encrypted or hashed.</summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		[SqlCommandMethod(CommandType.StoredProcedure)]
		public static void McDomainUserUpdatePassword(
			[NonCommandParameter] SqlConnection connection
			, [NonCommandParameter] SqlTransaction tran
			, Guid duId
			, [SqlParameter(256)] string pwd
		)
		{
			SqlCommand command = SqlCommandGenerator.GenerateCommand(
				connection
				, null
				, duId
				, pwd
			);
			if( tran != null )
				command.Transaction = tran;

			command.ExecuteNonQuery();
		}
	}
}
