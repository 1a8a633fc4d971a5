using System;
using System.Collections.Generic;
using Home.Core;

namespace ConfigurationManager
{
    /// <summary>
    /// Reads the install's manifest file.
    /// </summary>
    public class ManifestReader
    {
        /// <summary>
        /// Loads the manifest and gives the relative path of each entry the filter accepts, in
        /// manifest order.
        /// </summary>
        /// <param name="manifestPath">Path to the manifest file</param>
        /// <param name="filter">Returns true for the entries to keep</param>
        /// <returns>Relative paths of the kept entries</returns>
        public static IEnumerable<string> GetManifestFiles(string manifestPath, Predicate<Entry> filter)
        {
            Manifest manifest = Utils<Manifest>.Load(manifestPath);

            List<string> files = new List<string>();
            foreach (Entry entry in manifest.Entries)
            {
                if (filter(entry))
                {
                    files.Add(entry.RelativePath);
                }
            }

            return files;
        }
    }
}
