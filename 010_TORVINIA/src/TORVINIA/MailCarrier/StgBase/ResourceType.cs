namespace TORVINIA.MailCarrier.StgBase
{
	/// <summary>
	/// The resource type given to a mailbox that a tool makes for a user (the mbType of
	/// Mcsp.McRsMailboxInsert); mboximport passes the same value as a number.
	/// </summary>
	public static class ResourceType
	{
		public const int Mailbox = 2;
	}
}
