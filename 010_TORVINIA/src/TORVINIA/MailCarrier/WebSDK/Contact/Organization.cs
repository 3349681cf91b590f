using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;
using TORVINIA.MailCarrier.StgBase;

namespace TORVINIA.MailCarrier.WebSDK.Contact
{
	/// <summary>
	/// An organization chart of a domain as a tree: its top-level teams (Parts), each with its
	/// sub-teams and its members. Load reads it from the database GlobalConfig names.
	/// </summary>
	public class Organization
	{
		private Guid _orId;
		private List<OrganizationPart> _parts = new List<OrganizationPart>();

		public Organization(Guid orId)
		{
			_orId = orId;
		}

		public List<OrganizationPart> Parts
		{
			get { return _parts; }
		}

		/// <summary>
		/// Reads the chart: the teams of each level by view order, then name; with loadMembers
		/// each team's members too (every item under it that is no team), by their title's view
		/// order (highest first), their own view order, then name.
		/// </summary>
		public void Load(bool loadMembers)
		{
			SqlConnection conn = new SqlConnection(GlobalConfig.ConnString);
			DataTable dt = Mcsp.McOrganizationSelectByOrId2(conn, _orId).Tables[0];

			_parts.Clear();
			LoadParts(dt, Guid.Empty, _parts, loadMembers);
		}

		private static void LoadParts(DataTable dt, Guid parentId, List<OrganizationPart> parts, bool loadMembers)
		{
			int partType = (int)Mcsp.OrgzNodeType.Part;
			foreach (DataRow row in dt.Select(string.Format("orz_parent='{0}' AND orz_type={1}", parentId, partType), "orz_vieworder,orz_name"))
			{
				OrganizationPart part = new OrganizationPart((Guid)row["orz_id"], (string)row["orz_name"]);
				LoadParts(dt, part.ID, part.Parts, loadMembers);

				if (loadMembers)
				{
					foreach (DataRow member in dt.Select(string.Format("orz_parent='{0}' AND orz_type<>{1}", part.ID, partType), "ort_vieworder desc,orz_vieworder,orz_name"))
					{
						part.Members.Add(new OrganizationMember((Guid)member["orz_id"], (Guid)member["orz_member_id"],
							member["du_userId"] as string ?? "", (string)member["orz_name"], member["ort_name"] as string ?? "",
							(Mcsp.OrgzNodeType)(int)member["orz_type"]));
					}
				}
				parts.Add(part);
			}
		}

		/// <summary>
		/// Puts the access groups of the chart's teams in step with the chart: each team has its
		/// group (ag_id is the team's orz_id, named after it), holding every domain user who is a
		/// member of the team or of a team under it, and no one else.
		/// </summary>
		public void RebuildAccessGroup()
		{
			SqlConnection conn = new SqlConnection(GlobalConfig.ConnString);
			DataTable chart = Mcsp.McRsOrganizationSelectById(conn, _orId).Tables[0];
			if (chart.Rows.Count == 0)
				return;
			Guid dmId = (Guid)chart.Rows[0]["or_owner_id"];
			DataTable dt = Mcsp.McOrganizationSelectByOrId2(conn, _orId).Tables[0];
			DataTable groups = Mcsp.McAccessGroupSelectByDomain(conn, dmId).Tables[0];

			try
			{
				conn.Open();
				foreach (DataRow part in dt.Select("orz_type=" + (int)Mcsp.OrgzNodeType.Part))
				{
					Guid partId = (Guid)part["orz_id"];
					if (groups.Select(string.Format("ag_id='{0}'", partId)).Length == 0)
						Mcsp.McAccessGroupInsertByOrgz(conn, null, dmId, partId, (string)part["orz_name"], "");

					HashSet<Guid> members = new HashSet<Guid>();
					AddMembers(dt, partId, members);
					foreach (DataRow user in Mcsp.McAccessGroupUserSelectByGroup(conn, partId, dmId).Tables[0].Rows)
						if (!members.Remove((Guid)user["du_id"]))
							Mcsp.McAccessGroupUserDelete(conn, null, partId, (Guid)user["du_id"]);
					foreach (Guid duId in members)
						Mcsp.McAccessGroupUserInsert(conn, null, partId, duId);
				}
			}
			finally
			{
				conn.Close();
			}
		}

		private static void AddMembers(DataTable dt, Guid partId, HashSet<Guid> members)
		{
			foreach (DataRow row in dt.Select(string.Format("orz_parent='{0}'", partId)))
			{
				if ((int)row["orz_type"] == (int)Mcsp.OrgzNodeType.Part)
					AddMembers(dt, (Guid)row["orz_id"], members);
				else if ((int)row["orz_type"] == (int)Mcsp.OrgzNodeType.Member)
					members.Add((Guid)row["orz_member_id"]);
			}
		}
	}
}
