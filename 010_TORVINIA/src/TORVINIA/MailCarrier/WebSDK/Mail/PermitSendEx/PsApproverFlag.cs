using System;

namespace TORVINIA.MailCarrier.WebSDK.Mail.PermitSendEx
{
	/// <summary>A confirmer's options (cr_flag).</summary>
	[Flags]
	public enum PsApproverFlag
	{
		/// <summary>Mail left unconfirmed for PermitSendAutoApvWaitMin minutes is sent on.</summary>
		UseWaitTime = 0x0001,
	}
}
