// Stand-in for the live-edit client implementation that LiveFactory loads (a device link): a
// connection to a LiveHost in this process (see LiveHost.cs). Written from the calls this
// project makes on ILiveConnection, ILiveGroup and ILiveItem.
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Net;

namespace Belravel.Live.Client
{
    /// <summary>A connection to a <see cref="LiveHost"/>; found by LiveFactory as the ILiveConnection implementation.</summary>
    public class LiveConnection : ILiveConnection
    {
        internal enum NoticeKind
        {
            ChildCreated,
            ChildDestroyed,
            ItemDirtied,
        }

        public event EventHandler Disconnected;

        public void Connect(string hostname, int port)
        {
            Connect(hostname, port, null);
        }

        public void Connect(string hostname, int port, string description)
        {
            LiveHost host = FindHost(hostname, port);
            Attach(host, new LiveConnectionInfoTcp(description ?? host.Description, LiveHost.MaxNodes, LiveHost.MaxNodeNameLength, LiveHost.MaxItemSize,
                host.Endian, ClientEndian, hostname, Dns.GetHostName(), port));
        }

        public void Connect(IPs3Target target)
        {
            Connect(target, null);
        }

        public void Connect(IPs3Target target, string description)
        {
            throw new LiveUnsupportedInConfigurationException("This client does not support deci3 targets.");
        }

        /// <summary>A Vita target is reached by its name, as a host listening on <see cref="LiveHost.DefaultPort"/>.</summary>
        public void Connect(IVitaTarget target)
        {
            LiveHost host = FindHost(target.Name, LiveHost.DefaultPort);
            Attach(host, new LiveConnectionInfoDeci4p(host.Description, LiveHost.MaxNodes, LiveHost.MaxNodeNameLength, LiveHost.MaxItemSize,
                host.Endian, ClientEndian));
        }

        public void Disconnect()
        {
            if (m_host == null)
            {
                throw new LiveNotConnectedException("Not connected");
            }
            Detach();
        }

        public bool IsConnected
        {
            get { return m_host != null; }
        }

        public LiveConnectionInfo ConnectionInfo
        {
            get { return m_info; }
        }

        public ILiveGroup RootGroup
        {
            get { return (ILiveGroup)View(Host.Root); }
        }

        public ILiveNode FindNode(string absolutePath)
        {
            return FindNode(RootGroup, absolutePath);
        }

        public ILiveNode FindNode(ILiveGroup parent, string relativePath)
        {
            LiveHostNode node = ((LiveGroup)parent).HostNode;
            foreach (string name in relativePath.Split(new char[] { '/' }, StringSplitOptions.RemoveEmptyEntries))
            {
                LiveHostGroup group = node as LiveHostGroup;
                node = group == null ? null : group.GetChild(name);
                if (node == null)
                {
                    return null;
                }
            }
            return View(node);
        }

        /// <summary>Delivers what the host changed since the last call; notices the host going away.</summary>
        public void Update()
        {
            if (m_host == null)
            {
                return;
            }

            if (!m_host.IsRunning)
            {
                Detach();
                EventHandler handler = Disconnected;
                if (handler != null)
                {
                    handler(this, EventArgs.Empty);
                }
                return;
            }

            List<Notice> notices;
            lock (m_notices)
            {
                notices = new List<Notice>(m_notices);
                m_notices.Clear();
            }

            foreach (Notice notice in notices)
            {
                ILiveNode node = View(notice.Node);
                switch (notice.Kind)
                {
                    case NoticeKind.ChildCreated:
                        ((LiveGroup)View(notice.Node.Parent)).RaiseChildCreated(node);
                        break;
                    case NoticeKind.ChildDestroyed:
                        ((LiveGroup)View(notice.Node.Parent)).RaiseChildDestroyed(node);
                        break;
                    case NoticeKind.ItemDirtied:
                        ((LiveItem)node).RaiseDirtied(notice.Data);
                        break;
                }
            }
        }

        public int GetDefaultTcpPort()
        {
            return LiveHost.DefaultPort;
        }

        internal void Queue(LiveHostNode node, NoticeKind kind, byte[] data)
        {
            lock (m_notices)
            {
                m_notices.Add(new Notice(node, kind, data));
            }
        }

        internal LiveHost Host
        {
            get
            {
                if (m_host == null)
                {
                    throw new LiveNotConnectedException("Not connected");
                }
                return m_host;
            }
        }

        /// <summary>One client-side node per host node, so the same node is always the same object.</summary>
        internal ILiveNode View(LiveHostNode node)
        {
            if (node == null)
            {
                return null;
            }

            lock (m_views)
            {
                ILiveNode view;
                if (!m_views.TryGetValue(node, out view))
                {
                    if (node is LiveHostGroup)
                    {
                        view = new LiveGroup(this, (LiveHostGroup)node);
                    }
                    else
                    {
                        view = new LiveItem(this, (LiveHostItem)node);
                    }
                    m_views.Add(node, view);
                }
                return view;
            }
        }

        private static Endian ClientEndian
        {
            get { return BitConverter.IsLittleEndian ? Endian.Little : Endian.Big; }
        }

