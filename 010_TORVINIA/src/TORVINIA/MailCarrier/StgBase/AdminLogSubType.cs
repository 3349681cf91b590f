namespace TORVINIA.MailCarrier.StgBase
{
	/// <summary>al_operation of the admin access log written by the access group screens.</summary>
	public enum AdminLogSubType
	{
		AccessGroup = 9,
	}
}
