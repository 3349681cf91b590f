/*
 * Declares small support types: an assembly attribute that takes a string and keeps nothing, a
 * 16-byte exception_ptr value whose copy and destroy go through Module1, data holders for LDAP
 * user and contact records, and the exception types of namespace e.
 * ModuleLoadExceptionHandlerException carries a nested exception beside the inner one and keeps it
 * through serialization and ToString. The user and contact classes only store what callers set,
 * with no checks.
 */
namespace vc.cppcli.attributes.g {

using System;

/// <summary>
/// Can appear several times on one assembly; the constructor ignores its argument, so an instance
/// carries no data.
/// </summary>
[AttributeUsage(AttributeTargets.Assembly, AllowMultiple=true)]
internal class CppInlineNamespaceAttribute : Attribute
{

    public CppInlineNamespaceAttribute(string A_0)
    {
    }
}
}


namespace std {

using System;
using System.Runtime.InteropServices;
using System.Runtime.CompilerServices;

/// <summary>
/// Size=16 fixes the struct at 16 bytes, although its one declared field takes 8.
/// </summary>
[StructLayout(LayoutKind.Sequential, Size=16), NativeCppClass]
internal struct exception_ptr
{
    [SpecialName]
    public unsafe static void _ExceptionPtrCopyAssign(exception_ptr* target, exception_ptr* source)
    {
        // A null target skips the copy; the source pointer is passed on as given.
        if (target != null)
            Module1.__ExceptionPtrCopy(target, source);
    }

    [SpecialName]
    public unsafe static void Dispose(exception_ptr* target)
    {
        Module1.__ExceptionPtrDestroy(target);
    }

long unnamed;
}
}


namespace TORVINIA.MailCarrier.AuxNet {

using System;

public class McLdapUser
{
    private string _uid;

    private string _password;

    private string _commonName;

    /// <summary>
    /// Stores the three values as given; the parameterless constructor leaves all three null.
    /// </summary>
    public McLdapUser(string uid, string password, string commonName)
    {
        _uid = uid;
        _password = password;
        _commonName = commonName;
    }

    public McLdapUser()
    {
    }

    public string Uid
    {
        get
        {
            return _uid;
        }
        set
        {
            _uid = value;
        }
    }

    public string Password
    {
        get
        {
            return _password;
        }
        set
        {
            _password = value;
        }
    }

    public string CommonName
    {
        get
        {
            return _commonName;
        }
        set
        {
            _commonName = value;
        }
    }
}
}


namespace TORVINIA.MailCarrier.AuxNet {

using System;

public class McLdapContact
{
    /// <summary>
    /// Every string field starts null; only the ID gets a value in the constructor.
    /// </summary>
    private string _surName;

    private string _displayName;

    private string _givenName;

    private string _nickName;

    private string _postalCode;

    private string _stateProvince;

    private string _streetAddress;

    private string _postalAddress;

    private string _company;

    private string _title;

    private string _ou;

    private string _telephoneNumber;

    private string _homePhone;

    private string _mail;

    private string _mobile;

    private string _pager;

    private string _fax;

    /// <summary>
    /// Typed as System.ValueType, so the Guid.Empty set in the constructor is boxed and the setter
    /// accepts any boxed value. A reader must cast, as in (Guid)contact.ID, which throws
    /// InvalidCastException if something other than a Guid was stored.
    /// </summary>
    private System.ValueType _id;

    public McLdapContact()
    {
        _id = System.Guid.Empty;
    }

    public System.ValueType ID
    {
        get
        {
            return _id;
        }
        set
        {
            _id = value;
        }
    }

    public string SurName
    {
        get
        {
            return _surName;
        }
        set
        {
            _surName = value;
        }
    }

    public string DisplayName
    {
        get
        {
            return _displayName;
        }
        set
        {
            _displayName = value;
        }
    }

    public string GivenName
    {
        get
        {
            return _givenName;
        }
        set
        {
            _givenName = value;
        }
    }

    public string NickName
    {
        get
        {
            return _nickName;
        }
        set
        {
            _nickName = value;
        }
    }

    public string PostalCode
    {
        get
        {
            return _postalCode;
        }
        set
        {
            _postalCode = value;
        }
    }

    public string StateProvince
    {
        get
        {
            return _stateProvince;
        }
        set
        {
            _stateProvince = value;
        }
    }

