using System;
using System.IO;
using System.Runtime.InteropServices;

using OpenTK.Graphics.OpenGL;

namespace TextureLoaders
{
    internal static class ImageDDS
    {
        /// <summary>
        /// Leaves the default texture in textureHandle when the file is missing or can't be
        /// decoded. The surface is decoded to 32-bit BGRA and uploaded as level 0; the GL calls
        /// need a current OpenGL context.
        /// </summary>
        public static void LoadFromDisk(string filename, out uint textureHandle, out TextureTarget dimension)
        {
            textureHandle = TextureLoaderParameters.OpenGLDefaultTexture;
            dimension = TextureTarget.Texture2D;

            Pfim.IImage image;
            try
            {
                if (!File.Exists(filename))
                    return;
                image = Pfim.Pfim.FromFile(filename);
            }
            catch
            {
                return;
            }

            byte[] bgra = ToBgra(image);
            if (bgra == null)
                return;

            GL.GenTextures(1, out textureHandle);
            GL.BindTexture(TextureTarget.Texture2D, textureHandle);
            GL.TexImage2D(TextureTarget.Texture2D, 0, PixelInternalFormat.Rgba8, image.Width, image.Height, 0,
                OpenTK.Graphics.OpenGL.PixelFormat.Bgra, PixelType.UnsignedByte, bgra);
            GL.TexParameter(TextureTarget.Texture2D, TextureParameterName.TextureMaxLevel, 0);
            GL.Finish();
        }

        /// <summary>
        /// Tightly packed 4 bytes per pixel, B G R A, or null for a format with no conversion.
        /// </summary>
        internal static byte[] ToBgra(Pfim.IImage image)
        {
            byte[] result = new byte[image.Width * image.Height * 4];
            for (int y = 0; y < image.Height; y++)
            {
                for (int x = 0; x < image.Width; x++)
                {
                    int d = (y * image.Width + x) * 4;
                    switch (image.Format)
                    {
                        case Pfim.ImageFormat.Rgba32:
                            Array.Copy(image.Data, y * image.Stride + x * 4, result, d, 4);
                            break;
                        case Pfim.ImageFormat.Rgb24:
                            Array.Copy(image.Data, y * image.Stride + x * 3, result, d, 3);
                            result[d + 3] = 255;
                            break;
                        case Pfim.ImageFormat.Rgb8:
                            result[d] = result[d + 1] = result[d + 2] = image.Data[y * image.Stride + x];
                            result[d + 3] = 255;
                            break;
                        default:
                            return null;
                    }
                }
            }
            return result;
        }
    }
}
