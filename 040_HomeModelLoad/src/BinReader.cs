/*
 * Reads big-endian integers, floats and zero-terminated strings from a byte array through one
 * cursor, m_offset, which every Read method advances by the bytes it consumes, so calls must
 * follow the file's field order.
 */
namespace Home.Model.Load {
    public class BinReader {
        public byte[] m_data;
        /// <summary>
        /// Public so callers can copy it into new readers or seek; reading past the end of the
        /// array throws IndexOutOfRangeException.
        /// </summary>
        public uint m_offset;

        public BinReader(byte[] data, uint offset) {
            m_data = data;
            m_offset = offset;
        }

        public char ReadChar() {
            return (char)(m_data[m_offset++]);
        }

        public byte ReadUChar() {
            return m_data[m_offset++];
        }

        /// <summary>
        /// Most significant byte first: bytes 00 00 01 02 give 258.
        /// </summary>
        public int ReadInt() {
            return   m_data[m_offset++] * 0x1000000
                   + m_data[m_offset++] * 0x10000
                   + m_data[m_offset++] * 0x100
                   + m_data[m_offset++];
        }

        public uint ReadUInt() {
            return (uint)(  m_data[m_offset++] * 0x1000000
                          + m_data[m_offset++] * 0x10000
                          + m_data[m_offset++] * 0x100
                          + m_data[m_offset++]);
        }

        /// <summary>
        /// At the current read-position, read a 4 bytes offset.
        /// </summary>
        /// <returns>The absolute position in the binary file.</returns>
        public uint ReadOffset() {
            // m_offset is read before ReadUInt advances it, so the stored value is relative to
            // where the offset field itself starts.
            return m_offset + ReadUInt();
        }

        public float ReadFloat() {
            return LoadUtils.UIntToFloat(ReadUInt());
        }

        public short ReadShort() {
            return (short)(  m_data[m_offset++] * 0x100
                           + m_data[m_offset++]);
        }

        public ushort ReadUShort() {
            return (ushort)(  m_data[m_offset++] * 0x100
                            + m_data[m_offset++]);
        }

        /// <summary>
        /// Stops at the zero byte without consuming it, so the cursor is left on the terminator.
        /// </summary>
        public string ReadString() {
            string s = "";
            while (m_data[m_offset] != 0)
                s += (char)m_data[m_offset++];
            return s;
        }
    }
}
