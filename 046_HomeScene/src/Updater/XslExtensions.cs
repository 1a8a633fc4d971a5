using System;

namespace Home.Scene.Updater
{
    /// <summary>
    /// Simple string extensions method library which can be passed to a transformation as an extension object.
    /// </summary>
    public class XsltStringExtensions
    {
        /// <summary>
        /// Exposed to stylesheets as an extension function doing a plain ordinal string replace.
        /// </summary>
        public static string Replace(string s, string match, string replace)
        {
            return s.Replace(match, replace);
        }
    }

    /// <summary>
    /// Grouping of static helper functions applicable to the scene updater.
    /// </summary>
    public class XsltScreenExtensions
    {
        /// <summary>
        /// Returns a fixed default screen position for an array of screen positions.
        /// </summary>
        /// <param name="positions"></param>
        /// <returns>default position</returns>
        public static string AveragePosition(string[] positions)
        {
            return "0 0 0 0";
        }
    }
}
