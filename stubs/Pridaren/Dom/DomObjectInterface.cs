// Stand-in for the outside Pridaren framework: DomObjectInterface (adapters onto DomObjects) and the attributes that bind them to schema types. Written from this project's callers.
using System;
using System.Collections.Generic;

namespace Pridaren.Dom
{
    /// <summary>
    /// Marks a static DomComplexType field to be filled with the named schema type.
    /// </summary>
    [AttributeUsage(AttributeTargets.Field)]
    public class DomComplexTypeAttribute : Attribute
    {
        public DomComplexTypeAttribute(string name, string ns)
        {
            Name = name;
            Namespace = ns;
        }

        public string Name { get; private set; }
        public string Namespace { get; private set; }

        /// <summary>
        /// When set, a missing type is an error at binding.
        /// </summary>
        public bool Mandatory { get; set; }
    }

    /// <summary>
    /// Marks a static DomMetaAttribute field to be filled with an attribute of a schema type.
    /// </summary>
    [AttributeUsage(AttributeTargets.Field)]
    public class DomMetaAttributeAttribute : Attribute
    {
        public DomMetaAttributeAttribute(string name, string typeName, string ns)
        {
            Name = name;
            TypeName = typeName;
            Namespace = ns;
        }

        public string Name { get; private set; }
        public string TypeName { get; private set; }
        public string Namespace { get; private set; }
    }

    /// <summary>
    /// Marks a static DomMetaElement field to be filled with a child element of a schema type.
    /// </summary>
    [AttributeUsage(AttributeTargets.Field)]
    public class DomMetaElementAttribute : Attribute
    {
        public DomMetaElementAttribute(string name, string typeName, string ns)
        {
            Name = name;
            TypeName = typeName;
            Namespace = ns;
        }

        public string Name { get; private set; }
        public string TypeName { get; private set; }
        public string Namespace { get; private set; }
    }

    /// <summary>
    /// Says how instances of a DomObjectInterface class are made.
    /// </summary>
    [AttributeUsage(AttributeTargets.Class)]
    public class DomObjectInterfaceAttribute : Attribute
    {
        public bool Stateless { get; set; }
    }

    /// <summary>
    /// What every DOM adapter offers.
    /// </summary>
    public interface IDomObjectInterface
    {
        DomObject InternalObject { get; }
    }

    /// <summary>
    /// An adapter onto one DomObject, made by DomObject.CreateInterface for the types it is
    /// registered with in DomInterfaceRegistry.
    /// </summary>
    public abstract class DomObjectInterface : IDomObjectInterface
    {
        private DomObject m_internalObject;

        public DomObject InternalObject
        {
            get { return m_internalObject; }
        }

        internal bool Attach(DomObject domObject)
        {
            m_internalObject = domObject;
            return CanAttach(domObject);
        }

        internal void AfterAttach()
        {
            OnAfterAttach();
        }

        /// <summary>
        /// Says whether this adapter applies to the object.
        /// </summary>
        protected virtual bool CanAttach(DomObject domObject)
        {
            return true;
        }

        protected virtual void OnAfterAttach()
        {
        }

        protected virtual void OnAttributeChanged(AttributeEventArgs e)
        {
        }

        protected virtual void OnChildInserting(ChildEventArgs e)
        {
        }

        protected virtual void OnChildInserted(ChildEventArgs e)
        {
        }

        protected virtual void OnChildRemoving(ChildEventArgs e)
        {
        }

        protected virtual void OnChildRemoved(ChildEventArgs e)
        {
        }

        protected virtual void OnValueChanging(ValueEventArgs e)
        {
        }

        protected virtual void OnValueChanged(ValueEventArgs e)
        {
        }

        internal void RaiseValueChanging(ValueEventArgs e)
        {
            OnValueChanging(e);
        }

        internal void RaiseValueChanged(ValueEventArgs e)
        {
            OnValueChanged(e);
        }

        internal void RaiseAttributeChanged(AttributeEventArgs e)
        {
            OnAttributeChanged(e);
        }

        internal void RaiseChildInserting(ChildEventArgs e)
        {
            OnChildInserting(e);
        }

