/*
 * Registers five File menu commands and carries them out for the active repertoire Document.
 * Opening builds a DocumentProvider, loads through it and stores the provider on the loaded
 * Document, so later Save and Export calls go back through that same provider. Save and Export
 * raise a before event, call the provider, then raise an after event; the after event is skipped
 * when the provider's call throws, and for Export also when it reports false. The services and the
 * editor come in through MEF, and the editor is both the document client for menu opens and the
 * one that closes documents.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel.Composition;
using System.Linq;
using System.Windows.Forms;
using Belravel.Atf;
using Belravel.Atf.Applications;
using Home.Editors.RepertoireEditor.Browser;
using Home.Editors.RepertoireEditor.IO.DocumentProvider;
using Home.Object;
using Home.Plugin;

namespace Home.Editors.RepertoireEditor
{
    /// <summary>
    /// The File menu of the repertoire editor: open an object's repertoire or an exported
    /// repertoire, save, export and close. Each open document is loaded through a DocumentProvider
    /// that it keeps for saving and exporting.
    /// </summary>
    [Export(typeof(RepertoireFileCommands))]
    [Export(typeof(IInitializable))]
    [PartCreationPolicy(CreationPolicy.Shared)]
    public class RepertoireFileCommands : ICommandClient, IInitializable
    {
        /// <summary>
        /// Each value is the tag registered in Initialize and handed back to CanDoCommand and
        /// DoCommand, which switch on it.
        /// </summary>
        private enum Command
        {
            OpenObject,
            OpenExported,
            Save,
            Export,
            Close,
        }

        /// <summary>
        /// Shared MEF part, so there is one instance per container, and its events and fields are
        /// common to all code that imports it.
        /// </summary>
        [ImportingConstructor]
        public RepertoireFileCommands(ICommandService commandService, IDocumentRegistry documentRegistry, IFileDialogService fileDialogService, Editor editor)
        {
            m_commandService = commandService;
            m_documentRegistry = documentRegistry;
            m_fileDialogService = fileDialogService;
            m_editor = editor;
        }

        /// <summary>
        /// DocumentOpened is raised by Open only once a Document was loaded and its provider
        /// stored, so handlers can save or export it straight away.
        /// </summary>
        public event EventHandler<DocumentEventArgs> DocumentOpened;
        public event EventHandler<DocumentEventArgs> DocumentSaving;
        public event EventHandler<DocumentEventArgs> DocumentSaved;
        public event EventHandler<DocumentEventArgs> DocumentExporting;
        public event EventHandler<DocumentEventArgs> DocumentExported;

        /// <summary>
        /// The document client that opens repertoire circuits.
        /// </summary>
        public IDocumentClient RepertoireClient
        {
            get { return m_editor; }
        }

        /// <summary>
        /// The two open commands go in the FileNew group and the other three in FileSave; only Save
        /// and Export get shortcuts, Ctrl+S and Ctrl+E.
        /// </summary>
        void IInitializable.Initialize()
        {
            CommandServices.RegisterCommand(m_commandService, Command.OpenObject, StandardMenu.File, StandardCommandGroup.FileNew, "Open Object Repertoire...", "Open the repertoire of an object", this);
            CommandServices.RegisterCommand(m_commandService, Command.OpenExported, StandardMenu.File, StandardCommandGroup.FileNew, "Open Exported Repertoire...", "Open a runtime repertoire file or a repertoire circuit", this);
            CommandServices.RegisterCommand(m_commandService, Command.Save, StandardMenu.File, StandardCommandGroup.FileSave, "Save", "Save the repertoire circuit", Keys.Control | Keys.S, null, this);
            CommandServices.RegisterCommand(m_commandService, Command.Export, StandardMenu.File, StandardCommandGroup.FileSave, "Export", "Export the runtime repertoire and emotes", Keys.Control | Keys.E, null, this);
            CommandServices.RegisterCommand(m_commandService, Command.Close, StandardMenu.File, StandardCommandGroup.FileSave, "Close", "Close the repertoire", this);
        }

        /// <summary>
        /// Opens an object's repertoire with the caller's document client rather than the editor;
        /// returns null when the provider loads nothing that is a Document.
        /// </summary>
        public IDocument ObjectEditorUuidOpen(IDocumentClient client, Uuid objectUuid)
        {
            return Open(new ObjectEditorDocumentProvider(client, m_fileDialogService, objectUuid));
        }

        /// <summary>
        /// Same as above, also handing the target rig to the provider.
        /// </summary>
        public IDocument ObjectEditorUuidOpen(IDocumentClient client, Uuid objectUuid, ObjectBag targetRig)
        {
            return Open(new ObjectEditorDocumentProvider(client, m_fileDialogService, objectUuid, targetRig));
        }

        /// <summary>
        /// Loads through the provider; null when the provider gave no document.
        /// </summary>
        private IDocument Open(DocumentProvider provider)
        {
            // A load that returns null, or a document of another type, yields null here, so no
            // provider is stored, no event is raised and the caller gets null.
            Document document = provider.Load() as Document;
            if (document != null)
            {
                // Stored before DocumentOpened fires, since Save and Export find the provider
                // through this property and refuse a document without one.
                document.DocumentProvider = provider;
                DocumentOpened?.Invoke(this, new DocumentEventArgs(document));
            }
            return document;
        }

        public bool IsDocumentOpen(IDocument document)
        {
            // A null document is answered with false without asking the registry.
            return document != null && m_documentRegistry.Documents.Contains(document);
        }

        /// <summary>
        /// Returns false, raising no events, for anything that is not a Document or for a Document
        /// opened without a provider; otherwise returns true once the provider's Save returns.
        /// </summary>
        public bool Save(IDocument document, bool prompt)
        {
            Document circuitDocument = document as Document;
            if (circuitDocument == null || circuitDocument.DocumentProvider == null)
            {
                return false;
            }
            DocumentSaving?.Invoke(this, new DocumentEventArgs(document));
            circuitDocument.DocumentProvider.Save();
            DocumentSaved?.Invoke(this, new DocumentEventArgs(document));
            return true;
        }

        /// <summary>
        /// Returns whatever the provider's Export reports; DocumentExporting fires before the call,
        /// DocumentExported only when the call returns true.
        /// </summary>
        public bool Export(IDocument document, bool prompt)
        {
            Document circuitDocument = document as Document;
            if (circuitDocument == null || circuitDocument.DocumentProvider == null)
            {
                return false;
            }
            DocumentExporting?.Invoke(this, new DocumentEventArgs(document));
            bool exported = circuitDocument.DocumentProvider.Export();
            if (exported)
            {
                DocumentExported?.Invoke(this, new DocumentEventArgs(document));
            }
            return exported;
        }

        public void Close(IDocument document)
        {
            // Closing is handed to the editor as is, including a null document when DoCommand
            // finds nothing active.
            m_editor.Close(document);
        }

        /// <summary>
        /// Closes every open repertoire document.
        /// </summary>
        public void CloseAll(object sender)
        {
            // ToList copies the matches first, so closing, which can take a document out of the
            // registry, does not change the collection being enumerated. Only Document instances
            // are closed; other IDocument kinds stay open.
            foreach (Document document in m_documentRegistry.Documents.OfType<Document>().ToList())
            {
                Close(document);
            }
        }

        /// <summary>
        /// The messages of the results grouped by level name (Fatal, Error, Warning, Info).
        /// </summary>
        public Dictionary<string, List<string>> FormatPluginResultsAsDictionary(List<PluginResult> results)
        {
            // Keys appear in the order their level is first met. Example: one result with Error
            // "a" and Warning "b", another with Error "c", gives Error → ["a", "c"] and Warning →
            // ["b"]. An empty list gives an empty dictionary.
            Dictionary<string, List<string>> formatted = new Dictionary<string, List<string>>();
            foreach (PluginResult result in results)
            {
                foreach (PluginMessage message in result.All)
                {
                    string level = message.Level.ToString();
                    if (!formatted.ContainsKey(level))
                    {
                        formatted[level] = new List<string>();
                    }
                    formatted[level].Add(message.Message);
                }
            }
            return formatted;
        }

        #region ICommandClient Members

        public bool CanDoCommand(object commandTag)
        {
            // Tags from other command clients are not this class's enum and are declined.
            if (!(commandTag is Command))
            {
                return false;
            }
            switch ((Command)commandTag)
            {
                case Command.OpenObject:
                case Command.OpenExported:
                    return true;
                default:
                    // Save, Export and Close need an active repertoire Document; the two open
                    // commands need none.
                    return m_documentRegistry.GetActiveDocument<Document>() != null;
            }
        }

        public void DoCommand(object commandTag)
        {
            // Read once before the switch; null when no Document is active, which Save and Export
            // answer with false.
            Document active = m_documentRegistry.GetActiveDocument<Document>();
            // The cast expects one of this class's own tags, the only ones CanDoCommand admits.
            switch ((Command)commandTag)
            {
                case Command.OpenObject:
                    // Menu opens use the editor as document client and a repertoire browser for
                    // choosing the object.
                    Open(new ObjectEditorDocumentProvider(m_editor, m_fileDialogService, new RepertoireBrowser()));
                    break;
                case Command.OpenExported:
                    Open(new ExportedDocumentProvider(m_editor, m_fileDialogService));
                    break;
                case Command.Save:
                    Save(active, true);
                    break;
                case Command.Export:
                    Export(active, true);
                    break;
                case Command.Close:
                    Close(active);
                    break;
            }
        }

        /// <summary>
        /// Does nothing, so command texts and shortcuts stay as registered in Initialize.
        /// </summary>
        public void UpdateCommand(object commandTag, CommandState commandState)
        {
        }

        #endregion

        /// <summary>
        /// Set once in the constructor; the registry supplies the active and open documents, and
        /// the file dialog service is passed to each provider built here.
        /// </summary>
        private readonly ICommandService m_commandService;
        private readonly IDocumentRegistry m_documentRegistry;
        private readonly IFileDialogService m_fileDialogService;
        private readonly Editor m_editor;
    }
}
