namespace TORVINIA.MailCarrier.StgBase
{
	/// <summary>
	/// The resource type given to a mailbox that a tool makes for a user (the mbType of
	/// Mcsp.McRsMailboxInsert), as mboximport and emlimport pass it.
	/// </summary>
	public static class ResourceType
	{
		public const int Mailbox = 2;
	}
}
