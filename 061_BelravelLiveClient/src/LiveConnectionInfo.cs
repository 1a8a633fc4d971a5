using System.Net.Sockets;

namespace Belravel.Live.Client
{
    /// <summary>Indicates endianness.</summary>
    public enum Endian
    {
        /// <summary>Little endian.</summary>
        Little = 0,
        /// <summary>Big endian.</summary>
        Big = 1,
        // The state-machine debugger (064) spells Little as kLittleEndian.
        /// <summary>Little endian (alias of <see cref="Little"/>).</summary>
        kLittleEndian = Little,
    };


    /// <summary>Defines LiveEdit connection info.</summary>
    public class LiveConnectionInfo
    {
        /// <summary>Description of host.</summary>
        private string m_description;

        /// <summary>Maximum number of nodes supported by host.</summary>
        private int m_maxNodes;

        /// <summary>Maximum character length of node name that host supports.</summary>
        private int m_maxNodeNameLength;

        /// <summary>Maximum LiveItem size that host supports in number of bytes.</summary>
        private int m_maxItemSize;

        /// <summary>Endianness of host.</summary>
        private Endian m_serverEndian;

        /// <summary>Endianness of client.</summary>
        private Endian m_clientEndian;

        /// <summary>
        /// CTOR.
        /// </summary>
        public LiveConnectionInfo(string description, int maxNodes, int maxNodeNameLength, int maxItemSize, Endian serverEndian, Endian clientEndian)
        {
            // The limits are stored without validation. Callers should treat zero or negative
            // values as the host reported them.
            m_description = description;
            m_maxNodes = maxNodes;
            m_maxNodeNameLength = maxNodeNameLength;
            m_maxItemSize = maxItemSize;
            // The server and client byte orders are kept separately. When they differ, raw item
            // bytes must be swapped before they are read as numbers.
            m_serverEndian = serverEndian;
            m_clientEndian = clientEndian;
        }
        
        /// <summary>
        /// Gets a description of the connection. This is typically displayed to 
        /// the user.
        /// </summary>
        public string Description
        {
            get
            {
                return m_description;
            }
        }
                
        /// <summary>
        /// Gets the maximum number of <see cref="ILiveNode"/> derivatives that can be created on the target.
        /// </summary>
        public int MaxNodes
        {
            get 
            {
                return m_maxNodes;
            }
        }

        /// <summary>
        /// Gets the maximum length of a node name (a <see cref="string"/>) that can be
        /// created on the target.
        /// </summary>
        public int MaxNodeNameLength
        {
            get
            {
                return m_maxNodeNameLength;
            }
        }

        /// <summary>
        /// Gets the maximum size of a <see cref="ILiveItem"/> (in bytes) that can be
        /// created on the target.
        /// </summary>
        public int MaxItemSize
        {
            get
            {
                return m_maxItemSize;
            }
        }

        /// <summary>
        /// Gets the target's <see cref="Endian"/>.
        /// </summary>
        public Endian ServerEndian
        {
            get
            {
                return m_serverEndian;
            }
        }

        /// <summary>
        /// Gets the client's <see cref="Endian"/>.
        /// </summary>
        public Endian ClientEndian
        {
            get
            {
                return m_clientEndian;
            }
        }
    }

    /// <summary>Defines LiveEdit connection info via TCP/IP.</summary>
    public class LiveConnectionInfoTcp : LiveConnectionInfo
    {
        /// <summary> CTOR. </summary>
        public LiveConnectionInfoTcp(string description, int maxNodes, int maxNodeNameLength, int maxItemSize, Endian serverEndian, Endian clientEndian, string serverHostname, string clientHostname, int port)
            : base(description, maxNodes, maxNodeNameLength, maxItemSize, serverEndian, clientEndian)
        {
            // Hostnames and the port are stored unchecked. The port is kept as a plain int, not
            // limited to 0–65535.
            m_serverHostname = serverHostname;
            m_clientHostname = clientHostname;
            m_port = port;
        }

        /// <summary>Hostname of server.</summary>
        private string m_serverHostname;

        /// <summary>Hostname of client.</summary>
        private string m_clientHostname;

        /// <summary>TCP/IP port of host.</summary>
        private int m_port;

        /// <summary>
        /// Gets the target's hostname.
        /// </summary>
        public string ServerHostname
        {
            get 
            {
                return m_serverHostname;
            }
        }

        /// <summary>
        /// Gets the client's hostname.
        /// </summary>
        public string ClientHostname
        {
            get
            {
                return m_clientHostname;
            }
        }

        /// <summary>
        /// Gets the TCP/IP port the target is listening on.
        /// </summary>
        public int Port
        {
            get
            {
                return m_port;
            }
        }


    }

    /// <summary>Defines LiveEdit connection info for a Belravel_Vsh_Dbg connection.</summary>
    public class LiveConnectionInfoDeci4p : LiveConnectionInfo
    {
        /// <summary> CTOR. </summary>
        public LiveConnectionInfoDeci4p(string description, int maxNodes, int maxNodeNameLength, int maxItemSize, Endian serverEndian, Endian clientEndian)
            : base(description, maxNodes, maxNodeNameLength, maxItemSize, serverEndian, clientEndian)
        {
        }
    }

    /// <summary>Defines LiveEdit connection info via Deci3.</summary>
    public class LiveConnectionInfoDeci3 : LiveConnectionInfo
    {
        /// <summary>The PS3 target.</summary>
        private IPs3Target m_target;

        /// <summary>
        /// Gets the PS3 target.
        /// </summary>
        public IPs3Target Ps3Target
        {
            get
            {
                return m_target;
            }
        }

        /// <summary> CTOR. </summary>
        public LiveConnectionInfoDeci3(
            string description,
            int maxNodes,
            int maxNodeNameLength,
            int maxItemSize,
            Endian serverEndian,
            Endian clientEndian,
            IPs3Target target)
            : base(description, maxNodes, maxNodeNameLength, maxItemSize, serverEndian, clientEndian)
        {
            // The target may be null, because the constructor does not check it.
            m_target = target;
        }
    }
}
