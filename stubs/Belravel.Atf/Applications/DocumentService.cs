// Stand-in for the outside Belravel.Atf framework: Applications.DocumentService, the standard File commands
// (new, open, save, save as, save all, close) carried out through the composed document clients, the
// document registry and the file dialog service. Written from this project's callers.
using System;
using System.Collections.Generic;
using System.ComponentModel.Composition;
using System.IO;
using System.Linq;
using System.Windows.Forms;

namespace Belravel.Atf.Applications
{
    /// <summary>
    /// Registered File commands come back through CanDoCommand and DoCommand, which act on the
    /// registry's active document. Each document that passes through Opened is stored in m_clients
    /// with the client that opened it, so later saves and closes go to that client. When a document
    /// is missing from m_clients, the first client whose Info accepts the document's Uri is used
    /// instead. Save hands off to SaveAs, which asks for a path, when the document has no Uri or
    /// points at a missing file whose name starts with Untitled, as the names OpenNewDocument
    /// builds do. Close asks about unsaved changes first and stops on Cancel or on a failed save.
    /// </summary>
    [Export(typeof(IDocumentService))]
    [Export(typeof(DocumentService))]
    [Export(typeof(IInitializable))]
    [PartCreationPolicy(CreationPolicy.Shared)]
    public class DocumentService : IDocumentService, ICommandClient, IInitializable
    {
        private readonly ICommandService m_commandService;
        private readonly IDocumentRegistry m_documentRegistry;
        private readonly IFileDialogService m_fileDialogService;
        private readonly Dictionary<IDocument, IDocumentClient> m_clients = new Dictionary<IDocument, IDocumentClient>();
        private int m_newCount;

        [ImportMany]
        private IEnumerable<IDocumentClient> m_documentClients = null;

        public event EventHandler<DocumentEventArgs> DocumentOpened;
        public event EventHandler<DocumentEventArgs> DocumentSaved;
        public event EventHandler<DocumentEventArgs> DocumentClosed;

        [ImportingConstructor]
        public DocumentService(ICommandService commandService, IDocumentRegistry documentRegistry, IFileDialogService fileDialogService)
        {
            m_commandService = commandService;
            m_documentRegistry = documentRegistry;
            m_fileDialogService = fileDialogService;
        }

        private IEnumerable<IDocumentClient> Clients
        {
            get { return m_documentClients ?? Enumerable.Empty<IDocumentClient>(); }
        }

        public void Initialize()
        {
            CommandServices.RegisterCommand(m_commandService, StandardCommand.FileNew, StandardMenu.File, StandardCommandGroup.FileNew, "&New", "Create a new document", Keys.Control | Keys.N, null, CommandVisibility.Default, this);
            CommandServices.RegisterCommand(m_commandService, StandardCommand.FileOpen, StandardMenu.File, StandardCommandGroup.FileNew, "&Open...", "Open an existing document", Keys.Control | Keys.O, null, CommandVisibility.Default, this);
            CommandServices.RegisterCommand(m_commandService, StandardCommand.FileSave, StandardMenu.File, StandardCommandGroup.FileSave, "&Save", "Save the active document", Keys.Control | Keys.S, Resources.SaveImage, CommandVisibility.Default, this);
            CommandServices.RegisterCommand(m_commandService, StandardCommand.FileSaveAs, StandardMenu.File, StandardCommandGroup.FileSave, "Save &As...", "Save the active document under a new name", Keys.None, Resources.SaveAsImage, CommandVisibility.Menu, this);
            CommandServices.RegisterCommand(m_commandService, StandardCommand.FileSaveAll, StandardMenu.File, StandardCommandGroup.FileSave, "Save A&ll", "Save all open documents", Keys.Control | Keys.Shift | Keys.S, Resources.SaveAllImage, CommandVisibility.Menu, this);
            CommandServices.RegisterCommand(m_commandService, StandardCommand.FileClose, StandardMenu.File, StandardCommandGroup.FileSave, "&Close", "Close the active document", Keys.Control | Keys.F4, null, CommandVisibility.Menu, this);
        }

        private string Filter
        {
            get
            {
                return string.Join("|", Clients.Select(c => FileFilterBuilder.GetFilterString(c.Info.FileType, c.Info.Extensions)));
            }
        }

        public IDocument OpenNewDocument(IDocumentClient client)
        {
            string name = "Untitled" + (++m_newCount) + client.Info.DefaultExtension;
            string directory = m_fileDialogService.InitialDirectory ?? Directory.GetCurrentDirectory();
            IDocument document = client.Open(new Uri(Path.Combine(directory, name)));
            return Opened(client, document);
        }

