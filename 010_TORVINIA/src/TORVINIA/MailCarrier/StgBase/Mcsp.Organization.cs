using System;
using System.Data;
using System.Data.SqlClient;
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
	}
}
