using System;

namespace TORVINIA.MailCarrier.WebSDK.User
{
	/// <summary>
	/// A domain user. The password evaluations are static and need no configuration: they score
	/// a plain password before it is stored, possibly only as a one-way hash.
	/// </summary>
	public partial class DomainUser
	{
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
			string a = account.ToLowerInvariant();
			string p = password.ToLowerInvariant();
			if (a.Length == 0 || p.Length == 0)
				return 0;
			return (p.Contains(a) || a.Contains(p)) ? 1 : 0;
		}
	}
}
