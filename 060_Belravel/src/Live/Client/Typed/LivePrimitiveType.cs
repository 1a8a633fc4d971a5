/*
 * Defines the fixed set of primitive live types, each pairing a handle with a CLR type, and
 * converts values of those types to and from raw bytes. Deserialize and Serialize both switch on
 * the TypeCode of the stored CLR type, so each instance sets the byte width: one byte for Char,
 * SByte and Byte, four for Bool, and BitConverter's width in the machine byte order for the rest.
 * The converter in this namespace decodes a primitive item's received bytes with Deserialize and
 * builds the buffer it sends with Serialize.
 */
namespace Belravel.Live.Client.Typed
{
    using System;
    using System.Collections.Generic;
    using System.Diagnostics.CodeAnalysis;

    public class LivePrimitiveType : LiveType
    {
#pragma warning disable 649
        /// <summary>
        /// Handles run from 1 to 12 in declaration order. The constructor is private and the class
        /// is not partial, so these twelve fields are the only instances, and a reference
        /// comparison such as Primitive == LivePrimitiveType.Char identifies a type.
        /// </summary>
        public static readonly LivePrimitiveType Bool = new LivePrimitiveType(1, typeof(Boolean));
        public static readonly LivePrimitiveType Char = new LivePrimitiveType(2, typeof(Char));
        public static readonly LivePrimitiveType Int8 = new LivePrimitiveType(3, typeof(SByte));
        public static readonly LivePrimitiveType UInt8 = new LivePrimitiveType(4, typeof(Byte));
        public static readonly LivePrimitiveType Int16 = new LivePrimitiveType(5, typeof(Int16));
        public static readonly LivePrimitiveType UInt16 = new LivePrimitiveType(6, typeof(UInt16));
        public static readonly LivePrimitiveType Int32 = new LivePrimitiveType(7, typeof(Int32));
        public static readonly LivePrimitiveType UInt32 = new LivePrimitiveType(8, typeof(UInt32));
        public static readonly LivePrimitiveType Int64 = new LivePrimitiveType(9, typeof(Int64));
        public static readonly LivePrimitiveType UInt64 = new LivePrimitiveType(10, typeof(UInt64));
        public static readonly LivePrimitiveType Float = new LivePrimitiveType(11, typeof(Single));
        public static readonly LivePrimitiveType Double = new LivePrimitiveType(12, typeof(Double));
#pragma warning restore 649

        /// <summary>
        /// The stored CLR type chooses the branch in Deserialize and Serialize, and the handle is
        /// passed to the LiveType base.
        /// </summary>
        private LivePrimitiveType(UInt32 handle, Type clrType)
            : base(handle)
        {
            this.m_clrType = clrType;
        }

        /// <summary>
        /// Gets the CLR type this primitive type represents.
        /// </summary>
        /// <returns>
        /// An instance of the CLR Type class.
        /// </returns>
        public Type GetClrType()
        {
            return this.m_clrType;
        }

        /// <summary>
        /// Reads one value starting at data[offset] and returns it boxed as the matching CLR type.
        /// Nothing here checks bounds, so the caller must supply the type's full width past offset,
        /// or the indexer or BitConverter throws. On a little-endian host the bytes 02 01 00 00
        /// read as Int32 258.
        /// </summary>
        internal Object Deserialize(Byte[] data, Int32 offset)
        {
            switch (Type.GetTypeCode(this.m_clrType))
            {
                case TypeCode.Boolean:
                    // A Bool spans four bytes and is true if any of them is nonzero, so 00 00 00
                    // 01 reads as true and only four zero bytes give false.
                    for (Int32 i = 0; i < 4; i++)
                    {
                        if (data[offset + i] != 0)
                        {
                            return true;
                        }
                    }

                    return false;

                case TypeCode.Char:
                    return (Char)data[offset];

                case TypeCode.SByte:
                    return (SByte)data[offset];

                case TypeCode.Byte:
                    return data[offset];

                case TypeCode.Int16:
                    return BitConverter.ToInt16(data, offset);

                case TypeCode.UInt16:
                    return BitConverter.ToUInt16(data, offset);

                case TypeCode.Int32:
                    return BitConverter.ToInt32(data, offset);

                case TypeCode.UInt32:
                    return BitConverter.ToUInt32(data, offset);

                case TypeCode.Int64:
                    return BitConverter.ToInt64(data, offset);

                case TypeCode.UInt64:
                    return BitConverter.ToUInt64(data, offset);

                case TypeCode.Single:
                    return BitConverter.ToSingle(data, offset);

                case TypeCode.Double:
                    return BitConverter.ToDouble(data, offset);

                // Not reached with the twelve instances above, because each of them maps to one of
                // the listed TypeCodes.
                default:
                    return null;
            }
        }

