// Stand-in for the outside Pridaren framework: DomObject, a node of a DOM tree with attributes, children, parent and events. Written from this project's callers.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Xml.XPath;

namespace Pridaren.Dom
{
    public class AttributeEventArgs : EventArgs
    {
        public AttributeEventArgs(DomObject domObject, DomMetaAttribute metaAttribute, object oldValue, object newValue)
        {
            DomObject = domObject;
            MetaAttribute = metaAttribute;
            OldValue = oldValue;
            NewValue = newValue;
        }

        public DomObject DomObject { get; private set; }
        public DomMetaAttribute MetaAttribute { get; private set; }
        public object OldValue { get; private set; }
        public object NewValue { get; private set; }
    }

    public class ChildEventArgs : EventArgs
    {
        public ChildEventArgs(DomObject parent, DomMetaElement metaElement, DomObject oldChild, DomObject newChild, int index)
        {
            Parent = parent;
            MetaElement = metaElement;
            OldChild = oldChild;
            NewChild = newChild;
            Index = index;
        }

        public DomObject Parent { get; private set; }
        public DomMetaElement MetaElement { get; private set; }
        public DomObject OldChild { get; private set; }
        public DomObject NewChild { get; private set; }
        public int Index { get; private set; }

        /// <summary>
        /// The child added or removed.
        /// </summary>
        public DomObject Child
        {
            get { return NewChild ?? OldChild; }
        }
    }

    public class ValueEventArgs : EventArgs
    {
        public ValueEventArgs(DomObject domObject, object oldValue, object newValue)
        {
            DomObject = domObject;
            OldValue = oldValue;
            NewValue = newValue;
        }

        public DomObject DomObject { get; private set; }
        public object OldValue { get; private set; }
        public object NewValue { get; private set; }
    }

    /// <summary>
    /// Thrown to refuse a change to the DOM.
    /// </summary>
    public class InvalidTransactionException : Exception
    {
        public InvalidTransactionException(string message)
            : base(message)
        {
        }
    }

    /// <summary>
    /// A node of a DOM tree: an instance of a DomComplexType holding attribute values, a simple
    /// content value and child objects under the type's meta elements.
    /// </summary>
    public class DomObject
    {
        private DomComplexType m_type;
        private DomObject m_parent;
        private DomMetaElement m_metaElement;
        private object m_value;
        private Dictionary<DomMetaAttribute, object> m_attributes = new Dictionary<DomMetaAttribute, object>();
        private List<DomObject> m_children = new List<DomObject>();
        private Dictionary<Type, DomObjectInterface> m_interfaces = new Dictionary<Type, DomObjectInterface>();
        private List<DomObject> m_listeners = new List<DomObject>();
        internal DomCollection m_collection;

        public DomObject(DomComplexType type)
        {
            if (type == null)
            {
                throw new ArgumentNullException("type");
            }
            m_type = type;
        }

        /// <summary>
        /// Makes an object of the element's type that will be added under that element.
        /// </summary>
        public DomObject(DomMetaElement metaElement)
            : this(metaElement.Type)
        {
            m_metaElement = metaElement;
            m_value = metaElement.DefaultValue;
        }

        public DomComplexType Type
        {
            get { return m_type; }
        }

        public DomObject Parent
        {
            get { return m_parent; }
        }

        /// <summary>
        /// The meta element this object sits under in its parent (or is created for).
        /// </summary>
        public DomMetaElement MetaElement
        {
            get { return m_metaElement; }
            internal set { m_metaElement = value; }
        }

