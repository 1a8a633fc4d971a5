// Stand-in for the outside Pridaren framework: the service interfaces of the editor host (application host, images, settings, file dialogs, documents, plug-in manager). Written from this project's callers.
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using Pridaren.Editors.Plugins;

namespace Pridaren.Editors.Services
{
    /// <summary>
    /// What the application knows about itself.
    /// </summary>
    public class ApplicationInfo
    {
        public string Name { get; set; }

        /// <summary>
        /// The file that holds the settings used when the user has none of their own.
        /// </summary>
        public string DefaultSettingsPath { get; set; }
    }

    /// <summary>
    /// The application: its main form, plug-ins and start.
    /// </summary>
    public interface IApplicationHostService
    {
        Form MainForm { get; }
        PluginDictionary Plugins { get; }
        ApplicationInfo Info { get; }

        /// <summary>
        /// Initializes the plug-ins and shows what they host.
        /// </summary>
        void Start();
    }

    /// <summary>
    /// Images known by name.
    /// </summary>
    public interface IImageService
    {
        void RegisterImage(string name, Image image);
        Image GetImage(string name);
    }

    /// <summary>
    /// Settings that persist between runs, given as property descriptors.
    /// </summary>
    public interface ISettingsService
    {
        void RegisterSettings(Guid owner, PropertyDescriptor[] settings);
        void RegisterUserSettings(string name, PropertyDescriptor[] settings);
        void LoadSettings();
        void SaveSettings();
    }

    /// <summary>
    /// The open and save file dialogs.
    /// </summary>
    public interface IFileDialogService
    {
        string InitialDirectory { get; set; }
        DialogResult OpenFileName(ref string path, string filter);
        DialogResult OpenFileNames(ref string[] paths, string filter);
        DialogResult SaveFileName(ref string path, string filter);
    }

    /// <summary>
    /// A plug-in that opens documents of some kinds.
    /// </summary>
    public interface IDocumentClient
    {
        void OpenDocument(string path, string documentType);
    }

    /// <summary>
    /// Loads further plug-in assemblies.
    /// </summary>
    public interface IPluginManagerService
    {
        string PluginPath { get; set; }

        /// <summary>
        /// The names of the assemblies to load, separated by ';'.
        /// </summary>
        string AssemblyList { get; set; }
    }
}
