/*
 * Drawing helpers for the grid: painting an icon and a label side by side in a cell, blending two
 * colours, and growing a reusable bitmap to a needed size.
 */
using System.Drawing;
using System.Drawing.Imaging;
using System.Windows.Forms;
using System.Drawing.Drawing2D;
using System.Drawing.Text;

namespace DynRefEditor.View
{
    class GraphicsUtils
    {
        public static void DrawImageAndTextInBounds(
            Graphics g, 
            Rectangle bounds, 
            Image image, 
            string text, 
            Font font, 
            Color textColor)
        {
            using (SolidBrush b = new SolidBrush(textColor))
            {
                int imagePaddingFromLeftEdge = 5;
                // Centres the image vertically: bounds 24 high and an image 16 high put it 4
                // pixels below the top; the image keeps its own size.
                int heightOfImageAboveCenter = (bounds.Height - image.Height) / 2;
                int imageX = bounds.X + imagePaddingFromLeftEdge;
                int imageY = bounds.Y + heightOfImageAboveCenter;

                g.DrawImage(image, 
                    new Rectangle(imageX, imageY, image.Width, image.Height));

                // Text starts 2 pixels past the image's right edge and is centred by its measured
                // height.
                int textPaddingFromLeftEdge = imagePaddingFromLeftEdge + image.Width + 2;
                int textHeightAboveCenter = (bounds.Height - TextRenderer.MeasureText(text, font).Height) / 2;
                int textX = bounds.X + textPaddingFromLeftEdge;
                int textY = bounds.Y + textHeightAboveCenter;

                // The hint stays set on the caller's Graphics after return.
                g.TextRenderingHint = TextRenderingHint.AntiAlias;
                TextRenderer.DrawText(g, text, font, new Point(textX, textY), textColor);
            }
        }

        public static Color Blend(Color c1, Color c2, double factor)
        {
            // Linear blend per channel: factor 0 gives c1 and 1 gives c2, and the cast truncates,
            // so 255 toward 240 at 0.3 gives 250. Factors outside 0 to 1 can push a channel past
            // 0..255, which FromArgb rejects.
            double alpha = c1.A + (c2.A - c1.A) * factor;
            double red   = c1.R + (c2.R - c1.R) * factor;
            double green = c1.G + (c2.G - c1.G) * factor;
            double blue  = c1.B + (c2.B - c1.B) * factor;
            return Color.FromArgb((int)alpha, (int)red, (int)green, (int)blue);
        }
        
        public static bool EnsureBitmapSize(ref Bitmap bitmap, Size requiredSize)
        {
            // The bitmap only grows: each side keeps its current size unless it is too small, so
            // 100x50 with a need of 80x60 becomes 100x60. A replacement is blank and the old
            // bitmap is not disposed here; the return value tells the caller it changed.
            bool widthNeedsUpdate  = bitmap == null || bitmap.Width  < requiredSize.Width;
            bool heightNeedsUpdate = bitmap == null || bitmap.Height < requiredSize.Height;
            bool eitherNeedsUpdate = widthNeedsUpdate || heightNeedsUpdate;
            if (eitherNeedsUpdate)
            {
                bitmap = new Bitmap(
                    width:  widthNeedsUpdate  ? requiredSize.Width  : bitmap.Width,
                    height: heightNeedsUpdate ? requiredSize.Height : bitmap.Height
                );
            }
            return eitherNeedsUpdate;
        }
    }
}
