// Stand-in for the outside Pridaren framework: DomPersister and DomXmlPersister, which read and write DOM trees as XML files. Written from this project's callers.
using System;
using System.Collections.Generic;
using System.IO;
using System.Xml;

namespace Pridaren.Dom
{
    /// <summary>
    /// Reads and writes DOM trees for files of one extension.
    /// </summary>
    public abstract class DomPersister
    {
        private static Dictionary<string, DomPersister> s_persisters = new Dictionary<string, DomPersister>(StringComparer.OrdinalIgnoreCase);

        private string m_extension;

        protected DomPersister(string extension)
        {
            m_extension = extension.TrimStart('.');
        }

        public string Extension
        {
            get { return m_extension; }
        }

        /// <summary>
        /// The file being read or written, when known.
        /// </summary>
        public Uri Uri { get; set; }

        public static void RegisterPersister(DomPersister persister)
        {
            s_persisters[persister.Extension] = persister;
        }

        /// <summary>
        /// The persister registered for the uri's extension; XML when none is.
        /// </summary>
        public static DomPersister GetPersister(Uri uri)
        {
            string extension = Path.GetExtension(uri.IsAbsoluteUri ? uri.LocalPath : uri.OriginalString).TrimStart('.');
            DomPersister persister;
            if (s_persisters.TryGetValue(extension, out persister))
            {
                return persister;
            }
            return new DomXmlPersister(extension);
        }

        public abstract DomObject Read(Stream stream);

        public abstract void Write(Stream stream, DomObject rootDomObject);
    }

    /// <summary>
    /// Reads and writes DOM trees as XML following their schema: attributes as XML attributes,
    /// children as elements, simple content as text.
    /// </summary>
    public class DomXmlPersister : DomPersister
    {
        private static string s_resourceRoot;
        private XmlResolver m_xmlResolver;

        public DomXmlPersister(string extension)
            : this(new XmlUrlResolver(), extension)
        {
        }

        public DomXmlPersister(XmlResolver xmlResolver, string extension)
            : base(extension)
        {
            m_xmlResolver = xmlResolver;
        }

        /// <summary>
        /// The folder that resource paths are written relative to.
        /// </summary>
        public static string ResourceRoot
        {
            get { return s_resourceRoot; }
            set { s_resourceRoot = value; }
        }

        public XmlResolver XmlResolver
        {
            get { return m_xmlResolver; }
            set { m_xmlResolver = value; }
        }

        /// <summary>
        /// Resolves a reference met while reading; null leaves it as written.
        /// </summary>
        public virtual Uri ResolveUri(Uri baseUri, string relativeUri)
        {
            return null;
        }

        public override DomObject Read(Stream stream)
        {
            using (XmlReader reader = XmlReader.Create(stream))
            {
                reader.MoveToContent();
                XmlQualifiedName name = new XmlQualifiedName(reader.LocalName, reader.NamespaceURI);
                DomMetaElement rootElement = DomSchemaRegistry.GetRootElement(name);
                if (rootElement == null)
                {
                    throw new InvalidOperationException("Unknown root element " + name);
                }
                return ReadElement(rootElement, reader);
            }
        }

        /// <summary>
        /// Reads the element the reader is on, and all below it, as an object of the element's type
        /// (or of the type its xsi:type names).
        /// </summary>
        protected DomObject ReadElement(DomMetaElement metaElement, XmlReader reader)
        {
            DomComplexType type = metaElement.Type;
            string xsiType = reader.GetAttribute("type", "http://www.w3.org/2001/XMLSchema-instance");
            if (xsiType != null)
            {
                string prefix = xsiType.Contains(":") ? xsiType.Substring(0, xsiType.IndexOf(':')) : string.Empty;
                string local = xsiType.Substring(xsiType.IndexOf(':') + 1);
                DomComplexType derived = DomSchemaRegistry.GetComplexType(new XmlQualifiedName(local, reader.LookupNamespace(prefix) ?? string.Empty));
                if (derived != null)
                {
                    type = derived;
                }
            }
            DomObject domObject = new DomObject(type);
            domObject.MetaElement = metaElement;
            if (reader.MoveToFirstAttribute())
            {
                do
                {
                    if (reader.NamespaceURI == "http://www.w3.org/2000/xmlns/" || reader.NamespaceURI == "http://www.w3.org/2001/XMLSchema-instance")
                    {
                        continue;
                    }
                    DomMetaAttribute metaAttribute = type.GetAttribute(reader.LocalName);
                    if (metaAttribute != null)
                    {
                        object value = metaAttribute.Type.Parse(reader.Value);
                        DomUri uri = value as DomUri;
                        if (uri != null && !reader.Value.StartsWith("#"))
                        {
                            Uri resolved = ResolveUri(Uri, reader.Value);
                            if (resolved != null)
                            {
                                value = new DomUri(resolved);
                            }
                        }
                        domObject.SetAttribute(metaAttribute, value);
                    }
                }
                while (reader.MoveToNextAttribute());
                reader.MoveToElement();
            }
            if (reader.IsEmptyElement)
            {
                reader.Read();
                return domObject;
            }
            reader.Read();
            string text = null;
            while (reader.NodeType != XmlNodeType.EndElement)
            {
                if (reader.NodeType == XmlNodeType.Element)
                {
                    DomMetaElement childElement = type.GetChild(reader.LocalName);
                    if (childElement == null)
                    {
                        reader.Skip();
                        continue;
                    }
                    domObject.AddChild(childElement, ReadElement(childElement, reader));
                }
                else if (reader.NodeType == XmlNodeType.Text || reader.NodeType == XmlNodeType.CDATA || reader.NodeType == XmlNodeType.SignificantWhitespace)
                {
                    text = (text ?? string.Empty) + reader.Value;
                    reader.Read();
                }
                else
                {
                    reader.Read();
                }
            }
            reader.Read();
            if (type.ValueType != null)
            {
                domObject.Value = type.ValueType.Parse(text ?? string.Empty);
            }
            return domObject;
        }

