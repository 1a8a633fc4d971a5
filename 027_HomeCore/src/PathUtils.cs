using System;
using System.IO;
using System.Collections.Generic;
using Home.Core;
using Home.Core.FileUtils;

namespace Home.Core
{
    /// <summary>
    /// Path helpers. Paths are compared after backslashes become '/', ".." and "." are folded, and
    /// case is lowered, so "C:\Foo\..\Bar" and "c:/bar" count as equal.
    /// </summary>
    public class PathUtils
    {
        private static char[] s_slashes = { '\\', '/' };
        private const int s_kMaxPath = 260;

        /// <summary>
        /// Picks random names until one does not exist yet. The folder itself is not created, so a
        /// caller that creates it later can still collide.
        /// </summary>
        public static string GetEmptyTestFolder()
        {
            string testFolder;
            do
            {
                testFolder = GetTestFolder();
            }
            while (Directory.Exists(testFolder));

            return testFolder;
        }

        private static string GetTestFolder()
        {
            string test = @"D:\LANVALIO_ArchiveTemp2\";
            string name = Path.GetRandomFileName();
            return Path.Combine(test, name);
        }

        // Annoyingly Directory.Delete seems to fail periodically for seemingly no
        // reason (I presume due to a race between unit test restoring a doc, and the next
        // one deleting the directory. The Archive Restoring unit test were the worst affected).
        // Since we can't easily eliminate such races, a simple retry seemed to do trick!
        public static void PatientDelete(string folder, bool recursive)
        {
            // Retries exactly once after 200 ms. If the second Delete also fails, its exception
            // reaches the caller.
            try
            {
                Directory.Delete(folder, recursive);
            }
            catch (IOException)
            {
                // Wait a little and retry. Avoids failure on races between threads.
                System.Threading.Thread.Sleep(200 /* milliseconds */);
                Directory.Delete(folder, recursive);
            }
        }

        public static bool ContainsEqualPath(List<string> paths, string matchMe)
        {
            foreach(string path in paths)
            {
                if(PathIsEqual(path, matchMe))
                {
                    return true;
                }
            }
            return false;
        }

        public static bool PathIsEqual(string a, string b)
        {
            return String.Equals(GetComparablePath(a), GetComparablePath(b));
        }

        /// <summary>
        /// Example: "C:\Foo\..\Bar\" normalises to "C:/Foo/../Bar/", simplifies to "C:/Bar" and
        /// lowers to "c:/bar". The result never has a trailing slash unless it is a bare drive.
        /// </summary>
        public static string GetComparablePath(string path)
        {
            // Normalize.
            path = GetNormalizedPath(path);
            // Simplify.
            path = SimplifyPath(path);
            // Lower case.
            path = path.ToLower();
            return path;
        }

        public static bool FileIsInBuildFolder(string absoluteFilePath)
        {
            string filePath = GetComparablePath(absoluteFilePath);
            // This is a plain string-prefix test on lower-cased, simplified paths, so no
            // filesystem access or link resolution is involved.
            string buildPath = GetComparablePath(GetBuildFolder());
            return filePath == buildPath || filePath.StartsWith(buildPath.TrimEnd('/') + "/");
        }

        public static bool IsPathInFolder(string path, string folder)
        {
            string comparablePath = GetComparablePath(path);
            string comparableFolder = GetComparablePath(folder);
            return comparablePath == comparableFolder || comparablePath.StartsWith(comparableFolder.TrimEnd('/') + "/");
        }

        public static string GetBuildFolder()
        {
            // The result is lower-cased and has no trailing slash, because GetComparablePath drops
            // the "/" added here. Callers that append must add their own separator.
            return GetComparablePath(GetProjectRoot() + "/Build/");
        }

        public static string GetIntermediateFolder()
        {
            return GetComparablePath(GetProjectRoot() + "/Intermediate/");
        }

        public static string GetArtSourceFolder()
        {
            return GetComparablePath(GetProjectRoot() + "/ArtSource/");
        }

