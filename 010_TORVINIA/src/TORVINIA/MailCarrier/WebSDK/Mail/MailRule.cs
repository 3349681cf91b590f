using System;

namespace TORVINIA.MailCarrier.WebSDK.Mail
{
	/// <summary>
	/// A rule a domain user's incoming mail goes through (a McUserFilter row): when the field
	/// compared matches the keyword, the action is taken with its parameter (for MoveToMailbox the
	/// id of the folder).
	/// </summary>
	public class MailRule
	{
		public enum RuleType
		{
			FilterRule = 1,
		}

		[Flags]
		public enum CompareFieldType
		{
			Recipient = 2,
			/// <summary>The keyword names a header field to compare with.</summary>
			Separator = 0x100,
		}

		public enum OperatorType
		{
			Matches = 1,
		}

		public enum ActionType
		{
			MoveToMailbox = 1,
		}

		public MailRule(RuleType type)
		{
			Type = type;
			Name = "";
			Keyword = "";
			ActionParam = "";
		}

		/// <summary>uf_id; Guid.Empty until the rule is stored.</summary>
		public Guid ID { get; internal set; }

		public RuleType Type { get; private set; }
		public bool Apply { get; set; }
		public string Name { get; set; }
		public CompareFieldType CompareField { get; set; }
		public string Keyword { get; set; }
		public OperatorType Operator { get; set; }
		public ActionType Action { get; set; }
		public string ActionParam { get; set; }
	}
}
