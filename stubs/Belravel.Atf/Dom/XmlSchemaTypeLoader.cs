// Stand-in for the outside Belravel.Atf framework: Dom.XmlSchemaTypeLoader, which builds DOM node types,
// attributes, children and root elements from XSD files with System.Xml.Schema, and XmlSchemaTypeCollection,
// the types of one target namespace. Written from this project's callers.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Xml;
using System.Xml.Schema;

namespace Belravel.Atf.Dom
{
    public class XmlSchemaTypeLoader
    {
        private readonly Dictionary<string, DomNodeType> m_nodeTypes = new Dictionary<string, DomNodeType>();
        private readonly Dictionary<string, ChildInfo> m_rootElements = new Dictionary<string, ChildInfo>();
        private readonly Dictionary<string, XmlSchemaTypeCollection> m_collections = new Dictionary<string, XmlSchemaTypeCollection>();
        private readonly Dictionary<XmlSchemaType, DomNodeType> m_built = new Dictionary<XmlSchemaType, DomNodeType>();
        private readonly Dictionary<XmlSchemaType, AttributeType> m_attributeTypes = new Dictionary<XmlSchemaType, AttributeType>();
        private XmlResolver m_resolver = new XmlUrlResolver();
        private int m_anonymous;

        public XmlResolver SchemaResolver
        {
            get { return m_resolver; }
            set { m_resolver = value; }
        }

        /// <summary>Loads a schema file; a relative name is resolved by SchemaResolver.</summary>
        public XmlSchemaSet Load(string schemaFileName)
        {
            Uri uri = m_resolver.ResolveUri(null, schemaFileName);
            using (Stream stream = (Stream)m_resolver.GetEntity(uri, null, typeof(Stream)))
            {
                return Load(stream, uri.AbsoluteUri);
            }
        }

        public XmlSchemaSet Load(Stream stream)
        {
            return Load(stream, null);
        }

        private XmlSchemaSet Load(Stream stream, string baseUri)
        {
            XmlSchemaSet schemaSet = new XmlSchemaSet();
            schemaSet.XmlResolver = m_resolver;
            XmlReaderSettings settings = new XmlReaderSettings();
            settings.XmlResolver = m_resolver;
            using (XmlReader reader = XmlReader.Create(stream, settings, baseUri))
            {
                schemaSet.Add(XmlSchema.Read(reader, null));
            }
            Load(schemaSet);
            return schemaSet;
        }

        public void Load(XmlSchemaSet schemaSet)
        {
            schemaSet.Compile();
            foreach (XmlSchemaType type in schemaSet.GlobalTypes.Values)
            {
                XmlSchemaComplexType complex = type as XmlSchemaComplexType;
                if (complex != null)
                {
                    Build(complex);
                }
            }
            foreach (XmlSchemaElement element in schemaSet.GlobalElements.Values)
            {
                DomNodeType type = GetElementType(element);
                if (type == null)
                {
                    continue;
                }
                ChildInfo root = new ChildInfo(element.QualifiedName.Name, type);
                root.SetTag(element.QualifiedName);
                m_rootElements[Qualify(element.QualifiedName)] = root;
                GetCollection(element.QualifiedName.Namespace).AddRootElement(root);
            }
            OnSchemaSetLoaded(schemaSet);
        }

        /// <summary>Called after a schema set is loaded, to pick up types and define extensions.</summary>
        protected virtual void OnSchemaSetLoaded(XmlSchemaSet schemaSet)
        {
        }

        public DomNodeType GetNodeType(string qualifiedName)
        {
            DomNodeType result;
            m_nodeTypes.TryGetValue(qualifiedName, out result);
            return result;
        }

        public IEnumerable<DomNodeType> GetNodeTypes()
        {
            return m_nodeTypes.Values;
        }

        public IEnumerable<DomNodeType> GetNodeTypes(string ns)
        {
            return GetCollection(ns).GetNodeTypes();
        }

        /// <summary>
        /// Registers a type built by code under a qualified ("namespace:local") or local name; a local name is put in
        /// the namespace of the type's base type. The type is then written and read back by that name (xsi:type).
        /// </summary>
        public void AddNodeType(string name, DomNodeType type)
        {
            int colon = name.LastIndexOf(':');
            string ns;
            string local;
            if (colon > 0)
            {
                ns = name.Substring(0, colon);
                local = name.Substring(colon + 1);
            }
            else
            {
                XmlQualifiedName baseName = type.BaseType == null ? null : type.BaseType.GetTag<XmlQualifiedName>();
                ns = baseName == null ? string.Empty : baseName.Namespace;
                local = name;
            }
            XmlQualifiedName qname = new XmlQualifiedName(local, ns);
            type.SetTag(qname);
            m_nodeTypes[name] = type;
            m_nodeTypes[Qualify(qname)] = type;
            GetCollection(ns).AddNodeType(local, type);
        }

