// Stand-in for the outside Pridaren framework: CommandService (menus, tool bar and shortcuts of the main form, on the Belravel.Atf one) and DocumentService (recent documents). Written from this project's callers.
using System;
using System.Collections.Generic;
using System.IO;
using System.Windows.Forms;
using Pridaren.Editors.Plugins;

namespace Pridaren.Editors.Host.Internal
{
    /// <summary>
    /// Holds the menus and commands of the main form: each command has a text, a shortcut and the
    /// plug-in that does it. It is the Belravel.Atf command service, so plug-ins register through
    /// that interface and its menu and command infos.
    /// </summary>
    public class CommandService : Belravel.Atf.Applications.CommandService
    {
        public CommandService(Form mainForm)
            : base(mainForm)
        {
        }

        /// <summary>
        /// Puts the menus and their commands on the main form's menu strip and takes its shortcuts.
        /// </summary>
        public void BuildMenus()
        {
            Initialize();
        }
    }

    /// <summary>
    /// Keeps the recently opened documents and reopens them through the document clients.
    /// </summary>
    public class DocumentService : CommandPlugin, Pridaren.Editors.Services.IDocumentService
    {
        /// <summary>
        /// The document the user works on.
        /// </summary>
        public Pridaren.Editors.Services.IDocument ActiveDocument { get; set; }

        /// <summary>
        /// A recently opened document: its path and kind.
        /// </summary>
        public class DocumentInfo
        {
            public DocumentInfo(string path, string documentType)
            {
                Path = path;
                DocumentType = documentType;
            }

            public string Path { get; private set; }
            public string DocumentType { get; private set; }

            public override string ToString()
            {
                return Path;
            }
        }

        private List<DocumentInfo> m_recentDocuments = new List<DocumentInfo>();

        public IList<DocumentInfo> RecentDocuments
        {
            get { return m_recentDocuments; }
        }

        /// <summary>
        /// Puts the document first among the recent ones.
        /// </summary>
        public void AddRecentDocument(string path, string documentType)
        {
            m_recentDocuments.RemoveAll(delegate(DocumentInfo info) { return string.Equals(info.Path, path, StringComparison.OrdinalIgnoreCase); });
            m_recentDocuments.Insert(0, new DocumentInfo(path, documentType));
        }

        public override bool CanDoCommand(object commandTag)
        {
            DocumentInfo info = commandTag as DocumentInfo;
            return info != null && File.Exists(info.Path);
        }

        public override void DoCommand(object commandTag)
        {
            DocumentInfo info = commandTag as DocumentInfo;
            if (info != null)
            {
                OpenRecentDocument(info);
            }
        }

        /// <summary>
        /// Opens the document with every document client.
        /// </summary>
        protected void OpenRecentDocument(DocumentInfo info)
        {
            if (Plugins == null)
            {
                return;
            }
            foreach (Pridaren.Editors.Services.IDocumentClient client in Plugins.GetPlugins<Pridaren.Editors.Services.IDocumentClient>())
            {
                client.OpenDocument(info.Path, info.DocumentType);
            }
            AddRecentDocument(info.Path, info.DocumentType);
        }
    }
}
