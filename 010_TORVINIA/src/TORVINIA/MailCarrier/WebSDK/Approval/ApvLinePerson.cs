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

		public string AppRightName
		{
			get { return AppRight.ToString(); }
		}
	}
}
