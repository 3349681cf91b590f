namespace TORVINIA.MailCarrier.StgBase
{
	/// <summary>The operation of an admin access log row (al_operation) for a change to a user; 9 is every change's operation.</summary>
	public enum AdminHistoryServiceType
	{
		UserConfigChanged = 9,
	}
}
