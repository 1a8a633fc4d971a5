using System;
using System.Runtime.InteropServices;

namespace Belravel.Live.Client.Typed
{
    /// <summary>Wire LiveType instances, decorate an instance of <see cref="ILiveItem"/> with this class. Once decorated, use
    /// the helper functions in this class to send or receive a type-safe object as a LiveType.</summary>
    public interface ILiveTypedItem : ILiveItemDecorator
    {
        /// <summary>Get the LiveType that drives this TypedItem instance.</summary>
        ILiveType GetLiveType();

        /// <summary>Retrieve information about fields in LiveType.</summary>
        ILiveTypedItemFieldCollection Fields { get; }

        /// <summary>Receive instance of LiveType as byte[]</summary>
        /// <returns>Returns LiveType data as byte[]</returns>
        /// <exception cref="ArgumentException">
        /// Thrown if LiveType size is not equal to ILiveItem size.
        /// </exception>
        byte[] Receive();

        /// <summary>Receive instance of LiveType by name de-serializing into <paramref name="target"/>.</summary> 
        /// <typeparam name="T"></typeparam>
        /// <param name="target">Target object, field names are used to lookup index of serialized LiveType.</param>
        /// <exception cref="ArgumentException">
        /// Thrown if de-serialization of LiveType data into <paramref name="target"/> fails.
        /// </exception>
        void ReceiveInto<T>(T target) where T : class;

        /// <summary>Receive instance of LiveType deserializing into <paramref name="target"/>.</summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="target">Target object, non-pritive field member names are used to lookup index of serialized LiveType.</param>
        /// <exception cref="ArgumentException">
        /// Thrown if de-serialization of LiveType data into <paramref name="target"/> fails.
        /// </exception>
        void ReceiveInto<T>(out T target) where T : struct;

        /// <summary>Receive instance of LiveType deserializing into <paramref name="target"/> using the user-specified resolve method.</summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="target">Target object.</param>
        /// <param name="resolveMethod">Specifies often how to lookup serialized LiveType in target.</param>
        /// <exception cref="ArgumentException">
        /// Thrown if de-serialization of live type data into <paramref name="target"/> fails.
        /// </exception>
        void ReceiveInto<T>(out T target, ResolveMethod resolveMethod) where T : struct;

        /// <summary>Send serialized instance of LiveType.</summary>
        void Send(byte[] source, bool dirtyOnServer);

        /// <summary>Send an instance of LiveType by serializing the <paramref name="source"/>. Target host version of LiveType is automatically looked up by field name.</summary>
        void SendFrom<T>(T source, bool dirtyOnServer) where T : class;

        /// <summary>Send an instance of LiveType by serializing the <paramref name="source"/>. Target host version of LiveType is automatically looked up by field name.</summary>
        void SendFrom<T>(ref T source, bool dirtyOnServer) where T : struct;

        /// <summary>Send an instance of LiveType by serializing the <paramref name="source"/>. Explicit lookup <paramref name="resolveMethod"/> is specified. </summary>
        void SendFrom<T>(ref T source, ResolveMethod resolveMethod, bool dirtyOnServer) where T : struct;

        /// <summary>In the case that the LiveType is a blitable struct, this function can be used to determine the min and max values.</summary>
        void GetBounds<T>(out T minimum, out T maximum) where T : struct;

        /// <summary>Shadows <see cref="ILiveItem.ItemDirtiedWithData"/> in order to use a type-safe evetn argument.</summary>
        event EventHandler<LiveTypedItemEventArgs> TypedItemDirtiedWithData;

        /// <summary>Copies the <paramref name="data"/> into <paramref name="target"/>.</summary>
        void CopyByName(object target, byte[] data);

        /// <summary>Copies the <paramref name="data"/> into <paramref name="target"/>.</summary>
        void CopyByOffset<T>(out T target, byte[] data) where T : struct;
    }
}
