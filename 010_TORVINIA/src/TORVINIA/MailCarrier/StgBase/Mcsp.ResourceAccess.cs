using System;
using System.Data;
using System.Data.SqlClient;
using System.Data.SqlTypes;
using System.Runtime.CompilerServices;
using TORVINIA.Mailer.StgBase;

namespace TORVINIA.MailCarrier.StgBase
{
	/// <summary>
	/// Editing a domain's access groups and their members, and the access of groups
	/// (McResourceAccessGroup) and users (McResourceDomainUser) to a resource.
	/// </summary>
	public partial class Mcsp
	{
		/// <summary>
		/// Whether a resource access is a group's or a user's (ResourceAccess.OwnerType); the
		/// forms name it in several ways, with one value for each kind.
		/// </summary>
		public enum ResourceAccessType
		{
			AccessGroup = 0,
			DomainUser = 1,
		}

		public enum ResourceAccessOwnerType
		{
			AccessGroup = ResourceAccessType.AccessGroup,
			DomainUser = ResourceAccessType.DomainUser,
		}

		public enum OwnerType
		{
			Group = ResourceAccessType.AccessGroup,
			User = ResourceAccessType.DomainUser,
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		[SqlCommandMethod(CommandType.StoredProcedure)]
		public static DataSet McAccessGroupSelectById(
			[NonCommandParameter] SqlConnection connection
			, Guid agId
		)
		{
			SqlCommand command = SqlCommandGenerator.GenerateCommand(
				connection
				, null
				, agId
			);
			return Fill(command, "McAccessGroup");
		}

		/// <summary>The group's members of the domain: du_id, du_userId, du_name.</summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		[SqlCommandMethod(CommandType.StoredProcedure)]
		public static DataSet McAccessGroupUserSelectByGroup(
			[NonCommandParameter] SqlConnection connection
			, Guid agId
			, Guid dmId
		)
		{
			SqlCommand command = SqlCommandGenerator.GenerateCommand(
				connection
				, null
				, agId
				, dmId
			);
			return Fill(command, "McAccessGroupUser");
		}

		/// <summary>Adds a custom group and returns its id; a name the domain has already is refused (SqlException).</summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		[SqlCommandMethod(CommandType.StoredProcedure)]
		public static Guid McAccessGroupInsert(
			[NonCommandParameter] SqlConnection connection
			, [NonCommandParameter] SqlTransaction tran
			, Guid dmId
			, [SqlParameter(64)] string name
			, [SqlParameter(256)] string desc
		)
		{
			SqlCommand command = SqlCommandGenerator.GenerateCommand(
				connection
				, null
				, dmId
				, name
				, desc
			);
			if( tran != null )
				command.Transaction = tran;

			return (Guid)command.ExecuteScalar();
		}

		/// <summary>Renames a group; a null description keeps the old one; a name another group of the domain has is refused.</summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		[SqlCommandMethod(CommandType.StoredProcedure)]
		public static void McAccessGroupUpdate(
			[NonCommandParameter] SqlConnection connection
			, [NonCommandParameter] SqlTransaction tran
			, Guid agId
			, [SqlParameter(64)] string name
			, [SqlParameter(256)] SqlString desc
		)
		{
			SqlCommand command = SqlCommandGenerator.GenerateCommand(
				connection
				, null
				, agId
				, name
				, desc
			);
			if( tran != null )
				command.Transaction = tran;

			command.ExecuteNonQuery();
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		[SqlCommandMethod(CommandType.StoredProcedure)]
		public static void McAccessGroupUserDelete(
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

		/// <summary>Removes a group with its members and its access to resources.</summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		[SqlCommandMethod(CommandType.StoredProcedure)]
		public static void McAccessGroupDelete(
			[NonCommandParameter] SqlConnection connection
			, [NonCommandParameter] SqlTransaction tran
			, Guid agId
		)
		{
			SqlCommand command = SqlCommandGenerator.GenerateCommand(
				connection
				, null
				, agId
			);
			if( tran != null )
				command.Transaction = tran;

			command.ExecuteNonQuery();
		}

		/// <summary>The groups with access to a resource: ag_id, ag_name, ag_type, accessFlag.</summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		[SqlCommandMethod(CommandType.StoredProcedure)]
		public static DataSet McResourceAccessGroupSelectByResource(
			[NonCommandParameter] SqlConnection connection
			, Guid resourceId
		)
		{
			SqlCommand command = SqlCommandGenerator.GenerateCommand(
				connection
				, null
				, resourceId
			);
			return Fill(command, "McResourceAccessGroup");
		}

		/// <summary>The users with access to a resource: du_id, du_userId, du_name, accessFlag.</summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		[SqlCommandMethod(CommandType.StoredProcedure)]
		public static DataSet McResourceDomainUserSelectByResource(
			[NonCommandParameter] SqlConnection connection
			, Guid resourceId
		)
		{
			SqlCommand command = SqlCommandGenerator.GenerateCommand(
				connection
				, null
				, resourceId
			);
			return Fill(command, "McResourceDomainUser");
		}

		/// <summary>Grants a group access to a resource; a group granted already gets the new flags.</summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		[SqlCommandMethod(CommandType.StoredProcedure)]
		public static void McResourceAccessGroupInsert(
			[NonCommandParameter] SqlConnection connection
			, [NonCommandParameter] SqlTransaction tran
			, Guid agId
			, Guid resourceId
			, int accessFlag
		)
		{
			SqlCommand command = SqlCommandGenerator.GenerateCommand(
				connection
				, null
				, agId
				, resourceId
				, accessFlag
			);
			if( tran != null )
				command.Transaction = tran;

			command.ExecuteNonQuery();
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		[SqlCommandMethod(CommandType.StoredProcedure)]
		public static void McResourceAccessGroupDelete(
			[NonCommandParameter] SqlConnection connection
			, [NonCommandParameter] SqlTransaction tran
			, Guid agId
			, Guid resourceId
		)
		{
			SqlCommand command = SqlCommandGenerator.GenerateCommand(
				connection
				, null
				, agId
				, resourceId
			);
			if( tran != null )
				command.Transaction = tran;

			command.ExecuteNonQuery();
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		[SqlCommandMethod(CommandType.StoredProcedure)]
		public static void McResourceDomainUserDelete(
			[NonCommandParameter] SqlConnection connection
			, [NonCommandParameter] SqlTransaction tran
			, Guid duId
			, Guid resourceId
		)
		{
			SqlCommand command = SqlCommandGenerator.GenerateCommand(
				connection
				, null
				, duId
				, resourceId
			);
			if( tran != null )
				command.Transaction = tran;

			command.ExecuteNonQuery();
		}

		/// <summary>A domain's organization charts.</summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		[SqlCommandMethod(CommandType.StoredProcedure)]
		public static DataSet McRsOrganizationSelectByOwner(
			[NonCommandParameter] SqlConnection connection
			, Guid ownerId
		)
		{
			SqlCommand command = SqlCommandGenerator.GenerateCommand(
				connection
				, null
				, ownerId
			);
			return Fill(command, "McRsOrganization");
		}

		/// <summary>The parts and members of an organization chart.</summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		[SqlCommandMethod(CommandType.StoredProcedure)]
		public static DataSet McOrganizationSelectByOrId(
			[NonCommandParameter] SqlConnection connection
			, Guid orId
		)
		{
			SqlCommand command = SqlCommandGenerator.GenerateCommand(
				connection
				, null
				, orId
			);
			return Fill(command, "McOrganization");
		}
	}
}
