using System;
using System.IO;

namespace Home.Core.FileUtils
{
	/// <summary>
	/// Class that allows you to walk and/or back-out of a directory structure (recursively).
	/// </summary>
	public class FileEnumeration
	{
		/// <summary>
		/// Callback supplied to process directories when walking the tree.
		/// </summary>
		/// <param name="fileinfo">Directory to operate on.</param>
		/// <returns>A boolean to determine if more processing is required.</returns>
		public delegate bool ProcessDirectory(DirectoryInfo fileinfo);
		
		/// <summary>
		/// Callback supplied to process files when walking the tree.
		/// </summary>
		/// <param name="fileinfo">File to operate on.</param>
		/// <returns>A boolean to determine if more processing is required.</returns>
		public delegate bool ProcessFile(FileInfo fileinfo);

		/// <summary>
		/// Shared do-nothing callbacks that return true, so the overloads that take only one
		/// callback can still walk the whole tree without checking for a missing delegate.
		/// </summary>
		private static ProcessDirectory noDirectoryProcessor = new ProcessDirectory(NullDirectoryProcess);
		private static ProcessFile noFileProcessor = new ProcessFile(NullFileProcess);

		/// <summary>
		/// Define default directory processing method.
		/// </summary>
		/// <param name="di">A DirectoryInfo object supplied by the caller.</param>
		/// <returns>A boolean value in this case, this will always return true.</returns>
		protected static bool NullDirectoryProcess(DirectoryInfo di) { return true; }

		/// <summary>
		/// Define default file processing method.
		/// </summary>
		/// <param name="fi">A FileInfo object supplied by the caller.</param>
		/// <returns>A boolean value in this case, this will always return true.</returns>
		protected static bool NullFileProcess(FileInfo fi) { return true; }

		/// <summary>
		/// Defines the reason the walk is ending.
		/// </summary>
		public enum EndTerm { FileProcessSignalledFalse = 0, DirectoryProcessSignalledFalse = 1, AllProcessed = 2 };



		/// <summary>
		/// Call this method to start a recursive walk of the file system tree.
		/// </summary>
		/// <param name="directory">Starting path we are walking.</param>
		/// <param name="fnFl">File Callback that will be called on each file.</param>
		/// <returns>An EndTerm value reflecting why the walk ended. <seealso cref="FileEnumeration.EndTerm"/></returns>
		public static EndTerm WalkDirectory(string directory, ProcessFile fnFl)
		{
			// The directory callback is the always-true default, so only the file callback can end
			// this walk early.
			return WalkDirectory(directory, fnFl, noDirectoryProcessor);
		}

		/// <summary>
		/// Call this method to start a recursive walk of the file system tree.
		/// </summary>
		/// <param name="directory">Starting path we are walking.</param>
		/// <param name="fnFl">File Callback that will be called on each file.</param>
		/// <returns>An EndTerm value reflecting why the walk ended. <seealso cref="FileEnumeration.EndTerm"/></returns>
		public static EndTerm WalkDirectory(DirectoryInfo directory, ProcessFile fnFl)
		{
			return WalkDirectory(directory, fnFl, noDirectoryProcessor);
		}

		/// <summary>
		/// Call this method to start a recursive walk of the file system tree.
		/// </summary>
		/// <param name="directory">Starting path we are walking.</param>
		/// <param name="fnFl">File Callback that will be called on each file.</param>
		/// <param name="fnDir">Directory Callback that will be called on each directory.</param>
		/// <returns>An EndTerm value reflecting why the walk ended. <seealso cref="FileEnumeration.EndTerm"/></returns>
		public static EndTerm WalkDirectory(string directory, ProcessFile fnFl, ProcessDirectory fnDir)
		{
			return WalkDirectory(new DirectoryInfo(directory), fnFl, fnDir);
		}
		
		/// <summary>
		/// Call this method to start a recursive walk of the file system tree.
		/// </summary>
		/// <param name="directory">Starting path we are walking.</param>
		/// <param name="fnDir">Directory Callback that will be called on each directory.</param>
		/// <returns>An EndTerm value reflecting why the walk ended. <seealso cref="FileEnumeration.EndTerm"/></returns>
		public static EndTerm WalkDirectory(DirectoryInfo directory, ProcessDirectory fnDir)
		{
			// The file callback is the always-true default, so only the directory callback can end
			// this walk early.
			return WalkDirectory(directory, noFileProcessor, fnDir);
		}
		
