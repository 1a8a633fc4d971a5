using System.Collections.Generic;
using System.Xml;

namespace Home.Core
{
    /// <summary>
    /// Lookups of attributes and child elements by their qualified name (e.g. "gap:translate").
    /// </summary>
    public static class XmlUtils
    {
        /// <summary>
        /// The attribute's value, or null when the node has no such attribute.
        /// </summary>
        public static string GetAttributeValue(XmlNode node, string name)
        {
            XmlAttribute attr = node.Attributes == null ? null : node.Attributes[name];
            return attr == null ? null : attr.Value;
        }

        public static bool HasAttribute(XmlNode node, string name)
        {
            return node.Attributes != null && node.Attributes[name] != null;
        }

        /// <summary>
        /// The first child element of that name; for a document, of its root element too.
        /// </summary>
        public static XmlNode GetChild(XmlNode node, string name)
        {
            foreach (XmlNode child in node.ChildNodes)
            {
                if (child.NodeType == XmlNodeType.Element && child.Name == name)
                {
                    return child;
                }
            }
            XmlDocument document = node as XmlDocument;
            return document != null && document.DocumentElement != null ? GetChild(document.DocumentElement, name) : null;
        }

        public static IList<XmlNode> GetChildren(XmlNode node, string name)
        {
            List<XmlNode> children = new List<XmlNode>();
            foreach (XmlNode child in node.ChildNodes)
            {
                if (child.NodeType == XmlNodeType.Element && child.Name == name)
                {
                    children.Add(child);
                }
            }
            return children;
        }

        public static void UpdateOrCreateAttribute(XmlDocument document, XmlNode node, string name, string value)
        {
            XmlAttribute attr = node.Attributes[name];
            if (attr == null)
            {
                attr = document.CreateAttribute(name);
                node.Attributes.Append(attr);
            }
            attr.Value = value;
        }
    }
}
