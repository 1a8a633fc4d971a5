using Belravel;

namespace Belravel {
namespace Live {
namespace Client {
    /// <summary>
    ///   Encapsulates information returned by the LiveClient server upon connection.
    /// </summary>
    public class LiveConnectionInfo {
        /// <summary>
        /// Values are set once by the connection and exposed only through getters, so the object
        /// never changes after construction.
        /// </summary>
        private string m_description;
        private int m_maxNodes;
        private int m_maxNodeNameLength;
        /// <summary>
        /// This one limit covers an item's value, its comment and an item list index alike.
        /// </summary>
        private int m_maxItemSize;
        /// <summary>
        /// Server and client byte order are recorded separately, so a caller can tell when values
        /// must be byte-swapped between the two ends.
        /// </summary>
        private Endian m_serverEndian;
        private Endian m_clientEndian;

        // Public:
        /// <summary>
        ///   Returns a description string for this connection.
        /// </summary>
        public string Description {
            get {
                return this.m_description;
            }
        }

        /// <summary>
        ///   Returns how many nodes can exist in this connection.
        /// </summary>
        public int MaxNodes {
            get {
                return this.m_maxNodes;
            }
        }

        /// <summary>
        ///   Returns the max length of any single path component in this connection.
        /// </summary>
        public int MaxNodeNameLength {
            get {
                return this.m_maxNodeNameLength;
            }
        }

        /// <summary>
        ///   Returns the max size of any item's value, comment, or item list index.
        /// </summary>
        public int MaxItemSize {
            get {
                return this.m_maxItemSize;
            }
        }

        /// <summary>
        ///   Returns the server's endianness.
        /// </summary>
        public Endian ServerEndian {
            get {
                return this.m_serverEndian;
            }
        }

        /// <summary>
        ///   Returns the client's endianness.
        /// </summary>
        public Endian ClientEndian {
            get {
                return this.m_clientEndian;
            }
        }

        // Internal:
        internal LiveConnectionInfo(string description, int maxNodes, int maxNodeNameLength, int maxItemSize, Endian serverEndian, Endian clientEndian) {
            this.m_description = description;
            this.m_maxNodes = maxNodes;
            this.m_maxNodeNameLength = maxNodeNameLength;
            this.m_maxItemSize = maxItemSize;
            this.m_serverEndian = serverEndian;
            this.m_clientEndian = clientEndian;
        }
    }

    /// <summary>
    ///   Encapsulates TCP-specific information returned by the LiveClient server upon connection.
    /// </summary>
    public class LiveConnectionInfoTcp : LiveConnectionInfo {
        /// <summary>
        /// TCP connections add both host names and the port to the common connection details.
        /// </summary>
        private string m_serverHostname;
        private string m_clientHostname;
        private int m_port;

        // Public:
        /// <summary>
        ///   The hostname for the server.
        /// </summary>
        public string ServerHostname {
            get {
                return this.m_serverHostname;
            }
        }

        /// <summary>
        ///   The hostname for the client machine.
        /// </summary>
        public string ClientHostname {
            get {
                return this.m_clientHostname;
            }
        }

        /// <summary>
        ///   The port number for the TCP connection.
        /// </summary>
        public int Port {
            get {
                return this.m_port;
            }
        }

        // Internal:
        internal LiveConnectionInfoTcp(string description, int maxNodes, int maxNodeNameLength, int maxItemSize, Endian serverEndian, Endian clientEndian, string serverHostname, string clientHostname, int port) :
            base(description, maxNodes, maxNodeNameLength, maxItemSize, serverEndian, clientEndian) {
            this.m_serverHostname = serverHostname;
            this.m_clientHostname = clientHostname;
            this.m_port = port;
        }
    }

    /// <summary>
    ///   Encapsulates DECI-specific information returned by the LiveClient server upon connection.
    /// </summary>
    public class LiveConnectionInfoDeci3 : LiveConnectionInfo {
        /// <summary>
        /// DECI3 connections carry the console target in place of host and port details.
        /// </summary>
        private Ps3Target m_target;

        // Public:
        /// <summary>
        ///   The PS3 target object.
        /// </summary>
        public Ps3Target Ps3Target {
            get {
                return this.m_target;
            }
        }

        // Internal:
        internal LiveConnectionInfoDeci3(string description, int maxNodes, int maxNodeNameLength, int maxItemSize, Endian serverEndian, Endian clientEndian, Ps3Target target) :
            base(description, maxNodes, maxNodeNameLength, maxItemSize, serverEndian, clientEndian) {
            this.m_target = target;
        }
    }
}
}
}
