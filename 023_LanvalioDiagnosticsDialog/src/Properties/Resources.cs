using System.Drawing;

namespace LanvalioDiagnosticsDialog.Properties
{
    /// <summary>
    /// The images the dialog names: blank placeholders of the size used.
    /// </summary>
    internal class Resources
    {
        internal static Bitmap tick
        {
            get { return new Bitmap(16, 16); }
        }

        internal static Bitmap cross
        {
            get { return new Bitmap(16, 16); }
        }

        internal static Bitmap Info16x16
        {
            get { return new Bitmap(16, 16); }
        }
    }
}
