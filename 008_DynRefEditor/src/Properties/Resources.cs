/*
 * Supplies the editor's help as one RTF string and two 16 by 16 images; each property builds a new
 * value every time it is read.
 */
using System.Drawing;

namespace DynRefEditor.Properties
{
    /// <summary>
    /// The help text and images the editor names; the images are blank placeholders of the size
    /// used.
    /// </summary>
    internal class Resources
    {
        internal static string Help1
        {
            get
            {
                // In this RTF, the font table makes Arial font 0, \fs sizes are in half-points
                // (\fs20 is 10 point, \fs28 is 14 point for the title), and each \par ends a line.
                return @"{\rtf1\ansi\deff0{\fonttbl{\f0 Arial;}}\f0\fs20"
                    + @"{\fs28 Dynamic Reflection Editor}\par\par "
                    + @"Each row is a mesh of the scene and each column a dynamic-reflection material. "
                    + @"A ticked cell makes the mesh reflect that material.\par\par "
                    + @"Selecting: click a mesh name to select its row, a column header to select its column. "
                    + @"The selection is also made in the DCC application.\par "
                    + @"Toggle / Invert: set or invert every selected cell at once.\par "
                    + @"Names: show full mesh paths or short names.\par "
                    + @"Show: show all meshes or only those selected in the DCC application.\par\par "
                    + @"Apply writes the assignments to the scene; OK writes them and closes.\par }";
            }
        }

        internal static Bitmap Mesh
        {
            // Each read returns a new blank 16 by 16 Bitmap that the caller owns and should
            // dispose.
            get { return new Bitmap(16, 16); }
        }

        internal static Bitmap PaintSplat16x16
        {
            get { return new Bitmap(16, 16); }
        }
    }
}
