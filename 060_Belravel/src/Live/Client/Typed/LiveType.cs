namespace Belravel.Live.Client.Typed
{
    using System;
    using System.Diagnostics.CodeAnalysis;

    /// <summary>
    /// Describes a type known to the server, identified by a handle, a declared name and a byte
    /// size.
    /// </summary>
    public class LiveType
    {
        /// <summary>
        /// Gets the name of the structure as declared in the server's assembly.
        /// </summary>
        public string Name
        {
            get
            {
                return this.m_name;
            }
        }

        /// <summary>
        /// Gets the size of the structure indicated by the client.
        /// </summary>
        public Int32 Size
        {
            get
            {
                return this.m_size;
            }
        }

        // A permanent unique number representing the type.
        public UInt32 Handle
        {
            get
            {
                return this.m_handle;
            }
        }

        /// <summary>
        /// Handle, name and size are only read here; no shown code in this class assigns them.
        /// </summary>
        private UInt32 m_handle;
        private String m_name;
        private Int32 m_size;
    }
}
