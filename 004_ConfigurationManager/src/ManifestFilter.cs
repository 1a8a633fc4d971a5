using System;
using System.Collections.Generic;
using System.IO;
using Home.Core;

namespace ConfigurationManager
{
    /// <summary>
    /// Class used to filter manifest entries
    /// according to any criteria in the filter director, such as release, debug etc...
    /// </summary>
    public class ManifestFilter
    {
        private string[] m_filterDirectories;
        private string[] m_excludeDirectories;
        private string m_installRoot;

        public ManifestFilter()
        {
			Home.Core.FileUtils.Primer.Initialise(); 
			m_installRoot = Home.Core.PathUtils.GetToolsRoot();
			// Drops the last "/" segment of the tools root, as ConfigurationManager does, but
			// without SimplifyPath: "C:/LANVALIO/Tools" gives "C:/LANVALIO".
			m_installRoot = m_installRoot.Remove( m_installRoot.LastIndexOf( "/" ), m_installRoot.Length - m_installRoot.LastIndexOf( "/" ) );

        }

        /// <summary>
        /// Any relative directories specified return only paths
        /// that start with relative directories
        /// </summary>
        public string[] FilterDirectories
        {
            get { return m_filterDirectories; }
            set { m_filterDirectories = value; }
        }

        /// <summary>
        /// Any relative directories specified return paths
        /// that do not start with the relative directories
        /// </summary>
        public string[] ExcludeDirectories
        {
            get { return m_excludeDirectories; }
            set { m_excludeDirectories = value; }
        }
        
        /// <summary>
        /// Only return entries that satisfy the filter criteria
        /// The actual run of the filter
        /// </summary>
        /// <param name="entry">The entry to check</param>
        /// <returns>True if the entry satisfies the filter criteria</returns>
        public bool RunFilter(Entry entry)
        {
            // Does the File actually exist - should always be the case, if it failed the manifest check, it exists.
            string possibleFilePath = Path.Combine(m_installRoot, entry.RelativePath);

            // Existence is checked under the install root, the copy source, so entries missing
            // from the kit are dropped.
            if ( !File.Exists(possibleFilePath) )
            {
                return false;
            }

            // Any File that doesn't belong in the path
            if (!FilterByDirectory(entry))
            {
                return false;
            }

            return true;
        }

        /// <summary>
        /// Filter by include/exclude directories
        /// </summary>
        /// <param name="entry">The entry, to filter</param>
        /// <returns>True if entry should stay in the list, false if the entry should be removed</returns>
        private bool FilterByDirectory(Entry entry)
        {
            // Entry and filter paths are both lowercased, which makes prefix matching
            // case-insensitive.
            string relativePath = entry.RelativePath.ToLower();

            bool isIncluded = IsIncludedDirectory(relativePath);
            bool isExcluded = IsExcludedDirectory(relativePath);

            // Exclusion wins, so a path under both an include and an exclude directory is dropped.
            return (isIncluded && !isExcluded);
        }

        private bool IsIncludedDirectory(string path)
        {
            // A null or empty include list includes everything.
            if(FilterDirectories == null || FilterDirectories.Length == 0)
            {
                return true;
            }

            foreach(string filterDirectory in FilterDirectories)
            {
                // This is a plain string prefix, not a folder boundary: filter "bin" also matches
                // "binaries/a.dll".
                if(path.StartsWith(filterDirectory.ToLower()))
                {
                    return true;
                }
            }

            return false;
        }

        private bool IsExcludedDirectory(string path)
        {
            // A null or empty exclude list excludes nothing.
            if (ExcludeDirectories == null || ExcludeDirectories.Length == 0)
            {
                return false;
            }

            foreach (string filterDirectory in ExcludeDirectories)
            {
                if (path.StartsWith(filterDirectory.ToLower()))
                {
                    return true;
                }
            }

            return false;
        }
    }
}
