/*
 * Caches GL textures by the filename string passed to Load, so each file is loaded once and later
 * calls return the stored texture name. Load picks a loader by extension, applies filtering,
 * wrapping and the current LOD bias to 2D textures, then records the name and the target.
 * SetTexBias later reapplies a new bias to every cached entry. CreateBitmap and GetTextureInfo
 * read level 0 of a 2D texture back from GL, and ClearContent deletes the textures and empties the
 * cache.
 */
using System;
using System.Collections.Generic;

using System.Drawing;
using System.Drawing.Imaging;
using System.Runtime.InteropServices;

using OpenTK.Graphics.OpenGL;
using OpenTK.Graphics;

namespace MdlViewer
{
    public class TextureManager
    {
        public struct TextureInfo
        {
            public uint             name;
            public TextureTarget    target;
        }

        public TextureManager()
        {
            m_textures = new Dictionary<string, TextureInfo>();
        }

        public void ClearContent()
        {
		    foreach( KeyValuePair< string, TextureInfo > tex in m_textures )
            {
           	    uint name = tex.Value.name;
			    // Zero is skipped because it is not a name GL created; the cache is emptied either
			    // way.
			    if( name > 0 )
			    {
				    GL.DeleteTextures( 1, new uint[]{ name } );
			    }	
            }

		    m_textures.Clear();
        }

        public string PathnameFromFilename( string filename )
        {
            // When the current path contains ".hem" after its first character, the filename is
            // returned unchanged; otherwise the texture folder from Settings is put in front of
            // it.
            if( Settings.m_curPathname.IndexOf( ".hem" ) > 0 )
                return filename;

            return Settings.TexFolderBase + filename;
        }

        public uint Load( string filename )
        {
            // A cache hit returns the stored name without any GL call, even when the earlier load
            // produced name 0.
            if( m_textures.ContainsKey( filename  ) )
                return m_textures[filename].name;

            uint name;
            TextureTarget target;

            // The extension test is a substring search anywhere in the name, and anything that is
            // not .het or .gtf goes to the DDS loader.
            if( filename.IndexOf( ".het" ) >= 0 )
                TextureLoaders.ImageHET.LoadFromDisk( filename, out name, out target );
            else if( filename.IndexOf( ".gtf" ) >= 0 )
                TextureLoaders.ImageGTF.LoadFromDisk( filename, out name, out target );
            else
                TextureLoaders.ImageDDS.LoadFromDisk( filename, out name, out target );

            ErrorCode errCode = GL.GetError();

            // After a GL error, 1 is returned and nothing is cached, so a later call for the same
            // file loads it again.
            if( errCode != ErrorCode.NoError )
                return 1;

            if( name != 0 && target == TextureTarget.Texture2D )
            {
                GL.BindTexture( TextureTarget.Texture2D, name );
                GL.TexParameter( TextureTarget.Texture2D, TextureParameterName.TextureMagFilter, (int)( TextureMagFilter.Linear ) );
                GL.TexParameter( TextureTarget.Texture2D, TextureParameterName.TextureWrapS, (int)( TextureWrapMode.Repeat ) );
                GL.TexParameter( TextureTarget.Texture2D, TextureParameterName.TextureWrapT, (int)( TextureWrapMode.Repeat ) );
                GL.TexParameter( TextureTarget.Texture2D, TextureParameterName.TextureLodBias, m_texBias );

                int numMips;
                GL.GetTexParameter( TextureTarget.Texture2D, GetTextureParameter.TextureMaxLevel, out numMips );

                // A max level of 0 leaves only the base level, so minification is plain linear;
                // otherwise it is trilinear across the mip levels.
                if( numMips == 0 )
                    GL.TexParameter( target, TextureParameterName.TextureMinFilter, (int)TextureMinFilter.Linear );
                else
                    GL.TexParameter( target, TextureParameterName.TextureMinFilter, (int)TextureMinFilter.LinearMipmapLinear );
            }

            // Non-2D textures and name 0 are cached as well, without the parameter setup above.
            TextureInfo texInfo = new TextureInfo();
            texInfo.name = name;
            texInfo.target = target;
            m_textures[filename] = texInfo;
            return name;
        }

        public Bitmap CreateBitmap( string filename )
        {
            TextureInfo tex;
            // Only textures already cached by Load can be read back; any other filename gives
            // null.
            if( m_textures.TryGetValue( filename, out tex ) )
                return CreateBitmap( tex, false );

            return null;
        }

