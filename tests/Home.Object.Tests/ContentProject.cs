using System;
using System.IO;
using Home.Core;
using Home.Core.FileUtils;
using Home.Object;
using Xunit;


namespace Home.Object.Tests
{
    /// <summary>
    /// A made tools root under the temp folder (bin/, config/, schema/ from the repository,
    /// templates/ and a content project "Project" with build/objects), with the one
    /// ObjectManager of the test process started on it the way the programs start it.
    /// </summary>
    public static class ContentProject
    {
        private static string ms_root;

        public static string Root
        {
            get
            {
                if (ms_root == null)
                {
                    Start();
                }
                return ms_root;
            }
        }

        private static void Start()
        {
            Primer.Initialise();
            string repo = PathUtils.GetToolsRoot();
            ms_root = Path.Combine(Path.GetTempPath(), "homeobj_" + Path.GetRandomFileName());
            Directory.CreateDirectory(Path.Combine(ms_root, "bin"));
            Directory.CreateDirectory(Path.Combine(ms_root, "config"));
            Directory.CreateDirectory(Path.Combine(ms_root, "templates"));
            Directory.CreateDirectory(Path.Combine(ms_root, "Project/build/objects"));
            File.Copy(Path.Combine(repo, "config/HomeToolsConfig.xml"), Path.Combine(ms_root, "config/HomeToolsConfig.xml"));
            foreach (string xsd in Directory.GetFiles(Path.Combine(repo, "schema"), "*.xsd", SearchOption.AllDirectories))
            {
                string target = Path.Combine(ms_root, "schema", xsd.Substring(Path.Combine(repo, "schema").Length + 1));
                Directory.CreateDirectory(Path.GetDirectoryName(target));
                File.Copy(xsd, target);
            }

            Primer.Initialise(Path.Combine(ms_root, "Project"));
            PathUtils.ResetToolsRoot();
            Config.Instance = null;
            ObjectManager.Create(false);
        }
    }

    /// <summary>
    /// The tests share the one ObjectManager of the process, so they run as one collection;
    /// the made tools root is removed after the last.
    /// </summary>
    public class ContentFixture : IDisposable
    {
        public ContentFixture()
        {
            Assert.NotNull(ContentProject.Root);
        }

        public void Dispose()
        {
            try
            {
                Directory.Delete(ContentProject.Root, true);
            }
            catch (IOException)
            {
            }
        }
    }

    [CollectionDefinition("ContentProject")]
    public class ContentCollection : ICollectionFixture<ContentFixture>
    {
    }
}
