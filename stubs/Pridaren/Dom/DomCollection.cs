// Stand-in for the outside Pridaren framework: DomCollection (one document's tree and its file), DomRepository (the open collections), DomUri and object references. Written from this project's callers.
using System;
using System.Collections.Generic;
using System.IO;
using System.Xml;

namespace Pridaren.Dom
{
    /// <summary>
    /// Keeps each document tree in a DomCollection, whose RootDomObject setter detaches the old
    /// root and points the new root back at the collection. A DomRepository holds a list of
    /// collections, and adding a collection first removes it from any other repository. Every
    /// change event goes to the collection's own handlers and then, through its repository, to the
    /// repository's handlers, with the collection as sender. A DomUri resolves "#id" only when
    /// asked: first in the holder's collection, then in each repository collection in turn, and it
    /// caches the first match. A miss is not cached, so a later call searches again. DomUniqueNamer
    /// appends 1, 2 and so on until a name is free: with Box and Box1 taken, Name("Box") returns
    /// Box2.
    /// </summary>
    public class CollectionEventArgs : EventArgs
    {
        public CollectionEventArgs(DomCollection oldCollection, DomCollection newCollection)
        {
            OldCollection = oldCollection;
            NewCollection = newCollection;
        }

        public DomCollection OldCollection { get; private set; }
        public DomCollection NewCollection { get; private set; }

        public DomCollection Collection
        {
            get { return NewCollection ?? OldCollection; }
        }
    }

    /// <summary>
    /// One DOM tree and the file it is read from and written to.
    /// </summary>
    public class DomCollection
    {
        private Uri m_uri;
        private DomObject m_rootDomObject;
        private DomRepository m_repository;
        private DomSchema m_schema;
        private bool m_dirty;
        private DomUniqueNamer m_namer;

        public DomCollection(Uri uri)
        {
            m_uri = uri;
        }

        /// <summary>
        /// A new collection whose root is an object of the named top-level element.
        /// </summary>
        public DomCollection(Uri uri, XmlQualifiedName rootElementName)
            : this(uri)
        {
            DomMetaElement rootElement = DomSchemaRegistry.GetRootElement(rootElementName);
            if (rootElement == null)
            {
                throw new ArgumentException("Unknown root element " + rootElementName);
            }
            m_schema = DomSchemaRegistry.GetSchema(rootElementName.Namespace);
            RootDomObject = new DomObject(rootElement);
        }

        public DomCollection(Uri uri, DomObject rootDomObject)
            : this(uri)
        {
            RootDomObject = rootDomObject;
        }

        public Uri Uri
        {
            get { return m_uri; }
            set { m_uri = value; }
        }

        public DomObject RootDomObject
        {
            get { return m_rootDomObject; }
            set
            {
                if (m_rootDomObject != null)
                {
                    m_rootDomObject.m_collection = null;
                }
                m_rootDomObject = value;
                if (value != null)
                {
                    value.m_collection = this;
                }
            }
        }

        public DomRepository Repository
        {
            get { return m_repository; }
            internal set { m_repository = value; }
        }

        public DomSchema Schema
        {
            get { return m_schema; }
            set { m_schema = value; }
        }

        public DomUniqueNamer Namer
        {
            get
            {
                if (m_namer == null)
                {
                    m_namer = new DomUniqueNamer();
                }
                return m_namer;
            }
            set { m_namer = value; }
        }

        public bool Dirty
        {
            get { return m_dirty; }
            set
            {
                if (m_dirty != value)
                {
                    m_dirty = value;
                    if (DirtyChanged != null)
                    {
                        DirtyChanged(this, EventArgs.Empty);
                    }
                }
            }
        }

        public event EventHandler DirtyChanged;
        public event EventHandler<AttributeEventArgs> AttributeChanged;
        public event EventHandler<ChildEventArgs> ChildInserting;
        public event EventHandler<ChildEventArgs> ChildInserted;
        public event EventHandler<ChildEventArgs> ChildRemoving;
        public event EventHandler<ChildEventArgs> ChildRemoved;

        /// <summary>
        /// The first object of the tree whose id is the given one.
        /// </summary>
        public DomObject FindId(string id)
        {
            if (m_rootDomObject == null)
            {
                return null;
            }
            foreach (DomObject item in m_rootDomObject.GetSubtree())
            {
                if (item.Id == id)
                {
                    return item;
                }
            }
            return null;
        }

