using System;
using System.Data;
using System.Data.SqlClient;
using System.Data.SqlTypes;
using System.Runtime.CompilerServices;
using TORVINIA.Mailer.StgBase;

namespace TORVINIA.MailCarrier.StgBase
{
	/// <summary>
	/// A domain's organization charts (McRsOrganization), their items (McOrganization: teams and
	/// members, each under its parent item, a top-level team under Guid.Empty) and the titles a
	/// chart's members may hold (McOrgzTitle).
	/// </summary>
	public partial class Mcsp
	{
		/// <summary>
		/// orz_type of a chart item. The code names each kind under several names; the names of
		/// one kind share its value. A team is 1 (Part), a member who is a domain user 2 (Member,
		/// orz_member_id is the user's du_id), an entry with an outside mail address 3.
		/// OrganizationGroup (4) is a kind no code here makes; the tools leave it out of a team's
		/// people.
		/// </summary>
		public enum OrgzNodeType
		{
			Part = 1,
			OrganzationNode = Part,

			Member = 2,
			Person = Member,

			ExternalMember = 3,

			OrganizationGroup = 4,
		}

		/// <summary>What a group or user may do with a chart (resource access flag bits).</summary>
		public enum OrganizationAccessFlag
		{
			READ = 1,
			/// <summary>Read, write and the messenger's use of the chart.</summary>
			READ_WRITE_IMESSAGER = 7,
		}

		/// <summary>Adds an organization chart of a domain (the owner) and returns its id.</summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		[SqlCommandMethod(CommandType.StoredProcedure)]
		public static Guid McRsOrganizationInsert(
			[NonCommandParameter] SqlConnection connection
			, [NonCommandParameter] SqlTransaction tran
			, Guid ownerId
			, [SqlParameter(64)] string name
			, [SqlParameter(256)] string desc
		)
		{
			SqlCommand command = SqlCommandGenerator.GenerateCommand(
				connection
				, null
				, ownerId
				, name
				, desc
			);
			if( tran != null )
				command.Transaction = tran;

			return (Guid)command.ExecuteScalar();
		}

		/// <summary>The chart: or_id, or_owner_id (its domain), or_name, or_desc; no row when there is none.</summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		[SqlCommandMethod(CommandType.StoredProcedure)]
		public static DataSet McRsOrganizationSelectById(
			[NonCommandParameter] SqlConnection connection
			, Guid orId
		)
		{
			SqlCommand command = SqlCommandGenerator.GenerateCommand(
				connection
				, null
				, orId
			);
			return Fill(command, "McRsOrganization");
		}

