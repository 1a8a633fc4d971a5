using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Diagnostics;
using System.Text;
using System.Xml.Schema;
using System.Windows.Forms;

using Belravel.Atf;
using Belravel.Atf.Applications;
using Belravel.Atf.Input;
using Belravel.Atf.NativeLibs;

using Pridaren.Dom;
using Pridaren.Dom.Editors;
using Pridaren.Editors;
using Pridaren.Editors.Host;
using Pridaren.Editors.Host.Internal;
using Pridaren.Editors.Plugins;
using Pridaren.Editors.Services;
using Pridaren.Games.Editors;
using Pridaren.Games.Viewers;
using Pridaren.Utilities;

using Home.Core;
using Home.Core.FileUtils;
using static Home.Scene.SceneConverter;
using Home.Object;
using Home.Editors;
using Home.Editors.Help;
using Home.SceneEditor;
using Home.Scripting;
using Home.Testing;

using SceneEditor.Commands;
using SceneEditor.Controls;
using SceneEditor.Graphics;
using SceneEditor.Modes;
using SceneEditor.Scripting;

using Tao.OpenGl;
using Belravel.Atf.Rendering.OpenGL;
using Home.Assets;
using System.Drawing;
using PrototypeLister = Pridaren.Dom.Editors.PrototypeLister;
using FileUtils = Home.Core.FileUtils;
using Reporting = Home.Editors.Reporting;

namespace SceneEditor
{
    /// <summary>
    /// This is the static entry point for the scene editor. Run sets up culture, schemas, plugins,
    /// scripts and settings in order, then either runs the tests or shows the main form.
    /// </summary>
    public class LevelEditorApplication
    {
        #region Public Static Methods

