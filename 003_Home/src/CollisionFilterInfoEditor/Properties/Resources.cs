using System.Drawing;

namespace CollisionFilterInfoEditor.Properties
{
    /// <summary>
    /// The images the editor names: blank placeholders of the size used.
    /// </summary>
    internal class Resources
    {
        internal static Bitmap Mesh
        {
            get { return new Bitmap(16, 16); }
        }
    }
}
