using System;
using System.Security.Cryptography;
using System.Text;

/// <summary>
/// Passwords stored as a one-way hash (McGlobalConfig "UseOnewayPassword"): SHA-256 of the
/// lowercased account, a colon and the password, as 64 lowercase hex characters.
/// </summary>
public class OnewayPassword
{
    public static bool Applied
    {
        get { return TORVINIA.MailCarrier.WebSDK.GlobalConfig.UseOnewayPassword; }
    }

    /// <summary>Whether new one-way passwords are hashed as UTF-8 (McGlobalConfig "UseOnewayPasswordUnicode").</summary>
    public static bool UnicodeApplied
    {
        get { return TORVINIA.MailCarrier.WebSDK.GlobalConfig.UseOnewayPasswordUnicode; }
    }

    /// <summary>The text encoded as ASCII.</summary>
    public static string GetSha256Hash(string uid, string password)
    {
        return Hash(Encoding.ASCII, uid, password);
    }

    /// <summary>The text encoded as UTF-8, for passwords outside ASCII.</summary>
    public static string GetSha256HashUnicode(string uid, string password)
    {
        return Hash(Encoding.UTF8, uid, password);
    }

    static string Hash(Encoding encoding, string uid, string password)
    {
        byte[] hash;
        using (SHA256 sha256 = SHA256.Create())
            hash = sha256.ComputeHash(encoding.GetBytes(uid.ToLower() + ":" + password));
        StringBuilder sb = new StringBuilder();
        foreach (byte b in hash)
            sb.Append(b.ToString("x2"));
        return sb.ToString();
    }
}
