using System;
using System.IO;

namespace Home.Graphics
{
	/// <summary>
	/// Utility class used to read binary data.
	/// </summary>
	public class BinReadUtils
	{
		/// <summary>
		/// Reverses the bytes so a big-endian field from the file can go to BitConverter on a
		/// little-endian machine.
		/// </summary>
		public static byte[] GetReversedBytes( BinaryReader binaryReader, int numBytes )
		{
			byte[] bytes = binaryReader.ReadBytes( numBytes );
			Array.Reverse( bytes );
			return bytes;
		}

		/// <summary>
		/// Reads the expected signature/byte sequence from the reader, and validates that/whether it was.
		/// </summary>
		public static bool ReadSignature( BinaryReader br, byte[] byteSignature )
		{
			foreach ( byte chByte in byteSignature )
			{
				// Stops at the first mismatch, leaving the reader just past the differing byte.
				if ( chByte != br.ReadByte() )
					return false;
			}

			return true;
		}
	}
}