        [STAThread]
        public static void Run(ApplicationMode mode, string[] args)
        {
            // The mode and arguments are stored before anything else because InitPlugins passes
            // them to the testing service.
            m_appMode = mode;
            m_startupArgs = args;

            // tell the application to catch all unhandled exceptions
            Application.SetUnhandledExceptionMode(UnhandledExceptionMode.CatchException);

            // this has to happen before initialising the file system handlers
            // this is to make sure that the files are parsed as the user expects
            Config.Instance.CurrentCulture = System.Threading.Thread.CurrentThread.CurrentCulture;
            // The user's culture is saved in Config first, then the thread switches to the
            // invariant culture. This makes number and date parsing of files the same on every
            // machine. The order matters because the saved value would otherwise already be
            // invariant.
            System.Threading.Thread.CurrentThread.CurrentCulture = System.Globalization.CultureInfo.InvariantCulture;

            // This stays true until settings have loaded, and other code reads it through
            // Initialising.
            m_initialising = true;
            FileUtils.Primer.Initialise();

            // Startup scripts, default settings and the plugin folder are all resolved relative to
            // this folder.
            s_startupPath = Platform.GetNativeBinFolder();
            Environment.CurrentDirectory = s_startupPath;

            string errorMessage = String.Empty;
            // Without a valid project path nothing is initialised, and the editor exits after
            // showing the error.
            if (!PathUtils.CheckProjectPathIsValid(out errorMessage))
            {
                string displayMessage = "Please set a valid and existing Project Path using the LANVALIO Configuration Tool.";

                MessageBox.Show(string.Format("{0}\n\n{1}", errorMessage, displayMessage),
                    "Scene Editor load error", MessageBoxButtons.OK, MessageBoxIcon.Error);
                return;
            }

            Application.EnableVisualStyles();
            IApplicationHostService applicationHostService = new ApplicationHostService(ApplicationName);
            applicationHostService.MainForm.Icon = Properties.Resources.SE48x48;

            InitSchemas();

            // Test content must be switched in before the plugins are created so that they see the
            // test resources. It is switched back after the tests run.
            if (m_appMode == ApplicationMode.UnitTesting)
                Home.Testing.Resources.SwitchToTestContent();
            InitPlugins(applicationHostService.Plugins);

            // scene editor requires all menu items to be available in all contexts
            Belravel.Atf.Applications.CommandService commandService = Plugins.TryGetPlugin<Belravel.Atf.Applications.CommandService>();
            if (commandService != null)
                commandService.ContextMenuAutoCompact = true;

            // This reaches into the property grid's child controls by position to set a minimum
            // height of 70 for the second child of the first control. It depends on that fixed
            // layout.
            System.Windows.Forms.Control.ControlCollection grid = applicationHostService.Plugins.GetPlugin<DomPropertyEditor>().PropertyGrid.Controls;
            grid[0].Controls[1].MinimumSize = new Size(grid[0].Controls[1].MinimumSize.Width, 70);

            Application.DoEvents();
            // Need this or assets do not load
            DomXmlPersister.ResourceRoot = PathUtils.GetProjectRoot();
            applicationHostService.Info.DefaultSettingsPath = Path.Combine(s_startupPath, Application.ProductName + "DefaultSettings.xml");
            // We can only use Settings after the mainform has had a chance to resize
            applicationHostService.MainForm.ResizeEnd += new EventHandler(MainForm_ResizeEnd);

            // The object manager must exist before the host starts and the startup scripts run.
            InitObjects();
            applicationHostService.Start();

            // Internal scripts run before external ones, so user scripts can build on what the
            // internal ones set up. Both run before the menus are built, so any commands they
            // register appear in the menus.
            RunInternalStartupScripts();
            RunExternalStartupScripts();

            // Debug mode also uses several standard extentions to ATF adapters, add here after all the menu items are registered.
            commandService.BuildDefaultMenusAndToolbars(); 
            
            // Has to be called after BuildDefaultMenusAndToolbars or UI won't get set
            Pridaren.Editors.Services.ISettingsService settingsService = m_plugins.GetPlugin<Pridaren.Editors.Services.ISettingsService>();
            // Settings load after the menus are built so that saved UI state has controls to apply
            // to.
            settingsService.LoadSettings();

            m_initialising = false;

            // Initalise texture manger singleton (bit of a hack)
            TextureManager textureManager = Pridaren.Collections.Singleton<TextureManager>.Instance;

            if (m_appMode == ApplicationMode.UnitTesting)
            {
           
                // In test mode the main form is never run. Run returns once the tests finish and
                // the original content has been restored.
                var testingService = Plugins.GetPlugin<SceneEditorTestingService>();
                testingService.Run();
                Home.Testing.Resources.SwitchToOriginalContent();
            }
            else
            {
                // Setup user interface
                SceneDesignView sceneView = Plugins.GetPlugin<SceneDesignView>();
                if (sceneView != null)
                {
                    if (sceneView.ActiveControl != null)
                    {
                        sceneView.Activate(sceneView.ActiveControl);
                    }
                }

                // HACK: strictly speaking we shouldn't be making this assumption.
                // However, if we assume the CommandService is hooked up we can just
                // run without setting up another menu system.
                if (m_appMode == ApplicationMode.LaunchedWithFile)
                {
                    try
                    {
                        // Attempt to open the given file
                        IEnumerable<Pridaren.Editors.Services.IDocumentClient> documentClients = Plugins.GetPlugins<Pridaren.Editors.Services.IDocumentClient>();
                        // The first startup argument is offered to every document client as a
                        // "Scene Project". A failure in any client stops the loop and is reported
                        // once.
                        foreach (Pridaren.Editors.Services.IDocumentClient client in documentClients)
                        {
                            string filePath = m_startupArgs[0];
                            client.OpenDocument(filePath, "Scene Project");
                        }
                    }
                    catch (Exception e)
                    {
                        string message = string.Format("Failed to open file {0}: {1}", m_startupArgs[0], e.Message);
                        Reporting.Error.Show(message);
                    }
                }

                // This second menu system is built on the script command client, in addition to
                // the default menus built above.
                AtfMenuSystem menuSystem = new AtfMenuSystem(Plugins.GetPlugin<Pridaren.Editors.Host.Internal.CommandService>(), Plugins.GetPlugin<ScriptCommandClient>());
                MenuSystem system = new MenuSystem(menuSystem);
                system.BuildMenu();

                try
                {
                    // Only these two exception types are caught here and reported. Others are left
                    // to the unhandled-exception mode set at the start.
                    Application.Run(applicationHostService.MainForm);
                }
                catch (InvalidOperationException e)
                {
                    Reporting.Error.Show("Invalid Operation: " + e.Message);
                    return;
                }
                catch (FileNotFoundException e)
                {
                    Reporting.Error.Show("File not found: " + e.FileName);
                    return;
                }
            }
        }

