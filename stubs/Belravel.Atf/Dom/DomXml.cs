// Stand-in for the outside Belravel.Atf framework: DOM XML reading and writing (DomXmlReader, DomXmlWriter)
// against the types an XmlSchemaTypeLoader built, and DomNodeSerializer (nodes to bytes and back, for the
// clipboard). Written from this project's callers.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using System.Xml;

namespace Belravel.Atf.Dom
{
    public class DomXmlReader
    {
        private const string XsiNamespace = "http://www.w3.org/2001/XMLSchema-instance";
        private readonly XmlSchemaTypeLoader m_loader;
        private readonly List<KeyValuePair<DomNode, AttributeInfo>> m_references = new List<KeyValuePair<DomNode, AttributeInfo>>();
        private readonly Dictionary<string, DomNode> m_ids = new Dictionary<string, DomNode>();

        public DomXmlReader(XmlSchemaTypeLoader loader)
        {
            m_loader = loader;
        }

        public DomNode Root { get; private set; }

        public Uri Uri { get; private set; }

        public DomNode Read(Stream stream, Uri uri)
        {
            Uri = uri;
            m_references.Clear();
            m_ids.Clear();
            XmlDocument document = new XmlDocument();
            document.Load(stream);
            XmlElement element = document.DocumentElement;
            ChildInfo rootInfo = m_loader.GetRootElement(XmlSchemaTypeLoader.Qualify(new XmlQualifiedName(element.LocalName, element.NamespaceURI)));
            if (rootInfo == null)
            {
                throw new InvalidDataException("No root element " + element.LocalName + " in namespace " + element.NamespaceURI);
            }
            DomNode root = ReadElement(element, rootInfo);
            foreach (KeyValuePair<DomNode, AttributeInfo> pair in m_references)
            {
                string id = pair.Key.GetLocalAttribute(pair.Value) as string;
                DomNode target;
                if (id != null && m_ids.TryGetValue(id, out target))
                {
                    pair.Key.SetAttribute(pair.Value, target);
                }
            }
            Root = root;
            return root;
        }

        public DomNode Read(string path)
        {
            using (FileStream stream = File.OpenRead(path))
            {
                return Read(stream, new Uri(Path.GetFullPath(path)));
            }
        }

        private DomNodeType GetXsiType(XmlElement element, DomNodeType declared)
        {
            string xsiType = element.GetAttribute("type", XsiNamespace);
            if (string.IsNullOrEmpty(xsiType))
            {
                return declared;
            }
            string prefix = string.Empty, local = xsiType;
            int colon = xsiType.IndexOf(':');
            if (colon > 0)
            {
                prefix = xsiType.Substring(0, colon);
                local = xsiType.Substring(colon + 1);
            }
            string ns = element.GetNamespaceOfPrefix(prefix);
            return m_loader.GetNodeType(XmlSchemaTypeLoader.Qualify(new XmlQualifiedName(local, ns))) ?? declared;
        }

        private DomNode ReadElement(XmlElement element, ChildInfo info)
        {
            DomNodeType type = GetXsiType(element, info.Type);
            DomNode node = new DomNode(type, info);
            foreach (XmlAttribute attribute in element.Attributes)
            {
                if (attribute.NamespaceURI == XsiNamespace || attribute.Prefix == "xmlns" || attribute.Name == "xmlns")
                {
                    continue;
                }
                AttributeInfo attributeInfo = type.GetAttributeInfo(attribute.LocalName);
                if (attributeInfo == null)
                {
                    continue;
                }
                if (attributeInfo.Type.ClrType == typeof(DomNode))
                {
                    // The id is held until every node is read, then replaced by the node it names.
                    node.SetAttributeRaw(attributeInfo, attribute.Value);
                    m_references.Add(new KeyValuePair<DomNode, AttributeInfo>(node, attributeInfo));
                }
                else
                {
                    node.SetAttribute(attributeInfo, attributeInfo.Type.Convert(attribute.Value));
                }
            }
            AttributeInfo textInfo = type.GetAttributeInfo(string.Empty);
            if (textInfo != null && !element.ChildNodes.OfType<XmlElement>().Any())
            {
                node.SetAttribute(textInfo, textInfo.Type.Convert(element.InnerText));
            }
            string id = node.GetId();
            if (id != null)
            {
                m_ids[id] = node;
            }
            foreach (XmlElement childElement in element.ChildNodes.OfType<XmlElement>())
            {
                ChildInfo childInfo = type.GetChildInfo(childElement.LocalName);
                if (childInfo == null)
                {
                    continue;
                }
                DomNode child = ReadElement(childElement, childInfo);
                if (childInfo.IsList)
                {
                    node.GetChildList(childInfo).Add(child);
                }
                else
                {
                    node.SetChild(childInfo, child);
                }
            }
            return node;
        }
    }

