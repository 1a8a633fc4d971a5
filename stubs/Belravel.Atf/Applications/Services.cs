// Stand-in for the outside Belravel.Atf framework: the shell's registries and small services (documents,
// contexts, file dialogs, settings, outputs, error dialogs) and their contracts. Written from this project's
// callers.
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.ComponentModel.Composition;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using System.Xml;
using Belravel.Atf.Adaptation;

namespace Belravel.Atf.Applications
{
    #region Documents

    public class DocumentClientInfo
    {
        public DocumentClientInfo()
            : this(string.Empty, new string[0], null, null, true)
        {
        }

        public DocumentClientInfo(string fileType, string extension, string newIconName, string openIconName)
            : this(fileType, new[] { extension }, newIconName, openIconName, true)
        {
        }

        public DocumentClientInfo(string fileType, string[] extensions, string newIconName, string openIconName, bool multiDocument)
        {
            FileType = fileType;
            Extensions = extensions;
            NewIconName = newIconName;
            OpenIconName = openIconName;
            MultiDocument = multiDocument;
        }

        public string FileType { get; set; }

        public string[] Extensions { get; set; }

        public string NewIconName { get; set; }

        public string OpenIconName { get; set; }

        public bool MultiDocument { get; set; }

        /// <summary>The folder the open and save dialogs start in, or null.</summary>
        public string InitialDirectory { get; set; }

        public string DefaultExtension
        {
            get { return Extensions != null && Extensions.Length > 0 ? Extensions[0] : string.Empty; }
        }

        public bool IsCompatiblePath(string path)
        {
            string extension = Path.GetExtension(path);
            return Extensions != null && Extensions.Any(e => string.Equals(e, extension, StringComparison.OrdinalIgnoreCase));
        }

        public bool IsCompatibleUri(Uri uri)
        {
            return uri != null && IsCompatiblePath(uri.IsAbsoluteUri ? uri.LocalPath : uri.OriginalString);
        }
    }

    public interface IDocumentClient
    {
        DocumentClientInfo Info { get; }

        bool CanOpen(Uri uri);

        IDocument Open(Uri uri);

        void Show(IDocument document);

        void Save(IDocument document, Uri uri);

        void Close(IDocument document);
    }

    public interface IDocumentRegistry
    {
        IDocument ActiveDocument { get; set; }

        T GetActiveDocument<T>() where T : class;

        IEnumerable<IDocument> Documents { get; }

        void Add(IDocument document);

        void Remove(IDocument document);

        event EventHandler ActiveDocumentChanging;
        event EventHandler ActiveDocumentChanged;
        event EventHandler<ItemInsertedEventArgs<IDocument>> DocumentAdded;
        event EventHandler<ItemRemovedEventArgs<IDocument>> DocumentRemoved;
    }

    public interface IDocumentService
    {
        IDocument OpenNewDocument(IDocumentClient client);

        IDocument OpenExistingDocument(IDocumentClient client, Uri uri);

        bool Save(IDocument document);

        bool SaveAs(IDocument document);

        bool Close(IDocument document);

        event EventHandler<DocumentEventArgs> DocumentOpened;
        event EventHandler<DocumentEventArgs> DocumentSaved;
        event EventHandler<DocumentEventArgs> DocumentClosed;
    }

    public class DocumentEventArgs : EventArgs
    {
        public readonly IDocument Document;

        public DocumentEventArgs(IDocument document)
        {
            Document = document;
        }
    }

    [Export(typeof(IDocumentRegistry))]
    [Export(typeof(DocumentRegistry))]
    [PartCreationPolicy(CreationPolicy.Shared)]
    public class DocumentRegistry : IDocumentRegistry
    {
        private readonly List<IDocument> m_documents = new List<IDocument>();
        private IDocument m_active;

