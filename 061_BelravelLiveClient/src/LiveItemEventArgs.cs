using System;
using System.Runtime.InteropServices;

namespace Belravel.Live.Client
{
    /// <summary>
    /// Item event arguments.
    /// </summary>
    public class LiveItemEventArgs : EventArgs
    {
        /// <summary>
        /// Opaque data passed to or from host item
        /// </summary>
        private byte[] m_data;

        /// <summary>
        /// CTOR.
        /// </summary>
        public LiveItemEventArgs(byte[] data)
        {
            // The array is stored as given, not copied, so anyone holding it sees any later change
            // to it.
            m_data = data;
        }

        /// <summary>
        /// Get the data.
        /// </summary>
        public byte[] Data
        {
            get
            {
                return m_data;
            }
        }
    }
}

namespace Belravel.Live.Client.Typed
{
    /// <summary>
    /// Typed item event arguments.
    /// </summary>
    public class LiveTypedItemEventArgs : LiveItemEventArgs
    {
        /// <summary>
        /// CTOR.
        /// </summary>
        /// <param name="data">Raw item data.</param>
        /// <param name="sender">TypedItem that sent the event.</param>
        public LiveTypedItemEventArgs(byte[] data, ILiveTypedItem sender)
            : base(data)
        {
            m_sender = sender;
        }

        private ILiveTypedItem m_sender;

        /// <summary>
        /// Copy values from event into target of type T. Resolve fields using long field names.
        /// </summary>
        /// <param name="target">Target of type T.</param>
        /// <exception cref="ArgumentException">
        /// Thrown if marshalling raw item data to <paramref name="target"/> failed.
        /// </exception>
        public void CopyInto<T>(T target) where T : class
        {
            if (target == null)
            {
                throw new ArgumentNullException("target");
            }

            // The cast to object selects the by-name copy. Fields of the caller's instance are
            // filled in place, since T is a reference type.
            m_sender.CopyByName((object)target, Data);
        }

        /// <summary>
        /// Copy values from event into target of type T. Decides how to wire target using <see cref="ResolveMethod"/>.
        /// Defaults to Name wiring unless T is a primitive.
        /// </summary>
        /// <typeparam name="T">Value Type.</typeparam>
        /// <param name="target">Target instance.</param>
        /// <exception cref="ArgumentException">
        /// Thrown if marshalling raw item data to <paramref name="target"/> failed.
        /// </exception>
        public void CopyInto<T>(out T target) where T : struct
        {
            // Primitives have no named fields to match, so they are wired by offset. Everything
            // else defaults to matching by name.
            if (typeof(T).IsPrimitive)
            {
                CopyInto(out target, ResolveMethod.Offset);
            }
            else
            {
                CopyInto(out target, ResolveMethod.Name);
            }
        }

        /// <summary>
        /// Copy values from event into target of type T.
        /// </summary>
        /// <param name="target">Target of type T.</param>
        /// <param name="resolveMethod">Determins how values are wired to target type. <see cref="ResolveMethod"/></param>
        /// <exception cref="ArgumentException">
        /// Thrown if not deserializable.
        /// </exception>
        public void CopyInto<T>(out T target, ResolveMethod resolveMethod) where T : struct
        {
            switch (resolveMethod)
            {
                case ResolveMethod.Name:
                    {
                        // The new T is boxed first so that CopyByName can fill the fields through
                        // an object reference. Copying into target directly would only change a
                        // copy.
                        object eventPayload = new T();
                        m_sender.CopyByName(eventPayload, Data);
                        target = (T)eventPayload;
                    }
                    break;
                case ResolveMethod.Offset:
                    m_sender.CopyByOffset(out target, Data);
                    break;
                // Any value other than Name or Offset, such as Raw, lands here and copies the
                // bytes as they lie, with no field lookup.
                default:
                    ILiveType typedItemType = m_sender.GetLiveType();
                    Type destType = typeof(T);

                    // Convert data in place, ignoring any type info.
                    if (!destType.IsLayoutSequential)
                    {
                        throw new ArgumentException("Can\'t do a raw resolve on a value type that doesn\'t have sequential layout.");
                    }

                    int targetSize = Marshal.SizeOf(destType);

                    // Sizes must match exactly, because the copy below reads Size bytes into a
                    // buffer of targetSize bytes. For example, a 12-byte LiveType into an 8-byte
                    // struct is rejected rather than written past the buffer.
                    if (typedItemType.Size != targetSize)
                    {
                        throw new ArgumentException(string.Format("Size of LiveType ({0}) not equal to size of target type ({1}).", typedItemType.Size, targetSize));
                    }

                    target = new T();

                    IntPtr buffer = Marshal.AllocHGlobal(targetSize);
                    
                    try
                    {
                        // Data must hold at least Size bytes, or Marshal.Copy throws.
                        Marshal.Copy(Data, 0, buffer, typedItemType.Size);
                        target = (T)Marshal.PtrToStructure(buffer, destType);
                    }
                    finally
                    {
                        Marshal.FreeHGlobal(buffer);
                    }

                    break;
            }
        }
    }
}
