// Stand-in for the outside Pridaren framework: DomDocument, an open document made of a master DomCollection and its editor. Written from this project's callers.
using System;
using System.Collections.Generic;
using System.ComponentModel;
using Pridaren.Dom.Editors;

namespace Pridaren.Dom
{
    /// <summary>
    /// An open document: the master collection an editor shows.
    /// TODO(F/G): the selection and command recorder (G's selection and path types) come with G.
    /// </summary>
    public class DomDocument : DomEditorContext, IDomDocument
    {
        private static DomDocument s_activeDocument;

        private DomCollection m_masterCollection;
        private DomDocumentEditor m_editor;

        public DomDocument(DomCollection masterCollection, DomDocumentEditor editor)
        {
            m_masterCollection = masterCollection;
            m_editor = editor;
            m_masterCollection.ChildRemoved += OnChildRemoved;
            m_masterCollection.DirtyChanged += delegate
            {
                if (DirtyChanged != null)
                {
                    DirtyChanged(this, EventArgs.Empty);
                }
            };
            m_masterCollection.ChildInserted += OnChildInserted;
        }

        /// <summary>
        /// The document the user works on, or null.
        /// </summary>
        public static DomDocument ActiveDocument
        {
            get { return s_activeDocument; }
            set
            {
                if (s_activeDocument != value)
                {
                    s_activeDocument = value;
                    if (ActiveDocumentChanged != null)
                    {
                        ActiveDocumentChanged(null, EventArgs.Empty);
                    }
                }
            }
        }

        public static IEnumerable<DomDocument> OpenDocuments
        {
            get
            {
                List<DomDocument> documents = new List<DomDocument>();
                foreach (DomEditorContext context in OpenContexts)
                {
                    if (context is DomDocument)
                    {
                        documents.Add((DomDocument)context);
                    }
                }
                return documents;
            }
        }

        public static event EventHandler ActiveDocumentChanged;

        public event EventHandler DirtyChanged;

        internal static void AddOpen(DomDocument document)
        {
            OpenContext(document);
            ActiveDocument = document;
        }

        internal static void RemoveOpen(DomDocument document)
        {
            CloseContext(document);
            if (s_activeDocument == document)
            {
                DomDocument last = null;
                foreach (DomDocument open in OpenDocuments)
                {
                    last = open;
                }
                ActiveDocument = last;
            }
        }

        public DomCollection MasterCollection
        {
            get { return m_masterCollection; }
        }

        public DomDocumentEditor Editor
        {
            get { return m_editor; }
        }

        public DomObject RootDomObject
        {
            get { return m_masterCollection.RootDomObject; }
        }

        public Uri Uri
        {
            get { return m_masterCollection.Uri; }
            set { m_masterCollection.Uri = value; }
        }

        /// <summary>
        /// The file path shown for the document.
        /// </summary>
        public string PathName
        {
            get { return Uri == null ? null : (Uri.IsAbsoluteUri ? Uri.LocalPath : Uri.OriginalString); }
        }

        public override bool Dirty
        {
            get { return m_masterCollection.Dirty; }
            set { m_masterCollection.Dirty = value; }
        }

        /// <summary>
        /// The document's own settings shown to the user.
        /// </summary>
        public virtual PropertyDescriptorCollection Settings
        {
            get { return new PropertyDescriptorCollection(new PropertyDescriptor[0]); }
        }

        /// <summary>
        /// Says whether a collection of the repository belongs to this document.
        /// </summary>
        protected virtual bool OwnsCollection(DomCollection collection)
        {
            return collection == m_masterCollection;
        }

        public bool Owns(DomCollection collection)
        {
            return OwnsCollection(collection);
        }

        protected virtual void OnChildInserted(object sender, ChildEventArgs e)
        {
        }

        protected virtual void OnChildRemoved(object sender, ChildEventArgs e)
        {
        }

        public void Write()
        {
            if (DocumentWriting != null)
            {
                DocumentWriting(this, EventArgs.Empty);
            }
            m_masterCollection.Write(null);
        }

        /// <summary>
        /// Reads the document's collection again from its file. A DocumentReading handler that
        /// throws stops the read.
        /// </summary>
        public void Read()
        {
            if (DocumentReading != null)
            {
                DocumentReading(this, EventArgs.Empty);
            }
            m_masterCollection.Read(null);
            if (DocumentRead != null)
            {
                DocumentRead(this, EventArgs.Empty);
            }
        }

        public event EventHandler DocumentReading;
        public event EventHandler DocumentRead;
        public event EventHandler DocumentWriting;

        private List<DomValidator> m_validators = new List<DomValidator>();

        /// <summary>
        /// Adds a validator that checks the changes made to the DOM while the document is open.
        /// </summary>
        public void AddValidator(DomValidator validator)
        {
            m_validators.Add(validator);
            validator.Initialize(new Pridaren.Editors.Plugins.PluginDictionary());
        }

        public override string ToString()
        {
            return PathName ?? base.ToString();
        }
    }
}

namespace Pridaren.Dom.Editors
{
    /// <summary>
    /// What an open DOM document offers.
    /// </summary>
    public interface IDomDocument : Pridaren.Editors.Services.IDocument
    {
        DomCollection MasterCollection { get; }
        string PathName { get; }
        void Write();
    }

    /// <summary>
    /// Something being edited; the open ones are known to all editors.
    /// TODO(F/G): the selection, command queue and recorder (G's selection and path types) come with G.
    /// </summary>
    public abstract class DomEditorContext
    {
        private static List<DomEditorContext> s_openContexts = new List<DomEditorContext>();

        public static IEnumerable<DomEditorContext> OpenContexts
        {
            get { return s_openContexts.ToArray(); }
        }

        public static void OpenContext(DomEditorContext context)
        {
            if (context != null && !s_openContexts.Contains(context))
            {
                s_openContexts.Add(context);
            }
        }

        public static void CloseContext(DomEditorContext context)
        {
            s_openContexts.Remove(context);
        }

        public abstract bool Dirty { get; set; }

        private Pridaren.Editors.Commands.CommandQueue m_commandQueue = new Pridaren.Editors.Commands.CommandQueue();

        /// <summary>
        /// The undo and redo stacks of the commands done in this context.
        /// </summary>
        public Pridaren.Editors.Commands.CommandQueue CommandQueue
        {
            get { return m_commandQueue; }
        }

        private Belravel.Atf.Selection<Belravel.Atf.Path<DomObject>> m_selection = new Belravel.Atf.Selection<Belravel.Atf.Path<DomObject>>();

        /// <summary>
        /// The objects selected in this context, each by its path from the root.
        /// </summary>
        public Belravel.Atf.Selection<Belravel.Atf.Path<DomObject>> Selection
        {
            get { return m_selection; }
        }

        /// <summary>
        /// Does commands on this context and keeps them on its undo stack.
        /// </summary>
        public Pridaren.Editors.Commands.LogicalCommandRecorder<Belravel.Atf.Path<DomObject>> Recorder
        {
            get { return new Pridaren.Editors.Commands.LogicalCommandRecorder<Belravel.Atf.Path<DomObject>>(m_commandQueue); }
        }
    }
}

namespace Pridaren.Editors.Services
{
    /// <summary>
    /// An open document of the host.
    /// </summary>
    public interface IDocument
    {
        Uri Uri { get; set; }
        bool Dirty { get; set; }
    }
}
