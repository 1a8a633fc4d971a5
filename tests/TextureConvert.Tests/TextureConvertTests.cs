/*
 * Builds a throwaway project whose artsource scene names texture files, runs the texture converter
 * on it, and checks the results. The converter runs either in-process through its entry point or,
 * for runs that end the program, under mono in its own process. The results checked are the
 * rewritten URIs in the output scene, the converted files under build, the log, and the exit code.
 * Arguments are always passed in one order: scene, log, output scene, the two tool paths, the
 * extension, and an optional output folder.
 */
using System;
using System.Diagnostics;
using System.IO;
using Home.Core;
using Xunit;

namespace TextureConvert.Tests
{
    public class TextureConvertTests
    {
        // <temp>/<name>/project/artsource/scenes/room.atgi naming the given texture URIs; each
        // texture file under artsource is made.
        private static string MakeScene(string name, params string[] uris)
        {
            // Each test passes its own name, and an earlier tree with that name is deleted first,
            // so reruns start from nothing.
            string root = Path.Combine(Path.GetTempPath(), "texconverttests", name);
            if (Directory.Exists(root))
            {
                Directory.Delete(root, true);
            }
            string scenes = Path.Combine(root, "project/artsource/scenes");
            Directory.CreateDirectory(scenes);
            string textures = "";
            foreach (string uri in uris)
            {
                // URIs resolve against the scenes folder. For example,
                // "../../artsource/textures/wall.png" becomes
                // <root>/project/artsource/textures/wall.png.
                string file = Path.GetFullPath(Path.Combine(scenes, uri));
                Directory.CreateDirectory(Path.GetDirectoryName(file));
                // Each texture file holds its own name, so the test can tell which source a
                // converted file came from.
                File.WriteAllText(file, Path.GetFileName(file));
                textures += "<texture uri=\"" + uri + "\" />";
            }
            string atgi = Path.Combine(scenes, "room.atgi");
            File.WriteAllText(atgi, "<ATG xmlns=\"urn:atgi\" filenameform=\"atgirelative\">" + textures + "</ATG>");
            return atgi;
        }

        private static string[] Args(string atgi)
        {
            if (!Home.Core.FileUtils.Primer.IsInitialised)
            {
                Home.Core.FileUtils.Primer.Initialise();
            }
            string bin = Path.Combine(PathUtils.GetToolsRoot(), "bin");
            string dir = Path.GetDirectoryName(atgi);
            // Index 4 is the HubTex path and index 5 the target extension. The tests replace or
            // extend by these positions.
            return new[] { atgi, Path.Combine(dir, "convert.log"), Path.Combine(dir, "out.atgi"), Path.Combine(bin, "ScmTool.exe"), Path.Combine(bin, "HubTex.exe"), ".dds" };
        }

        [Fact]
        public void ConvertsTexturesIntoBuildAndRewritesReferences()
        {
            string atgi = MakeScene("run", "../../artsource/textures/wall.png", "../../artsource/textures/sky.dds");
            string cwd = Environment.CurrentDirectory;
            try
            {
                typeof(ConvertUtils).Assembly.EntryPoint.Invoke(null, new object[] { Args(atgi) });
            }
            finally
            {
                // The working directory is restored even on failure, so a change made during the
                // run does not leak into other tests.
                Environment.CurrentDirectory = cwd;
            }

            string dir = Path.GetDirectoryName(atgi);
            string output = File.ReadAllText(Path.Combine(dir, "out.atgi"));
            Assert.Contains("uri=\"../../build/textures/wall.dds\"", output);
            Assert.Contains("uri=\"../../build/textures/sky.dds\"", output);
            // wall.png under artsource/textures lands at build/textures/wall.dds. Its content
            // shows it came from wall.png.
            Assert.Equal("wall.png", File.ReadAllText(Path.Combine(dir, "../../build/textures/wall.dds")));
            Assert.Equal("sky.dds", File.ReadAllText(Path.Combine(dir, "../../build/textures/sky.dds")));
            // The log lists each converted URI, one per line, in the scene's texture order.
            Assert.Equal(new[] { "../../build/textures/wall.dds", "../../build/textures/sky.dds" }, File.ReadAllLines(Path.Combine(dir, "convert.log")));
        }

