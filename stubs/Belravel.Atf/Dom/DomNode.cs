// Stand-in for the outside Belravel.Atf framework: Dom.DomNode, a node of the DOM tree holding attribute values,
// children and extensions, raising change events on itself and its ancestors. Written from this project's callers.
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using Belravel.Atf.Adaptation;

namespace Belravel.Atf.Dom
{
    public sealed class DomNode : IAdaptable, IDecoratable
    {
        private readonly DomNodeType m_type;
        private ChildInfo m_childInfo;
        private DomNode m_parent;
        private readonly Dictionary<AttributeInfo, object> m_attributes = new Dictionary<AttributeInfo, object>();
        private readonly Dictionary<ChildInfo, object> m_children = new Dictionary<ChildInfo, object>();
        private object[] m_extensions;
        private Dictionary<IAdapterCreator, object> m_created;

        public event EventHandler<AttributeEventArgs> AttributeChanging;
        public event EventHandler<AttributeEventArgs> AttributeChanged;
        public event EventHandler<ChildEventArgs> ChildInserting;
        public event EventHandler<ChildEventArgs> ChildInserted;
        public event EventHandler<ChildEventArgs> ChildRemoving;
        public event EventHandler<ChildEventArgs> ChildRemoved;

        public DomNode(DomNodeType type)
            : this(type, null)
        {
        }

        public DomNode(DomNodeType type, ChildInfo childInfo)
        {
            if (type == null)
            {
                throw new ArgumentNullException("type");
            }
            m_type = type;
            m_childInfo = childInfo;
        }

        public DomNodeType Type
        {
            get { return m_type; }
        }

        /// <summary>The child metadata this node is held under in its parent (or was created for, when a root).</summary>
        public ChildInfo ChildInfo
        {
            get { return m_childInfo; }
        }

        public DomNode Parent
        {
            get { return m_parent; }
        }

        /// <summary>All children, in the order of the type's child metadata.</summary>
        public IEnumerable<DomNode> Children
        {
            get
            {
                foreach (ChildInfo info in m_type.Children)
                {
                    object value;
                    if (!m_children.TryGetValue(info, out value))
                    {
                        continue;
                    }
                    if (value is DomNode)
                    {
                        yield return (DomNode)value;
                    }
                    else
                    {
                        foreach (DomNode child in ((ChildList)value).ToArray())
                        {
                            yield return child;
                        }
                    }
                }
            }
        }

        /// <summary>This node and all its descendants, depth first.</summary>
        public IEnumerable<DomNode> Subtree
        {
            get
            {
                yield return this;
                foreach (DomNode child in Children)
                {
                    foreach (DomNode node in child.Subtree)
                    {
                        yield return node;
                    }
                }
            }
        }

        /// <summary>This node, then its parent, up to the root.</summary>
        public IEnumerable<DomNode> Lineage
        {
            get
            {
                for (DomNode node = this; node != null; node = node.m_parent)
                {
                    yield return node;
                }
            }
        }

        /// <summary>The root first, down to this node.</summary>
        public IEnumerable<DomNode> Ancestry
        {
            get { return Lineage.Reverse(); }
        }

        public DomNode GetRoot()
        {
            DomNode node = this;
            while (node.m_parent != null)
            {
                node = node.m_parent;
            }
            return node;
        }

        public IEnumerable<DomNode> GetPath()
        {
            return Ancestry.ToArray();
        }

        public bool IsAncestorOf(DomNode node)
        {
            for (DomNode n = node == null ? null : node.m_parent; n != null; n = n.m_parent)
            {
                if (n == this)
                {
                    return true;
                }
            }
            return false;
        }

        #region Attributes

        public object GetAttribute(AttributeInfo info)
        {
            object value;
            if (m_attributes.TryGetValue(Resolve(info), out value))
            {
                return value;
            }
            return info.DefaultValue;
        }

        public object GetLocalAttribute(AttributeInfo info)
        {
            object value;
            return m_attributes.TryGetValue(Resolve(info), out value) ? value : null;
        }

