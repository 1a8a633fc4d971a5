/*
 * Keeps one process-wide UniqueNamer aware of the ids in use across all open documents, so names
 * drawn from Namer do not collide with existing nodes. When a document is registered, every node
 * in its tree is claimed and the root's ChildInserted and ChildRemoved events are followed.
 * Inserted subtrees are then claimed and removed ones retired. When the document is removed, the
 * handlers are detached and all of its ids are retired.
 */
using System.ComponentModel.Composition;
using Home.Editors.RepertoireEditor.Repertoire.SchemaTypes;
using Belravel.Atf;
using Belravel.Atf.Applications;
using Belravel.Atf.Dom;
using Point = System.Drawing.Point;
using Rectangle = System.Drawing.Rectangle;
using Size = System.Drawing.Size;

namespace Home.Editors.RepertoireEditor.Helpers
{
    [Export(typeof(IInitializable))]
    [PartCreationPolicy(CreationPolicy.Any)]
    [Export(typeof(UniqueNameHelper))]
    public class UniqueNameHelper : IInitializable
    {
        /// <summary>
        /// Static, so every instance and every caller of Namer share the same set of taken names.
        /// </summary>
        private static UniqueNamer m_namer = new UniqueNamer();
        private IDocumentRegistry m_documentRegistry;

        [ImportingConstructor]
        public UniqueNameHelper(IDocumentRegistry documentRegistry)
        {
            m_documentRegistry = documentRegistry;

            m_documentRegistry.DocumentAdded += m_documentRegistry_DocumentAdded;
            m_documentRegistry.DocumentRemoved += m_documentRegistry_DocumentRemoved;
        }

        void m_documentRegistry_DocumentRemoved(object sender, ItemRemovedEventArgs<IDocument> e)
        {
            Document doc = e.Item as Document;
            if (doc != null)
            {
                doc.DomNode.ChildInserted -= DomNode_ChildInserted;
                doc.DomNode.ChildRemoved -= DomNode_ChildRemoved;
                RemoveSubtree(doc.DomNode);
            }
        }

        void m_documentRegistry_DocumentAdded(object sender, ItemInsertedEventArgs<IDocument> e)
        {
            // Only Document instances are tracked, and other IDocument kinds are ignored.
            Document doc = e.Item as Document;
            if (doc != null)
            {
                doc.DomNode.ChildInserted += DomNode_ChildInserted;
                doc.DomNode.ChildRemoved += DomNode_ChildRemoved;
                AddSubtree(doc.DomNode);
            }
        }

        private void AddNode(DomNode node)
        {
            // Claims the id only when it is free. An id that is already taken, for example by a
            // node in another document, is left as it is.
            if(!m_namer.IsTaken(node.GetId()))
            {
                m_namer.Name(node.GetId());
            }
        }

        private void AddSubtree(DomNode root)
        {
            foreach(DomNode node in root.Subtree)
            {
                AddNode(node);
            }
        }

        private void RemoveNode(DomNode node)
        {
            // Retiring frees the id for reuse, and ids that are not taken are skipped.
            if(m_namer.IsTaken(node.GetId()))
            {
                m_namer.Retire(node.GetId());
            }
        }

        private void RemoveSubtree(DomNode root)
        {
            foreach (DomNode node in root.Subtree)
            {
                RemoveNode(node);
            }
        }

        void DomNode_ChildRemoved(object sender, ChildEventArgs e)
        {
            RemoveSubtree(e.Child);
        }

        void DomNode_ChildInserted(object sender, ChildEventArgs e)
        {
            AddSubtree(e.Child);
        }

        public static UniqueNamer Namer
        {
            get { return m_namer; }
        }

        #region IInitializable
        /// <summary>
        /// Does nothing, because the subscriptions are made in the constructor.
        /// </summary>
        public void Initialize()
        {

        }
        #endregion
    }
}
