using System;

namespace TORVINIA.MailCarrier.StgBase.MqCv
{
	/// <summary>
	/// A domain's message filters, in McDomainSpam.dms_flag beside Mcsp.SpamFilterFlag's bits:
	/// which word lists apply, the size limit, and the checks of a missing subject and of a
	/// local sender.
	/// </summary>
	[Flags]
	public enum MsgFilterFlag
	{
		FromFilter = 0x1000,
		SubjectFilter = 0x2000,
		BodyFilter = 0x4000,
		AttachFilter = 0x8000,
		MailfromFilter = 0x10000,
		MaxSize = 0x20000,
		NoSubjectChk = 0x40000,
		NoLocalSenderChk = 0x80000,
	}
}
