/*
 * Copies the input file to the output path unchanged, creating the output folder if needed.
 */
using System;

using System.IO;

namespace TextureConvert {
    class CopyingTextureProcessor : TextureProcessor {

        public CopyingTextureProcessor(string inPath, string outPath)
            : base(inPath, outPath) {
        }
        public override void doIt() {
            // A case-insensitive path match means input and output are the same file, so nothing
            // is copied.
            if (String.Compare(m_input, m_output, true) != 0) {
                Directory.CreateDirectory(Path.GetDirectoryName(m_output));
                File.Copy(m_input, m_output, true);
                // Clears attributes carried over from the source, such as read-only.
                File.SetAttributes(m_output, FileAttributes.Normal);
            }
        }
    }
}
