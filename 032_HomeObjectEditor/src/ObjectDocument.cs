using System;
using System.IO;
using System.Xml;
using Home.Object;
using Pridaren.Dom;
using Pridaren.Dom.Editors;

namespace Home.ObjectEditor
{
    /// <summary>
    /// A document for one object's editor file. The object itself is held by the object manager;
    /// the document keeps the reference while it is open.
    /// </summary>
    public class ObjectDocument : DomDocument
    {
        public ObjectDocument(DomCollection collection, ObjectDocumentEditor editor)
            : base(collection, editor)
        {
            Uuid uuid = ObjectManager.GetUuidFromObjectUri(collection.Uri);
            if (uuid != null)
            {
                m_object = ObjectManager.Instance.GetObject(uuid);
            }
        }

        /// <summary>
        /// The object shown by this document, or null once it has been closed.
        /// </summary>
        public IObjectDef Object
        {
            get { return m_object; }
        }

        /// <summary>
        /// Dirty when the editor file or the object itself has unsaved changes.
        /// </summary>
        public override bool Dirty
        {
            get { return base.Dirty || (m_object != null && m_object.Dirty); }
            set { base.Dirty = value; }
        }

        /// <summary>
        /// Drops the reference to the object when the document is closed.
        /// </summary>
        public void ResetCurrentObject()
        {
            m_object = null;
        }

        /// <summary>
        /// Makes the collection for an object's editor file: read from disk when it exists,
        /// otherwise a new "editor" root in the object namespace.
        /// </summary>
        public static DomCollection CreateCollection(Uri uri)
        {
            if (File.Exists(uri.LocalPath))
            {
                DomCollection collection = new DomCollection(uri);
                collection.Read(null);
                return collection;
            }
            return new DomCollection(uri, new XmlQualifiedName("editor", ObjectDocumentEditor.Namespace));
        }

        private IObjectDef m_object;
    }
}
