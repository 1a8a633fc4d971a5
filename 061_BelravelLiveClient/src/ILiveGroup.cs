using System;
using System.Collections.ObjectModel;

namespace Belravel.Live.Client
{
    /// <summary>Interface for LiveEdit groups.</summary>
    public interface ILiveGroup : ILiveNode
    {
        /// <summary>Child was added to this group: either <see cref="ILiveGroup"/> or <see cref="ILiveItem"/>.</summary>
        event EventHandler<LiveGroupEventArgs> ChildCreated;
        /// <summary>Child was destroyed: either <see cref="ILiveGroup"/> or <see cref="ILiveItem"/>.</summary>
        event EventHandler<LiveGroupEventArgs> ChildDestroyed;

        /// <summary>
        /// The collection is read-only. Children change through the ChildCreated and ChildDestroyed
        /// events, not by editing this list.
        /// </summary>
        ReadOnlyCollection<ILiveNode> GetChildren();
    }
}
