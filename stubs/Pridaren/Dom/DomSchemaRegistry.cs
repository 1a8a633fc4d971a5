// Stand-in for the outside Pridaren framework: DomSchemaRegistry and DomSchema, which load XSD files with System.Xml.Schema and build the DOM types from them. Written from this project's callers.
using System;
using System.Collections.Generic;
using System.IO;
using System.Xml;
using System.Xml.Schema;
using Pridaren.Dom.Internal;

namespace Pridaren.Dom
{
    /// <summary>
    /// The types and top-level elements of one target namespace.
    /// </summary>
    public class DomSchema
    {
        private string m_namespace;
        private XmlSchema m_xmlSchema;
        private List<DomComplexType> m_types = new List<DomComplexType>();
        private List<DomMetaElement> m_rootElements = new List<DomMetaElement>();

        internal DomSchema(string ns, XmlSchema xmlSchema)
        {
            m_namespace = ns;
            m_xmlSchema = xmlSchema;
        }

        public string Namespace
        {
            get { return m_namespace; }
        }

        public string TargetNamespace
        {
            get { return m_namespace; }
        }

        public XmlSchema XmlSchema
        {
            get { return m_xmlSchema; }
        }

        public IList<DomComplexType> Types
        {
            get { return m_types; }
        }

        public IList<DomMetaElement> RootElements
        {
            get { return m_rootElements; }
        }

        public DomMetaElement GetRootElement(string name)
        {
            foreach (DomMetaElement element in m_rootElements)
            {
                if (element.Name == name)
                {
                    return element;
                }
            }
            return null;
        }

        public DomComplexType GetComplexType(string name)
        {
            foreach (DomComplexType type in m_types)
            {
                if (type.Name.Name == name)
                {
                    return type;
                }
            }
            return null;
        }
    }

    /// <summary>
    /// Loads schemas and finds their types by name and namespace.
    /// </summary>
    public static class DomSchemaRegistry
    {
        private static XmlSchemaSet s_schemaSet = new XmlSchemaSet();
        private static Dictionary<XmlQualifiedName, DomComplexType> s_types = new Dictionary<XmlQualifiedName, DomComplexType>();
        private static Dictionary<XmlQualifiedName, DomMetaElement> s_rootElements = new Dictionary<XmlQualifiedName, DomMetaElement>();
        private static Dictionary<string, DomSchema> s_schemas = new Dictionary<string, DomSchema>();
        private static Dictionary<XmlSchemaType, DomSimpleType> s_simpleTypes = new Dictionary<XmlSchemaType, DomSimpleType>();
        private static XmlResolver s_schemaResolver;
        private static bool s_hooked;

        /// <summary>
        /// Finds the schema files that Load names, and the files they include or import.
        /// </summary>
        public static XmlResolver SchemaResolver
        {
            get { return s_schemaResolver; }
            set { s_schemaResolver = value; }
        }

        /// <summary>
        /// Loads the schema file (through SchemaResolver), builds its types and binds the fields
        /// of the loaded classes that name them.
        /// </summary>
        public static XmlSchema Load(string schemaFile)
        {
            XmlResolver resolver = s_schemaResolver ?? new XmlUrlResolver();
            Uri uri = resolver.ResolveUri(null, schemaFile);
            foreach (XmlSchema loaded in s_schemaSet.Schemas())
            {
                // A file already read (itself, or through another's include or import) is not read twice.
                if (loaded.SourceUri != null && new Uri(loaded.SourceUri) == uri)
                {
                    return loaded;
                }
                foreach (XmlSchemaObject item in loaded.Includes)
                {
                    XmlSchemaExternal external = item as XmlSchemaExternal;
                    if (external != null && external.Schema != null && external.Schema.SourceUri != null && new Uri(external.Schema.SourceUri) == uri)
                    {
                        return external.Schema;
                    }
                }
            }
            XmlSchema schema;
            using (Stream stream = (Stream)resolver.GetEntity(uri, null, typeof(Stream)))
            {
                XmlReaderSettings settings = new XmlReaderSettings();
                settings.XmlResolver = resolver;
                using (XmlReader reader = XmlReader.Create(stream, settings, uri.AbsoluteUri))
                {
                    schema = XmlSchema.Read(reader, null);
                }
            }
            return Load(schema);
        }

