// Stand-in for the outside Pridaren framework: DomEditor and DomDocumentEditor, the plug-ins that open, hold and close DOM documents. Written from this project's callers.
using System;
using System.Collections.Generic;
using System.IO;
using Pridaren.Editors.Plugins;

namespace Pridaren.Dom.Editors
{
    public interface IDomDocumentEditor
    {
        DomDocument Open(Uri uri);
        DomDocument CreateNew(Uri uri);
        void Close(DomDocument document);
        Belravel.Atf.Applications.DocumentClientInfo EditorInfo { get; }
    }

    /// <summary>
    /// The editors' shared repository of open collections, and the checks every change passes.
    /// </summary>
    public abstract class DomEditor : CommandPlugin, CommandContext
    {
        private System.Windows.Forms.Control m_activeControl;

        /// <summary>
        /// The editor's control the user works in now, or null.
        /// </summary>
        public System.Windows.Forms.Control ActiveControl
        {
            get { return m_activeControl; }
        }

        public virtual void Activate(System.Windows.Forms.Control control)
        {
            m_activeControl = control;
        }

        public virtual void Deactivate(System.Windows.Forms.Control control)
        {
            if (m_activeControl == control)
            {
                m_activeControl = null;
            }
        }

        private static DomRepository s_repository = new DomRepository();
        private DomEditorContext m_context;

        /// <summary>
        /// The collections open in the application.
        /// </summary>
        public static DomRepository Repository
        {
            get { return s_repository; }
        }

        protected override bool Init(PluginDictionary plugins)
        {
            s_repository.CollectionInserted += OnCollectionInserted;
            s_repository.CollectionRemoved += OnCollectionRemoved;
            // What an interface does to set its object up when attached is no edit to check.
            s_repository.ChildInserting += delegate(object sender, ChildEventArgs e) { if (!DomObject.IsAttaching) OnChildInserting(e); };
            s_repository.ChildRemoving += delegate(object sender, ChildEventArgs e) { if (!DomObject.IsAttaching) OnChildRemoving(e); };
            s_repository.ValueChanging += delegate(object sender, ValueEventArgs e) { if (!DomObject.IsAttaching) OnValueChanging(e); };
            DomDocument.ActiveDocumentChanged += delegate { Rebind(); };
            RegisterPersisters();
            return true;
        }

        private void Rebind()
        {
            m_context = SelectContext(DomEditorContext.OpenContexts);
            // An editor is bound to the document it chose: with none left open, there is none to bind.
            if (m_context != null)
            {
                Bind();
            }
        }

        /// <summary>
        /// The document this editor works on, from those open; the active one by default.
        /// </summary>
        protected virtual DomEditorContext SelectContext(IEnumerable<DomEditorContext> openContexts)
        {
            return DomDocument.ActiveDocument;
        }

        /// <summary>
        /// Called when the editor's context has changed to a document.
        /// </summary>
        protected virtual void Bind()
        {
        }

        /// <summary>
        /// The document the editor works on, as SelectContext chose it.
        /// </summary>
        public DomEditorContext Context
        {
            get { return m_context; }
        }

        /// <summary>
        /// The objects selected in the editor's document, each by its path from the root; empty
        /// with no document.
        /// </summary>
        public virtual ICollection<Belravel.Atf.Path<DomObject>> LogicalSelection
        {
            get
            {
                if (m_context == null)
                {
                    return new List<Belravel.Atf.Path<DomObject>>();
                }
                return m_context.Selection;
            }
        }

        /// <summary>
        /// Registers the persisters of the editor's file kinds.
        /// </summary>
        protected virtual void RegisterPersisters()
        {
        }

        protected virtual void OnCollectionInserted(object sender, CollectionEventArgs e)
        {
        }

        protected virtual void OnCollectionRemoved(object sender, CollectionEventArgs e)
        {
        }

        /// <summary>
        /// Called before a child is added anywhere in the repository; throw
        /// InvalidTransactionException to refuse.
        /// </summary>
        protected virtual void OnChildInserting(ChildEventArgs e)
        {
        }

        protected virtual void OnChildRemoving(ChildEventArgs e)
        {
        }

        protected virtual void OnValueChanging(ValueEventArgs e)
        {
        }

        /// <summary>
        /// Says whether the object may be added to the document.
        /// </summary>
        protected virtual bool CanInsert(DomObject domObject)
        {
            return true;
        }

        /// <summary>
        /// Adds the object under the active document's root, under the first element that takes
        /// its type; returns the object added.
        /// </summary>
        protected virtual DomObject Insert(DomObject domObject)
        {
            DomDocument document = DomDocument.ActiveDocument;
            if (document == null || document.RootDomObject == null || !CanInsert(domObject))
            {
                return null;
            }
            // What the root can't hold goes into its first child that can: game objects into the
            // game object folder.
            DomObject parent = document.RootDomObject;
            foreach (DomObject child in document.RootDomObject.Children)
            {
                if (!CanHold(parent, domObject) && CanHold(child, domObject))
                {
                    parent = child;
                    break;
                }
            }
            parent.AddChild(domObject);
            return domObject;
        }

        private static bool CanHold(DomObject parent, DomObject domObject)
        {
            foreach (DomMetaElement element in parent.Type.Children)
            {
                if (element.Type != null && element.Type.IsAssignableFrom(domObject.Type))
                {
                    return true;
                }
            }
            return false;
        }
    }