    public string StreetAddress
    {
        get
        {
            return _streetAddress;
        }
        set
        {
            _streetAddress = value;
        }
    }

    public string PostalAddress
    {
        get
        {
            return _postalAddress;
        }
        set
        {
            _postalAddress = value;
        }
    }

    public string Company
    {
        get
        {
            return _company;
        }
        set
        {
            _company = value;
        }
    }

    public string Title
    {
        get
        {
            return _title;
        }
        set
        {
            _title = value;
        }
    }

    public string OU
    {
        get
        {
            return _ou;
        }
        set
        {
            _ou = value;
        }
    }

    public string TelephoneNumber
    {
        get
        {
            return _telephoneNumber;
        }
        set
        {
            _telephoneNumber = value;
        }
    }

    public string HomePhone
    {
        get
        {
            return _homePhone;
        }
        set
        {
            _homePhone = value;
        }
    }

    public string Mail
    {
        get
        {
            return _mail;
        }
        set
        {
            _mail = value;
        }
    }

    public string Mobile
    {
        get
        {
            return _mobile;
        }
        set
        {
            _mobile = value;
        }
    }

    public string Pager
    {
        get
        {
            return _pager;
        }
        set
        {
            _pager = value;
        }
    }

    public string Fax
    {
        get
        {
            return _fax;
        }
        set
        {
            _fax = value;
        }
    }
}
}


namespace e {

using System;
using System.Runtime.Serialization;
using System.Security;

/// <summary>
/// Adds no members: each constructor passes its arguments to System.Exception, and the protected
/// one serves deserialization.
/// </summary>
[Serializable]
internal class Exception : System.Exception
{
    public Exception(string message) : base(message)
    {
    }

    public Exception(string message, System.Exception innerException) : base(message, innerException)
    {
    }

    protected Exception(SerializationInfo info, StreamingContext context) : base(info, context)
    {
    }
}

[Serializable]
internal class ModuleLoadException : System.Exception
{
    /// <summary>
    /// Message text for a second failure that follows the one which stopped the module from
    /// loading.
    /// </summary>
    public const string Nested = "A nested exception occurred after the primary exception that caused the C++ module to fail to load.\n";

    protected ModuleLoadException(SerializationInfo info, StreamingContext context) : base(info, context)
    {
    }

    public ModuleLoadException(string message, System.Exception innerException) : base(message, innerException)
    {
    }

    public ModuleLoadException(string message) : base(message)
    {
    }
}

[Serializable]
internal class ModuleLoadExceptionHandlerException : ModuleLoadException
{
    /// <summary>
    /// Placeholders: {0} is the type name, {1} the message, {2} the inner exception text and {3}
    /// the nested exception text.
    /// </summary>
    private const string formatString = "\n{0}: {1}\n--- Start of primary exception ---\n{2}\n--- End of primary exception ---\n\n--- Start of nested exception ---\n{3}\n--- End of nested exception ---\n";

    private System.Exception _nestedException;

    protected ModuleLoadExceptionHandlerException(SerializationInfo info, StreamingContext context) : base(info, context)
    {
        // Reads the value that GetObjectData stores under the same key, so the two key strings
        // must stay equal.
        NestedException = (System.Exception)info.GetValue("NestedException", typeof(System.Exception));
    }

    public ModuleLoadExceptionHandlerException(string message, System.Exception innerException, System.Exception nestedException) : base(message, innerException)
    {
        NestedException = nestedException;
    }

    public System.Exception NestedException
    {
        get
        {
            return _nestedException;
        }
        set
        {
            _nestedException = value;
        }
    }

    public override string ToString()
    {
        // A missing inner or nested exception prints as an empty section. For message m with
        // neither, the text starts with a line break, then the type name, a colon and m, followed
        // by the marker lines around two empty sections.
        string inner = InnerException != null ? InnerException.ToString() : string.Empty;
        string nested = NestedException != null ? NestedException.ToString() : string.Empty;

        return string.Format(formatString,
            GetType(),
            Message ?? string.Empty,
            inner ?? string.Empty,
            nested ?? string.Empty);
    }

    [SecurityCritical]
    public override void GetObjectData(SerializationInfo info, StreamingContext context)
    {
        base.GetObjectData(info, context);
        // The base data is written first, then the nested exception under its key, typed as
        // System.Exception to match the read in the protected constructor.
        info.AddValue("NestedException", NestedException, typeof(System.Exception));
    }
}
}
