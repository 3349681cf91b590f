using System;
using System.Data;
using System.Data.SqlClient;
using System.Runtime.CompilerServices;
using TORVINIA.Mailer.StgBase;

namespace TORVINIA.MailCarrier.StgBase
{
	/// <summary>
	/// A domain's access groups (McAccessGroup) and their members (McAccessGroupUser).
	/// </summary>
	public partial class Mcsp
	{
		/// <summary>
		/// ag_type of a group, and the kind of administrator logged on to the console.
		/// SystemAdmin (1) is the console's system administrator and belongs to no domain's
		/// group. A new domain gets one group each of DomainAdmin (2), SubDomain (3: the domain
		/// users, every new user's group) and FolderOwner (5).
		/// </summary>
		public enum AccessGroupType
		{
			SystemAdmin = 1,
			DomainAdmin = 2,
			SubDomain = 3,
			Custom = 4,
			FolderOwner = 5,
			RelaySendOnly = 6,
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		[SqlCommandMethod(CommandType.StoredProcedure)]
		public static DataSet McAccessGroupSelectByDomain(
			[NonCommandParameter] SqlConnection connection
			, Guid dmId
		)
		{
			SqlCommand command = SqlCommandGenerator.GenerateCommand(
				connection
				, null
				, dmId
			);
			return Fill(command, "McAccessGroup");
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		[SqlCommandMethod(CommandType.StoredProcedure)]
		public static void McAccessGroupUserInsert(
			[NonCommandParameter] SqlConnection connection
			, [NonCommandParameter] SqlTransaction tran
			, Guid agId
			, Guid duId
		)
		{
			SqlCommand command = SqlCommandGenerator.GenerateCommand(
				connection
				, null
				, agId
				, duId
			);
			if( tran != null )
				command.Transaction = tran;

			command.ExecuteNonQuery();
		}

		/// <summary>
		/// The groups of a user, by ag_type: a domain administrator's DomainAdmin group comes
		/// before the domain users group.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		[SqlCommandMethod(CommandType.StoredProcedure)]
		public static DataSet McAccessGroupSelectByUser(
			[NonCommandParameter] SqlConnection connection
			, Guid duId
		)
		{
			SqlCommand command = SqlCommandGenerator.GenerateCommand(
				connection
				, null
				, duId
			);
			return Fill(command, "McAccessGroup");
		}
	}
}