        internal void RaiseChildInserted(ChildEventArgs e)
        {
            OnChildInserted(e);
        }

        internal void RaiseChildRemoving(ChildEventArgs e)
        {
            OnChildRemoving(e);
        }

        internal void RaiseChildRemoved(ChildEventArgs e)
        {
            OnChildRemoved(e);
        }

        /// <summary>
        /// The children the editor shows under this object.
        /// </summary>
        public virtual IEnumerable<DomObject> GetChildren()
        {
            return InternalObject.Children;
        }

        /// <summary>
        /// Says whether the object may be added under this one: some child element takes its type.
        /// </summary>
        public virtual bool CanAddChild(DomObject child)
        {
            foreach (DomMetaElement element in InternalObject.Type.Children)
            {
                if (element.Type != null && element.Type.IsAssignableFrom(child.Type))
                {
                    return true;
                }
            }
            return false;
        }

        public virtual void AddChild(DomObject child)
        {
            InternalObject.AddChild(child);
        }

        /// <summary>
        /// The T interfaces of the children under the element: adding to the list or removing
        /// from it changes this object.
        /// </summary>
        public IList<T> GetChildren<T>(DomMetaElement metaElement) where T : class
        {
            return new InterfaceList<T>(m_internalObject.GetChildren(metaElement));
        }

        /// <summary>
        /// The T interfaces of children, each added or removed also under their parent.
        /// </summary>
        private class InterfaceList<T> : System.Collections.ObjectModel.Collection<T> where T : class
        {
            private IList<DomObject> m_children;

            public InterfaceList(IList<DomObject> children)
            {
                m_children = children;
                foreach (DomObject child in children)
                {
                    T item = child.CreateInterface<T>();
                    if (item != null)
                    {
                        Items.Add(item);
                    }
                }
            }

            private static DomObject Of(T item)
            {
                return ((IDomObjectInterface)item).InternalObject;
            }

            protected override void InsertItem(int index, T item)
            {
                if (index < Count)
                {
                    m_children.Insert(m_children.IndexOf(Of(this[index])), Of(item));
                }
                else
                {
                    m_children.Add(Of(item));
                }
                base.InsertItem(index, item);
            }

            protected override void RemoveItem(int index)
            {
                m_children.Remove(Of(this[index]));
                base.RemoveItem(index);
            }

            protected override void SetItem(int index, T item)
            {
                m_children[m_children.IndexOf(Of(this[index]))] = Of(item);
                base.SetItem(index, item);
            }

            protected override void ClearItems()
            {
                foreach (T item in this)
                {
                    m_children.Remove(Of(item));
                }
                base.ClearItems();
            }
        }

        protected IList<T> GetChildren<T>(string name) where T : class
        {
            return GetChildren<T>(m_internalObject.Type.GetChild(name));
        }

        /// <summary>
        /// Makes a child under the element, adds it and returns its T interface.
        /// </summary>
        protected T CreateChild<T>(DomMetaElement metaElement) where T : class
        {
            DomObject child = m_internalObject.CreateChild(metaElement);
            m_internalObject.AddChild(metaElement, child);
            return child.CreateInterface<T>();
        }

        protected T GetChild<T>(DomMetaElement metaElement) where T : class
        {
            DomObject child = m_internalObject.GetChild(metaElement);
            return child == null ? null : child.CreateInterface<T>();
        }

        /// <summary>
        /// The T interface of the child under the element, made and added first if there is none.
        /// </summary>
        protected T GetOrCreateChild<T>(DomMetaElement metaElement) where T : class
        {
            return m_internalObject.GetOrCreateChild(metaElement).CreateInterface<T>();
        }

        /// <summary>
        /// Another interface of the same object, or null.
        /// </summary>
        public T As<T>() where T : class
        {
            return m_internalObject.CreateInterface<T>();
        }

        /// <summary>
        /// The T interface of the parent, or null.
        /// </summary>
        public T GetParentAs<T>() where T : class
        {
            DomObject parent = m_internalObject.Parent;
            return parent == null ? null : parent.CreateInterface<T>();
        }

        public override string ToString()
        {
            return m_internalObject == null ? base.ToString() : m_internalObject.ToString();
        }
    }
}
