/*
 * Copies one object's assets from the shared test content project to a fresh content root with
 * Mover, then checks what arrived. The target is deleted first so files from an earlier run can't
 * satisfy the checks. Progress messages are collected so any starting with Error fails the test,
 * and OnCompleted must have fired by the time Copy returns.
 */
using System.Collections.Generic;
using System.IO;
using Home.Assets.Tests;
using Home.Internal.Migration.Content;
using Xunit;

namespace Home.Internal.Migration.Tests
{
    public class MoverTests
    {
        [Fact]
        public void CopyPutsAnObjectsAssetsUnderAnotherContentRoot()
        {
            // The source content root is the parent folder of the project's build folder.
            string source = Path.GetDirectoryName(ContentProject.Build);
            string target = Path.Combine(Path.GetTempPath(), "HomeAssetsTests", "Second");
            if (Directory.Exists(target))
            {
                Directory.Delete(target, true);
            }
            List<string> progress = new List<string>();
            bool completed = false;

            Mover mover = new Mover(source, false);
            mover.OnProgress += (percentage, msg) => progress.Add(msg);
            mover.OnCompleted += () => completed = true;
            // Only the object editor file is added; its texture and script come with it, while the
            // scene, which was never added, does not.
            mover.AddAsset(ContentProject.ObjectEditorFile);
            mover.Copy(target);

            // The flag is checked right after Copy, so the completion event must fire before Copy
            // returns.
            Assert.True(completed);
            Assert.DoesNotContain(progress, m => m.StartsWith("Error"));
            string obj = Path.Combine(target, "build", "objects", ContentProject.Uuid);
            foreach (string file in new[] { "editor.oxml", "object.xml", "resources.xml", "localisation.xml", "object.odc", "catalogueentry.xml" })
            {
                Assert.True(File.Exists(Path.Combine(obj, file)), file);
            }
            // The texture's content is compared too, so the copy must hold the source's exact
            // text.
            Assert.Equal("DDS chair", File.ReadAllText(Path.Combine(target, "build", "textures", "chair.dds")));
            Assert.True(File.Exists(Path.Combine(target, "build", "scripts", "chair.lua")));
            // A copy leaves the source in place; the scene was not asked for.
            Assert.True(File.Exists(Path.Combine(ContentProject.Build, "textures", "chair.dds")));
            Assert.False(File.Exists(Path.Combine(target, "build", "scenes", "room.scene")));
        }
    }
}
