using System.Drawing;

namespace Home.Editors.Properties
{
    /// <summary>
    /// The images the forms of this assembly name: blank placeholders of the size used.
    /// </summary>
    internal class Resources
    {
        internal static Bitmap English
        {
            get { return new Bitmap(62, 25); }
        }

        internal static Bitmap Japanese
        {
            get { return new Bitmap(62, 25); }
        }
    }
}
