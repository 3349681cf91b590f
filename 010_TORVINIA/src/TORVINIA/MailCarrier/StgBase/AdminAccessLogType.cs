namespace TORVINIA.MailCarrier.StgBase
{
	/// <summary>The operation of an admin access log row (al_operation) for a change to the domains; 9 is every change's operation.</summary>
	public enum AdminAccessLogType
	{
		Domains = 9,
	}
}
