using System;

namespace Belravel.Live.Client.Typed
{
    /// <summary>
    /// Interface for LiveEdit primitive types. Objects of derived types can be resolved using ILiveTypedItem.
    /// </summary>
    public interface ILivePrimitiveTypes
    {
        /// <summary>
        /// There is one descriptor for each host primitive. Each one's Size and GetClrType together
        /// decide which CLR value type can be marshalled to it.
        /// </summary>
        ILivePrimitiveType Bool { get; }
        ILivePrimitiveType Char { get; }
        ILivePrimitiveType Int8 { get; }
        ILivePrimitiveType UInt8 { get; }
        ILivePrimitiveType Int16 { get; }
        ILivePrimitiveType UInt16 { get; }
        ILivePrimitiveType Int32 { get; }
        ILivePrimitiveType UInt32 { get; }
        ILivePrimitiveType Int64 { get; }
        ILivePrimitiveType UInt64 { get; }
        ILivePrimitiveType Float { get; }
        ILivePrimitiveType Double { get; }
    }
}
