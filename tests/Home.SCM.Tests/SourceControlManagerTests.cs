/*
 * Tests source control providers chosen by SourceControlManager through a HomeToolsConfig.xml
 * written to a fresh temporary folder. The tests cover the blank provider's local checkout, add
 * and delete, the fallback to it for an unknown provider, and the Perforce provider's add,
 * checkout, revert and status. Each test replaces the global Config.Instance.
 */
using System.IO;
using Home.Core;
using Xunit;

namespace Home.SCM.Tests
{
    public class SourceControlManagerTests
    {
        /// <summary>
        /// Returns an empty folder; read-only flags left by MakeFile are cleared first so that the
        /// recursive delete is not blocked.
        /// </summary>
        private static string Dir(string name)
        {
            string dir = Path.Combine(Path.GetTempPath(), "scmtests", name);
            if (Directory.Exists(dir))
            {
                foreach (string f in Directory.GetFiles(dir))
                {
                    File.SetAttributes(f, FileAttributes.Normal);
                }
                Directory.Delete(dir, true);
            }
            Directory.CreateDirectory(dir);
            return dir;
        }

        // Points Config.Instance at a HomeToolsConfig.xml naming the given provider.
        private static ISourceControlProvider GetProvider(string dir, string manager, string provider, string library)
        {
            // GetProvider replaces the process-wide Config.Instance, so the provider depends on
            // whichever test called it last.
            string config = Path.Combine(dir, "HomeToolsConfig.xml");
            File.WriteAllText(config, string.Format("<HomeToolsConfig><SourceControlOptions SourceControlManager=\"{0}\" SourceControlProvider=\"{1}\" SourceControlLibrary=\"{2}\" /></HomeToolsConfig>", manager, provider, library));
            Config.Instance = new Config(config);
            return SourceControlManager.GetProvider();
        }

        private static string MakeFile(string dir, string name, string text)
        {
            string file = Path.Combine(dir, name);
            File.WriteAllText(file, text);
            // Files start read-only so that a checkout can be seen to clear the flag.
            File.SetAttributes(file, FileAttributes.ReadOnly);
            return file;
        }

        [Fact]
        public void BlankProviderChecksOutAddsAndDeletesLocalFiles()
        {
            string dir = Dir("blank");
            ISourceControlProvider p = GetProvider(dir, "none", "BlankProvider", "Home.SCM.BlankProvider.dll");
            Assert.Equal("BlankProvider", p.GetType().Name);

            string file = MakeFile(dir, "a.oxml", "a");
            // The blank provider's checkout only needs to leave the local file writable.
            Assert.True(p.CheckOut(file).Success);
            Assert.False(PathUtils.IsReadOnly(file));

            // Adding a file that does not exist fails with exactly one error, which is the path
            // plus " - no such file.".
            SourceControlResult add = p.Add(Path.Combine(dir, "missing.oxml"));
            Assert.Equal(Path.Combine(dir, "missing.oxml") + " - no such file.", Assert.Single(add.Errors));

            Assert.True(p.Delete(file).Success);
            Assert.False(File.Exists(file));
        }

        [Fact]
        public void UnknownProviderFallsBackToBlankProvider()
        {
            // An unknown provider name and library still give a BlankProvider instead of an error.
            ISourceControlProvider p = GetProvider(Dir("fallback"), "perforce", "NoSuchProvider", "Home.SCM.NoSuch.dll");
            Assert.Equal("BlankProvider", p.GetType().Name);
        }

        [Fact]
        public void PerforceProviderAddsChecksOutAndReverts()
        {
            string dir = Dir("perforce");
            ISourceControlProvider p = GetProvider(dir, "perforce", "PerforceProvider", "Home.SCM.PerforceProvider.dll");
            Assert.Equal("PerforceProvider", p.GetType().Name);

            string added = MakeFile(dir, "new.oxml", "new");
            Assert.True(p.Add(added).Success);

            string file = MakeFile(dir, "b.oxml", "before");
            SourceControlResult edit = p.CheckOut(file);
            Assert.True(edit.Success);
            Assert.Equal(FileProperties.SourceControlStatus.kCheckedOut, Assert.Single(edit.Entries).Status);
            // The content is changed after checkout so that Revert can be seen to restore
            // "before", make the file read-only again and report it checked in.
            File.WriteAllText(file, "after");

            Assert.True(p.Revert(file).Success);
            Assert.Equal("before", File.ReadAllText(file));
            Assert.True(PathUtils.IsReadOnly(file));
            Assert.Equal(FileProperties.SourceControlStatus.kCheckedIn, Assert.Single(p.Status(file).Entries).Status);
        }
    }
}