        private static XmlSchema Load(XmlSchema schema)
        {
            s_schemaSet.XmlResolver = s_schemaResolver ?? new XmlUrlResolver();
            s_schemaSet.Add(schema);
            s_schemaSet.Compile();
            Build();
            string ns = schema.TargetNamespace ?? string.Empty;
            DomInterfaceRegistry.BindAll(ns);
            if (!s_hooked)
            {
                s_hooked = true;
                AppDomain.CurrentDomain.AssemblyLoad += delegate(object sender, AssemblyLoadEventArgs e)
                {
                    foreach (string loaded in s_schemas.Keys)
                    {
                        DomInterfaceRegistry.BindAssembly(e.LoadedAssembly, loaded);
                    }
                };
            }
            return schema;
        }

        public static DomComplexType GetComplexType(XmlQualifiedName name)
        {
            DomComplexType type;
            s_types.TryGetValue(name, out type);
            return type;
        }

        /// <summary>
        /// Every loaded complex type.
        /// </summary>
        public static DomComplexType[] GetComplexTypes()
        {
            return new List<DomComplexType>(s_types.Values).ToArray();
        }

        /// <summary>
        /// The loaded types that are the base type or derive from it.
        /// </summary>
        public static DomComplexType[] GetComplexTypes(DomComplexType baseType)
        {
            List<DomComplexType> result = new List<DomComplexType>();
            foreach (DomComplexType type in s_types.Values)
            {
                if (baseType != null && baseType.IsAssignableFrom(type))
                {
                    result.Add(type);
                }
            }
            return result.ToArray();
        }

        public static DomMetaElement GetRootElement(XmlQualifiedName name)
        {
            DomMetaElement element;
            s_rootElements.TryGetValue(name, out element);
            return element;
        }

        public static DomSchema GetSchema(string ns)
        {
            DomSchema schema;
            s_schemas.TryGetValue(ns ?? string.Empty, out schema);
            return schema;
        }

        /// <summary>
        /// Makes DOM types for the compiled schema set's complex types and top-level elements not
        /// made yet.
        /// </summary>
        private static void Build()
        {
            List<KeyValuePair<XmlSchemaComplexType, DomComplexType>> made = new List<KeyValuePair<XmlSchemaComplexType, DomComplexType>>();
            foreach (XmlSchemaType schemaType in s_schemaSet.GlobalTypes.Values)
            {
                XmlSchemaComplexType complexType = schemaType as XmlSchemaComplexType;
                if (complexType != null && !s_types.ContainsKey(complexType.QualifiedName))
                {
                    DomComplexType type = new DomComplexType(complexType.QualifiedName);
                    s_types.Add(complexType.QualifiedName, type);
                    made.Add(new KeyValuePair<XmlSchemaComplexType, DomComplexType>(complexType, type));
                }
            }
            Dictionary<DomComplexType, XmlSchemaComplexType> unfilled = new Dictionary<DomComplexType, XmlSchemaComplexType>();
            foreach (KeyValuePair<XmlSchemaComplexType, DomComplexType> pair in made)
            {
                unfilled.Add(pair.Value, pair.Key);
            }
            foreach (KeyValuePair<XmlSchemaComplexType, DomComplexType> pair in made)
            {
                FillInOrder(pair.Value, unfilled);
            }
            foreach (XmlSchemaElement element in s_schemaSet.GlobalElements.Values)
            {
                if (s_rootElements.ContainsKey(element.QualifiedName))
                {
                    continue;
                }
                DomComplexType type = TypeOf(element);
                if (type == null)
                {
                    continue;
                }
                DomMetaElement root = new DomMetaElement(element.QualifiedName.Name, element.QualifiedName.Namespace, type, null, 1, 1);
                root.AddAnnotation(element);
                s_rootElements.Add(element.QualifiedName, root);
                SchemaFor(element.QualifiedName.Namespace).RootElements.Add(root);
            }
        }

        private static DomSchema SchemaFor(string ns)
        {
            DomSchema schema;
            if (!s_schemas.TryGetValue(ns, out schema))
            {
                XmlSchema xmlSchema = null;
                foreach (XmlSchema item in s_schemaSet.Schemas(ns))
                {
                    xmlSchema = item;
                }
                schema = new DomSchema(ns, xmlSchema);
                s_schemas.Add(ns, schema);
            }
            return schema;
        }

