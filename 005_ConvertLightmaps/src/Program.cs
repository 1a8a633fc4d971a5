/*
 * Entry point of the lightmap converter. Main runs four stages in order: parse the command line,
 * copy the values into a HubTexStartInfo, read the response file into tasks, and run HubTex once
 * per task. A failing stage logs a message and makes Main return 1; Main returns 0 only when all
 * four succeed.
 */
using Home.Core;
using Home.Core.Args;
using Home.Core.FileUtils;
using System;
using System.Collections.Generic;
using System.IO;

namespace ConvertLightmaps
{
    class Program
    {
        static int Main(string[] args)
        {
            Config.SetInvariantCulture();
            Home.Core.FileUtils.Primer.Initialise();

            var argParser = ParseArgs(args);
            if (argParser == null)
            {
                // The raw arguments are joined with no separator, so "-r" and "jobs.xml" are
                // logged as "-rjobs.xml".
                Logger.Log(string.Format("Error parsing arguments: {0}", string.Join("", args)));
                return 1;
            }

            HubTexStartInfo hubTexStartInfo;
            try
            {
                // The casts in GetStartInfoFromArgs throw if a stored value has another type; this
                // catch turns that into exit code 1.
                hubTexStartInfo = GetStartInfoFromArgs(ref argParser);
            }
            catch (Exception exception)
            {
                Logger.Log(string.Format("Error getting StartInfo from arguments: {0}", exception.ToString()));
                return 1;
            }

            List<ConvertMeshTask> convertMeshTasks;
            try
            {
                var parser = new NovaOutputMapParser() as IResponseFileParser;
                // Only responseFile is read here; every other argument travels through
                // hubTexStartInfo.
                var responseFile = argParser.GetArgument("responseFile").Value as string;
                convertMeshTasks = parser.GetTasks(responseFile);
            }
            catch (Exception exception)
            {
                Logger.Log(string.Format("Error getting tasks from response file: {0}", exception.ToString()));
                return 1;
            }

            if (!RunTasks(convertMeshTasks, hubTexStartInfo))
            {
                Logger.Log(string.Format("Error running tasks"));
                return 1;
            }

            return 0;
        }

        private static ArgParser ParseArgs(string[] args)
        {
            ArgParser argParser = ArgParser.Instance;
            // The first seven descriptors pass true as the fourth parameter and an empty-string
            // default. The last four pass false, with defaults equal to HubTexStartInfo's field
            // defaults (true, 100, -1, false).
            argParser.AddArgument(new ArgDescriptor("responseFile", "r", typeof(string), true, "", "File containing list of lightmap jobs"));
            argParser.AddArgument(new ArgDescriptor("folder", "f", typeof(string), true, "", "Relative Path to the scene"));
            argParser.AddArgument(new ArgDescriptor("name", "n", typeof(string), true, "", "Name of the scene"));
            argParser.AddArgument(new ArgDescriptor("brightness", "b", typeof(float), true, "", "HubTex brightness"));
            argParser.AddArgument(new ArgDescriptor("contrast", "c", typeof(float), true, "", "HubTex contrast"));
            argParser.AddArgument(new ArgDescriptor("gamma", "g", typeof(float), true, "", "HubTex gamma"));
            argParser.AddArgument(new ArgDescriptor("testDate", "td", typeof(bool), false, true, "testDate"));
            argParser.AddArgument(new ArgDescriptor("texelsize", "t", typeof(float), true, "", "texelsize"));
            argParser.AddArgument(new ArgDescriptor("crunchQualityLevel", "cql", typeof(int), false, 100, "crunchQualityLevel"));
            argParser.AddArgument(new ArgDescriptor("crunchTexelsizeLimit", "ctl", typeof(float), false, -1f, "crunchTexelsizeLimit"));
            argParser.AddArgument(new ArgDescriptor("crunchDebug", "cd", typeof(bool), false, false, "crunchDebug"));

            try
            {
                argParser.Run(args);
                return argParser;
            }
            catch (ArgParserException argParserException)
            {
                Logger.Log(argParserException.Message + "\n\nUsage:\n\t" + string.Join("\n\t", argParser.GetUsage()));
                return null;
            }
        }

        /// <summary>
        /// Copies each parsed value into a new HubTexStartInfo; sceneName and sceneFolder use "as",
        /// so a non-string gives null instead of throwing.
        /// </summary>
        private static HubTexStartInfo GetStartInfoFromArgs(ref ArgParser argParser)
        {
            var info = new HubTexStartInfo();
            info.sceneName = argParser.GetArgument("name").Value as string;
            info.sceneFolder = argParser.GetArgument("folder").Value as string;
            info.brightness = (float)argParser.GetArgument("brightness").Value;
            info.contrast = (float)argParser.GetArgument("contrast").Value;
            info.gamma = (float)argParser.GetArgument("gamma").Value;
            info.testDate = (bool)argParser.GetArgument("testDate").Value;
            info.texelsize = (float)argParser.GetArgument("texelsize").Value;
            info.crunchQualityLevel = (int)argParser.GetArgument("crunchQualityLevel").Value;
            info.crunchTexelsizeLimit = (float)argParser.GetArgument("crunchTexelsizeLimit").Value;
            info.crunchDebug = (bool)argParser.GetArgument("crunchDebug").Value;
            return info;
        }

        /// <summary>
        /// Runs the tasks in list order against one shared HubTexStartInfo, overwriting only the
        /// per-task fields each time, and stops at the first failed conversion, so later tasks
        /// never run. An empty list returns true, so Main exits 0 with nothing converted.
        /// </summary>
        private static bool RunTasks(List<ConvertMeshTask> tasks, HubTexStartInfo hubTexStartInfo)
        {
            foreach (var task in tasks)
            {
                hubTexStartInfo.lightmapFormat = task.LightmapType;
                hubTexStartInfo.bakeMap = task.BakeMap;
                hubTexStartInfo.occlusionMap = task.OcclusionMap;
                hubTexStartInfo.rnmMap = task.RnmMap;

                if (!HubTexRunner.Run(hubTexStartInfo))
                {
                    Logger.Log(string.Format("Error converting {0}", hubTexStartInfo.lightmapFormat));
                    return false;
                }
            }

            return true;
        }
    }
}