		/// <summary>
		/// Every item of a chart with its title (ort_name, ort_vieworder; NULL without one) and,
		/// for a member, the user's account (du_userId; NULL for any other item).
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		[SqlCommandMethod(CommandType.StoredProcedure)]
		public static DataSet McOrganizationSelectByOrId2(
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

		[MethodImpl(MethodImplOptions.NoInlining)]
		[SqlCommandMethod(CommandType.StoredProcedure)]
		public static void McOrgzTitleInsert(
			[NonCommandParameter] SqlConnection connection
			, [NonCommandParameter] SqlTransaction tran
			, Guid orId
			, [SqlParameter(64)] string name
			, int viewOrder
		)
		{
			SqlCommand command = SqlCommandGenerator.GenerateCommand(
				connection
				, null
				, orId
				, name
				, viewOrder
			);
			if( tran != null )
				command.Transaction = tran;

			command.ExecuteNonQuery();
		}

		/// <summary>The titles of a chart: ort_id, or_id, ort_name, ort_vieworder.</summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		[SqlCommandMethod(CommandType.StoredProcedure)]
		public static DataSet McOrgzTitleSelectByOrId(
			[NonCommandParameter] SqlConnection connection
			, Guid orId
		)
		{
			SqlCommand command = SqlCommandGenerator.GenerateCommand(
				connection
				, null
				, orId
			);
			return Fill(command, "McOrgzTitle");
		}

		/// <summary>Renames a chart and sets its description.</summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		[SqlCommandMethod(CommandType.StoredProcedure)]
		public static void McRsOrganizationUpdate(
			[NonCommandParameter] SqlConnection connection
			, [NonCommandParameter] SqlTransaction tran
			, Guid orId
			, [SqlParameter(64)] string name
			, [SqlParameter(256)] string desc
		)
		{
			SqlCommand command = SqlCommandGenerator.GenerateCommand(
				connection
				, null
				, orId
				, name
				, desc
			);
			if( tran != null )
				command.Transaction = tran;

			command.ExecuteNonQuery();
		}

		/// <summary>Removes a chart with its items, titles, its teams' access groups and what may reach it.</summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		[SqlCommandMethod(CommandType.StoredProcedure)]
		public static void McRsOrganizationDelete(
			[NonCommandParameter] SqlConnection connection
			, Guid orId
		)
		{
			SqlCommand command = SqlCommandGenerator.GenerateCommand(
				connection
				, null
				, orId
			);
			command.ExecuteNonQuery();
		}

		/// <summary>One chart item with every column of it (orz_referer: the send-mail referers, ';' after each).</summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		[SqlCommandMethod(CommandType.StoredProcedure)]
		public static DataSet McOrganizationSelectById(
			[NonCommandParameter] SqlConnection connection
			, Guid orzId
		)
		{
			SqlCommand command = SqlCommandGenerator.GenerateCommand(
				connection
				, null
				, orzId
			);
			return Fill(command, "McOrganization");
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		[SqlCommandMethod(CommandType.StoredProcedure)]
		public static DataSet McOrganizationSelectById(
			[NonCommandParameter] SqlConnection connection
			, [NonCommandParameter] SqlTransaction tran
			, Guid orzId
		)
		{
			SqlCommand command = SqlCommandGenerator.GenerateCommand(
				connection
				, null
				, orzId
			);
			if( tran != null )
				command.Transaction = tran;

			return Fill(command, "McOrganization");
		}

		/// <summary>One chart item with its title (ort_id, ort_name; NULL without one) and its outside mail address.</summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		[SqlCommandMethod(CommandType.StoredProcedure)]
		public static DataSet McOrganizationSelectById2(
			[NonCommandParameter] SqlConnection connection
			, Guid orzId
		)
		{
			SqlCommand command = SqlCommandGenerator.GenerateCommand(
				connection
				, null
				, orzId
			);
			return Fill(command, "McOrganization");
		}

		/// <summary>Adds an item (a team, orz_type 1, or a member, 2) under parentId and returns its orz_id.</summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		[SqlCommandMethod(CommandType.StoredProcedure)]
		public static Guid McOrganizationInsert(
			[NonCommandParameter] SqlConnection connection
			, [NonCommandParameter] SqlTransaction tran
			, Guid orId
			, [SqlParameter(128)] string name
			, int type
			, Guid memberId
			, Guid parentId
		)
		{
			SqlCommand command = SqlCommandGenerator.GenerateCommand(
				connection
				, null
				, orId
				, name
				, type
				, memberId
				, parentId
			);
			if( tran != null )
				command.Transaction = tran;

			return (Guid)command.ExecuteScalar();
		}

		/// <summary>Adds a member with an outside mail address (orz_type 3) under parentId and returns its orz_id.</summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		[SqlCommandMethod(CommandType.StoredProcedure)]
		public static Guid McOrganizationInsert4External(
			[NonCommandParameter] SqlConnection connection
			, [NonCommandParameter] SqlTransaction tran
			, Guid orId
			, [SqlParameter(128)] string name
			, [SqlParameter(256)] string extMailAddr
			, Guid parentId
		)
		{
			SqlCommand command = SqlCommandGenerator.GenerateCommand(
				connection
				, null
				, orId
				, name
				, extMailAddr
				, parentId
			);
			if( tran != null )
				command.Transaction = tran;

			return (Guid)command.ExecuteScalar();
		}

		/// <summary>Renames an item and/or moves it under another item; a NULL keeps that value.</summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		[SqlCommandMethod(CommandType.StoredProcedure)]
		public static void McOrganizationUpdate(
			[NonCommandParameter] SqlConnection connection
			, [NonCommandParameter] SqlTransaction tran
			, Guid orzId
			, SqlString name
			, SqlGuid parentId
		)
		{
			SqlCommand command = SqlCommandGenerator.GenerateCommand(
				connection
				, null
				, orzId
				, name
				, parentId
			);
			if( tran != null )
				command.Transaction = tran;

			command.ExecuteNonQuery();
		}

		/// <summary>A member's name, title (Guid.Empty: none) and view order.</summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		[SqlCommandMethod(CommandType.StoredProcedure)]
		public static void McOrganizationUpdate2(
			[NonCommandParameter] SqlConnection connection
			, [NonCommandParameter] SqlTransaction tran
			, Guid orzId
			, [SqlParameter(128)] string name
			, Guid ortId
			, int viewOrder
		)
		{
			SqlCommand command = SqlCommandGenerator.GenerateCommand(
				connection
				, null
				, orzId
				, name
				, ortId
				, viewOrder
			);
			if( tran != null )
				command.Transaction = tran;

			command.ExecuteNonQuery();
		}

		/// <summary>A team's name and view order.</summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		[SqlCommandMethod(CommandType.StoredProcedure)]
		public static void McOrganizationUpdate3(
			[NonCommandParameter] SqlConnection connection
			, [NonCommandParameter] SqlTransaction tran
			, Guid orzId
			, [SqlParameter(128)] string name
			, int viewOrder
		)
		{
			SqlCommand command = SqlCommandGenerator.GenerateCommand(
				connection
				, null
				, orzId
				, name
				, viewOrder
			);
			if( tran != null )
				command.Transaction = tran;

			command.ExecuteNonQuery();
		}

		/// <summary>An outside member's name, mail address and title (Guid.Empty: none).</summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		[SqlCommandMethod(CommandType.StoredProcedure)]
		public static void McOrganizationUpdate3(
			[NonCommandParameter] SqlConnection connection
			, [NonCommandParameter] SqlTransaction tran
			, Guid orzId
			, [SqlParameter(128)] string name
			, [SqlParameter(256)] string extMailAddr
			, Guid ortId
		)
		{
			SqlCommand command = SqlCommandGenerator.GenerateCommand(
				connection
				, null
				, orzId
				, name
				, extMailAddr
				, ortId
			);
			if( tran != null )
				command.Transaction = tran;

			command.ExecuteNonQuery();
		}

		/// <summary>The addresses that get a copy of what a team's members send, ';' after each.</summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		[SqlCommandMethod(CommandType.StoredProcedure)]
		public static void McOrganizationUpdateReferer(
			[NonCommandParameter] SqlConnection connection
			, Guid orzId
			, [SqlParameter(512)] string referer
		)
		{
			SqlCommand command = SqlCommandGenerator.GenerateCommand(
				connection
				, null
				, orzId
				, referer
			);
			command.ExecuteNonQuery();
		}

		/// <summary>Removes an item with everything under it.</summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		[SqlCommandMethod(CommandType.StoredProcedure)]
		public static void McOrganizationDelete(
			[NonCommandParameter] SqlConnection connection
			, [NonCommandParameter] SqlTransaction tran
			, Guid orzId
		)
		{
			SqlCommand command = SqlCommandGenerator.GenerateCommand(
				connection
				, null
				, orzId
			);
			if( tran != null )
				command.Transaction = tran;

			command.ExecuteNonQuery();
		}

		/// <summary>Renames a title and sets its view order; a name the chart has already is an error.</summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		[SqlCommandMethod(CommandType.StoredProcedure)]
		public static void McOrgzTitleUpdate(
			[NonCommandParameter] SqlConnection connection
			, [NonCommandParameter] SqlTransaction tran
			, Guid ortId
			, [SqlParameter(64)] string name
			, int viewOrder
		)
		{
			SqlCommand command = SqlCommandGenerator.GenerateCommand(
				connection
				, null
				, ortId
				, name
				, viewOrder
			);
			if( tran != null )
				command.Transaction = tran;

			command.ExecuteNonQuery();
		}

		/// <summary>Removes a title; the members that held it hold none.</summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		[SqlCommandMethod(CommandType.StoredProcedure)]
		public static void McOrgzTitleDelete(
			[NonCommandParameter] SqlConnection connection
			, [NonCommandParameter] SqlTransaction tran
			, Guid ortId
		)
		{
			SqlCommand command = SqlCommandGenerator.GenerateCommand(
				connection
				, null
				, ortId
			);
			if( tran != null )
				command.Transaction = tran;

			command.ExecuteNonQuery();
		}

		/// <summary>The access group of a chart's team: ag_id is the team's orz_id.</summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		[SqlCommandMethod(CommandType.StoredProcedure)]
		public static void McAccessGroupInsertByOrgz(
			[NonCommandParameter] SqlConnection connection
			, [NonCommandParameter] SqlTransaction tran
			, Guid dmId
			, Guid orzId
			, [SqlParameter(64)] string name
			, [SqlParameter(256)] string desc
		)
		{
			SqlCommand command = SqlCommandGenerator.GenerateCommand(
				connection
				, null
				, dmId
				, orzId
				, name
				, desc
			);
			if( tran != null )
				command.Transaction = tran;

			command.ExecuteNonQuery();
		}
	}
}