        /// <summary>
        /// The objects of the tree of the given type or a type derived from it.
        /// </summary>
        public IList<DomObject> FindType(DomComplexType type)
        {
            List<DomObject> result = new List<DomObject>();
            if (m_rootDomObject != null)
            {
                foreach (DomObject item in m_rootDomObject.GetSubtree())
                {
                    if (type.IsAssignableFrom(item.Type))
                    {
                        result.Add(item);
                    }
                }
            }
            return result;
        }

        /// <summary>
        /// Reads the tree from Uri, with the persister given or the one registered for its extension.
        /// </summary>
        public void Read(DomPersister persister)
        {
            persister = persister ?? DomPersister.GetPersister(m_uri);
            using (Stream stream = File.OpenRead(m_uri.LocalPath))
            {
                persister.Uri = m_uri;
                RootDomObject = persister.Read(stream);
            }
            Dirty = false;
        }

        /// <summary>
        /// Writes the tree to Uri.
        /// </summary>
        public void Write(DomPersister persister)
        {
            persister = persister ?? DomPersister.GetPersister(m_uri);
            string directory = Path.GetDirectoryName(m_uri.LocalPath);
            if (!string.IsNullOrEmpty(directory))
            {
                Directory.CreateDirectory(directory);
            }
            using (Stream stream = File.Create(m_uri.LocalPath))
            {
                persister.Uri = m_uri;
                persister.Write(stream, m_rootDomObject);
            }
            Dirty = false;
        }

        public event EventHandler<ValueEventArgs> ValueChanging;
        public event EventHandler<ValueEventArgs> ValueChanged;

        internal void RaiseValueChanging(ValueEventArgs e)
        {
            if (ValueChanging != null)
            {
                ValueChanging(this, e);
            }
            if (m_repository != null)
            {
                m_repository.RaiseValueChanging(this, e);
            }
        }

        internal void RaiseValueChanged(ValueEventArgs e)
        {
            if (ValueChanged != null)
            {
                ValueChanged(this, e);
            }
            if (m_repository != null)
            {
                m_repository.RaiseValueChanged(this, e);
            }
        }

        internal void RaiseAttributeChanged(AttributeEventArgs e)
        {
            if (AttributeChanged != null)
            {
                AttributeChanged(this, e);
            }
            if (m_repository != null)
            {
                m_repository.RaiseAttributeChanged(this, e);
            }
        }

        internal void RaiseChildInserting(ChildEventArgs e)
        {
            if (ChildInserting != null)
            {
                ChildInserting(this, e);
            }
            if (m_repository != null)
            {
                m_repository.RaiseChildInserting(this, e);
            }
        }

        internal void RaiseChildInserted(ChildEventArgs e)
        {
            if (ChildInserted != null)
            {
                ChildInserted(this, e);
            }
            if (m_repository != null)
            {
                m_repository.RaiseChildInserted(this, e);
            }
        }

        internal void RaiseChildRemoving(ChildEventArgs e)
        {
            if (ChildRemoving != null)
            {
                ChildRemoving(this, e);
            }
            if (m_repository != null)
            {
                m_repository.RaiseChildRemoving(this, e);
            }
        }

        internal void RaiseChildRemoved(ChildEventArgs e)
        {
            if (ChildRemoved != null)
            {
                ChildRemoved(this, e);
            }
            if (m_repository != null)
            {
                m_repository.RaiseChildRemoved(this, e);
            }
        }

        public override string ToString()
        {
            return m_uri == null ? base.ToString() : m_uri.ToString();
        }
    }

    /// <summary>
    /// The collections open together; passes on the changes of all of them.
    /// </summary>
    public class DomRepository : IEnumerable<DomCollection>
    {
        private List<DomCollection> m_collections = new List<DomCollection>();

        public IEnumerable<DomCollection> Collections
        {
            get { return m_collections; }
        }

        public IEnumerator<DomCollection> GetEnumerator()
        {
            return m_collections.GetEnumerator();
        }

        System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }

        public event EventHandler<CollectionEventArgs> CollectionInserted;
        public event EventHandler<CollectionEventArgs> CollectionRemoved;
        public event EventHandler<AttributeEventArgs> AttributeChanged;
        public event EventHandler<ChildEventArgs> ChildInserting;
        public event EventHandler<ChildEventArgs> ChildInserted;
        public event EventHandler<ChildEventArgs> ChildRemoving;
        public event EventHandler<ChildEventArgs> ChildRemoved;

        public void Add(DomCollection collection)
        {
            if (m_collections.Contains(collection))
            {
                return;
            }
            if (collection.Repository != null)
            {
                collection.Repository.Remove(collection);
            }
            m_collections.Add(collection);
            collection.Repository = this;
            if (CollectionInserted != null)
            {
                CollectionInserted(this, new CollectionEventArgs(null, collection));
            }
        }

        public bool Remove(DomCollection collection)
        {
            if (!m_collections.Remove(collection))
            {
                return false;
            }
            collection.Repository = null;
            if (CollectionRemoved != null)
            {
                CollectionRemoved(this, new CollectionEventArgs(collection, null));
            }
            return true;
        }

        public bool Contains(DomCollection collection)
        {
            return m_collections.Contains(collection);
        }

        public void Clear()
        {
            foreach (DomCollection collection in m_collections.ToArray())
            {
                Remove(collection);
            }
        }

        public DomCollection this[Uri uri]
        {
            get { return GetCollection(uri); }
        }

        /// <summary>
        /// The collection of the repository read from the uri, or null.
        /// </summary>
        public DomCollection GetCollection(Uri uri)
        {
            foreach (DomCollection collection in m_collections)
            {
                if (collection.Uri == uri)
                {
                    return collection;
                }
            }
            return null;
        }

        /// <summary>
        /// Reads a collection from the file; it is not added.
        /// </summary>
        public DomCollection ReadCollection(Uri uri)
        {
            DomCollection collection = new DomCollection(uri);
            collection.Read(null);
            return collection;
        }

        public void WriteCollection(DomCollection collection)
        {
            collection.Write(null);
        }

        public event EventHandler<ValueEventArgs> ValueChanging;
        public event EventHandler<ValueEventArgs> ValueChanged;

        internal void RaiseValueChanging(DomCollection sender, ValueEventArgs e)
        {
            if (ValueChanging != null)
            {
                ValueChanging(sender, e);
            }
        }

        internal void RaiseValueChanged(DomCollection sender, ValueEventArgs e)
        {
            if (ValueChanged != null)
            {
                ValueChanged(sender, e);
            }
        }

        internal void RaiseAttributeChanged(DomCollection sender, AttributeEventArgs e)
        {
            if (AttributeChanged != null)
            {
                AttributeChanged(sender, e);
            }
        }

        internal void RaiseChildInserting(DomCollection sender, ChildEventArgs e)
        {
            if (ChildInserting != null)
            {
                ChildInserting(sender, e);
            }
        }

        internal void RaiseChildInserted(DomCollection sender, ChildEventArgs e)
        {
            if (ChildInserted != null)
            {
                ChildInserted(sender, e);
            }
        }

        internal void RaiseChildRemoving(DomCollection sender, ChildEventArgs e)
        {
            if (ChildRemoving != null)
            {
                ChildRemoving(sender, e);
            }
        }

