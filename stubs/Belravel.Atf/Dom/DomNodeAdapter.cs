// Stand-in for the outside Belravel.Atf framework: Dom.DomNodeAdapter (base of node extensions) and
// DomNodeListAdapter<T> (a child list seen as adapters). Written from this project's callers.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Belravel.Atf.Adaptation;

namespace Belravel.Atf.Dom
{
    public abstract class DomNodeAdapter : Adapter
    {
        private DomNode m_domNode;

        public DomNode DomNode
        {
            get { return m_domNode; }
        }

        internal void SetDomNode(DomNode node)
        {
            m_domNode = node;
            Adaptee = node;
        }

        internal void NodeSet()
        {
            OnNodeSet();
        }

        /// <summary>Called once the node and all its extensions exist.</summary>
        protected virtual void OnNodeSet()
        {
        }

        protected T GetAttribute<T>(AttributeInfo info)
        {
            object value = m_domNode.GetAttribute(info);
            if (value == null)
            {
                return default(T);
            }
            if (value is T)
            {
                return (T)value;
            }
            if (typeof(T).IsEnum)
            {
                return (T)Enum.Parse(typeof(T), value.ToString(), true);
            }
            return (T)Convert.ChangeType(value, typeof(T), System.Globalization.CultureInfo.InvariantCulture);
        }

        protected void SetAttribute(AttributeInfo info, object value)
        {
            m_domNode.SetAttribute(info, value);
        }

        protected T GetReference<T>(AttributeInfo info) where T : class
        {
            return Adapters.As<T>(m_domNode.GetAttribute(info));
        }

        protected void SetReference(AttributeInfo info, IAdaptable value)
        {
            m_domNode.SetAttribute(info, Adapters.As<DomNode>(value));
        }

        protected T GetChild<T>(ChildInfo info) where T : class
        {
            return Adapters.As<T>(m_domNode.GetChild(info));
        }

        protected void SetChild(ChildInfo info, IAdaptable child)
        {
            m_domNode.SetChild(info, Adapters.As<DomNode>(child));
        }

        protected IList<T> GetChildList<T>(ChildInfo info) where T : class
        {
            return new DomNodeListAdapter<T>(m_domNode, info);
        }

        protected T GetParentAs<T>() where T : class
        {
            return m_domNode == null ? null : Adapters.As<T>(m_domNode.Parent);
        }

        public override object GetAdapter(Type type)
        {
            if (type.IsInstanceOfType(this))
            {
                return this;
            }
            return m_domNode == null ? null : m_domNode.GetAdapter(type);
        }

        public override IEnumerable<object> GetDecorators(Type type)
        {
            return m_domNode == null ? Enumerable.Empty<object>() : m_domNode.GetDecorators(type);
        }
    }

    /// <summary>The live list of a node's children under one child metadata, each seen as a T.</summary>
    public class DomNodeListAdapter<T> : IList<T>, ICollection
        where T : class
    {
        private readonly DomNode m_node;
        private readonly ChildInfo m_childInfo;

        public DomNodeListAdapter(DomNode node, ChildInfo childInfo)
        {
            m_node = node;
            m_childInfo = childInfo;
        }

        private IList<DomNode> Nodes
        {
            get { return m_node.GetChildList(m_childInfo); }
        }

        public T this[int index]
        {
            get { return Nodes[index].As<T>(); }
            set { Nodes[index] = value.Cast<DomNode>(); }
        }

        public int Count
        {
            get { return Nodes.Count; }
        }

        public bool IsReadOnly
        {
            get { return false; }
        }

        public int IndexOf(T item)
        {
            DomNode node = item.As<DomNode>();
            return node == null ? -1 : Nodes.IndexOf(node);
        }

        public void Insert(int index, T item)
        {
            Nodes.Insert(index, item.Cast<DomNode>());
        }

        public void RemoveAt(int index)
        {
            Nodes.RemoveAt(index);
        }

        public void Add(T item)
        {
            Nodes.Add(item.Cast<DomNode>());
        }

        public void Clear()
        {
            Nodes.Clear();
        }

        public bool Contains(T item)
        {
            return IndexOf(item) >= 0;
        }

        public void CopyTo(T[] array, int arrayIndex)
        {
            foreach (T item in this)
            {
                array[arrayIndex++] = item;
            }
        }

        public bool Remove(T item)
        {
            DomNode node = item.As<DomNode>();
            return node != null && Nodes.Remove(node);
        }

        public IEnumerator<T> GetEnumerator()
        {
            foreach (DomNode node in Nodes.ToArray())
            {
                T t = node.As<T>();
                if (t != null)
                {
                    yield return t;
                }
            }
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }

        void ICollection.CopyTo(Array array, int index)
        {
            foreach (T item in this)
            {
                array.SetValue(item, index++);
            }
        }

        bool ICollection.IsSynchronized
        {
            get { return false; }
        }

        object ICollection.SyncRoot
        {
            get { return this; }
        }
    }
}
