/*
 * Loads a GTF image file into a new OpenGL 2D texture. The whole file is read and a fixed header
 * is walked with BinReader. Anything that is not a 2D, non-cubemap, power-of-two image is
 * rejected. Pixel data is then uploaded by format code, either as one uncompressed RGBA level or
 * as a chain of DXT1, DXT3 or DXT5 mip levels. On an early rejection the out values keep their
 * defaults and no texture is generated, while an unknown format code throws.
 */
using System;
using System.IO;

using OpenTK.Graphics.OpenGL;

using Home.Model.Load;

namespace TextureLoaders
{
    internal static class ImageGTF
    {
        public static void LoadFromDisk(string filename, out uint textureHandle, out TextureTarget dimension)
        {
            // These are the results when the file is missing or rejected: the default handle from
            // TextureLoaderParameters and a 2D target.
            textureHandle = TextureLoaderParameters.OpenGLDefaultTexture;
            dimension = TextureTarget.Texture2D;

            // File.Exists is wrapped so that any exception while checking the path is treated the
            // same as a missing file.
            try
            {
                if (!File.Exists(filename))
                    return;
            }
            catch
            {
                return;
            }

            byte[] imgContents = LoadUtils.ReadAllBytes(filename);

            BinReader r = new BinReader(imgContents, 0);
            // Header fields are read in file order; the skipped values only advance the reader,
            // and they must stay so that later fields land at the right offsets.
            r.ReadUInt(); //unknown1;
            r.ReadUInt(); //unknown2;
            r.ReadUInt(); //unknown3;
            r.ReadUInt(); //unknown4;
            r.ReadUInt(); //unknown5;
            r.ReadUInt(); //unknown6;

            byte type = r.ReadUChar(); // should be: 133, 134, 135, 136
            byte mipmap = r.ReadUChar();
            byte dimension_ = r.ReadUChar();
            byte cubemap = r.ReadUChar();
            r.ReadUInt(); //remap;
            ushort width = r.ReadUShort();
            ushort height = r.ReadUShort();
            byte depth = r.ReadUChar();
            byte unknown8 = r.ReadUChar();
            r.ReadUInt(); //unknown9;
            r.ReadUInt(); //unknown10;

            // Only a dimension value of 2 with no cubemap flag is accepted; other layouts return
            // before any GL texture is created.
            if ((dimension_ != 2) || (cubemap != 0))
                return;
            // n & (n - 1) is zero only for powers of two: 256 & 255 is 0 and passes, while 300 &
            // 299 is 296 and returns. A size of 0 also passes, since 0 & -1 is 0.
            if ((width & (width - 1)) != 0 || (height & (height - 1)) != 0)
                return;

            // pitch is the byte offset where pixel data begins, derived from the reader position
            // after the header with an alignment of 128; from then on it serves as a running
            // offset into imgContents.
            uint pitch = LoadUtils.Align(r.m_offset, 128);

            GL.GenTextures(1, out textureHandle);
            GL.BindTexture(TextureTarget.Texture2D, textureHandle);

            switch (type)
            {
                case 133: //Al 8 8 8 8
                    {
                        // Uncompressed data is width*height*4 bytes with no mip chain; MaxLevel 0
                        // makes the base level the only one.
                        byte[] buff = new byte[width * height * 4];
                        Array.Copy(imgContents, pitch, buff, 0, buff.Length);
                        GL.TexImage2D(TextureTarget.Texture2D, 0, PixelInternalFormat.Rgba8, width, height, 0,
                            PixelFormat.Rgba, PixelType.UnsignedByte, buff);
                        GL.TexParameter(TextureTarget.Texture2D, TextureParameterName.TextureMaxLevel, 0);
                    }
                    GL.Finish();
                    return;

                case 134: //DXT1
                    {
                        int cSize = 8;
                        var TextureFormatCompMips = PixelInternalFormat.CompressedRgbaS3tcDxt1Ext;//COMPRESSED_RGBA_S3TC_DXT1_EXT,

                        for (int i = 0; i < mipmap; i++)
                        {
                            // DXT stores 4x4 texel blocks, so each side rounds up to whole blocks:
                            // a width of 6 gives (6+3)>>2 = 2. At cSize bytes per block, a 256x256
                            // DXT1 level is 64*64*8 = 32768 bytes.
                            int blockCountW = (width + 3) >> 2;
                            int blockCountH = (height + 3) >> 2;

                            int blockCount = blockCountW * blockCountH;
                            int blockSize = blockCount * cSize;

                            byte[] _buff = new byte[blockSize];
                            Array.Copy(imgContents, pitch, _buff, 0, blockSize);

                            GL.CompressedTexImage2D(TextureTarget.Texture2D, i, TextureFormatCompMips, width, height, 0, blockSize, _buff);
                            // Levels are stored back to back, so the offset moves past this level
                            // before the next one is copied.
                            pitch += (UInt32)blockSize;

                            // Each level halves both sides but never drops below 1, so a 1x1 level
                            // stays 1x1 for any further levels.
                            width = (ushort)Math.Max(1, width / 2);
                            height = (ushort)Math.Max(1, height / 2);
                        }
                        GL.Finish();

                        // bottom layer for minimum MIPmap level:
                        GL.TexParameter(TextureTarget.Texture2D, TextureParameterName.TextureMinLod, 0);
                        // top layer for maximum MIPmap level:
                        GL.TexParameter(TextureTarget.Texture2D, TextureParameterName.TextureMaxLod, mipmap - 1);
                        // MaxLod and MaxLevel are limited to the last uploaded level, so with 9
                        // levels both become 8.
                        GL.TexParameter(TextureTarget.Texture2D, TextureParameterName.TextureMaxLevel, mipmap - 1);

                    }
                    return;

                case 135: //DXT3
                    {
                        // The upload path is the same as for DXT1; only the block size differs,
                        // with DXT3 and DXT5 using 16 bytes per block instead of 8.
                        int cSize = 16;
                        var TextureFormatCompMips = PixelInternalFormat.CompressedRgbaS3tcDxt3Ext;//COMPRESSED_RGBA_S3TC_DXT3_EXT

                        for (int i = 0; i < mipmap; i++)
                        {
                            int blockCountW = (width + 3) >> 2;
                            int blockCountH = (height + 3) >> 2;

                            int blockCount = blockCountW * blockCountH;
                            int blockSize = blockCount * cSize;

                            byte[] _buff = new byte[blockSize];
                            Array.Copy(imgContents, pitch, _buff, 0, blockSize);

                            GL.CompressedTexImage2D(TextureTarget.Texture2D, i, TextureFormatCompMips, width, height, 0, blockSize, _buff);
                            pitch += (UInt32)blockSize;

                            width = (ushort)Math.Max(1, width / 2);
                            height = (ushort)Math.Max(1, height / 2);
                        }
                        GL.Finish();

                        // bottom layer for minimum MIPmap level:
                        GL.TexParameter(TextureTarget.Texture2D, TextureParameterName.TextureMinLod, 0);
                        // top layer for maximum MIPmap level:
                        GL.TexParameter(TextureTarget.Texture2D, TextureParameterName.TextureMaxLod, mipmap - 1);
                        GL.TexParameter(TextureTarget.Texture2D, TextureParameterName.TextureMaxLevel, mipmap - 1);

                    }
                    return;

                case 136: //DXT5
                    {
                        int cSize = 16;
                        var TextureFormatCompMips = PixelInternalFormat.CompressedRgbaS3tcDxt5Ext;//COMPRESSED_RGBA_S3TC_DXT5_EXT

                        for (int i = 0; i < mipmap; i++)
                        {
                            int blockCountW = (width + 3) >> 2;
                            int blockCountH = (height + 3) >> 2;

                            int blockCount = blockCountW * blockCountH;
                            int blockSize = blockCount * cSize;

                            byte[] _buff = new byte[blockSize];
                            Array.Copy(imgContents, pitch, _buff, 0, blockSize);

                            GL.CompressedTexImage2D(TextureTarget.Texture2D, i, TextureFormatCompMips, width, height, 0, blockSize, _buff);
                            pitch += (UInt32)blockSize;

                            width = (ushort)Math.Max(1, width / 2);
                            height = (ushort)Math.Max(1, height / 2);
                        }

                        GL.Finish();

                        // bottom layer for minimum MIPmap level:
                        GL.TexParameter(TextureTarget.Texture2D, TextureParameterName.TextureMinLod, 0);
                        // top layer for maximum MIPmap level:
                        GL.TexParameter(TextureTarget.Texture2D, TextureParameterName.TextureMaxLod, mipmap - 1);
                        GL.TexParameter(TextureTarget.Texture2D, TextureParameterName.TextureMaxLevel, mipmap - 1);

                    }
                    return;

                default:
                    // Format codes other than the four handled ones throw, and by then a texture
                    // name has already been generated and bound.
                    throw new Exception("Unsupported format");
            }
        }

    }
}
