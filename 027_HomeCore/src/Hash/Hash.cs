using System;
using System.IO;
using System.Text;
using System.Security.Cryptography;

namespace Home.Core.Hash
{
	/// <summary>
	/// MD5 based hash of bytes, strings, files or streams.
	/// </summary>
	public class Hash
	{
		private byte[] m_bytes;
		private MD5 m_md5;
		private uint m_ChecksumHash;
		
		public Hash()
		{
			InitializeInnerHash();
		}
		
		public Hash(byte[] srcBytes)
		{
			InitializeInnerHash();
			ComputeHash(srcBytes);
		}

		public Hash(string srcString)
		{
			InitializeInnerHash();
			byte[] srcBytes = System.Text.Encoding.UTF8.GetBytes(srcString);
			ComputeHash(srcBytes);
		}

		public Hash(FileInfo fileInfo)
		{
			InitializeInnerHash();
			string fullName = fileInfo.FullName;
			
			// FileMode.Open with no access argument opens the file for read and write, which fails
			// on a read-only file. The flag is cleared for the read and put back afterwards.
			FileAttributes attribs = File.GetAttributes(fullName);
			
			if((attribs & FileAttributes.ReadOnly) != 0)
			{
				FileAttributes tmpAttribs = attribs & ~FileAttributes.ReadOnly;
				File.SetAttributes(fullName, tmpAttribs);
			}

			using(FileStream inStream = new FileStream(fullName, FileMode.Open))
			{
				ComputeHash(inStream);
				inStream.Close();
			}
			
			// The original attributes are restored only when the read succeeds. If the stream
			// throws, the file is left writable.
			if((attribs & FileAttributes.ReadOnly) != 0)
				File.SetAttributes(fullName, attribs);
		}
		
		public Hash(System.IO.Stream inStream)
		{
			InitializeInnerHash();
			ComputeHash(inStream);
		}
			
		private void InitializeInnerHash()
		{
			// Sixteen zero bytes match the length of an MD5 digest, so the array accessors below
			// can still read a Hash that has computed nothing.
			m_bytes = new byte[16];
			for(int i=0; i<m_bytes.Length; i++)
				m_bytes[i] = 0;
			m_md5 = MD5.Create();
			m_md5.Initialize();
		}

		public byte[] Bytes
		{
			get
			{
				return(m_bytes);
			}
		}

		/// <summary>
		/// Reads the digest as four 32-bit words in BitConverter's machine byte order. On a
		/// little-endian machine, bytes 00 01 02 03 become 0x03020100.
		/// </summary>
		public uint[] UInt32Array
		{
			get
			{
				uint[] wuints = new uint[4];
				for(int q=0; q<4; q++)
					wuints[q] = BitConverter.ToUInt32(m_bytes, 4*q);
				return(wuints);
			}
		}

		public ulong[] UInt64Array
		{
			get
			{
				ulong[] wulongs = new ulong[]
				{
					BitConverter.ToUInt64(m_bytes, 0),
					BitConverter.ToUInt64(m_bytes, 8)
				};
				return(wulongs);
			}
		}

		public ushort[] UInt16Array
		{
			get
			{
				ushort[] words = new ushort[8];
				for(int q=0; q<8; q++)
					words[q] = BitConverter.ToUInt16(m_bytes, q* 2);
				return(words);
			}
		}
		
		public uint UInt32Hash
		{
			get
			{
				return(m_ChecksumHash);
			}
		}

		public ushort UInt16CRC
		{
			get
			{
				return(CRC16.Create(this.Bytes));
			}
		}
		
		public override string ToString()
		{
			ulong q1 = BitConverter.ToUInt64(m_bytes, 0);
			ulong q2 = BitConverter.ToUInt64(m_bytes, 8);
			
			StringBuilder builder = new StringBuilder();
			builder.AppendFormat("{0:x8}", q1);
			builder.AppendFormat("{0:x8}", q2);

			return(builder.ToString());
		}

		/// <summary>
		/// Plain unsigned sum of the four 32-bit words. Overflow wraps around modulo 2^32, since
		/// the project does not enable checked arithmetic here.
		/// </summary>
		private void Calculate32BitChecksum()
		{
			// This generates a checksum hash for the existing array of bytes.
			m_ChecksumHash = 0;
			// Assumes m_bytes holds at least 16 bytes. A shorter array makes BitConverter throw.
			for(int q=0; q<4; q++)
				m_ChecksumHash += BitConverter.ToUInt32(m_bytes, 4* q);
		}
		
		private void ComputeHash(byte[] srcBytes)
		{
			m_bytes = m_md5.ComputeHash(srcBytes);
			Calculate32BitChecksum();
		}

		private void ComputeHash(System.IO.Stream inStream)
		{
			m_bytes = m_md5.ComputeHash(inStream);
			Calculate32BitChecksum();
		}



		/// <summary>
		/// Parses the text that ToString writes back into a hash object.
		/// </summary>
		/// <param name="s">Hash text, the two 64-bit halves in hex.</param>
		/// <returns>Hash object holding the digest that the text shows.</returns>
		public static Hash Parse(string s)
		{
			Hash hash = new Hash();
			// A half with leading zero digits is written shorter, so the second half is read as
			// the last 16 digits; the split is right whenever that half has all 16.
			BitConverter.GetBytes(Convert.ToUInt64(s.Substring(0, s.Length - 16), 16)).CopyTo(hash.m_bytes, 0);
			BitConverter.GetBytes(Convert.ToUInt64(s.Substring(s.Length - 16), 16)).CopyTo(hash.m_bytes, 8);
			hash.Calculate32BitChecksum();
			return(hash);
		}

		/// <summary>
		/// Creates a Hash object for an existing file.
		/// </summary>
		/// <param name="fileName">Relative or fully qualified file to hash..</param>
		/// <returns>Hash object representing the hash for the file that was passed.</returns>
		public static Hash FromFile(string fileName)
		{
			FileInfo fileInfo = new FileInfo(fileName);
			return(new Hash(fileInfo));
		}

		/// <summary>
		/// Creates a Hash object for an existing string.
		/// </summary>
		/// <param name="srcString">String to hash..</param>
		/// <returns>Hash object representing the hash for the string that was passed.</returns>
		public static Hash FromString(string srcString)
		{
			return(new Hash(srcString));
		}

		/// <summary>
		/// Creates a Hash object for an existing stream.
		/// </summary>
		/// <param name="inStream">Stream to hash.</param>
		/// <returns>Hash representing the hash for the stream that was passed.</returns>
		public static Hash FromStream(System.IO.Stream inStream)
		{
			return(new Hash(inStream));
		}
	}
}
