using System;
using System.Collections.Generic;
using System.IO;

namespace Home.Core.CommandLine
{
	public class FilepathValidation : ValueValidator
	{
		private bool m_isDirectory;

		public FilepathValidation() 
		{
			m_isDirectory = false; //default to it being a single file instead of directory
		}

		public FilepathValidation(bool isDirectory)
		{
			m_isDirectory = isDirectory;
		}

		/// <summary>
		/// A value containing commas is checked as a list: "a.txt,b.txt" requires both files to
		/// exist. Pieces are not trimmed, so "a.txt, b.txt" checks " b.txt".
		/// </summary>
		public override void ValidateValue(string value)
		{
			List<string> paths = new List<string>();

			paths.Add(value); //assume it's just 1 path to start

			//if it's a list of filepaths then split it up and then process it again
			if (value.Contains(","))
			{
				string[] values = value.Split(',');
				paths.Clear();
				paths.AddRange(values);
			}

			foreach (string s in paths)
			{
				if (m_isDirectory)
				{
					if (!Directory.Exists(s))
					{
						string message = string.Format("Path {0} does not exist", s);
						throw new DirectoryNotFoundException(message);
					}
				}
				else
				{
					if (!File.Exists(s))
					{
						string message = string.Format("Filepath {0} does not exist", s);
						throw new FileNotFoundException(message, s);
					}
				}
			}
		}
	}
}