        // Converts an absolute path to a storable path (relative to build) 
        public static string GetStorablePath(string absolutePath)
        {
            // Example: build "c:/proj/build" and "C:\Proj\Build\a\b.txt" give "a/b.txt". Both
            // sides are lowered first, so the stored path is always lower-case.
            return GetRelativeDifference(GetBuildFolder().ToLower(), GetNormalizedPath(absolutePath).ToLower());
        }

        // Converts a storable path (relative to build) to a working path 
        public static string GetWorkingPath(string relativeBuildPath)
        {
            // This is the inverse of GetStorablePath. The extra "/" is harmless because
            // GetNormalizedPath collapses doubled slashes.
            return GetNormalizedPath(GetBuildFolder() + "/" + relativeBuildPath);
        }

        public static bool IsReadOnly(string path)
        {
            if (Directory.Exists(path))
            {
                DirectoryInfo dir = new DirectoryInfo(path);
                return ((dir.Attributes & FileAttributes.ReadOnly) == FileAttributes.ReadOnly);
            }
            else if (File.Exists(path))
            {
                return ((File.GetAttributes(path) & FileAttributes.ReadOnly) == FileAttributes.ReadOnly);
            }
            return false;
        }

        public static void DeleteFile(string file, bool force)
        {
            // Resetting attributes clears ReadOnly, which would otherwise make File.Delete throw
            // UnauthorizedAccessException.
            if (force) File.SetAttributes(file, FileAttributes.Normal);
            File.Delete(file);
        }

        public static void DeleteDirectory(string dir, bool force)
        {
            // A missing folder is a no-op, not an error.
            if (!Directory.Exists(dir)) return;

            if (!force)
            {
                Directory.Delete(dir, true);
            }
            else
            {
                // We have to delete all the folders and files ourselves - because in an emergency 
                // scenario (auto save is triggered during deleting a project) we can find that some
                // files are being accessed and we can't do the delete. In this scenario - we want
                // to push on - and force delete everything we can.

                string[] listedFiles = Directory.GetFiles(dir);
                // Order matters: files go first, then subfolders recursively, and only then the
                // now-empty folder is removed non-recursively with one retry.
                string[] listedDirs = Directory.GetDirectories(dir);

                foreach (string file in listedFiles)
                {
                    File.SetAttributes(file, FileAttributes.Normal);
                    File.Delete(file);
                }
                foreach (string directory in listedDirs)
                {
                    DeleteDirectory(directory, force);
                }
                PatientDelete(dir, false);
            }
        }

        public static void CopyFile(string source, string destination, bool force)
        {
            // Check for existence - if we are overwriting we 
            // may have marked the file read only. As we are forcing the stomping - we need to 
            // change the dest to normal.
            if (File.Exists(destination))
                if (force) File.SetAttributes(destination, FileAttributes.Normal);

            // Some copying calls (like source control) dont always have the dest directories made.
            // Make sure this guarantee exists!
            string directoryPath = Path.GetDirectoryName(destination);
            if (!Directory.Exists(directoryPath))
                Directory.CreateDirectory(directoryPath);

            // This always overwrites an existing destination.
            File.Copy(source, destination, true);
        }

        public static void CopyDirectory(string source, string destination, bool force, string searchPattern, SearchOption searchOption)
        {
            // Destinations are built by string Replace on the comparable (lower-cased) forms, so
            // every created folder and file path under destination is lower-case. On a
            // case-insensitive filesystem this still addresses the right files.
            string sourceCanonical = PathUtils.GetComparablePath(source);
            string destCanonical = PathUtils.GetComparablePath(destination);

            if (!Directory.Exists(destCanonical))
                Directory.CreateDirectory(destCanonical);

            // Process all the directories.
            string[] directories = Directory.GetDirectories(sourceCanonical, "*", searchOption);
            // All source folders are recreated, including ones that end up holding no file
            // matching searchPattern.
            foreach (string directory in directories)
            {
                string comparableDirectory = PathUtils.GetComparablePath(directory);
                string destDirectory = comparableDirectory.Replace(sourceCanonical, destCanonical);
                if (!Directory.Exists(destDirectory))
                    Directory.CreateDirectory(destDirectory);
            }

            // Process all the files
            string[] files = Directory.GetFiles(sourceCanonical, searchPattern, searchOption);
            foreach (string file in files)
            {
                string comparableFile = PathUtils.GetComparablePath(file);
                string destFile = comparableFile.Replace(sourceCanonical, destCanonical);
                CopyFile(file, destFile, force);
            }
        }


