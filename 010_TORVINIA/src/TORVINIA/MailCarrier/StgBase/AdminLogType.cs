namespace TORVINIA.MailCarrier.StgBase
{
	/// <summary>al_operation of the admin access log: an administrator changed a setting.</summary>
	public enum AdminLogType
	{
		AdminModified = 9,
	}
}
