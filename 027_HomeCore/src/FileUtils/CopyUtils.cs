/*
 * File-system helpers for copying, clearing read-only flags, deleting and joining paths. CopyPath
 * chooses by the shape of the source string: a trailing separator copies one directory's files, a
 * trailing separator plus "..." copies a whole tree through CopyDirectory, and anything else is
 * copied as a single file or used as a wildcard pattern. DeletePath clears read-only attributes
 * through SetReadWrite before deleting. CombinePaths joins paths so that the second part cannot
 * replace the first.
 */
using System;
using System.IO;
using System.Text.RegularExpressions;

using System.Reflection;
using System.Resources;
using Home.Core.Embedded;
using Microsoft.Win32;
using System.Security.Principal;
using System.Collections.Generic;


using System.Data.SqlClient;

namespace Home.Core.FileUtils
{
	public class CopyUtils
	{

		/// <summary>
		/// _dirRe matches a path ending in \ or /, optionally followed by "..."; _recurseRe matches
		/// only the "..." form.
		/// </summary>
		static Regex _dirRe = new Regex(@"[\\/](\.\.\.){0,1}?$");
		static Regex _recurseRe = new Regex(@"[\\/](\.\.\.)$");

        public static void CopyPath(string srcPath, string destPath, List<string> Exclude)
		{
			string normalized = destPath;
			if(_recurseRe.Match(destPath).Success)
			{
				// Dropping the three dots keeps the trailing separator: "D:/out/..." becomes
				// "D:/out/".
				normalized = destPath.Substring(0,destPath.Length - 3);
			}
			
			if (_dirRe.Match(srcPath).Success)
			{
				string normalizedSrc;
				bool recurse = false;
				// For example, "C:/src/..." copies C:/src/ and all of its subfolders, while
				// "C:/src/" copies only its top-level files.
				if(_recurseRe.Match(srcPath).Success)
				{
					normalizedSrc = srcPath.Substring(0,srcPath.Length - 3);
					recurse = true;
				}
				else
				{
					normalizedSrc = srcPath;
					recurse = false;
				}

				DirectoryInfo src = new DirectoryInfo(normalizedSrc);
				DirectoryInfo dest = new DirectoryInfo(normalized);
                CopyDirectory(src, dest, recurse, Exclude);
			}
			else
			{
				string spath;
				// In file mode only the directory part of destPath is used and the source file
				// name is kept, so a destPath of "D:/out/x.txt" copies a.txt to D:/out/a.txt.
				if(!Directory.Exists(Path.GetDirectoryName(destPath)))
				{
					Directory.CreateDirectory(Path.GetDirectoryName(destPath));
				}

				if(File.Exists(srcPath))
				{
					// File.Copy without overwrite throws IOException when the target exists,
					// unlike CopyDirectory, which overwrites; Exclude is not applied in this
					// branch.
					File.Copy(srcPath,CopyUtils.CombinePaths(Path.GetDirectoryName(destPath),Path.GetFileName(srcPath)));
				}
				else
				{
					// A source that is not an existing file is treated as a pattern over the files
					// of its directory, with each candidate's full path tested by Wildcard.
					spath = Path.GetDirectoryName(srcPath);
					Wildcard wc = new Wildcard(srcPath);
					string[] files = Directory.GetFiles(spath);
					foreach(string file in files)
					{
						if(wc.IsMatch(file))
						{
							File.Copy(file,CopyUtils.CombinePaths(Path.GetDirectoryName(destPath),Path.GetFileName(file)));
						}
					}
				}
			}
		}

        private static void CopyDirectory(DirectoryInfo srcPath, DirectoryInfo destPath, bool recursive, List<string> Exclude)
		{
			// A missing source directory copies nothing and raises no error.
			if (!srcPath.Exists)
			{
				return;
			}

			if (!destPath.Exists)
			{
				destPath.Create();
			}

			FileInfo[] files = srcPath.GetFiles();
			foreach(FileInfo file in files)
			{
                // Exclusion patterns are matched against each file's full path, so Exclude must
                // not be null here; subdirectories themselves are never excluded.
                if (!IsExcluded(file.FullName, Exclude))
                {
                    file.CopyTo(Path.Combine(destPath.FullName, file.Name), true);
                }
			}

			if(recursive)
			{
				foreach (DirectoryInfo subdir in srcPath.GetDirectories())
				{
                    CopyDirectory(subdir, new DirectoryInfo(Path.Combine(destPath.FullName, subdir.Name)), recursive, Exclude);
				}
			}
		}

