// Stand-in for the outside Belravel.Atf framework: Dom.DomNodeType, the type of DOM nodes, with its base type,
// attributes, children and extensions (inherited from base types), and tags. Written from this project's callers.
using System;
using System.Collections.Generic;
using System.Linq;

namespace Belravel.Atf.Dom
{
    public class DomNodeType : NamedMetadata
    {
        private DomNodeType m_baseType;
        private readonly List<AttributeInfo> m_attributes = new List<AttributeInfo>();
        private readonly List<ChildInfo> m_children = new List<ChildInfo>();
        private readonly List<ExtensionInfo> m_extensions = new List<ExtensionInfo>();
        private AttributeInfo m_idAttribute;
        private readonly List<IAdapterCreator> m_adapterCreators = new List<IAdapterCreator>();

        /// <summary>The type every other type derives from.</summary>
        public static readonly DomNodeType BaseOfAllTypes = new DomNodeType("DomNode", null);

        public DomNodeType(string name)
            : this(name, BaseOfAllTypes)
        {
        }

        public DomNodeType(string name, DomNodeType baseType)
            : base(name)
        {
            m_baseType = baseType;
        }

        public DomNodeType(string name, DomNodeType baseType, IEnumerable<AttributeInfo> attributes, IEnumerable<ChildInfo> children, IEnumerable<ExtensionInfo> extensions)
            : this(name, baseType)
        {
            if (attributes != null)
            {
                foreach (AttributeInfo info in attributes)
                {
                    Define(info);
                }
            }
            if (children != null)
            {
                foreach (ChildInfo info in children)
                {
                    Define(info);
                }
            }
            if (extensions != null)
            {
                foreach (ExtensionInfo info in extensions)
                {
                    Define(info);
                }
            }
        }

        public DomNodeType BaseType
        {
            get { return m_baseType; }
            set { m_baseType = value; }
        }

        public bool IsAbstract { get; set; }

        /// <summary>This type, then its base types up to BaseOfAllTypes.</summary>
        public IEnumerable<DomNodeType> Lineage
        {
            get
            {
                for (DomNodeType t = this; t != null; t = t.m_baseType)
                {
                    yield return t;
                }
            }
        }

        public IEnumerable<AttributeInfo> Attributes
        {
            get { return Lineage.Reverse().SelectMany(t => t.m_attributes); }
        }

        public IEnumerable<ChildInfo> Children
        {
            get { return Lineage.Reverse().SelectMany(t => t.m_children); }
        }

        public IEnumerable<ExtensionInfo> Extensions
        {
            get { return Lineage.Reverse().SelectMany(t => t.m_extensions); }
        }

        public AttributeInfo IdAttribute
        {
            get
            {
                foreach (DomNodeType t in Lineage)
                {
                    if (t.m_idAttribute != null)
                    {
                        return t.m_idAttribute;
                    }
                }
                return null;
            }
        }

        public void SetIdAttribute(string name)
        {
            m_idAttribute = GetAttributeInfo(name);
        }

        public void Define(AttributeInfo info)
        {
            info.OwningType = this;
            info.Index = (m_baseType == null ? 0 : m_baseType.Attributes.Count()) + m_attributes.Count;
            m_attributes.Add(info);
        }

        public void Define(ChildInfo info)
        {
            info.OwningType = this;
            info.Index = (m_baseType == null ? 0 : m_baseType.Children.Count()) + m_children.Count;
            m_children.Add(info);
        }

        public void Define(ExtensionInfo info)
        {
            if (info == null)
            {
                return;
            }
            info.OwningType = this;
            info.Index = m_extensions.Count;
            m_extensions.Add(info);
        }

        public void AddAdapterCreator(IAdapterCreator creator)
        {
            m_adapterCreators.Add(creator);
        }

        /// <summary>Adapter creators of this type and its base types.</summary>
        public IEnumerable<IAdapterCreator> AdapterCreators
        {
            get { return Lineage.SelectMany(t => t.m_adapterCreators); }
        }

        public AttributeInfo GetAttributeInfo(string name)
        {
            return Attributes.LastOrDefault(a => a.Name == name);
        }

        public ChildInfo GetChildInfo(string name)
        {
            return Children.LastOrDefault(c => c.Name == name);
        }

        public ExtensionInfo GetExtensionInfo(string name)
        {
            return Extensions.LastOrDefault(e => e.Name == name);
        }

        /// <summary>True if type is this type or derives from it.</summary>
        public bool IsAssignableFrom(DomNodeType type)
        {
            for (DomNodeType t = type; t != null; t = t.m_baseType)
            {
                if (t == this)
                {
                    return true;
                }
            }
            return false;
        }

        /// <summary>Tags are looked up on this type, then on its base types.</summary>
        public override object GetTag(object key)
        {
            for (DomNodeType t = this; t != null; t = t.m_baseType)
            {
                object tag = t.GetOwnTag(key);
                if (tag != null)
                {
                    return tag;
                }
            }
            return null;
        }

        private object GetOwnTag(object key)
        {
            return base.GetTag(key);
        }
    }
}