        public IDocument OpenExistingDocument(IDocumentClient client, Uri uri)
        {
            IDocument open = m_documentRegistry.Documents.FirstOrDefault(d => d.Uri == uri);
            if (open != null)
            {
                m_documentRegistry.ActiveDocument = open;
                client.Show(open);
                return open;
            }
            if (!client.CanOpen(uri))
            {
                return null;
            }
            return Opened(client, client.Open(uri));
        }

        private IDocument Opened(IDocumentClient client, IDocument document)
        {
            if (document == null)
            {
                return null;
            }
            m_clients[document] = client;
            m_documentRegistry.ActiveDocument = document;
            client.Show(document);
            DocumentOpened?.Invoke(this, new DocumentEventArgs(document));
            return document;
        }

        private IDocumentClient GetClient(IDocument document)
        {
            IDocumentClient client;
            if (document != null && m_clients.TryGetValue(document, out client))
            {
                return client;
            }
            return document == null ? null : Clients.FirstOrDefault(c => c.Info.IsCompatibleUri(document.Uri));
        }

        public bool Save(IDocument document)
        {
            IDocumentClient client = GetClient(document);
            if (client == null || document.IsReadOnly)
            {
                return false;
            }
            if (document.Uri == null || !File.Exists(document.Uri.LocalPath) && Path.GetFileName(document.Uri.LocalPath).StartsWith("Untitled"))
            {
                return SaveAs(document);
            }
            client.Save(document, document.Uri);
            document.Dirty = false;
            DocumentSaved?.Invoke(this, new DocumentEventArgs(document));
            return true;
        }

        public bool SaveAs(IDocument document)
        {
            IDocumentClient client = GetClient(document);
            if (client == null)
            {
                return false;
            }
            string path = document.Uri != null ? document.Uri.LocalPath : null;
            if (m_fileDialogService.SaveFileName(ref path, FileFilterBuilder.GetFilterString(client.Info.FileType, client.Info.Extensions)) != DialogResult.OK)
            {
                return false;
            }
            Uri uri = new Uri(path);
            client.Save(document, uri);
            document.Uri = uri;
            document.Dirty = false;
            DocumentSaved?.Invoke(this, new DocumentEventArgs(document));
            return true;
        }

        public bool Close(IDocument document)
        {
            IDocumentClient client = GetClient(document);
            if (client == null)
            {
                return false;
            }
            if (document.Dirty)
            {
                FileDialogResult result = m_fileDialogService.ConfirmFileClose("Save changes to " + (document.Uri != null ? Path.GetFileName(document.Uri.LocalPath) : "the document") + "?");
                if (result == FileDialogResult.Cancel || (result == FileDialogResult.Yes && !Save(document)))
                {
                    return false;
                }
            }
            client.Close(document);
            m_clients.Remove(document);
            m_documentRegistry.Remove(document);
            DocumentClosed?.Invoke(this, new DocumentEventArgs(document));
            return true;
        }

        public bool CanDoCommand(object commandTag)
        {
            if (!(commandTag is StandardCommand))
            {
                return false;
            }
            IDocument active = m_documentRegistry.ActiveDocument;
            switch ((StandardCommand)commandTag)
            {
                case StandardCommand.FileNew:
                case StandardCommand.FileOpen:
                    return Clients.Any();
                case StandardCommand.FileSave:
                    return active != null && active.Dirty && !active.IsReadOnly;
                case StandardCommand.FileSaveAs:
                case StandardCommand.FileClose:
                    return active != null;
                case StandardCommand.FileSaveAll:
                    return m_documentRegistry.Documents.Any(d => d.Dirty);
            }
            return false;
        }

        public void DoCommand(object commandTag)
        {
            if (!CanDoCommand(commandTag))
            {
                return;
            }
            IDocument active = m_documentRegistry.ActiveDocument;
            switch ((StandardCommand)commandTag)
            {
                case StandardCommand.FileNew:
                    OpenNewDocument(Clients.First());
                    break;
                case StandardCommand.FileOpen:
                    string[] paths = null;
                    if (m_fileDialogService.OpenFileNames(ref paths, Filter) == DialogResult.OK)
                    {
                        foreach (string path in paths)
                        {
                            IDocumentClient client = Clients.FirstOrDefault(c => c.Info.IsCompatiblePath(path));
                            if (client != null)
                            {
                                OpenExistingDocument(client, new Uri(path));
                            }
                        }
                    }
                    break;
                case StandardCommand.FileSave:
                    Save(active);
                    break;
                case StandardCommand.FileSaveAs:
                    SaveAs(active);
                    break;
                case StandardCommand.FileSaveAll:
                    foreach (IDocument document in m_documentRegistry.Documents.Where(d => d.Dirty).ToArray())
                    {
                        Save(document);
                    }
                    break;
                case StandardCommand.FileClose:
                    Close(active);
                    break;
            }
        }

        public void UpdateCommand(object commandTag, CommandState commandState)
        {
        }
    }
}
