/*
 * Tests ATGiReferenceProcessor on a small scene that MakeScene builds in a temporary folder: a
 * scene file in scenes that refers to two textures in textures by "..\" paths. The first test runs
 * Process into a relative output folder. It checks that the references are copied under
 * References, rewritten in the copied scene and zipped with it. The second test checks that
 * Process throws a ProcessorException naming a file missing from disk, and one deleted in
 * Perforce, and that no output folder is then created. NewFolder deletes any earlier folder of the
 * same name, so every run starts from an empty tree.
 */
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using ATGiReferenceLib;
using ICSharpCode.SharpZipLib.Zip;
using P4API;
using Xunit;

namespace ATGiReferenceLib.Tests
{
    public class ATGiReferenceProcessorTests
    {
        // A scene in <root>/scenes referencing two textures in <root>/textures by "..\" paths.
        private static string MakeScene(string root)
        {
            Directory.CreateDirectory(Path.Combine(root, "scenes"));
            Directory.CreateDirectory(Path.Combine(root, "textures"));
            File.WriteAllText(Path.Combine(root, "textures/wall.png"), "wall");
            File.WriteAllText(Path.Combine(root, "textures/floor.png"), "floor");
            string atgi = Path.Combine(root, "scenes/room.atgi");
            File.WriteAllText(atgi,
                "<ATG xmlns=\"urn:atgi\" filenameform=\"atgirelative\"><parseacceleration><filereferences>" +
                "<file uri=\"..\\textures\\wall.png\" /><file uri=\"..\\textures\\floor.png\" />" +
                "</filereferences></parseacceleration><texture uri=\"..\\textures\\wall.png\" /></ATG>");
            return atgi;
        }

        private static string NewFolder(string name)
        {
            string dir = Path.Combine(Path.GetTempPath(), "ATGiReferenceLibTests", name);
            if (Directory.Exists(dir))
            {
                Directory.Delete(dir, true);
            }
            Directory.CreateDirectory(dir);
            return dir;
        }

        [Fact]
        public void ProcessCopiesReferencesRewritesThemAndZips()
        {
            string root = NewFolder("copy");
            string atgi = MakeScene(root);
            // a relative destination, as typed on ATGiCopy's command line
            Directory.SetCurrentDirectory(root);
            string dest = "out";

            new ATGiReferenceProcessor(atgi, false, false, true).Process(dest);

            string copyAtgi = File.ReadAllText(Path.Combine(dest, "room.atgi"));
            foreach (string name in new[] { "wall.png", "floor.png" })
            {
                // A copy's path under References is the texture's full source path with ":/"
                // turned into "_". For example, a root of "C:/t/copy" gives
                // "./References/C_t/copy/textures/wall.png".
                string uri = "./References/" + Path.Combine(root, "textures", name).Replace(":/", "_");
                Assert.Contains("uri=\"" + uri + "\"", copyAtgi);
                Assert.Equal(File.ReadAllText(Path.Combine(root, "textures", name)), File.ReadAllText(Path.Combine(dest, uri)));
            }
            // The count is three: the two entries under filereferences plus the texture element.
            // The repeated wall path is therefore rewritten at each place it appears.
            Assert.Equal(3, new Regex("\\./References/").Matches(copyAtgi).Count);

            using (ZipFile zip = new ZipFile(Path.Combine(dest, "room.zip")))
            {
                string[] entries = zip.Cast<ZipEntry>().Select(e => e.Name).ToArray();
                // Entries are matched by their ends because the leading part of each name depends
                // on where the root folder is.
                Assert.Contains(entries, e => e.EndsWith("room.atgi"));
                Assert.Contains(entries, e => e.EndsWith("textures/wall.png"));
                Assert.Contains(entries, e => e.EndsWith("textures/floor.png"));
            }
        }

        [Fact]
        public void SourceControlCheckFailsOnMissingOrDeletedReference()
        {
            string root = NewFolder("scm");
            string atgi = MakeScene(root);

            File.Delete(Path.Combine(root, "textures/floor.png"));
            // floor.png was deleted from disk just above, so this run fails before anything is
            // copied.
            ProcessorException missing = Assert.Throws<ProcessorException>(() => new ATGiReferenceProcessor(atgi, false, true).Process(Path.Combine(root, "out1")));
            Assert.Contains("floor.png - no such file(s).", missing.Message);

            // Restoring floor.png means the second failure can come only from the wall texture
            // deleted in Perforce.
            File.WriteAllText(Path.Combine(root, "textures/floor.png"), "floor");
            P4Connection p4 = new P4Connection();
            p4.Run("delete", Path.Combine(root, "textures/wall.png"));
            p4.Run("submit", "-d", "remove wall");
            ProcessorException deleted = Assert.Throws<ProcessorException>(() => new ATGiReferenceProcessor(atgi, true, true).Process(Path.Combine(root, "out2")));
            Assert.Contains("wall.png has been deleted from perforce", deleted.Message);
            // The failed Perforce check leaves no output folder behind.
            Assert.False(Directory.Exists(Path.Combine(root, "out2")));
        }
    }
}
