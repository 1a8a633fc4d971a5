/*
 * Builds small model, texture, text and skeleton files in the temp folder. Most are opened through
 * Viewer.SetView, which picks a view control by exact file extension and records model statistics
 * in the static Settings class. Model bytes are laid out by hand with the U, O and F helpers, and
 * ShowsModelWhoseElementNamesNoMaterial changes one field of the same model. Each test checks the
 * control the viewer placed or the data it read, then deletes its files.
 */
using System;
using System.Drawing;
using System.IO;
using Home.Editors.Viewer;
using Home.Editors.Viewer.Views;
using MdlViewer;
using Xunit;

namespace Home.Editors.Viewer.Tests
{
    public class ViewerTests
    {
        /// <summary>
        /// A random file name with the given extension, because SetView chooses its view from that
        /// extension.
        /// </summary>
        private static string TempFile(string ext, byte[] data)
        {
            string path = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString("N") + ext);
            File.WriteAllBytes(path, data);
            return path;
        }

        // Big-endian fields as the model loader reads them; offsets are relative to their own field.
        private static void U(byte[] d, int pos, uint value) { for (int i = 0; i < 4; ++i) d[pos + i] = (byte)(value >> (24 - 8 * i)); }
        /// <summary>
        /// Stores the distance from the field to its target: O(d, 16, 40) writes 24 at offset 16.
        /// </summary>
        private static void O(byte[] d, int pos, int target) { U(d, pos, (uint)(target - pos)); }
        /// <summary>
        /// Writes the float's IEEE bits big-endian: 2f has bits 0x40000000, giving bytes 40 00 00
        /// 00.
        /// </summary>
        private static void F(byte[] d, int pos, float value) { U(d, pos, BitConverter.ToUInt32(BitConverter.GetBytes(value), 0)); }

        /// <summary>
        /// One element of 4 indices (a strip of 2 triangles) over 3 float3 positions, and the
        /// material it names by instance hash 7.
        /// </summary>
        private static byte[] MakeModel()
        {
            // 280 bytes, which the statistics test later expects as the file size.
            byte[] d = new byte[280];
            // These four header bytes come back as the version string H,M,1,4 in
            // Settings.modelVersion.
            d[0] = (byte)'H'; d[1] = (byte)'M'; d[2] = 1; d[3] = 4;
            U(d, 12, 1); O(d, 16, 40); U(d, 20, 1); O(d, 24, 112); O(d, 28, 184);
            U(d, 40, 0x1234); U(d, 44, 4); U(d, 48, 4); O(d, 52, 200); U(d, 56, 3); U(d, 60, 12); O(d, 64, 208); U(d, 68, 1); O(d, 72, 244); O(d, 76, 252);
            // Indices 0, 1, 2, 0 as two-byte big-endian values starting at 200; only the low bytes
            // need setting.
            d[201] = 0; d[203] = 1; d[205] = 2; d[207] = 0;
            // Three positions, (0,0,0), (2,0,0) and (0,4,0), written as nine floats from offset
            // 208.
            float[] pos = { 0, 0, 0, 2, 0, 0, 0, 4, 0 };
            for (int i = 0; i < 9; ++i) F(d, 208 + 4 * i, pos[i]);
            U(d, 244, 3493018823u); d[249] = 2; d[250] = 3; // IN.position, float, 3 components
            U(d, 260, 7);
            // The material's instance hash 7 at 120 matches the value the element names at 260;
            // changing it breaks the link.
            U(d, 116, 0xBEEF); U(d, 120, 7);
            return d;
        }

        [Fact]
        public void ShowsModelAndCountsItsStatistics()
        {
            string path = TempFile(".mdl", MakeModel());
            // ResourceRoot is static and points at the temp folder where the model was written.
            Home.Object.ObjectManager.ResourceRoot = Path.GetTempPath();
            Viewer viewer = new Viewer();
            viewer.SetView(path);

            Assert.IsType<GLView>(viewer.Controls[0]);
            // The GL view is also published through the static Settings.glView, which
            // RemoveContent clears.
            Assert.Same(viewer.Controls[0], Settings.glView);
            Assert.Equal("H,M,1,4", Settings.modelVersion);
            Assert.Equal(280, Settings.fileSize);
            Assert.Equal(1, Settings.numMeshes);
            Assert.Equal(1, Settings.numMaterials);
            // Four indices form a strip of two triangles; the three vertex positions give the
            // vertex count.
            Assert.Equal(2, Settings.numTriangles);
            Assert.Equal(3, Settings.numVertices);

            viewer.RemoveContent();
            Assert.Empty(viewer.Controls);
            Assert.Null(Settings.glView);
            File.Delete(path);
        }