        public Bitmap CreateBitmap( TextureInfo textureInfo, bool buildAlpha )
        {
            // Only 2D textures are read back; other targets return null before any binding.
            if( textureInfo.target != TextureTarget.Texture2D )
                return null;

            GL.BindTexture( TextureTarget.Texture2D, textureInfo.name );

            int width;
            int height;

            GL.GetTexLevelParameter( TextureTarget.Texture2D, 0, GetTextureParameter.TextureWidth, out width );
            GL.GetTexLevelParameter( TextureTarget.Texture2D, 0, GetTextureParameter.TextureHeight, out height );

            if( width > 0 && height > 0 )
            {
                // not actually true (premult, etc), BUT we just want to see it in photoshop

                    Bitmap bmp = new Bitmap( width, height );
                    BitmapData data = bmp.LockBits( new System.Drawing.Rectangle( 0, 0, width, height ),
                                                    ImageLockMode.WriteOnly,
                                                    System.Drawing.Imaging.PixelFormat.Format32bppArgb );

                    // Format32bppArgb stores bytes in memory as B, G, R, A on little-endian
                    // machines, so reading level 0 as Bgra unsigned bytes fills the bitmap
                    // directly. The caller owns the returned Bitmap.
                    GL.GetTexImage( TextureTarget.Texture2D, 0, OpenTK.Graphics.OpenGL.PixelFormat.Bgra, PixelType.UnsignedByte, data.Scan0 );

                if( buildAlpha )
                {
                    IntPtr pixels = data.Scan0;
                    // At 32 bits per pixel the stride is the width times 4, so count covers every
                    // pixel.
                    int count = data.Stride * bmp.Height;
                    byte[] buffer = new byte[count];
                    System.Runtime.InteropServices.Marshal.Copy( pixels, buffer, 0, count );

                    // Turns alpha into a grey image: each pixel's B, G and R take its alpha byte
                    // and alpha becomes opaque, so bytes 10, 20, 30, 128 become 128, 128, 128,
                    // 255.
                    for( int i = 0; i < buffer.Length / 4; ++i )
                    {
                        buffer[i * 4 + 0] = buffer[i * 4 + 3];
                        buffer[i * 4 + 1] = buffer[i * 4 + 3];
                        buffer[i * 4 + 2] = buffer[i * 4 + 3];
                        buffer[i * 4 + 3] = 255;
                    }

                    System.Runtime.InteropServices.Marshal.Copy( buffer, 0, pixels, count );
                }

                    bmp.UnlockBits( data );

                    return bmp;
                }



            return null;
        }

        public bool GetTextureInfo( TextureInfo textureInfo, out string format, out int width, out int height, out int numMips )
        {
            // Non-2D textures report zero sizes, an empty format and false, without any binding.
            if( textureInfo.target != TextureTarget.Texture2D )
            {
                width = 0; height = 0; numMips = 0; format = ""; return false;
            }

            GL.BindTexture( TextureTarget.Texture2D, textureInfo.name );

            int internalFormat;

            GL.GetTexLevelParameter( TextureTarget.Texture2D, 0, GetTextureParameter.TextureInternalFormat, out internalFormat );
            GL.GetTexLevelParameter( TextureTarget.Texture2D, 0, GetTextureParameter.TextureWidth, out width );
            GL.GetTexLevelParameter( TextureTarget.Texture2D, 0, GetTextureParameter.TextureHeight, out height );
            GL.GetTexParameter( TextureTarget.Texture2D, GetTextureParameter.TextureMaxLevel, out numMips );

            // Only the four S3TC internal formats get names; every other format, compressed or
            // not, reports "other".
            switch( (ExtTextureCompressionS3tc)internalFormat )
            {
                case ExtTextureCompressionS3tc.CompressedRgbS3tcDxt1Ext:
                    format = "DXT1"; break;
                case ExtTextureCompressionS3tc.CompressedRgbaS3tcDxt1Ext:
                    format = "DXT1a"; break;
                case ExtTextureCompressionS3tc.CompressedRgbaS3tcDxt3Ext:
                    format = "DXT3"; break;
                case ExtTextureCompressionS3tc.CompressedRgbaS3tcDxt5Ext:
                    format = "DXT5"; break;
                default:
                    format = "other"; break;
            }

            return true;
        }

        public void SetTexBias( int bias )
        {
            // The bias is stored so that later loads use it, then applied to each cached texture
            // under its own target.
            m_texBias = bias;

            foreach( TextureInfo texInfo in m_textures.Values )
            {
                GL.BindTexture( texInfo.target, texInfo.name );
                GL.TexParameter( texInfo.target, TextureParameterName.TextureLodBias, bias );
            }
        }

        

        /// <summary>
        /// Keys are the exact strings passed to Load.
        /// </summary>
        public Dictionary<string, TextureInfo>  m_textures;
        public int m_texBias;
    }
}
