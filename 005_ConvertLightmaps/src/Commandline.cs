/*
 * Builds a process file name and an argument string piece by piece: each Add method appends a
 * space, a dash-prefixed flag and a value, and FullCommandline joins the name and the arguments
 * for logging.
 */
using System;
///<summary>
/// Class for dynamically generating command-lines
/// </summary>
#pragma warning disable 0162
namespace ConvertLightmaps
{
    public class Commandline
    {
        private string m_filename;
        /// <summary>
        /// Starts as null; string concatenation treats null as empty, so the first Add works
        /// without any setup.
        /// </summary>
        private string m_arguments;

        public string Filename
        {
            get { return m_filename; }
            set { m_filename = value; }
        }

        public string Arguments
        {
            get { return m_arguments; }
            set { m_arguments = value; }
        }

        public string FullCommandline
        {
            get { return m_filename + " " + m_arguments; }
        }

        public void AddArgument(string flag, float value)
        {
            m_arguments += string.Format(" -{0} {1}", flag, value);
        }

        public void AddStringArgument(string flag, string value)
        {
            m_arguments += string.Format(" -{0} \"{1}\"", flag, value);
        }

        public void AddPathArgument(string flag, string value)
        {
            value = NeatenPath(value);
            m_arguments += string.Format(" -{0} \"{1}\"", flag, value);
        }

        public void AppendArgument(string arbitraryString)
        {
            m_arguments += " " + arbitraryString;
        }

        /// <summary>
        /// Turns backslashes into slashes, then makes a single pass over doubled slashes, so "a//b"
        /// becomes "a/b" but "a///b" becomes "a//b".
        /// </summary>
        public static string NeatenPath(string path)
        {
            path = path.Replace('\\', '/');
            path = path.Replace("//", "/");
            return path;
        }
    }
}
#pragma warning restore 0162
