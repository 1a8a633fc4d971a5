/*
 * Pairs a type string with its description, both publicly settable.
 */
using System;

namespace Tmapi
{
    public class TargetType : IDisposable
    {
        // Fields
        private string m_type;
        private string m_description;

        // Methods
        public TargetType()
        {
            return;
        }

        /// <summary>
        /// disposing only selects which empty hook runs; either way no field is cleared, so the
        /// object still works after disposal.
        /// </summary>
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

        /// <summary>
        /// Both cleanup hooks are empty, so Dispose only suppresses finalization; there is nothing
        /// native to release.
        /// </summary>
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
        public string Type
        {
            get
            {
                return this.m_type;
            }
            set
            {
                this.m_type = value;
                return;
            }
        }

        // Instance Properties
        public string Description
        {
            get
            {
                return this.m_description;
            }
            set
            {
                this.m_description = value;
                return;
            }
        }
    }
}