        public override void Write(Stream stream, DomObject rootDomObject)
        {
            XmlWriterSettings settings = new XmlWriterSettings();
            settings.Indent = true;
            using (XmlWriter writer = XmlWriter.Create(stream, settings))
            {
                writer.WriteStartDocument();
                DomCollection collection = rootDomObject.Collection;
                DomSchema schema = collection != null && collection.Schema != null ? collection.Schema
                    : rootDomObject.MetaElement == null ? null : DomSchemaRegistry.GetSchema(rootDomObject.MetaElement.Namespace);
                WriteElement(rootDomObject, writer, schema);
                writer.WriteEndDocument();
            }
        }

        /// <summary>
        /// Writes the object, and all below it, as an element. The root element makes the
        /// schema's namespace the default one, and names its own namespace, when another, by the
        /// prefix the schema file gives it.
        /// </summary>
        protected virtual void WriteElement(DomObject domObject, XmlWriter writer, DomSchema schema)
        {
            DomMetaElement metaElement = domObject.MetaElement;
            if (domObject.Parent == null && schema != null && schema.Namespace != metaElement.Namespace)
            {
                string prefix = "p0";
                foreach (XmlQualifiedName name in schema.XmlSchema == null ? new XmlQualifiedName[0] : schema.XmlSchema.Namespaces.ToArray())
                {
                    if (name.Namespace == metaElement.Namespace && name.Name.Length > 0)
                    {
                        prefix = name.Name;
                    }
                }
                writer.WriteStartElement(prefix, metaElement.Name, metaElement.Namespace);
                writer.WriteAttributeString("xmlns", schema.Namespace);
                writer.WriteAttributeString("xmlns", "xsi", null, "http://www.w3.org/2001/XMLSchema-instance");
            }
            else
            {
                writer.WriteStartElement(metaElement.Name, metaElement.Namespace);
            }
            if (metaElement.Type != domObject.Type)
            {
                writer.WriteStartAttribute("xsi", "type", "http://www.w3.org/2001/XMLSchema-instance");
                writer.WriteQualifiedName(domObject.Type.Name.Name, domObject.Type.Name.Namespace);
                writer.WriteEndAttribute();
            }
            foreach (DomMetaAttribute metaAttribute in domObject.Type.Attributes)
            {
                object value;
                if (!domObject.TryGetAttribute(metaAttribute, out value) || value == null)
                {
                    continue;
                }
                string text = metaAttribute.Type.Format(value);
                if (value is DomUri)
                {
                    text = GetPersistentForm(text);
                }
                writer.WriteAttributeString(metaAttribute.Name, text);
            }
            if (domObject.Value != null && domObject.Type.ValueType != null)
            {
                writer.WriteString(domObject.Type.ValueType.Format(domObject.Value));
            }
            foreach (DomObject child in domObject.Children)
            {
                WriteElement(child, writer, schema);
            }
            writer.WriteEndElement();
        }

        /// <summary>
        /// The form a path is written in: relative to ResourceRoot when it is below it.
        /// </summary>
        protected virtual string GetPersistentForm(string path)
        {
            if (string.IsNullOrEmpty(s_resourceRoot) || string.IsNullOrEmpty(path) || path.StartsWith("#"))
            {
                return path;
            }
            string localPath = path;
            Uri uri;
            if (Uri.TryCreate(path, UriKind.Absolute, out uri) && uri.IsFile)
            {
                localPath = uri.LocalPath;
            }
            string root = Path.GetFullPath(s_resourceRoot).TrimEnd(Path.DirectorySeparatorChar) + Path.DirectorySeparatorChar;
            if (Path.IsPathRooted(localPath) && Path.GetFullPath(localPath).StartsWith(root, StringComparison.OrdinalIgnoreCase))
            {
                return Path.GetFullPath(localPath).Substring(root.Length).Replace(Path.DirectorySeparatorChar, '/');
            }
            return path;
        }
    }
}
