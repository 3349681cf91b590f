using System;
using TORVINIA.MailCarrier.StgBase;

namespace TORVINIA.MailCarrier.WebSDK.Contact
{
	/// <summary>
	/// A member of a team: ID is the chart item (orz_id), MemberID the domain user (du_id) and
	/// MemberAccount the user's account. Name is the name shown in the chart; Title and
	/// MemberAccount are "" when there is none.
	/// </summary>
	public class OrganizationMember
	{
		public OrganizationMember(Guid id, Guid memberId, string memberAccount, string name, string title,
			Mcsp.OrgzNodeType orgzType)
		{
			ID = id;
			MemberID = memberId;
			MemberAccount = memberAccount;
			Name = name;
			Title = title;
			OrgzType = orgzType;
		}

		public Guid ID { get; private set; }

		public Guid MemberID { get; private set; }

		public string MemberAccount { get; private set; }

		public string Name { get; private set; }

		public string Title { get; private set; }

		public Mcsp.OrgzNodeType OrgzType { get; private set; }
	}
}
