/*
 * Models a node group whose children are listed on demand and whose child additions and removals
 * arrive through a watch callback. The constructor wraps WatchCallback in a delegate held by a
 * GCHandle, and whether that handle is allocated is what IsValid reports until Cleanup frees it.
 * WatchCallback maps each notification to a node through the owning connection. For type 1 it
 * raises ChildCreated; for any other type it raises ChildDestroyed, then drops the node from the
 * connection's map and cleans it up. Both handler lists are changed under a lock on the group.
 */
using System;
using System.Collections.ObjectModel;
using System.Runtime.InteropServices;

namespace Belravel
{
namespace Live
{
namespace Client
{   
    /// <summary>
    ///   Represents a group that a collection of <see cref="LiveNode">nodes</see>.  These nodes are
    ///   children of the group.  Groups may be equated with file system directories.
    /// </summary>
    /// <version version="1.1.0" />
    public class LiveGroup : LiveNode
    {
        private const int LIVE_CLIENT_WATCH_GROUP_CHILDADDED = 1;

        private EventHandler<LiveGroupEventArgs> m_childCreated;
        private EventHandler<LiveGroupEventArgs> m_childDestroyed;
        private WatchDelegate m_watchDelegate;
        private GCHandle m_watchDelegateHandle;

    // Public.
        /// <summary>
        ///   Returns a collection containing the group's children.
        /// </summary>
        /// <exception cref="LiveInternalErrorException" />
        /// <exception cref="LiveInvalidParameterException" />
        /// <exception cref="LiveNotConnectedException" />
        /// <exception cref="LiveSessionMismatchException" />
        /// <exception cref="LiveStaleHandleException" />
        /// <exception cref="LiveTimeoutException" />
        /// <exception cref="LiveTooManyOpenNodesException" />
        /// <exception cref="LiveTypenameConflictException" />
        public ReadOnlyCollection<LiveNode> GetChildren()
        {
            // The enumerator is disposed once Enumerate has returned its list, so the returned
            // collection does not depend on it.
            using (Enumerator enumerator = new Enumerator())
            {
                return new ReadOnlyCollection<LiveNode>(
                    enumerator.Enumerate(this));
            }
        }

        /// <summary>
        ///   Returns whether this <see cref="LiveGroup"/> is valid.
        /// </summary>
        /// <version version="1.1.0" />
        public override bool IsValid
        {
            get
            {
                // True from construction until Cleanup frees the handle, since Free leaves
                // IsAllocated false.
                return m_watchDelegateHandle.IsAllocated;
            }
        }

        /// <summary>
        ///   Sent when a child is created within a <see cref="LiveGroup"/>.
        /// </summary>
        /// <version version="1.1.0" />
        public event EventHandler<LiveGroupEventArgs> ChildCreated
        {
            add
            {
                // Locking the group serializes add and remove on both events, so concurrent
                // subscribers cannot overwrite each other's combined list.
                lock (this)
                {
                    m_childCreated = (EventHandler<LiveGroupEventArgs>)Delegate.Combine(m_childCreated, value);
                }
            }
            remove
            {
                lock (this)
                {
                    m_childCreated = (EventHandler<LiveGroupEventArgs>)Delegate.Remove(m_childCreated, value);
                    // Delegate.Remove yields null once the last handler is gone, and only then is
                    // the native unwatch called for this group's handle, with its result passed to
                    // LiveException.Check.
                    if (m_childCreated == null)
                    {
                        LiveException.Check(Native.liveClientUnwatchGroup(Handle, 1u));
                    }
                }
            }
        }

        /// <summary>
        ///   Sent when a child is destroyed within a <see cref="LiveGroup"/>.
        /// </summary>
        /// <version version="1.1.0" />
        public event EventHandler<LiveGroupEventArgs> ChildDestroyed
        {
            add
            {
                lock (this)
                {
                    m_childDestroyed = (EventHandler<LiveGroupEventArgs>)Delegate.Combine(m_childDestroyed, value);
                }
            }
            remove
            {
                lock (this)
                {
                    // Unlike ChildCreated, emptying this list makes no native call.
                    m_childDestroyed = (EventHandler<LiveGroupEventArgs>)Delegate.Remove(m_childDestroyed, value);
                }
            }
        }

        public void raise_ChildCreated(object sender, LiveGroupEventArgs e)
        {
            // Copying the field first means a remove that clears it between the null test and the
            // call cannot make the invocation hit null.
            EventHandler<LiveGroupEventArgs> temp = m_childCreated;
            if (temp != null)
                temp(sender, e);
        }

        public void raise_ChildDestroyed(object sender, LiveGroupEventArgs e)
        {
            EventHandler<LiveGroupEventArgs> temp = m_childDestroyed;
            if (temp != null)
                temp(sender, e);
        }

        internal unsafe LiveGroup(uint handle, LiveConnection owner, string name)
            : base(handle, owner, name)
        {
            m_watchDelegate = new WatchDelegate(WatchCallback);
            // The GCHandle keeps the delegate reachable while it is allocated, even after
            // m_watchDelegate is set to null.
            GCHandle gcwatch = GCHandle.Alloc(m_watchDelegate);
            m_watchDelegateHandle = gcwatch;
        }

        private void ReleaseResources()
        {
            Cleanup();
        }

        internal override void Cleanup()
        {
            m_childCreated = null;
            m_childDestroyed = null;

            m_watchDelegate = null;
            // The guard lets Cleanup run twice: the first Free clears IsAllocated, so a second
            // call skips it.
            if (m_watchDelegateHandle.IsAllocated)
            {
                m_watchDelegateHandle.Free();
            }

            GC.SuppressFinalize(this); 
        }

        private unsafe void WatchCallback(LiveClientWatchGroupArgs* args)
        {
            LiveNode node;
            LiveGroupEventArgs eventargs;

            node = null;
            eventargs = null;

            // Any type other than the child-added value is handled as a removal.
            if (args->type == LIVE_CLIENT_WATCH_GROUP_CHILDADDED)
            {
                node = Connection.LookupOrCreateNode(
                    args->child.nameHash, args->child.nodeHandle);
                eventargs = new LiveGroupEventArgs(node);
                raise_ChildCreated(this, eventargs);
            }
            else
            {
                node = Connection.LookupOrCreateNode(
                    args->child.nameHash, args->child.nodeHandle);
                eventargs = new LiveGroupEventArgs(node);
                raise_ChildDestroyed(this, eventargs);

                // Handlers are raised before the node leaves the map, so they receive a node that
                // has not yet been cleaned up.
                Connection.RemoveNodeFromNodeMap(node);
                node.Cleanup();
            }
        }

        protected virtual void Dispose(bool disposing)
        {
            if (disposing == false)
            {
                ReleaseResources();
            }
        }

        private unsafe delegate void WatchDelegate(LiveClientWatchGroupArgs* args);
    }
}
}
}
