using System;
using System.IO;
using System.Text.RegularExpressions;
using Home.Core;

namespace Home.Core.FileUtils.Internal
{
	/// <summary>
	/// Helper class for determining where the Homerun public root directory resides.
	/// </summary>
	internal class RootFindingHelper
	{
		/// <summary>
		/// Stays null until IsToolsRoot accepts a directory. FindRoot passes that null on to
		/// PathUtils.Simplify when no root is found.
		/// </summary>
		private string _toolsRoot;
		/// <summary>
		/// Points to Homerun public root once FindRoot is called.
		/// </summary>
		public string ToolsRoot  { get { return(_toolsRoot); } }
		/// <summary>
		/// A directory counts as the root only if it has a direct child directory for every name in
		/// this list.
		/// </summary>
		private string[] _directoryPosts = new string[] { "bin", "config"};

		/// <summary>
		/// Method to determine the Homerun public root
		/// </summary>
		/// <remarks>
		/// <para>We walk backwards towards the root of the file system from the primary working directory, and if no root
		/// is found there, from the directory of the executing assembly.
		/// </para>
		/// </remarks>
		/// <returns>The fully qualified path to the root of the Homerun public root, and <code>null</code> if the path could not be located.</returns>
		public string FindRoot()
		{
			// The primary working directory is searched first. The assembly's own directory is
			// used only if that search reaches the file-system root without a match.
			FileEnumeration.EndTerm result = FileEnumeration.BackOut(Primer.Instance.PrimaryWorkingDir, new FileEnumeration.ProcessDirectory(IsToolsRoot));
			if(FileEnumeration.EndTerm.AllProcessed == result)
				FileEnumeration.BackOut(Path.GetDirectoryName(System.Reflection.Assembly.GetExecutingAssembly().Location),
					new FileEnumeration.ProcessDirectory(IsToolsRoot));

			// The second BackOut's result is ignored. Whether a root was found shows only in
			// whether _toolsRoot was set.
			return(PathUtils.Simplify(_toolsRoot));
		}

		/// <summary>
		/// Callback for determining if a particular directory is the root of HOMERUN.
		/// </summary>
		/// <remarks>
		/// The process of determining this value is simple in that we find the two subdirectories
		/// bin and config (names compared ignoring case).
		///	</remarks>
		/// <param name="di">Directory to Qualify</param>
		/// <returns>
		/// Boolean, where <c>true</c> indicates we are not in the root and can continue,
		/// and <c>false</c> indicates we should stop and call back to the inquiring the method with the results.
		/// </returns>
		public bool IsToolsRoot(DirectoryInfo di)
		{
			int hits=0;
	
			// Only the direct children of di are examined, not deeper levels.
			foreach(DirectoryInfo dir in di.GetDirectories())
			{
				string pattern;
				foreach(string directoryPost in _directoryPosts)
				{
					// The anchors make this a whole-name match, so a directory such as "binaries"
					// does not count.
					pattern = "^" + directoryPost + "$";
					if(Regex.IsMatch(dir.Name, pattern, RegexOptions.IgnoreCase))
					{
						hits++;
						if(hits == _directoryPosts.Length)
						{
							_toolsRoot = di.FullName;
							// Returning false tells BackOut to stop climbing. That is why a match
							// returns false and a non-match returns true.
							return(false);
						}
					}
				}
			}
			return(true);
		}
	}
}
