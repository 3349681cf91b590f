/// <summary>
/// A login user of the Mailer (LoginUser).
/// </summary>
public class User
{
    /// <summary>LoginUser.lu_type.</summary>
    public enum AccountType
    {
        Adminstrator = 1,
        User = 2,
    }
}
