// Stand-in for the outside Pridaren framework: the editor host (ApplicationHostService and its main form, on the Belravel.Atf main form, command and control host services) and the image, settings, file dialog and plug-in manager services. Written from this project's callers.
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.IO;
using System.Reflection;
using System.Windows.Forms;
using System.Xml;
using Pridaren.Editors.Host.Internal;
using Pridaren.Editors.Plugins;
using Pridaren.Editors.Services;

namespace Pridaren.Editors.Host
{
    /// <summary>
    /// The main window: the Belravel.Atf main form (menu strip, tool strips, a docking area for
    /// hosted controls and a status strip; also the status service).
    /// </summary>
    public class MainForm : Belravel.Atf.Applications.MainForm
    {
        public MainForm(string title)
        {
            Text = title;
        }

        /// <summary>
        /// Where hosted controls are docked.
        /// </summary>
        public Panel ClientPanel
        {
            get { return ToolStripContainer.ContentPanel; }
        }
    }

    /// <summary>
    /// The application: holds the plug-ins, builds the main form and starts them.
    /// </summary>
    public class ApplicationHostService : IApplicationHostService
    {
        private MainForm m_mainForm;
        private PluginDictionary m_plugins = new PluginDictionary();
        private ApplicationInfo m_info = new ApplicationInfo();

        public ApplicationHostService(string applicationName)
        {
            m_info.Name = applicationName;
            m_mainForm = new MainForm(applicationName);
            m_plugins.Add(this);
            m_plugins.Add(m_mainForm);
            m_plugins.Add(new CommandService(m_mainForm));
            m_plugins.Add(new Belravel.Atf.Applications.ControlHostService(m_mainForm));
            m_plugins.Add(new ImageService());
            m_plugins.Add(new SettingsService(m_info));
            m_plugins.Add(new FileDialogService());
            m_plugins.Add(new PluginManagerService());
        }

        public Form MainForm
        {
            get { return m_mainForm; }
        }

        public PluginDictionary Plugins
        {
            get { return m_plugins; }
        }

        public ApplicationInfo Info
        {
            get { return m_info; }
        }

        /// <summary>
        /// Loads the plug-in manager's assemblies, initializes every plug-in and builds the menus.
        /// </summary>
        public void Start()
        {
            PluginManagerService manager = m_plugins.GetPlugin<PluginManagerService>();
            if (manager != null)
            {
                manager.LoadPlugins(m_plugins);
            }
            m_plugins.InitializeAll();
            CommandService commandService = m_plugins.GetPlugin<CommandService>();
            if (commandService != null)
            {
                commandService.BuildMenus();
            }
            m_plugins.GetPlugin<Belravel.Atf.Applications.ControlHostService>().Initialize();
            m_mainForm.FormClosing += delegate
            {
                ISettingsService settings = m_plugins.GetPlugin<ISettingsService>();
                if (settings != null)
                {
                    settings.SaveSettings();
                }
            };
        }
    }

    /// <summary>
    /// Images registered by name.
    /// </summary>
    public class ImageService : IImageService
    {
        private Dictionary<string, Image> m_images = new Dictionary<string, Image>();

        /// <summary>
        /// Holds a blank 16x16 image under each of the DOM editors' image names.
        /// </summary>
        public ImageService()
        {
            foreach (string name in Pridaren.Dom.Resources.All)
            {
                m_images[name] = new Bitmap(16, 16);
            }
        }

        public void RegisterImage(string name, Image image)
        {
            m_images[name] = image;
        }

        public Image GetImage(string name)
        {
            Image image;
            m_images.TryGetValue(name ?? string.Empty, out image);
            return image;
        }
    }

    /// <summary>
    /// Keeps registered settings in an XML file in the user's application data folder; the
    /// default settings file is read when the user has none.
    /// </summary>
    public class SettingsService : ISettingsService
    {
        private ApplicationInfo m_info;
        private Dictionary<string, PropertyDescriptor[]> m_settings = new Dictionary<string, PropertyDescriptor[]>();
        private List<string> m_userSettings = new List<string>();

        public SettingsService(ApplicationInfo info)
        {
            m_info = info;
        }

