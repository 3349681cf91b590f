using System;
using System.Data;
using System.Data.SqlClient;
using System.Data.SqlTypes;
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

		/// <summary>du_forward as the user list reads it: AutomaticFarward is UserForwardFlag.Apply.</summary>
		[Flags]
		public enum UserExFlag
		{
			AutomaticFarward = UserForwardFlag.Apply,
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
			Pass = UserServiceFlag.IpBlock,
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

		/// <summary>The domain's users, without those waiting to be deleted.</summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		[SqlCommandMethod(CommandType.StoredProcedure)]
		public static DataSet McDomainUserSelectAllEx(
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

		/// <summary>The user with the domain's name (dm_name).</summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		[SqlCommandMethod(CommandType.StoredProcedure)]
		public static DataSet McDomainUserSelectById2(
			[NonCommandParameter] SqlConnection connection
			, Guid duId
		)
		{
			SqlCommand command = SqlCommandGenerator.GenerateCommand(
				connection
				, null
				, duId
			);
			return Fill(command, "McDomainUser");
		}

		/// <summary>Marks the user to be deleted: the account gets the prefix "***DEL***" and leaves the organization charts. Fails when the domain has such an account already.</summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		[SqlCommandMethod(CommandType.StoredProcedure)]
		public static void McDomainUserTobeDeleted(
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

		[MethodImpl(MethodImplOptions.NoInlining)]
		[SqlCommandMethod(CommandType.StoredProcedure)]
		public static DataSet McDomainUserSelectAllTobeDeleted(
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

		/// <summary>Takes the "***DEL***" prefix off again; fails when the account was taken since.</summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		[SqlCommandMethod(CommandType.StoredProcedure)]
		public static void McDomainUserRecoverFromTobeDeleted(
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

		/// <summary>Removes the user with the resources it owns and its group memberships.</summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		[SqlCommandMethod(CommandType.StoredProcedure)]
		public static void McDomainUserDelete(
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

		/// <summary>Opens the connection when it is closed.</summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		[SqlCommandMethod(CommandType.StoredProcedure)]
		public static void McDomainUserGetMailboxUsage(
			[NonCommandParameter] SqlConnection connection
			, Guid duId
			, out long permit
			, out long usage
		)
		{
			SqlCommand command = SqlCommandGenerator.GenerateCommand(
				connection
				, null
				, duId
				, null
				, null
			);
			bool close = connection.State != ConnectionState.Open;
			if (close)
				connection.Open();
			try
			{
				command.ExecuteNonQuery();
			}
			finally
			{
				if (close)
					connection.Close();
			}
			permit = (long)command.Parameters["@permit"].Value;
			usage = (long)command.Parameters["@usage"].Value;
		}

		/// <summary>Opens the connection when it is closed.</summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		[SqlCommandMethod(CommandType.StoredProcedure)]
		public static void McDomainUserGetFileboxUsage(
			[NonCommandParameter] SqlConnection connection
			, Guid duId
			, ref long permit
			, ref long usage
		)
		{
			SqlCommand command = SqlCommandGenerator.GenerateCommand(
				connection
				, null
				, duId
				, permit
				, usage
			);
			bool close = connection.State != ConnectionState.Open;
			if (close)
				connection.Open();
			try
			{
				command.ExecuteNonQuery();
			}
			finally
			{
				if (close)
					connection.Close();
			}
			permit = (long)command.Parameters["@permit"].Value;
			usage = (long)command.Parameters["@usage"].Value;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		[SqlCommandMethod(CommandType.StoredProcedure)]
		public static void McDomainUserUpdate(
			[NonCommandParameter] SqlConnection connection
			, [NonCommandParameter] SqlTransaction tran
			, Guid duId
			, [SqlParameter(128)] string name
			, [SqlParameter(256)] string pwd
			, int status
			, int forward
			, [SqlParameter(-1)] string forwardList
			, bool useSignature
			, [SqlParameter(-1)] SqlString textSignature
			, [SqlParameter(-1)] SqlString htmlSignature
			, long permitMboxSize
			, int spamOption
			, int permitProtocol
			, long permitFboxSize
			, int imapClient
			, int etcFlag
			, int permitSentDaily
		)
		{
			SqlCommand command = SqlCommandGenerator.GenerateCommand(
				connection
				, null
				, duId
				, name
				, pwd
				, status
				, forward
				, forwardList
				, useSignature
				, textSignature
				, htmlSignature
				, permitMboxSize
				, spamOption
				, permitProtocol
				, permitFboxSize
				, imapClient
				, etcFlag
				, permitSentDaily
			);
			if( tran != null )
				command.Transaction = tran;

			command.ExecuteNonQuery();
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		[SqlCommandMethod(CommandType.StoredProcedure)]
		public static void McDomainUserUpdateDesc(
			[NonCommandParameter] SqlConnection connection
			, [NonCommandParameter] SqlTransaction tran
			, Guid duId
			, [SqlParameter(256)] string desc
		)
		{
			SqlCommand command = SqlCommandGenerator.GenerateCommand(
				connection
				, null
				, duId
				, desc
			);
			if( tran != null )
				command.Transaction = tran;

			command.ExecuteNonQuery();
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		[SqlCommandMethod(CommandType.StoredProcedure)]
		public static void McDomainUserUpdate2ndUserId(
			[NonCommandParameter] SqlConnection connection
			, [NonCommandParameter] SqlTransaction tran
			, Guid duId
			, [SqlParameter(64)] string userId2
		)
		{
			SqlCommand command = SqlCommandGenerator.GenerateCommand(
				connection
				, null
				, duId
				, userId2
			);
			if( tran != null )
				command.Transaction = tran;

			command.ExecuteNonQuery();
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		[SqlCommandMethod(CommandType.StoredProcedure)]
		public static void McDomainUserDisplayNameUpdate(
			[NonCommandParameter] SqlConnection connection
			, [NonCommandParameter] SqlTransaction tran
			, Guid duId
			, [SqlParameter(128)] string name
		)
		{
			SqlCommand command = SqlCommandGenerator.GenerateCommand(
				connection
				, null
				, duId
				, name
			);
			if( tran != null )
				command.Transaction = tran;

			command.ExecuteNonQuery();
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		[SqlCommandMethod(CommandType.StoredProcedure)]
		public static void McDomainUserUpdateOtpSecret(
			[NonCommandParameter] SqlConnection connection
			, Guid duId
			, [SqlParameter(128)] string otpSecret
		)
		{
			SqlCommand command = SqlCommandGenerator.GenerateCommand(
				connection
				, null
				, duId
				, otpSecret
			);
			command.ExecuteNonQuery();
		}

		/// <summary>The number of users of all domains; works on an unopened connection.</summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		[SqlCommandMethod(CommandType.StoredProcedure)]
		public static int McDomainUserCount(
			[NonCommandParameter] SqlConnection connection
		)
		{
			SqlCommand command = SqlCommandGenerator.GenerateCommand(
				connection
				, null
			);
			return (int)Fill(command, "McDomainUser").Tables[0].Rows[0][0];
		}
	}
}
