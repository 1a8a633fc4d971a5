/*
 * Tests the scene converter and updater on small scene files written as XML into fresh temp
 * folders. One test converts a scene to a project and back, one upgrades an old layout that has no
 * version, and one upgrades a scene that has two object folders. Each test reads its result back
 * through XmlDocument, XmlHelper or Utilities instead of relying only on the returned path.
 */
using System.IO;
using System.Xml;
using Home.Scene;
using Home.Scene.Updater;
using Xunit;

namespace Home.Scene.Tests
{
    public class SceneFileTests
    {
        /// <summary>
        /// Initialises the file primer if no earlier test has done so, then gives the caller an
        /// empty folder under the temp path. A folder left over from an earlier run is deleted
        /// recursively, so stale files cannot change a result.
        /// </summary>
        private static string MakeDir(string name)
        {
            if (!Home.Core.FileUtils.Primer.IsInitialised)
            {
                Home.Core.FileUtils.Primer.Initialise();
            }
            string dir = Path.Combine(Path.GetTempPath(), name);
            if (Directory.Exists(dir))
            {
                Directory.Delete(dir, true);
            }
            Directory.CreateDirectory(dir);
            return dir;
        }

        [Fact]
        public void SceneConvertsToProjectAndBack()
        {
            string scene = Path.Combine(MakeDir("scene_convert_test"), "room.scene");
            // The scene declares version 1_0_1 and holds one probe object, whose file ref '#probe'
            // points to the asset of the same name in the Assets folder.
            File.WriteAllText(scene,
                "<gap:game xmlns:gap=\"gap\" xmlns=\"http://home.soltaza.net/schema/sceneeditor/1_3_0\" xmlns:xsi=\"http://www.w3.org/2001/XMLSchema-instance\" name=\"Room\" scene_version=\"1_0_1\">" +
                "<gap:gameObjectFolder name=\"Game Objects\"><gap:gameObject xsi:type=\"probeFileType\" name=\"probe\"><file ref=\"#probe\"/></gap:gameObject></gap:gameObjectFolder>" +
                "<gap:assetFolder name=\"Assets\"><gap:asset name=\"probe\" source=\"file://resource_root/build/scenes/room.wbm\"/></gap:assetFolder></gap:game>");

            // The project is expected beside the scene with the same name and the .scproj
            // extension.
            string project = SceneConverter.SceneToProject(scene, true);
            Assert.Equal(Path.ChangeExtension(scene, ".scproj"), project);
            // The project yields an empty version string, while the scene written back below
            // yields 1_0_1 again.
            Assert.Equal("", SceneConverter.GetSceneFileVersion(project));
            XmlDocument doc = new XmlDocument();
            doc.Load(project);
            Assert.Single(XmlHelper.GetNodesByXsiType(doc, "probeFileType"));
            // Only the end of the probe path is compared, so whatever stands in front of
            // scenes/room.wbm does not affect the test.
            Assert.EndsWith("scenes/room.wbm", Utilities.GetProbeFile(project));

            // The scene is deleted first, so the asserts below show that ProjectToScene wrote the
            // file again rather than finding the old one.
            File.Delete(scene);
            Assert.Equal(scene, SceneConverter.ProjectToScene(project, true));
            Assert.Equal("1_0_1", SceneConverter.GetSceneFileVersion(scene));
            Assert.Equal(new[] { "scenes/room.wbm" }, Utilities.GetAssetList(scene));
        }

        [Fact]
        public void OldSceneUpgradesToCurrentVersion()
        {
            string dir = MakeDir("scene_update_test");
            string scene = Path.Combine(dir, "old.scene");
            // The old scene makes 'gap' the default namespace, has no scene_version, and keeps the
            // effect file as an efx_filename attribute.
            File.WriteAllText(scene,
                "<game xmlns=\"gap\" xmlns:xsi=\"http://www.w3.org/2001/XMLSchema-instance\" name=\"Old\">" +
                "<gameObjectFolder name=\"Game Objects\"><gameObject xsi:type=\"ATGParticleEffectType\" name=\"fx\" efx_filename=\"fx/smoke.efx\"/></gameObjectFolder>" +
                "<assetFolder name=\"Assets\"/></game>");

            SceneUpdater updater = new SceneUpdater(scene, Path.Combine(dir, "new.scene"));
            // A file without a version attribute reads as 0.1.0; the file written by Convert reads
            // as 1.3.0.
            Assert.Equal("0.1.0", updater.GetFileVersion(scene));
            updater.Convert();

            string updated = Path.Combine(dir, "new.scene");
            Assert.Equal("1.3.0", updater.GetFileVersion(updated));
            XmlDocument doc = new XmlDocument();
            doc.Load(updated);
            XmlNode fx = Assert.Single(XmlHelper.GetNodesByXsiType(doc, "ATGParticleEffectType"));
            // The upgrade turns the efx_filename attribute into a child element in the 1_3_0
            // namespace whose ref '#smoke' names an asset. The asset list then types fx/smoke.efx
            // as particle.
            Assert.Null(fx.Attributes["efx_filename"]);
            Assert.Equal("#smoke", fx["efx_filename", "http://home.soltaza.net/schema/sceneeditor/1_3_0"].GetAttribute("ref"));
            Assert.Equal("particle", Utilities.GetAssetListTypes(updated)["fx/smoke.efx"]);
        }

        [Fact]
        public void UpgradeOfASceneWithTwoObjectFoldersCopiesNoObject()
        {
            string scene = Path.Combine(MakeDir("scene_folders_test"), "two.scene");
            File.WriteAllText(scene,
                "<gap:game xmlns:gap=\"gap\" xmlns=\"http://home.soltaza.net/schema/sceneeditor/0_5_1\" xmlns:xsi=\"http://www.w3.org/2001/XMLSchema-instance\" name=\"Two\">" +
                "<gap:gameObjectFolder name=\"Props\"><gap:gameObject xsi:type=\"probeFileType\" name=\"chair\"/></gap:gameObjectFolder>" +
                "<gap:gameObjectFolder name=\"Game Objects\"><gap:gameObject xsi:type=\"probeFileType\" name=\"door\"/></gap:gameObjectFolder></gap:game>");

            // The target passed is "input", and the original scene path is read back afterwards.
            // Two gameObject elements in the gap namespace means chair and door are each kept once
            // and not copied between the folders.
            new SceneUpdater(scene, "input").Convert();
            XmlDocument doc = new XmlDocument();
            doc.Load(scene);
            Assert.Equal(2, doc.GetElementsByTagName("gameObject", "gap").Count);
        }
    }
}
