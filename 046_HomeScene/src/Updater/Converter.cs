using System;
using System.Resources;
using System.Xml.Xsl;
using System.Xml.XPath;

namespace Home.Scene.Updater
{
    /// <summary>
    /// Base class for all scene updater converters.
    /// </summary>
    public abstract class Converter
    {
        /// <summary>
        /// Called before the main convert routine - allows the chain of converters to chain input/output files
        /// </summary>
        /// <param name="infile">Original infile</param>
        /// <returns>Original infile, or modified infile if chaining inputs desired</returns>
        public virtual string PreConvert(string infile)
        {
            return infile;
        }

        /// <summary>
        /// Collects the original infile and specified outfile, and passes them on to PreConvert and DoConvert
        /// </summary>
        /// <param name="infile">Input .scene file path</param>
        /// <param name="outfile">Output .scene file path</param>
        public void Convert(string infile, string outfile)
        {
            // Pre convert might chain inputs
            string newinfile = PreConvert(infile);

            // Pass information to converter
            this.DoConvert(newinfile, outfile);
        }

        /// <summary>
        /// Default DoConvert implementation - must be overriden
        /// </summary>
        /// <param name="infile">Input .scene file path</param>
        /// <param name="outfile">Output .scene file path</param>
        public abstract void DoConvert(string infile, string outfile);

        /// <summary>
        /// A (very forgiving) method to attempt to convert some path
        /// to a more definitive absolute path where if there is a 
        /// mention of "resource_root/build/" that it will substitute 
        /// the resourceroot variable instead, allowing the input path
        /// to build a complete valid path. 
        /// </summary>
        /// <param name="path">The input path to resolve</param>
        /// <param name="resourceRoot">The resource_root path</param>
        /// <returns>some old path.</returns>
        public static string SafeResolveResourceRootPath(string path, string resourceRoot)
        {
            // The triple-slash form is replaced first, since the double-slash pattern does not
            // match inside it.
            string rpath = path.ToLower().Replace("file:///resource_root/build/", resourceRoot);
            return rpath.Replace("file://resource_root/build/", resourceRoot); 
        }
    }
}
