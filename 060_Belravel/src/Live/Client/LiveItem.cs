namespace Belravel.Live.Client
{
    using System;
    using System.Diagnostics.CodeAnalysis;
    using System.Runtime.InteropServices;

    /// <summary>
    /// Represents a buffer of bytes that are "live" to a client. Bytes
    /// are selectively sent to the client according to the dirty flags
    /// set in the server management interface. Clients are relied on to
    /// process dirty structures according to their own policy.
    /// </summary>
    public partial class LiveItem : LiveNode
    {
        private unsafe delegate void WatchDelegate(LiveClientWatchItemArgs* args);

        /// <summary>
        /// The watch delegate is pinned in place by a GCHandle so it is not collected while native
        /// code may still call it. IsValid stays true until Cleanup frees the handle.
        /// </summary>
        internal unsafe LiveItem(UInt32 handle, LiveConnection owner, String name, Int32 size)
            : base(handle, owner, name)
        {
            m_size = size;

            m_watchDelegate = new WatchDelegate(this.WatchCallback);
            GCHandle tempVar = GCHandle.Alloc(m_watchDelegate);
            m_watchDelegateHandle = tempVar;
        }

        public event EventHandler<LiveItemEventArgs> ItemDirtied
        {
            add
            {
                lock (this)
                {
                    this.m_itemDirtied = (EventHandler<LiveItemEventArgs>)Delegate.Combine(this.m_itemDirtied, value);
                }
            }
            remove
            {
                lock (this)
                {
                    this.m_itemDirtied = (EventHandler<LiveItemEventArgs>)Delegate.Remove(this.m_itemDirtied, value);
                    // When the last handler is removed, the native watch for this event type is
                    // dropped, so no more dirty callbacks arrive for it.
                    if (this.m_itemDirtied == null)
                    {
                        LiveException.Check(LiveClient.liveClientUnwatchItem(this.Handle, (UInt32)EventType.ItemDirtied));
                    }
                }
            }
        }

        /// <summary>
        /// Takes a snapshot of the handler first, so a handler removed on another thread cannot
        /// null the field between the check and the call.
        /// </summary>
        public void raise_ItemDirtied(Object sender, LiveItemEventArgs e)
        {
            EventHandler<LiveItemEventArgs> handler = this.m_itemDirtied;
            if (handler != null)
            {
                handler(sender, e);
            }
        }

        public event EventHandler<LiveItemEventArgs> ItemDirtiedWithData
        {
            add
            {
                lock (this)
                {
                    this.m_itemDirtiedWithData = (EventHandler<LiveItemEventArgs>)Delegate.Combine(this.m_itemDirtiedWithData, value);
                }
            }
            remove
            {
                lock (this)
                {
                    this.m_itemDirtiedWithData = (EventHandler<LiveItemEventArgs>)Delegate.Remove(this.m_itemDirtiedWithData, value);
                    if (this.m_itemDirtiedWithData == null)
                    {
                        LiveException.Check(LiveClient.liveClientUnwatchItem(this.Handle, (UInt32)EventType.ItemDirtiedWithData));
                    }
                }
            }
        }

        public void raise_ItemDirtiedWithData(Object sender, LiveItemEventArgs e)
        {
            EventHandler<LiveItemEventArgs> handler = this.m_itemDirtiedWithData;
            if (handler != null)
            {
                handler(sender, e);
            }
        }

        /// <summary>
        /// Gets the size of the item.
        /// </summary>
        public Int32 Size
        {
            get
            {
                return this.m_size;
            }
        }

        /// <summary>
        /// An item counts as valid exactly while its watch delegate handle is still allocated.
        /// </summary>
        public override Boolean IsValid
        {
            [return: MarshalAs(UnmanagedType.U1)]
            get
            {
                return this.m_watchDelegateHandle.IsAllocated;
            }
        }

        /// <summary>
        /// This method raises the <see cref="ItemDirtied"/> event.
        /// </summary>
        /// <param name="e">
        /// A <see cref="EventArgs"/> that contains the event data.
        /// </param>
        protected virtual void OnItemDirtied(LiveItemEventArgs e)
        {
            this.raise_ItemDirtied(this, e);
        }

        /// <summary>
        /// This method raises the <see cref="ItemDirtiedWithData"/> event.
        /// </summary>
        /// <param name="e">
        /// A <see cref="EventArgs"/> that contains the event data.
        /// </param>
        protected virtual void OnItemDirtiedWithData(LiveItemEventArgs e)
        {
            this.raise_ItemDirtiedWithData(this, e);
        }

        private void ReleaseOnFinalize()
        {
            this.Cleanup();
        }

        /// <summary>
        /// Clears the subscribers before freeing the handle. Calling it again is harmless, because
        /// Free only runs while the handle is allocated.
        /// </summary>
        internal override void Cleanup()
        {
            this.m_itemDirtied = null;
            this.m_itemDirtiedWithData = null;
            this.m_watchDelegate = null;
            if (m_watchDelegateHandle.IsAllocated)
            {
                this.m_watchDelegateHandle.Free();
            }

            GC.SuppressFinalize(this);
        }

        /// <summary>
        /// Checks the offset, buffer and size. It does not check that the offset plus the size
        /// stays within the item's Size.
        /// </summary>
        private void ValidateSendReceiveArgs(Int32 serverOffset, Byte[] buffer, Int32 size)
        {
            if (serverOffset < 0)
            {
                throw new ArgumentOutOfRangeException("serverOffset", "\"serverOffset\" argument must be greater than or equal to zero.");
            }

            if (buffer == null)
            {
                throw new ArgumentNullException("buffer", "\"buffer\" argument must not be null.");
            }

            if (size < 0)
            {
                throw new ArgumentOutOfRangeException("size", "\"size\" argument must be greater than or equal to zero.");
            }

            if (size > buffer.Length)
            {
                throw new ArgumentOutOfRangeException("size", "\"size\" argument must be less than or equal to the buffer's length.");
            }
        }

        /// <summary>
        /// This method may optionally override (in deriving classes) to implement the actual desctuction logic
        /// required for the C++/CLI representative class.
        /// </summary>
        protected virtual void Dispose([MarshalAs(UnmanagedType.U1)] Boolean disposing)
        {
            // Only the finalizer path (disposing false) releases anything here; the explicit
            // disposing path does nothing in this class.
            if (!disposing)
            {
                this.ReleaseOnFinalize();
            }
        }

        private Int32 m_size;
        private EventHandler<LiveItemEventArgs> m_itemDirtied;
        private EventHandler<LiveItemEventArgs> m_itemDirtiedWithData;
        private WatchDelegate m_watchDelegate;
        private GCHandle m_watchDelegateHandle;
    }
}
