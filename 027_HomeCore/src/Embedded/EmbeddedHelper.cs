/*
 * Static helpers that read manifest resources from a caller-supplied assembly as raw streams,
 * text, images or resource names.
 */
using System;
using System.IO;
using System.Reflection;
using System.Drawing;

namespace Home.Core.Embedded
{
    /// <summary>
    /// Utility class for accessing embedded resources
    /// </summary>
    public class EmbeddedHelper
    {
        public static Stream GetEmbeddedResourceStream(Assembly asm, string filename) {
            return asm.GetManifestResourceStream(filename);
        }

        /// <summary>Reads contents of embedded resourcefile</summary>        
        public static string ReadEmbeddedContents(Assembly asm, string fileName)
        {
            // GetManifestResourceStream returns null for an unknown name, and the StreamReader
            // constructor then throws ArgumentNullException.
            Stream stream = asm.GetManifestResourceStream(fileName);
            string contents = "";

            // Disposing the reader also closes the resource stream.
            using (StreamReader reader = new StreamReader(stream))
            {
                contents = reader.ReadToEnd();
                reader.Close();
            }
            return contents;
        }

        public static System.Drawing.Image ReadEmbeddedImage(Assembly asm, string fileName)
        {
            // The stream is not disposed here, because a Bitmap built from a stream needs it for
            // the image's lifetime; an unknown name gives null and the Bitmap constructor throws.
            Stream stream = asm.GetManifestResourceStream(fileName);
            return new Bitmap(stream);
        }

        public static string[] GetEmbeddedResourceNames(Assembly asm)
        {
            return asm.GetManifestResourceNames();
        }

        public static string ResolveResourceOfName(Assembly asm, string name)
        {
            // Slashes become dots to match manifest names, and the first name containing the
            // result as a substring wins; for example, "Images/icon.png" becomes "Images.icon.png"
            // and matches "Home.Core.Images.icon.png". The method returns string.Empty when no
            // name contains it.
            name = name.Replace("/", ".");
            string[] names = asm.GetManifestResourceNames();
            foreach (string embeddedName in names)
            {
                if (embeddedName.Contains(name))
                {
                    return embeddedName;
                }
            }
            return string.Empty;
        }
    }
    
}