        private static LiveHost FindHost(string hostname, int port)
        {
            LiveHost host = LiveHost.Find(hostname, port);
            if (host == null)
            {
                throw new LiveCouldNotConnectException("No live-edit host at " + hostname + ":" + port);
            }
            return host;
        }

        private void Attach(LiveHost host, LiveConnectionInfo info)
        {
            if (m_host != null)
            {
                throw new LiveAlreadyInitializedException("Already connected to " + m_host.Hostname + ":" + m_host.Port);
            }
            m_host = host;
            m_info = info;
            host.Attach(this);
        }

        private void Detach()
        {
            m_host.Detach(this);
            m_host = null;
            lock (m_notices)
            {
                m_notices.Clear();
            }
            lock (m_views)
            {
                m_views.Clear();
            }
        }

        private struct Notice
        {
            public Notice(LiveHostNode node, NoticeKind kind, byte[] data)
            {
                Node = node;
                Kind = kind;
                Data = data;
            }

            public readonly LiveHostNode Node;
            public readonly NoticeKind Kind;
            public readonly byte[] Data;
        }

        private LiveHost m_host;
        private LiveConnectionInfo m_info;
        private readonly List<Notice> m_notices = new List<Notice>();
        private readonly Dictionary<LiveHostNode, ILiveNode> m_views = new Dictionary<LiveHostNode, ILiveNode>();
    }

    /// <summary>Client-side view of a host node.</summary>
    internal abstract class LiveNode : ILiveNode
    {
        protected LiveNode(LiveConnection connection, LiveHostNode node)
        {
            m_connection = connection;
            HostNode = node;
        }

        public string Name
        {
            get { return HostNode.Name; }
        }

        public ILiveConnection Connection
        {
            get { return m_connection; }
        }

        public ILiveGroup Parent
        {
            get { return (ILiveGroup)m_connection.View(HostNode.Parent); }
        }

        public bool IsValid
        {
            get { return HostNode.IsValid && m_connection.IsConnected; }
        }

        public uint Handle
        {
            get { return HostNode.Handle; }
        }

        protected void CheckValid()
        {
            if (!m_connection.IsConnected)
            {
                throw new LiveNotConnectedException("Not connected");
            }
            if (!HostNode.IsValid)
            {
                throw new LiveNodeDeletedException("'" + Name + "' was destroyed on the host");
            }
        }

        internal readonly LiveHostNode HostNode;
        protected readonly LiveConnection m_connection;
    }

    internal class LiveGroup : LiveNode, ILiveGroup
    {
        public LiveGroup(LiveConnection connection, LiveHostGroup group)
            : base(connection, group)
        {
        }

        public event EventHandler<LiveGroupEventArgs> ChildCreated;
        public event EventHandler<LiveGroupEventArgs> ChildDestroyed;

        public ReadOnlyCollection<ILiveNode> GetChildren()
        {
            CheckValid();
            List<ILiveNode> children = new List<ILiveNode>();
            foreach (LiveHostNode child in ((LiveHostGroup)HostNode).Children)
            {
                children.Add(m_connection.View(child));
            }
            return children.AsReadOnly();
        }

        internal void RaiseChildCreated(ILiveNode child)
        {
            EventHandler<LiveGroupEventArgs> handler = ChildCreated;
            if (handler != null)
            {
                handler(this, new LiveGroupEventArgs(child));
            }
        }

        internal void RaiseChildDestroyed(ILiveNode child)
        {
            EventHandler<LiveGroupEventArgs> handler = ChildDestroyed;
            if (handler != null)
            {
                handler(this, new LiveGroupEventArgs(child));
            }
        }
    }

    internal class LiveItem : LiveNode, ILiveItem
    {
        public LiveItem(LiveConnection connection, LiveHostItem item)
            : base(connection, item)
        {
        }

        public event EventHandler<LiveItemEventArgs> ItemDirtied;
        public event EventHandler<LiveItemEventArgs> ItemDirtiedWithData;

        public int Size
        {
            get { return ((LiveHostItem)HostNode).Size; }
        }

        public byte[] Metadata
        {
            get { return ((LiveHostItem)HostNode).Metadata; }
        }

        public void SendData(int serverOffset, byte[] buffer, int size, bool dirty)
        {
            CheckValid();
            ((LiveHostItem)HostNode).WriteFromClient(serverOffset, buffer, size, dirty);
        }

        public void ReceiveData(int serverOffset, byte[] buffer, int size)
        {
            CheckValid();
            ((LiveHostItem)HostNode).ReadToClient(serverOffset, buffer, size);
        }

        internal void RaiseDirtied(byte[] data)
        {
            EventHandler<LiveItemEventArgs> dirtied = ItemDirtied;
            if (dirtied != null)
            {
                dirtied(this, new LiveItemEventArgs(null));
            }
            EventHandler<LiveItemEventArgs> dirtiedWithData = ItemDirtiedWithData;
            if (dirtiedWithData != null)
            {
                dirtiedWithData(this, new LiveItemEventArgs(data));
            }
        }
    }
}
