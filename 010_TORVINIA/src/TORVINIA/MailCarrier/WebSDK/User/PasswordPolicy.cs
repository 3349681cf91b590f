using System;
using System.Data.SqlClient;
using TORVINIA.MailCarrier.StgBase;

namespace TORVINIA.MailCarrier.WebSDK.User
{
	/// <summary>
	/// The password policy of the mail accounts, kept in McGlobalConfig ("PwdMinLength",
	/// "PwdMaxAge" in days, "PwdMatchRuleCount": how many of the four character categories a
	/// password must use). A check gives a four-letter code, one place for each rule, "-" where
	/// the password breaks it: A (age), C (categories), D (does not contain the account), L (length).
	/// </summary>
	public class PasswordPolicy
	{
		public int MinPasswordLen { get; set; }
		public int MaxPasswordAge { get; set; }
		public int MatchRuleCount { get; set; }

		/// <summary>Reads the policy; without one: 8 characters, 90 days, 2 categories.</summary>
		public PasswordPolicy()
		{
			using (SqlConnection conn = new SqlConnection(GlobalConfig.ConnString))
			{
				conn.Open();
				MinPasswordLen = Read(conn, "PwdMinLength", 8);
				MaxPasswordAge = Read(conn, "PwdMaxAge", 90);
				MatchRuleCount = Read(conn, "PwdMatchRuleCount", 2);
			}
		}

		public void Update()
		{
			using (SqlConnection conn = new SqlConnection(GlobalConfig.ConnString))
			{
				conn.Open();
				Mcsp.McGlobalConfigUpdate(conn, null, "PwdMinLength", MinPasswordLen.ToString());
				Mcsp.McGlobalConfigUpdate(conn, null, "PwdMaxAge", MaxPasswordAge.ToString());
				Mcsp.McGlobalConfigUpdate(conn, null, "PwdMatchRuleCount", MatchRuleCount.ToString());
			}
		}

		/// <summary>Checks a plain password. An administrator's password does not age.</summary>
		public bool Check(string account, string password, DateTime pwdSetDate, bool isAdmin, out string policy)
		{
			return Check4OnewayPassword(account, pwdSetDate, isAdmin, password.Length,
				DomainUser.GetPasswordCharCategoryCount(password),
				DomainUser.EvalPasswordAccountDuplication(account, password), out policy);
		}

		/// <summary>Checks what was recorded of a one-way password when it was set.</summary>
		public bool Check4OnewayPassword(string account, DateTime pwdSetDate, bool isAdmin, int pwdLength, int pwdCategoryCount, int pwdAccountDupCheck, out string policy)
		{
			policy = (isAdmin || MaxPasswordAge <= 0 || pwdSetDate.AddDays(MaxPasswordAge) >= DateTime.UtcNow ? "A" : "-")
				+ (pwdCategoryCount >= MatchRuleCount ? "C" : "-")
				+ (pwdAccountDupCheck == 0 ? "D" : "-")
				+ (pwdLength >= MinPasswordLen ? "L" : "-");
			return policy.IndexOf('-') < 0;
		}

		/// <summary>A one-way password with nothing recorded: only its age can be checked.</summary>
		public bool Check4OnewayPassword(string account, DateTime pwdSetDate, bool isAdmin, out string policy)
		{
			policy = (isAdmin || MaxPasswordAge <= 0 || pwdSetDate.AddDays(MaxPasswordAge) >= DateTime.UtcNow ? "A" : "-") + "---";
			return false;
		}

		static int Read(SqlConnection conn, string name, int defaultValue)
		{
			string value;
			Mcsp.McGlobalConfigGetValue(conn, name, out value);
			int n;
			return int.TryParse(value, out n) ? n : defaultValue;
		}
	}
}
