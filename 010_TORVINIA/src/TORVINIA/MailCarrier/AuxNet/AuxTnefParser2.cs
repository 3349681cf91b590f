using System;
using System.Runtime.ExceptionServices;
using System.Runtime.InteropServices;
using System.Security;

namespace TORVINIA.MailCarrier.AuxNet
{
    public class AuxTnefParser2 : IDisposable
    {
        #region [ Public Methods ]

        public unsafe AuxTnefParser2()
        {
            // Set to null so UnInit finds nothing to free if Init throws.
            _parser = null;

            Init();
        }
        #endregion


        #region [ Protected Methods ]

        [SecurityCritical]
        private void __dtor_tnefparser_AuxTnefParser2__()
        {
            UnInit();
        }

        [SecurityCritical]
        private void __dtor_tnefparser_AuxTnefParser2___0()
        {
            UnInit();
        }

        protected unsafe void Init()
        {
            // Allocates 4688 bytes for the native parser. If the constructor throws, the block is
            // freed and the exception rethrown.
            CTnefParser2* parser = (CTnefParser2*)Module1.@new(4688ul);
            try
            {
                _parser = parser != null ? Module1.ConstructTnefParser2(parser) : null;
            }
            catch
            {
                Module1.delete(parser, 4688ul);
                throw;
            }
        }

        protected unsafe void UnInit()
        {
            // The destructor runs before the memory is freed. The field is then reset to null, so
            // a second call does nothing.
            CTnefParser2* parser = _parser;
            if (parser != null)
            {
                Module1.DestructTnefParser2(parser);
                Module1.delete(parser, 4688ul);
                _parser = null;
            }
        }

       [HandleProcessCorruptedStateExceptions]
        protected virtual void Dispose([MarshalAs(UnmanagedType.U1)] bool A_0)
        {
            if (A_0)
            {
                UnInit();
            }
            else
            {
                UnInit();
            }
        }

        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }
        #endregion


        #region [ Private Fields ]

        private unsafe CTnefParser2* _parser;
        #endregion
    }
}
