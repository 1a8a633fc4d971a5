// Stand-in for the outside Pridaren framework: the standard command plug-ins of the DOM editors (file, edit, add, selection, lock, source control), drop converters, palette and thumbnails. Written from this project's callers.
using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Windows.Forms;
using Pridaren.Editors.Host.Internal;
using Pridaren.Editors.Plugins;
using Pridaren.Editors.Services;
using Pridaren.Editors.Commands;
using CommandServices = Belravel.Atf.Applications.CommandServices;
using CommandState = Belravel.Atf.Applications.CommandState;
using CommandVisibility = Belravel.Atf.Applications.CommandVisibility;
using ICommandService = Belravel.Atf.Applications.ICommandService;
using ISourceControlService = Belravel.Atf.Applications.ISourceControlService;
using SourceControlStatus = Belravel.Atf.Applications.SourceControlStatus;
using StandardCommand = Belravel.Atf.Applications.StandardCommand;
using StandardCommandGroup = Belravel.Atf.Applications.StandardCommandGroup;
using StandardMenu = Belravel.Atf.Applications.StandardMenu;

namespace Pridaren.Dom.Editors
{
    /// <summary>
    /// New, Open, Save, Save As and Close of the documents of the DOM document editors: New and
    /// Open once per document editor. The standard Save, Save As, Save All and Close commands
    /// that a derived class registers as its own and hands on are done here too.
    /// </summary>
    public class StandardFileCommands : CommandPlugin, Pridaren.Editors.Services.IDocumentClient
    {
        public enum Command
        {
            New,
            OpenExisting,
            Save,
            SaveAs,
            SaveAll,
            Close
        }

        /// <summary>
        /// The tag of a file command: what it does, and for New and Open, with which editor.
        /// </summary>
        public class FileCommandTag
        {
            public FileCommandTag(Command command, IDomDocumentEditor editor)
            {
                Command = command;
                Editor = editor;
            }

            public Command Command { get; private set; }
            public IDomDocumentEditor Editor { get; private set; }

            public override bool Equals(object obj)
            {
                FileCommandTag other = obj as FileCommandTag;
                return other != null && other.Command == Command && other.Editor == Editor;
            }

            public override int GetHashCode()
            {
                return Command.GetHashCode();
            }
        }

        private static readonly object FileMenu = StandardMenu.File;

        /// <summary>
        /// The file commands the standard commands stand for.
        /// </summary>
        private static readonly Dictionary<StandardCommand, Command> s_standardCommands = new Dictionary<StandardCommand, Command>
        {
            { StandardCommand.FileSave, Command.Save },
            { StandardCommand.FileSaveAs, Command.SaveAs },
            { StandardCommand.FileSaveAll, Command.SaveAll },
            { StandardCommand.FileClose, Command.Close },
        };

        private static FileCommandTag ToFileCommandTag(object commandTag)
        {
            Command command;
            if (commandTag is StandardCommand && s_standardCommands.TryGetValue((StandardCommand)commandTag, out command))
            {
                return new FileCommandTag(command, null);
            }
            return commandTag as FileCommandTag;
        }

        protected override bool Init(PluginDictionary plugins)
        {
            ICommandService commandService = plugins.GetPlugin<ICommandService>();
            if (commandService != null)
            {
                foreach (IDomDocumentEditor editor in plugins.GetPlugins<IDomDocumentEditor>())
                {
                    string name = editor.GetType().Name;
                    CommandServices.RegisterCommand(commandService, new FileCommandTag(Command.New, editor), FileMenu, null, "New " + name, null, this);
                    CommandServices.RegisterCommand(commandService, new FileCommandTag(Command.OpenExisting, editor), FileMenu, null, "Open " + name + "...", null, this);
                }
                CommandServices.RegisterCommand(commandService, new FileCommandTag(Command.Save, null), FileMenu, null, "&Save", null, Keys.Control | Keys.S, null, this);
                CommandServices.RegisterCommand(commandService, new FileCommandTag(Command.SaveAs, null), FileMenu, null, "Save &As...", null, this);
                CommandServices.RegisterCommand(commandService, new FileCommandTag(Command.Close, null), FileMenu, null, "&Close", null, this);
            }
            return true;
        }

        public override bool CanDoCommand(object commandTag)
        {
            FileCommandTag tag = ToFileCommandTag(commandTag);
            if (tag == null)
            {
                return false;
            }
            if (tag.Command == Command.SaveAll)
            {
                foreach (DomDocument document in DomDocument.OpenDocuments)
                {
                    if (document.Dirty)
                    {
                        return true;
                    }
                }
                return false;
            }
            return tag.Editor != null || DomDocument.ActiveDocument != null;
        }