        public ChildInfo GetRootElement(string qualifiedName)
        {
            ChildInfo result;
            m_rootElements.TryGetValue(qualifiedName, out result);
            return result;
        }

        public IEnumerable<ChildInfo> GetRootElements()
        {
            return m_rootElements.Values;
        }

        public XmlSchemaTypeCollection GetTypeCollection(string ns)
        {
            XmlSchemaTypeCollection result;
            m_collections.TryGetValue(ns ?? string.Empty, out result);
            return result;
        }

        public IEnumerable<XmlSchemaTypeCollection> GetTypeCollections()
        {
            return m_collections.Values;
        }

        private XmlSchemaTypeCollection GetCollection(string ns)
        {
            ns = ns ?? string.Empty;
            XmlSchemaTypeCollection result;
            if (!m_collections.TryGetValue(ns, out result))
            {
                result = new XmlSchemaTypeCollection(this, ns);
                m_collections[ns] = result;
            }
            return result;
        }

        internal static string Qualify(XmlQualifiedName name)
        {
            return string.IsNullOrEmpty(name.Namespace) ? name.Name : name.Namespace + ":" + name.Name;
        }

        private DomNodeType GetElementType(XmlSchemaElement element)
        {
            XmlSchemaType type = element.ElementSchemaType;
            XmlSchemaComplexType complex = type as XmlSchemaComplexType;
            if (complex != null)
            {
                if (complex.QualifiedName.Namespace == XmlSchema.Namespace)
                {
                    return DomNodeType.BaseOfAllTypes;
                }
                return Build(complex, element.QualifiedName);
            }
            if (type is XmlSchemaSimpleType)
            {
                return BuildSimpleContentType((XmlSchemaSimpleType)type);
            }
            return null;
        }

        /// <summary>A node type holding a simple-typed element's text in an attribute with the empty name.</summary>
        private DomNodeType BuildSimpleContentType(XmlSchemaSimpleType simple)
        {
            DomNodeType result;
            if (m_built.TryGetValue(simple, out result))
            {
                return result;
            }
            string name = simple.QualifiedName.IsEmpty ? "simple" + (++m_anonymous) : Qualify(simple.QualifiedName) + "_element";
            result = new DomNodeType(name);
            m_built[simple] = result;
            result.Define(new AttributeInfo(string.Empty, GetAttributeType(simple)));
            return result;
        }

        private DomNodeType Build(XmlSchemaComplexType complex)
        {
            return Build(complex, XmlQualifiedName.Empty);
        }

        private DomNodeType Build(XmlSchemaComplexType complex, XmlQualifiedName elementName)
        {
            DomNodeType result;
            if (m_built.TryGetValue(complex, out result))
            {
                return result;
            }
            XmlQualifiedName qname = complex.QualifiedName;
            if (qname.IsEmpty)
            {
                // Anonymous type of an element: named after the element.
                qname = new XmlQualifiedName(elementName.Name + "_anonymous" + (++m_anonymous), elementName.Namespace);
            }
            DomNodeType baseType = DomNodeType.BaseOfAllTypes;
            XmlSchemaComplexType baseComplex = complex.BaseXmlSchemaType as XmlSchemaComplexType;
            if (baseComplex != null && !baseComplex.QualifiedName.IsEmpty && baseComplex.QualifiedName.Namespace != XmlSchema.Namespace)
            {
                baseType = Build(baseComplex);
            }
            result = new DomNodeType(Qualify(qname), baseType);
            result.IsAbstract = complex.IsAbstract;
            result.SetTag(qname);
            m_built[complex] = result;
            m_nodeTypes[Qualify(qname)] = result;
            GetCollection(qname.Namespace).AddNodeType(qname.Name, result);

            foreach (XmlSchemaAttribute attribute in complex.AttributeUses.Values)
            {
                string name = attribute.QualifiedName.Name;
                if (baseType.GetAttributeInfo(name) != null)
                {
                    continue;
                }
                AttributeInfo info = new AttributeInfo(name, GetAttributeType(attribute.AttributeSchemaType));
                string defaultText = attribute.DefaultValue ?? attribute.FixedValue;
                if (defaultText != null)
                {
                    info.DefaultValue = info.Type.Convert(defaultText);
                }
                AddRules(info, attribute.AttributeSchemaType);
                result.Define(info);
                if (attribute.AttributeSchemaType != null && attribute.AttributeSchemaType.TypeCode == XmlTypeCode.Id)
                {
                    result.SetIdAttribute(name);
                }
            }
            if (complex.ContentType == XmlSchemaContentType.TextOnly && complex.Datatype != null && baseType.GetAttributeInfo(string.Empty) == null)
            {
                XmlSchemaSimpleType content = XmlSchemaType.GetBuiltInSimpleType(complex.Datatype.TypeCode);
                result.Define(new AttributeInfo(string.Empty, GetAttributeType(content)));
            }
            List<KeyValuePair<XmlSchemaElement, bool>> elements = new List<KeyValuePair<XmlSchemaElement, bool>>();
            CollectElements(complex.ContentTypeParticle, false, elements);
            foreach (KeyValuePair<XmlSchemaElement, bool> pair in elements)
            {
                XmlSchemaElement element = pair.Key;
                string name = element.QualifiedName.Name;
                if (baseType.GetChildInfo(name) != null || result.GetChildInfo(name) != null)
                {
                    continue;
                }
                DomNodeType childType = GetElementType(element);
                if (childType == null)
                {
                    continue;
                }
                bool isList = pair.Value || element.MaxOccurs > 1;
                ChildInfo info = new ChildInfo(name, childType, isList);
                info.SetTag(element.QualifiedName);
                info.MinimumOccurs = (int)Math.Min(element.MinOccurs, int.MaxValue);
                info.MaximumOccurs = element.MaxOccurs == decimal.MaxValue ? int.MaxValue : (int)Math.Min(element.MaxOccurs, int.MaxValue);
                result.Define(info);
            }
            return result;
        }

