/*
 * Round-trips files through the BAR archive class. A writer rooted at a working folder stores
 * files under paths relative to that root. A reader with an empty root loads the table of contents
 * and extracts by hashed name or in full. The tests check entry names, per-entry compression and
 * case- and slash-insensitive lookup. They also check the whitespace and outside-root checks in
 * AddFile, and the exceptions for a missing file, a non-archive, an unknown key and a corrupted
 * data byte.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using Xunit;

namespace Home.BAR.Tests
{
    public class BARArchiveTests
    {
        /// <summary>
        /// Used only as the object folder's name inside the archive paths.
        /// </summary>
        private const string Uuid = "00000000-00000000-00000010-00000000";

        private static string Dir(string name)
        {
            // Each test names its own folder and starts it empty.
            string dir = Path.Combine(Path.GetTempPath(), "bartests", name);
            if (Directory.Exists(dir))
            {
                Directory.Delete(dir, true);
            }
            Directory.CreateDirectory(dir);
            return dir;
        }

        private static string MakeFile(string root, string name, string text)
        {
            string file = Path.Combine(root, name);
            Directory.CreateDirectory(Path.GetDirectoryName(file));
            File.WriteAllText(file, text);
            return file;
        }

        private static HashedFileName Key(string name)
        {
            // Lookups and extraction take this hashed key rather than the name string.
            return new HashedFileName(new AfsHash(name).Value);
        }

        // As the packager writes one (root = working folder) and the validation library reads one back.
        [Fact]
        public void WrittenArchiveExtractsItsFilesAgain()
        {
            string root = Dir("roundtrip");
            // Fifty repeated elements make the text compress well, so the stored size is expected
            // to be smaller than the text.
            string xml = "<object>" + string.Concat(Enumerable.Repeat("<component name=\"header\"/>", 50)) + "</object>";
            MakeFile(root, "objects/" + Uuid + "/object.xml", xml);
            MakeFile(root, "objects/" + Uuid + "/a.txt", "x");
            string bar = Path.Combine(root, "out", "TEST.BAR");

            BARArchive writer = new BARArchive(bar, root);
            // Although this default is set, the one-byte a.txt is expected to be stored with None,
            // so the default is not applied to every file.
            writer.DefaultCompression = CompressionMethod.OptimalMedium;
            List<string> messages = new List<string>();
            writer.OnMessage += (s, e) => messages.Add(e.Message);
            writer.BeginUpdate();
            writer.AddFile(Path.Combine(root, "objects/" + Uuid + "/object.xml"));
            writer.AddFile(Path.Combine(root, "objects/" + Uuid + "/a.txt"));
            writer.EndUpdate();
            writer.Save();
            Assert.Contains("Adding objects/" + Uuid + "/object.xml", messages);

            BARArchive reader = new BARArchive(bar, "");
            reader.Load();
            // Entries are listed in the order they were added, with paths relative to the writer's
            // root.
            Assert.Equal(new[] { "objects/" + Uuid + "/object.xml", "objects/" + Uuid + "/a.txt" }, reader.TableOfContents.Select(e => e.Name));
            // The lookup ignores case and slash style; a missing name gives null.
            TocEntry entry = reader.TableOfContents[Key("Objects\\" + Uuid + "\\OBJECT.XML")];
            Assert.Equal(CompressionMethod.OptimalMedium, entry.Compression);
            Assert.True(entry.StoredSize < xml.Length);
            Assert.Equal(CompressionMethod.None, reader.TableOfContents[Key("objects/" + Uuid + "/a.txt")].Compression);
            Assert.Null(reader.TableOfContents[Key("blah")]);

            string one = Dir("roundtrip-one");
            // Only the requested entry is written, under its relative path beneath the target
            // folder.
            reader.ExtractToFile(Key("objects/" + Uuid + "/object.xml"), one);
            Assert.Equal(xml, File.ReadAllText(Path.Combine(one, "objects", Uuid, "object.xml")));
            Assert.False(File.Exists(Path.Combine(one, "objects", Uuid, "a.txt")));

            string all = Dir("roundtrip-all");
            reader.ExtractAll(all + "\\");
            Assert.Equal(xml, File.ReadAllText(Path.Combine(all, "objects", Uuid, "object.xml")));
            Assert.Equal("x", File.ReadAllText(Path.Combine(all, "objects", Uuid, "a.txt")));
        }

        [Fact]
        public void AddFileRefusesWhitespaceAndFilesOutsideTheRoot()
        {
            string root = Dir("add");
            string spaced = MakeFile(root, "my file.txt", "a");
            BARArchive archive = new BARArchive(Path.Combine(root, "a.BAR"), root);
            Assert.Throws<ArgumentException>(() => archive.AddFile(spaced));
            // A file in a sibling temp folder, outside the archive's root.
            Assert.Throws<ArgumentException>(() => archive.AddFile(MakeFile(Dir("add-outside"), "b.txt", "b")));
            archive.AllowWhitespaceInFilenames = true;
            archive.AddFile(spaced);
            // The two refused adds left no entries, so Single finds just this one, named relative
            // to the root.
            Assert.Equal("my file.txt", archive.TableOfContents.Single().Name);
        }

        [Fact]
        public void LoadAndExtractFailOnMissingNamesAndBadArchives()
        {
            string root = Dir("errors");
            Assert.Throws<FileNotFoundException>(() => new BARArchive(Path.Combine(root, "none.BAR"), "").Load());
            Assert.Throws<InvalidDataException>(() => new BARArchive(MakeFile(root, "text.BAR", "not an archive"), "").Load());

            string bar = Path.Combine(root, "a.BAR");
            BARArchive writer = new BARArchive(bar, root);
            writer.AddFile(MakeFile(root, "a.txt", "hello"));
            // Here Save follows a single AddFile with no BeginUpdate and EndUpdate pair.
            writer.Save();
            BARArchive reader = new BARArchive(bar, "");
            reader.Load();
            // The indexer gives null for an unknown key, but extraction throws
            // KeyNotFoundException.
            Assert.Throws<KeyNotFoundException>(() => reader.ExtractToFile(Key("blah"), root));

            // A changed data byte is caught by the CRC.
            byte[] bytes = File.ReadAllBytes(bar);
            // The reader was loaded before this change, so the damage is only met when ExtractAll
            // reads the data.
            bytes[bytes.Length - 1] ^= 0xFF;
            File.WriteAllBytes(bar, bytes);
            Assert.Throws<InvalidDataException>(() => reader.ExtractAll(Dir("errors-out")));
        }
    }
}
