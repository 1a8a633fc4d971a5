/*
 * Builds a 340-byte MDL model in memory with big-endian helpers, writes it to a temp file and
 * reads it back with LoadModelMdl.Load, which returns a ModelData and an error string. The first
 * test checks each part the loader fills. The other two patch m_data after BuildModel and rewrite
 * the same file to test packed vertex data and the rejection of bad headers and counts. BuildModel
 * must run first, because the patches edit the bytes it lays out.
 */
using System;
using System.IO;
using Home.Model.Load;
using Xunit;

namespace Home.Model.Load.Tests
{
    public class LoadModelMdlTests
    {
        /// <summary>
        /// One buffer per test, since xUnit creates a new class instance for each test.
        /// </summary>
        private readonly byte[] m_data = new byte[340];

        // Big-endian, as the loader reads; offsets are stored relative to their own field.
        private void U(int pos, uint value) { for (int i = 0; i < 4; ++i) m_data[pos + i] = (byte)(value >> (24 - 8 * i)); }
        private void O(int pos, int target) { U(pos, (uint)(target - pos)); }
        private void F(int pos, float value) { U(pos, BitConverter.ToUInt32(BitConverter.GetBytes(value), 0)); }
        /// <summary>
        /// Writes ASCII text with no terminator; the zero bytes already following it end the
        /// string.
        /// </summary>
        private void S(int pos, string text) { for (int i = 0; i < text.Length; ++i) m_data[pos + i] = (byte)text[i]; }

        private string BuildModel()
        {
            m_data[0] = (byte)'H'; m_data[1] = (byte)'M'; m_data[2] = 1; m_data[3] = 4;
            // The value at 4 comes back as skeletonKey.
            U(4, 0xABCD); U(8, 2);
            U(12, 1); O(16, 40); U(20, 1); O(24, 112); O(28, 184); // elements, materials, bound; no lod nodes
            // element at 40: 3 indices, 3 vertices of stride 12 with one float3 stream
            U(40, 0x1234); U(44, 4); U(48, 3); O(52, 200); U(56, 3); U(60, 12); O(64, 208); U(68, 1); O(72, 244); O(76, 252);
            // Indices 0, 1, 2 as two-byte big-endian values; only the low bytes need setting.
            m_data[200 + 1] = 0; m_data[202 + 1] = 1; m_data[204 + 1] = 2;
            // Positions 0 to 4 in steps of 0.5, so the loaded stream shows both values and order.
            for (int i = 0; i < 9; ++i) F(208 + 4 * i, i * 0.5f);
            U(244, 0x5555); m_data[248] = 0; m_data[249] = 2; m_data[250] = 3;
            U(260, 0xBEEF);
            // material at 112: one constant, one texture, one attribute (planar reflection)
            O(112, 264); U(116, 0xBEEF); U(120, 7); U(124, 1); O(128, 308); O(132, 312); U(136, 1); O(140, 272); O(144, 276);
            U(148, 0xD); O(164, 328);
            S(264, "m.mat"); U(272, 0x7777); O(276, 300); F(288, 0.25f); S(300, "t.dds");
            U(308, 0x9999); F(312, 1f); F(316, 2f); F(320, 3f); F(324, 4f);
            U(328, 1); U(332, 0x227dd6e1); F(336, 1f);
            F(184, 1f); F(188, 2f); F(192, 3f); F(196, 10f);
            // GetTempFileName creates an empty file, which WriteAllBytes then overwrites.
            string path = Path.GetTempFileName();
            File.WriteAllBytes(path, m_data);
            return path;
        }

        [Fact]
        public void LoadsElementsMaterialsAndBound()
        {
            string path = BuildModel();
            string error;
            ModelData model = LoadModelMdl.Load(path, out error);

            Assert.Equal("", error);
            Assert.Equal(0xABCDu, model.skeletonKey);
            ModelData.ElementData element = model.elements[0];
            Assert.Equal(new ushort[] { 0, 1, 2 }, element.indices);
            Assert.Equal(new[] { 0f, 0.5f, 1f, 1.5f, 2f, 2.5f, 3f, 3.5f, 4f }, element.vertexStreams[0].data);
            Assert.Equal(0xBEEFu, element.materialHash);
            ModelData.MaterialData material = model.materials[0];
            Assert.Equal("m.mat", material.filename);
            Assert.Equal(new[] { 1f, 2f, 3f, 4f }, material.constantData);
            Assert.Equal("t.dds", material.textures[0].filename);
            Assert.Equal(0.25f, material.textures[0].lodMin);
            Assert.True(material.IsAlphaBlendEnabled() && material.IsCullEnabled() && !material.IsAlphaTestEnabled());
            Assert.Equal(new[] { 1f, 2f, 3f, 10f }, model.bound);
            Assert.Empty(model.lodNodes);
            // one planar reflection of the default size 512: six mip levels of 512x4 bytes per row
            Assert.Equal(2048u * (256 + 128 + 64 + 32 + 16 + 8), ModelDataUtils.CalcRTReflectMapMem(model));
            File.Delete(path);
        }

        [Fact]
        public void UnpacksNormalizedX11Y11Z10Streams()
        {
            string path = BuildModel();
            string error;
            // the stream as one packed 11/11/10 element; the first vertex holds the largest x and z
            m_data[249] = 6; m_data[250] = 1;
            // 1023 fills the low 11-bit field with its largest positive signed value and 511 does
            // the same for the top 10-bit field, so both normalise to 1, while the zero middle
            // field gives 0.
            U(208, (511u << 22) | 1023u);
            File.WriteAllBytes(path, m_data);
            float[] data = LoadModelMdl.Load(path, out error).elements[0].vertexStreams[0].data;
            Assert.Equal(new[] { 1f, 0f, 1f }, new[] { data[0], data[1], data[2] });
            File.Delete(path);
        }

        [Fact]
        public void RejectsBadHeaderVersionAndCounts()
        {
            string path = BuildModel();
            string error;
            // Version byte 4 is accepted; 5 is refused with null and a message rather than an
            // exception.
            m_data[3] = 5;
            File.WriteAllBytes(path, m_data);
            Assert.Null(LoadModelMdl.Load(path, out error));
            Assert.StartsWith("model version is unsupported", error);

            // The version byte is still 5 here, yet the header error is reported, so the header
            // check runs before the version check.
            m_data[0] = (byte)'X';
            File.WriteAllBytes(path, m_data);
            Assert.Null(LoadModelMdl.Load(path, out error));
            Assert.StartsWith("invalid file header", error);

            // A count of 1000 at offset 48 runs far past the 340-byte buffer, and the loader
            // throws InvalidDataException instead of returning an error string.
            m_data[0] = (byte)'H'; m_data[3] = 4; U(48, 1000);
            File.WriteAllBytes(path, m_data);
            Assert.Throws<InvalidDataException>(() => LoadModelMdl.Load(path, out error));
            File.Delete(path);
        }
    }
}
