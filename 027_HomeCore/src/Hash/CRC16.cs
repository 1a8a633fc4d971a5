/*
 * Computes the CRC bit by bit, most significant first, with no final XOR, so an empty array yields
 * 0xFFFF.
 */
namespace Home.Core.Hash
{
    /// <summary>
    /// 16-bit CRC (CCITT polynomial 0x1021, initial value 0xFFFF).
    /// </summary>
    public static class CRC16
    {
        public static ushort Create(byte[] bytes)
        {
            ushort crc = 0xFFFF;
            foreach (byte b in bytes)
            {
                // Each byte enters the high eight bits. A shift that drops a set top bit XORs in
                // 0x1021.
                crc ^= (ushort)(b << 8);
                for (int bit = 0; bit < 8; bit++)
                {
                    crc = (crc & 0x8000) != 0 ? (ushort)((crc << 1) ^ 0x1021) : (ushort)(crc << 1);
                }
            }
            return crc;
        }
    }
}