        /// <summary>
        /// The simple content of the object.
        /// </summary>
        public object Value
        {
            get { return m_value; }
            set
            {
                object value2 = m_type.ValueType != null ? m_type.ValueType.Convert(value) : value;
                ValueEventArgs args = new ValueEventArgs(this, m_value, value2);
                DomCollection collection = Collection;
                foreach (DomObjectInterface instance in Hearers())
                {
                    instance.RaiseValueChanging(args);
                }
                if (collection != null)
                {
                    collection.RaiseValueChanging(args);
                }
                m_value = value2;
                foreach (DomObjectInterface instance in Hearers())
                {
                    instance.RaiseValueChanged(args);
                }
                if (ValueChanged != null)
                {
                    ValueChanged(this, args);
                }
                if (collection != null)
                {
                    collection.RaiseValueChanged(args);
                }
                RaiseChanged();
            }
        }

        internal DomObject Root
        {
            get
            {
                DomObject root = this;
                while (root.m_parent != null)
                {
                    root = root.m_parent;
                }
                return root;
            }
        }

        /// <summary>
        /// The collection the tree of this object belongs to, or null.
        /// </summary>
        public DomCollection Collection
        {
            get { return Root.m_collection; }
        }

        public DomRepository Repository
        {
            get
            {
                DomCollection collection = Collection;
                return collection == null ? null : collection.Repository;
            }
        }

        /// <summary>
        /// The "id" or "name" attribute, whichever the type has.
        /// </summary>
        public string Id
        {
            get
            {
                // The attribute the schema types xs:ID names the object; else "id", else "name".
                DomMetaAttribute attribute = null;
                foreach (DomMetaAttribute candidate in m_type.Attributes)
                {
                    if (candidate.Type.QualifiedName.Name == "ID" && candidate.Type.QualifiedName.Namespace == System.Xml.Schema.XmlSchema.Namespace)
                    {
                        attribute = candidate;
                        break;
                    }
                }
                attribute = attribute ?? m_type.GetAttribute("id") ?? m_type.GetAttribute("name");
                object value = attribute == null ? null : GetAttribute(attribute);
                return value == null ? null : value.ToString();
            }
        }

        public bool HasChildren
        {
            get { return m_children.Count > 0; }
        }

        public IEnumerable<DomObject> Children
        {
            get { return m_children; }
        }

        public event EventHandler<AttributeEventArgs> AttributeChanged;
        public event EventHandler<ChildEventArgs> ChildInserting;
        public event EventHandler<ChildEventArgs> ChildInserted;
        public event EventHandler<ChildEventArgs> ChildRemoving;
        public event EventHandler<ChildEventArgs> ChildRemoved;
        public event EventHandler<ValueEventArgs> ValueChanged;
        public event EventHandler Changed;

        #region Attributes

        private DomMetaAttribute FindAttribute(string name)
        {
            DomMetaAttribute attribute = m_type.GetAttribute(name);
            if (attribute == null)
            {
                throw new ArgumentException(string.Format("{0} has no attribute {1}", m_type.Name, name));
            }
            return attribute;
        }

        /// <summary>
        /// The value set, else the attribute's default.
        /// </summary>
        public object GetAttribute(DomMetaAttribute metaAttribute)
        {
            object value;
            if (m_attributes.TryGetValue(metaAttribute, out value))
            {
                return value;
            }
            return metaAttribute.DefaultValue;
        }

        public object GetAttribute(string name)
        {
            return GetAttribute(FindAttribute(name));
        }

        public bool TryGetAttribute(DomMetaAttribute metaAttribute, out object value)
        {
            return m_attributes.TryGetValue(metaAttribute, out value);
        }

        public bool TryGetAttribute(string name, out object value)
        {
            DomMetaAttribute attribute = m_type.GetAttribute(name);
            value = null;
            return attribute != null && m_attributes.TryGetValue(attribute, out value);
        }

        /// <summary>
        /// The value set on the attribute, or null when it is not set or the type has no such attribute.
        /// </summary>
        public object TryGetAttribute(string name)
        {
            object value;
            return TryGetAttribute(name, out value) ? value : null;
        }

        public bool IsAttributeSetToDefault(DomMetaAttribute metaAttribute)
        {
            return !m_attributes.ContainsKey(metaAttribute);
        }