        /// <summary>
        /// The DOM type an element declares; anonymous complex types get a type of their own.
        /// </summary>
        private static DomComplexType TypeOf(XmlSchemaElement element)
        {
            XmlSchemaComplexType complexType = element.ElementSchemaType as XmlSchemaComplexType;
            if (complexType != null)
            {
                if (!complexType.QualifiedName.IsEmpty)
                {
                    return GetComplexType(complexType.QualifiedName) ?? DomComplexType.BaseOfAllTypes;
                }
                XmlQualifiedName name = new XmlQualifiedName(element.QualifiedName.Name + "#anonymous", element.QualifiedName.Namespace);
                DomComplexType anonymous;
                if (!s_types.TryGetValue(name, out anonymous))
                {
                    anonymous = new DomComplexType(name);
                    s_types.Add(name, anonymous);
                    FillType(complexType, anonymous);
                }
                return anonymous;
            }
            XmlSchemaSimpleType simpleType = element.ElementSchemaType as XmlSchemaSimpleType;
            if (simpleType != null)
            {
                // An element of simple type holds only a value: it gets a type of that content.
                XmlQualifiedName name = new XmlQualifiedName("#" + (simpleType.QualifiedName.IsEmpty ? element.QualifiedName.Name : simpleType.QualifiedName.Name), simpleType.QualifiedName.IsEmpty ? element.QualifiedName.Namespace : simpleType.QualifiedName.Namespace);
                DomComplexType type;
                if (!s_types.TryGetValue(name, out type))
                {
                    type = new DomComplexType(name);
                    type.ValueType = SimpleTypeOf(simpleType);
                    s_types.Add(name, type);
                }
                return type;
            }
            return null;
        }

        /// <summary>
        /// Fills a type after its base type, so members it inherits are known.
        /// </summary>
        private static void FillInOrder(DomComplexType type, Dictionary<DomComplexType, XmlSchemaComplexType> unfilled)
        {
            XmlSchemaComplexType complexType;
            if (!unfilled.TryGetValue(type, out complexType))
            {
                return;
            }
            unfilled.Remove(type);
            XmlSchemaComplexType baseType = complexType.BaseXmlSchemaType as XmlSchemaComplexType;
            DomComplexType domBase = baseType == null ? null : GetComplexType(baseType.QualifiedName);
            if (domBase != null)
            {
                FillInOrder(domBase, unfilled);
            }
            FillType(complexType, type);
        }

        private static void FillType(XmlSchemaComplexType complexType, DomComplexType type)
        {
            type.IsAbstract = complexType.IsAbstract;
            type.AddAnnotation(complexType);
            XmlSchemaComplexType baseType = complexType.BaseXmlSchemaType as XmlSchemaComplexType;
            if (baseType != null && !baseType.QualifiedName.IsEmpty && baseType.QualifiedName.Namespace != XmlSchema.Namespace)
            {
                type.BaseType = GetComplexType(baseType.QualifiedName);
            }
            if (complexType.ContentType == XmlSchemaContentType.TextOnly && complexType.Datatype != null)
            {
                type.ValueType = SimpleTypeOf(complexType);
            }
            else if (complexType.ContentType == XmlSchemaContentType.Mixed)
            {
                type.ValueType = new DomSimpleType(new XmlQualifiedName("string", XmlSchema.Namespace), typeof(string), false, null);
            }
            foreach (XmlSchemaAttribute attribute in complexType.AttributeUses.Values)
            {
                if (type.BaseType != null && type.BaseType.GetAttribute(attribute.QualifiedName.Name) != null)
                {
                    continue;
                }
                DomSimpleType simpleType = SimpleTypeOf(attribute.AttributeSchemaType);
                string text = attribute.DefaultValue ?? attribute.FixedValue;
                object defaultValue = text == null ? null : simpleType.Parse(text);
                DomMetaAttribute metaAttribute = new DomMetaAttribute(attribute.QualifiedName.Name, simpleType, defaultValue, attribute.Use == XmlSchemaUse.Required, type);
                metaAttribute.AddAnnotation(attribute);
                type.OwnAttributes.Add(metaAttribute);
            }
            List<KeyValuePair<XmlSchemaElement, decimal>> elements = new List<KeyValuePair<XmlSchemaElement, decimal>>();
            CollectElements(complexType.ContentTypeParticle, elements, 1);
            foreach (KeyValuePair<XmlSchemaElement, decimal> pair in elements)
            {
                XmlSchemaElement element = pair.Key;
                if (type.BaseType != null && type.BaseType.GetChild(element.QualifiedName.Name) != null)
                {
                    continue;
                }
                DomComplexType childType = TypeOf(element);
                if (childType == null)
                {
                    continue;
                }
                int minOccurs = (int)Math.Min(element.MinOccurs, int.MaxValue);
                int maxOccurs = pair.Value > int.MaxValue ? int.MaxValue : (int)pair.Value;
                DomMetaElement metaElement = new DomMetaElement(element.QualifiedName.Name, element.QualifiedName.Namespace, childType, type, minOccurs, maxOccurs);
                metaElement.AddAnnotation(element);
                string defaultText = element.DefaultValue ?? element.FixedValue;
                if (defaultText != null && childType.ValueType != null)
                {
                    metaElement.DefaultValue = childType.ValueType.Parse(defaultText);
                }
                type.OwnChildren.Add(metaElement);
            }
            if (!complexType.QualifiedName.IsEmpty)
            {
                SchemaFor(complexType.QualifiedName.Namespace).Types.Add(type);
            }
        }

