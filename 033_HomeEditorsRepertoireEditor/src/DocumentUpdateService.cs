/*
 * Runs document update processes on each document the registry reports as added. The constructor
 * subscribes to the registry, and Initialize builds the process list that each added Document is
 * passed through, in list order.
 */
using System.Collections.Generic;
using System.ComponentModel.Composition;
using System.Linq;
using Belravel.Atf;
using Belravel.Atf.Applications;
using Belravel.Atf.Dom;

namespace Home.Editors.RepertoireEditor
{
    [Export(typeof(DocumentUpdateService))]
    [Export(typeof(IInitializable))]
    [PartCreationPolicy(CreationPolicy.Any)]
    public class DocumentUpdateService : IInitializable
    {
        private IDocumentRegistry m_documentRegistry;
        private List<IDocumentUpdateProcess> m_updateProcesses;

        [ImportingConstructor]
        public DocumentUpdateService(IDocumentRegistry documentRegistry)
        {
            m_documentRegistry = documentRegistry;
            m_documentRegistry.DocumentAdded += DocumentAdded;
        }

        private void DocumentAdded(object sender, ItemInsertedEventArgs<IDocument> e)
        {
            if (e.Item != null)
            {
                Document rep = e.Item as Document;
                UpdateDocument(rep);
            }
        }

        private void UpdateDocument(Document document)
        {
            // m_updateProcesses is only created in Initialize, so Initialize must run before a
            // document is added.
            foreach (IDocumentUpdateProcess process in m_updateProcesses)
            {
                process.Run(document);
            }
        }

        #region IInitializable Implementation

        public void Initialize()
        {
            // Processes run in the order they are added here; BlendTreeUpdateProcess is currently
            // the only one.
            m_updateProcesses = new List<IDocumentUpdateProcess>();
            m_updateProcesses.Add(new BlendTreeUpdateProcess());
        }

        #endregion
    }
}
