/*
 * Shows a what's-new dialog once the main form first appears, if the scene editor settings ask for
 * it, and saves the dialog's show-on-startup choice back. The dialog's RTF text is picked by
 * language code, en or ja, with any other code falling back to English. A file of that name in the
 * tools resource folder is preferred and watched for changes; without it the assembly's embedded
 * resource of the same name is used. The constructor binds the text and Initialize hooks the
 * form's Shown event.
 */
using System;
using System.Windows.Forms;
using System.Reflection;
using System.IO;
using System.Threading;

using Belravel.Atf.Direct2D;

using Home.Editors.WhatsNewBox;
using Home.Core;

using Pridaren.Editors.Plugins;
using Pridaren.Editors.Services;
using Pridaren.Games.Viewers;
using Belravel.Atf.VectorMath;

namespace SceneEditor
{
    /// <summary>
    /// Startup Dialog Tool
    /// </summary>
    class StartupDialogService : IPlugin
    {
        public StartupDialogService()
        {
            m_whatsNewBox = new WhatsNewBox();
            m_whatsNewBox.EnglishSelected += new EventHandler(OnEnglishSelected);
            m_whatsNewBox.JapaneseSelected += new EventHandler(OnJapaneseSelected);

            // The current culture's two-letter language name selects the first RTF; the language
            // buttons can rebind it later.
            string twoLetterCountryCode = Config.Instance.CurrentCulture.TwoLetterISOLanguageName;
            BindRtfFile(twoLetterCountryCode);
        }

        private void BindRtfFile(string countryCode)
        {
            m_rtfFile = GetRtfFile(countryCode);

            if (File.Exists(Path.Combine(m_resourceDir, m_rtfFile)))
            {
                UpdateFromFile();

                // The watcher covers the whole folder; OnRtfFileChanged filters by file name.
                FileSystemWatcher watcher = new FileSystemWatcher(m_resourceDir);
                watcher.EnableRaisingEvents = true;
                watcher.Changed += new FileSystemEventHandler(OnRtfFileChanged);
            }
            else
            {
                Assembly assembly = Assembly.GetExecutingAssembly();
                Stream resource = assembly.GetManifestResourceStream(m_rtfFile);
                // When no embedded resource has that name, the box keeps whatever it showed
                // before.
                if (resource != null)
                {
                    m_whatsNewBox.Bind(resource);
                }
            }
        }

        /// <summary>
        /// For example "de" matches neither code and gets the English file.
        /// </summary>
        private string GetRtfFile(string countryCode)
        {
            if (countryCode == m_engCode)
                return "SceneEditor.Resources.whats_new.rtf";
			else if (countryCode == m_japCode)
				return "SceneEditor.Resources.whats_new_japanese.rtf";

			return "SceneEditor.Resources.whats_new.rtf";
        }

        private void OnEnglishSelected(object sender, EventArgs e)
        {
            BindRtfFile(m_engCode);
        }

        private void OnJapaneseSelected(object sender, EventArgs e)
        {
            BindRtfFile(m_japCode);
        }

        private void OnRtfFileChanged(object sender, FileSystemEventArgs e)
        {
            // Changes to any .tmp file in the folder also trigger a reload, after a 100 ms wait.
            if (e.Name == m_rtfFile ||
                e.Name.EndsWith(".tmp"))
            {
                Thread.Sleep(100);
                UpdateFromFile();
            }
        }

        private void UpdateFromFile()
        {
            // Watcher events arrive on a worker thread, so the call is posted back to the dialog's
            // UI thread and the method runs again there.
            if (m_whatsNewBox.InvokeRequired)
            {
                m_whatsNewBox.BeginInvoke(
                    (MethodInvoker)delegate
                {
                    UpdateFromFile();
                    return;
                }
                );

                return;
            }

            // FileShare.ReadWrite lets the read succeed while another program still has the file
            // open for writing.
            Stream resource = File.Open(Path.Combine(m_resourceDir, m_rtfFile), FileMode.Open, FileAccess.Read, FileShare.ReadWrite);
            m_whatsNewBox.Bind(resource);
            resource.Close();
        }

        private bool ShowOnStartup()
        {
            SceneEditorSettingsPlugin settings = LevelEditorApplication.Plugins.GetPlugin<SceneEditorSettingsPlugin>();
            return settings.ShowStartupDialog;
        }

        private void SetShowOnStartup(bool enabled)
        {
            SceneEditorSettingsPlugin settings = LevelEditorApplication.Plugins.GetPlugin<SceneEditorSettingsPlugin>();
            settings.ShowStartupDialog = enabled;
        }

        #region Implement IPlugin

        public bool Initialized
        {
            get { return m_initialised; }
            set { m_initialised = value; }
        }

        /// <summary>
        /// Uses the application's plugin registry rather than the passed dictionary, and always
        /// reports success.
        /// </summary>
        public bool Initialize(PluginDictionary plugins)
        {
            IApplicationHostService ahs = LevelEditorApplication.Plugins.GetPlugin<IApplicationHostService>();
            ahs.MainForm.Shown += new EventHandler(MainForm_Shown);

            m_initialised = true;    

            return m_initialised;
        }

        private void MainForm_Shown(object sender, EventArgs e)
        {
            if (ShowOnStartup())
            {
                // ShowDialog blocks until the dialog closes, so its ShowOnStartup value is read
                // only after the user is done.
                m_whatsNewBox.ShowDialog();
                SetShowOnStartup(m_whatsNewBox.ShowOnStartup);
            }
        }

        #endregion
        private bool m_initialised = false;

        private WhatsNewBox m_whatsNewBox;
        private const string m_engCode = "en";
        private const string m_japCode = "ja";
        private string m_rtfFile;
        private string m_resourceDir = Path.Combine(PathUtils.GetToolsRoot(), "Libraries\\Home.Editors.SceneEditor.Backend\\Resources\\");
    }
}
