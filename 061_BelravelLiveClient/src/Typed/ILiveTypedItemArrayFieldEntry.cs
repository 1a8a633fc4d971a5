using System;

namespace Belravel.Live.Client.Typed
{
    /// <summary>An entry in an array field of a LiveType.</summary>
    public interface ILiveTypedItemArrayFieldEntry
    {
        /// <summary>Get array field parent.</summary>
        ILiveTypedItemField ArrayField { get; }

        /// <summary>Get index of this array entry.</summary>
        int Index { get; }

        /// <summary>Receive an instance of a primitive (or compatible) type as b <typeparamref name="T"/>. <remarks>This function will throw an ArgumentException if the field size does not match with size of <typeparamref name="T"/>. <see cref="Receive"/> for other types in the case where they are incompatible.</remarks></summary>
        /// <typeparam name="T">Value Type.</typeparam>
        T ReceiveAs<T>() where T : struct;

        /// <summary>Receive an instance of the full type from TypedItemField indicated by the LiveTypedItemArrayFieldEntry.</summary>
        object Receive();

        /// <summary>Send an instance of a primitive (or compatible) type as b <typeparamref name="T"/>. <remarks>This function will throw an ArgumentException if the field size does not match with size of <typeparamref name="T"/>. <see cref="Send"/> for other types in the case where they are incompatible.</remarks></summary>
        void Send<T>(T source, bool dirtyOnServer) where T : struct;
        
        /// <summary>Send an instance of the full array to TypedItemField indicated by the LiveTypedItemArrayFieldEntry.</summary>
        void Send(object source, bool dirtyOnServer);
    }
}
