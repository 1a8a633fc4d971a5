/*
 * Unit tests for the core library, each class covering one area: reading and saving the tools
 * config, finding the tools root from a working directory, whole-segment path tests, which
 * callback stopped a directory walk, naming a console logger under a file logger, parsing and
 * comparing version strings, parsing settings text, and saving and reloading a folder manifest
 * with file hashes. Tests that touch disk make their own temp files or folders and delete them,
 * and the one that changes working-directory priming restores the default and resets the cached
 * tools root in finally.
 */
using System;
using System.IO;
using System.Text;
using Home.Core;
using Home.Core.FileUtils;
using Home.Core.Versioning;
using Xunit;

namespace Home.Core.Tests
{
    public class ConfigTests
    {
        [Fact]
        public void ReadsHomeToolsConfigAndSavesProfileBack()
        {
            string path = Path.Combine(Path.GetTempPath(), Path.GetRandomFileName() + ".xml");
            // Three scene types are listed but the loaded dictionary ends with two keys, ClubHouse
            // from the Club entry and Video; the second MSVC element, with only a description,
            // still counts.
            File.WriteAllText(path,
                "<HomeToolsConfig><ProjectRoots><Path>[LANVALIORoot]/P</Path></ProjectRoots>" +
                "<Versions><Lanvalio Version=\"1.8.0.2\"/><Object Version=\"3\"/></Versions>" +
                "<Profile ProfileName=\"internal\"/><SourceControlOptions SourceControlManager=\"Perforce\"/>" +
                "<Diagnostics><MSVC description=\"a\" msvcVersion=\"9.0\" redistPlatform=\"x86\"/><MSVC description=\"b\"/></Diagnostics>" +
                "<SupportedSceneTypes><Type><Name>Club</Name><DisplayName>Club House</DisplayName><ExportName>club</ExportName></Type>" +
                "<Type><Name>Lounge</Name><DisplayName>L</DisplayName><ExportName>l</ExportName></Type>" +
                "<Type><Name>Video</Name><DisplayName>Video Space</DisplayName><ExportName>video</ExportName></Type></SupportedSceneTypes>" +
                "</HomeToolsConfig>");

            Config config = new Config(path);
            Assert.Equal(Config.ProfileType.kInternal, config.Profile);
            Assert.Equal(Config.SourceControlType.kPerforce, config.SourceControl);
            Assert.Equal(3, config.ObjectVersion);
            Assert.Equal(2, config.SupportedSceneTypes.Count);
            Assert.True(config.SupportedSceneTypes.ContainsKey(SceneType.Video));
            Assert.Equal("club", config.SupportedSceneTypes[SceneType.ClubHouse].ExportName);
            Assert.Equal(2, config.MsvcList.Count);
            Assert.Equal("9.0", config.MsvcList[0].MsvcVersion);
            Assert.Equal("x86", config.MsvcList[0].RedistPlatform);

            // Changing the profile, saving to the same path and reading a new Config shows the
            // setter's value is written back to the file.
            config.Profile = Config.ProfileType.kExternal;
            config.Save(path);
            Assert.Equal(Config.ProfileType.kExternal, new Config(path).Profile);
            File.Delete(path);
        }

        [Fact]
        public void ToolsRootIsTheFolderHoldingBinAndConfig()
        {
            // The root holds bin and Config, and the working directory is two levels below it; the
            // test expects the folder two levels up to be reported as the tools root.
            string root = Path.Combine(Path.GetTempPath(), Path.GetRandomFileName());
            Directory.CreateDirectory(Path.Combine(root, "bin"));
            Directory.CreateDirectory(Path.Combine(root, "Config"));
            string work = Directory.CreateDirectory(Path.Combine(root, "a", "b")).FullName;
            try
            {
                Primer.Initialise(work);
                // The cached root is reset after priming so the lookup runs again from the new
                // working directory instead of returning an earlier result.
                PathUtils.ResetToolsRoot();
                Assert.True(PathUtils.PathIsEqual(root, PathUtils.GetToolsRoot()));
            }
            finally
            {
                Primer.Initialise();
                PathUtils.ResetToolsRoot();
                Directory.Delete(root, true);
            }
        }

        [Fact]
        public void FolderTestsAndSimplifyWorkOnWholeSegments()
        {
            // Build2 starts with the text of Build but is a different segment, so it is not inside
            // it; in a/../../b the first .. cancels a and the second has nothing to cancel,
            // leaving ../b.
            Assert.False(PathUtils.IsPathInFolder("/p/Build2/a.txt", "/p/Build"));
            Assert.True(PathUtils.IsPathInFolder("/p/Build/a.txt", "/p/Build"));
            Assert.Equal("../b", PathUtils.SimplifyPath("a/../../b"));
        }
    }

    public class FileEnumerationTests
    {
        [Fact]
        public void WalkReportsWhichCallbackStoppedIt()
        {
            // The root holds one file so the file callback is reached; each callback returns
            // false, and the result names which one stopped the walk, for both WalkDirectory and
            // BackOut.
            string root = Directory.CreateDirectory(Path.Combine(Path.GetTempPath(), Path.GetRandomFileName())).FullName;
            File.WriteAllText(Path.Combine(root, "a.txt"), "a");
            try
            {
                Assert.Equal(FileEnumeration.EndTerm.DirectoryProcessSignalledFalse, FileEnumeration.WalkDirectory(root, (DirectoryInfo d) => false));
                Assert.Equal(FileEnumeration.EndTerm.FileProcessSignalledFalse, FileEnumeration.WalkDirectory(root, (FileInfo f) => false));
                Assert.Equal(FileEnumeration.EndTerm.DirectoryProcessSignalledFalse, FileEnumeration.BackOut(root, (DirectoryInfo d) => false));
                Assert.Equal(FileEnumeration.EndTerm.FileProcessSignalledFalse, FileEnumeration.BackOut(root, (FileInfo f) => false));
            }
            finally
            {
                Directory.Delete(root, true);
            }
        }
    }

