using System.Linq;
using Home.Scripting.Attributes;
using Home.Core;
using System.IO;

namespace LanvalioApi.Core.Utilities
{
    /// <summary>
    /// PathUtilities can be used to get the current Project path and the LANVALIO install root. These paths are useful for referring to
    /// scripts or other files relative from your project or LANVALIO install.
    /// </summary>
    [LanvalioClassDoc("PathUtilities", "PathUtilities can be used to get the current Project path and the LANVALIO install root. These paths are useful for referring to scripts or other files relative from your project or LANVALIO install.")]
    [LANVALIOLibrary("Utilities")]
    [LanvalioVersion("1.55")]
    [LanvalioAuthor("author_one@devteam.example")]
    [LanvalioExample("Examples/path_utilities_example.py")]
    [LanvalioAccessAttribute((LanvalioAccessType) (LanvalioAccessType.PyStart | LanvalioAccessType.PyStarted))]
    [LanvalioTest("Tests/path_utilities_test.py")]
    public static class PathUtilities
    {
        /// <summary>
        /// Gets the Lanvalio project path.
        /// </summary>
        [LanvalioPropertyDoc("ProjectPath", "Gets the Lanvalio project path")]
        [LanvalioVersion("1.55")]
        [LanvalioAccessAttribute((LanvalioAccessType) (LanvalioAccessType.PyStart | LanvalioAccessType.PyStarted))]
        public static string ProjectPath
        {
            get { return PathUtils.GetProjectRoot(); }
        }


        /// <summary>
        /// Gets the Lanvalio install root.
        /// </summary>
        [LanvalioPropertyDoc("LanvalioInstallRoot", "Gets the Lanvalio install root")]
        [LanvalioVersion("1.55")]
        [LanvalioAccessAttribute((LanvalioAccessType) (LanvalioAccessType.PyStart | LanvalioAccessType.PyStarted))]
        public static string LanvalioInstallRoot
        {
            get
            {
                // The install root is taken to be one level above the tools root.
                string lanvalioInstallRoot = PathUtils.GetToolsRoot();
                lanvalioInstallRoot = Path.Combine(lanvalioInstallRoot, "..");
                // The ".." is resolved by Simplify and a trailing '/' is added, so callers can
                // append a relative path straight away.
                lanvalioInstallRoot = PathUtils.Simplify(lanvalioInstallRoot) + '/';
                return lanvalioInstallRoot;
            }
        }
    }
}
