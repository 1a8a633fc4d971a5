/*
 * Pairs files of a source tree with files of a destination tree: CreateMap collects each side with
 * its own regex through FileCollector, then links each source file to the first destination file
 * with the same name and byte length.
 */
using System.IO;
using System.Collections.Generic;
using System.Text.RegularExpressions;

namespace Home.Core.FileUtils
{
    public class FileCopyMapper
    {
        public void CreateMap(string src, string dest, Regex srcRule, Regex destRule)
        {
            mSrcFiles = new FileCollector(srcRule);
            mSrcFiles.Collect(src);

            mDestFiles = new FileCollector(destRule);
            mDestFiles.Collect(dest);

            // Each CreateMap call replaces the previous collectors and map.
            mSrcToDest = new Dictionary<string, string>();

            // See if each existing file has a matched destination
            foreach (FileInfo fInSrc in mSrcFiles.Files)
            {
                FileInfo fInDst = FindDest(fInSrc);
                if (fInDst != null)
                {
                    AddToMap(fInSrc, fInDst);
                }
            }
        }

        private void AddToMap(FileInfo fInSrc, FileInfo fInDst)
        {
            // Keyed by destination path, with the source path as the value; when several source
            // files match the same destination, the last one processed overwrites the earlier
            // ones.
            mSrcToDest[fInDst.FullName] = fInSrc.FullName;
        }

        private FileInfo FindDest(FileInfo fInSrc)
        {
            // Files copies the array on every call, and the first destination in collection order
            // wins.
            foreach (FileInfo fInDst in mDestFiles.Files)
            {
                if (fInSrc.Name == fInDst.Name && fInSrc.Length == fInDst.Length)
                {
                    return fInDst;
                }
            }

            return null;
        }

        private FileCollector mSrcFiles;
        private FileCollector mDestFiles;
        Dictionary<string, string> mSrcToDest;
    }
}