        public void SetAttribute(DomMetaAttribute metaAttribute, object value)
        {
            if (metaAttribute == null)
            {
                throw new ArgumentNullException("metaAttribute");
            }
            object oldValue = GetAttribute(metaAttribute);
            if (!(value is DomUri))
            {
                value = metaAttribute.Type.Convert(value);
            }
            if (value is DomUri)
            {
                ((DomUri)value).m_parent = this;
            }
            if (value == null)
            {
                m_attributes.Remove(metaAttribute);
            }
            else
            {
                m_attributes[metaAttribute] = value;
            }
            if (!Equals(oldValue, value))
            {
                OnAttributeChanged(new AttributeEventArgs(this, metaAttribute, oldValue, value));
            }
        }

        public void SetAttribute(string name, object value)
        {
            SetAttribute(FindAttribute(name), value);
        }

        /// <summary>
        /// Sets the attribute only when it still holds its default.
        /// </summary>
        public void SetAttributeIfDefault(DomMetaAttribute metaAttribute, object value)
        {
            if (IsAttributeSetToDefault(metaAttribute))
            {
                SetAttribute(metaAttribute, value);
            }
        }

        public void SetAttributeIfDefault(string name, object value)
        {
            SetAttributeIfDefault(FindAttribute(name), value);
        }

        /// <summary>
        /// The attributes that hold a value of their own.
        /// </summary>
        internal IEnumerable<DomMetaAttribute> SetAttributes
        {
            get { return m_attributes.Keys; }
        }

        #endregion

        #region Children

        private DomMetaElement FindElement(string name)
        {
            DomMetaElement element = m_type.GetChild(name);
            if (element == null)
            {
                throw new ArgumentException(string.Format("{0} has no child element {1}", m_type.Name, name));
            }
            return element;
        }

        /// <summary>
        /// The first child under the element, or null.
        /// </summary>
        public DomObject GetChild(DomMetaElement metaElement)
        {
            foreach (DomObject child in m_children)
            {
                if (child.m_metaElement == metaElement)
                {
                    return child;
                }
            }
            return null;
        }

        public DomObject GetChild(string name)
        {
            return GetChild(FindElement(name));
        }

        /// <summary>
        /// The first child under the named element, or null when there is none or the type has no
        /// such element.
        /// </summary>
        public DomObject TryGetChild(string name)
        {
            DomMetaElement element = m_type.GetChild(name);
            return element == null ? null : GetChild(element);
        }

        public bool TryGetChild(DomMetaElement metaElement, out DomObject child)
        {
            child = GetChild(metaElement);
            return child != null;
        }

        /// <summary>
        /// A live list of the children under the element: adding to it or removing from it
        /// changes this object.
        /// </summary>
        public IList<DomObject> GetChildren(DomMetaElement metaElement)
        {
            return new ChildList(this, metaElement);
        }

        public IList<DomObject> GetChildren(string name)
        {
            return GetChildren(FindElement(name));
        }

        /// <summary>
        /// Makes a new object of the element's type, not yet added.
        /// </summary>
        public DomObject CreateChild(DomMetaElement metaElement)
        {
            return new DomObject(metaElement);
        }

        public DomObject CreateChild(string name)
        {
            return CreateChild(FindElement(name));
        }

        public DomObject GetOrCreateChild(DomMetaElement metaElement)
        {
            DomObject child = GetChild(metaElement);
            if (child == null)
            {
                child = CreateChild(metaElement);
                AddChild(metaElement, child);
            }
            return child;
        }

        public DomObject GetOrCreateChild(string name)
        {
            return GetOrCreateChild(FindElement(name));
        }

        public void AddChild(DomMetaElement metaElement, DomObject child)
        {
            InsertChild(metaElement, CountChildren(metaElement), child);
        }

        public void AddChild(string name, DomObject child)
        {
            AddChild(FindElement(name), child);
        }