        [Fact]
        public void ShowsModelWhoseElementNamesNoMaterial()
        {
            byte[] model = MakeModel();
            U(model, 120, 8); // the material's instance hash no longer matches the element's 7
            string path = TempFile(".mdl", model);
            Home.Object.ObjectManager.ResourceRoot = Path.GetTempPath();
            Viewer viewer = new Viewer();
            viewer.SetView(path);

            Assert.IsType<GLView>(viewer.Controls[0]);
            Assert.Equal(1, Settings.numMaterials);
            // With no matching material the element adds no triangles, while the material is still
            // counted.
            Assert.Equal(0, Settings.numTriangles);
            File.Delete(path);
        }

        /// <summary>
        /// A 4x4 DXT1 texture, one block: colour0 pure red, colour1 pure blue, the top row picking
        /// colour1 and the rest colour0.
        /// </summary>
        [Fact]
        public void ShowsDdsTextureDecoded()
        {
            // A 128-byte header followed by one 8-byte DXT1 block.
            byte[] d = new byte[128 + 8];
            BitConverter.GetBytes(0x20534444u).CopyTo(d, 0);       // "DDS "
            BitConverter.GetBytes(124).CopyTo(d, 4);
            BitConverter.GetBytes(0x1007).CopyTo(d, 8);            // caps, height, width, pixel format
            BitConverter.GetBytes(4).CopyTo(d, 12);
            BitConverter.GetBytes(4).CopyTo(d, 16);
            BitConverter.GetBytes(8).CopyTo(d, 20);
            BitConverter.GetBytes(32).CopyTo(d, 76);
            BitConverter.GetBytes(4).CopyTo(d, 80);                // four-cc
            BitConverter.GetBytes(0x31545844u).CopyTo(d, 84);      // "DXT1"
            BitConverter.GetBytes(0x1000).CopyTo(d, 108);
            // RGB565 colours: 0xF800 sets all five red bits and 0x001F all five blue bits.
            BitConverter.GetBytes((ushort)0xF800).CopyTo(d, 128);
            BitConverter.GetBytes((ushort)0x001F).CopyTo(d, 130);
            // 0x55 is 01 01 01 01 in binary, so each of the four top-row pixels picks colour1; the
            // zero bytes after it pick colour0 for the other rows.
            d[132] = 0x55;
            string path = TempFile(".dds", d);

            Viewer viewer = new Viewer();
            viewer.SetView(path);
            Bitmap shown = (Bitmap)((ImageViewer)viewer.Controls[0]).picture.Image;

            Assert.Equal(new Size(4, 4), shown.Size);
            // Pixel (2, 0) is in the top row and so blue; pixel (1, 3) is in the bottom row and so
            // red.
            Assert.Equal(Color.FromArgb(255, 0, 0, 255), shown.GetPixel(2, 0));
            Assert.Equal(Color.FromArgb(255, 255, 0, 0), shown.GetPixel(1, 3));
            File.Delete(path);
        }

        [Fact]
        public void PicksViewByExactExtension()
        {
            string text = TempFile(".lua", new byte[] { (byte)'x', (byte)'=', (byte)'1' });
            // A valid model with an upper-case extension, to test that extension matching is
            // case-sensitive.
            string upper = TempFile(".MDL", MakeModel());
            Viewer viewer = new Viewer();

            viewer.SetView(text);
            Assert.Equal("x=1", ((TextViewer)viewer.Controls[0]).tbx.Text);

            // the extension match is case-sensitive, so nothing is shown and the old view goes
            viewer.SetView(upper);
            Assert.Empty(viewer.Controls);

            // a missing file shows nothing either
            viewer.SetView(text + ".txt");
            Assert.Empty(viewer.Controls);
            File.Delete(text);
            File.Delete(upper);
        }

        [Fact]
        public void SkeletonChainsJointsToParents()
        {
            // Three lines yield two joints, since the third line gives none; the first field of
            // each joint line is its name in hex.
            string path = TempFile(".txt", System.Text.Encoding.ASCII.GetBytes(
                "AA 4294967295 0 0 0 1 1 2 3\nBB 0 0 0 0.7071068 0.7071068 1 0 0\nskipped line\n"));
            SkeletonData skel = SkeletonData.Load(path);

            Assert.Equal(2, skel.m_joints.Count);
            // The name parses as hexadecimal, so BB gives 0xBB.
            Assert.Equal(0xBBu, skel.m_joints[1].name);
            // Joint 1's line names parent 0, so joint 0 lists joint 1 as its only child.
            Assert.Equal(new uint[] { 1 }, skel.m_joints[0].children.ToArray());
            // joint 1 sits 1 unit along X of its parent at (1, 2, 3)
            Assert.Equal(2f, skel.m_joints[1].matrix.M41, 4);
            Assert.Equal(2f, skel.m_joints[1].matrix.M42, 4);
            Assert.Equal(3f, skel.m_joints[1].matrix.M43, 4);
            // in the bind pose every skinning matrix is the identity
            Assert.Equal(1f, skel.m_joints[1].skinningMatrix.M11, 4);
            Assert.Equal(0f, skel.m_joints[1].skinningMatrix.M41, 4);
            File.Delete(path);
        }
    }
}