        public bool IsAttributeDefault(AttributeInfo info)
        {
            return !m_attributes.ContainsKey(Resolve(info));
        }

        public void SetAttribute(AttributeInfo info, object value)
        {
            info = Resolve(info);
            object oldValue = GetAttribute(info);
            if (value != null && info.Type.ClrType != typeof(object) && !info.Type.ClrType.IsInstanceOfType(value))
            {
                value = value is string ? info.Type.Convert((string)value) : Convert.ChangeType(value, info.Type.ClrType, System.Globalization.CultureInfo.InvariantCulture);
            }
            if (AreEqual(oldValue, value) && m_attributes.ContainsKey(info) == (value != null))
            {
                return;
            }
            AttributeEventArgs e = new AttributeEventArgs(this, info, oldValue, value);
            foreach (DomNode node in Lineage.ToArray())
            {
                node.AttributeChanging?.Invoke(node, e);
            }
            if (value == null)
            {
                m_attributes.Remove(info);
            }
            else
            {
                m_attributes[info] = value;
            }
            if (AreEqual(oldValue, value))
            {
                return;
            }
            foreach (DomNode node in Lineage.ToArray())
            {
                node.AttributeChanged?.Invoke(node, e);
            }
        }

        internal void SetAttributeRaw(AttributeInfo info, object value)
        {
            m_attributes[Resolve(info)] = value;
        }

        public void SetAttributeIfDefault(AttributeInfo info, object value)
        {
            if (IsAttributeDefault(info))
            {
                SetAttribute(info, value);
            }
        }

        /// <summary>The value of the type's id attribute, as a string.</summary>
        public string GetId()
        {
            AttributeInfo id = m_type.IdAttribute;
            if (id == null)
            {
                return null;
            }
            object value = GetAttribute(id);
            return value == null ? null : value.ToString();
        }

        private AttributeInfo Resolve(AttributeInfo info)
        {
            // An attribute looked up by an equivalent info of a related type maps onto ours.
            if (info.OwningType == null || info.OwningType.IsAssignableFrom(m_type))
            {
                return info;
            }
            return m_type.GetAttributeInfo(info.Name) ?? info;
        }

