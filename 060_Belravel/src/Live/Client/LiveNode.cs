namespace Belravel.Live.Client
{
    using System;
    using System.Diagnostics.CodeAnalysis;
    using System.Runtime.InteropServices;

    /// <summary>
    /// Base for objects reached through a connection. The handle, owner and name are fixed when the
    /// node is built.
    /// </summary>
    public abstract class LiveNode
    {
        internal LiveNode(UInt32 handle, LiveConnection owner, String name)
        {
            this.m_handle = handle;
            this.m_owner  = owner;
            this.m_name   = name;
        }

        public abstract Boolean IsValid
        {
            // Marshalled as a one-byte boolean for callers in C++/CLI.
            [return: MarshalAs(UnmanagedType.U1)]
            get;
        }

        /// <summary>
        /// Drops the node's managed state and unmanaged ties; each subclass supplies its own.
        /// </summary>
        internal abstract void Cleanup();

        //
        // A convenient way to access the name this node may have been declared
        // with server-side. Although names are used internally to associate
        // clients with server items, this is the preferred way to access this
        // metadata.
        //

        public String Name
        {
            get
            {
                return this.m_name;
            }
        }

        public LiveConnection Connection
        {
            get
            {
                return this.m_owner;
            }
        }

        //
        // A handle is a unique permanent index for this node. Because nodes may
        // never be deleted, this acts as a perfect ID to compare nodes or
        // represent nodes inside unmanaged context.
        //

        public UInt32 Handle
        {
            get
            {
                return this.m_handle;
            }
        }

        private UInt32 m_handle;
        private LiveConnection m_owner;
        private String m_name;
    }
}