		/// <summary>
		/// Call this method to start a recursive walk of the file system tree.
		/// </summary>
		/// <param name="directory">Starting path we are walking.</param>
		/// <param name="fnDir">Directory Callback that will be called on each directory.</param>
		/// <returns>An EndTerm value reflecting why the walk ended. <seealso cref="FileEnumeration.EndTerm"/></returns>
		public static EndTerm WalkDirectory(string directory, ProcessDirectory fnDir)
		{
			return WalkDirectory(new DirectoryInfo(directory), noFileProcessor, fnDir);
		}

		/// <summary>
		/// Call this method to start a recursive walk of the file system tree.
		/// </summary>
		/// <param name="directory">Starting path we are walking.</param>
		/// <param name="fnFl">File Callback that will be called for each file.</param>
		/// <param name="fnDir">Directory Callback that will be called on each directory.</param>
		/// <returns>
		/// An EndTerm value reflecting why the walk ended. <seealso cref="FileEnumeration.EndTerm"/>
		/// </returns>
		/// <remarks>
		/// <para> The directory callback is called on a directory first, then the file callback on each of its files,
		/// and then the walk descends into each of its subdirectories in turn.
		/// </para>
		/// <para> Each of the callback functions can signal the walk to exit by returning false.
		/// </para>
		/// </remarks>
		public static EndTerm WalkDirectory(DirectoryInfo directory, ProcessFile fnFl, ProcessDirectory fnDir)
		{
			// The directory callback runs before any of its files are listed. Returning false here
			// skips the files and subdirectories of this directory and also stops the rest of the
			// walk.
			if(!fnDir(directory)) 
				return(EndTerm.DirectoryProcessSignalledFalse);

			// GetFiles and GetDirectories are not guarded here. An unreadable directory throws out
			// of the whole walk instead of being skipped.
			foreach(FileInfo f in directory.GetFiles())
			{
				if(!fnFl(f))
					return(EndTerm.FileProcessSignalledFalse);
			}

			DirectoryInfo[] subDirectories = directory.GetDirectories();
			foreach(DirectoryInfo subDir in subDirectories)
			{
				// The walk is depth-first. A subdirectory is searched completely before its next
				// sibling is visited.
				EndTerm result = WalkDirectory(subDir, fnFl, fnDir);
				// Any early stop deep in the tree is passed straight up. The remaining siblings at
				// every level are then never visited.
				if(result != EndTerm.AllProcessed) return(result);
			}
			return(EndTerm.AllProcessed);
		}


		/// <summary>
		/// Walk backwards towards the root directory.
		/// </summary>
		/// <param name="directory">The starting directory in the walk.</param>
		/// <param name="fnFl">A callback to handle files along the way.</param>
		/// <returns>Reason for the halt..<seealso cref="FileEnumeration.EndTerm"/></returns>
		/// <example>
		/// <para>
		/// In this example we seek to find a directory string by walking backwards through its parents looking for a directory that contains 
		/// a specific file.  When the file is found in the directory the walk ends returning back FileProcessSignalledFalse.  
		/// If the root is found we return to the caller back EndTerm.AllProcessed.  This signals that the directory could not be found.
		/// </para>
		/// <code>
		///EndTerm endEnum = BackOut(Environment.CurrentDirectory, new ProcessFile(exFile));
		///if(endEnum == EndTerm.AllProcessed) return(null);
		///return(Directory);
		/// </code>
		/// </example>
		public static EndTerm BackOut(string directory, ProcessFile fnFl)
		{
			return BackOut(directory, fnFl, noDirectoryProcessor);
		}
		
		/// <summary>
		/// Walk backwards towards the root directory.
		/// </summary>
		/// <param name="directory">The starting directory in the walk.</param>
		/// <param name="fnFl">A callback to handle files along the way.</param>
		/// <param name="fnDir">A callback to handle directories along the way.</param>
		/// <returns>Reason for the halt..<seealso cref="FileEnumeration.EndTerm"/></returns>
		/// <example>
		/// <para>
		/// In this example we seek to find a directory string by walking backwards through its parents looking for a directory that contains 
		/// a specific file.  When the file is found in the directory the walk ends returning back FileProcessSignalledFalse.  
		/// If the root is found we return to the caller back EndTerm.AllProcessed.  This signals that the directory could not be found.
		/// </para>
		/// <code>
		///EndTerm endEnum = BackOut(Environment.CurrentDirectory, new ProcessFile(exFile));
		///if(endEnum == EndTerm.AllProcessed) return(null);
		///return(Directory);
		/// </code>
		///</example>
		public static EndTerm BackOut(string directory, ProcessFile fnFl, ProcessDirectory fnDir)
		{
			return BackOut(new DirectoryInfo(directory), fnFl, fnDir);
		}
		
