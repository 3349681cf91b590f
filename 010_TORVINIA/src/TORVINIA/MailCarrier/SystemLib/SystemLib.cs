namespace TORVINIA.MailCarrier.SystemLib
{
	/// <summary>
	/// The namespace TORVINIA.MailCarrier.SystemLib, which the RTDS settings page imports and uses
	/// nothing from; this type gives the namespace to the compiler.
	/// </summary>
	internal static class SystemLibNamespace
	{
	}
}