        /// <summary>
        /// Adds the child under the element it was created for.
        /// </summary>
        public void AddChild(DomObject child)
        {
            DomMetaElement element = child.m_metaElement;
            if (element == null || element.OwnerType == null || !element.OwnerType.IsAssignableFrom(m_type))
            {
                element = FindElementFor(child.m_type);
            }
            AddChild(element, child);
        }

        public void InsertChild(string name, int index, DomObject child)
        {
            InsertChild(FindElement(name), index, child);
        }

        /// <summary>
        /// Inserts the child at the index among the children under the element.
        /// </summary>
        public void InsertChild(DomMetaElement metaElement, int index, DomObject child)
        {
            if (child.m_parent != null)
            {
                child.m_parent.RemoveChild(child);
            }
            ChildEventArgs args = new ChildEventArgs(this, metaElement, null, child, index);
            OnChildInserting(args);
            int position = m_children.Count;
            int count = 0;
            for (int i = 0; i < m_children.Count; i++)
            {
                if (m_children[i].m_metaElement == metaElement)
                {
                    if (count == index)
                    {
                        position = i;
                        break;
                    }
                    count++;
                    position = i + 1;
                }
                else if (count == 0 && ElementOrder(m_children[i].m_metaElement) <= ElementOrder(metaElement))
                {
                    position = i + 1;
                }
            }
            child.m_parent = this;
            child.m_metaElement = metaElement;
            child.m_collection = null;
            m_children.Insert(position, child);
            OnChildInserted(args);
        }

        public bool RemoveChild(DomObject child)
        {
            int index = child.m_parent == this ? GetChildren(child.m_metaElement).IndexOf(child) : -1;
            if (index < 0)
            {
                return false;
            }
            // The removed child is both the old and the new child of a removal, and keeps its
            // parent until the removal is announced: the editors' handlers of removals read
            // either child, and the parent through it.
            ChildEventArgs args = new ChildEventArgs(this, child.m_metaElement, child, child, index);
            OnChildRemoving(args);
            m_children.Remove(child);
            OnChildRemoved(args);
            child.m_parent = null;
            return true;
        }

        private int CountChildren(DomMetaElement metaElement)
        {
            int count = 0;
            foreach (DomObject child in m_children)
            {
                if (child.m_metaElement == metaElement)
                {
                    count++;
                }
            }
            return count;
        }

        private int ElementOrder(DomMetaElement metaElement)
        {
            int index = 0;
            foreach (DomMetaElement element in m_type.Children)
            {
                if (element == metaElement)
                {
                    return index;
                }
                index++;
            }
            return index;
        }

        /// <summary>
        /// The first element of this type whose type takes the given type.
        /// </summary>
        internal DomMetaElement FindElementFor(DomComplexType type)
        {
            foreach (DomMetaElement element in m_type.Children)
            {
                if (element.Type != null && element.Type.IsAssignableFrom(type))
                {
                    return element;
                }
            }
            throw new InvalidTransactionException(string.Format("{0} can't hold a child of type {1}", m_type.Name, type.Name));
        }

        /// <summary>
        /// This object and everything below it, depth first.
        /// </summary>
        internal IEnumerable<DomObject> GetSubtree()
        {
            yield return this;
            foreach (DomObject child in m_children.ToArray())
            {
                foreach (DomObject item in child.GetSubtree())
                {
                    yield return item;
                }
            }
        }

        /// <summary>
        /// The references, held anywhere in this object's collection or repository, that point at
        /// this object.
        /// </summary>
        public IList<DomUri> GetReferences()
        {
            List<DomUri> result = new List<DomUri>();
            DomCollection own = Collection;
            List<DomCollection> collections = new List<DomCollection>();
            if (own != null && own.Repository != null)
            {
                collections.AddRange(own.Repository.Collections);
            }
            else if (own != null)
            {
                collections.Add(own);
            }
            foreach (DomCollection collection in collections)
            {
                if (collection.RootDomObject == null)
                {
                    continue;
                }
                foreach (DomObject item in collection.RootDomObject.GetSubtree())
                {
                    foreach (object value in item.m_attributes.Values)
                    {
                        DomUri uri = value as DomUri;
                        if (uri != null && uri.Resolve() == this)
                        {
                            result.Add(uri);
                        }
                    }
                }
            }
            return result;
        }