    public class DomXmlWriter
    {
        private const string XsiNamespace = "http://www.w3.org/2001/XMLSchema-instance";
        private readonly XmlSchemaTypeCollection m_typeCollection;

        public DomXmlWriter(XmlSchemaTypeCollection typeCollection)
        {
            m_typeCollection = typeCollection;
        }

        public bool PersistDefaultAttributes { get; set; }

        public void Write(DomNode root, Stream stream, Uri uri)
        {
            XmlWriterSettings settings = new XmlWriterSettings();
            settings.Indent = true;
            settings.Encoding = new UTF8Encoding(false);
            using (XmlWriter writer = XmlWriter.Create(stream, settings))
            {
                writer.WriteStartDocument();
                XmlQualifiedName rootName = root.ChildInfo != null ? root.ChildInfo.GetTag<XmlQualifiedName>() : null;
                string name = rootName != null ? rootName.Name : (root.ChildInfo != null ? root.ChildInfo.Name : LocalName(root.Type));
                string ns = rootName != null ? rootName.Namespace : m_typeCollection.TargetNamespace;
                WriteElement(writer, root, name, ns, true);
                writer.WriteEndDocument();
            }
        }

        public void Write(DomNode root, string path)
        {
            using (FileStream stream = File.Create(path))
            {
                Write(root, stream, new Uri(Path.GetFullPath(path)));
            }
        }

        private static string LocalName(DomNodeType type)
        {
            XmlQualifiedName qname = type.GetTag<XmlQualifiedName>();
            if (qname != null)
            {
                return qname.Name;
            }
            int colon = type.Name.LastIndexOf(':');
            return colon >= 0 ? type.Name.Substring(colon + 1) : type.Name;
        }

        private void WriteElement(XmlWriter writer, DomNode node, string name, string ns, bool isRoot)
        {
            writer.WriteStartElement(name, ns ?? string.Empty);
            if (isRoot)
            {
                writer.WriteAttributeString("xmlns", "xsi", null, XsiNamespace);
            }
            if (node.ChildInfo != null && node.Type != node.ChildInfo.Type)
            {
                XmlQualifiedName typeName = node.Type.GetTag<XmlQualifiedName>();
                if (typeName != null)
                {
                    string prefix = writer.LookupPrefix(typeName.Namespace);
                    if (prefix == null)
                    {
                        prefix = "t" + Math.Abs(typeName.Namespace.GetHashCode() % 1000);
                        writer.WriteAttributeString("xmlns", prefix, null, typeName.Namespace);
                    }
                    writer.WriteAttributeString("xsi", "type", XsiNamespace, string.IsNullOrEmpty(prefix) ? typeName.Name : prefix + ":" + typeName.Name);
                }
            }
            string text = null;
            foreach (AttributeInfo info in node.Type.Attributes)
            {
                if (!PersistDefaultAttributes && node.IsAttributeDefault(info))
                {
                    continue;
                }
                object value = node.GetAttribute(info);
                if (value == null)
                {
                    continue;
                }
                DomNode reference = value as DomNode;
                string valueText = reference != null ? reference.GetId() : info.Type.Convert(value);
                if (valueText == null)
                {
                    continue;
                }
                if (info.Name.Length == 0)
                {
                    text = valueText;
                }
                else
                {
                    writer.WriteAttributeString(info.Name, valueText);
                }
            }
            if (text != null)
            {
                writer.WriteString(text);
            }
            foreach (DomNode child in node.Children)
            {
                XmlQualifiedName childName = child.ChildInfo.GetTag<XmlQualifiedName>();
                WriteElement(writer, child, child.ChildInfo.Name, childName != null ? childName.Namespace : ns, false);
            }
            writer.WriteEndElement();
        }
    }

