using System;

namespace Belravel.Live.Client.Typed
{
    /// <summary>
    /// Interface representing a ILiveType field.
    /// </summary>
    public interface ILiveTypeField
    {
        /// <summary>
        /// Name of LiveType field.
        /// </summary>
        string Name { get; }

        /// <summary>
        /// Primitive type of LiveType field.
        /// </summary>
        ILivePrimitiveType Primitive { get; }

        /// <summary>
        /// Array length of LiveType field.
        /// </summary>
        int ArrayCount { get; }

        /// <summary>
        /// Internal handle of LiveType field.
        /// </summary>
        UInt32 Handle { get; }
    }
}
