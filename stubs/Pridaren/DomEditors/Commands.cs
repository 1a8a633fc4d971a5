// Stand-in for the outside Pridaren framework: the standard command plug-ins of the DOM editors (file, edit, add, selection, lock, source control), drop converters, palette and thumbnails. Written from this project's callers.
using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Linq;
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
                    string name = editor.EditorInfo.FileType;
                    CommandServices.RegisterCommand(commandService, new FileCommandTag(Command.New, editor), FileMenu, null, "New " + name, null, this);
                    CommandServices.RegisterCommand(commandService, new FileCommandTag(Command.OpenExisting, editor), FileMenu, null, "Open " + name + "...", null, this);
                }
                CommandServices.RegisterCommand(commandService, StandardCommand.FileSave, FileMenu, null, "&Save", null, Keys.Control | Keys.S, null, this);
                CommandServices.RegisterCommand(commandService, StandardCommand.FileSaveAs, FileMenu, null, "Save &As...", null, this);
                CommandServices.RegisterCommand(commandService, StandardCommand.FileClose, FileMenu, null, "&Close", null, this);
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
    /// Puts objects under a parent, or takes them out of their tree, as one undoable step; undo
    /// puts each object back in the place it had.
    /// </summary>
    internal class ChildrenCommand : Command
    {
        private DomObject m_parent;
        private List<DomObject> m_children;
        private List<ChildEventArgs> m_places = new List<ChildEventArgs>();

        /// <summary>
        /// With a parent the children are added under it; with none they are removed.
        /// </summary>
        public ChildrenCommand(string name, DomObject parent, IEnumerable<DomObject> children)
            : base(name)
        {
            m_parent = parent;
            m_children = new List<DomObject>(children);
        }

        /// <summary>
        /// Moves every child, or none when a validator refuses one.
        /// </summary>
        public override void Do()
        {
            m_places.Clear();
            try
            {
                foreach (DomObject child in m_children)
                {
                    if (m_parent != null)
                    {
                        DomLogicalHierarchy.AddChild(m_parent, child);
                        m_places.Add(PlaceOf(child));
                    }
                    else if (child.Parent != null)
                    {
                        ChildEventArgs place = PlaceOf(child);
                        child.Parent.RemoveChild(child);
                        m_places.Add(place);
                    }
                }
            }
            catch (InvalidTransactionException)
            {
                Undo();
                throw;
            }
        }

        public override void Undo()
        {
            for (int i = m_places.Count - 1; i >= 0; i--)
            {
                ChildEventArgs place = m_places[i];
                if (m_parent != null)
                {
                    place.Parent.RemoveChild(place.NewChild);
                }
                else
                {
                    place.Parent.InsertChild(place.MetaElement, place.Index, place.NewChild);
                }
            }
        }

        private static ChildEventArgs PlaceOf(DomObject child)
        {
            return new ChildEventArgs(child.Parent, child.MetaElement, null, child, child.Parent.GetChildren(child.MetaElement).IndexOf(child));
        }
    }

    /// <summary>
    /// Sets an attribute of several objects to one value as one undoable step.
    /// </summary>
    internal class AttributeCommand : Command
    {
        private List<KeyValuePair<DomObject, DomMetaAttribute>> m_targets;
        private object m_value;
        private List<object> m_oldValues = new List<object>();

        public AttributeCommand(string name, IEnumerable<KeyValuePair<DomObject, DomMetaAttribute>> targets, object value)
            : base(name)
        {
            m_targets = new List<KeyValuePair<DomObject, DomMetaAttribute>>(targets);
            m_value = value;
        }

        public override void Do()
        {
            m_oldValues.Clear();
            foreach (KeyValuePair<DomObject, DomMetaAttribute> target in m_targets)
            {
                m_oldValues.Add(target.Key.GetAttribute(target.Value));
                target.Key.SetAttribute(target.Value, m_value);
            }
        }

        public override void Undo()
        {
            for (int i = 0; i < m_targets.Count; i++)
            {
                m_targets[i].Key.SetAttribute(m_targets[i].Value, m_oldValues[i]);
            }
        }
    }

    /// <summary>
    /// Undo, Redo, Cut, Copy, Paste and Delete on the document of the active editor: on the
    /// objects of its selection, through its command queue. Pasted copies go where the selected
    /// object is (into it when it is a folder), else where the copies came from.
    /// </summary>
    public class StandardEditCommands : EditorCommandPlugin
    {
        private static List<DomObject> s_clipboard = new List<DomObject>();
        private static DomObject s_copiedFrom;

        protected override bool Init(PluginDictionary plugins)
        {
            RegisterCommands(StandardMenu.Edit, StandardCommandGroup.EditUndo,
                StandardCommand.EditUndo, "&Undo", "Undo the last change",
                StandardCommand.EditRedo, "&Redo", "Redo the last change undone");
            RegisterCommands(StandardMenu.Edit, StandardCommandGroup.EditCut,
                StandardCommand.EditCut, "Cu&t", "Cut the selection to the clipboard",
                StandardCommand.EditCopy, "&Copy", "Copy the selection to the clipboard",
                StandardCommand.EditPaste, "&Paste", "Paste the clipboard",
                StandardCommand.EditDelete, "&Delete", "Delete the selection");
            return true;
        }

        protected override bool DoCommand(object commandTag, DomEditor editor, bool doing)
        {
            DomEditorContext context = editor.Context;
            if (!(commandTag is StandardCommand) || context == null)
            {
                return false;
            }
            CommandQueue queue = context.CommandQueue;
            IList<DomObject> selected = DomObject.GetRootDomObjects(editor.LogicalSelection);
            bool canDo = false;
            switch ((StandardCommand)commandTag)
            {
                case StandardCommand.EditUndo:
                    canDo = queue.CanUndo;
                    if (canDo && doing)
                    {
                        queue.Undo();
                    }
                    break;
                case StandardCommand.EditRedo:
                    canDo = queue.CanRedo;
                    if (canDo && doing)
                    {
                        queue.Redo();
                    }
                    break;
                case StandardCommand.EditCopy:
                    canDo = selected.Count > 0;
                    if (canDo && doing)
                    {
                        Copy(selected);
                    }
                    break;
                case StandardCommand.EditCut:
                case StandardCommand.EditDelete:
                    canDo = selected.Count > 0 && selected.All(o => o.Parent != null);
                    if (canDo && doing)
                    {
                        if ((StandardCommand)commandTag == StandardCommand.EditCut)
                        {
                            Copy(selected);
                        }
                        context.Recorder.RecordAndDo(new ChildrenCommand(GetCommandName(commandTag, editor), null, selected));
                        context.Selection.Clear();
                    }
                    break;
                case StandardCommand.EditPaste:
                    DomObject start = selected.Count > 0 ? selected[selected.Count - 1] : s_copiedFrom;
                    DomDocument document = context as DomDocument;
                    DomObject parent = s_clipboard.Count == 0 || start == null || document == null || start.Collection != document.MasterCollection ? null : DomLogicalHierarchy.FindParent(start, s_clipboard);
                    canDo = parent != null;
                    if (canDo && doing)
                    {
                        List<DomObject> clones = s_clipboard.ConvertAll(o => o.Clone());
                        OnPasting(new ClipboardEventArgs(clones));
                        clones.ForEach(o => NameUniquely(o, document.MasterCollection));
                        context.Recorder.RecordAndDo(new ChildrenCommand(GetCommandName(commandTag, editor), parent, clones));
                        context.Selection.SetRange(clones.Select(o => new Belravel.Atf.Path<DomObject>(o.GetPath())));
                    }
                    break;
            }
            if (canDo && doing)
            {
                DoAfterCommand(commandTag, editor);
            }
            return canDo;
        }

        /// <summary>
        /// Shows what Undo and Redo would undo and redo.
        /// </summary>
        protected override void UpdateCommand(object commandTag, CommandState state, DomEditor editor)
        {
            if (editor.Context == null)
            {
                return;
            }
            if (Equals(commandTag, StandardCommand.EditUndo))
            {
                state.Text = "&Undo " + editor.Context.CommandQueue.UndoName;
            }
            else if (Equals(commandTag, StandardCommand.EditRedo))
            {
                state.Text = "&Redo " + editor.Context.CommandQueue.RedoName;
            }
        }

        /// <summary>
        /// The command's menu text, as Undo shows it.
        /// </summary>
        protected override string GetCommandName(object commandTag, DomEditor editor)
        {
            return CommandService.GetCommandInfo(commandTag).DisplayedMenuText.Replace("&", string.Empty);
        }

        /// <summary>
        /// Keeps copies of the objects, so later changes to them are not pasted.
        /// </summary>
        private static void Copy(IList<DomObject> selected)
        {
            s_clipboard = selected.Select(o => o.Clone()).ToList();
            s_copiedFrom = selected[selected.Count - 1].Parent;
        }

        /// <summary>
        /// Gives a pasted copy whose name the document already has the name with the next free
        /// number (cabinet1 becomes cabinet2).
        /// </summary>
        private static void NameUniquely(DomObject copy, DomCollection collection)
        {
            DomMetaAttribute nameAttribute = copy.Type.GetAttribute("name");
            string name = nameAttribute == null ? null : copy.GetAttribute(nameAttribute) as string;
            if (string.IsNullOrEmpty(name) || collection.FindId(name) == null)
            {
                return;
            }
            string baseName = name.TrimEnd("0123456789".ToCharArray());
            for (int i = 1; collection.FindId(name) != null; i++)
            {
                name = baseName + i;
            }
            copy.SetAttribute(nameAttribute, name);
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
    /// Add commands, one per type the palette offers: a new object of the type goes where the
    /// selected object is (into it when it is a folder), else under the first object of the
    /// document that can hold it. The context menu of a view offers the types that can go under
    /// the object clicked.
    /// </summary>
    public class StandardAddCommands : EditorCommandPlugin
    {
        private static readonly object AddMenu = "Add";

        /// <summary>
        /// The tag of the command that adds an object of the type.
        /// </summary>
        private class AddCommandTag
        {
            public AddCommandTag(DomComplexType type)
            {
                Type = type;
            }

            public DomComplexType Type { get; private set; }

            public override bool Equals(object obj)
            {
                AddCommandTag other = obj as AddCommandTag;
                return other != null && other.Type == Type;
            }

            public override int GetHashCode()
            {
                return Type.GetHashCode();
            }
        }

        private List<DomComplexType> m_types = new List<DomComplexType>();

        protected override void OnAfterInitialization(PluginDictionary plugins)
        {
            DomPalette palette = plugins.GetPlugin<DomPalette>();
            if (palette != null && CommandService != null)
            {
                CommandServices.RegisterMenu(CommandService, AddMenu, "&Add", "Add objects of the palette's types");
                palette.TypesChanged += delegate { RegisterTypes(palette.Types); };
                RegisterTypes(palette.Types);
            }
        }

        /// <summary>
        /// Makes the Add menu hold one command for each of the types.
        /// </summary>
        private void RegisterTypes(IEnumerable<DomComplexType> types)
        {
            foreach (DomComplexType type in m_types)
            {
                CommandService.UnregisterCommand(new AddCommandTag(type), this);
            }
            m_types = new List<DomComplexType>(types);
            foreach (DomComplexType type in m_types)
            {
                string name = Annotations.GetDescription(type) ?? type.Name.Name;
                CommandServices.RegisterCommand(CommandService, new AddCommandTag(type), AddMenu, null, name, "Add a new " + name, Keys.None, null, CommandVisibility.Menu | CommandVisibility.ContextMenu, this);
            }
        }

        protected override bool DoCommand(object commandTag, DomEditor editor, bool doing)
        {
            AddCommandTag tag = commandTag as AddCommandTag;
            DomDocument document = editor.Context as DomDocument;
            if (tag == null || document == null || document.RootDomObject == null)
            {
                return false;
            }
            DomObject domObject = new DomObject(tag.Type);
            Belravel.Atf.Path<DomObject> selected = document.Selection.LastSelected;
            DomObject parent = DomLogicalHierarchy.FindParent(selected == null ? document.RootDomObject : selected.Last, new DomObject[] { domObject });
            if (parent != null && doing)
            {
                SetDefaultName.Invoke(domObject);
                document.Recorder.RecordAndDo(new ChildrenCommand("Add " + tag.Type.Name.Name, parent, new DomObject[] { domObject }));
                document.Selection.Set(new Belravel.Atf.Path<DomObject>(domObject.GetPath()));
            }
            return parent != null;
        }

        /// <summary>
        /// The Add commands whose objects can go under the object clicked.
        /// </summary>
        public override IEnumerable<object> GetPopupCommandTags(object target, object clicked)
        {
            DomObject domObject = clicked as DomObject;
            List<object> tags = new List<object>();
            foreach (DomComplexType type in m_types)
            {
                if (domObject != null && DomLogicalHierarchy.CanAddChild(domObject, new DomObject(type)))
                {
                    tags.Add(new AddCommandTag(type));
                }
            }
            return tags;
        }
    }

    /// <summary>
    /// Select All, Select None and Invert Selection over the objects of the active editor's
    /// document: those the views show, every object below the root.
    /// </summary>
    public class StandardSelectionCommands : EditorCommandPlugin
    {
        protected override bool Init(PluginDictionary plugins)
        {
            RegisterCommands(StandardMenu.Edit, StandardCommandGroup.EditSelectAll,
                StandardCommand.EditSelectAll, "Select &All", "Select all objects",
                StandardCommand.EditDeselectAll, "Select &None", "Clear the selection",
                StandardCommand.EditInvertSelection, "&Invert Selection", "Select the objects not selected, and only those");
            return true;
        }

        protected override bool DoCommand(object commandTag, DomEditor editor, bool doing)
        {
            DomDocument document = editor.Context as DomDocument;
            if (!(commandTag is StandardCommand) || document == null || document.RootDomObject == null)
            {
                return false;
            }
            Belravel.Atf.Selection<Belravel.Atf.Path<DomObject>> selection = document.Selection;
            List<Belravel.Atf.Path<DomObject>> all = new List<Belravel.Atf.Path<DomObject>>();
            AddPaths(new Belravel.Atf.Path<DomObject>(document.RootDomObject), all);
            IEnumerable<Belravel.Atf.Path<DomObject>> newSelection;
            switch ((StandardCommand)commandTag)
            {
                case StandardCommand.EditSelectAll:
                    newSelection = all;
                    break;
                case StandardCommand.EditDeselectAll:
                    newSelection = new Belravel.Atf.Path<DomObject>[0];
                    break;
                case StandardCommand.EditInvertSelection:
                    newSelection = all.Where(path => !selection.Contains(path)).ToList();
                    break;
                default:
                    return false;
            }
            bool canDo = all.Count > 0 && (selection.Count > 0 || newSelection.Any());
            if (canDo && doing)
            {
                selection.SetRange(newSelection);
            }
            return canDo;
        }

        private static void AddPaths(Belravel.Atf.Path<DomObject> parent, List<Belravel.Atf.Path<DomObject>> paths)
        {
            foreach (DomObject child in DomLogicalHierarchy.GetChildren(parent.Last))
            {
                Belravel.Atf.Path<DomObject> path = parent + child;
                paths.Add(path);
                AddPaths(path, paths);
            }
        }
    }

    /// <summary>
    /// Lock and Unlock of the selected objects that can be locked.
    /// </summary>
    public class StandardLockCommands : EditorCommandPlugin
    {
        public enum Command
        {
            Lock,
            Unlock
        }

        protected override bool Init(PluginDictionary plugins)
        {
            RegisterCommands(StandardMenu.Edit, StandardCommandGroup.EditOther,
                Command.Lock, "&Lock", "Lock the selected objects",
                Command.Unlock, "U&nlock", "Unlock the selected objects");
            return true;
        }

        protected override bool DoCommand(object commandTag, DomEditor editor, bool doing)
        {
            if (!(commandTag is Command) || editor.Context == null)
            {
                return false;
            }
            bool locking = (Command)commandTag == Command.Lock;
            List<KeyValuePair<DomObject, DomMetaAttribute>> targets = new List<KeyValuePair<DomObject, DomMetaAttribute>>();
            foreach (DomObject domObject in DomObject.GetRootDomObjects(editor.LogicalSelection))
            {
                ILockable lockable = domObject.CreateInterface<ILockable>();
                if (lockable != null && lockable.IsLocked != locking)
                {
                    targets.Add(new KeyValuePair<DomObject, DomMetaAttribute>(domObject, lockable.LockedAttribute));
                }
            }
            if (targets.Count > 0 && doing)
            {
                editor.Context.Recorder.RecordAndDo(new AttributeCommand(commandTag.ToString(), targets, locking));
            }
            return targets.Count > 0;
        }
    }

    /// <summary>
    /// Check Out, Add and Check In of the active document's file, through the source control
    /// service when the application has one.
    /// </summary>
    public class SourceControlCommands : CommandPlugin
    {
        public enum Command
        {
            CheckOut,
            Add,
            CheckIn
        }

        private static readonly Dictionary<Command, SourceControlStatus[]> s_statuses = new Dictionary<Command, SourceControlStatus[]>
        {
            { Command.CheckOut, new SourceControlStatus[] { SourceControlStatus.CheckedIn } },
            { Command.Add, new SourceControlStatus[] { SourceControlStatus.NotControlled } },
            { Command.CheckIn, new SourceControlStatus[] { SourceControlStatus.CheckedOut, SourceControlStatus.Addded } },
        };

        protected override bool Init(PluginDictionary plugins)
        {
            RegisterCommands(StandardMenu.File, null,
                Command.CheckOut, "Source Control/Check Out", "Check out the document's file",
                Command.Add, "Source Control/Add", "Add the document's file to source control",
                Command.CheckIn, "Source Control/Check In", "Check in the document's file");
            return true;
        }

        public override bool CanDoCommand(object commandTag)
        {
            ISourceControlService service = Plugins.GetPlugin<ISourceControlService>();
            DomDocument document = DomDocument.ActiveDocument;
            return commandTag is Command && service != null && document != null && document.Uri != null
                && Array.IndexOf(s_statuses[(Command)commandTag], service.GetStatus(document.Uri)) >= 0;
        }

        public override void DoCommand(object commandTag)
        {
            ISourceControlService service = Plugins.GetPlugin<ISourceControlService>();
            Uri uri = DomDocument.ActiveDocument.Uri;
            switch ((Command)commandTag)
            {
                case Command.CheckOut:
                    service.CheckOut(uri);
                    break;
                case Command.Add:
                    service.Add(uri);
                    break;
                case Command.CheckIn:
                    service.CheckIn(new Uri[] { uri }, "Check in " + Path.GetFileName(uri.LocalPath));
                    break;
            }
        }
    }

    /// <summary>
    /// Turns what is dragged onto a view into the objects to add there; empty when it can't.
    /// </summary>
    public abstract class DropConverter : PluginBase
    {
        public abstract IList<DomObject> Convert(IDataObject data);

        /// <summary>
        /// The objects dragged from a view (a tree node's object), or none.
        /// </summary>
        protected static DomObject GetDraggedObject(IDataObject data)
        {
            return data.GetDataPresent(typeof(DomObject)) ? (DomObject)data.GetData(typeof(DomObject)) : null;
        }
    }

    /// <summary>
    /// Turns dropped files into assets: an object of the first loaded type that is an asset, named
    /// after the file and with the file as its source.
    /// </summary>
    public class PathDropConverter : DropConverter
    {
        public override IList<DomObject> Convert(IDataObject data)
        {
            List<DomObject> assets = new List<DomObject>();
            string[] paths = data.GetData(DataFormats.FileDrop) as string[];
            DomComplexType assetType = DomSchemaRegistry.GetComplexTypes().FirstOrDefault(type => !type.IsAbstract && new DomObject(type).CanCreateInterface<IAsset>());
            if (paths == null || assetType == null)
            {
                return assets;
            }
            foreach (string path in paths)
            {
                IAsset asset = new DomObject(assetType).CreateInterface<IAsset>();
                asset.Name = Path.GetFileNameWithoutExtension(path);
                asset.SourceUri = new Uri(Path.GetFullPath(path));
                assets.Add(asset.InternalObject);
            }
            return assets;
        }
    }

    /// <summary>
    /// Turns a type dragged from the palette into a new object of it, with a default name.
    /// </summary>
    public class TypeDropConverter : DropConverter
    {
        public override IList<DomObject> Convert(IDataObject data)
        {
            List<DomObject> objects = new List<DomObject>();
            DomComplexType type = data.GetData(typeof(DomComplexType)) as DomComplexType;
            if (type != null)
            {
                DomObject domObject = new DomObject(type);
                SetDefaultName.Invoke(domObject);
                objects.Add(domObject);
            }
            return objects;
        }
    }

    /// <summary>
    /// Turns an asset dragged from the asset lister into a new locator placing it: an object of
    /// the first loaded locator type, its asset slot referring to the asset.
    /// </summary>
    public class AssetDropConverter : DropConverter
    {
        public override IList<DomObject> Convert(IDataObject data)
        {
            List<DomObject> objects = new List<DomObject>();
            DomObject asset = GetDraggedObject(data);
            if (asset == null || !asset.CanCreateInterface<IAsset>())
            {
                return objects;
            }
            foreach (DomComplexType type in DomSchemaRegistry.GetComplexTypes())
            {
                DomObject locator = new DomObject(type);
                ObjectSlot slot = type.IsAbstract || !locator.CanCreateInterface<Pridaren.Games.Editors.ILocator>() ? null
                    : type.Children.Select(element => new ObjectSlot(locator, element)).FirstOrDefault(s => s.CanAdd(asset));
                if (slot != null)
                {
                    SetDefaultName.Invoke(locator);
                    slot.Add(asset);
                    objects.Add(locator);
                    break;
                }
            }
            return objects;
        }
    }

    /// <summary>
    /// Turns a prototype dragged from the prototype lister into copies of the objects it holds.
    /// </summary>
    public class PrototypeDropConverter : DropConverter
    {
        public override IList<DomObject> Convert(IDataObject data)
        {
            DomObject prototype = GetDraggedObject(data);
            if (prototype == null || !prototype.CanCreateInterface<IPrototypeCategory>())
            {
                return new List<DomObject>();
            }
            return prototype.Children.Select(child => child.Clone()).ToList();
        }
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
            // Each entry is the type itself (dragged as is), shown by the Add menu's name for it.
            m_list.FormattingEnabled = true;
            m_list.Format += delegate(object sender, ListControlConvertEventArgs e)
            {
                DomComplexType type = (DomComplexType)e.ListItem;
                e.Value = Annotations.GetDescription(type) ?? type.Name.Name;
            };
            m_list.MouseMove += delegate(object sender, MouseEventArgs e)
            {
                if (e.Button == MouseButtons.Left && m_list.SelectedItem != null)
                {
                    m_list.DoDragDrop(new DataObject(typeof(DomComplexType).FullName, m_list.SelectedItem), DragDropEffects.Copy);
                }
            };
        }

        /// <summary>
        /// Raised when types are registered or unregistered.
        /// </summary>
        public event EventHandler TypesChanged;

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
            OnTypesChanged();
        }

        public void UnregisterTypes(IEnumerable<DomComplexType> types)
        {
            foreach (DomComplexType type in types)
            {
                m_types.Remove(type);
                m_list.Items.Remove(type);
            }
            OnTypesChanged();
        }

        private void OnTypesChanged()
        {
            if (TypesChanged != null)
            {
                TypesChanged(this, EventArgs.Empty);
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
