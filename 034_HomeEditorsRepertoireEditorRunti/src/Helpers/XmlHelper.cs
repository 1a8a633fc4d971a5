using System.Collections.Generic;
using System.Xml;

namespace Home.Editors.RepertoireEditor.Runtime.Helpers
{
    /// <summary>
    /// Small helpers for reading and writing the runtime repertoire XML. Child lookups only look at
    /// direct children and match names exactly.
    /// </summary>
    public static class XmlHelper
    {
        public static void AddAttribute(XmlDocument document, XmlNode node, string name, string value)
        {
            XmlAttribute attribute = document.CreateAttribute(name);
            attribute.Value = value;
            node.Attributes.Append(attribute);
        }

        public static XmlNode CreateAndAddChildElement(XmlDocument document, XmlNode parent, string name)
        {
            XmlNode child = document.CreateElement(name);
            parent.AppendChild(child);
            return child;
        }

        /// <summary>
        /// The first direct child element of that name, or null.
        /// </summary>
        public static XmlNode GetChildNode(XmlNode node, string name)
        {
            foreach (XmlNode child in node.ChildNodes)
            {
                if (child.NodeType == XmlNodeType.Element && child.Name == name)
                {
                    return child;
                }
            }
            return null;
        }

        public static List<XmlNode> GetChildNodes(XmlNode node, string name)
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

        /// <summary>
        /// The inner text of the named child, or the default when there is no such child.
        /// </summary>
        public static string ReadChildElementInnerText(string name, XmlNode node, string defaultValue)
        {
            XmlNode child = GetChildNode(node, name);
            if (child == null)
            {
                return defaultValue;
            }
            return child.InnerText;
        }

        public static XmlNode WriteChildElementInnerText(XmlDocument document, XmlNode parent, string name, string text)
        {
            XmlNode child = CreateAndAddChildElement(document, parent, name);
            child.InnerText = text;
            return child;
        }
    }
}