        private static void CollectElements(XmlSchemaParticle particle, bool repeated, List<KeyValuePair<XmlSchemaElement, bool>> elements)
        {
            if (particle == null)
            {
                return;
            }
            bool many = repeated || particle.MaxOccurs > 1;
            XmlSchemaElement element = particle as XmlSchemaElement;
            if (element != null)
            {
                elements.Add(new KeyValuePair<XmlSchemaElement, bool>(element, many));
                return;
            }
            XmlSchemaGroupBase group = particle as XmlSchemaGroupBase;
            if (group != null)
            {
                foreach (XmlSchemaObject item in group.Items)
                {
                    CollectElements(item as XmlSchemaParticle, many, elements);
                }
            }
        }

        private AttributeType GetAttributeType(XmlSchemaSimpleType simple)
        {
            if (simple == null)
            {
                return AttributeType.StringType;
            }
            AttributeType result;
            if (m_attributeTypes.TryGetValue(simple, out result))
            {
                return result;
            }
            Type clrType;
            int length = 1;
            XmlSchemaSimpleTypeList list = simple.Content as XmlSchemaSimpleTypeList;
            if (simple.TypeCode == XmlTypeCode.Idref)
            {
                clrType = typeof(DomNode);
            }
            else if (list != null || (simple.Datatype != null && simple.Datatype.Variety == XmlSchemaDatatypeVariety.List))
            {
                XmlSchemaSimpleType item = list != null ? list.BaseItemType : null;
                Type itemType = item != null && item.Datatype != null ? ClrOf(item.Datatype) : typeof(string);
                clrType = itemType.MakeArrayType();
                foreach (XmlSchemaFacet facet in Facets(simple))
                {
                    if (facet is XmlSchemaLengthFacet)
                    {
                        int.TryParse(facet.Value, out length);
                    }
                }
            }
            else
            {
                clrType = simple.Datatype != null ? ClrOf(simple.Datatype) : typeof(string);
            }
            string name = simple.QualifiedName.IsEmpty ? clrType.Name : simple.QualifiedName.Name;
            result = new AttributeType(name, clrType, length);
            m_attributeTypes[simple] = result;
            return result;
        }

        private static Type ClrOf(XmlSchemaDatatype datatype)
        {
            switch (datatype.TypeCode)
            {
                case XmlTypeCode.Boolean: return typeof(bool);
                case XmlTypeCode.Float: return typeof(float);
                case XmlTypeCode.Double: return typeof(double);
                case XmlTypeCode.Decimal: return typeof(decimal);
                case XmlTypeCode.Int: case XmlTypeCode.Integer: return typeof(int);
                case XmlTypeCode.UnsignedInt: return typeof(uint);
                case XmlTypeCode.Long: return typeof(long);
                case XmlTypeCode.UnsignedLong: return typeof(ulong);
                case XmlTypeCode.Short: return typeof(short);
                case XmlTypeCode.UnsignedShort: return typeof(ushort);
                case XmlTypeCode.Byte: return typeof(sbyte);
                case XmlTypeCode.UnsignedByte: return typeof(byte);
                case XmlTypeCode.DateTime: return typeof(DateTime);
                case XmlTypeCode.AnyUri: return typeof(Uri);
                case XmlTypeCode.NonNegativeInteger: case XmlTypeCode.PositiveInteger: case XmlTypeCode.NegativeInteger: case XmlTypeCode.NonPositiveInteger: return typeof(int);
                default: return typeof(string);
            }
        }

