/*
 * Runs the built export programs as child processes against a temp tools root. MakeRoot writes a
 * tools config and a pipeline config whose $OUT alias points into the root. It also writes an
 * empty source scene and symlinks the root's bin to the repository's bin. One test asks the config
 * runner only for the DCC commands of a settings file that excludes the Lights group. The other
 * runs the exporter for the Meshes group and checks the files its steps create and the echo step's
 * warning in its log. It then checks exit code 1 with an error for an unknown pipeline.
 */
using System.Diagnostics;
using System.IO;
using Home.Core;
using Xunit;

namespace ExportConfigRunner.Tests
{
    // One class, so the programs, which all host the "HomePipeline" services, never run at once.
    public class ExportTests
    {
        /// <summary>
        /// A format string: MakeRoot fills {0} with the root, so $OUT becomes &lt;root&gt;/out, and
        /// there are no other braces for string.Format to trip on. Steps with no group, Save and
        /// Record, run whichever group is chosen.
        /// </summary>
        private const string Pipeline =
            "<PipelineSetClass><AliasSet><Alias key=\"$OUT\" value=\"{0}/out\" /></AliasSet>" +
            "<DccCommandSet><DccCommand id=\"Save\"><DccChoice dcc=\"maya\"><Command>file -save</Command></DccChoice></DccCommand>" +
            "<DccCommand id=\"Meshes\"><DccChoice dcc=\"maya\"><Command>HomeExportMeshes \"$IN_REL_DIR/$IN_FILE\" $QUALITY</Command></DccChoice></DccCommand>" +
            "<DccCommand id=\"Lights\"><DccChoice dcc=\"maya\"><Command>HomeExportLights</Command></DccChoice></DccCommand></DccCommandSet>" +
            "<ProcessSet><Process id=\"Echo\"><ProcessType>Run</ProcessType><Command>/bin/echo</Command><Arguments><Arg>Warning: seams open</Arg></Arguments></Process>" +
            "<Process id=\"Record\"><ProcessType>CreateFile</ProcessType><Command>$OUT/record.txt</Command><Arguments><Arg>$ITEM</Arg></Arguments></Process>" +
            "<Process id=\"Lights\"><ProcessType>CreateFile</ProcessType><Command>$OUT/lights.txt</Command></Process></ProcessSet>" +
            "<PipelineSet><Pipeline name=\"Scene\"><DccCommands><DccCommand id=\"Save\" /><DccCommand id=\"Meshes\" group=\"Meshes\" /><DccCommand id=\"Lights\" group=\"Lights\" /></DccCommands>" +
            "<ProcessSet><Process id=\"Echo\" group=\"Meshes\" /><Process id=\"Record\" /><Process id=\"Lights\" group=\"Lights\" /></ProcessSet></Pipeline></PipelineSet></PipelineSetClass>";

        // A tools root under temp: made config files, a made scene and bin linked to the built bin.
        private static string MakeRoot()
        {
            // The primer is process-wide, so it is initialised only if another test has not
            // already done so.
            if (!Home.Core.FileUtils.Primer.IsInitialised)
            {
                Home.Core.FileUtils.Primer.Initialise();
            }
            // Read from the repository's tools root before any temp root is in use.
            string bin = Path.Combine(PathUtils.GetToolsRoot(), "bin");
            // A fixed folder that is reused across runs; its directories are made only when it is
            // first created.
            string root = Path.Combine(Path.GetTempPath(), "exporttests");
            if (!Directory.Exists(root))
            {
                Directory.CreateDirectory(Path.Combine(root, "config"));
                Directory.CreateDirectory(Path.Combine(root, "project/artsource/props"));
            }
            // Linked again on each run, so a root left by another checkout runs this one's bin.
            Process.Start("ln", "-sfn " + bin + " " + Path.Combine(root, "bin")).WaitForExit();
            File.WriteAllText(Path.Combine(root, "config/HomeToolsConfig.xml"), "<HomeToolsConfig><ProjectRoots><Path>[LANVALIORoot]/project</Path></ProjectRoots></HomeToolsConfig>");
            File.WriteAllText(Path.Combine(root, "config/HomePipeline.xml"), string.Format(Pipeline, root));
            // An empty scene whose path, relative to artsource and without its extension, becomes
            // "props/chair" in the printed commands.
            File.WriteAllText(Path.Combine(root, "project/artsource/props/chair.ma"), "");
            // The CreateFile steps write record.txt and lights.txt here.
            Directory.CreateDirectory(Path.Combine(root, "out"));
            return root;
        }

