/*
 * Gathers the files under a directory whose full path matches a regular expression: Collect walks
 * the tree with FileEnumeration.WalkDirectory, passing each file to CollectFile, and Files returns
 * what was gathered.
 */
using System.IO;
using System.Collections.Generic;
using System.Text.RegularExpressions;

namespace Home.Core.FileUtils
{
    public class FileCollector
    {
        public FileCollector(Regex rule)
        {
            mRule = rule;
        }

        public void Collect(string src)
        {
            FileEnumeration.ProcessFile func = new FileEnumeration.ProcessFile(CollectFile);
            // Calling Collect again adds to the existing list without clearing it.
            FileEnumeration.WalkDirectory(src, func);
        }

        public bool CollectFile(FileInfo info)
        {
            if (mRule.Match(info.FullName).Success)
            {
                mFiles.Add(info);
            }
            return true;
        }

        public FileInfo[] Files
        {
            get
            {
                // ToArray returns a new copy on each read.
                return mFiles.ToArray();
            }
        }

        private Regex mRule;
        private List<FileInfo> mFiles = new List<FileInfo>();
    }
}
