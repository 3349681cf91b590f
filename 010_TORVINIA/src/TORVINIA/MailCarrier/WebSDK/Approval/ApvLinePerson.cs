using System;

namespace TORVINIA.MailCarrier.WebSDK.Approval
{
	/// <summary>
	/// One entry of an approval line: its step, its rights, the caption shown for it (e.g. a
	/// title) and the domain user who takes it (DuId, empty until chosen).
	/// </summary>
	[Serializable]
	public class ApvLinePerson
	{
		public Guid Key { get; set; }
		public int StepNo { get; set; }
		public ApprovalPerson.AppRights AppRight { get; set; }
		public string Caption { get; set; }
		public string Name { get; set; }
		public string Department { get; set; }
		public Guid DuId { get; set; }

		/// <summary>The rights' first name (the enum's other names share their values).</summary>
		public string AppRightName
		{
			get
			{
				switch (AppRight)
				{
					case ApprovalPerson.AppRights.Writer: return "Writer";
					case ApprovalPerson.AppRights.Approver: return "Approver";
					case ApprovalPerson.AppRights.Agreement: return "Agreement";
					default: return "Reception";
				}
			}
		}
	}
}
