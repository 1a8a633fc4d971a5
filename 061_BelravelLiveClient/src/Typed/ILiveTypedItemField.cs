using System;

namespace Belravel.Live.Client.Typed
{
    /// <summary>Represents LiveType fields with a TypedItem. First use <see cref="ILiveTypedItem.Fields"/> to lookup
    /// desired field then call <see cref="ReceiveAs{T}"/> or <see cref="Receive"/> to get the data.</summary>
    public interface ILiveTypedItemField
    {
        /// <summary>Get primitive type that this field represents.</summary>
        ILivePrimitiveType Primitive { get; }

        /// <summary>Get array size of field.</summary>
        int ArrayCount { get; }

        /// <summary> Get name of field. </summary>
        string Name { get; }

        /// <summary>Get an accessor class for the element at index <paramref name="i"/> of this field.</summary>
        ILiveTypedItemArrayFieldEntry this[int i] { get; }

        /// <summary>Receive a type mathed to field, as type T.</summary>
        /// <typeparam name="T">Value Type.</typeparam>
        T ReceiveAs<T>() where T : struct;

        /// <summary>Receive an array matched to field, as T[].</summary>
        T[] ReceiveArrayAs<T>() where T : struct;

        /// <summary>Receive a type matched to field as System.Object.</summary>
        object Receive();

        /// <summary>Receive an array matched to field as System.Object[].</summary>
        object[] ReceiveArray();

        /// <summary>Receive a string from field.</summary>
        string ReceiveString();

        /// <summary>Send a type, matched to field, of type T to host.</summary>
        void Send<T>(T source, bool dirtyOnServer) where T : struct;

        /// <summary>Send an array, matched to field, of array type T back to host.</summary>
        void SendArray<T>(T[] source, bool dirtyOnServer) where T : struct;

        /// <summary>Send a type, matched to field, back to host.</summary>
        /// <remarks>This function uses a boxed version of the type.</remarks>
        void Send(object source, bool dirtyOnServer);

        /// <summary>Send an array, matched to field, back to host.</summary>
        /// <remarks>This function uses a boxed version of the array.</remarks>
        void SendArray(object[] source, bool dirtyOnServer);

        /// <summary>Send a string, matched to field.</summary>
        void SendString(string source, bool dirtyOnServer);

        /// <summary>Get the parent of this field.</summary>
        ILiveTypedItem ParentItem { get; }

        /// <summary>Get instance of <see cref="ILiveTypeField"/> that drives this field.</summary>
        ILiveTypeField TypeField { get; }
    }
}