        private static IEnumerable<XmlSchemaFacet> Facets(XmlSchemaSimpleType simple)
        {
            for (XmlSchemaSimpleType t = simple; t != null; t = t.BaseXmlSchemaType as XmlSchemaSimpleType)
            {
                XmlSchemaSimpleTypeRestriction restriction = t.Content as XmlSchemaSimpleTypeRestriction;
                if (restriction == null)
                {
                    yield break;
                }
                foreach (XmlSchemaObject facet in restriction.Facets)
                {
                    if (facet is XmlSchemaFacet)
                    {
                        yield return (XmlSchemaFacet)facet;
                    }
                }
            }
        }

        private static void AddRules(AttributeInfo info, XmlSchemaSimpleType simple)
        {
            if (simple == null || info.Type.IsArray)
            {
                return;
            }
            List<string> enumeration = new List<string>();
            foreach (XmlSchemaFacet facet in Facets(simple))
            {
                double d;
                bool numeric = double.TryParse(facet.Value, System.Globalization.NumberStyles.Float, System.Globalization.CultureInfo.InvariantCulture, out d);
                if (facet is XmlSchemaEnumerationFacet)
                {
                    enumeration.Add(facet.Value);
                }
                else if (numeric && facet is XmlSchemaMinInclusiveFacet)
                {
                    info.AddRule(new NumericMinRule(d, true));
                }
                else if (numeric && facet is XmlSchemaMinExclusiveFacet)
                {
                    info.AddRule(new NumericMinRule(d, false));
                }
                else if (numeric && facet is XmlSchemaMaxInclusiveFacet)
                {
                    info.AddRule(new NumericMaxRule(d, true));
                }
                else if (numeric && facet is XmlSchemaMaxExclusiveFacet)
                {
                    info.AddRule(new NumericMaxRule(d, false));
                }
            }
            if (enumeration.Count > 0)
            {
                info.AddRule(new StringEnumRule(enumeration.ToArray()));
            }
        }
    }

    /// <summary>The node types and root elements of one target namespace.</summary>
    public class XmlSchemaTypeCollection
    {
        private readonly XmlSchemaTypeLoader m_loader;
        private readonly string m_targetNamespace;
        private readonly Dictionary<string, DomNodeType> m_types = new Dictionary<string, DomNodeType>();
        private readonly Dictionary<string, ChildInfo> m_roots = new Dictionary<string, ChildInfo>();

        internal XmlSchemaTypeCollection(XmlSchemaTypeLoader loader, string targetNamespace)
        {
            m_loader = loader;
            m_targetNamespace = targetNamespace;
        }

        public XmlSchemaTypeLoader Loader
        {
            get { return m_loader; }
        }

        public string TargetNamespace
        {
            get { return m_targetNamespace; }
        }

        public string DefaultNamespace
        {
            get { return m_targetNamespace; }
        }

        internal void AddNodeType(string localName, DomNodeType type)
        {
            m_types[localName] = type;
        }

        internal void AddRootElement(ChildInfo root)
        {
            m_roots[root.Name] = root;
        }

        public DomNodeType GetNodeType(string localName)
        {
            DomNodeType result;
            m_types.TryGetValue(localName, out result);
            return result;
        }

        public DomNodeType GetNodeType(string ns, string localName)
        {
            return ns == m_targetNamespace ? GetNodeType(localName) : m_loader.GetNodeType(ns + ":" + localName);
        }

        public IEnumerable<DomNodeType> GetNodeTypes()
        {
            return m_types.Values;
        }

        public ChildInfo GetRootElement(string localName)
        {
            ChildInfo result;
            m_roots.TryGetValue(localName, out result);
            return result;
        }

        public ChildInfo GetRootElement(string ns, string localName)
        {
            return ns == m_targetNamespace ? GetRootElement(localName) : m_loader.GetRootElement(ns + ":" + localName);
        }

        public IEnumerable<ChildInfo> GetRootElements()
        {
            return m_roots.Values;
        }
    }
}