    /// <summary>
    /// A plug-in that checks changes to the DOM (a DomEditor with no documents of its own).
    /// </summary>
    public class DomValidator : DomEditor
    {
    }

    /// <summary>
    /// An editor of one kind of document: makes, reads, writes and closes them.
    /// </summary>
    public abstract class DomDocumentEditor : DomEditor, IDomDocumentEditor
    {
        private List<DomDocument> m_documents = new List<DomDocument>();
        private Belravel.Atf.Applications.DocumentClientInfo m_editorInfo = new Belravel.Atf.Applications.DocumentClientInfo();

        /// <summary>
        /// The file type, extensions and folder of the documents this editor opens.
        /// </summary>
        public virtual Belravel.Atf.Applications.DocumentClientInfo EditorInfo
        {
            get { return m_editorInfo; }
        }

        public IEnumerable<DomDocument> Documents
        {
            get { return m_documents; }
        }

        /// <summary>
        /// The class of the documents this editor makes.
        /// </summary>
        protected virtual Type DocumentType
        {
            get { return typeof(DomDocument); }
        }

        /// <summary>
        /// Makes the collection for the file: read when it exists and isNew is false.
        /// </summary>
        public virtual DomCollection CreateCollection(Uri uri, bool isNew)
        {
            DomCollection collection = new DomCollection(uri);
            if (!isNew && File.Exists(uri.LocalPath))
            {
                collection.Read(null);
            }
            return collection;
        }

        protected virtual DomDocument CreateDocument(DomCollection collection)
        {
            return new DomDocument(collection, this);
        }

        public DomDocument Open(Uri uri)
        {
            return OpenDocument(uri, false);
        }

        public DomDocument CreateNew(Uri uri)
        {
            return OpenDocument(uri, true);
        }

        private DomDocument OpenDocument(Uri uri, bool isNew)
        {
            return OpenDocument(CreateCollection(uri, isNew), !isNew);
        }

        /// <summary>
        /// Opens a document on a collection already made; read tells whether it came from disk.
        /// </summary>
        public DomDocument OpenDocument(DomCollection collection, bool read)
        {
            bool isNew = !read;
            if (!Repository.Contains(collection))
            {
                Repository.Add(collection);
            }
            DomDocument document = CreateDocument(collection);
            // A document starts unchanged, also when its file can't be read.
            collection.Dirty = false;
            if (read && collection.Uri != null && collection.Uri.IsFile)
            {
                // A document opened from disk is read through the document, so its reading and
                // read events run; a missing file throws to the opener.
                document.Read();
            }
            m_documents.Add(document);
            DomDocument.AddOpen(document);
            OnDocumentOpened(document, !isNew);
            return document;
        }

        public void Save(DomDocument document)
        {
            document.Write();
        }

        public void Close(DomDocument document)
        {
            m_documents.Remove(document);
            DomDocument.RemoveOpen(document);
            Repository.Remove(document.MasterCollection);
            OnDocumentClosed(document);
        }

        protected virtual void OnDocumentOpened(DomDocument document, bool read)
        {
        }

        protected virtual void OnDocumentClosed(DomDocument document)
        {
        }
    }

    /// <summary>
    /// A command plug-in whose commands act through the active editor on its document.
    /// </summary>
    public abstract class EditorCommandPlugin : CommandPlugin
    {
        /// <summary>
        /// The view of the active document the user worked in last, else the document's editor.
        /// </summary>
        private DomEditor ActiveEditor
        {
            get
            {
                DomDocument document = DomDocument.ActiveDocument;
                DomView view = DomView.ActiveView;
                if (document != null && view != null && view.Context == document)
                {
                    return view;
                }
                return document == null ? null : document.Editor;
            }
        }

        public override bool CanDoCommand(object commandTag)
        {
            DomEditor editor = ActiveEditor;
            return editor != null && DoCommand(commandTag, editor, false);
        }

        /// <summary>
        /// Does the command; a change that a validator refuses is told to the user.
        /// </summary>
        public override void DoCommand(object commandTag)
        {
            DomEditor editor = ActiveEditor;
            try
            {
                if (editor != null)
                {
                    DoCommand(commandTag, editor, true);
                }
            }
            catch (InvalidTransactionException e)
            {
                System.Windows.Forms.MessageBox.Show(e.Message, GetCommandName(commandTag, editor));
            }
        }

        /// <summary>
        /// With doing false, says whether the command can be done; with doing true, does it.
        /// </summary>
        protected abstract bool DoCommand(object commandTag, DomEditor editor, bool doing);

        public override void UpdateCommand(object commandTag, Belravel.Atf.Applications.CommandState state)
        {
            DomEditor editor = ActiveEditor;
            if (editor != null)
            {
                UpdateCommand(commandTag, state, editor);
            }
        }

        /// <summary>
        /// Sets the text or check mark the command shows for the active document's editor.
        /// </summary>
        protected virtual void UpdateCommand(object commandTag, Belravel.Atf.Applications.CommandState state, DomEditor editor)
        {
        }

        /// <summary>
        /// The name of the command as the Undo menu shows it.
        /// </summary>
        protected virtual string GetCommandName(object commandTag, DomEditor editor)
        {
            return commandTag == null ? string.Empty : commandTag.ToString();
        }
    }
}