        /// <summary>
        /// The objects from the root down to this one.
        /// </summary>
        public DomObject[] GetPath()
        {
            List<DomObject> path = new List<DomObject>();
            for (DomObject item = this; item != null; item = item.m_parent)
            {
                path.Insert(0, item);
            }
            return path.ToArray();
        }

        /// <summary>
        /// Of the objects given, those with no ancestor among the others.
        /// </summary>
        public static IList<DomObject> GetRootDomObjects(IEnumerable objects)
        {
            HashSet<DomObject> set = new HashSet<DomObject>();
            foreach (object item in objects)
            {
                DomObject domObject = ToDomObject(item);
                if (domObject != null)
                {
                    set.Add(domObject);
                }
            }
            List<DomObject> roots = new List<DomObject>();
            foreach (DomObject domObject in set)
            {
                bool hasAncestor = false;
                for (DomObject parent = domObject.m_parent; parent != null && !hasAncestor; parent = parent.m_parent)
                {
                    hasAncestor = set.Contains(parent);
                }
                if (!hasAncestor)
                {
                    roots.Add(domObject);
                }
            }
            return roots;
        }

        internal static DomObject ToDomObject(object item)
        {
            if (item is DomObject)
            {
                return (DomObject)item;
            }
            if (item is DomObjectInterface)
            {
                return ((DomObjectInterface)item).InternalObject;
            }
            if (item is Belravel.Atf.Path<DomObject>)
            {
                return ((Belravel.Atf.Path<DomObject>)item).Last;
            }
            return null;
        }

        /// <summary>
        /// A deep copy, not in any tree.
        /// </summary>
        public DomObject Clone()
        {
            DomObject copy = new DomObject(m_type);
            copy.m_metaElement = m_metaElement;
            copy.m_value = m_value is ICloneable ? ((ICloneable)m_value).Clone() : m_value;
            foreach (KeyValuePair<DomMetaAttribute, object> pair in m_attributes)
            {
                copy.m_attributes[pair.Key] = pair.Value;
            }
            foreach (DomObject child in m_children)
            {
                DomObject childCopy = child.Clone();
                childCopy.m_parent = copy;
                copy.m_children.Add(childCopy);
            }
            return copy;
        }

        /// <summary>
        /// True when both trees have the same types, values, attributes and children.
        /// </summary>
        public static bool AreEqual(DomObject a, DomObject b)
        {
            if (a == null || b == null)
            {
                return a == b;
            }
            if (a.m_type != b.m_type || a.m_metaElement != b.m_metaElement || a.m_children.Count != b.m_children.Count)
            {
                return false;
            }
            if (!ValuesEqual(a.m_value, b.m_value))
            {
                return false;
            }
            foreach (DomMetaAttribute attribute in a.m_type.Attributes)
            {
                if (!ValuesEqual(a.GetAttribute(attribute), b.GetAttribute(attribute)))
                {
                    return false;
                }
            }
            for (int i = 0; i < a.m_children.Count; i++)
            {
                if (!AreEqual(a.m_children[i], b.m_children[i]))
                {
                    return false;
                }
            }
            return true;
        }

        private static bool ValuesEqual(object a, object b)
        {
            if (a is Array && b is Array)
            {
                Array x = (Array)a;
                Array y = (Array)b;
                if (x.Length != y.Length)
                {
                    return false;
                }
                for (int i = 0; i < x.Length; i++)
                {
                    if (!Equals(x.GetValue(i), y.GetValue(i)))
                    {
                        return false;
                    }
                }
                return true;
            }
            return Equals(a, b);
        }