		/// <summary>
		/// Walk backwards towards the root directory.
		/// </summary>
		/// <param name="directory">The starting directory in the walk.</param>
		/// <param name="fnFl">A callback to handle files along the way.</param>
		/// <returns>Reason for the halt..<seealso cref="FileEnumeration.EndTerm"/></returns>
		/// <example>
		/// <para>
		/// In this example we seek to find a directory string by walking backwards through its parents looking for a directory that contains 
		/// a specific file.  When the file is found in the directory the walk ends returning back FileProcessSignalledFalse.  
		/// If the root is found we return to the caller back EndTerm.AllProcessed.  This signals that the directory could not be found.
		/// </para>
		/// <code>
		///EndTerm endEnum = BackOut(Environment.CurrentDirectory, new ProcessFile(exFile));
		///if(endEnum == EndTerm.AllProcessed) return(null);
		///return(Directory);
		/// </code>
		/// </example>
		public static EndTerm BackOut(DirectoryInfo directory, ProcessFile fnFl)
		{
			return BackOut(directory, fnFl, noDirectoryProcessor);
		}
		
		/// <summary>
		/// Walk backwards towards the root directory.
		/// </summary>
		/// <param name="directory">The starting directory in the walk.</param>
		/// <param name="fnDir">A callback to handle directories along the way.</param>
		/// <returns>Reason for the halt..<seealso cref="FileEnumeration.EndTerm"/></returns>
		public static EndTerm BackOut(DirectoryInfo directory, ProcessDirectory fnDir)
		{
			return BackOut(directory, noFileProcessor, fnDir);
		}
		
		/// <summary>
		/// Walk backwards towards the root directory.
		/// </summary>
		/// <param name="directory">The starting directory in the walk.</param>
		/// <param name="fnDir">A callback to handle directories along the way.</param>
		/// <returns>Reason for the halt..<seealso cref="FileEnumeration.EndTerm"/></returns>
		public static EndTerm BackOut(string directory, ProcessDirectory fnDir)
		{
			return BackOut(new DirectoryInfo(directory), noFileProcessor, fnDir);
		}
		
		/// <summary>
		/// Walk backwards towards the root directory.
		/// </summary>
		/// <param name="directory">The starting directory in the walk.</param>
		/// <param name="fnFl">A callback to handle files along the way.</param>
		/// <param name="fnDir">A callback to handle directories along the way.</param>
		/// <returns>Reason for the halt..<seealso cref="FileEnumeration.EndTerm"/></returns>
		/// <example>
		/// <para>
		/// In this example we seek to find a directory string by walking backwards through its parents looking for a directory that contains 
		/// a specific file.  When the file is found in the directory the walk ends returning back FileProcessSignalledFalse.  
		/// If the root is found we return to the caller back EndTerm.AllProcessed.  This signals that the directory could not be found.
		/// </para>
		/// <code>
		///EndTerm endEnum = BackOut(Environment.CurrentDirectory, new ProcessFile(exFile));
		///if(endEnum == EndTerm.AllProcessed) return(null);
		///return(Directory);
		/// </code>
		///</example>
		public static EndTerm BackOut(DirectoryInfo directory, ProcessFile fnFl, ProcessDirectory fnDir)
		{
			// Each ancestor gets the same treatment as a single level of WalkDirectory: the
			// directory callback first, then its own files. Subdirectories are never visited on
			// the way up.
			if(!fnDir(directory)) 
				return(EndTerm.DirectoryProcessSignalledFalse);
			
			foreach(FileInfo f in directory.GetFiles())
			{
				if(!fnFl(f)) 
					return(EndTerm.FileProcessSignalledFalse);
			}

			// The walk has no explicit end test at the file-system root. There, Parent is null,
			// and using that null throws. The throw is caught below and reported as AllProcessed.
			try
			{
				EndTerm result = BackOut(directory.Parent, fnFl, fnDir);
				return(result);
			}
			catch
			{
				// Any other exception raised above this level, such as an access failure, also
				// ends here as AllProcessed. To the caller this looks the same as reaching the
				// root without a match.
				return(EndTerm.AllProcessed);
			}
		}
	}
}
