/*
 * Runs the console tool's entry point against a throwaway install in a temp folder and checks its
 * exit code, the project path it saves and which manifest-listed files it copies into the project.
 * The constructor lays out the install, points working-directory priming at the tools folder and
 * caches the tools root from there. Dispose puts the default priming back, resets the cached root
 * and shared config, and deletes the folder, so each test starts from a fresh layout.
 */
using System;
using System.IO;
using Home.Core;
using Home.Core.FileUtils;
using Xunit;

namespace ConfigurationManager.Tests
{
    /// <summary>
    /// Runs the console tool's Main on a made install: a tools root (bin, config) inside an install
    /// root that holds the manifest and the files it lists.
    /// </summary>
    public class ConsoleTests : IDisposable
    {
        /// <summary>
        /// A random name under the temp folder keeps repeated or parallel runs apart, and every
        /// file the tests make lives beneath it.
        /// </summary>
        private readonly string m_install = Path.Combine(Path.GetTempPath(), Path.GetRandomFileName());
        private readonly string m_project;

        public ConsoleTests()
        {
            m_project = Path.Combine(m_install, "newproj");
            string tools = Path.Combine(m_install, "tools");
            Directory.CreateDirectory(Path.Combine(tools, "bin"));
            Directory.CreateDirectory(Path.Combine(tools, "config"));
            Primer.Initialise();
            File.Copy(Config.ConfigPath, Path.Combine(tools, "config", "HomeToolsConfig.xml"));
            Write("build/objects/a.txt", "a");
            Write("artsource/b.txt", "b");
            Write("docs/c.txt", "c");
            // The manifest lists three existing files and build/gone.txt, which is never written;
            // the first test still expects exit code 0, with the build and artsource files copied
            // and the docs file left out.
            Write("Manifest/core.manifest", "<Manifest><Entries><Entry File=\"build/objects/a.txt\"/>" +
                "<Entry File=\"artsource/b.txt\"/><Entry File=\"docs/c.txt\"/><Entry File=\"build/gone.txt\"/></Entries></Manifest>");

            // The tool primes the working directory again, so the tools root is found now and kept.
            Primer.Initialise(tools);
            PathUtils.ResetToolsRoot();
            PathUtils.GetToolsRoot();
            Config.Instance = null;
        }

        public void Dispose()
        {
            Primer.Initialise();
            PathUtils.ResetToolsRoot();
            Config.Instance = null;
            Directory.Delete(m_install, true);
        }

        private void Write(string relativePath, string text)
        {
            string path = Path.Combine(m_install, relativePath);
            Directory.CreateDirectory(Path.GetDirectoryName(path));
            File.WriteAllText(path, text);
        }

        /// <summary>
        /// The entry point is found through a type in the console assembly and invoked with the
        /// arguments as its single string array parameter; the cast expects Main to return int.
        /// </summary>
        private static int RunConsole(params string[] args)
        {
            return (int)typeof(ConfigurationManagerConsole.ConsoleCopyErrorHandler).Assembly.EntryPoint.Invoke(null, new object[] { args });
        }

        [Fact]
        public void SetsTheProjectPathAndCopiesTheListedContentFiles()
        {
            Assert.Equal(0, RunConsole(m_project, "-c"));

            Assert.Equal(m_project, new Config(Config.ConfigPath).ProjectPath);
            Assert.True(File.Exists(Path.Combine(m_project, "build/objects/a.txt")));
            Assert.True(File.Exists(Path.Combine(m_project, "artsource/b.txt")));
            Assert.True(File.Exists(Path.Combine(m_project, "build/Manifest/core.manifest")));
            Assert.False(File.Exists(Path.Combine(m_project, "docs/c.txt")));
        }

        [Fact]
        public void AFailedRunExitsNonZero()
        {
            Assert.Equal(1, RunConsole(m_project, "-nosuch"));
        }

        [Fact]
        public void AReadOnlyFileIsOnlyReplacedWhenForced()
        {
            // The project copy exists before the run, so a plain copy must leave the read-only
            // file alone and only the -f run overwrites it with the install's text.
            Write("newproj/artsource/b.txt", "old");
            string copy = Path.Combine(m_project, "artsource/b.txt");
            File.SetAttributes(copy, FileAttributes.ReadOnly);

            RunConsole(m_project, "-c");
            Assert.Equal("old", File.ReadAllText(copy));

            RunConsole(m_project, "-c", "-f");
            Assert.Equal("b", File.ReadAllText(copy));
        }
    }
}
