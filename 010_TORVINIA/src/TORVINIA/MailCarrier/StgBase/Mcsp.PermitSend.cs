using System;
using System.Data;
using System.Data.SqlClient;
using System.Runtime.CompilerServices;
using TORVINIA.Mailer.StgBase;

namespace TORVINIA.MailCarrier.StgBase
{
	/// <summary>
	/// What the send permission screens read and write besides their own tables: long settings
	/// (McGlobalConfig2), the sending service's request flag, a domain's users, organization
	/// items, and a user's root mailbox folder.
	/// </summary>
	public partial class Mcsp
	{
		/// <summary>Kinds of change an administrator's log entry (al_operation) records.</summary>
		public enum AdminJobRefType
		{
			ApprovalTemplateDelete = 9,
		}

		/// <summary>McGlobalConfigUpdate without a transaction.</summary>
		public static void McGlobalConfigUpdate(
			[NonCommandParameter] SqlConnection connection
			, [SqlParameter(40)] string attrName
			, [SqlParameter(260)] string attrValue
		)
		{
			McGlobalConfigUpdate(connection, null, attrName, attrValue);
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		[SqlCommandMethod(CommandType.StoredProcedure)]
		public static void McGlobalConfig2GetValue(
			[NonCommandParameter] SqlConnection connection
			, [SqlParameter(40)] string attrName
			, [SqlParameter(-1)] out string attrValue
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
		public static void McGlobalConfig2Update(
			[NonCommandParameter] SqlConnection connection
			, [SqlParameter(40)] string attrName
			, string attrValue
		)
		{
			SqlCommand command = SqlCommandGenerator.GenerateCommand(
				connection
				, null
				, attrName
				, attrValue
			);
			command.ExecuteNonQuery();
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		[SqlCommandMethod(CommandType.StoredProcedure)]
		public static void McSmtpsSetReqFlag(
			[NonCommandParameter] SqlConnection connection
		)
		{
			SqlCommand command = SqlCommandGenerator.GenerateCommand(
				connection
				, null
			);
			command.ExecuteNonQuery();
		}

		/// <summary>A domain's users: id, account, name, status.</summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		[SqlCommandMethod(CommandType.StoredProcedure)]
		public static DataSet McDomainUserSelectAll2(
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

		/// <summary>The root folder of the user's mailbox of that name.</summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		[SqlCommandMethod(CommandType.StoredProcedure)]
		public static DataSet McMailboxFolderSelectRoot(
			[NonCommandParameter] SqlConnection connection
			, Guid duId
			, [SqlParameter(64)] string name
		)
		{
			SqlCommand command = SqlCommandGenerator.GenerateCommand(
				connection
				, null
				, duId
				, name
			);
			return Fill(command, "McMailboxFolder");
		}
	}
}
