// Stand-in for the live-edit host on a target (a device link that can't be had here), and for
// the implementation assembly that LiveFactory loads to reach it. Written from the calls of
// Belravel.Live.Client's interfaces made in this project. A LiveHost is an in-memory tree of
// groups and items standing for the data a target publishes; it is found by host name and port
// (or by a Vita target's name on DefaultPort). Changes the host makes reach a connection at its
// next Update, as ChildCreated/ChildDestroyed/ItemDirtied events; data a connection sends is
// written into the item at once and, when dirty, reported to the host through DataReceived.
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;

namespace Belravel.Live.Client
{
    /// <summary>The live-edit host side: the tree of groups and items a target publishes.</summary>
    public class LiveHost
    {
        /// <summary>Port a host listens on when none is given.</summary>
        public const int DefaultPort = 5150;

        /// <summary>Limits the host reports in its connection info.</summary>
        public const int MaxNodes = 4096;
        public const int MaxNodeNameLength = 64;
        public const int MaxItemSize = 65536;

        /// <summary>Starts a host and makes it reachable at the given host name and port.</summary>
        public static LiveHost Start(string hostname, int port, string description)
        {
            lock (s_hosts)
            {
                string key = Key(hostname, port);
                if (s_hosts.ContainsKey(key))
                {
                    throw new LiveAlreadyInitializedException("A host is already running at " + hostname + ":" + port);
                }

                LiveHost host = new LiveHost(hostname, port, description);
                s_hosts.Add(key, host);
                return host;
            }
        }

        /// <summary>Finds the running host at the given host name and port, or null.</summary>
        public static LiveHost Find(string hostname, int port)
        {
            lock (s_hosts)
            {
                LiveHost host;
                s_hosts.TryGetValue(Key(hostname, port), out host);
                return host;
            }
        }

        private LiveHost(string hostname, int port, string description)
        {
            m_hostname = hostname;
            m_port = port;
            m_description = description;
            m_root = new LiveHostGroup(this, null, string.Empty);
        }

        public string Hostname
        {
            get { return m_hostname; }
        }

        public int Port
        {
            get { return m_port; }
        }

        public string Description
        {
            get { return m_description; }
        }

        /// <summary>The host runs on this machine, so it has this machine's byte order.</summary>
        public Endian Endian
        {
            get { return BitConverter.IsLittleEndian ? Endian.Little : Endian.Big; }
        }

        public bool IsRunning
        {
            get { return m_running; }
        }

        public LiveHostGroup Root
        {
            get { return m_root; }
        }

        /// <summary>Stops the host: its nodes become invalid and connections drop at their next Update.</summary>
        public void Stop()
        {
            lock (s_hosts)
            {
                s_hosts.Remove(Key(m_hostname, m_port));
            }
            lock (SyncRoot)
            {
                m_running = false;
                m_root.Invalidate();
                m_connections.Clear();
            }
        }

        internal readonly object SyncRoot = new object();

        internal void Attach(LiveConnection connection)
        {
            lock (SyncRoot)
            {
                m_connections.Add(connection);
            }
        }

        internal void Detach(LiveConnection connection)
        {
            lock (SyncRoot)
            {
                m_connections.Remove(connection);
            }
        }

        /// <summary>Queues a notice on every attached connection. Called with SyncRoot held.</summary>
        internal void Notify(LiveHostNode node, LiveConnection.NoticeKind kind, byte[] data)
        {
            foreach (LiveConnection connection in m_connections)
            {
                connection.Queue(node, kind, data);
            }
        }

        internal uint NextHandle()
        {
            return ++m_lastHandle;
        }

        internal int NodeCount;

        private static string Key(string hostname, int port)
        {
            return hostname.ToLowerInvariant() + ":" + port;
        }

        private static readonly Dictionary<string, LiveHost> s_hosts = new Dictionary<string, LiveHost>();

        private readonly string m_hostname;
        private readonly int m_port;
        private readonly string m_description;
        private readonly LiveHostGroup m_root;
        private readonly List<LiveConnection> m_connections = new List<LiveConnection>();
        private bool m_running = true;
        private uint m_lastHandle;
    }

    /// <summary>A group or item in a host's tree.</summary>
    public abstract class LiveHostNode
    {
        internal LiveHostNode(LiveHost host, LiveHostGroup parent, string name)
        {
            m_host = host;
            m_parent = parent;
            m_name = name;
            m_handle = host.NextHandle();
        }

        public string Name
        {
            get { return m_name; }
        }

        public LiveHostGroup Parent
        {
            get { return m_parent; }
        }

        public uint Handle
        {
            get { return m_handle; }
        }

        public bool IsValid
        {
            get { return m_valid; }
        }

        public LiveHost Host
        {
            get { return m_host; }
        }

        internal virtual void Invalidate()
        {
            m_valid = false;
        }

        private readonly LiveHost m_host;
        private readonly LiveHostGroup m_parent;
        private readonly string m_name;
        private readonly uint m_handle;
        private bool m_valid = true;
    }

    /// <summary>A group of a host's tree: holds named groups and items.</summary>
    public class LiveHostGroup : LiveHostNode
    {
        internal LiveHostGroup(LiveHost host, LiveHostGroup parent, string name)
            : base(host, parent, name)
        {
        }

        public ReadOnlyCollection<LiveHostNode> Children
        {
            get
            {
                lock (Host.SyncRoot)
                {
                    return new List<LiveHostNode>(m_children).AsReadOnly();
                }
            }
        }