        // Path upwards operators '..' will be stripped wherever possible.
        static public string Simplify(string wholepath)
        {
            string path = wholepath;
            
            // Filter out the drive letter, if one exists
            string[] chunks = path.Split(':');
            if (chunks.Length > 2)
            {
                throw new Exception("Invalid Path.");
            }

            if (chunks.Length == 0)
            {
                return wholepath;
            }

            string pathSansDriveLetter = chunks[chunks.Length - 1];

            string[] queue = PathSplit(pathSansDriveLetter);

            //Subfolders and files are pushed onto the stack, in order
            Stack<string> stack = new Stack<string>();
            foreach (string element in queue)
            {
                if (element == ".." && stack.Count != 0 && stack.Peek() != "..")
                {
                    //If we get a valid ".." operator, we can discard a folder off the stack.
                    stack.Pop();
                }
                else
                {
                    //Push the subfolder onto the stack
                    stack.Push(element);
                }
            }
            string newPath = "";
            List<string> forwardStack = new List<string>();
            forwardStack.AddRange(stack.ToArray());
            forwardStack.Reverse();
            foreach (string element in forwardStack)
            {
                newPath += element;
                newPath += "/";
            }

            newPath = Slashyfy(newPath, pathSansDriveLetter);

            if (chunks.Length == 2)
            {
                newPath = chunks[0] + ":" + newPath;
            }
            return newPath;
        }

        /// <summary>
        /// Output uses '/' throughout, keeps the root, drops "." segments and any trailing slash.
        /// Only a bare drive keeps one: "C:" becomes "C:/". Example: "C:\a\.\b\..\c\" gives
        /// "C:/a/c".
        /// </summary>
        static public string SimplifyPath(string path)
        {
            /* We are given a path, and we must remove any '..' folders
             * It can be thought of traversing the file system with a stack.
             * The current directory is top of the stack. We add a folder onto the 
             * stack each time we move down a directory. If we encounter a '..' operator, 
             * we pop the folder (move up once).
             */
            if (string.IsNullOrEmpty(path))
                return path;

            int pos;

            // It is put to us to worry about things like the non-existence of drive letters
            // The drive letter holds no information to the siblings, as long as its there.
            // Just strip it off.
            if (path.StartsWith("file:"))
            {
                path = path.Substring("file:".Length);
                for (pos = 0; path.StartsWith("/") && pos < 3; path = path.Substring(1), pos++) ;
            }

            // Path.GetPathRoot throws ArgumentException on illegal path characters.
            // CheckProjectPathIsValid relies on that exception.
            string root = Path.GetPathRoot(path);
            path = path.Substring(root.Length);

            path = path.TrimEnd(s_slashes);

            string[] queue = path.Split(s_slashes); // Queue for all the dest directories/files

            //Subfolders and files are pushed onto the stack, in order
            Stack<string> stack = new Stack<string>();
            // A ".." only pops once a real name has been pushed. ".." segments at the very start
            // are kept as literal segments.
            bool anyValid = false; // Doesnt make sense to stack up a load of contiguous '..'
            foreach (string element in queue)
            {
                if (element == ".." && anyValid != false && stack.Count != 0 && stack.Peek() != "..")
                {
                    //If we get a valid ".." operator, we can discard a folder off the stack.
                    stack.Pop();
                }
                // If we are a single dot we can discard. Its pointless
                else if (element != ".")
                {
                    // The contiguity check must not apply to ".."s
                    if (element != "..") anyValid = true;
                    //Push the subfolder onto the stack
                    stack.Push(element);
                }
            }

            System.Text.StringBuilder sb = new System.Text.StringBuilder(s_kMaxPath);

            sb.Append(root.Replace('\\', '/'));

            string[] array = stack.ToArray();
            Array.Reverse(array);
            for (int i = 0; i < array.Length; i++)
            {
                string part = array[i];
                if (!string.IsNullOrEmpty(part))
                {
                    sb.Append(part);
                    if (i != (array.Length - 1))
                        sb.Append("/");
                }
            }
            // Work out if we are a drive letter, and append a slash if required
            if (sb.Length == 2 && sb[1] == ':')
                sb.Append("/");

            return sb.ToString();
        }

