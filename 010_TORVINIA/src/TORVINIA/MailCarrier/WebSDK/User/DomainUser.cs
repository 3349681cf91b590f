using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;
using TORVINIA.MailCarrier.StgBase;
using TORVINIA.MailCarrier.WebSDK.Mail;

namespace TORVINIA.MailCarrier.WebSDK.User
{
	/// <summary>
	/// A domain user. The password evaluations are static and need no configuration: they score
	/// a plain password before it is stored, possibly only as a one-way hash.
	/// </summary>
	public partial class DomainUser
	{
		private Guid _duId;

		public DomainUser(Guid duId)
		{
			_duId = duId;
		}

		/// <summary>Sets the user's OTP secret; "" turns the OTP log on off. by names who did it.</summary>
		public void SetOtpSecretKey(string secret, string by)
		{
			using (System.Data.SqlClient.SqlConnection conn = new System.Data.SqlClient.SqlConnection(GlobalConfig.ConnString))
			{
				conn.Open();
				TORVINIA.MailCarrier.StgBase.Mcsp.McDomainUserUpdateOtpSecret(conn, _duId, secret);
			}
		}

		/// <summary>
		/// How many of the four character categories the password uses: upper-case letters,
		/// lower-case letters, digits and other characters. "Abc1" gives 3.
		/// </summary>
		public static int GetPasswordCharCategoryCount(string password)
		{
			bool upper = false, lower = false, digit = false, other = false;
			foreach (char c in password)
			{
				if (char.IsUpper(c))
					upper = true;
				else if (char.IsLower(c))
					lower = true;
				else if (char.IsDigit(c))
					digit = true;
				else
					other = true;
			}
			return (upper ? 1 : 0) + (lower ? 1 : 0) + (digit ? 1 : 0) + (other ? 1 : 0);
		}

		/// <summary>
		/// 1 when the password repeats the account: it holds the account id, or the id holds the
		/// password, in any case; otherwise 0.
		/// </summary>
		public static int EvalPasswordAccountDuplication(string account, string password)
		{
			string lowerAccount = account.ToLowerInvariant();
			string lowerPassword = password.ToLowerInvariant();
			if (lowerAccount.Length == 0 || lowerPassword.Length == 0)
				return 0;
			return (lowerPassword.Contains(lowerAccount) || lowerAccount.Contains(lowerPassword)) ? 1 : 0;
		}

		/// <summary>The user's mail rules in the order they apply (uf_sequence).</summary>
		public MailRule[] MailRules
		{
			get
			{
				SqlConnection conn = new SqlConnection(GlobalConfig.ConnString);
				List<MailRule> rules = new List<MailRule>();
				foreach (DataRow row in Mcsp.McUserFilterSelectByUser(conn, _duId).Tables[0].Rows)
				{
					MailRule rule = new MailRule((MailRule.RuleType)(int)row["uf_type"]);
					rule.ID = (Guid)row["uf_id"];
					rule.Apply = (bool)row["uf_apply"];
					rule.Name = (string)row["uf_name"];
					rule.CompareField = (MailRule.CompareFieldType)(int)row["uf_field"];
					rule.Keyword = (string)row["uf_keyword"];
					rule.Operator = (MailRule.OperatorType)(int)row["uf_operator"];
					rule.Action = (MailRule.ActionType)(int)row["uf_action"];
					rule.ActionParam = (string)row["uf_actionparam"];
					rules.Add(rule);
				}
				return rules.ToArray();
			}
		}

		/// <summary>Stores the rule after the user's others.</summary>
		public void AddMailRule(MailRule rule)
		{
			SqlConnection conn = new SqlConnection(GlobalConfig.ConnString);
			try
			{
				conn.Open();
				rule.ID = Mcsp.McUserFilterInsert(conn, null, _duId, rule.Name, rule.Apply, (int)rule.Type, (int)rule.CompareField,
					rule.Keyword, (int)rule.Operator, (int)rule.Action, rule.ActionParam);
			}
			finally
			{
				conn.Close();
			}
		}
	}
}