        public event EventHandler ActiveDocumentChanging;
        public event EventHandler ActiveDocumentChanged;
        public event EventHandler<ItemInsertedEventArgs<IDocument>> DocumentAdded;
        public event EventHandler<ItemRemovedEventArgs<IDocument>> DocumentRemoved;

        /// <summary>Setting a document not yet registered adds it.</summary>
        public IDocument ActiveDocument
        {
            get { return m_active; }
            set
            {
                if (value != null && !m_documents.Contains(value))
                {
                    Add(value);
                }
                if (m_active == value)
                {
                    return;
                }
                ActiveDocumentChanging?.Invoke(this, EventArgs.Empty);
                m_active = value;
                if (value != null)
                {
                    // Most recently active last.
                    m_documents.Remove(value);
                    m_documents.Add(value);
                }
                ActiveDocumentChanged?.Invoke(this, EventArgs.Empty);
            }
        }

        public T GetActiveDocument<T>() where T : class
        {
            return m_active.As<T>();
        }

        public T GetMostRecentDocument<T>() where T : class
        {
            for (int i = m_documents.Count - 1; i >= 0; i--)
            {
                T t = m_documents[i].As<T>();
                if (t != null)
                {
                    return t;
                }
            }
            return null;
        }

        public IEnumerable<IDocument> Documents
        {
            get { return m_documents.ToArray(); }
        }

        public void Add(IDocument document)
        {
            if (m_documents.Contains(document))
            {
                return;
            }
            m_documents.Insert(0, document);
            DocumentAdded?.Invoke(this, new ItemInsertedEventArgs<IDocument>(0, document));
        }

        public void Remove(IDocument document)
        {
            int index = m_documents.IndexOf(document);
            if (index < 0)
            {
                return;
            }
            m_documents.RemoveAt(index);
            DocumentRemoved?.Invoke(this, new ItemRemovedEventArgs<IDocument>(index, document));
            if (m_active == document)
            {
                ActiveDocument = m_documents.Count > 0 ? m_documents[m_documents.Count - 1] : null;
            }
        }
    }

    #endregion

    #region Contexts

    public interface IContextRegistry
    {
        object ActiveContext { get; set; }

        T GetActiveContext<T>() where T : class;

        T GetMostRecentContext<T>() where T : class;

        IEnumerable<object> Contexts { get; }

        bool RemoveContext(object context);

        event EventHandler ActiveContextChanging;
        event EventHandler ActiveContextChanged;
        event EventHandler<ItemInsertedEventArgs<object>> ContextAdded;
        event EventHandler<ItemRemovedEventArgs<object>> ContextRemoved;
    }

    [Export(typeof(IContextRegistry))]
    [Export(typeof(ContextRegistry))]
    [PartCreationPolicy(CreationPolicy.Shared)]
    public class ContextRegistry : IContextRegistry
    {
        private readonly List<object> m_contexts = new List<object>();
        private object m_active;

        public event EventHandler ActiveContextChanging;
        public event EventHandler ActiveContextChanged;
        public event EventHandler<ItemInsertedEventArgs<object>> ContextAdded;
        public event EventHandler<ItemRemovedEventArgs<object>> ContextRemoved;

        public object ActiveContext
        {
            get { return m_active; }
            set
            {
                if (value != null && !m_contexts.Contains(value))
                {
                    m_contexts.Add(value);
                    ContextAdded?.Invoke(this, new ItemInsertedEventArgs<object>(m_contexts.Count - 1, value));
                }
                if (m_active == value)
                {
                    return;
                }
                ActiveContextChanging?.Invoke(this, EventArgs.Empty);
                m_active = value;
                if (value != null)
                {
                    m_contexts.Remove(value);
                    m_contexts.Add(value);
                }
                ActiveContextChanged?.Invoke(this, EventArgs.Empty);
            }
        }

        public T GetActiveContext<T>() where T : class
        {
            return m_active.As<T>();
        }

