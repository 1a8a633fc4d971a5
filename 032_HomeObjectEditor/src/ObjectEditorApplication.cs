/*
 * Starts the object editor after checking the project path: it builds the application host,
 * registers the plug-ins, starts the host and loads settings. It then either runs the main
 * window's message loop or, in command-line script mode, loads an optional test project, runs an
 * optional script and returns. Host and Editor read the static host field, so both are null until
 * Run has created it.
 */
using System;
using System.Globalization;
using System.IO;
using System.Threading;
using System.Windows.Forms;
using Home.Core;
using Home.Editors;
using Home.ObjectEditor.Properties;
using Pridaren.Editors.Host;
using Pridaren.Editors.Plugins;
using Pridaren.Editors.Services;

namespace Home.ObjectEditor
{
    /// <summary>
    /// Starts the object editor: the host with its plug-ins, then either the main window or, in
    /// command-line mode, the given script.
    /// </summary>
    public static class ObjectEditorApplication
    {
        public const string ApplicationName = "Object Editor";

        [STAThread]
        public static void Run(ApplicationMode mode, string testProject, string scriptFile = null)
        {
            // The user's culture is kept in Config before the thread switches to the invariant
            // culture, so formatting and parsing on this thread no longer depend on the user's
            // settings.
            Config.Instance.CurrentCulture = Thread.CurrentThread.CurrentCulture;
            Thread.CurrentThread.CurrentCulture = CultureInfo.InvariantCulture;

            string errorMessage = String.Empty;
            // On an invalid path the dialog shows the check's error text above the instruction,
            // and Run returns before any host exists.
            if (!PathUtils.CheckProjectPathIsValid(out errorMessage))
            {
                string displayMessage = "Please set a valid and existing Project Path using the LANVALIO Configuration Tool.";
                MessageBox.Show(string.Format("{0}\n\n{1}", errorMessage, displayMessage),
                    "Object Editor load error", MessageBoxButtons.OK, MessageBoxIcon.Error);
                return;
            }

            Application.EnableVisualStyles();
            s_host = new ApplicationHostService(ApplicationName);
            s_host.MainForm.Icon = Resources.ObjectEditor;
            s_host.MainForm.Size = new System.Drawing.Size(1200, 800);

            PluginDictionary plugins = s_host.Plugins;
            // The image service is taken from the host before any of the plug-ins below are added.
            Images.Init(plugins.GetPlugin<IImageService>());
            plugins.Add(new OutputService());
            plugins.Add(new PythonService());
            plugins.Add(new Shared.EditorShell());
            plugins.Add(new ObjectDocumentEditor());
            plugins.Add(new ObjectEditorSettingsPlugin());
            plugins.Add(new ExternalProgramSettingsPlugin());
            plugins.Add(new ScriptingUnhandledExceptionService());
            plugins.Add(new Home.Editors.Help.ContextSensitiveHelpPlugin());

            s_host.Start();
            // Settings are loaded only after Start, once all the plug-ins above are registered.
            plugins.GetPlugin<ISettingsService>().LoadSettings();

            if (mode == ApplicationMode.CommandLineScript)
            {
                if (!string.IsNullOrEmpty(testProject))
                {
                    // A relative project path is resolved against the current directory.
                    Editor.ContainerView.LoadProject(Path.GetFullPath(testProject));
                }
                if (!string.IsNullOrEmpty(scriptFile))
                {
                    PythonService python = plugins.GetPlugin<PythonService>();
                    // The script reaches the document editor under the name editor.
                    python.SetObject("editor", Editor);
                    python.RunFile(Path.GetFullPath(scriptFile), true);
                }
                // Returning here skips Application.Run, so no message loop runs in script mode.
                return;
            }

            Application.Run(s_host.MainForm);
        }

        /// <summary>
        /// The document editor that holds the open objects and the editor's views.
        /// </summary>
        public static ObjectDocumentEditor Editor
        {
            get { return s_host == null ? null : s_host.Plugins.GetPlugin<ObjectDocumentEditor>(); }
        }

        public static ApplicationHostService Host
        {
            get { return s_host; }
        }

        private static ApplicationHostService s_host;
    }
}
