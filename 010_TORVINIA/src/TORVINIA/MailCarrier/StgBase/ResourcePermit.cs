namespace TORVINIA.MailCarrier.StgBase
{
	/// <summary>
	/// The access a user gets to a mailbox a tool makes for them (the accessFlag of
	/// Mcsp.McResourceDomainUserInsert): full control, as mboximport and emlimport pass it.
	/// </summary>
	public static class ResourcePermit
	{
		public const int Mailbox = 0xfffffff;
	}
}
