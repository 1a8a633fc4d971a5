/*
 * Picks the processor for a texture, using the tool path and destination extension that Main
 * stores in static fields before any Create call.
 */
using System.IO;


namespace TextureConvert
{
    class TextureProcessorFactory
    {
        private static string _hubTexTool;
        internal static string HubTexTool
        {
            get { return _hubTexTool; }
            set { _hubTexTool = value; }
        }
        private static string _destExtension;
        public static string DestExtension
        {
            get { return _destExtension; }
            set { _destExtension = value; }
        }

        internal static TextureProcessor Create(string filename, string output)
        {
            // The extension includes the dot and == is case-sensitive, so ".dds" matches x.dds but
            // "dds" never matches.
            if (Path.GetExtension(filename) == DestExtension)
            {
                return new CopyingTextureProcessor(filename,output);
            }
            else
            {
                return new ConvertingTextureProcessor(filename, output, _hubTexTool);
            }

        }
    }

}