        #endregion

        #region Interfaces

        /// <summary>
        /// The registered interface of this object's type that is a T, or null.
        /// </summary>
        public T CreateInterface<T>() where T : class
        {
            foreach (Type implementation in DomInterfaceRegistry.GetImplementations(m_type))
            {
                if (typeof(T).IsAssignableFrom(implementation))
                {
                    DomObjectInterface instance = GetInterfaceInstance(implementation);
                    if (instance != null)
                    {
                        return instance as T;
                    }
                }
            }
            return null;
        }

        public bool CanCreateInterface<T>() where T : class
        {
            return CreateInterface<T>() != null;
        }

        /// <summary>
        /// Every registered interface of this object's type that is a T.
        /// </summary>
        public IEnumerable<T> CreateInterfaces<T>() where T : class
        {
            List<T> result = new List<T>();
            foreach (Type implementation in DomInterfaceRegistry.GetImplementations(m_type))
            {
                if (typeof(T).IsAssignableFrom(implementation))
                {
                    T instance = GetInterfaceInstance(implementation) as T;
                    if (instance != null)
                    {
                        result.Add(instance);
                    }
                }
            }
            return result;
        }

        private DomObjectInterface GetInterfaceInstance(Type implementation)
        {
            DomObjectInterface instance;
            if (m_interfaces.TryGetValue(implementation, out instance))
            {
                return instance;
            }
            instance = (DomObjectInterface)Activator.CreateInstance(implementation, true);
            s_attaching++;
            try
            {
                if (!instance.Attach(this))
                {
                    m_interfaces[implementation] = null;
                    return null;
                }
                m_interfaces[implementation] = instance;
                instance.AfterAttach();
            }
            finally
            {
                s_attaching--;
            }
            return instance;
        }

        [ThreadStatic]
        private static int s_attaching;

        /// <summary>
        /// Whether an interface is being attached: the changes it makes to set its object up are
        /// no edits. (Interfaces are made when first asked for, which may be after the document
        /// has opened.)
        /// </summary>
        public static bool IsAttaching
        {
            get { return s_attaching > 0; }
        }

        /// <summary>
        /// The interfaces made so far for this object.
        /// </summary>
        internal IEnumerable<DomObjectInterface> AttachedInterfaces
        {
            get
            {
                foreach (DomObjectInterface instance in new List<DomObjectInterface>(m_interfaces.Values))
                {
                    if (instance != null)
                    {
                        yield return instance;
                    }
                }
            }
        }

        #endregion

        #region Events

        /// <summary>
        /// The listener's interfaces hear this object's attribute and child changes too.
        /// </summary>
        public void AddListener(DomObject listener)
        {
            if (listener != null && listener != this && !m_listeners.Contains(listener))
            {
                m_listeners.Add(listener);
            }
        }

        public void RemoveListener(DomObject listener)
        {
            m_listeners.Remove(listener);
        }

        private IEnumerable<DomObjectInterface> Hearers()
        {
            foreach (DomObjectInterface instance in AttachedInterfaces)
            {
                yield return instance;
            }
            foreach (DomObject listener in m_listeners.ToArray())
            {
                foreach (DomObjectInterface instance in listener.AttachedInterfaces)
                {
                    yield return instance;
                }
            }
        }

        private void OnAttributeChanged(AttributeEventArgs e)
        {
            foreach (DomObjectInterface instance in Hearers())
            {
                instance.RaiseAttributeChanged(e);
            }
            if (AttributeChanged != null)
            {
                AttributeChanged(this, e);
            }
            DomCollection collection = Collection;
            if (collection != null)
            {
                collection.RaiseAttributeChanged(e);
            }
            RaiseChanged();
        }

        private void OnChildInserting(ChildEventArgs e)
        {
            foreach (DomObjectInterface instance in Hearers())
            {
                instance.RaiseChildInserting(e);
            }
            if (ChildInserting != null)
            {
                ChildInserting(this, e);
            }
            DomCollection collection = Collection;
            if (collection != null)
            {
                collection.RaiseChildInserting(e);
            }
        }

