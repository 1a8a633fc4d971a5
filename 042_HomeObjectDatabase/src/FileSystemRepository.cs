/*
 * Returns every file beneath a folder, including files in nested subfolders, as FileInfo entries.
 */
using System;
using System.Collections.Generic;
using System.IO;

namespace Home.Object.Database
{
	public class FileSystemRepository
	{
		public virtual List<FileInfo> ListAllFilesInFolder(string folderLocation)
		{
			// If the folder does not exist, GetFiles throws DirectoryNotFoundException.
			return new List<FileInfo>(new DirectoryInfo(folderLocation).GetFiles("*.*", SearchOption.AllDirectories));
		}
	}
}