        /// <summary>
        /// Segments are compared case-insensitively. Example: from "c:/a/b" to "c:/a/c/d" gives
        /// "../c/d". If "to" is on a different drive, its simplified form is returned unchanged.
        /// </summary>
        static public string GetRelativeDifference(string from, string to)
        {
            // Turn the base path into simple, uncontraticted form
            string toSimple = Simplify(to);
            string[] toArr = PathSplit(toSimple);

            // Rip off the to, leaving the relative, be able to recover '/'
            if (toArr.Length == 0)
            {
                return toSimple;
            }

            string fromSimple = Simplify(from);
            string[] fromArr = PathSplit(fromSimple);


            // Bail if the base isnt from the same drive
            if ((fromArr.Length > 0) && (fromArr[0] != toArr[0]) && (toArr[0].EndsWith(":")))
            {
                return toSimple;
            }

            // Traverse simultaneously while they are equal.
            System.Collections.IEnumerator fromEnumerator = fromArr.GetEnumerator();
            System.Collections.IEnumerator toEnumerator = toArr.GetEnumerator();
            int i = 0;
            while (fromEnumerator.MoveNext() && toEnumerator.MoveNext())
            {

                // Each segment is Regex.Escape'd and anchored, so this is an exact
                // case-insensitive equality test, not a pattern match.
                if (System.Text.RegularExpressions.Regex.IsMatch((string)fromEnumerator.Current, "^" + System.Text.RegularExpressions.Regex.Escape((string)toEnumerator.Current) + "$", System.Text.RegularExpressions.RegexOptions.IgnoreCase))
                {
                    ++i;
                    continue;
                }
                break;
            }

            // Back up so we make the relative path
            int begin = i;

            // For each remaining level in the path, add one ".." segment
            string newPath = "";
            for (; begin < fromArr.Length; begin++)
            {
                newPath += "../";
            }

            // For each remaining level in the path, add the name of the lower folder up
            for (int end = i; end < toArr.Length; ++end)
            {
                newPath = newPath + toArr[end] + "/";
            }

            // The result is relative to 'from', so it takes no leading slash from a rooted 'to'
            // ("/root/a.txt" from "/root" is "a.txt").
            newPath = Slashyfy(newPath, fromArr.Length > 0 ? to.TrimStart('\\', '/') : to);
            return newPath;
        }

        // We may append or remove a slash at the begin or end of a path to match its sibling
        // (for reflecting it into other directories, or appending files)
        static private string Slashyfy(string target, string prototype)
        {
            // The leading slash
            string newPath = "";

            if (prototype.StartsWith("\\") || prototype.StartsWith("/"))
                newPath = "/";

            newPath += target;
            // Easy case - to has no traling slash
            if (!prototype.EndsWith("/") && !prototype.EndsWith("\\"))
                return newPath.TrimEnd("\\/".ToCharArray());

            // Difficult case - to has trailing slash, but Path not. Append.
            return newPath;
        }