        internal static bool AreEqual(object a, object b)
        {
            if (a == null || b == null)
            {
                return a == b;
            }
            Array x = a as Array, y = b as Array;
            if (x != null && y != null)
            {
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
            return a.Equals(b);
        }

        #endregion

        #region Children

        public DomNode GetChild(ChildInfo info)
        {
            object value;
            if (m_children.TryGetValue(ResolveChild(info), out value))
            {
                return value as DomNode ?? ((ChildList)value).FirstOrDefault();
            }
            return null;
        }

        /// <summary>The live list of children under a list child metadata.</summary>
        public IList<DomNode> GetChildList(ChildInfo info)
        {
            info = ResolveChild(info);
            object value;
            if (!m_children.TryGetValue(info, out value) || !(value is ChildList))
            {
                ChildList list = new ChildList(this, info);
                DomNode single = value as DomNode;
                m_children[info] = list;
                if (single != null)
                {
                    list.AddQuietly(single);
                }
                value = list;
            }
            return (ChildList)value;
        }

        public void SetChild(ChildInfo info, DomNode child)
        {
            info = ResolveChild(info);
            if (info.IsList)
            {
                IList<DomNode> list = GetChildList(info);
                list.Clear();
                if (child != null)
                {
                    list.Add(child);
                }
                return;
            }
            DomNode old = GetChild(info);
            if (old == child)
            {
                return;
            }
            if (old != null)
            {
                RemoveChild(info, old, 0, () => m_children.Remove(info));
            }
            if (child != null)
            {
                InsertChild(info, child, 0, () => m_children[info] = child);
            }
        }

        public void RemoveFromParent()
        {
            if (m_parent == null)
            {
                return;
            }
            DomNode parent = m_parent;
            ChildInfo info = m_childInfo;
            object value;
            if (parent.m_children.TryGetValue(info, out value) && value is ChildList)
            {
                ((ChildList)value).Remove(this);
            }
            else
            {
                parent.SetChild(info, null);
            }
        }

        private ChildInfo ResolveChild(ChildInfo info)
        {
            if (info.OwningType == null || info.OwningType.IsAssignableFrom(m_type))
            {
                return info;
            }
            return m_type.GetChildInfo(info.Name) ?? info;
        }

        internal void InsertChild(ChildInfo info, DomNode child, int index, Action insert)
        {
            if (child.m_parent != null)
            {
                child.RemoveFromParent();
            }
            ChildEventArgs e = new ChildEventArgs(this, info, child, index);
            foreach (DomNode node in Lineage.ToArray())
            {
                node.ChildInserting?.Invoke(node, e);
            }
            insert();
            child.m_parent = this;
            child.m_childInfo = info;
            foreach (DomNode node in Lineage.ToArray())
            {
                node.ChildInserted?.Invoke(node, e);
            }
        }

        internal void RemoveChild(ChildInfo info, DomNode child, int index, Action remove)
        {
            ChildEventArgs e = new ChildEventArgs(this, info, child, index);
            DomNode[] lineage = Lineage.ToArray();
            foreach (DomNode node in lineage)
            {
                node.ChildRemoving?.Invoke(node, e);
            }
            remove();
            child.m_parent = null;
            foreach (DomNode node in lineage)
            {
                node.ChildRemoved?.Invoke(node, e);
            }
        }

        private sealed class ChildList : Collection<DomNode>
        {
            private readonly DomNode m_owner;
            private readonly ChildInfo m_info;

            public ChildList(DomNode owner, ChildInfo info)
            {
                m_owner = owner;
                m_info = info;
            }

            public void AddQuietly(DomNode child)
            {
                base.InsertItem(Count, child);
            }

            protected override void InsertItem(int index, DomNode item)
            {
                if (item == null)
                {
                    throw new ArgumentNullException("item");
                }
                if (item.m_parent != null)
                {
                    // Moving within this list: take it out first, keeping the requested position valid.
                    int old = IndexOf(item);
                    item.RemoveFromParent();
                    if (old >= 0 && old < index)
                    {
                        index--;
                    }
                }
                m_owner.InsertChild(m_info, item, index, () => base.InsertItem(index, item));
            }

            protected override void RemoveItem(int index)
            {
                DomNode item = this[index];
                m_owner.RemoveChild(m_info, item, index, () => base.RemoveItem(index));
            }

            protected override void SetItem(int index, DomNode item)
            {
                RemoveItem(index);
                InsertItem(index, item);
            }

            protected override void ClearItems()
            {
                for (int i = Count - 1; i >= 0; i--)
                {
                    RemoveItem(i);
                }
            }
        }

        #endregion

        #region Extensions and adaptation

        /// <summary>Creates the extensions of this node's type (once) and of its subtree.</summary>
        public void InitializeExtensions()
        {
            foreach (DomNode node in Subtree.ToArray())
            {
                node.EnsureExtensions();
            }
        }

        private void EnsureExtensions()
        {
            if (m_extensions != null)
            {
                return;
            }
            ExtensionInfo[] infos = m_type.Extensions.ToArray();
            m_extensions = new object[infos.Length];
            for (int i = 0; i < infos.Length; i++)
            {
                m_extensions[i] = infos[i].Create(this);
                DomNodeAdapter adapter = m_extensions[i] as DomNodeAdapter;
                if (adapter != null)
                {
                    adapter.SetDomNode(this);
                }
            }
            foreach (object extension in m_extensions)
            {
                DomNodeAdapter adapter = extension as DomNodeAdapter;
                if (adapter != null)
                {
                    adapter.NodeSet();
                }
            }
        }

        public object GetExtension(ExtensionInfo info)
        {
            EnsureExtensions();
            ExtensionInfo[] infos = m_type.Extensions.ToArray();
            int i = Array.IndexOf(infos, info);
            return i >= 0 ? m_extensions[i] : null;
        }

        public T As<T>() where T : class
        {
            return Adapters.As<T>(this);
        }

        public bool Is<T>() where T : class
        {
            return Adapters.As<T>(this) != null;
        }

        public T Cast<T>() where T : class
        {
            return Adapters.Cast<T>(this);
        }

        public IEnumerable<T> AsAll<T>() where T : class
        {
            return Adapters.AsAll<T>(this);
        }

        public object GetAdapter(Type type)
        {
            if (type.IsInstanceOfType(this))
            {
                return this;
            }
            EnsureExtensions();
            foreach (object extension in m_extensions)
            {
                if (type.IsInstanceOfType(extension))
                {
                    return extension;
                }
            }
            foreach (IAdapterCreator creator in m_type.AdapterCreators)
            {
                if (!creator.CanAdapt(this, type))
                {
                    continue;
                }
                if (m_created == null)
                {
                    m_created = new Dictionary<IAdapterCreator, object>();
                }
                object adapter;
                if (!m_created.TryGetValue(creator, out adapter))
                {
                    adapter = creator.GetAdapter(this, type);
                    m_created[creator] = adapter;
                }
                if (type.IsInstanceOfType(adapter))
                {
                    return adapter;
                }
            }
            return null;
        }

        public IEnumerable<object> GetDecorators(Type type)
        {
            EnsureExtensions();
            if (type.IsInstanceOfType(this))
            {
                yield return this;
            }
            foreach (object extension in m_extensions)
            {
                if (type.IsInstanceOfType(extension))
                {
                    yield return extension;
                }
            }
        }

        #endregion

        #region Copying

        /// <summary>Deep copies of the nodes; references between copied nodes point at the copies.</summary>
        public static DomNode[] Copy(IEnumerable<DomNode> originals)
        {
            Dictionary<DomNode, DomNode> map = new Dictionary<DomNode, DomNode>();
            List<DomNode> result = new List<DomNode>();
            foreach (DomNode original in originals)
            {
                result.Add(CopySubtree(original, map));
            }
            foreach (KeyValuePair<DomNode, DomNode> pair in map)
            {
                foreach (AttributeInfo info in pair.Value.m_attributes.Keys.ToArray())
                {
                    DomNode reference = pair.Value.m_attributes[info] as DomNode;
                    DomNode copy;
                    if (reference != null && map.TryGetValue(reference, out copy))
                    {
                        pair.Value.m_attributes[info] = copy;
                    }
                }
            }
            return result.ToArray();
        }

        public static DomNode Copy(DomNode original)
        {
            return Copy(new DomNode[] { original })[0];
        }

        private static DomNode CopySubtree(DomNode original, Dictionary<DomNode, DomNode> map)
        {
            DomNode copy = new DomNode(original.m_type, original.m_childInfo);
            map[original] = copy;
            foreach (KeyValuePair<AttributeInfo, object> pair in original.m_attributes)
            {
                object value = pair.Value;
                if (value is ICloneable && !(value is string))
                {
                    value = ((ICloneable)value).Clone();
                }
                copy.m_attributes[pair.Key] = value;
            }
            foreach (KeyValuePair<ChildInfo, object> pair in original.m_children)
            {
                if (pair.Value is DomNode)
                {
                    DomNode child = CopySubtree((DomNode)pair.Value, map);
                    child.m_parent = copy;
                    copy.m_children[pair.Key] = child;
                }
                else
                {
                    ChildList list = new ChildList(copy, pair.Key);
                    foreach (DomNode item in (ChildList)pair.Value)
                    {
                        DomNode child = CopySubtree(item, map);
                        child.m_parent = copy;
                        list.AddQuietly(child);
                    }
                    copy.m_children[pair.Key] = list;
                }
            }
            return copy;
        }

        #endregion

        public override string ToString()
        {
            string id = GetId();
            return id != null ? m_type.Name + " " + id : m_type.Name;
        }
    }
}