        public override void DoCommand(object commandTag)
        {
            FileCommandTag tag = ToFileCommandTag(commandTag);
            if (tag == null)
            {
                return;
            }
            switch (tag.Command)
            {
                case Command.New:
                    OpenNewDocument(tag.Editor);
                    break;
                case Command.OpenExisting:
                    OpenExistingDocument(tag.Editor);
                    break;
                case Command.Save:
                    Save(DomDocument.ActiveDocument);
                    break;
                case Command.SaveAs:
                    SaveAs(DomDocument.ActiveDocument);
                    break;
                case Command.SaveAll:
                    SaveAll();
                    break;
                case Command.Close:
                    Close(DomDocument.ActiveDocument, null);
                    break;
            }
        }

        /// <summary>
        /// The filter of the file dialogs.
        /// </summary>
        protected virtual string FileFilter
        {
            get { return "All files (*.*)|*.*"; }
        }

        /// <summary>
        /// Makes an untitled document in the temporary folder.
        /// </summary>
        public virtual IDomDocument OpenNewDocument(IDomDocumentEditor editor)
        {
            Uri uri = new Uri(Path.Combine(Path.GetTempPath(), "Untitled" + Guid.NewGuid().ToString("N") + ".xml"));
            return editor.CreateNew(uri);
        }

        /// <summary>
        /// Asks for a file and opens it.
        /// </summary>
        public virtual bool OpenExistingDocument(IDomDocumentEditor editor)
        {
            IFileDialogService dialogs = Plugins.GetPlugin<IFileDialogService>();
            string path = null;
            if (dialogs == null || dialogs.OpenFileName(ref path, FileFilter) != DialogResult.OK)
            {
                return false;
            }
            return OpenDocument(editor, path) != null;
        }

        /// <summary>
        /// Opens the file, with the loading and loaded steps and exceptions handed to the overrides.
        /// </summary>
        public IDomDocument OpenDocument(IDomDocumentEditor editor, string path)
        {
            try
            {
                if (!OnDocumentLoading(path))
                {
                    return null;
                }
                DomDocument document = editor.Open(new Uri(Path.GetFullPath(path)));
                OnDocumentLoaded(document);
                return document;
            }
            catch (Exception e)
            {
                OnOpenException(e);
                return null;
            }
        }

        public virtual bool IsUntitled(IDocument document)
        {
            return document.Uri == null || Path.GetFileName(document.Uri.LocalPath).StartsWith("Untitled");
        }

        public virtual bool Save(IDomDocument document)
        {
            if (IsUntitled(document))
            {
                return SaveAs(document);
            }
            try
            {
                document.Write();
                return OnDocumentSaved(document);
            }
            catch (Exception e)
            {
                OnSaveException(e);
                return false;
            }
        }

        public virtual bool SaveAs(IDomDocument document)
        {
            IFileDialogService dialogs = Plugins.GetPlugin<IFileDialogService>();
            string path = document.PathName;
            if (dialogs == null || dialogs.SaveFileName(ref path, FileFilter) != DialogResult.OK)
            {
                return false;
            }
            document.Uri = new Uri(Path.GetFullPath(path));
            try
            {
                document.Write();
                return OnDocumentSaved(document);
            }
            catch (Exception e)
            {
                OnSaveException(e);
                return false;
            }
        }

        protected virtual bool OnDocumentLoading(string filePath)
        {
            return true;
        }

        protected virtual void OnDocumentLoaded(IDomDocument document)
        {
        }

        protected virtual bool OnDocumentSaved(IDomDocument document)
        {
            return true;
        }

        protected virtual void OnOpenException(Exception ex)
        {
            MessageBox.Show(ex.Message, "Open");
        }

        protected virtual void OnSaveException(Exception ex)
        {
            MessageBox.Show(ex.Message, "Save");
        }

        /// <summary>
        /// Whether an empty document is made when the application starts.
        /// </summary>
        public bool AutoNewDocument { get; set; }

        /// <summary>
        /// The document the user works on, or null.
        /// </summary>
        protected IDomDocument ActiveDocument
        {
            get { return DomDocument.ActiveDocument; }
        }

        void Pridaren.Editors.Services.IDocumentClient.OpenDocument(string path, string documentType)
        {
            OpenDocument(path, documentType);
        }

        /// <summary>
        /// Opens the file with the document editor of the given file type.
        /// </summary>
        public IDomDocument OpenDocument(string path, string fileType)
        {
            foreach (IDomDocumentEditor editor in Plugins.GetPlugins<IDomDocumentEditor>())
            {
                if (editor.EditorInfo != null && editor.EditorInfo.FileType == fileType)
                {
                    return OpenDocument(editor, path);
                }
            }
            return null;
        }

        /// <summary>
        /// Shows a short message in the main form's status line.
        /// </summary>
        protected void ShowStatus(string message)
        {
            IApplicationHostService host = Plugins.GetPlugin<IApplicationHostService>();
            if (host != null && host.MainForm != null)
            {
                host.MainForm.Text = host.MainForm.Text.Split('-')[0].Trim() + " - " + message;
            }
        }

        /// <summary>
        /// The documents open in every document editor.
        /// </summary>
        public IEnumerable<DomDocument> OpenDocuments
        {
            get { return DomDocument.OpenDocuments; }
        }

