// Stand-in for the outside Pridaren framework: DomXPathNavigator, an XPath navigator over a DOM tree. Written from this project's callers.
using System;
using System.Collections.Generic;
using System.Xml;
using System.Xml.XPath;

namespace Pridaren.Dom
{
    /// <summary>
    /// Shows a DOM tree to XPath: objects as elements named by their meta element, set
    /// attributes as attributes, simple content as the element's value.
    /// </summary>
    public class DomXPathNavigator : XPathNavigator
    {
        private DomObject m_root;
        private DomObject m_current;
        private int m_attribute = -1;
        private bool m_atDocument;
        private XmlNameTable m_nameTable;

        public DomXPathNavigator(DomObject domObject)
            : this(domObject, domObject, false, new NameTable())
        {
        }

        private DomXPathNavigator(DomObject root, DomObject current, bool atDocument, XmlNameTable nameTable)
        {
            m_root = root;
            m_current = current;
            m_atDocument = atDocument;
            m_nameTable = nameTable;
        }

        /// <summary>
        /// The object the navigator is on.
        /// </summary>
        public DomObject InternalObject
        {
            get { return m_current; }
        }

        private List<DomMetaAttribute> Attributes
        {
            get { return new List<DomMetaAttribute>(m_current.SetAttributes); }
        }

        private List<DomObject> Siblings
        {
            get { return m_current.Parent == null || m_current == m_root ? new List<DomObject> { m_current } : new List<DomObject>(m_current.Parent.Children); }
        }

        public override XPathNavigator Clone()
        {
            DomXPathNavigator copy = new DomXPathNavigator(m_root, m_current, m_atDocument, m_nameTable);
            copy.m_attribute = m_attribute;
            return copy;
        }

        public override bool IsSamePosition(XPathNavigator other)
        {
            DomXPathNavigator navigator = other as DomXPathNavigator;
            return navigator != null && navigator.m_root == m_root && navigator.m_current == m_current && navigator.m_attribute == m_attribute && navigator.m_atDocument == m_atDocument;
        }

        public override bool MoveTo(XPathNavigator other)
        {
            DomXPathNavigator navigator = other as DomXPathNavigator;
            if (navigator == null || navigator.m_root != m_root)
            {
                return false;
            }
            m_current = navigator.m_current;
            m_attribute = navigator.m_attribute;
            m_atDocument = navigator.m_atDocument;
            return true;
        }

        public override bool MoveToFirstAttribute()
        {
            if (m_atDocument || m_attribute >= 0 || Attributes.Count == 0)
            {
                return false;
            }
            m_attribute = 0;
            return true;
        }

        public override bool MoveToNextAttribute()
        {
            if (m_attribute < 0 || m_attribute + 1 >= Attributes.Count)
            {
                return false;
            }
            m_attribute++;
            return true;
        }

        public override bool MoveToFirstNamespace(XPathNamespaceScope namespaceScope)
        {
            return false;
        }

        public override bool MoveToNextNamespace(XPathNamespaceScope namespaceScope)
        {
            return false;
        }

        public override bool MoveToNext()
        {
            if (m_atDocument || m_attribute >= 0)
            {
                return false;
            }
            List<DomObject> siblings = Siblings;
            int index = siblings.IndexOf(m_current);
            if (index + 1 >= siblings.Count)
            {
                return false;
            }
            m_current = siblings[index + 1];
            return true;
        }

        public override bool MoveToPrevious()
        {
            if (m_atDocument || m_attribute >= 0)
            {
                return false;
            }
            List<DomObject> siblings = Siblings;
            int index = siblings.IndexOf(m_current);
            if (index <= 0)
            {
                return false;
            }
            m_current = siblings[index - 1];
            return true;
        }

        public override bool MoveToFirstChild()
        {
            if (m_attribute >= 0)
            {
                return false;
            }
            if (m_atDocument)
            {
                m_atDocument = false;
                m_current = m_root;
                return true;
            }
            foreach (DomObject child in m_current.Children)
            {
                m_current = child;
                return true;
            }
            return false;
        }

        public override bool MoveToParent()
        {
            if (m_attribute >= 0)
            {
                m_attribute = -1;
                return true;
            }
            if (m_atDocument)
            {
                return false;
            }
            if (m_current == m_root)
            {
                m_atDocument = true;
                return true;
            }
            m_current = m_current.Parent;
            return true;
        }

        public override void MoveToRoot()
        {
            m_current = m_root;
            m_attribute = -1;
            m_atDocument = true;
        }

        public override bool MoveToId(string id)
        {
            foreach (DomObject item in m_root.GetSubtree())
            {
                if (item.Id == id)
                {
                    m_current = item;
                    m_attribute = -1;
                    m_atDocument = false;
                    return true;
                }
            }
            return false;
        }

        public override XmlNameTable NameTable
        {
            get { return m_nameTable; }
        }

        public override string LocalName
        {
            get
            {
                if (m_atDocument)
                {
                    return string.Empty;
                }
                if (m_attribute >= 0)
                {
                    return m_nameTable.Add(Attributes[m_attribute].Name);
                }
                return m_nameTable.Add(m_current.MetaElement != null ? m_current.MetaElement.Name : m_current.Type.Name.Name);
            }
        }

        public override string Name
        {
            get { return LocalName; }
        }

        public override string NamespaceURI
        {
            get
            {
                if (m_atDocument || m_attribute >= 0 || m_current.MetaElement == null)
                {
                    return string.Empty;
                }
                return m_nameTable.Add(m_current.MetaElement.Namespace ?? string.Empty);
            }
        }

        public override string Prefix
        {
            get { return string.Empty; }
        }

        public override string BaseURI
        {
            get
            {
                DomCollection collection = m_root.Collection;
                return collection == null || collection.Uri == null ? string.Empty : collection.Uri.ToString();
            }
        }

        public override bool IsEmptyElement
        {
            get { return !m_atDocument && m_attribute < 0 && !m_current.HasChildren && m_current.Value == null; }
        }

        public override string Value
        {
            get
            {
                if (m_attribute >= 0)
                {
                    DomMetaAttribute attribute = Attributes[m_attribute];
                    return attribute.Type.Format(m_current.GetAttribute(attribute)) ?? string.Empty;
                }
                DomObject start = m_atDocument ? m_root : m_current;
                System.Text.StringBuilder text = new System.Text.StringBuilder();
                foreach (DomObject item in start.GetSubtree())
                {
                    if (item.Value != null && item.Type.ValueType != null)
                    {
                        text.Append(item.Type.ValueType.Format(item.Value));
                    }
                }
                return text.ToString();
            }
        }

        public override XPathNodeType NodeType
        {
            get
            {
                if (m_atDocument)
                {
                    return XPathNodeType.Root;
                }
                return m_attribute >= 0 ? XPathNodeType.Attribute : XPathNodeType.Element;
            }
        }
    }
}
