/*
 * Tests the collision filter editor's FilterInfoModel, FilterInfoController, MeshInfo and Form1
 * against CollisionFilterSystem.xml from the tools config folder. Setup initialises
 * FileUtils.Primer before loading that file. The form test uses a DccHostRun scene whose meshes
 * carry collisionFilter values and selection flags. Form1 is opened with the host id as its first
 * argument.
 */
using System.IO;
using System.Windows.Forms;
using CollisionFilterInfoEditor;
using DccLink.Tests;
using Home.Core;
using Home.Dcc.CollisionFilter;
using Xunit;

namespace CollisionFilterInfoEditor.Tests
{
    public class CollisionFilterTests
    {
        static SystemSetup Setup()
        {
            Home.Core.FileUtils.Primer.Initialise();
            return SystemSetupIo.LoadFromFile(Path.Combine(PathUtils.GetToolsRoot(), "config", "CollisionFilterSystem.xml"));
        }

        [Fact]
        public void ValuePacksLayerBitfieldAndVersionAtTheFormatOffsets()
        {
            FilterInfoModel model = new FilterInfoModel();
            model.SetSystemSetup(Setup());
            // In the expected layout the low byte is the layer and the top nibble is the version.
            // Bitfield index n is bit n + 8, so index 2 is 0x400 and index 9 is 0x20000. Setting
            // index 9 gives 0x10000403 | 0x20000 = 0x10020403.
            model.Set32BitValue(0x10000403);
            Assert.Equal(3, model.LayerId);
            Assert.Equal(1, model.Version);
            Assert.True(model.GetBitfield(2));
            Assert.False(model.GetBitfield(0));

            model.SetBitfield(9, true);
            Assert.Equal(0x10020403u, model.Get32BitValue());
        }

        [Fact]
        public void UnreadableValueFallsBackToTheDefaultPresetAndLayerChangeTakesItsDefaults()
        {
            SystemSetup setup = Setup();
            // A value that is not a number gives the Default preset. "255" parses, but its layer
            // is unknown, so it shows as "??????".
            Assert.Equal("Default", new MeshInfo("|a|b", "junk", setup).Description);
            Assert.Equal("??????", new MeshInfo("|a|b", "255", setup).Layer);

            FilterInfoModel model = new FilterInfoModel();
            model.SetSystemSetup(setup);
            FilterInfoController controller = new FilterInfoController();
            controller.InitSystemSetup(setup);
            controller.SetModel(model);
            controller.RequestSetPreset(setup.GetDefaultPreset());
            // Moving to layer 7 takes that layer's defaults, which clear the raycast bit, so the
            // model no longer matches the default preset it started from.
            controller.RequestSetLayerId(7, true);
            Assert.False(model.GetBitfield(SystemSetup.BITFIELD_INDEX_RAYCAST));
            Assert.False(model.IsEquivalent(setup.GetDefaultPreset()));
        }

        static Form1 Open(DccHostRun host, params string[] flags)
        {
            string[] args = new string[flags.Length + 1];
            args[0] = host.Id;
            flags.CopyTo(args, 1);
            Form1 form = new Form1(args);
            form.Show();
            return form;
        }

        static Button OkButton(Form1 form)
        {
            // okButton is private, so reflection is used to reach it.
            return (Button)typeof(Form1).GetField("okButton", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance).GetValue(form);
        }

        [Fact]
        public void OkWritesTheValueBackAndAuditModeOnlyReads()
        {
            using (DccHostRun host = new DccHostRun("<Scene><Mesh name='|r|wall' collisionFilter='268696320' selected='1' />"
                + "<Mesh name='|r|floor' collisionFilter='268696320' selected='1' /><Mesh name='|r|ghost' selected='0' /></Scene>"))
            {
                string before = host.Scene();
                Form1 audit = Open(host, "-audit");
                // In audit mode the OK button is hidden, and closing the form leaves the scene
                // text unchanged.
                Assert.False(OkButton(audit).Visible);
                audit.Close();
                Assert.Equal(before, host.Scene());

                // the two selected meshes agree, so OK applies their value to both; it differs
                // from the default preset, so the value itself is sent
                Form1 form = Open(host);
                // The button counts only the selected meshes; ghost has selected='0'.
                Assert.Equal("Apply Settings To All (2 Meshes)", OkButton(form).Text);
                OkButton(form).PerformClick();
                Assert.True(host.SceneHas("floor\" collisionFilter=\"268696320"));

                // a Default-preset value is sent as -1, which clears it in the scene
                DccComms.DccComms.Get(host.Id).Call("HIPC_EditCollisionFilterInfo_SetValue", new[] { "|r|wall", "|r|floor" }, 268697344);
                form = Open(host);
                OkButton(form).PerformClick();
                Assert.DoesNotContain("collisionFilter", host.Scene());
            }
        }
    }
}