        public T GetMostRecentContext<T>() where T : class
        {
            for (int i = m_contexts.Count - 1; i >= 0; i--)
            {
                T t = m_contexts[i].As<T>();
                if (t != null)
                {
                    return t;
                }
            }
            return null;
        }

        public IEnumerable<object> Contexts
        {
            get { return m_contexts.ToArray(); }
        }

        public bool RemoveContext(object context)
        {
            int index = m_contexts.IndexOf(context);
            if (index < 0)
            {
                return false;
            }
            m_contexts.RemoveAt(index);
            ContextRemoved?.Invoke(this, new ItemRemovedEventArgs<object>(index, context));
            if (m_active == context)
            {
                ActiveContext = m_contexts.Count > 0 ? m_contexts[m_contexts.Count - 1] : null;
            }
            return true;
        }
    }

    #endregion

    #region File dialogs


    [Export(typeof(IFileDialogService))]
    [Export(typeof(FileDialogService))]
    [PartCreationPolicy(CreationPolicy.Shared)]
    public class FileDialogService : IFileDialogService
    {
        [Import(AllowDefault = true)]
        private Form m_mainForm = null;

        public string InitialDirectory { get; set; }

        public DialogResult OpenFileName(ref string pathName, string filter)
        {
            using (OpenFileDialog dialog = new OpenFileDialog())
            {
                Prepare(dialog, pathName, filter);
                DialogResult result = dialog.ShowDialog(m_mainForm);
                if (result == DialogResult.OK)
                {
                    pathName = dialog.FileName;
                    InitialDirectory = Path.GetDirectoryName(pathName);
                }
                return result;
            }
        }

        public DialogResult OpenFileNames(ref string[] pathNames, string filter)
        {
            using (OpenFileDialog dialog = new OpenFileDialog())
            {
                dialog.Multiselect = true;
                Prepare(dialog, pathNames != null && pathNames.Length > 0 ? pathNames[0] : null, filter);
                DialogResult result = dialog.ShowDialog(m_mainForm);
                if (result == DialogResult.OK)
                {
                    pathNames = dialog.FileNames;
                    InitialDirectory = Path.GetDirectoryName(pathNames[0]);
                }
                return result;
            }
        }

        public DialogResult SaveFileName(ref string pathName, string filter)
        {
            using (SaveFileDialog dialog = new SaveFileDialog())
            {
                Prepare(dialog, pathName, filter);
                DialogResult result = dialog.ShowDialog(m_mainForm);
                if (result == DialogResult.OK)
                {
                    pathName = dialog.FileName;
                    InitialDirectory = Path.GetDirectoryName(pathName);
                }
                return result;
            }
        }

        public bool PathExists(string pathName)
        {
            return File.Exists(pathName);
        }

        public FileDialogResult ConfirmFileClose(string message)
        {
            DialogResult result = MessageBox.Show(m_mainForm, message, "Close", MessageBoxButtons.YesNoCancel, MessageBoxIcon.Question);
            return result == DialogResult.Yes ? FileDialogResult.Yes : result == DialogResult.No ? FileDialogResult.No : FileDialogResult.Cancel;
        }

        private void Prepare(FileDialog dialog, string pathName, string filter)
        {
            dialog.Filter = string.IsNullOrEmpty(filter) ? "All files (*.*)|*.*" : filter;
            if (!string.IsNullOrEmpty(pathName))
            {
                dialog.FileName = Path.GetFileName(pathName);
                string directory = Path.GetDirectoryName(pathName);
                if (!string.IsNullOrEmpty(directory))
                {
                    dialog.InitialDirectory = directory;
                    return;
                }
            }
            if (!string.IsNullOrEmpty(InitialDirectory))
            {
                dialog.InitialDirectory = InitialDirectory;
            }
        }
    }

    #endregion

    #region Settings

    public interface ISettingsService
    {
        void RegisterSettings(object identifier, params System.ComponentModel.PropertyDescriptor[] settings);

