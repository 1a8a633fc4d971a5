/*
 * Declares what a live connection offers: connecting to a PS3 target or to a host and port, each
 * with or without a description; disconnecting, with a Disconnected event; reporting its state and
 * the connection info; and finding nodes either by absolute path or by a path relative to a group
 * under RootGroup.
 */
using System;

namespace Belravel
{
namespace Live
{
namespace Client
{   
    public interface ILiveConnection
    {
        void Connect(
            Ps3Target target,
            string description);

        void Connect(
            Ps3Target target);

        void Connect(
            string hostname,
            int port,
            string description);

        void Connect(
            string hostname,
            int port);

        void Disconnect();

        event EventHandler Disconnected;

        bool IsConnected
        {
            get;
        }

        LiveConnectionInfo ConnectionInfo
        {
            get;
        }

        LiveGroup RootGroup
        {
            get;
        }

        LiveNode FindNode(
            LiveGroup parent,
            string relativePath);

        LiveNode FindNode(
            string absolutePath);

        void Update();
    }
}
}
}
