/*
 * Describes a target through its Target reference, name, type, info text, home and file-serve
 * directories and a 64-bit boot value, together with a TargetInfoFlags value. All setters are
 * public, unlike Target, so any caller can fill or change every field. Nothing in the class ties
 * Flags to which of the other fields are set; whoever writes them has to keep the two consistent.
 */
using System;

namespace Tmapi
{
    public class TargetInfo : IDisposable
    {
        // Fields
        private TargetInfoFlags m_flags;
        /// <summary>
        /// Held by reference; disposing this object leaves that Target and its protocol block
        /// untouched.
        /// </summary>
        private Target m_target;
        private string m_name;
        private string m_type;
        private string m_info;
        private string m_homeDir;
        private string m_fileServeDir;
        private ulong m_boot;

        // Methods
        public TargetInfo()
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
        /// DisposeManaged and ReleaseNative are both empty, so Dispose only calls
        /// GC.SuppressFinalize; this class holds no native memory to free.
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
        public TargetInfoFlags Flags
        {
            get
            {
                return this.m_flags;
            }
            // Flags combine bitwise, for example NAME | INFO gives 6; the setter stores any value
            // without checking it against the fields.
            set
            {
                this.m_flags = value;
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
            // Replacing hTarget only swaps the reference; the previous Target is not disposed.
            set
            {
                this.m_target = value;
                return;
            }
        }

        // Instance Properties
        public string Name
        {
            get
            {
                return this.m_name;
            }
            set
            {
                this.m_name = value;
                return;
            }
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
        public string Info
        {
            get
            {
                return this.m_info;
            }
            set
            {
                this.m_info = value;
                return;
            }
        }

        // Instance Properties
        public string HomeDir
        {
            get
            {
                return this.m_homeDir;
            }
            set
            {
                this.m_homeDir = value;
                return;
            }
        }

        // Instance Properties
        public string FileServeDir
        {
            get
            {
                return this.m_fileServeDir;
            }
            set
            {
                this.m_fileServeDir = value;
                return;
            }
        }

        // Instance Properties
        public ulong Boot
        {
            get
            {
                return this.m_boot;
            }
            set
            {
                this.m_boot = value;
                return;
            }
        }
    }
}