        /// <summary>
        /// The file the settings are kept in.
        /// </summary>
        public string SettingsPath
        {
            get
            {
                string folder = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData), m_info.Name ?? "Editor");
                return Path.Combine(folder, "Settings.xml");
            }
        }

        public void RegisterSettings(Guid owner, PropertyDescriptor[] settings)
        {
            m_settings[owner.ToString()] = settings;
        }

        public void RegisterUserSettings(string name, PropertyDescriptor[] settings)
        {
            m_settings[name] = settings;
            if (!m_userSettings.Contains(name))
            {
                m_userSettings.Add(name);
            }
        }

        /// <summary>
        /// The names of the groups the user edits.
        /// </summary>
        public IEnumerable<string> UserSettings
        {
            get { return m_userSettings; }
        }

        public void LoadSettings()
        {
            string path = File.Exists(SettingsPath) ? SettingsPath : m_info.DefaultSettingsPath;
            if (string.IsNullOrEmpty(path) || !File.Exists(path))
            {
                return;
            }
            XmlDocument document = new XmlDocument();
            document.Load(path);
            foreach (XmlElement group in document.DocumentElement.SelectNodes("group"))
            {
                PropertyDescriptor[] descriptors;
                if (!m_settings.TryGetValue(group.GetAttribute("name"), out descriptors))
                {
                    continue;
                }
                foreach (XmlElement setting in group.SelectNodes("setting"))
                {
                    foreach (PropertyDescriptor descriptor in descriptors)
                    {
                        if (descriptor.Name == setting.GetAttribute("name") && !descriptor.IsReadOnly)
                        {
                            descriptor.SetValue(null, descriptor.Converter.ConvertFromInvariantString(setting.InnerText));
                        }
                    }
                }
            }
        }

        public void SaveSettings()
        {
            XmlDocument document = new XmlDocument();
            XmlElement root = document.CreateElement("settings");
            document.AppendChild(root);
            foreach (KeyValuePair<string, PropertyDescriptor[]> pair in m_settings)
            {
                XmlElement group = document.CreateElement("group");
                group.SetAttribute("name", pair.Key);
                root.AppendChild(group);
                foreach (PropertyDescriptor descriptor in pair.Value)
                {
                    object value = descriptor.GetValue(null);
                    if (value == null)
                    {
                        continue;
                    }
                    XmlElement setting = document.CreateElement("setting");
                    setting.SetAttribute("name", descriptor.Name);
                    setting.InnerText = descriptor.Converter.ConvertToInvariantString(value);
                    group.AppendChild(setting);
                }
            }
            Directory.CreateDirectory(Path.GetDirectoryName(SettingsPath));
            document.Save(SettingsPath);
        }
    }

    /// <summary>
    /// Shows the WinForms file dialogs.
    /// </summary>
    public class FileDialogService : IFileDialogService
    {
        public string InitialDirectory { get; set; }

        public DialogResult OpenFileName(ref string path, string filter)
        {
            using (OpenFileDialog dialog = new OpenFileDialog())
            {
                dialog.Filter = filter;
                dialog.InitialDirectory = InitialDirectory;
                dialog.FileName = path;
                DialogResult result = dialog.ShowDialog();
                if (result == DialogResult.OK)
                {
                    path = dialog.FileName;
                }
                return result;
            }
        }

        public DialogResult OpenFileNames(ref string[] paths, string filter)
        {
            using (OpenFileDialog dialog = new OpenFileDialog())
            {
                dialog.Filter = filter;
                dialog.InitialDirectory = InitialDirectory;
                dialog.Multiselect = true;
                DialogResult result = dialog.ShowDialog();
                if (result == DialogResult.OK)
                {
                    paths = dialog.FileNames;
                }
                return result;
            }
        }

        public DialogResult SaveFileName(ref string path, string filter)
        {
            using (SaveFileDialog dialog = new SaveFileDialog())
            {
                dialog.Filter = filter;
                dialog.InitialDirectory = InitialDirectory;
                dialog.FileName = path;
                DialogResult result = dialog.ShowDialog();
                if (result == DialogResult.OK)
                {
                    path = dialog.FileName;
                }
                return result;
            }
        }
    }

    /// <summary>
    /// Loads the listed assemblies from PluginPath and adds their public plug-in classes.
    /// </summary>
    public class PluginManagerService : IPluginManagerService
    {
        public string PluginPath { get; set; }

        public string AssemblyList { get; set; }

        internal void LoadPlugins(PluginDictionary plugins)
        {
            if (string.IsNullOrEmpty(PluginPath) || string.IsNullOrEmpty(AssemblyList))
            {
                return;
            }
            foreach (string name in AssemblyList.Split(new char[] { ';', ',' }, StringSplitOptions.RemoveEmptyEntries))
            {
                string path = Path.Combine(PluginPath, name.Trim());
                if (!File.Exists(path))
                {
                    continue;
                }
                Assembly assembly = Assembly.LoadFrom(path);
                foreach (Type type in assembly.GetExportedTypes())
                {
                    if (typeof(IPlugin).IsAssignableFrom(type) && !type.IsAbstract && type.GetConstructor(Type.EmptyTypes) != null)
                    {
                        plugins.Add(Activator.CreateInstance(type));
                    }
                }
            }
        }
    }
}
