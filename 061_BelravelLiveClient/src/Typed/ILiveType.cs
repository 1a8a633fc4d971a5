using System;

namespace Belravel.Live.Client.Typed
{
    /// <summary>
    /// Interface for LiveEdit types.
    /// </summary>
    public interface ILiveType
    {
        /// <summary>
        /// Name of LiveType instance.
        /// </summary>
        string Name { get; }

        /// <summary>
        /// Size of LiveType in bytes.
        /// </summary>
        int Size { get; }

        /// <summary>
        /// Handle of LiveType, only used internally by LiveEdit.
        /// </summary>
        UInt32 Handle { get; }
    }
}
