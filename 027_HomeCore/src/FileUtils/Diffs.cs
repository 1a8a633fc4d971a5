/*
 * Compares two directory trees in one direction. Constructing a Diffs walks the left-hand tree
 * with FileEnumeration.WalkDirectory, and DirectoryProcess and FileProcess record in Differences
 * each relative path that is absent on the right, plus, when byte comparison is enabled, each file
 * whose contents differ. AncestorsExist keeps only the topmost missing entry by skipping paths
 * under a directory already recorded as missing. Paths are normalised with PathUtils and joined
 * with CopyUtils.CombinePaths.
 */
using System;
using System.IO;
using System.Collections.Generic;

using Home.Core.FileUtils;




namespace Home.Core.FileUtils
{
    public class Diffs
    {
        /// <summary>
        /// The values are powers of two so they can be combined with | and tested with &amp;, as
        /// AncestorsExist does for MISSING.
        /// </summary>
        [Flags]
        public enum DifferenceType {
            MISSING = 1,
            CONTAINSDIFFS = 2,
            DATADIFF = 4
        }

        /// <summary>
        /// Keyed by the path relative to the left root; a path reported twice makes Add throw
        /// ArgumentException.
        /// </summary>
        private Dictionary<string, DifferenceType> _diffs = new Dictionary<string, DifferenceType>();

        private FileEnumeration.ProcessDirectory _procDir;
        private FileEnumeration.ProcessFile _procFile;
        private DirectoryInfo _lhs;
        private DirectoryInfo _rhs;
        /// <summary>
        /// When false, files present on both sides are not compared, and only missing entries are
        /// recorded.
        /// </summary>
        private bool _dataDiff;

        #region Accessors
        private string Lhs
        {
            get
            {
                // Recomputed on each access; relative paths are cut by this string's length, so it
                // must be a prefix, in the same normalised form, of every visited path.
                return PathUtils.GetNormalizedPath(_lhs.FullName);
            }
        }
        private string Rhs
        {
            get
            {
                return PathUtils.GetNormalizedPath(_rhs.FullName);
            }
        }
        public Dictionary<string, DifferenceType> Differences
        {
            get
            {
                return _diffs;
            }
        }
        #endregion

        public static string GetDiffs(string lhs, string rhs)
        {
           
            // Building each Diffs runs its walk; the second swaps the roots and skips byte
            // comparison, so it finds only entries present in rhs and absent in lhs.
            Diffs lhsDiffs = new Diffs(lhs, rhs, true);
            Diffs rhsDiffs = new Diffs(rhs, lhs, false);

            
            
            return "";

            
        }

        
        public Diffs(string lhs, string rhs, bool dataDiff)
        {
            _lhs = new DirectoryInfo(PathUtils.GetNormalizedPath(lhs));
            _rhs = new DirectoryInfo(PathUtils.GetNormalizedPath(rhs));

            _dataDiff = dataDiff;
            _procDir = new FileEnumeration.ProcessDirectory(DirectoryProcess);
            _procFile = new FileEnumeration.ProcessFile(FileProcess);
            // All the work happens here: the walk runs both callbacks, so Differences is filled by
            // the time the constructor returns.
            FileEnumeration.WalkDirectory(lhs, _procFile, _procDir);
        }

        #region Slave callbacks
        protected bool DirectoryProcess(DirectoryInfo di)
        {
            // The appended slash makes directory keys end in "/", matching the "/"-terminated
            // parent paths that AncestorsExist looks up.
            string path = PathUtils.GetNormalizedPath(di.FullName) + "/";
            // Check if it's the same dir
            if (path == Lhs)
            {
                return true;
            }
            // Strip the root from the beginning of the path
            string relativePath = path.Substring(Lhs.Length);

            // Work out the destination
            string destPath = Combine(Rhs, relativePath);
            // An entry is recorded only when no ancestor is already missing, which relies on the
            // walk reaching a directory before its contents.
            if (!Directory.Exists(destPath) && AncestorsExist(Lhs, relativePath))
            {
                _diffs.Add(relativePath, DifferenceType.MISSING);
            }

            return true;
            
        }
        protected bool FileProcess(FileSystemInfo fs)
        {
            // Work out the path
            string path = PathUtils.GetNormalizedPath(fs.FullName);
            // Strip the root from the beginning of the path
            string relativePath = path.Substring(Lhs.Length);
            
            // Each visited file's relative path is written to the console.
            Console.WriteLine(relativePath);
            string destPath = Combine(Rhs, relativePath);
            if (!File.Exists(destPath))
            {
                if (AncestorsExist(Lhs, relativePath))
                {
                    _diffs.Add(relativePath, DifferenceType.MISSING);
                }
            }
            else if (_dataDiff)
            {
                // Both files are read whole into memory; a length mismatch decides at once,
                // otherwise bytes are compared until the first difference.
                byte[] sourceBytes = File.ReadAllBytes(path);
                byte[] targetBytes = File.ReadAllBytes(destPath);
                bool dataDiff = false;
                if (targetBytes.GetLength(0) != sourceBytes.GetLength(0))
                {
                    dataDiff = true;
                }
                else
                {
                    for (int i = 0; i < targetBytes.GetLength(0); ++i)
                    {
                        if (targetBytes[i] != sourceBytes[i])
                        {
                            dataDiff = true;
                            break;
                        }
                    }

                }

                if (dataDiff)
                {
                    _diffs.Add(relativePath, DifferenceType.DATADIFF);
                }

            }

            return true;
        }

        private bool AncestorsExist(string root, string path)
        {
            // Climbs the parent chain with PathUtils.Simplify, each step ending in "/", until the
            // relative root "/" is reached, and returns false as soon as one parent is recorded as
            // MISSING.
            string child = PathUtils.Simplify(path + "/..") + "/";
            while (child != "/")
            {
                if (_diffs.ContainsKey(child) && (_diffs[child] & DifferenceType.MISSING) == DifferenceType.MISSING)
                {
                    return false;
                }
                child = PathUtils.Simplify(child + "/..") + "/";
            }

            return true;
        }

        private void SetAncestors(string root, string path, DifferenceType diffType)
        {
            // Work out the path
            string child = PathUtils.Simplify(path + "/..") + "/";
            while (child != "/")
            {
                if (_diffs.ContainsKey(child))
                {
                    _diffs[child] |= diffType;
                }
                else
                {
                    _diffs.Add(child, diffType);
                }
                child = PathUtils.Simplify(child + "/..") + "/";
            };
            
        }
        private string Combine(string path0, string path1)
        {
            // Joins through CombinePaths so that a leading slash on the relative part does not
            // discard the right-hand root.
            return PathUtils.GetNormalizedPath(CopyUtils.CombinePaths(path0, path1));
        }
 
        #endregion
    }
}
