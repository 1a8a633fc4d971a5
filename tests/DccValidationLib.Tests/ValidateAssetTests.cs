/*
 * Tests the asset validator against a throwaway tools root. MakeToolsRoot copies the repository's
 * config files into a GUID-named temp folder. It then re-points the file primer, path utilities
 * and object manager at that folder and clears the config singleton. WriteModel hand-assembles a
 * small big-endian model file. The tests validate an environment model against scene budgets, a
 * prop and a character that have no objects, rig limits from the copied config, and a heap pool
 * that includes a missing file. Because all of this rewires process-wide statics, each file-based
 * test calls MakeToolsRoot first, and the heap test resets Heaps before and after it runs.
 */
using System;
using System.IO;
using DccValidationLib.FileSize;
using DccValidationLib.Heap;
using DccValidationLib.Limits;
using DccValidationLib.Log;
using DccValidationLib.Validation;
using Home.Core;
using Home.Core.FileUtils;
using Home.Object;
using Xunit;

namespace DccValidationLib.Tests
{
    /// <summary>
    /// A made tools root (lower-case names, since the validators lower-case the build paths) with
    /// the repository's PostValidate.xml and a content project holding a made scene model.
    /// </summary>
    public class ValidateAssetTests
    {
        /// <summary>
        /// 340 bytes is exactly enough, since the last write, F(336, ...), fills bytes 336 to 339.
        /// </summary>
        private readonly byte[] m_data = new byte[340];

        // Big-endian, as the model loader reads; offsets are stored relative to their own field.
        private void U(int pos, uint value) { for (int i = 0; i < 4; ++i) m_data[pos + i] = (byte)(value >> (24 - 8 * i)); }
        /// <summary>
        /// Stores the distance from the field to its target; for example, O(16, 40) writes 24 into
        /// bytes 16 to 19.
        /// </summary>
        private void O(int pos, int target) { U(pos, (uint)(target - pos)); }
        /// <summary>
        /// GetBytes and ToUInt32 use the same machine byte order, so together they yield the
        /// float's IEEE bit pattern, which U then writes big-endian.
        /// </summary>
        private void F(int pos, float value) { U(pos, BitConverter.ToUInt32(BitConverter.GetBytes(value), 0)); }
        /// <summary>
        /// Writes one byte per char with no length or terminator; in this model the bytes after
        /// each string are left zero.
        /// </summary>
        private void S(int pos, string text) { for (int i = 0; i < text.Length; ++i) m_data[pos + i] = (byte)text[i]; }

        // One element with a position stream, one material with the texture "t.dds" and a planar
        // reflection.
        private void WriteModel(string path)
        {
            m_data[0] = (byte)'H'; m_data[1] = (byte)'M'; m_data[2] = 1; m_data[3] = 4;
            U(4, 0xABCD); U(8, 2);
            // The header's relative offsets lead to the blocks at 40, 112 and 184.
            U(12, 1); O(16, 40); U(20, 1); O(24, 112); O(28, 184);
            U(40, 0x1234); U(44, 4); U(48, 3); O(52, 200); U(56, 3); U(60, 12); O(64, 208); U(68, 1); O(72, 244); O(76, 252);
            m_data[201] = 0; m_data[203] = 1; m_data[205] = 2;
            // Nine floats at 208 to 243, holding 0, 0.5, 1.0 and so on up to 4.0.
            for (int i = 0; i < 9; ++i) F(208 + 4 * i, i * 0.5f);
            U(244, 3493018823u); m_data[248] = 0; m_data[249] = 2; m_data[250] = 3;
            U(260, 0xBEEF);
            O(112, 264); U(116, 0xBEEF); U(120, 7); U(124, 1); O(128, 308); O(132, 312); U(136, 1); O(140, 272); O(144, 276);
            U(148, 0xD); O(164, 328);
            // The texture name is reached in two steps: the offset at 144 points to 276, and the
            // offset at 276 points to "t.dds" at 300; the offset at 112 points to "m.mat" at 264.
            S(264, "m.mat"); U(272, 0x7777); O(276, 300); S(300, "t.dds");
            U(328, 1); U(332, 0x227dd6e1); F(336, 1f);
            File.WriteAllBytes(path, m_data);
        }