        public static void Close()
        {
            Application.Exit();
        }

        #endregion

        #region Private Static Methods

        private static void MainForm_ResizeEnd(object sender, EventArgs e)
        {
            Form form = sender as Form;
            // After a resize ends in the maximized state, the form is fitted to the primary
            // screen's bounds and maximized again, so it always ends up on the primary monitor.
            if (form.WindowState == FormWindowState.Maximized)
            {
                foreach (Screen screen in Screen.AllScreens)
                {
                    if (screen.Primary)
                    {
                        form.Bounds = screen.Bounds;
                        form.WindowState = FormWindowState.Maximized;
                    }
                }
            }
        }

        /// <summary>
        /// Initializes version.
        /// </summary>
        private static void InitVersion()
        {
            string buildVersionString = Application.ProductVersion;
            string[] buildVersionstrings = buildVersionString.Split(new char[] { '.' });
            m_majorVersionNumber = int.Parse(buildVersionstrings[0]);
            m_minorVersionNumber = int.Parse(buildVersionstrings[1]);
            m_revisionVersionNumber = int.Parse(buildVersionstrings[2]);
        }

        private static void InitSchemas()
        {
            string toolsRoot = PathUtils.GetToolsRoot();
            // The schemas are read from the Schema folder under the tools root. The resolver is
            // set first so that schemas which include others can find them in the same folder.
            string schemaPath = Path.Combine(toolsRoot, "Schema/");

            // setup a resolver for the schema editors.
            DomSchemaRegistry.SchemaResolver = new FileStreamResolver(schemaPath);

            // Of all the .xsd files in the folder, only these names, compared in lower case, and
            // files whose path contains "atgi" are loaded. Everything else in the folder is
            // skipped.
            string[] criticalSchemas = { "sceneeditor.xsd", "scene.xsd", "itscene1.xsd", "scripting.xsd" };

            string[] allSchemas = Directory.GetFiles(schemaPath, "*.xsd");

            try
            {
                foreach (string schema in allSchemas)
                {
                    // Schemas have to be registered before the editor is created, or documents
                    // that use them cannot be parsed.
                    if (criticalSchemas.Contains(Path.GetFileName(schema).ToLower()))
                    {
                        // if we load the schema before the editor is created, then our app can parse successfully
                        XmlSchema xs = DomSchemaRegistry.Load(schema);

                        if (schema.EndsWith("atgi.xsd"))
                        {
                            // this needs to be set so that our editor can write files
                            MdlXmlPersister.Namespace = xs.TargetNamespace;
                        }
                    }

                    // we need this so that copy and paste against ATF.Games.SceneObject with transform data will work
                    if (schema.Contains("atgi"))
                    {
                        // if we load the schema before the editor is created, then our app can parse successfully
                        XmlSchema xs = DomSchemaRegistry.Load(schema);

                        if (schema.EndsWith("atgi.xsd"))
                        {
                            // this needs to be set so that our editor can write files
                            MdlXmlPersister.Namespace = xs.TargetNamespace;
                        }
                    }
                }
            }
            catch (FileNotFoundException e)
            {
                Reporting.Error.Show("Required file: " + e.FileName + " not found.");
            }
        }

        private static void InitObjects()
        {
            // instantiate asset manager
            if (ObjectManager.Instance == null)
            {
                ObjectManager.Create();
            }
        }

