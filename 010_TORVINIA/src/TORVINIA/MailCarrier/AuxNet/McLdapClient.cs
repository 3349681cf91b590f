/*
 * Holds a pointer to a native LDAP client in 32 bytes from Module1.@new, built by
 * Module1.ConstructLdapClient. Close hands it to Module1.CloseLdapClient, and Dispose(true) calls
 * the __dtor_ method.
 */
using System;
using System.Runtime.InteropServices;

namespace TORVINIA.MailCarrier.AuxNet
{
    public partial class McLdapClient : IDisposable
    {
        public unsafe McLdapClient()
        {
            CLdapClient* ldap = (CLdapClient*)Module1.@new(32ul);
            try
            {
                _ldap = ldap != null ? Module1.ConstructLdapClient(ldap) : null;
            }
            catch
            {
                // If construction throws, the block is freed with the same size and the exception
                // rethrown; a null allocation leaves _ldap null and skips construction.
                Module1.delete(ldap, 32ul);
                throw;
            }
        }

        public unsafe void Close()
        {
            Module1.CloseLdapClient(_ldap);
        }

        public int LastErrorCode
        {
            get
            {
                return (int)_lastErrorCode;
            }
        }

        private unsafe void ThrowException(char* funcName)
        {
            // Source gets a copy of the null-terminated string that funcName points to.
            System.Exception ex = new System.Exception(LastErrorText);
            ex.Source = new string(funcName);
            throw ex;
        }

        protected virtual void Dispose([MarshalAs(UnmanagedType.U1)] bool A_0)
        {
            if (A_0)
            {
                __dtor_AuxNet_McLdapClient__();
            }
        }

        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        private unsafe CLdapClient* _ldap;

        private uint _lastErrorCode;
    }
}
