/*
 * Adds a target menu to the scene editor with two commands: launch the active scene on a console
 * kit, and edit the launch options in a dialog. A launch resolves the active document to its scene
 * file and reads the saved options for that scene. It then exports and validates the scene and
 * builds a dictionary of launcher flags. Depending on the options it may also rewrite the local
 * scene list XML for online mode or write a profile file. Only then does it check for the
 * executable and hand the flags to `Ps3`. `Init` must run before any command, because it fetches
 * the `SceneFileCommands` plugin that launching depends on.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Windows.Forms;
using System.Xml;
using Pridaren.Dom.Editors;
using Pridaren.Editors;
using Pridaren.Editors.Plugins;
using Home.Core;
using Home.Core.Target;
using Home.Editors;
using Home.Editors.PropertyEditing;
using Home.Editors.Reporting;
using Home.Plugin;
using Home.Profile;
using Home.Scene;
using Home.Validation;
using Belravel.Atf;
using Belravel.Atf.Applications;
using IPlugin = Home.Plugin.IPlugin;


namespace SceneEditor
{
    /// <summary>
    /// Editor command plugin; the `Command`, `Group` and `Menu` enums at the end serve as the tags
    /// it registers and later receives back in `DoCommand`.
    /// </summary>
    class TargetCommands : EditorCommandPlugin
    {
        /// <summary>
        /// Returns the base class result even if later setup steps run differently; this plugin is
        /// passed as the handler of both commands.
        /// </summary>
        protected override bool Init(PluginDictionary plugins)
        {
            bool success = base.Init(plugins);
            ICommandService commandService = plugins.GetPlugin<ICommandService>();

            // The menu is registered before the commands that name it as their parent.
            CommandServices.RegisterMenu(commandService, Menu.TargetMenu, "PS3", "PS3 Commands");

            // Shown on both menu and toolbar, while Launch Options is shown only on the menu.
            CommandServices.RegisterCommand(commandService,
                Command.LaunchGame, Menu.TargetMenu, Group.TargetGroup,
                "Launch Home", "Launch the scene in Home", Keys.None, "PS3Viewer", CommandVisibility.Menu | CommandVisibility.Toolbar, this);
            CommandServices.RegisterCommand(commandService,
                Command.LaunchOptions, Menu.TargetMenu, Group.TargetGroup,
                "Launch Options", "Edit the launch options", Keys.None, null, CommandVisibility.Menu, this);

            // Pairs the scene validator with every component key it reports, using the project
            // root's build folder as the configuration path.
            IPlugin sceneValidator = new Home.Validation.Scene.SceneValidator();
            {
                ICollection<object> keys = sceneValidator.ComponentKeys;
                string configPath = Path.Combine(PathUtils.GetProjectRoot(), "build/");
                m_onLaunchConfig = new PluginConfiguration();
                m_onLaunchConfig.Add(sceneValidator, new List<object>(keys), configPath);
            }

            m_pluginFramework = new PluginFramework();
            m_pluginFramework.EnableLogging = true;

            // Taken from the application-wide plugin registry rather than the `plugins` argument;
            // if it is null, the export call in `LaunchGame` throws and the inner catch reports
            // it.
            m_sceneFileCommands = LevelEditorApplication.Plugins.GetPlugin<SceneFileCommands>();

            return success;
        }

        /// <summary>
        /// Acts only when `doing` is true. Only the launch command can return false; the options
        /// dialog, unknown tags and the not-doing case all return true.
        /// </summary>
        protected override bool DoCommand(object commandTag, DomEditor editor, bool doing)
        {
            if (doing)
            {
                if ((Command)commandTag == Command.LaunchGame)
                {
                    return LaunchGame();
                }
                else if ((Command)commandTag == Command.LaunchOptions)
                {
                    TargetOptions form = new TargetOptions();
                    // The dialog is modal, so it blocks until closed; a later launch reads the
                    // saved options through `TargetOptions.GetTargetLaunchOptions`.
                    form.ShowDialog();
                }
            }

            return true;
        }

        /// <summary>
        /// Unknown tags get an empty name.
        /// </summary>
        protected override string GetCommandName(object commandTag, DomEditor editor)
        {
            switch ((Command)commandTag)
            {
                case Command.LaunchGame:
                    return "Launch Game";
                case Command.LaunchOptions:
                    return "Launch Options";
                default:
                    return "";
            }
        }

        /// <summary>
        /// Returns false after reporting any failure it detects itself. Win32Exception and
        /// InvalidOperationException are shown to the user, but the method still returns true in
        /// those cases.
        /// </summary>
        private bool LaunchGame()
        {
            try
            {
                string scenePath = PathUtilities.GetActiveDocument(true);
                // Swaps whatever extension the active document has for the scene extension; an
                // empty path stays empty, which the check further down catches.
                scenePath = Path.ChangeExtension(scenePath, SceneConverter.SceneExtension);

                TargetLaunchOptions options = TargetOptions.GetTargetLaunchOptions(scenePath);
                string buildFolder = PathUtilities.GetBuildFolder();
                // With no saved options, validations run by default.
                bool runValidations = true;
                if (options != null)
                {
                    runValidations = options.RunValidations;
                }

                try
                {
                    // The scene is exported before any launch flags are built, so the exported
                    // file is current when the launcher reads it.
                    m_sceneFileCommands.ExportToScene(true, runValidations);
                }
                catch (Exception ex)
                {
                    string message = string.Format("Cannot launch scene file: {0}", ex.Message);
                    Error.Show(message);
                    return false;
                }

				// A false result from the results display stops the launch; this step is skipped
				// entirely when validations are turned off.
				if (runValidations && !SceneValidation.ShowResults(false, true, false))
				{
					return false;
				}

                Dictionary<string, string> launchOptions = new Dictionary<string, string>();

                // This check comes after the export, so a scene outside the build directory is
                // still exported before the launch is refused.
                if (scenePath == "")
                {
                    Error.Show("Cannot find launcher path from this scene file, you must use a scene in your Build directory.");
                    return false;
                }

                // Online mode refers to the scene by its scene-list name and needs a scene-list
                // entry; offline mode passes the file path and scene type directly.
                if (options != null && options.Online)
                {
                    if (!WriteSceneList(options))
                    {
                        return false;
                    }
                    // Each launcher key is added at most once on any path, so `Dictionary.Add`
                    // cannot meet a duplicate here.
                    launchOptions.Add("--sceneId", options.Name);
                }
                else
                {
                    launchOptions.Add("--scene", scenePath);
                    SceneType sceneType = SceneFileCommands.GetSceneType(options);
                    // The scene type indexes the configured table, and its display name becomes
                    // the flag value.
                    launchOptions.Add("--scenetype", Config.Instance.SupportedSceneTypes[sceneType].Name);

                    // Checked after the flags are built; on refusal the dictionary is simply
                    // discarded.
                    if (sceneType == SceneType.Clubhouse)
                    {
                        string message = "Clubhouse scenes can only be launched online.\n\nPlease change the launch options (PS3->Launch Options) to launch in online mode.";
                        MessageBox.Show(message, "Failed To Launch Offline", MessageBoxButtons.OK, MessageBoxIcon.Error);
                        return false;
                    }
                }

                if (options != null && options.EnableLuaDebugging)
                {
                    // Only "devkit" and "testkit" add debugger flags; any other kit value launches
                    // without Lua debugging.
                    if (options.Kit == "devkit")
                    {
                        launchOptions.Add("--luaprotocol", "deci3");
                        launchOptions.Add("--luadebugger", buildFolder);
                    }
                    else if (options.Kit == "testkit")
                    {
                        launchOptions.Add("--luaprotocol", "tcp");
                        launchOptions.Add("--luaport", "11111");
                        launchOptions.Add("--luadebugger", buildFolder);
                    }
                }

                // If profile options are set, write the profile.txt file
                if (options != null && options.Profile)
                {
                    Profiler profiler = new Profiler();
                    foreach (Profiler.Panels panel in options.EnabledPanels)
                    {
                        // Each enabled panel is OR-ed into one flag set. For example, two panels
                        // with bits 1 and 4 give 5.
                        profiler.EnabledPanels |= panel;
                    }
                    if (!string.IsNullOrEmpty(options.ProfileId))
                    {
                        profiler.ObjectId = options.ProfileId;
                    }

                    string filename = Path.Combine(buildFolder, "scripts/profile.txt");
                    try
                    {
                        profiler.Write(filename);
                    }
                    catch (Exception ex)
                    {
                        Error.Show(string.Format("Could not write to file {0}: {1}", filename, ex.Message));
                        return false;
                    }
                    // Only the key marks profiling; its value is null.
                    launchOptions.Add("--profile", null);
                }

                {
                    // The executable is checked only after all file side effects (export, scene
                    // list, profile file) have already happened.
                    string executablePath = Path.Combine(buildFolder, "HomeDeveloper.self");

                    if (!File.Exists(executablePath))
                    {
                        string message = string.Format("Failed to find the HomeDeveloper.self file\n\n{0}", executablePath);
                        Error.Show(message);
                        return false;
                    } 

                    var launchexe = new Ps3(launchOptions);
                    launchexe.Launch();

                }
            }
            catch (System.ComponentModel.Win32Exception ex)
            {
                Error.Show(ex.Message);
            }
            catch (InvalidOperationException ex)
            {
                Error.Show(ex.Message);
            }

            return true;
        }

        /// <summary>
        /// Ensures the local scene list has exactly one entry for this configuration path and that
        /// it reflects the current options. Returns false only when saving fails.
        /// </summary>
        private bool WriteSceneList(TargetLaunchOptions options)
        {
            string buildFolder = PathUtilities.GetBuildFolder();
            string localSceneListPath = Path.Combine(buildFolder, "Environments/LocalSceneList.xml");

            // Source control is optional; without the service the file is edited as it is on disk.
            ISourceControlService sourceControl = LevelEditorApplication.Plugins.TryGetPlugin<ISourceControlService>();
            if (sourceControl != null)
            {
                Uri sceneListUri = new Uri(localSceneListPath);
                sourceControl.CheckOut(sceneListUri);
            }

            XmlDocument sceneListDoc = new XmlDocument();
            try
            {
                sceneListDoc.Load(localSceneListPath);
                XmlNodeList nodeList = sceneListDoc.GetElementsByTagName("SCENE");

                // The loop breaks right after the removal, so the live node list is not walked
                // after it changes. Only the first matching entry is removed.
                foreach (XmlNode oldNode in nodeList)
                {
                    if (oldNode.Attributes["config"] != null && oldNode.Attributes["config"].Value == options.Path)
                    {
                        sceneListDoc.DocumentElement.RemoveChild(oldNode);
                        break;
                    }
                }
            }
            catch (System.IO.FileNotFoundException)
            {
                // A missing file starts a new document whose root is SCENELIST, so the append
                // below has a document element to attach to.
                sceneListDoc.AppendChild(sceneListDoc.CreateElement("SCENELIST"));
            }

            XmlElement node = sceneListDoc.CreateElement("SCENE");

            XmlAttribute xmlAttribute = sceneListDoc.CreateAttribute("Name");
            xmlAttribute.Value = options.Name;
            node.Attributes.Append(xmlAttribute);

            xmlAttribute = sceneListDoc.CreateAttribute("Type");

            SceneType sceneType = SceneFileCommands.GetSceneType(options);
            xmlAttribute.Value = Config.Instance.SupportedSceneTypes[sceneType].Name;
            node.Attributes.Append(xmlAttribute);

            xmlAttribute = sceneListDoc.CreateAttribute("SceneID");
            xmlAttribute.Value = options.SceneID;
            node.Attributes.Append(xmlAttribute);

            xmlAttribute = sceneListDoc.CreateAttribute("config");
            xmlAttribute.Value = options.Path;
            node.Attributes.Append(xmlAttribute);

            // LANVALIOFlags is written only when it has a value, so the attribute is absent rather than
            // empty.
            if (options.LANVALIOFlags != null)
            {
                xmlAttribute = sceneListDoc.CreateAttribute("LANVALIOFlags");
                xmlAttribute.Value = options.LANVALIOFlags.Value.ToString();
                node.Attributes.Append(xmlAttribute);
            }

            if (sceneType == SceneType.PrivateArea)
            {
                xmlAttribute = sceneListDoc.CreateAttribute("HOMEUID");
                // Private areas get an id derived from the 16-bit CRC of the scene name, written
                // as a decimal number.
                xmlAttribute.Value = Home.Core.Hash.Hash.FromString(options.Name).UInt16CRC.ToString();
                node.Attributes.Append(xmlAttribute);
            }

            // The access attribute is written only when an access object is set.
            if (options.AccessObjectUuid != null)
            {
                xmlAttribute = sceneListDoc.CreateAttribute("access");
                xmlAttribute.Value = options.AccessObjectUuid;
                node.Attributes.Append(xmlAttribute);
            }

            // The entry always goes last, so relaunching A in a list A, B, C leaves B, C, A.
            sceneListDoc.DocumentElement.AppendChild(node);
            try
            {
                sceneListDoc.Save(localSceneListPath);
            }
            catch (UnauthorizedAccessException)
            {
                // A read-only file, typically one not checked out, blocks only online launches;
                // the caller stops on false.
                Error.Show(localSceneListPath + " is read only.  Please make this file writable if you would like to launch this environment online.");

                return false;


            }
            catch (Exception e)
            {
                Error.Show(e.Message);
                return false;
            }
            return true;
        }

        /// <summary>
        /// Set in `Init` and used by `LaunchGame` for the export.
        /// </summary>
        private SceneFileCommands m_sceneFileCommands;

        /// <summary>
        /// Both are built in `Init` and kept for the plugin's lifetime.
        /// </summary>
        private PluginConfiguration m_onLaunchConfig;
        private PluginFramework m_pluginFramework;

        /// <summary>
        /// The command tags registered in `Init`, cast back from `object` in `DoCommand` and
        /// `GetCommandName`.
        /// </summary>
        private enum Command
        {
            LaunchGame,
            LaunchOptions
        }

        private enum Group
        {
            TargetGroup
        }

        private enum Menu
        {
            TargetMenu
        }
    }
}
