using System;
using Home.Editors.RepertoireEditor.Runtime;

namespace Home.Editors.RepertoireEditor.IO.Export
{
    /// <summary>
    /// Converts the internal DOM to a runtime object
    /// </summary>
    internal class RuntimeExport
    {
        public RuntimeExport()
        {
        }

        /// <summary>
        /// Converts the circuitDocument to a runtime format and exports it to the provided filepath
        /// </summary>
        /// <param name="circuitDocument">DOM to export</param>
        /// <param name="repertoireFilepath">Filepath to export repertoire to</param>
        /// <param name="emotesFilepath">Filepath to export emotes to, if no filepath is provided the emote file will not be exported</param>
        public void Export(Document circuitDocument, string repertoireFilepath, string emotesFilepath)
        {
            // Both outputs start as null and are only set by Convert, so a failed conversion
            // leaves nothing to write.
            Runtime.Repertoire repertoire = null;
            Emotes emotes = null;

            Convert(circuitDocument, out repertoire, out emotes);

            // The repertoire file is written first, so if the emotes export fails afterwards, the
            // repertoire file is already on disk.
            if (repertoire != null)
            {
                repertoire.Export(repertoireFilepath);
            }
            
            // if the emotes aren't empty and a path is provided then export them
            if (emotes != null && !emotes.IsEmpty() && !string.IsNullOrEmpty(emotesFilepath))
            {
                emotes.Export(emotesFilepath);
            }
        }

        /// <summary>
        /// Converts the circuitDocument to a runtime format, returning both the Repertoire and Emotes
        /// </summary>
        /// <param name="circuitDocument">DOM to export</param>
        /// <param name="repertoire">Output param that will be populated with the repertoire</param>
        /// <param name="emotes">Output param that will be populated with the emotes</param>
        public void Convert(Document circuitDocument, out Runtime.Repertoire repertoire, out Emotes emotes)
        {
            // All conversion work is passed to the repertoire adapter, and this class adds only
            // the file writing on top.
            Adapters.RepertoireAdapter.Export(
                circuitDocument,
                out repertoire,
                out emotes);
        }
    }
}