        private void OnChildInserted(ChildEventArgs e)
        {
            foreach (DomObjectInterface instance in Hearers())
            {
                instance.RaiseChildInserted(e);
            }
            if (ChildInserted != null)
            {
                ChildInserted(this, e);
            }
            DomCollection collection = Collection;
            if (collection != null)
            {
                collection.RaiseChildInserted(e);
            }
            RaiseChanged();
        }

        private void OnChildRemoving(ChildEventArgs e)
        {
            foreach (DomObjectInterface instance in Hearers())
            {
                instance.RaiseChildRemoving(e);
            }
            if (ChildRemoving != null)
            {
                ChildRemoving(this, e);
            }
            DomCollection collection = Collection;
            if (collection != null)
            {
                collection.RaiseChildRemoving(e);
            }
        }

        private void OnChildRemoved(ChildEventArgs e)
        {
            foreach (DomObjectInterface instance in Hearers())
            {
                instance.RaiseChildRemoved(e);
            }
            if (ChildRemoved != null)
            {
                ChildRemoved(this, e);
            }
            DomCollection collection = Collection;
            if (collection != null)
            {
                collection.RaiseChildRemoved(e);
            }
            RaiseChanged();
        }

        private void RaiseChanged()
        {
            if (Changed != null)
            {
                Changed(this, EventArgs.Empty);
            }
            DomCollection collection = Collection;
            if (collection != null)
            {
                collection.Dirty = true;
            }
        }

        #endregion

        /// <summary>
        /// An XPath navigator over this object and the tree below it.
        /// </summary>
        public XPathNavigator CreateNavigator()
        {
            return new DomXPathNavigator(this);
        }

        public override string ToString()
        {
            return Id ?? m_type.Name.Name;
        }

        /// <summary>
        /// The live list GetChildren hands out.
        /// </summary>
        private class ChildList : IList<DomObject>
        {
            private DomObject m_owner;
            private DomMetaElement m_element;

            public ChildList(DomObject owner, DomMetaElement element)
            {
                m_owner = owner;
                m_element = element;
            }

            private List<DomObject> Items
            {
                get
                {
                    List<DomObject> items = new List<DomObject>();
                    foreach (DomObject child in m_owner.m_children)
                    {
                        if (child.m_metaElement == m_element)
                        {
                            items.Add(child);
                        }
                    }
                    return items;
                }
            }

            public DomObject this[int index]
            {
                get { return Items[index]; }
                set
                {
                    RemoveAt(index);
                    Insert(index, value);
                }
            }

            public int Count
            {
                get { return Items.Count; }
            }

            public bool IsReadOnly
            {
                get { return false; }
            }

            public int IndexOf(DomObject item)
            {
                return Items.IndexOf(item);
            }

            public void Insert(int index, DomObject item)
            {
                m_owner.InsertChild(m_element, index, item);
            }

            public void RemoveAt(int index)
            {
                m_owner.RemoveChild(Items[index]);
            }

            public void Add(DomObject item)
            {
                m_owner.AddChild(m_element, item);
            }

            public void Clear()
            {
                foreach (DomObject item in Items)
                {
                    m_owner.RemoveChild(item);
                }
            }

            public bool Contains(DomObject item)
            {
                return Items.Contains(item);
            }

            public void CopyTo(DomObject[] array, int arrayIndex)
            {
                Items.CopyTo(array, arrayIndex);
            }

            public bool Remove(DomObject item)
            {
                return Contains(item) && m_owner.RemoveChild(item);
            }

            public IEnumerator<DomObject> GetEnumerator()
            {
                return Items.GetEnumerator();
            }

            IEnumerator IEnumerable.GetEnumerator()
            {
                return GetEnumerator();
            }
        }
    }
}