        /// <summary>Returns the child with the given name, or null.</summary>
        public LiveHostNode GetChild(string name)
        {
            lock (Host.SyncRoot)
            {
                return m_children.Find(delegate(LiveHostNode n) { return n.Name == name; });
            }
        }

        public LiveHostGroup CreateGroup(string name)
        {
            return (LiveHostGroup)Add(new LiveHostGroup(Host, this, name));
        }

        public LiveHostItem CreateItem(string name, int size, byte[] metadata)
        {
            if (size <= 0 || size > LiveHost.MaxItemSize)
            {
                throw new LiveInvalidArgumentException("Item size " + size + " is outside 1.." + LiveHost.MaxItemSize);
            }
            return (LiveHostItem)Add(new LiveHostItem(Host, this, name, size, metadata));
        }

        /// <summary>Destroys a child (and everything under it).</summary>
        public void Destroy(LiveHostNode child)
        {
            lock (Host.SyncRoot)
            {
                if (!m_children.Remove(child))
                {
                    throw new LiveInvalidArgumentException("'" + child.Name + "' is not a child of '" + Name + "'");
                }
                Host.NodeCount--;
                child.Invalidate();
                Host.Notify(child, LiveConnection.NoticeKind.ChildDestroyed, null);
            }
        }

        internal override void Invalidate()
        {
            foreach (LiveHostNode child in m_children)
            {
                child.Invalidate();
                Host.NodeCount--;
            }
            base.Invalidate();
        }

        private LiveHostNode Add(LiveHostNode node)
        {
            if (string.IsNullOrEmpty(node.Name) || node.Name.Length > LiveHost.MaxNodeNameLength || node.Name.IndexOf('/') >= 0)
            {
                throw new LiveInvalidNodeNameException("Invalid node name '" + node.Name + "'");
            }

            lock (Host.SyncRoot)
            {
                if (!IsValid)
                {
                    throw new LiveNodeDeletedException("Group '" + Name + "' was destroyed");
                }
                if (m_children.Exists(delegate(LiveHostNode n) { return n.Name == node.Name; }))
                {
                    throw new LiveDuplicateNodeNameException("'" + Name + "' already holds '" + node.Name + "'");
                }
                if (Host.NodeCount >= LiveHost.MaxNodes)
                {
                    throw new LiveInsufficientCapacityException("The host holds " + LiveHost.MaxNodes + " nodes already");
                }
                Host.NodeCount++;
                m_children.Add(node);
                Host.Notify(node, LiveConnection.NoticeKind.ChildCreated, null);
            }
            return node;
        }

        private readonly List<LiveHostNode> m_children = new List<LiveHostNode>();
    }

    /// <summary>An item of a host's tree: a fixed-size block of bytes.</summary>
    public class LiveHostItem : LiveHostNode
    {
        internal LiveHostItem(LiveHost host, LiveHostGroup parent, string name, int size, byte[] metadata)
            : base(host, parent, name)
        {
            m_data = new byte[size];
            m_metadata = metadata;
        }

        /// <summary>Raised, on the sender's thread, when a connection sends data marked dirty.</summary>
        public event EventHandler<LiveItemEventArgs> DataReceived;

        public int Size
        {
            get { return m_data.Length; }
        }

        public byte[] Metadata
        {
            get { return m_metadata; }
        }

        /// <summary>Returns a copy of the item's bytes.</summary>
        public byte[] Read()
        {
            lock (Host.SyncRoot)
            {
                return (byte[])m_data.Clone();
            }
        }

        /// <summary>Host-side write; when dirty, connections see ItemDirtied and ItemDirtiedWithData.</summary>
        public void Write(int offset, byte[] data, bool dirty)
        {
            lock (Host.SyncRoot)
            {
                CopyIn(offset, data, data.Length);
                if (dirty)
                {
                    Host.Notify(this, LiveConnection.NoticeKind.ItemDirtied, (byte[])m_data.Clone());
                }
            }
        }

        /// <summary>Write from a connection (ILiveItem.SendData).</summary>
        internal void WriteFromClient(int offset, byte[] buffer, int size, bool dirty)
        {
            byte[] data;
            lock (Host.SyncRoot)
            {
                CopyIn(offset, buffer, size);
                data = (byte[])m_data.Clone();
            }

            EventHandler<LiveItemEventArgs> handler = DataReceived;
            if (dirty && handler != null)
            {
                handler(this, new LiveItemEventArgs(data));
            }
        }

        /// <summary>Read for a connection (ILiveItem.ReceiveData).</summary>
        internal void ReadToClient(int offset, byte[] buffer, int size)
        {
            lock (Host.SyncRoot)
            {
                CheckRange(offset, size);
                Array.Copy(m_data, offset, buffer, 0, size);
            }
        }

        private void CopyIn(int offset, byte[] buffer, int size)
        {
            if (!IsValid)
            {
                throw new LiveNodeDeletedException("Item '" + Name + "' was destroyed");
            }
            CheckRange(offset, size);
            Array.Copy(buffer, 0, m_data, offset, size);
        }

        private void CheckRange(int offset, int size)
        {
            if (offset < 0 || size < 0 || offset + size > m_data.Length)
            {
                throw new LiveInvalidArgumentException("Range " + offset + "+" + size + " is outside item '" + Name + "' of " + m_data.Length + " bytes");
            }
        }

        private readonly byte[] m_data;
        private readonly byte[] m_metadata;
    }
}
