using System;

namespace Belravel.Live.Client
{
    /// <summary>Super-interface for all LiveEdit types defining common properties.</summary>
    public interface ILiveNode
    {
        /// <summary>Gets the name of node.</summary>
        string Name { get; }

        /// <summary>Gets current LiveEdit connection.</summary>
        ILiveConnection Connection { get; }

        /// <summary>Gets the parent group.</summary>
        ILiveGroup Parent { get; }

        /// <summary>Indicates if this node is still valid.</summary>
        bool IsValid { get; }

        /// <summary>
        /// Gets the host-side handle for the node.
        /// </summary>
        UInt32 Handle { get; }
    }
}