        /// <summary>
        /// Gathers the element declarations of a particle; an element inside a repeating group
        /// counts as repeating.
        /// </summary>
        private static void CollectElements(XmlSchemaParticle particle, List<KeyValuePair<XmlSchemaElement, decimal>> elements, decimal outerMax)
        {
            if (particle == null)
            {
                return;
            }
            XmlSchemaElement element = particle as XmlSchemaElement;
            if (element != null)
            {
                elements.Add(new KeyValuePair<XmlSchemaElement, decimal>(element, Math.Max(outerMax, element.MaxOccurs)));
                return;
            }
            XmlSchemaGroupBase group = particle as XmlSchemaGroupBase;
            if (group != null)
            {
                decimal max = Math.Max(outerMax, group.MaxOccurs);
                foreach (XmlSchemaObject item in group.Items)
                {
                    CollectElements(item as XmlSchemaParticle, elements, max);
                }
            }
        }

        private static DomSimpleType SimpleTypeOf(XmlSchemaType schemaType)
        {
            if (schemaType == null)
            {
                return new DomSimpleType(XmlQualifiedName.Empty, typeof(string), false, null);
            }
            DomSimpleType simpleType;
            if (s_simpleTypes.TryGetValue(schemaType, out simpleType))
            {
                return simpleType;
            }
            XmlSchemaDatatype datatype = schemaType.Datatype;
            bool isList = datatype != null && datatype.Variety == XmlSchemaDatatypeVariety.List;
            Type valueType = ClrTypeOf(datatype == null ? XmlTypeCode.String : datatype.TypeCode);
            List<string> enumeration = new List<string>();
            XmlSchemaSimpleType simple = schemaType as XmlSchemaSimpleType;
            XmlSchemaSimpleTypeRestriction restriction = simple == null ? null : simple.Content as XmlSchemaSimpleTypeRestriction;
            if (restriction != null)
            {
                foreach (XmlSchemaObject facet in restriction.Facets)
                {
                    if (facet is XmlSchemaEnumerationFacet)
                    {
                        enumeration.Add(((XmlSchemaEnumerationFacet)facet).Value);
                    }
                }
            }
            simpleType = new DomSimpleType(schemaType.QualifiedName, valueType, isList, enumeration.ToArray());
            s_simpleTypes[schemaType] = simpleType;
            return simpleType;
        }

        private static Type ClrTypeOf(XmlTypeCode code)
        {
            switch (code)
            {
                case XmlTypeCode.Boolean:
                    return typeof(bool);
                case XmlTypeCode.Float:
                    return typeof(float);
                case XmlTypeCode.Double:
                case XmlTypeCode.Decimal:
                    return typeof(double);
                case XmlTypeCode.Int:
                case XmlTypeCode.Integer:
                case XmlTypeCode.Short:
                case XmlTypeCode.Byte:
                case XmlTypeCode.NonNegativeInteger:
                case XmlTypeCode.PositiveInteger:
                case XmlTypeCode.NegativeInteger:
                case XmlTypeCode.NonPositiveInteger:
                    return typeof(int);
                case XmlTypeCode.Long:
                    return typeof(long);
                case XmlTypeCode.UnsignedInt:
                case XmlTypeCode.UnsignedShort:
                case XmlTypeCode.UnsignedByte:
                    return typeof(uint);
                case XmlTypeCode.UnsignedLong:
                    return typeof(ulong);
                case XmlTypeCode.AnyUri:
                    return typeof(DomUri);
                default:
                    return typeof(string);
            }
        }
    }
}