        private static int Run(string root, string exe, string args, out string stdout, out string stderr)
        {
            Process p = new Process();
            p.StartInfo.FileName = Path.Combine(root, "bin", exe);
            p.StartInfo.Arguments = args;
            // The tools root is found from the working directory; the file steps find bin/cmd on PATH.
            p.StartInfo.WorkingDirectory = root;
            // Unix PATH syntax with ":" as separator, with the root's bin placed ahead of the
            // inherited entries.
            p.StartInfo.EnvironmentVariables["PATH"] = Path.Combine(root, "bin") + ":" + p.StartInfo.EnvironmentVariables["PATH"];
            p.StartInfo.UseShellExecute = false;
            p.StartInfo.RedirectStandardOutput = true;
            p.StartInfo.RedirectStandardError = true;
            p.Start();
            stdout = p.StandardOutput.ReadToEnd();
            stderr = p.StandardError.ReadToEnd();
            p.WaitForExit();
            return p.ExitCode;
        }

        [Fact]
        public void RunnerPrintsTheDccCommandsOfTheTickedGroups()
        {
            string root = MakeRoot();
            string config = Path.Combine(root, "chair.export.xml");
            // currentSettings 0 selects the single "Full" settings, which exclude Lights and set
            // $QUALITY to high.
            File.WriteAllText(config, "<ExportSettingsSet pipelineId=\"Scene\" currentSettings=\"0\"><ExportSettings><Name>Full</Name>" +
                "<ExcludeGroups><string>Lights</string></ExcludeGroups><Aliases><Alias key=\"$QUALITY\" value=\"high\" /></Aliases></ExportSettings></ExportSettingsSet>");
            string stdout, stderr;
            int exit = Run(root, "ExportConfigRunner.exe", "-exportconfigfile " + config + " -dcc maya -justGetDccCommands 1 -dccFile " + Path.Combine(root, "project/artsource/props/chair.ma"), out stdout, out stderr);
            Assert.Equal(0, exit);
            // Save's command, then Meshes with $IN_REL_DIR/$IN_FILE filled as props/chair and
            // $QUALITY as high; Lights is left out. The lines are joined by "\r\n" with no
            // trailing newline.
            Assert.Equal("file -save\r\nHomeExportMeshes \"props/chair\" high", stdout);
        }

        [Fact]
        public void ExporterRunsTheGroupsStepsAndLogsTheirOutput()
        {
            string root = MakeRoot();
            string log = Path.Combine(root, "log.xml");
            // Removed first so the False assertion below reflects this run only.
            File.Delete(Path.Combine(root, "out/lights.txt"));
            string stdout, stderr;
            // "$ITEM=chair" on the command line supplies the alias that Record writes into
            // record.txt.
            Assert.Equal(0, Run(root, "HomeExporter.exe", "-pipelinename Scene -group Meshes $ITEM=chair -log " + log, out stdout, out stderr));
            // TrimEnd allows for a trailing newline after the value.
            Assert.Equal("chair", File.ReadAllText(Path.Combine(root, "out/record.txt")).TrimEnd());
            Assert.False(File.Exists(Path.Combine(root, "out/lights.txt")));
            Assert.Contains("<Type>Warning</Type>", File.ReadAllText(log));
            Assert.Contains("<Message>Warning: seams open</Message>", File.ReadAllText(log));

            // "Nope" is not among the pipeline names in the config.
            Assert.Equal(1, Run(root, "HomeExporter.exe", "-pipelinename Nope -log " + log, out stdout, out stderr));
            Assert.Equal("Pipeline 'Nope' was not found", stderr.Trim());
        }
    }
}