        void RegisterUserSettings(string pathName, params System.ComponentModel.PropertyDescriptor[] settings);

        void LoadSettings();

        void SaveSettings();

        event EventHandler Reloaded;
    }

    /// <summary>Keeps registered settings in an XML file under the user's application data folder.</summary>
    [Export(typeof(ISettingsService))]
    [Export(typeof(SettingsService))]
    [Export(typeof(IInitializable))]
    [PartCreationPolicy(CreationPolicy.Shared)]
    public class SettingsService : ISettingsService, IInitializable
    {
        private readonly Dictionary<string, List<System.ComponentModel.PropertyDescriptor>> m_settings = new Dictionary<string, List<System.ComponentModel.PropertyDescriptor>>();
        private readonly Dictionary<string, List<System.ComponentModel.PropertyDescriptor>> m_userSettings = new Dictionary<string, List<System.ComponentModel.PropertyDescriptor>>();
        private XmlDocument m_loaded;

        [Import(AllowDefault = true)]
        private Form m_mainForm = null;

        public event EventHandler Reloaded;

        public string SettingsPath { get; set; }

        public SettingsService()
        {
            string product = Path.GetFileNameWithoutExtension(Application.ExecutablePath);
            SettingsPath = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData), product, "AppSettings.xml");
        }

        public virtual void Initialize()
        {
            LoadSettings();
            if (m_mainForm != null)
            {
                m_mainForm.FormClosed += (s, e) => SaveSettings();
            }
        }

        public IEnumerable<string> UserSettingsPaths
        {
            get { return m_userSettings.Keys; }
        }

        public IEnumerable<System.ComponentModel.PropertyDescriptor> GetUserSettings(string pathName)
        {
            List<System.ComponentModel.PropertyDescriptor> list;
            return m_userSettings.TryGetValue(pathName, out list) ? list : Enumerable.Empty<System.ComponentModel.PropertyDescriptor>();
        }

        public void RegisterSettings(object identifier, params System.ComponentModel.PropertyDescriptor[] settings)
        {
            string key = identifier.ToString();
            List<System.ComponentModel.PropertyDescriptor> list;
            if (!m_settings.TryGetValue(key, out list))
            {
                m_settings[key] = list = new List<System.ComponentModel.PropertyDescriptor>();
            }
            list.AddRange(settings);
            if (m_loaded != null)
            {
                Apply(key, list);
            }
        }

        public void RegisterSettings(object identifier, PropertyDescriptorCollection settings)
        {
            RegisterSettings(identifier, settings.Cast<System.ComponentModel.PropertyDescriptor>().ToArray());
        }

        public void RegisterUserSettings(string pathName, params System.ComponentModel.PropertyDescriptor[] settings)
        {
            List<System.ComponentModel.PropertyDescriptor> list;
            if (!m_userSettings.TryGetValue(pathName, out list))
            {
                m_userSettings[pathName] = list = new List<System.ComponentModel.PropertyDescriptor>();
            }
            list.AddRange(settings);
        }

        public void RegisterUserSettings(string pathName, PropertyDescriptorCollection settings)
        {
            RegisterUserSettings(pathName, settings.Cast<System.ComponentModel.PropertyDescriptor>().ToArray());
        }

        public void LoadSettings()
        {
            m_loaded = new XmlDocument();
            if (File.Exists(SettingsPath))
            {
                try
                {
                    m_loaded.Load(SettingsPath);
                }
                catch (XmlException)
                {
                    m_loaded = new XmlDocument();
                }
            }
            foreach (KeyValuePair<string, List<System.ComponentModel.PropertyDescriptor>> pair in m_settings)
            {
                Apply(pair.Key, pair.Value);
            }
            Reloaded?.Invoke(this, EventArgs.Empty);
        }

        private void Apply(string key, List<System.ComponentModel.PropertyDescriptor> settings)
        {
            if (m_loaded.DocumentElement == null)
            {
                return;
            }
            foreach (System.ComponentModel.PropertyDescriptor descriptor in settings)
            {
                XmlElement element = m_loaded.DocumentElement.SelectSingleNode("group[@id='" + key + "']/setting[@name='" + descriptor.Name + "']") as XmlElement;
                if (element == null || descriptor.IsReadOnly)
                {
                    continue;
                }
                try
                {
                    object value = descriptor.Converter.ConvertFromInvariantString(element.InnerText);
                    descriptor.SetValue(null, value);
                }
                catch (Exception)
                {
                    // A stored value that no longer fits the property is left out.
                }
            }
        }

        public void SaveSettings()
        {
            XmlDocument document = new XmlDocument();
            XmlElement root = document.CreateElement("settings");
            document.AppendChild(root);
            foreach (KeyValuePair<string, List<System.ComponentModel.PropertyDescriptor>> pair in m_settings)
            {
                XmlElement group = document.CreateElement("group");
                group.SetAttribute("id", pair.Key);
                root.AppendChild(group);
                foreach (System.ComponentModel.PropertyDescriptor descriptor in pair.Value)
                {
                    object value = descriptor.GetValue(null);
                    XmlElement setting = document.CreateElement("setting");
                    setting.SetAttribute("name", descriptor.Name);
                    setting.InnerText = value == null ? string.Empty : descriptor.Converter.ConvertToInvariantString(value);
                    group.AppendChild(setting);
                }
            }
            Directory.CreateDirectory(Path.GetDirectoryName(SettingsPath));
            document.Save(SettingsPath);
        }
    }

    #endregion

    #region Outputs and errors


    /// <summary>Hands messages to every composed IOutputWriter, or to the console when there is none.</summary>
    [Export(typeof(Outputs))]
    [Export(typeof(IInitializable))]
    [PartCreationPolicy(CreationPolicy.Shared)]
    public class Outputs : IInitializable
    {
        private static readonly List<IOutputWriter> s_writers = new List<IOutputWriter>();

        [ImportMany]
        private IEnumerable<IOutputWriter> m_writers = null;

        public void Initialize()
        {
            if (m_writers != null)
            {
                foreach (IOutputWriter writer in m_writers)
                {
                    if (!s_writers.Contains(writer))
                    {
                        s_writers.Add(writer);
                    }
                }
            }
        }

        public static void Write(OutputMessageType type, string message)
        {
            if (s_writers.Count == 0)
            {
                (type == OutputMessageType.Info ? Console.Out : Console.Error).Write(message);
                return;
            }
            foreach (IOutputWriter writer in s_writers.ToArray())
            {
                writer.Write(type, message);
            }
        }

        public static void WriteLine(OutputMessageType type, string message)
        {
            Write(type, message + Environment.NewLine);
        }

        public static void WriteLine(OutputMessageType type, string format, params object[] args)
        {
            WriteLine(type, string.Format(format, args));
        }

        public static void Clear()
        {
            foreach (IOutputWriter writer in s_writers.ToArray())
            {
                writer.Clear();
            }
        }
    }

    /// <summary>Shows error and warning outputs in a message box.</summary>
    [Export(typeof(IOutputWriter))]
    [Export(typeof(ErrorDialogService))]
    [PartCreationPolicy(CreationPolicy.Shared)]
    public class ErrorDialogService : IOutputWriter
    {
        [Import(AllowDefault = true)]
        private Form m_mainForm = null;

        public void Write(OutputMessageType type, string message)
        {
            if (type == OutputMessageType.Info)
            {
                return;
            }
            MessageBox.Show(m_mainForm, message, type.ToString(), MessageBoxButtons.OK, type == OutputMessageType.Error ? MessageBoxIcon.Error : MessageBoxIcon.Warning);
        }

        public void Clear()
        {
        }
    }

    #endregion
}
