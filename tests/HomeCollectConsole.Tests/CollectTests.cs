/*
 * Runs the collect console program in-process with a build folder, a scene and the -z and -f
 * options, then checks both the dependency list it prints and the zip it writes. Console.Out is
 * swapped for a StringWriter around the entry-point call and put back in a finally block, so a run
 * that throws cannot leave later output going into this buffer.
 */
using System;
using System.IO;
using System.Linq;
using System.Reflection;
using Home.Assets.Tests;
using ICSharpCode.SharpZipLib.Zip;
using Xunit;

namespace HomeCollectConsole.Tests
{
    public class CollectTests
    {
        [Fact]
        public void SceneDependenciesArePrintedAndZipped()
        {
            string zipPath = Path.Combine(Path.GetTempPath(), "HomeAssetsTests", "collect.zip");
            string[] args = { ContentProject.Build, ContentProject.Scene, "-z", "-f", zipPath };
            TextWriter before = Console.Out;
            StringWriter writer = new StringWriter();
            Console.SetOut(writer);
            try
            {
                // The executable is loaded from the folder that holds the zip library's assembly,
                // and its entry point is invoked directly with the argument array.
                Assembly program = Assembly.LoadFrom(Path.Combine(Path.GetDirectoryName(typeof(ZipFile).Assembly.Location), "HomeCollectConsole.exe"));
                program.EntryPoint.Invoke(null, new object[] { args });
            }
            finally
            {
                Console.SetOut(before);
            }

            string scenes = Path.Combine(ContentProject.Build, "scenes") + "/";
            string[] files = { scenes + "room.scene", scenes + "room.sdc", scenes + "small.png", ContentProject.Build + "/textures/floor.dds", ContentProject.Build + "/scripts/room.lua", scenes + "room.scproj" };
            // Splitting on \n and trimming \r lets the comparison hold whether the program ends
            // lines with \n or \r\n.
            string[] lines = writer.ToString().Split('\n').Select(l => l.TrimEnd('\r')).ToArray();
            // The catalogue's progress comes first, through the library's text stream.
            Assert.StartsWith("Found 5 files for scenes/room.scene", lines[0]);
            // The file list is found by its heading rather than a fixed index, because progress
            // lines come before it. The six paths must follow the heading in this exact order, and
            // the zip must hold the same number of entries.
            int start = Array.IndexOf(lines, "Files found in: " + ContentProject.Build);
            Assert.Equal(files, lines.Skip(start + 1).Take(files.Length));
            using (ZipFile zip = new ZipFile(zipPath))
            {
                Assert.Equal(files.Length, (int)zip.Count);
            }
        }
    }
}