    /// <summary>Nodes to bytes and back: each node as its type name, attribute texts and children.</summary>
    public class DomNodeSerializer
    {
        public byte[] Serialize(IEnumerable<DomNode> nodes)
        {
            DomNode[] copies = DomNode.Copy(nodes);
            using (MemoryStream stream = new MemoryStream())
            using (BinaryWriter writer = new BinaryWriter(stream, Encoding.UTF8))
            {
                writer.Write(copies.Length);
                foreach (DomNode node in copies)
                {
                    Write(writer, node);
                }
                writer.Flush();
                return stream.ToArray();
            }
        }

        /// <summary>Rebuilds the nodes, finding types by name with getNodeType.</summary>
        public IEnumerable<DomNode> Deserialize(byte[] data, Func<string, DomNodeType> getNodeType)
        {
            List<DomNode> result = new List<DomNode>();
            Dictionary<string, DomNode> ids = new Dictionary<string, DomNode>();
            List<Tuple<DomNode, AttributeInfo, string>> references = new List<Tuple<DomNode, AttributeInfo, string>>();
            using (BinaryReader reader = new BinaryReader(new MemoryStream(data), Encoding.UTF8))
            {
                int count = reader.ReadInt32();
                for (int i = 0; i < count; i++)
                {
                    result.Add(Read(reader, getNodeType, null, ids, references));
                }
            }
            foreach (Tuple<DomNode, AttributeInfo, string> reference in references)
            {
                DomNode target;
                if (ids.TryGetValue(reference.Item3, out target))
                {
                    reference.Item1.SetAttribute(reference.Item2, target);
                }
            }
            return result;
        }

        private static void Write(BinaryWriter writer, DomNode node)
        {
            writer.Write(node.Type.Name);
            writer.Write(node.ChildInfo != null ? node.ChildInfo.Name : string.Empty);
            List<AttributeInfo> attributes = node.Type.Attributes.Where(a => !node.IsAttributeDefault(a)).ToList();
            writer.Write(attributes.Count);
            foreach (AttributeInfo info in attributes)
            {
                object value = node.GetAttribute(info);
                DomNode reference = value as DomNode;
                writer.Write(info.Name);
                writer.Write(reference != null);
                writer.Write((reference != null ? reference.GetId() : info.Type.Convert(value)) ?? string.Empty);
            }
            List<DomNode> children = node.Children.ToList();
            writer.Write(children.Count);
            foreach (DomNode child in children)
            {
                Write(writer, child);
            }
        }

        private static DomNode Read(BinaryReader reader, Func<string, DomNodeType> getNodeType, DomNode parent, Dictionary<string, DomNode> ids, List<Tuple<DomNode, AttributeInfo, string>> references)
        {
            string typeName = reader.ReadString();
            string childName = reader.ReadString();
            DomNodeType type = getNodeType(typeName);
            if (type == null)
            {
                throw new InvalidDataException("Unknown node type " + typeName);
            }
            ChildInfo info = parent != null ? parent.Type.GetChildInfo(childName) : null;
            DomNode node = new DomNode(type, info);
            int attributeCount = reader.ReadInt32();
            for (int i = 0; i < attributeCount; i++)
            {
                string name = reader.ReadString();
                bool isReference = reader.ReadBoolean();
                string text = reader.ReadString();
                AttributeInfo attributeInfo = type.GetAttributeInfo(name);
                if (attributeInfo == null)
                {
                    continue;
                }
                if (isReference)
                {
                    references.Add(Tuple.Create(node, attributeInfo, text));
                }
                else
                {
                    node.SetAttribute(attributeInfo, attributeInfo.Type.Convert(text));
                }
            }
            string id = node.GetId();
            if (id != null)
            {
                ids[id] = node;
            }
            int childCount = reader.ReadInt32();
            for (int i = 0; i < childCount; i++)
            {
                DomNode child = Read(reader, getNodeType, node, ids, references);
                if (child.ChildInfo == null)
                {
                    continue;
                }
                if (child.ChildInfo.IsList)
                {
                    node.GetChildList(child.ChildInfo).Add(child);
                }
                else
                {
                    node.SetChild(child.ChildInfo, child);
                }
            }
            return node;
        }
    }
}
