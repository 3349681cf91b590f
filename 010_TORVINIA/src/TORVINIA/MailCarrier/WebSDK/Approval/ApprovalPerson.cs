using System;

namespace TORVINIA.MailCarrier.WebSDK.Approval
{
	/// <summary>A person of an approval line.</summary>
	public class ApprovalPerson
	{
		/// <summary>
		/// What the person does on the document (the export's app_rights): the writer drafts it,
		/// an approver decides, an agreement person is asked for his consent, a reception person
		/// receives it. The second names are the same rights as the approval line editor calls them.
		/// </summary>
		public enum AppRights
		{
			Writer = 1,
			Approver = 2,
			APV = Approver,
			Agreement = 3,
			VIEW = Agreement,
			Reception = 4,
			ONEWAY = Reception,
		}
	}
}
