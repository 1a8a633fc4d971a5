/*
 * Validates a scene (.scene/.scproj) or object (.oxml) file and then builds a package from it.
 * Main removes the internal-mode switch, registers arguments and options, and takes the project
 * root and build folder from the first "/build/" segment of the input path. It then sets up
 * schemas and the object manager, runs validation unless -U is given, and calls CreatePackage.
 * Validation logs the plugin framework's messages by level, and packaging builds a Packager
 * through Factory whose progress events go to the shared logger. The static m_error flag, set by
 * the packager's error callback, makes reported errors give exit code 1 even when Create doesn't
 * throw.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using log4net;
using Home.Assets.Packaging;
using static Home.Assets.Packaging.Events;
using Home.Core;
using Home.Core.CommandLine;
using Home.Core.Logging;
using Home.Object;
using Home.Plugin;
using Home.Validation.Object;
using Home.Validation.Scene;
using Pridaren.Dom;
using Belravel.Atf;

namespace ap
{
    /// <summary>
    /// State passes between Main, the validation helpers and CreatePackage through the static
    /// fields at the end of the class, so those methods expect Main's setup to have run first.
    /// </summary>
    class Program
    {
        /// <summary>
        /// Console logger shared by every method; it is null until InitialiseLogging runs, so
        /// nothing may log before that call in Main, including the catch around clf.Run.
        /// </summary>
        private static ILog m_log;

        /// <summary>
        /// Program entry point.
        /// </summary>
        /// <param name="args">Command line arguments.</param>
        /// <returns>Application exit code.</returns>
        static int Main(string[] args)
        {
            // Resets the error flag so each run of Main starts clean; PackagerErrorProgress is the
            // only place that sets it.
            m_error = false;

            List<string> argz = new List<string>();
            // --forceInternalMode is consumed here and left out of the list, so the command line
            // parser never sees it; it unlocks -U and -I the same way the internal profile does.
            bool forceInternal = false;
            if (args != null)
            {
                foreach (string s in args)
                {
                    if (s == "--forceInternalMode")
                    {
                        forceInternal = true;
                    }
                    else
                    {
                        argz.Add(s);
                    }
                }
            }
            // The later clf.Run works on this filtered copy; a null args array becomes an empty
            // one here.
            args = argz.ToArray();

            // Initialise node names.
            Home.Core.FileUtils.Primer.Initialise();

            // Initialise persisters.
            DomPersister.RegisterPersister(new ObjectFilePersister("oxml"));

            // Initialise log files.
            InitialiseLogging();

            string name = Assembly.GetExecutingAssembly().GetName().Name;
            string description = "Validate and create packages from Scenes or Objects";
            Version version = Assembly.GetExecutingAssembly().GetName().Version;
            // The executable's path; its directory is the base against which relative input and
            // output paths are resolved below.
            string programLocation = Assembly.GetExecutingAssembly().Location;

            // Create command line framework and run.
            CommandLineFramework clf = new CommandLineFramework(name, description, version);

            // Arguments are positional: Main reads index 0 as the input file and index 1 as the
            // output directory.
            clf.Arguments.Register(0, "INPUT_FILE", ".scene file or editor.oxml file to create package from", new FilepathValidation());
            clf.Arguments.Register(1, "OUTPUT_DIRECTORY", "Directory to copy output package to.", new FilepathValidation(true));
            // Only INPUT_FILE is required; Main treats a null second argument as a request to use
            // the Packages folder under the build folder.
            clf.Arguments.RegisterMinimumCount(1);

            // The -U and -I options are registered only in internal mode. In any other profile
            // they are refused after parsing, so validation always runs and intermediate files are
            // required.
            bool internalMode = (Config.Instance.Profile == Config.ProfileType.internalMode) || forceInternal;
            if (internalMode)
            {
                // Skip validations register.
                clf.Options.Register(new Option("U", "unvalidated", "Run without validations", false, true));

                //Do not require intermediate files in the package.
                clf.Options.Register(new Option("I", "ignore-intermediate", "Do not require intermediate files for package", false, true));
            }

            // Don't clean up the Archive directory, so the user can examine the results
            clf.Options.Register(new Option("D", "dirty", "Don't clean up the Archive directory that is used while creating the package", false, true));

            // Pick scene validation.
            clf.Options.Register(new Option("t", "scene-type", "Set the type of scene validations to run: 'public', 'personal', 'club', 'game16', 'game32', 'game60', 'video', 'publicNoVideo', 'personalVideo', 'personalNoVideo', 'arcadeSpace'. Defaults to 'public'", true, false, new EnumValidation(typeof(SceneTypeOptions))));

            // Compile/trim lua scripts.
            clf.Options.Register(new Option("C", "force-compile-lua-scripts", "Force all lua scripts to be compiled", false, false));
            // -C and -S are plain flags read in CreatePackage; stripDebug reaches the packager
            // only through the overload used when -C is also given.
            clf.Options.Register(new Option("S", "strip-debug-info", "Strip debug info from compiled lua scripts", false, false));

            try
            {
                // Run parses args against the registered arguments and options; any exception it
                // throws ends the program in the catch below.
                clf.Run(args);
            }
            catch (Exception e)
            {
                // A failure while -h is present is treated as a help request and exits 0; any
                // other failure is logged and exits 1.
                if (clf.Options.OptionProvided("h"))
                {
                    return 0;
                }

                m_log.Error(e.Message);
                return 1;
            }

            // The framework takes an unregistered dash option as a custom one, so "-U x" would
            // otherwise count as provided.
            if (!internalMode && (clf.Options.OptionProvided("U") || clf.Options.OptionProvided("I")))
            {
                m_log.Error("Options -U and -I are only available in the internal profile");
                return 1;
            }

            string input = clf.Arguments[0];
            // Path.Combine returns the second path unchanged when it is rooted, so absolute inputs
            // pass through while relative ones resolve against the executable's folder rather than
            // the current directory.
            input = Path.Combine(Path.GetDirectoryName(programLocation), input);
            // We need to simplify the path here. It contains a .. for ap
            input = PathUtils.SimplifyPath(input);

            string projectRoot;
            string build;
            try
            {
                // Both helpers look for the first "/build/" in the simplified path and throw
                // InvalidDataException when it is absent, which is turned into exit code 1 here.
                projectRoot = GetProjectRoot(input);
                build = GetBuildFolder(input);
            }
            catch (InvalidDataException ide)
            {
                m_log.Error(ide.Message);
                return 1;
            }

            // Resolved the same way as the input: a relative output path is taken from the
            // executable's folder.
            m_outputDirectory = clf.Arguments[1];
            if (m_outputDirectory != null)
            {
                m_outputDirectory = Path.Combine(Path.GetDirectoryName(programLocation), m_outputDirectory);
                m_outputDirectory = PathUtils.SimplifyPath(m_outputDirectory);
            }
            else
            {
                m_outputDirectory = Path.Combine(build, "Packages");
            }

            // Set before ObjectManager.Create and validation so that anything reading the project
            // path from Config sees this input's project.
            Config.Instance.ProjectPath = projectRoot;

            string objectsDir = Path.Combine(build, "objects");

            // The working folder the packager builds in sits beside the input file; -D keeps it
            // afterwards.
            string archive = Path.Combine(Path.GetDirectoryName(input), "Archive\\");

            // The input must lie inside the build folder derived above before any schema or object
            // setup happens.
            if (!PathUtils.IsPathInFolder(input, build))
            {
                m_log.Error(String.Format("Input file {0} not under build directory {1}", input, build));
                return 1;
            }

            // Set up the dom resolver so the object manager can find the schemas
            string schemaDir = Path.Combine(PathUtils.GetToolsRoot(), "schema");
            // Checked up front because both the schema resolver and ObjectManager.Create below
            // depend on this folder.
            if (!Directory.Exists(schemaDir))
            {
                m_log.Error(String.Format("Schema directory {0} doesn't exist", schemaDir));
                return 1;
            }
            DomSchemaRegistry.SchemaResolver = new FileStreamResolver(schemaDir);

            // The object manager is created for the build's objects folder before validation and
            // packaging run.
            ObjectManager.Create(objectsDir, projectRoot, schemaDir, false);

            // Validate everything.
            int retVal = 0;
            // -U can only be present in internal mode, because other profiles were refused after
            // parsing; without it, a validation failure returns before packaging starts.
            if (!clf.Options.OptionProvided("U"))
            {
                retVal = ValidateInput(clf, input, build);

                if (retVal != 0)
                {
                    return retVal;
                }
            }

            // Create the package.
            retVal = CreatePackage(clf, input, build, archive);
            return retVal;
        }

        /// <summary>
        /// Initialise application logging.
        /// </summary>
        private static void InitialiseLogging()
        {
            // Initialise log file.
            m_log = Helpers.CreateConsoleLogger("ap.logger");
        }

        /// <summary>
        /// A new progress message has been reported by the Packager.
        /// </summary>
        /// <param name="msg">Message.</param>
        private static void PackagerInfoProgress(string msg)
        {
            m_log.Info(msg);
        }

        /// <summary>
        /// An error message has been reported by the Packager.
        /// </summary>
        /// <param name="msg">Message.</param>
        private static void PackagerErrorProgress(string msg)
        {
            m_log.Error(msg);
            // Recorded so that CreatePackage returns 1 after Create finishes, even when the
            // packager reports errors without throwing.
            m_error = true;
        }

        /// <summary>
        /// Validate the input file.
        /// </summary>
        /// <param name="clf">Command Line Framework object.</param>
        /// <param name="input">Input scene path filename.</param>
        /// <returns>Validation result success.</returns>
        private static int ValidateInput(CommandLineFramework clf, String input, String build)
        {
            // The extension match is case-sensitive string equality, so "a.OXML" or "a.Scene" fall
            // to the unrecognised branch and exit 1.
            if (Path.GetExtension(input) == ".oxml")
            {
                return ValidateObject(clf, input, build);
            }
            else if (Path.GetExtension(input) == ".scene" || Path.GetExtension(input) == ".scproj")
            {
                return ValidateScene(clf, input, build);
            }
            else
            {
                m_log.Error(String.Format(String.Format("File extension not recognised: {0}", input)));
                return 1;
            }
        }

        /// <summary>
        /// Validate the input file.
        /// </summary>
        /// <param name="clf">Command Line Framework object.</param>
        /// <param name="input">Input object filename.</param>
        /// <returns>Validation result success.</returns>
        private static int ValidateObject(CommandLineFramework clf, string input, string build)
        {
            // The input's folder is the plugin framework's root and also where the validation log
            // is written.
            string cwd = Path.GetDirectoryName(input);

            // Validate object.
            ObjectValidator validator = new ObjectValidator();
            PluginConfiguration config = new PluginConfiguration();
            // The validator is registered with its own component keys and the build folder.
            config.Add(validator, validator.ComponentKeys, build);
            // The object framework is rooted at the input's folder, while ValidateScene roots its
            // framework at the scene file itself.
            PluginFramework framework = new PluginFramework(cwd, config);
            framework.EnableLogging = true;
            framework.LogFile = Path.Combine(cwd, m_validationFilename);
            PluginResultsSet results = framework.ProcessPlugins();

            // Display results.
            foreach (PluginResult result in results.Results)
            {
                foreach (PluginMessage msg in result.All)
                {
                    switch (msg.Level)
                    {
                        case PluginResult.PluginLevel.Fatal:
                            m_log.Fatal(msg.Message);
                            break;
                        case PluginResult.PluginLevel.Error:
                            m_log.Error(msg.Message);
                            break;
                        case PluginResult.PluginLevel.Warning:
                            m_log.Warn(msg.Message);
                            break;
                        case PluginResult.PluginLevel.Info:
                            m_log.Info(msg.Message);
                            break;
                        default:
                            // An unmapped level ends the run with an exception instead of being
                            // dropped; Main calls validation outside any try block.
                            throw new InvalidOperationException(
                                String.Format("Unknown logging level {0}", msg.Level.ToString()));
                    }
                }

                // Returns at the first result holding a fatal or an error, so messages from later
                // results are never logged.
                if ((result.Fatals.Count > 0) || (result.Errors.Count > 0))
                {
                    return 1;
                }
            }
            return 0;
        }

        /// <summary>
        /// Validate the input file.
        /// </summary>
        /// <param name="clf">Command Line Framework object.</param>
        /// <param name="input">Input scene filename.</param>
        /// <returns>Validation result success.</returns>
        private static int ValidateScene(CommandLineFramework clf, String input, string build)
        {
            string cwd = Path.GetDirectoryName(input);

            // Reads -t, so scene validation and scene packaging use the same scene type, while
            // object validation ignores it.
            SceneType sceneType = GetClientSceneType(clf);

            // Validate scene.
            SceneValidator validator = new SceneValidator();
            // The set of validation plugins depends on the scene type; "ap" and the build folder
            // are passed through to that configuration.
            PluginConfiguration config = SceneTypePluginConfigs.GetConfigForSceneType(sceneType,validator, "ap", build);
            PluginFramework framework = new PluginFramework(input, config);
            framework.EnableLogging = true;
            framework.LogFile = Path.Combine(cwd, m_validationFilename);
            PluginResultsSet results = framework.ProcessPlugins();

            return OutputValidationResults( results );
        }

        /// <summary>
        /// Logs each result's messages by level and returns 1 as soon as a result holds a fatal or
        /// an error, otherwise 0. For example, with results [warnings only, one error, anything],
        /// the first two are logged and the method returns 1.
        /// </summary>
        private static int OutputValidationResults(PluginResultsSet results)
        {
            // Display results.
            foreach (PluginResult result in results.Results)
            {
                foreach (PluginMessage msg in result.All)
                {
                    switch (msg.Level)
                    {
                        case PluginResult.PluginLevel.Fatal:
                            m_log.Fatal(msg.Message);
                            break;
                        case PluginResult.PluginLevel.Error:
                            m_log.Error(msg.Message);
                            break;
                        case PluginResult.PluginLevel.Warning:
                            m_log.Warn(msg.Message);
                            break;
                        case PluginResult.PluginLevel.Info:
                            m_log.Info(msg.Message);
                            break;
                        default:
                            throw new InvalidOperationException(
                                String.Format("Unknown logging level {0}", msg.Level.ToString()));
                    }
                }

                if ((result.Fatals.Count > 0) || (result.Errors.Count > 0))
                {
                    return 1;
                }
            }
            return 0;
        }

        /// <summary>
        /// Create the package.
        /// </summary>
        /// <param name="clf">Command Line Framework object.</param>
        /// <param name="input">Input path/filename.</param>
        /// <param name="build">Build directory.</param>
        /// <param name="output">Archive directory.</param>
        /// <returns>Status code.</returns>
        private static int CreatePackage(CommandLineFramework clf, String input, String build, String output)
        {
            // Stays null only on the unrecognised-extension path, which returns before the
            // packager is used.
            Packager packager = null;

            // -C selects the longer factory overloads, the only ones that receive forceCompile and
            // stripDebug, so without -C the -S flag has no effect.
            bool forceCompile = clf.Options.OptionProvided("C");
            bool stripDebug = clf.Options.OptionProvided("S");

            if (Path.GetExtension(input) == ".oxml")
            {
                if (forceCompile)
                {
                    // The error handler is passed to the factory and is also subscribed after this
                    // branch; validation is requested unless -U was given.
                    packager = Factory.CreateObjectPackager(input, build, output, null, new ProgressHandler(PackagerErrorProgress), null, !clf.Options.OptionProvided("U"), forceCompile, stripDebug);
                }
                else
                {
                    packager = Factory.CreateObjectPackager(input, build, output, null, new ProgressHandler(PackagerErrorProgress), null, !clf.Options.OptionProvided("U"));
                }
                packager.Options.Verbose = clf.Verbose;
                // Both settings are negative flags: -I turns intermediate files off and -D keeps
                // the working folder.
                packager.Options.IncludeIntermediateFiles = !clf.Options.OptionProvided("I");
                packager.Options.DeleteArchive = !clf.Options.OptionProvided("D");
                if (m_outputDirectory != null)
                {
                    packager.Options.ZipOutputDirectory = m_outputDirectory;
                }
            }
            else if (Path.GetExtension(input) == ".scene" || Path.GetExtension(input) == ".scproj")
            {
                SceneType sceneType = GetClientSceneType(clf);

                // A failure while building the scene packager is logged with the input path and
                // exits 1.
                try
                {
                    if (forceCompile)
                    {
                        packager = Factory.CreateScenePackager(input, build, output, null, new ProgressHandler(PackagerErrorProgress), null, !clf.Options.OptionProvided("U"), sceneType, forceCompile, stripDebug);
                    }
                    else
                    {
                        packager = Factory.CreateScenePackager(input, build, output, null, new ProgressHandler(PackagerErrorProgress), null, !clf.Options.OptionProvided("U"), sceneType);
                    }
                }
                catch (Exception e)
                {
                    m_log.Error(String.Format(String.Format("Failed to package scene {0}: {1}", input, e.Message)));
                    return 1;
                }

                packager.Options.Verbose = clf.Verbose;
                packager.Options.IncludeIntermediateFiles = !clf.Options.OptionProvided("I");
                packager.Options.DeleteArchive = !clf.Options.OptionProvided("D");
                if (m_outputDirectory != null)
                {
                    packager.Options.ZipOutputDirectory = m_outputDirectory;
                }
            }
            else
            {
                m_log.Error(String.Format(String.Format("File extension not recognised: {0}", input)));
                return 1;
            }
            // The packager is the same for objects and scenes
            packager.OnInfoProgress += PackagerInfoProgress;
            // The events are wired after the branch because both factories return a Packager;
            // errors reported here set m_error.
            packager.OnErrorProgress += PackagerErrorProgress;

            try
            {
                // Create does the packaging; a thrown exception gives exit 1 directly.
                packager.Create();
            }
            catch (Exception e)
            {
                m_log.Error(e.Message);
                return 1;
            }
            
            // Errors reported through the callback without an exception still fail the run here.
            if (m_error)
            {
                return 1;
            }
            return 0;
        }

        //** Helpers

        /// <summary>
        /// Determine the SceneType based upon the command line options.
        /// </summary>
        /// <param name="clf">Command Line Framework object.</param>
        /// <returns>Scene type.</returns>
        private static SceneType GetClientSceneType(CommandLineFramework clf)
        {
            // Starts at Public, so a value that no case matches yields Public.
            SceneType sceneType = SceneType.Public;
            SceneTypeOptions sceneTypeValue = clf.Options.GetValue<SceneTypeOptions>("t");            
            switch (sceneTypeValue)
            {
                case SceneTypeOptions.@public:
                    sceneType = SceneType.Public;
                    break;
                case SceneTypeOptions.personal:
                    sceneType = SceneType.Personal;
                    break;
                case SceneTypeOptions.club:
                    sceneType = SceneType.Club;
                    break;
                case SceneTypeOptions.game16:
                    sceneType = SceneType.Game16;
                    break;
                case SceneTypeOptions.game32:
                    sceneType = SceneType.Game32;
                    break;
                case SceneTypeOptions.game60:
                    sceneType = SceneType.Game60;
                    break;
                case SceneTypeOptions.video:
                    sceneType = SceneType.Video;
                    break;
                case SceneTypeOptions.publicNoVideo:
                    sceneType = SceneType.PublicNoVideo;
                    break;
                case SceneTypeOptions.personalVideo:
                    sceneType = SceneType.PersonalVideo;
                    break;
                case SceneTypeOptions.personalNoVideo:
                    sceneType = SceneType.PersonalNoVideo;
                    break;
                case SceneTypeOptions.arcadeSpace:
                    sceneType = SceneType.ArcadeSpace;
                    break;

            }
            return sceneType;
        }

        private static string GetProjectRoot(string input)
        {
            // The match ignores case but needs forward slashes on both sides. For example,
            // "C:/proj/Build/scenes/a.scene" gives after = 7 and returns "C:/proj".
            int after = input.IndexOf("/build/", StringComparison.InvariantCultureIgnoreCase);
            if (after < 0)
            {
                throw new InvalidDataException(String.Format("No build folder in path: {0}", input));
            }
            return input.Substring(0, after);
        }

        private static string GetBuildFolder(string input)
        {
            string buildString = "/build/";
            // This will find the first appearance of "/build/"
            int after = input.IndexOf(buildString, StringComparison.InvariantCultureIgnoreCase);
            if (after < 0)
            {
                throw new InvalidDataException(String.Format("No build folder in path: {0}", input));
            }
            // Keeps "/build" but drops its trailing slash. With after = 7 and a length of 7, the
            // substring is 13 characters, giving "C:/proj/Build" for the path above.
            return input.Substring(0, after + buildString.Length - 1);
        }

        // Class members.
        static bool m_error = false;
        /// <summary>
        /// Set by Main before packaging; CreatePackage copies it into the packager's zip output
        /// directory.
        /// </summary>
        static string m_outputDirectory = null;
        /// <summary>
        /// Name of the validation log that both validation paths write next to the input file.
        /// </summary>
        static string m_validationFilename = "validations.xml";
        private enum SceneTypeOptions
        {
            @public, personal, club, game16, game32, game60, video, publicNoVideo, personalVideo, personalNoVideo, arcadeSpace
        }
    }
}
