/*
 * Program entry point: prepares culture, window styles and logging, then reads the command line
 * and hands off to Launch. It needs at least one argument, and from the arguments it takes a
 * launcher id, a space-separated list of extra setups, "name=value;..." aliases and a popups flag.
 * When popups are on and the stored setting allows it, a diagnostics form checks for missing
 * components and the user may cancel. The launcher config is read from a fixed path under the
 * tools root, and RunLaunch's result becomes the process exit code, with 1 for the early exits.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using System.Xml.Serialization;
using System.IO;
using System.Text;
using Home.Core;
using Home.Core.Args;
using Home.Core.Logging;
using Microsoft.Win32;

namespace Launcher
{
    class Program
    {
        /// <summary>
        /// Parse and Launch log through this property without a null check, so Main assigns it
        /// before either of them is used.
        /// </summary>
        static log4net.ILog gs_launcherLogger;
        public static log4net.ILog LauncherLogger
        {
            get
            {
                return gs_launcherLogger;
            }

            set
            {
                gs_launcherLogger = value;
            }
        }

        static int Main(string[] args)
        {
            Home.Core.Config.SetInvariantCulture();
            Home.Core.FileUtils.Primer.Initialise();

            // Enable visual styles, this sets windows forms, such as SHBrowseForFolder() to visual style.
            Application.EnableVisualStyles();
            Application.SetCompatibleTextRenderingDefault(false);

            // Set log4net to configured state.
            Home.Core.Logging.Helpers.Initialize();

            // Create the logger.
            LauncherLogger = log4net.LogManager.GetLogger("LauncherLogger");

            // Add a file appender to the logger.
            string toolsBinDir = Path.Combine(PathUtils.GetToolsRoot(), "bin");
            string logPath = Path.Combine(toolsBinDir, "Launcher.log");
            // The log file sits in the "bin" folder under the tools root, named "Launcher.log".
            Helpers.AddFileAppender(LauncherLogger, logPath, false);
            LauncherLogger.InfoFormat("Launcher started on: {0}", DateTime.Now);

            // Checked before any arguments are registered or parsed, so an empty command line
            // shows the message and exits with 1.
            if (args.Length == 0)
            {
                string data = "No launcher ID specified";
                MessageBox.Show(data, "Error", MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
                LauncherLogger.Fatal(data);
                return 1;
            }

            // Register and parse the command line arguments.
            ArgDescriptor id = new ArgDescriptor("launcherid", "l", typeof(string), false, "",
                    "The configuration");
            ArgParser.Instance.AddArgument(id);

            ArgDescriptor setups = new ArgDescriptor("setups", "s", typeof(string), false, "",
                    "The setups");
            ArgParser.Instance.AddArgument(setups);

            ArgDescriptor aliases = new ArgDescriptor("aliases", "a", typeof(string), false, "",
                    "The aliases");
            ArgParser.Instance.AddArgument(aliases);

            ArgDescriptor popups = new ArgDescriptor("popups", "p", typeof(bool), false, true,
    "Popups");
            ArgParser.Instance.AddArgument(popups);

            ArgParser.Instance.Run(args);

            string launcherId = ArgParser.Instance.GetArgument("launcherid").Value as string;

            string userSetups = ArgParser.Instance.GetArgument("setups").Value as string;
            // A setups value of "A  B" becomes ["A", "B"]; an empty value gives an empty array, so
            // only the preset's setups run.
            string[] userSetupsArray = userSetups.Split(" ".ToCharArray(), StringSplitOptions.RemoveEmptyEntries);

            string userAliases = ArgParser.Instance.GetArgument("aliases").Value as string;
            // Unboxing cast, so the stored value must be a bool.
            bool popupsEnabled = (bool)ArgParser.Instance.GetArgument("popups").Value;

            // Aliases become extra macros in RunLaunch, which throws if one repeats a built-in
            // macro name.
            Dictionary<string, string> userAliasesDict = StringToDict(userAliases);

            // A first start, with no stored setting, runs the check too.
            bool showDiagnostics = SimpleSettings.GetSetting<string>("SHOULD_SHOW_DIAGNOSTICS") != bool.FalseString;
            // The diagnostics check runs only when popups are enabled and the setting is true.
            if (popupsEnabled && showDiagnostics)
            {
                LanvalioDiagnosticsDialog.DiagnosticsFormDialog diagnosticsForm = new LanvalioDiagnosticsDialog.DiagnosticsFormDialog();
                diagnosticsForm.Setup(LanvalioDiagnosticsDialog.Apps.LauncherIdStringToApp(launcherId));
                List<string> missingComponentNames = diagnosticsForm.GetMissingComponentNames();
                // The form is shown only when something is missing; when nothing is, startup
                // continues without any dialog.
                if (missingComponentNames.Count > 0)
                {
                    // Blocks until the diagnostics form is closed, and only then asks whether to
                    // continue.
                    Application.Run(diagnosticsForm);
                    StringBuilder customMesageBuilder = new StringBuilder();
                    customMesageBuilder.AppendLine("The following component(s) are missing:");
                    foreach (string missingComponentName in missingComponentNames)
                    {
                        customMesageBuilder.AppendLine(" - " + missingComponentName);
                    }
                    customMesageBuilder.AppendLine("\nContinue?");
                    if (DialogResult.No == MessageBox.Show(customMesageBuilder.ToString(), "Home Tools", MessageBoxButtons.YesNo, MessageBoxIcon.Warning))
                    {
                        // Choosing No exits before the config is loaded or any task runs.
                        return 1;
                    }
                }
            }

            string path = Path.Combine(Home.Core.PathUtils.GetToolsRoot(), "config\\LauncherConfig.xml");
            LauncherLogger.InfoFormat("Expecting launcher config at: {0}", path);
            Launch launch = new Launch(path);
            // The result of the first failing setup or launched program, or 0, becomes the
            // launcher's exit code.
            return launch.RunLaunch(launcherId, userSetupsArray, userAliasesDict);
        }

        // Turns "name=value;name2=value2" into a map of "$(name)" -> "value" aliases.
        private static Dictionary<string, string> StringToDict(string aliasesString)
        {
            Dictionary<string, string> result = new Dictionary<string, string>();

            // "root=C:\x;v=2" splits into two pairs and yields "$(root)" -> "C:\x" and "$(v)" ->
            // "2"; an empty string gives one empty piece, which is skipped.
            string[] pairs = aliasesString.Split(";".ToCharArray());
            foreach (string pair in pairs)
            {
                string[] pairArray = pair.Split("=".ToCharArray());

                // Pieces without "=" are skipped; for "a=b=c" only "b" is kept as the value and
                // the rest is dropped.
                if (pairArray.Length >= 2)
                {
                    // Names and values are not trimmed, and a repeated name such as "a=1;a=2"
                    // makes Add throw ArgumentException.
                    result.Add("$(" + pairArray[0] + ")", pairArray[1]);
                }
            }

            return result;
        }
    }
}