        internal void RaiseChildRemoved(DomCollection sender, ChildEventArgs e)
        {
            if (ChildRemoved != null)
            {
                ChildRemoved(sender, e);
            }
        }
    }

    /// <summary>
    /// Gives names not yet used, by adding a number to a base name.
    /// </summary>
    public class DomUniqueNamer
    {
        private HashSet<string> m_names = new HashSet<string>();

        public string Name(string baseName)
        {
            string name = baseName;
            for (int i = 1; m_names.Contains(name); i++)
            {
                name = baseName + i;
            }
            m_names.Add(name);
            return name;
        }

        public void Clear()
        {
            m_names.Clear();
        }
    }

    /// <summary>
    /// A reference held in an attribute: a file uri, optionally with "#id" naming an object of
    /// that file, or an object itself.
    /// </summary>
    public class DomUri
    {
        private Uri m_uri;
        private DomObject m_resolvedObject;
        internal DomObject m_parent;

        public DomUri(string uri)
            : this(new Uri(uri, UriKind.RelativeOrAbsolute))
        {
        }

        public DomUri(Uri uri)
        {
            m_uri = uri;
        }

        public DomUri(DomObject target)
        {
            m_resolvedObject = target;
            DomCollection collection = target.Collection;
            string id = target.Id;
            if (collection != null && collection.Uri != null)
            {
                m_uri = new Uri(collection.Uri.AbsoluteUri + (id != null ? "#" + id : string.Empty));
            }
            else if (id != null)
            {
                m_uri = new Uri("#" + id, UriKind.Relative);
            }
        }

        /// <summary>
        /// The uri as written.
        /// </summary>
        public Uri InternalUri
        {
            get { return m_uri; }
        }

        public string LocalPath
        {
            get { return m_uri == null ? null : (m_uri.IsAbsoluteUri ? m_uri.LocalPath : m_uri.OriginalString); }
        }

        /// <summary>
        /// The object that holds this reference in an attribute.
        /// </summary>
        public DomObject Parent
        {
            get { return m_parent; }
        }

        public DomObject ResolvedObject
        {
            get { return m_resolvedObject; }
            set { m_resolvedObject = value; }
        }

        public bool IsResolved
        {
            get { return m_resolvedObject != null; }
        }

        /// <summary>
        /// Finds the object named by "#id" in the holder's collection or the repository.
        /// </summary>
        public DomObject Resolve()
        {
            if (m_resolvedObject != null || m_uri == null)
            {
                return m_resolvedObject;
            }
            string text = m_uri.OriginalString;
            int hash = text.IndexOf('#');
            if (hash < 0 || m_parent == null || m_parent.Collection == null)
            {
                return null;
            }
            string id = text.Substring(hash + 1);
            DomCollection own = m_parent.Collection;
            m_resolvedObject = own.FindId(id);
            if (m_resolvedObject == null && own.Repository != null)
            {
                foreach (DomCollection collection in own.Repository.Collections)
                {
                    m_resolvedObject = collection.FindId(id);
                    if (m_resolvedObject != null)
                    {
                        break;
                    }
                }
            }
            return m_resolvedObject;
        }

        public override string ToString()
        {
            return m_uri == null ? string.Empty : m_uri.OriginalString;
        }

        public override bool Equals(object obj)
        {
            DomUri other = obj as DomUri;
            return other != null && Equals(other.m_uri, m_uri);
        }

        public override int GetHashCode()
        {
            return m_uri == null ? 0 : m_uri.GetHashCode();
        }
    }

    /// <summary>
    /// An object that refers to another through a DomUri attribute.
    /// </summary>
    public interface IDomObjectReference
    {
        DomObject InternalObject { get; }
        DomObject InternalReference { get; set; }
        DomUri InternalUri { get; }
        bool CanReference(DomObject target);
    }

    /// <summary>
    /// A DomObjectInterface of an object that refers to another, whose T interface it hands out.
    /// </summary>
    public interface IDomObjectReference<T> : IDomObjectReference where T : class
    {
        T Reference { get; set; }
    }

    public abstract class DomObjectReference<T> : DomObjectInterface, IDomObjectReference<T> where T : class
    {
        protected abstract DomMetaAttribute GetRefAttribute();

        public DomUri InternalUri
        {
            get { return InternalObject.GetAttribute(GetRefAttribute()) as DomUri; }
        }

        public DomObject InternalReference
        {
            get
            {
                DomUri uri = InternalUri;
                return uri == null ? null : uri.Resolve();
            }
            set
            {
                InternalObject.SetAttribute(GetRefAttribute(), value == null ? null : new DomUri(value));
            }
        }

        public T Reference
        {
            get
            {
                DomObject target = InternalReference;
                return target == null ? null : target.CreateInterface<T>();
            }
            set
            {
                InternalReference = DomObject.ToDomObject(value);
            }
        }

        public virtual bool CanReference(DomObject target)
        {
            return target != null && target.CanCreateInterface<T>();
        }

        /// <summary>
        /// Whether the reference is resolved when its document is read.
        /// </summary>
        public virtual bool ResolveOnLoad(DomMetaAttribute uriMeta)
        {
            return true;
        }
    }
}
