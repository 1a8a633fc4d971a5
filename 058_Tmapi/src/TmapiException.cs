/*
 * Exception type carrying an int error code that callers read back through ErrorCode; the Api
 * wrappers throw it with -3 for a null target and -21 for a missing protocol block.
 */
using System;

namespace Tmapi
{
    public partial class TmapiException : Exception, IDisposable
    {
        // Fields
        private int m_snr;

        // Methods
        protected virtual void Dispose([global::System.Runtime.InteropServices.MarshalAs(global::System.Runtime.InteropServices.UnmanagedType.U1)] bool disposing)
        {
            if (disposing)
            {
                this.DisposeManaged();
            }
            else
            {
                this.ReleaseNative();
            }
        }

        public void Dispose()
        {
            this.Dispose(true);
            GC.SuppressFinalize(this);
        }

        private void DisposeManaged()
        {
        }

        private void ReleaseNative()
        {
        }

        // Instance Properties
        public int ErrorCode
        {
            // Read-only; casting the code to Result names it, for example (Result)(-21) is
            // E_BAD_PARAM.
            get
            {
                return this.m_snr;
            }
        }
    }
}
