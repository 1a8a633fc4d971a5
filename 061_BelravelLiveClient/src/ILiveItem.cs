using System;

namespace Belravel.Live.Client
{
    /// <summary>Interface for LiveEdit items.</summary>
    public interface ILiveItem : ILiveNode
    {
        /// <summary>Item was modified by the host via <see cref="ILiveItem.SendData"/>.</summary>
        event EventHandler<LiveItemEventArgs> ItemDirtied;
        /// <summary>Item was modified by the host via <see cref="ILiveItem.SendData"/>.</summary>
        event EventHandler<LiveItemEventArgs> ItemDirtiedWithData;

        /// <summary>Gets size in bytes of LiveItem.</summary>
        int Size { get; }

        /// <summary>Send raw data to host.</summary>
        void SendData(int serverOffset, byte[] buffer, int size, bool dirty);

        /// <summary>Receive raw data from host.</summary>
        void ReceiveData(int serverOffset, byte[] buffer, int size);

        /// <summary>Get metadata for item. Can be null. Metadata instructs clients how to interpret the opaque data contained in the item.</summary>
        byte[] Metadata { get; }
    }
}
