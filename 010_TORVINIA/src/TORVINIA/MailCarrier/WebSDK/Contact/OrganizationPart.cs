/*
 * Organization.LoadParts fills each new team's Parts by recursion, and fills its Members only when
 * members are loaded.
 */
using System;
using System.Collections.Generic;

namespace TORVINIA.MailCarrier.WebSDK.Contact
{
	/// <summary>A team of an organization chart with its sub-teams and members.</summary>
	public class OrganizationPart
	{
		/// <summary>
		/// Both lists start empty and are never replaced, so callers add to the lists the
		/// properties return.
		/// </summary>
		private List<OrganizationPart> _parts = new List<OrganizationPart>();
		private List<OrganizationMember> _members = new List<OrganizationMember>();

		public OrganizationPart(Guid id, string name)
		{
			ID = id;
			Name = name;
		}

		/// <summary>orz_id.</summary>
		public Guid ID { get; private set; }

		public string Name { get; private set; }

		public List<OrganizationPart> Parts
		{
			get { return _parts; }
		}

		public List<OrganizationMember> Members
		{
			get { return _members; }
		}
	}
}
