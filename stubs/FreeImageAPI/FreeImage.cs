// Stand-in for the outside image library wrapper (FreeImageAPI): only the members this project
// calls. DDS files are decoded by Pfim; every other format is loaded by System.Drawing.
using System;
using System.Drawing;
using System.Drawing.Imaging;
using System.Runtime.InteropServices;

namespace FreeImageAPI
{
    public enum FREE_IMAGE_FORMAT
    {
        FIF_DDS
    }

    public enum FREE_IMAGE_LOAD_FLAGS
    {
        DEFAULT
    }

    /// <summary>
    /// A loaded image. The default value holds nothing (IsNull).
    /// </summary>
    public struct FIBITMAP
    {
        internal Bitmap m_bitmap;

        internal bool IsNull
        {
            get { return m_bitmap == null; }
        }
    }

    public static class FreeImage
    {
        /// <summary>
        /// Loads the file (formats other than DDS by their content); a file that can't be read or decoded gives a null FIBITMAP.
        /// </summary>
        public static FIBITMAP Load(FREE_IMAGE_FORMAT format, string filename, FREE_IMAGE_LOAD_FLAGS flags)
        {
            FIBITMAP dib = new FIBITMAP();
            try
            {
                if (format == FREE_IMAGE_FORMAT.FIF_DDS)
                {
                    dib.m_bitmap = FromPfim(Pfim.Pfim.FromFile(filename));
                }
                else
                {
                    using (Image img = Image.FromFile(filename))
                    {
                        dib.m_bitmap = new Bitmap(img);
                    }
                }
            }
            catch (Exception)
            {
                dib.m_bitmap = null;
            }
            return dib;
        }

        /// <summary>
        /// Returns a new GDI+ bitmap copied from the image, or null for a null FIBITMAP.
        /// </summary>
        public static Bitmap GetBitmap(FIBITMAP dib)
        {
            if (dib.IsNull)
            {
                return null;
            }
            return new Bitmap(dib.m_bitmap);
        }

        /// <summary>
        /// Releases the loaded image and leaves dib null.
        /// </summary>
        public static void UnloadEx(ref FIBITMAP dib)
        {
            if (!dib.IsNull)
            {
                dib.m_bitmap.Dispose();
                dib.m_bitmap = null;
            }
        }

        private static Bitmap FromPfim(Pfim.IImage image)
        {
            // Pfim gives its pixels in B, G, R(, A) byte order, which is the GDI+ memory layout.
            PixelFormat pf;
            switch (image.Format)
            {
                case Pfim.ImageFormat.Rgba32:
                    pf = PixelFormat.Format32bppArgb;
                    break;
                case Pfim.ImageFormat.Rgb24:
                    pf = PixelFormat.Format24bppRgb;
                    break;
                case Pfim.ImageFormat.R5g6b5:
                    pf = PixelFormat.Format16bppRgb565;
                    break;
                case Pfim.ImageFormat.R5g5b5:
                    pf = PixelFormat.Format16bppRgb555;
                    break;
                case Pfim.ImageFormat.R5g5b5a1:
                    pf = PixelFormat.Format16bppArgb1555;
                    break;
                case Pfim.ImageFormat.Rgb8:
                    pf = PixelFormat.Format8bppIndexed;
                    break;
                default:
                    throw new NotSupportedException("DDS pixel format " + image.Format);
            }

            Bitmap bmp = new Bitmap(image.Width, image.Height, pf);
            if (pf == PixelFormat.Format8bppIndexed)
            {
                // single channel images show as grey levels
                ColorPalette pal = bmp.Palette;
                for (int i = 0; i < 256; i++)
                {
                    pal.Entries[i] = Color.FromArgb(i, i, i);
                }
                bmp.Palette = pal;
            }

            BitmapData data = bmp.LockBits(new Rectangle(0, 0, image.Width, image.Height), ImageLockMode.WriteOnly, pf);
            int rowBytes = Math.Min(image.Stride, data.Stride);
            for (int y = 0; y < image.Height; y++)
            {
                Marshal.Copy(image.Data, y * image.Stride, IntPtr.Add(data.Scan0, y * data.Stride), rowBytes);
            }
            bmp.UnlockBits(data);
            return bmp;
        }
    }
}