        /// <summary>
        /// Writes o at offset in the same layout Deserialize reads, so a round trip gives back the
        /// value. Each branch unboxes directly, so o must be boxed as exactly this CLR type; a
        /// boxed Int32 passed to the Int16 instance throws InvalidCastException.
        /// </summary>
        internal void Serialize(Object o, Byte[] data, Int32 offset)
        {
            byte[] dataArray = null;

            switch (Type.GetTypeCode(this.m_clrType))
            {
                case TypeCode.Boolean:
                {
                    // Zeroes the first three of the four Bool bytes and puts the flag in the last
                    // one, so true is written as 00 00 00 01.
                    for (Int32 i = 0; i < 4 - 1; i++)
                    {
                        data[offset + i] = 0;
                    }

                    if ((bool)o)
                    {
                        data[offset + 4 - 1] = 1;
                    }
                    else
                    {
                        data[offset + 4 - 1] = 0;
                    }

                    break;
                }

                case TypeCode.Char:
                {
                    // Only the first byte of BitConverter's two-byte Char encoding is kept, which
                    // matches the one-byte read in Deserialize. On a little-endian host 'A'
                    // (0x0041) is stored as 0x41.
                    data[offset] = BitConverter.GetBytes((Char)o)[0];
                    break;
                }

                case TypeCode.SByte:
                {
                    data[offset] = (Byte)(SByte)o;
                    break;
                }

                case TypeCode.Byte:
                {
                    data[offset] = (Byte)o;
                    break;
                }

                case TypeCode.Int16:
                {
                    dataArray = BitConverter.GetBytes((Int16)o);
                    dataArray.CopyTo(data, offset);
                    break;
                }

                case TypeCode.UInt16:
                {
                    dataArray = BitConverter.GetBytes((UInt16)o);
                    dataArray.CopyTo(data, offset);
                    break;
                }

                case TypeCode.Int32:
                {
                    dataArray = BitConverter.GetBytes((Int32)o);
                    dataArray.CopyTo(data, offset);
                    break;
                }

                case TypeCode.UInt32:
                {
                    dataArray = BitConverter.GetBytes((UInt32)o);
                    dataArray.CopyTo(data, offset);
                    break;
                }

                case TypeCode.Int64:
                {
                    dataArray = BitConverter.GetBytes((Int64)o);
                    dataArray.CopyTo(data, offset);
                    break;
                }

                case TypeCode.UInt64:
                {
                    dataArray = BitConverter.GetBytes((UInt64)o);
                    dataArray.CopyTo(data, offset);
                    break;
                }

                case TypeCode.Single:
                {
                    dataArray = BitConverter.GetBytes((Single)o);
                    dataArray.CopyTo(data, offset);
                    break;
                }

                case TypeCode.Double:
                {
                    dataArray = BitConverter.GetBytes((Double)o);
                    dataArray.CopyTo(data, offset);
                    break;
                }

                // Any other type code writes nothing, and data is left unchanged.
                default: break;
            }
        }

        private Type m_clrType;
    }
}