        /// <summary>
        /// Only separators are changed: "a\\\b//c" becomes "a/b/c". ".." and "." are left in place
        /// and case is kept.
        /// </summary>
        public static string GetNormalizedPath(string path)
        {
            // Check for multiple backwards slashes or forward slashes and replace with single versions.
            path = System.Text.RegularExpressions.Regex.Replace(path, @"\\+", "/");
            path = System.Text.RegularExpressions.Regex.Replace(path, "/+", "/");
            return path;
        }

        public static string ToWindowsPath(string path)
        {
            path = GetNormalizedPath(path);
            return path.Replace("/", "\\");
        }

        public static string ToUnixPath(string path)
        {
            path = GetNormalizedPath(path);
            return path;
        }

        public static string[] PathSplit(string path)
        {
            // Empty entries are removed, so leading, trailing and doubled separators leave no
            // empty segment.
            return path.Split(@"/\".ToCharArray(), StringSplitOptions.RemoveEmptyEntries);
        }


        // Slides the begining of a path up to folder, and puts the beginning at the end.
        // Assumes one instance of folder.
        public static string TrimPathToLast(string path, string folder)
        {
            List<string> stack = new List<string>();
            stack.AddRange(PathSplit(path));
            // deal with empty path
            if (stack.Count == 0)
            {
                return path;
            }

            Wildcard regex = new Wildcard(folder);

            if (regex.IsMatch(stack[stack.Count - 1]))
            {
                return path;
            }

            stack.Reverse();

            List<string>.Enumerator enumerator = stack.GetEnumerator();

            // Go down the stack until we find our last instance of folder
            while (enumerator.MoveNext())
            {
                if (regex.IsMatch(enumerator.Current))
                {
                    // Found the new root - catenate.
                    string newPath = "";
                    do
                    {
                        newPath = enumerator.Current + "/" + newPath;
                    }
                    while (enumerator.MoveNext());
                    return newPath;
                }
            }

            // Didnt find an instance of folder
            throw new Exception("Path " + path + " does not contain folder " + folder);
        }

        static internal string ToolsRoot { set { _toolsRoot = value; } }
        static string _toolsRoot = null;

        /// <summary>
        /// The root is found once and cached. ResetToolsRoot forces a new search, and the internal
        /// ToolsRoot setter overrides it.
        /// </summary>
        public static string GetToolsRoot()
        {
            if (_toolsRoot == null)
            {
                Core.FileUtils.Internal.RootFindingHelper rfh = new Core.FileUtils.Internal.RootFindingHelper();
                _toolsRoot = rfh.FindRoot();
            }
            return _toolsRoot;
        }

        public static void ResetToolsRoot()
        {
            _toolsRoot = null;
        }

        public static string GetProjectRoot()
        {
            // The "[LANVALIORoot]" token in the configured path is replaced by the tools root.
            string path = Config.Instance.ProjectPath.Replace("[LANVALIORoot]", GetToolsRoot());
            path = PathUtils.SimplifyPath(path);
            try
            {
                // On-disk casing is applied only when the folder exists. A missing folder keeps
                // the configured casing instead of failing here.
                path = GetProperDirectoryCapitalization(new DirectoryInfo(path));
            }
            catch (DirectoryNotFoundException e)
            {
                e.ToString();
            }
            // The result always ends with exactly one "/".
            return ToUnixPath(path) + "/";
        }

        // Fixes filesystem case on a case basis
        public static string GetProperDirectoryCapitalization(DirectoryInfo dirInfo)
        {
            if (!Directory.Exists(dirInfo.FullName))
                throw new DirectoryNotFoundException();

            DirectoryInfo parentDirInfo = dirInfo.Parent;

            // If there is no parent we are a root dir
            if (parentDirInfo == null)
            {
                return dirInfo.Name == dirInfo.Root.Name
                           ? dirInfo.Name.ToUpper()
                           : dirInfo.Name;
            }

            // Otherwise we uppercase up the chain
            return Path.Combine(GetProperDirectoryCapitalization(parentDirInfo),
                                   parentDirInfo.GetDirectories(dirInfo.Name)[0].Name);
        }

        public static string BuildToIntermediate(string path)
        {
            System.Text.StringBuilder sb = new System.Text.StringBuilder();
            sb.Append(path);

            // The index is searched in a simplified, lower-cased copy but applied to the original
            // text. The two only line up when simplification does not change the length before the
            // match.
            string sbLower = SimplifyPath(path).ToLower();
            if (path.StartsWith("file:///"))
                sbLower = "file:///" + sbLower;
            // The extra slash lets a path that ends in the folder itself, such as ".../Build",
            // still match "/build/".
            if (Directory.Exists(path))
            {
                sb.Append("/");
                sbLower += "/";
            }

            const string kReplaceMe = "/build/";
            const string kSubsMe = "/intermediate/";

            // If the segment is absent, pos is -1 and Remove throws ArgumentOutOfRangeException.
            int pos = sbLower.IndexOf(kReplaceMe, StringComparison.InvariantCultureIgnoreCase);
            sb.Remove(pos, kReplaceMe.Length);

            sb.Insert(pos, kSubsMe);

            return sb.ToString();
        }

        public static string IntermediateToBuild(string path)
        {
            System.Text.StringBuilder sb = new System.Text.StringBuilder();
            sb.Append(path);

            string sbLower = SimplifyPath(path).ToLower();
            if (path.StartsWith("file:///"))
                sbLower = "file:///" + sbLower;
            if (Directory.Exists(path))
            {
                sb.Append("/");
                sbLower += "/";
            }

            const string kReplaceMe = "/intermediate/";
            const string kSubsMe = "/build/";

            int pos = sbLower.IndexOf(kReplaceMe, StringComparison.InvariantCultureIgnoreCase);
            sb.Remove(pos, kReplaceMe.Length);

            sb.Insert(pos, kSubsMe);

            return sb.ToString();
        }

        /// <summary>
        /// Paths shorter than length are returned whole. Otherwise the result has exactly length
        /// characters. Example: length 10 keeps "..." plus the last 7 characters.
        /// </summary>
        public static string TrimPath(string path, int length)
        {
            if (path.Length < length)
            {
                return path;
            }

            path = String.Format("...{0}", path.Substring(path.Length - length + 3, length - 3));  //taking off 3 for the ellipisis
            return path;
        }

        // Returns true if the Path is valid (no exception thrown), and it exists (its a folder).
        // Currently used to hack a doc restore when initialising for the first time. We dont wish
        // LANVALIO to throw an exception.
        // If the project path is not valid, the problem parameter is set to contain a string description of why it is no valid,
        // otherwise it is set to empty string.
        public static bool CheckProjectPathIsValid(out string problem)
        {
            problem = "";
            bool failed = false;
            string projectRoot = null;

            if (failed == false)
            {
                try
                {
                    projectRoot = PathUtils.GetProjectRoot();
                }
                catch (ArgumentException)
                {
                    problem = String.Format("Project Path is not of legal form: '{0}'", Config.Instance.ProjectPath);
                    failed = true;
                }
            }

            DirectoryInfo dirInfo = null;

            if (failed == false)
            {
                try
                {
                    dirInfo = new DirectoryInfo(projectRoot);
                }
                catch (ArgumentException)
                {
                    problem = String.Format("Project Path is not of legal form: '{0}'", Config.Instance.ProjectPath);
                    failed = true;
                }
                catch (PathTooLongException)
                {
                    problem = String.Format("Project Path is too long: '{0}'", Config.Instance.ProjectPath);
                    failed = true;
                }
            }

            if (failed == false)
            {
                if (!dirInfo.Exists)
                {
                    problem = String.Format("Project Path does not exist: '{0}'", Config.Instance.ProjectPath);
                    failed = true;
                }
            }
            return !failed;
        }
    }
}
