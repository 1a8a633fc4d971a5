using System;
using System.Text.RegularExpressions;

namespace Home.Core.FileUtils
{
   // Dervied from regex, allows wildcard matching.
 	public class Wildcard : Regex
	{
		/// <summary>
		/// Matching is case-insensitive unless options are given explicitly.
		/// </summary>
		public Wildcard(string pattern) : base(WildcardToRegex(pattern), RegexOptions.IgnoreCase) 
        {
		}

		public Wildcard(string pattern, RegexOptions options) : base(WildcardToRegex(pattern), options) 
        {
		}

        // Convert a wildcard to a form reexable by the regex library
		public static string WildcardToRegex(string pattern)
		{
			// Standardise on a slash format
			string path = pattern.Replace(@"\", "/");

			// Combine as many adjacent seperators as possible.
			path= System.Text.RegularExpressions.Regex.Replace(path, "/+", "/");
			
			// Bracket matching at the begining of input.
			path = "^" + Regex.Escape(path);

			// Regex-escape transforms a a '*' into '\*'. The user expects this to be a wildcard operator,
			// so we replace it with the regex equivalent.
			path = path.Replace("/", @"[\\/]+");
			path = path.Replace(@"\*", ".*");


			// Reverse the effect of regex-escape
			path = path.Replace(@"\?",	".") + "$";
			return path;
		}
	}
}
