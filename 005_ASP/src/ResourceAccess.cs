using System;
using TORVINIA.MailCarrier.StgBase;

/// <summary>
/// One entry of a resource's access list (Domain_Access_ResourceAccess): a group's or a user's
/// id and the access bits granted.
/// </summary>
public class ResourceAccess
{
	public enum EnumOwnerType
	{
		EOT_USERGROUP = Mcsp.ResourceAccessType.AccessGroup,
		EOT_DOMAINUSER = Mcsp.ResourceAccessType.DomainUser,
	}

	public enum OwnerTypeEnum
	{
		GROUP = Mcsp.ResourceAccessType.AccessGroup,
		USER = Mcsp.ResourceAccessType.DomainUser,
	}

	/// <summary>
	/// The owner's kind. The forms compare it with each of the enums that name it (and with 0,
	/// a group), so it converts from all of them.
	/// </summary>
	public struct Kind
	{
		readonly int value;

		Kind(int value)
		{
			this.value = value;
		}

		public static implicit operator Kind(int value) { return new Kind(value); }
		public static implicit operator Kind(EnumOwnerType value) { return new Kind((int)value); }
		public static implicit operator Kind(OwnerTypeEnum value) { return new Kind((int)value); }
		public static implicit operator Kind(Mcsp.ResourceAccessType value) { return new Kind((int)value); }
		public static implicit operator Kind(Mcsp.ResourceAccessOwnerType value) { return new Kind((int)value); }
		public static explicit operator Mcsp.OwnerType(Kind kind) { return (Mcsp.OwnerType)kind.value; }
		public static bool operator ==(Kind a, Kind b) { return a.value == b.value; }
		public static bool operator !=(Kind a, Kind b) { return a.value != b.value; }
		public override bool Equals(object obj) { return obj is Kind && ((Kind)obj).value == value; }
		public override int GetHashCode() { return value; }
	}

	public Kind OwnerType { get; set; }
	public Guid OwnerId { get; set; }
	public int AccessFlag { get; set; }
}
