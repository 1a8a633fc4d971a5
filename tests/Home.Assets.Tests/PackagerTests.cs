/*
 * Packages prepared content through the factory's object and scene packagers, then extracts the
 * zip and reads its manifest and BAR to check which files go into the BAR, which stay loose beside
 * it, the recorded hashes, and how a self-listing scene is refused. Package puts zips under the
 * build folder and checks that Create removes its Archive working folder; Open clears and fills a
 * per-zip temp folder before loading. A last test points the tools root at a scripted particle
 * tool to check that effect texture scanning reads a very long output to its end.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using Home.Assets.Packaging;
using Home.BAR;
using Home.Core;
using ICSharpCode.SharpZipLib.Zip;
using Xunit;

namespace Home.Assets.Tests
{
    public class PackagerTests
    {
        // Packages one file the way ap does, into Archive/ beside it and a zip in Packages/.
        private static string Package(string input, bool scene, List<string> errors)
        {
            // Create is expected to remove this Archive folder once the zip is written, which the
            // assertion below checks.
            string output = Path.Combine(Path.GetDirectoryName(input), "Archive");
            string zips = Path.Combine(ContentProject.Build, "Packages");
            // Every error message lands in the caller's list, so tests can assert there were none
            // or read the single one reported.
            Events.ProgressHandler error = msg => errors.Add(msg);
            Packager packager = scene
                ? Factory.CreateScenePackager(input, ContentProject.Build, output, null, error, null, true, SceneType.Public)
                : Factory.CreateObjectPackager(input, ContentProject.Build, output, null, error, null, true);
            packager.Options.ZipOutputDirectory = zips;
            packager.Options.IncludeIntermediateFiles = true;
            packager.Create();
            Assert.False(Directory.Exists(output));
            return packager.ZipFile;
        }

        // Unzips a package and reads its manifest and BAR.
        private static Manifest Open(string zipPath, out string[] zipEntries, out string[] barEntries)
        {
            // Each zip extracts into its own folder named after it, and a folder left by an
            // earlier run is deleted first so stale files cannot show up among the entries.
            string dir = Path.Combine(Path.GetTempPath(), "HomeAssetsTests", Path.GetFileNameWithoutExtension(zipPath));
            if (Directory.Exists(dir))
            {
                Directory.Delete(dir, true);
            }
            new FastZip().ExtractZip(zipPath, dir, null);
            // Entries become paths relative to the extraction folder by cutting its length plus
            // one separator, then are sorted to compare with the sorted expected arrays.
            zipEntries = Directory.GetFiles(dir, "*", SearchOption.AllDirectories).Select(f => f.Substring(dir.Length + 1)).OrderBy(f => f).ToArray();
            Manifest manifest = Manifest.Load(Directory.GetFiles(dir, "*.manifest")[0]);
            BARArchive bar = new BARArchive(Path.Combine(dir, manifest.BARFile), dir);
            bar.Load();
            barEntries = bar.TableOfContents.Select(e => e.Name).OrderBy(n => n).ToArray();
            return manifest;
        }

        [Fact]
        public void ObjectPackageListsItsFilesInTheManifest()
        {
            List<string> errors = new List<string>();
            string zip = Package(ContentProject.ObjectEditorFile, false, errors);
            Assert.Empty(errors);
            Assert.Equal(ContentProject.Uuid + ".zip", Path.GetFileName(zip));

            Manifest manifest = Open(zip, out string[] zipEntries, out string[] barEntries);
            string obj = "objects/" + ContentProject.Uuid + "/";
            string[] inBar = { obj + "localisation.xml", obj + "metadata.xml", obj + "object.xml", obj + "resources.xml", "scripts/chair.lua", "textures/chair.dds" };
            Assert.Equal(inBar, manifest.BAREntries.Select(e => e.Path).OrderBy(p => p));
            Assert.Equal(inBar, barEntries);
            Assert.Equal(PackageAssetType.Object, manifest.PackageType);
            // The script resource is always protected.
            Assert.True(manifest.BAREntries.Single(e => e.Path == "scripts/chair.lua").Protected);
            // The manifest names the BAR with the lower-cased Uuid and .bar, while the zip file
            // itself keeps the Uuid's case and .BAR; the manifest file is in the zip but not among
            // its own entries.
            string[] loose = { ContentProject.Uuid.ToLower() + ".bar", "catalogueentry.xml", "object.odc" };
            Assert.Equal(loose.OrderBy(p => p), manifest.NonBAREntries.Select(e => e.Path).OrderBy(p => p));
            Assert.Equal(new[] { ContentProject.Uuid + ".BAR", ContentProject.Uuid + ".manifest", "catalogueentry.xml", "object.odc" }.OrderBy(p => p), zipEntries);
        }
    
        [Fact]
        public void ScenePackageListsItsFilesInTheManifest()
        {
            List<string> errors = new List<string>();
            string zip = Package(ContentProject.Scene, true, errors);
            Assert.Empty(errors);

            Manifest manifest = Open(zip, out string[] zipEntries, out string[] barEntries);
            string[] inBar = { "scenes/room.scene", "scripts/room.lua", "textures/floor.dds" };
            Assert.Equal(inBar, manifest.BAREntries.Select(e => e.Path).OrderBy(p => p));
            Assert.Equal(inBar, barEntries);
            Assert.Equal(PackageAssetType.Scene, manifest.PackageType);
            // The description's thumbnail is renamed beside it, and the scene project is the
            // scene's intermediate.
            Assert.Equal(new[] { "build/scenes/room.scproj", "room.bar", "room.sdc", "small.png" }, manifest.NonBAREntries.Select(e => e.Path).OrderBy(p => p));
            // The zip keeps the scene project under Build/ while the manifest records it as
            // build/.
            Assert.Equal(new[] { "Build/scenes/room.scproj", "room.BAR", "room.manifest", "room.sdc", "small.png" }, zipEntries);
        }

        [Fact]
        public void LoadedManifestKeepsTheFileHashes()
        {
            Manifest manifest = Open(Package(ContentProject.ObjectEditorFile, false, new List<string>()), out string[] zipEntries, out string[] barEntries);
            string texture = Path.Combine(ContentProject.Build, "textures", "chair.dds");
            // The hash is taken from the built texture, so the loaded manifest must carry the same
            // value it was written with.
            Assert.Equal(Home.Core.Hash.Hash.FromFile(texture).ToString(), manifest.BAREntries.Single(e => e.Path == "textures/chair.dds").HashString);
        }

        [Fact]
        public void SceneThatListsItselfIsNotPackaged()
        {
            string scene = ContentProject.Write("scenes/loop.scene",
                "<gap:game xmlns:gap=\"gap\" name=\"Loop\"><gap:assetFolder name=\"Assets\">" +
                "<gap:asset name=\"self\" source=\"file://resource_root/build/scenes/loop.scene\"/></gap:assetFolder></gap:game>");
            List<string> errors = new List<string>();
            // Assert.Throws matches the exact type, so the packager must throw a plain Exception
            // here, and exactly one error message must have been reported.
            Exception e = Assert.Throws<Exception>(() => Package(scene, true, errors));
            Assert.Contains("Failed to find the assets", e.Message);
            Assert.Contains("must not contain itself", Assert.Single(errors));
        }

        [Fact]
        public void EffectTexturesAreReadFromALongToolOutput()
        {
            // A tools root whose particle tool lists more textures than a pipe holds.
            string tools = Path.Combine(Path.GetTempPath(), "HomeAssetsTests", "efxtools");
            Directory.CreateDirectory(Path.Combine(tools, "bin"));
            Directory.CreateDirectory(Path.Combine(tools, "config"));
            Directory.CreateDirectory(Path.Combine(tools, "External/ATG/ATGTools/ATGParticleTool"));
            string tool = Path.Combine(tools, @"External\ATG\ATGTools\ATGParticleTool\efxresource.exe");
            // The script prints 20000 lines such as textures/7.dds; each has a .dds extension and
            // is distinct, so all of them are kept.
            File.WriteAllText(tool, "#!/bin/sh\nseq 20000 | sed 's|.*|textures/&.dds|'\n");
            System.Diagnostics.Process.Start("chmod", "+x " + tool.Replace('\\', '/')).WaitForExit();
            Home.Core.FileUtils.Primer.Initialise(tools);
            PathUtils.ResetToolsRoot();
            try
            {
                // The scan runs on a task with a 60 second limit, so a tool stuck on a full output
                // pipe fails the test instead of hanging it.
                Task<List<string>> scan = Task.Run(() => Utils.ScanEfxFileForTextures("smoke.efx"));
                Assert.True(scan.Wait(60000));
                Assert.Equal(20000, scan.Result.Count);
            }
            finally
            {
                // Default priming and the cached tools root are restored even when the scan fails,
                // so later tests do not resolve to the scripted tools folder.
                Home.Core.FileUtils.Primer.Initialise();
                PathUtils.ResetToolsRoot();
            }
        }
    }
}
