namespace TORVINIA.MailCarrier.StgBase
{
	/// <summary>A yes/no column stored as an int (dm_default: 1 for the default domain).</summary>
	public enum YesNoType
	{
		No = 0,
		Yes = 1,
	}
}
