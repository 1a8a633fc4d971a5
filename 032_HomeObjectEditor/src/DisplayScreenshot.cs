/*
 * Adds TakeScreenshot to IDisplay. It renders the display's control at its current size into a
 * bitmap, then draws that bitmap, stretched with bicubic interpolation, into a new bitmap of the
 * requested size. The full-size picture is disposed, and the scaled one is returned for the caller
 * to own.
 */
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Windows.Forms;
using Home.Editors.Viewer.Views;

namespace Home.ObjectEditor
{
    /// <summary>
    /// Takes a picture of what a viewer display shows, scaled to the thumbnail size.
    /// </summary>
    public static class DisplayScreenshot
    {
        public static Bitmap TakeScreenshot(this IDisplay display, Size size)
        {
            // The display must be a Control; any other IDisplay makes this cast throw
            // InvalidCastException.
            Control control = (Control)display;
            Bitmap shot = new Bitmap(control.Width, control.Height);
            control.DrawToBitmap(shot, new Rectangle(0, 0, control.Width, control.Height));
            Bitmap scaled = new Bitmap(size.Width, size.Height);
            using (System.Drawing.Graphics graphics = System.Drawing.Graphics.FromImage(scaled))
            {
                graphics.InterpolationMode = InterpolationMode.HighQualityBicubic;
                // The picture is stretched to fill the target without keeping its aspect ratio.
                // Example: an 800×600 control drawn into 128×128 is squeezed more across than
                // down.
                graphics.DrawImage(shot, new Rectangle(0, 0, size.Width, size.Height));
            }
            shot.Dispose();
            return scaled;
        }
    }
}