        private static string MakeToolsRoot()
        {
            // The first Initialise has no argument, so GetToolsRoot resolves to the repository,
            // which supplies the real config files copied below.
            Primer.Initialise();
            PathUtils.ResetToolsRoot();
            string repo = PathUtils.GetToolsRoot();
            string root = Path.Combine(Path.GetTempPath(), "dccval_" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(Path.Combine(root, "bin"));
            Directory.CreateDirectory(Path.Combine(root, "config"));
            Directory.CreateDirectory(Path.Combine(root, "project/build/objects"));
            // The replacement points the project root at the lower-case "project" folder created
            // above.
            File.WriteAllText(Path.Combine(root, "config/HomeToolsConfig.xml"),
                File.ReadAllText(Path.Combine(repo, "config/HomeToolsConfig.xml")).Replace("[LANVALIORoot]/Project", "[LANVALIORoot]/project"));
            foreach (string file in new[] { "PostValidate.xml", "postvalidatemale.xml" })
            {
                File.Copy(Path.Combine(repo, "config", file), Path.Combine(root, "config", file));
            }

            // The primer is re-initialised at the temp root, and the cached tools root is reset,
            // so later path lookups use the copy and not the repository.
            Primer.Initialise(root);
            PathUtils.ResetToolsRoot();
            // The singleton is cleared so that no config built for the repository root stays in
            // use.
            Config.Instance = null;
            ObjectManager.ResourceRoot = Path.Combine(root, "project");
            ObjectManager.ObjectFolder = Path.Combine(root, "project/build/objects");
            return root;
        }

        [Fact]
        public void EnvironmentModelOverItsSceneVramBudgetLogsAnError()
        {
            string root = MakeToolsRoot();
            string scenes = Path.Combine(root, "project/build/scenes");
            Directory.CreateDirectory(scenes);
            WriteModel(Path.Combine(scenes, "room.mdl"));
            // 26 MB of texture: over the 24 MB VRAM budget of a public space.
            using (FileStream texture = File.Create(Path.Combine(root, "project/build/t.dds")))
            {
                // SetLength gives a file of 26 × 1024 × 1024 = 27,262,976 bytes without writing
                // any data.
                texture.SetLength(26 * 1024 * 1024);
            }

            // The texture sits at project/build/t.dds, where this test expects the model's "t.dds"
            // reference to resolve.
            LogEntries entries = ValidateAsset.Validate("env", new FileInfo(Path.Combine(scenes, "room.mdl")), SceneType.Public);

            Assert.All(entries, e => Assert.Equal("room", e.Model));
            Assert.Contains(entries, e => e.Severity == LogSeverity.Error && e.Category == "VRAM usage");
            Assert.Contains(entries, e => e.Severity == LogSeverity.Info && e.Category == "HOST usage" && e.Details.StartsWith("Uses "));
            // No room.hkx is created next to the model, so its absence is reported as a warning.
            Assert.Contains(entries, e => e.Severity == LogSeverity.Warning && e.Category == "Missing file" && e.Details.EndsWith("room.hkx"));
            Assert.Contains(entries, e => e.Severity == LogSeverity.Info && e.Category == "Mesh count" && e.Details == "Uses 1, limit is 4096.");
            // MAIN usage may still be logged, just not as an error.
            Assert.DoesNotContain(entries, e => e.Category == "MAIN usage" && e.Severity == LogSeverity.Error);
            Directory.Delete(root, true);
        }

        [Fact]
        public void PropOrCharacterWithoutObjectsIsAnError()
        {
            string root = MakeToolsRoot();
            string props = Path.Combine(root, "project/build/props");
            Directory.CreateDirectory(props);

            foreach (string type in new[] { "prop", "char" })
            {
                // The props folder is left empty, so chair_lod1.mdl does not exist.
                LogEntries entries = ValidateAsset.Validate(type, new FileInfo(Path.Combine(props, "chair_lod1.mdl")), SceneType.Public);

                LogEntry entry = Assert.Single(entries);
                Assert.Equal(LogSeverity.Error, entry.Severity);
                Assert.Equal("No object(s) exist", entry.Category);
                // For a character the reported model name drops the "_lod1" suffix; for a prop it
                // stays as the file's base name.
                Assert.Equal(type == "char" ? "chair" : "chair_lod1", entry.Model);
            }
            Directory.Delete(root, true);
        }

        [Fact]
        public void RigLimitsPreferCustomLimitsAndSumEquivalents()
        {
            string root = MakeToolsRoot();

            // Expected values come from the config files copied by MakeToolsRoot; the third
            // argument selects a different host limit, 262144 for 0 and 65536 for 2.
            Assert.Equal(262144, RigLimits.GetHostLimit("Male01", "Torso", 0));
            Assert.Equal(65536, RigLimits.GetHostLimit("Male01", "Torso", 2));
            Assert.Equal(786432, RigLimits.GetVramLimit("Male01", "Race"));
            // FullBodySuit has no limits of its own: Torso + Legs + Feet.
            Assert.Equal(524288 + 393216 + 262144, RigLimits.GetVramLimit("Male01", "FullBodySuit"));
            // A part with no limits of its own and no equivalents gives 0.
            Assert.Equal(0, RigLimits.GetVramLimit("Male01", "Cape"));
            Directory.Delete(root, true);
        }

        [Fact]
        public void APoolOverItsLimitWithAMissingFileStillLogsTheError()
        {
            // The GUID makes sure this path names no existing file.
            string missing = Path.Combine(Path.GetTempPath(), "dccval_" + Guid.NewGuid().ToString("N") + ".dds");
            // Heaps is static, so it is cleared of anything left by other code before the pool is
            // filled.
            Heaps.Reset();
            Heaps.AddFileToHeap(HeapType.VRAM, missing);
            // 2048 bytes against the 1 KB limit below, which is 1024 bytes, puts the pool over
            // even though the file's size cannot be read.
            Heaps.AddBytesToHeap(HeapType.VRAM, 2048, "room.mdl");

            LogEntries entries = Heaps.ValidateHeapUsage(HeapType.VRAM, 1, FileSizeUnit.KB, "VRAM usage");

            Assert.Contains(entries, e => e.Severity == LogSeverity.Error && e.Category == "VRAM usage");
            Heaps.Reset();
        }
    }
}
