using System;
using System.Net.Sockets;

namespace Belravel.Live.Client
{
    /// <summary>Interface for LiveEdit connections.</summary>
    public interface ILiveConnection
    {
        /// <summary>Connects to a LiveEdit host via TCP/IP.</summary>
        void Connect(string hostname, int port);
        /// <summary>Connects to a LiveEdit host via TCP/IP.</summary>
        /// <param name="hostname">Hostname in IPv4 or IPv6 format.</param>
        /// <param name="port">TCP/IP port that LiveEdit host process accepts incoming connections on.</param>
        /// <param name="description">A description of LiveEdit host or the project that it is running.</param>
        void Connect(string hostname, int port, string description);

        /// <summary>Connects to a LiveEdit host via Deci-3.</summary>
        /// <param name="target">IPs3Target interface.</param>
        void Connect(IPs3Target target);
        /// <summary>Connects to a LiveEdit host via Deci-3.</summary>
        /// <param name="target">IPs3Target interface.</param>
        /// <param name="description">A description of LiveEdit host or the project that it is running.</param>
        void Connect(IPs3Target target, string description);

        /// <summary>Connects to a LiveEdit host via Deci-4p.</summary>
        /// <param name="target">IVitaTarget interface.</param>
        void Connect(IVitaTarget target);

        /// <summary>Disconnects.</summary>
        void Disconnect();

        /// <summary>Indicates connection state.</summary>
        bool IsConnected { get; }

        /// <summary>Gets connection info.</summary>
        LiveConnectionInfo ConnectionInfo { get; }

        /// <summary> Event. </summary>
        event EventHandler Disconnected;

        /// <summary>
        /// This is the root of the node tree. FindNode with an absolute path resolves from here.
        /// </summary>
        ILiveGroup RootGroup { get; }

        /// <summary>Find node at an absolute path.</summary>
        /// <returns>Null, if not found.</returns>
        ILiveNode FindNode(string absolutePath);

        /// <summary>Find node at a path relative to <paramref name="parent"/>.</summary>
        /// <returns>Null, if not found.</returns>
        ILiveNode FindNode(ILiveGroup parent, string relativePath);

        /// <summary>Update LiveEdit connection. Deals with sending data and receiving notifications.</summary>
        void Update();

        /// <summary>Retrieve default port that will be used when the <see cref="Connect(string, int)"/> function is used.</summary>
        int GetDefaultTcpPort();
    }
}
