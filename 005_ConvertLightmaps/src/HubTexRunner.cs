/*
 * Converts one lightmap by launching the HubTex tool as a child process. GetCommandline turns a
 * HubTexStartInfo into paths and flags: the source is read from the scene's Intermediate lightmap
 * folder and a .dds is written to the matching Build folder, with extra flags chosen by lightmap
 * type. Run starts the process hidden, logs the command and its captured output, and reports
 * success only for exit code zero.
 */
using Home.Core;
using System.Diagnostics;
using System.IO;

#pragma warning disable 0162
namespace ConvertLightmaps
{
    class HubTexRunner
    {
        public static bool Run(HubTexStartInfo hubTexStartInfo)
        {
            var commandline = GetCommandline(hubTexStartInfo);

            var process = new System.Diagnostics.Process();
            process.StartInfo.FileName = commandline.Filename;
            process.StartInfo.Arguments = commandline.Arguments;
            process.StartInfo.CreateNoWindow = true;
            process.StartInfo.RedirectStandardOutput = true;
            process.StartInfo.UseShellExecute = false;

            Logger.Log(commandline.FullCommandline);

            process.Start();
            // Reading all of standard output before WaitForExit keeps the child from blocking on a
            // full output pipe while the parent waits for it.
            string output = process.StandardOutput.ReadToEnd();
            process.WaitForExit();

            Logger.Log(output);

            if (process.ExitCode == 0)
            {
                return true;
            }

            Logger.Log("HubTex returned exitcode " + process.ExitCode);
            return false;
        }

        public static Commandline GetCommandline(HubTexStartInfo info)
        {
            string root = Home.Core.PathUtils.GetProjectRoot();
            string intermediatePath = string.Format("{0}/Intermediate/{1}/{2}_lightmaps/", root, info.sceneFolder, info.sceneName);
            string buildPath = string.Format("{0}/Build/{1}/{2}_lightmaps/", root, info.sceneFolder, info.sceneName);
            string mapname = "";

            // Regular and LOM convert the bake map; the three RNM kinds convert the rnm map.
            switch (info.lightmapFormat)
            {
                case LightmapType.Regular:
                case LightmapType.LOM:
                    mapname = info.bakeMap;
                    break;
                case LightmapType.RNM0:
                case LightmapType.RNM1:
                case LightmapType.RNM2:
                    mapname = info.rnmMap;
                    break;
            }

            // GetFileNameWithoutExtension also drops any folder, so a mapname of
            // "sub/room_bake.exr" is read from the Intermediate folder's sub/room_bake.exr but
            // written as room_bake.dds. The trailing slash on each folder plus the "{0}/{1}" join
            // makes a double slash that AddPathArgument collapses.
            string texname = Path.GetFileNameWithoutExtension(mapname) + ".dds";
            string inputFilename = string.Format("{0}/{1}", intermediatePath, mapname);
            string outputFilename = string.Format("{0}/{1}", buildPath, texname);

            var commandline = new Commandline();
            commandline.Filename = PathUtils.GetToolsRoot() + "/bin/HubTex.exe";
            commandline.AddPathArgument("i", inputFilename);
            commandline.AddPathArgument("o", outputFilename);
            commandline.AddArgument("brightness", info.brightness);
            commandline.AddArgument("contrast", info.contrast);
            commandline.AddArgument("gamma", info.gamma);
            commandline.AddStringArgument("testDate", info.testDate ? "on" : "off");
            commandline.AppendArgument(HubTexStartInfo.constantFlags);
            // Crunch is on only when texelsize is below the limit; with the default limit of -1 it
            // stays off for any texel size of -1 or more.
            commandline.AddStringArgument("crunchEnable", info.texelsize < info.crunchTexelsizeLimit ? "on" : "off");
            commandline.AddArgument("crunchQualityLevel", info.crunchQualityLevel);
            commandline.AddStringArgument("crunchDebug", info.crunchDebug ? "on" : "off");

            switch (info.lightmapFormat)
            {
                case LightmapType.Regular:
                case LightmapType.RNM0:
                case LightmapType.RNM1:
                case LightmapType.RNM2:
                    commandline.AddStringArgument("hdrFormat", "RGBL");
                    break;
                case LightmapType.LOM:
                    commandline.AddStringArgument("hdrFormat", "clampedRGB");
                    break;
            }

            // LOM adds the occlusion map, taken from the same Intermediate folder, as the
            // alphaFilename input.
            switch (info.lightmapFormat)
            {
                case LightmapType.LOM:
                    string occlusionPath = string.Format("{0}/{1}", intermediatePath, info.occlusionMap);
                    commandline.AddPathArgument("alphaFilename", occlusionPath);
                    break;
            }

            // There is one fill data file per scene: RNM0 passes it as fillOut and RNM1 and RNM2
            // as fillIn. The parser emits RNM0 first, and RunTasks keeps list order.
            string fillDataInputFilename = string.Format("{0}/Intermediate/{1}/{2}.filldata", root, info.sceneFolder, info.sceneName);
            switch (info.lightmapFormat)
            {
                case LightmapType.RNM0:
                    commandline.AddPathArgument("fillOut", fillDataInputFilename);
                    break;
                case LightmapType.RNM1:
                case LightmapType.RNM2:
                    commandline.AddPathArgument("fillIn", fillDataInputFilename);
                    break;
            }

            return commandline;
        }
    }
}
#pragma warning restore 0162