        private static void InitPlugins(PluginDictionary plugins)
        {
            // This is stored before any plugin is added because the Plugins property and the
            // script runner read it.
            m_plugins = plugins;

            // This plugin must be added so the C# help docs can be opened. 
            plugins.Add(new ContextSensitiveHelpPlugin());
            plugins.Add(new ShowCommands());
            plugins.Add(new RenderCommands());
            plugins.Add(new CameraCommands());

            plugins.Add(new SceneEditor.Controls.SceneLister());
            plugins.Add(new SceneEditor.Controls.SceneAssetLister());
            plugins.Add(new SceneEditor.Controls.SceneLayerLister());
            plugins.Add(new SceneDesignView());
            //CommandRestore will set the position of the output window to the bottom of the project panel. Avoid getting
            //U21 error. Note OutputService will be created again in host UI storage loading.
            Pridaren.Editors.Host.OutputService outputService = new Pridaren.Editors.Host.OutputService();
            OutDevice.Set(outputService);
            plugins.Add(outputService);
            plugins.Add(new PrototypeLister());
            plugins.Add(new GroupCommands());
            plugins.Add(new SceneAssetCommands());
            plugins.Add(new GameObjectCommands());
            plugins.Add(new AssetDropConverter());
            plugins.Add(new PrototypeDropConverter());
            plugins.Add(new RenderContextService());
            plugins.Add(new ScenePickModes());
            plugins.Add(new PickModeService());
            plugins.Add(new Pridaren.Dom.Editors.ThumbnailService());
            plugins.Add(new PivotCommands());
            plugins.Add(new ContentTypeService());
            plugins.Add(new TargetCommands());
            plugins.Add(new SceneScriptsCommands());
            plugins.Add(new ScriptCommandClient());
            plugins.Add(new SceneEditor.Sound.BankLister());
            plugins.Add(new SceneAddCommands());
            plugins.Add(new SceneEditCommands());
            plugins.Add(new SceneFileCommands());
            plugins.Add(new Pridaren.Dom.Editors.StandardLockCommands());
            plugins.Add(new Pridaren.Dom.Editors.StandardSelectionCommands());

            plugins.Add(new Pridaren.Editors.Services.PythonService());
            plugins.Add(new SceneEditorScriptingService());
            plugins.Add(new SceneEditorScriptingHelpService());
            // The testing service receives the mode and arguments stored at the start of Run.
            plugins.Add(new SceneEditorTestingService(m_appMode, m_startupArgs));
            plugins.Add(new PathDropConverter());
            plugins.Add(new TypeDropConverter());
            
            plugins.Add(new DomPropertyEditor());
            //--------------------------------------------------------------------

            // be sure this exists before PluginDictionary gets created
            plugins.Add(new EditorShell.EditorShell());
            plugins.Add(new SceneConfigEditor(Home.Scene.SceneConverter.SceneExtension.TrimStart(new char[] { '.' }), Home.Scene.SceneConverter.SceneProjectExtension.TrimStart(new char[] { '.' })));

            plugins.Add(new LevelEditorPlugin());
            plugins.Add(new ScenePalette());

            plugins.Add(new SceneEditorModePlugin());
            plugins.Add(new PointManipulatorCommands());
            plugins.Add(new SceneEditorConnectionStatus());
            plugins.Add(new ScriptingUnhandledExceptionService());

            // The source control commands are added only when some source control type is
            // configured.
            if (Config.Instance.SourceControl != Config.SourceControlType.None)
                plugins.Add(new Pridaren.Dom.Editors.SourceControlCommands());

            plugins.GetPlugin<EditorShell.EditorShell>();

            // This needs to be below all the other plugins as it nees a reference to a GenericTable2D
            m_settings = new SceneEditorSettingsPlugin();
            plugins.Add(m_settings);

            IPluginManagerService pluginManager = plugins.GetPlugin<IPluginManagerService>();
            // Extra plugin assemblies are loaded only from the plugins folder under the startup
            // path, as a semicolon-separated list. For example, the Developer profile with
            // Perforce configured gives "Pridaren.Atgi.pll;Pridaren.Perforce.pll".
            pluginManager.PluginPath = Path.Combine(s_startupPath, "plugins");
            // Plugin paths are not following this. The plugin must be copied toplugins folder explicitly.
            StringBuilder assemblies = new StringBuilder();
            assemblies.Append("Pridaren.Atgi.pll");
            if (Config.Instance.Profile == Config.ProfileType.Developer)
            {
                if (Config.Instance.SourceControl == Config.SourceControlType.Perforce)
                {
                    assemblies.Append(";Pridaren.Perforce.pll");
                }
            }
            pluginManager.AssemblyList = assemblies.ToString();
        }