        [Fact]
        public void DestinationPathRules()
        {
            // Expected mapping: "scenes/.." is collapsed to c:/proj/artsource/tex, artsource
            // becomes build, and .png becomes .dds. With the folder "/textures/", the
            // artsource/tex part is replaced by textures instead.
            Assert.Equal("c:/proj/build/tex/a.dds", ConvertUtils.GetConvertedTextureFilePath("c:/proj/artsource/scenes/../tex/a.png", null, ".dds"));
            Assert.Equal("c:/proj/textures/a.gtf", ConvertUtils.GetConvertedTextureFilePath("c:/proj/artsource/tex/a.png", "/textures/", ".gtf"));
        }

        // The program ends itself with Environment.Exit on these errors, so it runs in its own process.
        private static string RunProcess(string atgi, out int exitCode, string[] args = null)
        {
            // Each argument is wrapped in quotes so paths with spaces stay whole.
            ProcessStartInfo info = new ProcessStartInfo("mono", "\"" + typeof(ConvertUtils).Assembly.Location + "\" \"" + string.Join("\" \"", args ?? Args(atgi)) + "\"");
            info.UseShellExecute = false;
            info.RedirectStandardOutput = true;
            using (Process process = Process.Start(info))
            {
                string output = process.StandardOutput.ReadToEnd();
                process.WaitForExit();
                exitCode = process.ExitCode;
                return output;
            }
        }

        [Fact]
        public void DestinationThatCannotBeMadeOrConvertedAborts()
        {
            int exitCode;
            string blocked = MakeScene("blocked", "../../artsource/blocker/a.png");
            Directory.CreateDirectory(Path.Combine(Path.GetDirectoryName(blocked), "../../build"));
            // A plain file sits where the build/blocker folder would have to be created, so making
            // the destination folder fails.
            File.WriteAllText(Path.Combine(Path.GetDirectoryName(blocked), "../../build/blocker"), "a file in the way");
            string output = RunProcess(blocked, out exitCode);
            Assert.Equal(255, exitCode);
            Assert.Contains("Error: file could not be created - check write permissions", output);

            // Three levels up leaves the project, so the source resolves to <root>/other/a.png,
            // outside artsource. The error still shows the URI with .dds in place of .png.
            string outside = MakeScene("outside", "../../../other/a.png");
            output = RunProcess(outside, out exitCode);
            Assert.Equal(255, exitCode);
            Assert.Contains("Error: could not convert file - check write permissions: ../../../other/a.dds", output);
            Assert.False(File.Exists(Path.Combine(Path.GetDirectoryName(outside), "out.atgi")));
        }

        [Fact]
        public void FailingTextureToolAbortsAndLeavesNoOutput()
        {
            int exitCode;
            string atgi = MakeScene("toolfails", "../../artsource/textures/wall.png");
            string[] args = Args(atgi);
            // /bin/false stands in for the HubTex tool and exits with failure, so the conversion
            // step fails.
            args[4] = "/bin/false";
            string output = RunProcess(atgi, out exitCode, args);
            string dir = Path.GetDirectoryName(atgi);
            Assert.Equal(255, exitCode);
            Assert.Contains("Error: could not convert file", output);
            Assert.False(File.Exists(Path.Combine(dir, "../../build/textures/wall.dds")));
            Assert.False(File.Exists(Path.Combine(dir, "out.atgi")));
        }

        [Fact]
        public void OutputFolderRunConvertsAndPointsAtConvertedFiles()
        {
            int exitCode;
            string atgi = MakeScene("folder", "../../artsource/textures/wall.png");
            string[] args = Args(atgi);
            // A seventh argument names an output folder. The URI is then written as the bare file
            // name, and the file lands at project/textures.
            Array.Resize(ref args, 7);
            args[6] = "textures";
            RunProcess(atgi, out exitCode, args);
            string dir = Path.GetDirectoryName(atgi);
            Assert.Equal(0, exitCode);
            Assert.Contains("<texture uri=\"wall.dds\" />", File.ReadAllText(Path.Combine(dir, "out.atgi")));
            Assert.Equal("wall.png", File.ReadAllText(Path.Combine(dir, "../../textures/wall.dds")));
        }
    }
}