    public class LoggingHelpersTests
    {
        [Fact]
        public void ConsoleLoggerMayBeMadeUnderAFileLogger()
        {
            string file = Path.GetTempFileName();
            // The console logger's name extends the file logger's, making it a child in log4net's
            // dotted logger hierarchy, and its name is kept as given.
            log4net.ILog parent = Logging.Helpers.CreateFileLogger(file, "CoreTests.Files");
            try
            {
                Assert.Equal("CoreTests.Files.Console", Logging.Helpers.CreateConsoleLogger("CoreTests.Files.Console").Logger.Name);
            }
            finally
            {
                Logging.Helpers.RemoveAllAppenders(parent);
                File.Delete(file);
            }
        }
    }

    public class LanvalioVersionTests
    {
        [Fact]
        public void ParsesCurrentAndLegacyFormsAndCompares()
        {
            // The current form puts the release type after a dash; the legacy form appends it as a
            // letter, which ToString leaves out, so 1.5.1i prints as 1.5.1. A missing part
            // compares as zero, making 1.5 equal 1.5.0, and a non-numeric part throws.
            LanvalioVersion current = new LanvalioVersion("1.8.0.2-beta");
            LanvalioVersion legacy = new LanvalioVersion("1.5.1i");

            Assert.False(current.IsLegacy);
            Assert.Equal("beta", current.ReleaseType);
            Assert.True(legacy.IsLegacy);
            Assert.Equal("i", legacy.ReleaseType);
            Assert.Equal("1.5.1", legacy.ToString());
            Assert.True(legacy < current);
            Assert.True(current > legacy);
            Assert.True(new LanvalioVersion("1.5") == new LanvalioVersion("1.5.0"));
            Assert.True(new LanvalioVersion("1.5") <= new LanvalioVersion("1.5.0"));
            Assert.Throws<Exception>(() => new LanvalioVersion("1.x"));
        }
    }

    public class SettingsTests
    {
        private static Settings Load(string text)
        {
            Settings settings = new Settings();
            settings.Load(new MemoryStream(Encoding.UTF8.GetBytes(text)));
            return settings;
        }

        [Fact]
        public void ParsesSectionsOptionsAndStrings()
        {
            // Walking the text: the # line is skipped, a.txt is a plain string with its spaces
            // trimmed, key: value is an option, and url\:x: y uses an escaped colon so the key is
            // url:x and the value y; the empty section still appears, in order, with no options.
            Settings settings = Load("# comment\n[files]\n a.txt \nkey: value\nurl\\:x: y\n\n[empty]\n");

            Assert.Equal(new[] { "files", "empty" }, settings.Sections);
            Assert.Equal("value", settings.GetOptions("files")["key"]);
            Assert.Equal("y", settings.GetOptions("files")["url:x"]);
            Assert.Equal(new[] { "a.txt" }, settings.GetStrings("files"));
            Assert.Empty(settings.GetOptions("empty"));
        }

        [Fact]
        public void ValueMayHoldAColon()
        {
            // Only the first unescaped colon splits key from value, so the scheme and port colons
            // stay in the value.
            Assert.Equal("http://host:8080/x", Load("[header]\nurl: http://host:8080/x\n").GetOptions("header")["url"]);
        }

        [Fact]
        public void DuplicateSectionAndLineOutsideSectionThrow()
        {
            // A repeated section name and an option before any section header both fail to load
            // with InvalidDataException.
            Assert.Throws<InvalidDataException>(() => Load("[a]\nx\n[a]\n"));
            Assert.Throws<InvalidDataException>(() => Load("x: 1\n[a]\n"));
        }
    }

    public class ManifestTests
    {
        [Fact]
        public void ManifestOfAFolderSurvivesSaveAndLoadWithFileHashes()
        {
            string root = Path.Combine(Path.GetTempPath(), Path.GetRandomFileName());
            Directory.CreateDirectory(Path.Combine(root, "sub"));
            File.WriteAllText(Path.Combine(root, "a.txt"), "alpha");
            File.WriteAllText(Path.Combine(root, "sub", "b.txt"), "beta");
            string file = Path.GetTempFileName();

            Manifest manifest = new Manifest();
            // Init records one entry per file under the root, sub folders included, each with its
            // path relative to the root and its hash.
            manifest.Init(root, "1.8.0", "i");
            Utils<Manifest>.Save(manifest, file);
            Manifest loaded = Utils<Manifest>.Load(file);

            Assert.Equal("1.8.0", loaded.LanvalioVersion);
            Assert.Equal(2, loaded.Entries.Count);
            foreach (Entry entry in loaded.Entries)
            {
                string full = Path.Combine(root, entry.RelativePath);
                Assert.True(File.Exists(full), entry.RelativePath);
                Assert.Equal(Home.Core.Hash.Hash.FromFile(full).ToString(), entry.Hash);
            }
            // File.WriteAllText writes UTF-8 without a byte order mark, and the test expects
            // hashing the file and hashing the string alpha to give the same value.
            Assert.Equal(Home.Core.Hash.Hash.FromString("alpha").ToString(), Home.Core.Hash.Hash.FromFile(Path.Combine(root, "a.txt")).ToString());
            // Different contents must give the two entries different hashes.
            Assert.NotEqual(loaded.Entries[0].Hash, loaded.Entries[1].Hash);
            Directory.Delete(root, true);
            File.Delete(file);
        }
    }
}
