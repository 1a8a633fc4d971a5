/*
 * On the first read of Root, builds a temporary tools root that holds copies of the repository's
 * config and schema files plus a Project content folder. Primer, the cached tools root, Config and
 * ObjectManager are then pointed at that root, and every later read returns the same path.
 */
using System.IO;
using Home.Core;
using Home.Core.FileUtils;
using Home.Object;

namespace Home.Project.Tests
{
    /// <summary>
    /// One made tools root (config/ and schema/ from the repository, a content project "Project")
    /// with the process's ObjectManager started on it.
    /// </summary>
    public static class ContentProject
    {
        /// <summary>
        /// Cached root path; null means the root has not been built yet.
        /// </summary>
        private static string ms_root;

        public static string Root
        {
            get
            {
                if (ms_root == null)
                {
                    // Primer is first initialised without a path so that GetToolsRoot finds the
                    // repository the files are copied from.
                    Primer.Initialise();
                    string repo = PathUtils.GetToolsRoot();
                    ms_root = Path.Combine(Path.GetTempPath(), "hdkproj_" + Path.GetRandomFileName());
                    Directory.CreateDirectory(Path.Combine(ms_root, "bin"));
                    Directory.CreateDirectory(Path.Combine(ms_root, "Project/build/objects"));
                    foreach (string dir in new[] { "config", "schema" })
                    {
                        // Only files matching "*.x*", such as .xml and .xsd, are copied, and their
                        // subfolders are kept.
                        foreach (string file in Directory.GetFiles(Path.Combine(repo, dir), "*.x*", SearchOption.AllDirectories))
                        {
                            // Dropping the source folder and its separator turns
                            // repo/config/a/b.xml into a/b.xml, which is then placed under
                            // ms_root/config.
                            string target = Path.Combine(ms_root, dir, file.Substring(Path.Combine(repo, dir).Length + 1));
                            Directory.CreateDirectory(Path.GetDirectoryName(target));
                            File.Copy(file, target);
                        }
                    }
                    // The cached tools root and Config are cleared after Primer moves to the made
                    // Project, so ObjectManager.Create reads them from the new root.
                    Primer.Initialise(Path.Combine(ms_root, "Project"));
                    PathUtils.ResetToolsRoot();
                    Config.Instance = null;
                    ObjectManager.Create(false);
                }
                return ms_root;
            }
        }
    }
}