        /// <summary>
        /// Saves every dirty open document.
        /// </summary>
        public void SaveAll()
        {
            foreach (DomDocument document in new List<DomDocument>(DomDocument.OpenDocuments))
            {
                if (document.Dirty)
                {
                    Save(document);
                }
            }
        }

        /// <summary>
        /// Closes the document, first asking to save it when it is dirty; false when the user
        /// cancels or the save fails. The question names the document by its file; the caller's
        /// key for the close is not shown (the stand-in has one way to close: ask, then close).
        /// </summary>
        public virtual bool Close(IDomDocument document, string closeKey)
        {
            DomDocument domDocument = document as DomDocument;
            if (domDocument.Dirty)
            {
                DialogResult result = MessageBox.Show("Save changes to " + domDocument.PathName + "?", "Close", MessageBoxButtons.YesNoCancel);
                if (result == DialogResult.Cancel)
                {
                    return false;
                }
                if (result == DialogResult.Yes && !Save(document))
                {
                    return false;
                }
            }
            domDocument.Editor.Close(domDocument);
            return true;
        }
    }

    /// <summary>
    /// Cut, copy, paste and delete on the active document.
    /// TODO(F/G): the command state update (G's command state) comes with G.
    /// </summary>
    public class StandardEditCommands : EditorCommandPlugin
    {
        protected override bool DoCommand(object commandTag, DomEditor editor, bool doing)
        {
            return false;
        }

        /// <summary>
        /// Called after a command is done.
        /// </summary>
        protected virtual void DoAfterCommand(object commandTag, DomEditor editor)
        {
        }

        /// <summary>
        /// Called with the clones about to be inserted by a paste.
        /// </summary>
        protected virtual void OnPasting(ClipboardEventArgs e)
        {
        }
    }

    /// <summary>
    /// The Add menu: one command per type the palette offers.
    /// </summary>
    public class StandardAddCommands : CommandPlugin
    {
    }

    /// <summary>
    /// Select all, select none and invert selection.
    /// </summary>
    public class StandardSelectionCommands : EditorCommandPlugin
    {
        protected override bool DoCommand(object commandTag, DomEditor editor, bool doing)
        {
            return false;
        }
    }

    /// <summary>
    /// Lock and unlock of the selected objects.
    /// </summary>
    public class StandardLockCommands : EditorCommandPlugin
    {
        protected override bool DoCommand(object commandTag, DomEditor editor, bool doing)
        {
            return false;
        }
    }

    /// <summary>
    /// Check out, add and revert of the active document's file.
    /// </summary>
    public class SourceControlCommands : CommandPlugin
    {
    }

    /// <summary>
    /// Turns dropped file paths into objects.
    /// </summary>
    public class PathDropConverter : PluginBase
    {
    }

    /// <summary>
    /// Turns dropped palette types into objects.
    /// </summary>
    public class TypeDropConverter : PluginBase
    {
    }

    public class AssetDropConverter : PluginBase
    {
    }

    public class PrototypeDropConverter : PluginBase
    {
    }

    /// <summary>
    /// The types the user can add, shown as a list to drag from.
    /// </summary>
    public class DomPalette : DomView
    {
        private ListBox m_list = new ListBox();
        private List<DomComplexType> m_types = new List<DomComplexType>();

        public DomPalette()
        {
            m_list.Dock = DockStyle.Left;
        }

        public override Control Control
        {
            get { return m_list; }
        }

        public IEnumerable<DomComplexType> Types
        {
            get { return m_types; }
        }

        public void RegisterTypes(IEnumerable<DomComplexType> types)
        {
            foreach (DomComplexType type in types)
            {
                if (!m_types.Contains(type))
                {
                    m_types.Add(type);
                    m_list.Items.Add(type);
                }
            }
        }

        public void UnregisterTypes(IEnumerable<DomComplexType> types)
        {
            foreach (DomComplexType type in types)
            {
                m_types.Remove(type);
                m_list.Items.Remove(type);
            }
        }
    }

    /// <summary>
    /// Makes thumbnails of assets with the first resolver that can.
    /// </summary>
    public class ThumbnailService : PluginBase
    {
        private List<IThumbnailResolver> m_resolvers = new List<IThumbnailResolver>();

        public void RegisterResolver(IThumbnailResolver resolver)
        {
            m_resolvers.Add(resolver);
        }

        public Image GetThumbnail(IAsset asset)
        {
            foreach (IThumbnailResolver resolver in m_resolvers)
            {
                if (resolver.CanResolve(asset))
                {
                    return resolver.Resolve(asset);
                }
            }
            return null;
        }

        /// <summary>
        /// The local path of the asset's file, or null.
        /// </summary>
        public static string GetAssetPath(IAsset asset)
        {
            if (asset == null || asset.SourceUri == null)
            {
                return null;
            }
            return asset.SourceUri.IsAbsoluteUri ? asset.SourceUri.LocalPath : asset.SourceUri.OriginalString;
        }
    }

    /// <summary>
    /// The properties of a prefab instance.
    /// </summary>
    public class PrefabInstanceProperties : DomTypeDescriptorInterface
    {
    }
}
