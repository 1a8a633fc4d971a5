/*
 * Carries a size, the Target an event concerns and its TargetEventType. The setters are internal,
 * so only code inside the assembly can fill it in.
 */
using System;

namespace Tmapi
{
    public class TargetEventHeader : IDisposable
    {
        // Fields
        private uint m_size;
        /// <summary>
        /// Held only as a reference; this header never disposes the Target it points to.
        /// </summary>
        private Target m_target;
        private TargetEventType m_event;

        // Methods
        public TargetEventHeader()
        {
            return;
        }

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
        /// DisposeManaged and ReleaseNative are empty, so calling Dispose only suppresses
        /// finalization and leaves every field, including the Target, as it was.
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
        public uint Size
        {
            get
            {
                return this.m_size;
            }
            internal
            set
            {
                this.m_size = value;
                return;
            }
        }

        // Instance Properties
        public Target hTarget
        {
            get
            {
                return this.m_target;
            }
            internal
            set
            {
                this.m_target = value;
                return;
            }
        }

        // Instance Properties
        public TargetEventType Event
        {
            get
            {
                return this.m_event;
            }
            internal
            set
            {
                this.m_event = value;
                return;
            }
        }
    }
}
