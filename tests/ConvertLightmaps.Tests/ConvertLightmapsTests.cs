/*
 * Exercises the light map converter's entry point in-process. Each test builds a temporary project
 * holding stub intermediate maps and a response file, then calls Main through reflection while
 * console output is captured. The response file names one group with a single bake map and one
 * group with three radNorm maps. The first test checks that four conversions run, the alpha and
 * occlusion handling, and that the built .dds and fill data files exist. The second checks exit
 * code 1 and its message for a missing argument, an unreadable response file and a failed
 * conversion.
 */
using System;
using System.IO;
using System.Reflection;
using Home.Core;
using Xunit;

namespace ConvertLightmaps.Tests
{
    public class ConvertLightmapsTests
    {
        /// <summary>
        /// The four maps named in the response file plus a sunShape-occlusion map that no group
        /// lists, whose name the first test still expects to see in the printed commands.
        /// </summary>
        private static readonly string[] s_maps = { "wall_bake.exr", "wall_sunShape-occlusion.exr", "floor_rn0.exr", "floor_rn1.exr", "floor_rn2.exr" };

        // Runs the program's Main on a response file with one LOM and one RNM group; the project
        // root is a temp folder holding the scene's intermediate light maps.
        private static int Run(string project, out string output, params string[] args)
        {
            // Main reads the project root from this static config, so it must be set before the
            // invoke, and each call replaces the previous test's value.
            Config.Instance.ProjectPath = project;
            // The old writer is kept so the finally block can restore the real console even if
            // Main throws.
            TextWriter before = Console.Out;
            StringWriter writer = new StringWriter();
            Console.SetOut(writer);
            try
            {
                // The entry point of the assembly that defines Commandline is the converter's
                // static Main, so Invoke takes a null target.
                MethodInfo main = typeof(Commandline).Assembly.EntryPoint;
                // The args array is wrapped in an object[] so it is passed as Main's single
                // string[] parameter instead of being spread as the argument list.
                return (int)main.Invoke(null, new object[] { args });
            }
            finally
            {
                Console.SetOut(before);
                // Assigned in finally so the captured text is returned on both the normal and the
                // throwing path.
                output = writer.ToString();
            }
        }

        private static string MakeProject(string name, out string response)
        {
            string project = Path.Combine(Path.GetTempPath(), "ConvertLightmapsTests", name);
            // A project left by an earlier run is removed, so old .dds or fill data files cannot
            // satisfy the File.Exists checks.
            if (Directory.Exists(project))
            {
                Directory.Delete(project, true);
            }
            string maps = Path.Combine(project, "Intermediate/scenes/lobby/lobby_lightmaps");
            Directory.CreateDirectory(maps);
            foreach (string map in s_maps)
            {
                // Each stub's content is just its own file name as text.
                File.WriteAllText(Path.Combine(maps, map), map);
            }
            response = Path.Combine(project, "response.xml");
            // Four maps across the two groups, which is why the first test expects four tool
            // invocations.
            File.WriteAllText(response,
                "<r><novaoutputmap><lightmapgroup><m channel=\"bake\" name=\"wall_bake.exr\" /></lightmapgroup>" +
                "<lightmapgroup><m channel=\"radNorm0\" name=\"floor_rn0.exr\" /><m channel=\"radNorm1\" name=\"floor_rn1.exr\" />" +
                "<m channel=\"radNorm2\" name=\"floor_rn2.exr\" /></lightmapgroup></novaoutputmap></r>");
            return project;
        }

        [Fact]
        public void RunsHubTexOncePerLightMap()
        {
            string response;
            string project = MakeProject("run", out response);
            string output;

            int result = Run(project, out output, "-r", response, "-f", "scenes/lobby", "-n", "lobby", "-b", "0.5", "-c", "1", "-g", "2.2", "-t", "4");

            Assert.Equal(0, result);
            // Splitting on the marker gives one more piece than there are occurrences, so four
            // invocations give five pieces and 5 - 1 = 4.
            Assert.Equal(4, output.Split(new[] { "HubTex.exe " }, StringSplitOptions.None).Length - 1);
            Assert.Contains("-hdrFormat \"clampedRGB\" -alphaFilename", output);
            Assert.Contains("wall_sunShape-occlusion.exr", output);
            foreach (string dds in new[] { "wall_bake.dds", "floor_rn0.dds", "floor_rn1.dds", "floor_rn2.dds" })
            {
                Assert.True(File.Exists(Path.Combine(project, "Build/scenes/lobby/lobby_lightmaps", dds)), dds);
            }
            Assert.True(File.Exists(Path.Combine(project, "Intermediate/scenes/lobby/lobby.filldata")));
        }

        [Fact]
        public void FailsOnBadArgumentsMissingResponseAndFailedConversion()
        {
            string response;
            string project = MakeProject("errors", out response);
            string output;

            // Several required flags are left out, and only the report for -name is asserted.
            Assert.Equal(1, Run(project, out output, "-r", response, "-f", "scenes/lobby"));
            Assert.Contains("Missing required argument: -name", output);

            // The ".none" suffix names a response file that does not exist.
            Assert.Equal(1, Run(project, out output, "-r", response + ".none", "-f", "scenes/lobby", "-n", "lobby", "-b", "0", "-c", "1", "-g", "2.2", "-t", "4"));
            Assert.Contains("Error getting tasks from response file", output);

            // With the single bake map deleted, the tool fails on the one-map group, which the run
            // reports as a LOM conversion error.
            File.Delete(Path.Combine(project, "Intermediate/scenes/lobby/lobby_lightmaps/wall_bake.exr"));
            Assert.Equal(1, Run(project, out output, "-r", response, "-f", "scenes/lobby", "-n", "lobby", "-b", "0", "-c", "1", "-g", "2.2", "-t", "4"));
            Assert.Contains("HubTex returned exitcode 1", output);
            Assert.Contains("Error converting LOM", output);
        }
    }
}
