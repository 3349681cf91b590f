/*
 * Owns one MimeKit TnefPart. The constructor creates it through Init, and UnInit releases it.
 * Dispose calls UnInit for either value of disposing, and so do the two __dtor_ methods. After the
 * first release the field is null, so any number of later calls can happen in any order.
 */
using System;
using System.Runtime.ExceptionServices;
using System.Runtime.InteropServices;
using System.Security;
using MimeKit.Tnef;

namespace TORVINIA.MailCarrier.AuxNet
{
    public class AuxTnefParser2 : IDisposable
    {
        #region [ Public Methods ]

        public AuxTnefParser2()
        {
            // The field is null until Init has created the part.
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

        protected void Init()
        {
            // The TNEF part (winmail.dat) is read by MimeKit.
            _parser = new TnefPart();
        }

        protected void UnInit()
        {
            // The field is reset to null, so a second call does nothing.
            TnefPart parser = _parser;
            if (parser != null)
            {
                parser.Dispose();
                _parser = null;
            }
        }

       [HandleProcessCorruptedStateExceptions]
        protected virtual void Dispose([MarshalAs(UnmanagedType.U1)] bool disposing)
        {
            if (disposing)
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

        private TnefPart _parser;
        #endregion
    }
}
