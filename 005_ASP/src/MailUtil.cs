/*
 * Checks that an account name uses only allowed characters by requiring the first regex match to
 * span the whole string.
 */
using System.Text.RegularExpressions;

public class MailUtil
{
	public MailUtil()
	{
	}

    public static bool IsValidMailAccount(string account) {
        Regex regex = new Regex(@"[-.'!=_#$%&\w\x22]+", 
            RegexOptions.IgnoreCase);
        Match match = regex.Match(account);
        return (match.Length == account.Length);
    }
}
