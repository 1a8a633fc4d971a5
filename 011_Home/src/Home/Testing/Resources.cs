using System;
using System.IO;
using System.Linq;
using System.Resources;
using System.Reflection;

using Home.Core;

namespace Home.Testing
{
    public class Resources
    {
        public static void CreateTempFile( string path )
        {
            // Fails if the path has no directory part, since GetDirectoryName then returns an
            // empty string, unlike the guarded helpers below.
            if ( !Directory.Exists( Path.GetDirectoryName( path ) ) )
            {
                Directory.CreateDirectory( Path.GetDirectoryName( path ) );
            }
            // Creates or truncates the file to zero length.
            using ( StreamWriter stream = new StreamWriter( path ) )
            {
                stream.Flush();
                stream.Close();
            }
        }

        public static void WriteTextResource( string resource, string path, ResourceManager manager )
        {
            string dir = Path.GetDirectoryName( path );
            // The check for an empty directory allows a bare file name relative to the current
            // directory.
            if ( String.IsNullOrEmpty( dir ) == false && Directory.Exists( dir ) == false )
            {
                Directory.CreateDirectory( dir );
            }
            using ( StreamWriter sw = new StreamWriter( path ) )
            {
                sw.Write( manager.GetString( resource ) );
            }
        }

        public static void WriteResource( string resource, string path, ResourceManager manager )
        {
            string dir = Path.GetDirectoryName( path );
            if ( String.IsNullOrEmpty( dir ) == false && Directory.Exists( dir ) == false )
            {
                Directory.CreateDirectory( dir );
            }
            // CreateNew throws if the file already exists, unlike WriteTextResource which
            // overwrites.
            FileStream fs = File.Open( path, FileMode.CreateNew );
            using ( BinaryWriter wr = new BinaryWriter( fs ) )
            {
                // The resource must be stored as a byte array or the cast throws.
                wr.Write( (byte[])( manager.GetObject( resource ) ) );
            }
        }

        // Provides the root location for content tests dependant on project settings.  This 
        // location is required by LANVALIO code that resolves paths which indirectly affects some 
        // unit test.
        // e.g. "D:/hts/Tools/LANVALIOBranch/4.2/Content/Unittests/LANVALIO/4.2"
        public static string GetContentProjectRoot()
        {
            string contentPath = GetContentPath();

            string lanvalioVersion = Config.Instance.LanvalioVersion;

            if (IsMainBranch())
            {
                lanvalioVersion = "main";
            }
            else
            {
                // Some lanvalioVersions get returned with three values, such as "4.2.0".
                // Whereas the folders for unit test contain just "4.2".
                // This converts such strings down from three values to two values.
                string[] tokens = lanvalioVersion.Split('.');
                // Only three-part versions are shortened, so "4.2.0" becomes "4.2"; two-part or
                // four-part versions pass through unchanged.
                if (tokens.Length == 3)
                {
                    lanvalioVersion = tokens[0] + "." + tokens[1];
                }
            }

            // For example, Content/ plus "UnitTests/LANVALIO/" plus "4.2" gives
            // Content/UnitTests/LANVALIO/4.2.
            return Path.Combine(Path.Combine(contentPath, "UnitTests/LANVALIO/"), lanvalioVersion);
        }


        // Provides the location of test data: the content sits in the tools root, beside bin/ and
        // config/, as the content project does ([LANVALIORoot]/Project).
        private static string GetContentPath()
        {
            return PathUtils.GetToolsRoot();
        }


        /// <summary>
        /// Falls back to the "main" folder when the version-specific file does not exist.
        /// </summary>
        private static string GetContentPathFile()
        {
            string pathTemplate = "D:/hts/Tools/LANVALIOBranches/{0}/SourceCode/bin/data/UnitTestContentPath.txt";

            string lanvalioVersion = Config.Instance.LanvalioVersion;
            string contentPathFile = string.Format(pathTemplate, lanvalioVersion);
            if (!File.Exists(contentPathFile))
            {
                contentPathFile = string.Format(pathTemplate, "main");
            }

            return contentPathFile;
        }

        private static bool IsMainBranch()
        {
            // Lower-cased and split on '/', so any path segment named exactly "main" in any case
            // counts as the main branch.
            string toolsPath = PathUtils.SimplifyPath(PathUtils.GetToolsRoot()).ToLower();
        
            var tokens = toolsPath.Split('/');
            return tokens.Contains("main");
        }

        /// <summary>
        /// NOTE!!! This function should ONLY be used in unit tests! It changes where the 
        /// game content is located, and swaps in the test main branch schema.
        /// </summary>
        public static void SwitchToTestContent()
        {
            // Save original content path so it can be restored later.
            s_kOldContentPath = Config.Instance.ProjectPath;
            
            // ProjectPath must be saved before it is overwritten, or SwitchToOriginalContent
            // cannot restore it.
            Config.Instance.ProjectPath = GetContentProjectRoot();

            string schemaPath = Path.Combine(PathUtils.GetToolsRoot(), "Schema") ;
            // Replaces the global schema resolver; SwitchToOriginalContent does not restore it.
            Pridaren.Dom.DomSchemaRegistry.SchemaResolver = new Belravel.Atf.FileStreamResolver(schemaPath);

        }
        /// <summary>
        /// NOTE: Should only be used in unit tests.  Restores the content path that was 
        /// saved by SwitchToTestContent(), undoing its effects.
        /// </summary>
        public static void SwitchToOriginalContent()
        {
            // If SwitchToTestContent was never called, this sets ProjectPath to null.
            Config.Instance.ProjectPath = s_kOldContentPath;
        }

        /// <summary>
        /// Holds only one saved path, so nested calls to SwitchToTestContent lose the first
        /// original.
        /// </summary>
        static string s_kOldContentPath;
    }
}
