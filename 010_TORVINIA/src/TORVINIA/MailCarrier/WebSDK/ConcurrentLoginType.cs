namespace TORVINIA.MailCarrier.WebSDK
{
	/// <summary>How the web access service treats a second login of the same account (McGlobalConfig
	/// "PreventConcurrentLoginType"); None allows it.</summary>
	public enum ConcurrentLoginType
	{
		None = 0,
	}
}