        private static bool IsExcluded(string name, List<string> exclude) {
            foreach (string ex in exclude) {
                Wildcard wc = new Wildcard(ex);
                if (wc.IsMatch(name)) {
                    return true;
                }
            }
            return false;
        }

        private static void SetFileReadWrite(string filename)
        {
            if ((File.GetAttributes(filename) & FileAttributes.ReadOnly) ==  FileAttributes.ReadOnly)
            {
                // XOR flips only the ReadOnly bit, which the check above guarantees is set, so the
                // flag is cleared and other attributes are kept.
                File.SetAttributes(filename, File.GetAttributes(filename) ^ FileAttributes.ReadOnly );
            }
        }

        public static void SetReadWrite(string path)
        {
            if (File.Exists(path))
            {
                SetFileReadWrite(path);
            }
            else
            {
                // Anything that is not an existing file is treated as a directory; a path that
                // does not exist makes GetFiles throw.
                SetReadWrite(new DirectoryInfo(path));
            }
        }
        /// <summary>
        /// Clears read-only on every file under the directory, recursing into all subdirectories;
        /// the attributes of the directories themselves are not changed.
        /// </summary>
        private static void SetReadWrite(DirectoryInfo containerDir)
        {
            foreach (FileInfo fi in containerDir.GetFiles())
            {
                string filename = Path.Combine(containerDir.FullName, fi.Name);
                SetFileReadWrite(filename);
            }

            foreach (DirectoryInfo di in containerDir.GetDirectories())
            {
                SetReadWrite(di);
            }
        }
		public static void DeletePath(string path)
		{
			// Delete directories and files.
			if (File.Exists(path))
			{
                // Read-only flags are cleared first because File.Delete and recursive
                // Directory.Delete refuse read-only files; a path that exists as neither a file
                // nor a directory does nothing.
                SetReadWrite(path);
				File.Delete(path);
				return;
			}
			if (Directory.Exists(path))
			{
                SetReadWrite(path);
                Directory.Delete(path, true);
				return;
			}


		}

		public static string CombinePaths(string pathBase, string pathNode)
		{
			// Strip leading \ or / characters from the node.
			string node = pathNode;

			// If the base ends with a volume specifier
			string appendChar;
			// "C:" plus "x" would otherwise give the drive-relative "C:x"; with the separator
			// appended it becomes "C:\x".
			if (pathBase.EndsWith(Path.VolumeSeparatorChar.ToString()))
			{
				// Append a slash
				appendChar = Path.DirectorySeparatorChar.ToString();
				pathBase += appendChar;
			}

            // Path.Combine returns the second argument alone when it is rooted, so stripping
            // leading separators keeps the base: "C:\base" and "/a.txt" give "C:\base\a.txt".
            while (node.StartsWith(Path.AltDirectorySeparatorChar.ToString()) || node.StartsWith(Path.DirectorySeparatorChar.ToString()))
            {
				node = node.Substring(1);
			}


			pathBase = Path.Combine(pathBase, node);
			return pathBase;
		}

		/// <summary>
		/// Get an embedded file from this assembly
		/// </summary>
		/// <param name="Name">Filename</param>
		/// <returns>Stream containing the file, or null if the file was not 
		/// found.</returns>
		public static Stream GetEmbeddedFile(string Name)
		{
			try
			{
				// Reads from the assembly that contains this code; both an unknown name, for which
				// GetManifestResourceStream returns null, and an exception such as one from a null
				// Name lead to null.
				Assembly asm = System.Reflection.Assembly.GetExecutingAssembly();
				return asm.GetManifestResourceStream(Name);
			}
			catch
			{
				return null;
			}
		}
	}
}
