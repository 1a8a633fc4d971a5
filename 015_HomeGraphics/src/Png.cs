using System;
using System.IO;

namespace Home.Graphics
{
	/// <summary>
	/// Utility functions for loading, etc. PNG files from the disk
	/// </summary>
	public class Png
	{
		// valid signatures for PNG files
		private static readonly byte[] ms_pngSignature =
			new byte[] { 137, 80, 78, 71, 13, 10, 26, 10 };

		// valid signature for the image header sub-chunk
		private static readonly byte[] ms_idhrImageHeader =
			new byte[] { 0x49, 0x48, 0x44, 0x52 };

		/// <summary>
		/// Indicates whether the PNG file was valid or not. If this is false,
		///  the rest of the members of the class contain garbage.
		/// </summary>
		public bool Valid
			{ get { return m_valid; } }

		/// <summary>
		/// Return the width of the PNG file
		/// </summary>
		public UInt32 Width
			{ get { return m_idhrWidth; } }

		/// <summary>
		/// Return the height of the PNG file
		/// </summary>
		public UInt32 Height
			{ get { return m_idhrHeight; } }

		/// <summary>
		/// Return the bit depth of the PNG file
		/// </summary>
		public byte BitDepth
			{ get { return m_idhrBitDepth; } }

		/// <summary>
		/// Return the colour type of the PNG
		/// </summary>
		public byte ColourType
			{ get { return m_idhrColourType; } }

		/// <summary>
		/// Return the compression method
		/// </summary>
		public byte CompressionMethod
			{ get { return m_idhrCompressionMethod; } }

		/// <summary>
		/// Return the image filter method
		/// </summary>
		public byte FilterMethod
			{ get { return m_idhrFilterMethod; } }

		/// <summary>
		/// Return whether we're interlaced or not
		/// </summary>
		public bool Interlaced
			{ get { return m_idhrInterlaceMethod == 1; } }

		/// <summary>
		/// Return the CRC of the header chunk
		/// </summary>
		public UInt32 CRC
			{ get { return m_idhrCrc; } }

		#region Class Construction & Destruction

		/// <summary>
		/// Constructor.
		/// </summary>
		/// <param name="filename">Path to the filename to read.</param>
		/// <remarks>
		/// No exceptions are thrown during this function.
		/// </remarks>
		public Png( string filename )
		{
			// Any failure, including a missing file or a file shorter than the header, is
			// swallowed, so the object is always built and Valid stays false if the signature was
			// not read in full.
			try
			{
				Load( filename );
			}
			catch ( Exception )
			{
			}
		}

		#endregion

		/// <summary>
		/// Load the PNG file.
		/// </summary>
		/// <param name="filename">Path to the filename to read.</param>
		private void Load( string filename )
		{
			// Every field after the signature is read in file order, so the reads below must not
			// be reordered.
			using ( BinaryReader br = new BinaryReader( File.Open( filename, System.IO.FileMode.Open, System.IO.FileAccess.Read ) ) )
			{
				//
				// 1. read and validate the signature header
				//
				m_valid = BinReadUtils.ReadSignature( br, ms_pngSignature );
				if ( !m_valid )
					return;

				//
				// 2. read the IDHR header - this HAS to be the first chunk
				//    after the signature...
				//

				// skip the length - we know this is constant...
				BitConverter.ToUInt32( BinReadUtils.GetReversedBytes( br, 4 ), 0 );

				// read the header identifier IDHR
				m_valid = BinReadUtils.ReadSignature( br, ms_idhrImageHeader );
				if ( !m_valid )
					return;

				// read the width/height
				m_idhrWidth = BitConverter.ToUInt32( BinReadUtils.GetReversedBytes( br, 4 ), 0 );
				m_idhrHeight = BitConverter.ToUInt32( BinReadUtils.GetReversedBytes( br, 4 ), 0 );

				// read remaining header components
				m_idhrBitDepth = br.ReadByte();
				m_idhrColourType = br.ReadByte();
				m_idhrCompressionMethod = br.ReadByte();
				m_idhrFilterMethod = br.ReadByte();
				m_idhrInterlaceMethod = br.ReadByte();
				// This CRC is read as stored and is never checked against the header bytes.
				m_idhrCrc = BitConverter.ToUInt32( BinReadUtils.GetReversedBytes( br, 4 ), 0 );
			}
		}

		#region Member Variables

		/// <summary>
		/// False until the signature and header identifier both match; a later failure leaves it
		/// true with the remaining fields partly read.
		/// </summary>
		private bool m_valid; // file was valid...

		// Image Header Chunk Attributes
		private UInt32 m_idhrWidth;
		private UInt32 m_idhrHeight;
		private byte m_idhrBitDepth;
		private byte m_idhrColourType;
		private byte m_idhrCompressionMethod;
		private byte m_idhrFilterMethod;
		private byte m_idhrInterlaceMethod;
		private UInt32 m_idhrCrc;

		#endregion
	}
}
