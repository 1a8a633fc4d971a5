/*
 * Describes one target by id, name, address and port, and owns an optional native SNPS3Protocol
 * block through m_protocol. The properties can be set only inside the assembly. m_protocol is
 * public and is also read, freed and cleared by Api.UnRegisterCustomProtocol. Both Dispose paths
 * end in ReleaseProtocol.
 */
using System;

namespace Tmapi
{
    public class Target : IDisposable
    {
        // Fields
        private int m_id;
        private string m_name;
        private string m_ip;
        private uint m_port;
        /// <summary>
        /// Null means no block is held; a block stored here is freed with Module1.delete, either by
        /// this class or by Api.UnRegisterCustomProtocol.
        /// </summary>
        public unsafe SNPS3Protocol* m_protocol;

        // Methods
        protected virtual void Dispose([global::System.Runtime.InteropServices.MarshalAs(global::System.Runtime.InteropServices.UnmanagedType.U1)] bool disposing)
        {
            if (disposing)
            {
                this.DisposeManaged();
            }
            else
            {
                this.ReleaseProtocol();
            }
        }

        public void Dispose()
        {
            this.Dispose(true);
            GC.SuppressFinalize(this);
        }

        private void DisposeManaged()
        {
            this.ReleaseProtocol();
        }

        private unsafe void ReleaseProtocol()
        {
            if (this.m_protocol != null)
            {
                Module1.delete(this.m_protocol);
                // Setting the field to null makes a second Dispose, or a Dispose after
                // Api.UnRegisterCustomProtocol, skip the delete.
                this.m_protocol = null;
                return;
            }
        }

        public unsafe Target()
        {
            this.m_protocol = null;
            return;
        }

        // Instance Properties
        public int Id
        {
            get
            {
                return this.m_id;
            }
            internal
            set
            {
                this.m_id = value;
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
            internal
            set
            {
                this.m_name = value;
                return;
            }
        }

        // Instance Properties
        public string Ip
        {
            get
            {
                return this.m_ip;
            }
            internal
            set
            {
                this.m_ip = value;
                return;
            }
        }

        // Instance Properties
        public uint Port
        {
            get
            {
                return this.m_port;
            }
            internal
            set
            {
                this.m_port = value;
                return;
            }
        }
    }
}