        private static void RunScripts(string directory, bool isInternal)
        {
            // A missing script folder is skipped without error. Only files with the exact
            // extension ".py" are run, in the order the directory listing returns them.
            if (Directory.Exists(directory))
            {
                DirectoryInfo preferredDirectoryInfo = new DirectoryInfo(directory);

                foreach (FileInfo fileInfo in preferredDirectoryInfo.GetFiles())
                {
                    if (fileInfo.Extension == ".py")
                    {
                        Belravel.Atf.Applications.PythonService python = m_plugins.GetPlugin<Belravel.Atf.Applications.PythonService>();
                        // The flag tells the script service whether the file comes from the
                        // internal or the external startup folder.
                        python.RunFile(fileInfo.FullName, isInternal);
                    }
                }
            }
        }

        private static void RunExternalStartupScripts()
        {
            // Both script folders are relative to the native bin folder. They sit under a Scripts
            // folder one level up.
            string directory = Path.Combine(s_startupPath, "../Scripts/SceneEditor/Startup");
            RunScripts(directory, false);
        }

        private static void RunInternalStartupScripts()
        {
            string directory = Path.Combine(s_startupPath, "../Scripts/Internal/SceneEditor/Startup");
            RunScripts(directory, true);
        }

        #endregion

        #region Public Properties

        public static string ApplicationName
        {
            // The product name is followed by the configured kit version. For example, product
            // "SceneEditor" with version "1.2" gives "SceneEditor v1.2".
            get { return Application.ProductName + " v" + Config.Instance.LanvalioVersion; }
        }

        public static PluginDictionary Plugins
        {
            get { return m_plugins; }
        }

        public static string VersionString
        {
            // This reads zero in every part until InitVersion fills the numbers.
            get { return m_majorVersionNumber.ToString() + "." + m_minorVersionNumber.ToString() + "." + m_revisionVersionNumber; }
        }

        public static string SchemaNamespace
        {
            get { return m_schemaNamespace; }
        }

        public static int MajorVersion
        {
            get { return m_majorVersionNumber; }
        }

        public static int MinorVersion
        {
            get { return m_minorVersionNumber; }
        }

        public static int RevisionVersion
        {
            get { return m_revisionVersionNumber; }
        }

        public static SceneEditorSettingsPlugin Settings
        {
            get { return m_settings; }
        }

        /// <summary>
        /// Gets whether app is currently initialising
        /// </summary>
        public static bool Initialising
        {
            get { return m_initialising; }
        }

        #endregion

        #region Public Static Members
        /// <summary>
        /// This namespace string is a compile-time constant exposed through SchemaNamespace.
        /// </summary>
        public const string m_schemaNamespace = "http://home.soltaza.net/schema/sceneeditor/1_3_0";
        public static string s_startupPath;
        #endregion

        #region Private Static Members
        private static ApplicationMode m_appMode;

        private static string[] m_startupArgs = null;

        private static bool m_initialising;
        private static int m_majorVersionNumber = 0;
        private static int m_minorVersionNumber = 0;
        private static int m_revisionVersionNumber = 0;

        private static PluginDictionary m_plugins;
        
        private static SceneEditorSettingsPlugin m_settings;

        #endregion
    }
}
