using System;

namespace Belravel.Live.Client.Typed
{
    /// <summary>
    /// Interface for a LiveEdit primitive type.
    /// </summary>
    public interface ILivePrimitiveType : ILiveType
    {
        /// <summary>
        /// Gets the CLR type that matches this primitive.
        /// </summary>
        Type GetClrType();

        /// <summary>
        /// Reads a value of this primitive from <paramref name="data"/> at <paramref name="offset"/>.
        /// </summary>
        object Deserialize(byte[] data, int offset);

        /// <summary>
        /// Writes <paramref name="o"/> into <paramref name="data"/> at <paramref name="offset"/>.
        /// </summary>
        void Serialize(object o, byte[] data, int offset);
    }
}
