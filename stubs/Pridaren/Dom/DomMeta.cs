// Stand-in for the outside Pridaren framework: the DOM meta types (complex types, meta attributes, meta elements, annotations). Written from this project's callers.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Xml;
using System.Xml.Schema;
using Pridaren.Dom.Internal;

namespace Pridaren.Dom.Internal
{
    /// <summary>
    /// A schema item that carries the appinfo nodes of its xs:annotation.
    /// </summary>
    public class DomAnnotated
    {
        private List<XmlNode> m_annotation = new List<XmlNode>();

        /// <summary>
        /// The elements inside the item's xs:appinfo blocks.
        /// </summary>
        public IList<XmlNode> Annotation
        {
            get { return m_annotation; }
        }

        /// <summary>
        /// The first annotation element with the given name, or null.
        /// </summary>
        public XmlNode FindAnnotation(string elementName)
        {
            foreach (XmlNode node in m_annotation)
            {
                if (node.Name == elementName || node.LocalName == elementName)
                {
                    return node;
                }
            }
            return null;
        }

        /// <summary>
        /// The value of the attribute of the first annotation element with the given name, or null.
        /// </summary>
        public string FindAnnotation(string elementName, string attributeName)
        {
            foreach (XmlNode node in m_annotation)
            {
                if (node.Name == elementName || node.LocalName == elementName)
                {
                    XmlAttribute attribute = node.Attributes[attributeName];
                    if (attribute != null)
                    {
                        return attribute.Value;
                    }
                }
            }
            return null;
        }

        /// <summary>
        /// The values of the attribute of every annotation element with the given name.
        /// </summary>
        public IEnumerable<string> FindAnnotations(string elementName, string attributeName)
        {
            List<string> result = new List<string>();
            foreach (XmlNode node in m_annotation)
            {
                if (node.Name == elementName || node.LocalName == elementName)
                {
                    XmlAttribute attribute = node.Attributes[attributeName];
                    if (attribute != null)
                    {
                        result.Add(attribute.Value);
                    }
                }
            }
            return result;
        }

        internal void AddAnnotation(XmlSchemaAnnotated item)
        {
            if (item == null || item.Annotation == null)
            {
                return;
            }
            foreach (XmlSchemaObject entry in item.Annotation.Items)
            {
                XmlSchemaAppInfo info = entry as XmlSchemaAppInfo;
                if (info != null && info.Markup != null)
                {
                    foreach (XmlNode node in info.Markup)
                    {
                        if (node is XmlElement)
                        {
                            m_annotation.Add(node);
                        }
                    }
                }
            }
        }
    }

    /// <summary>
    /// A named schema type.
    /// </summary>
    public class DomType : DomAnnotated
    {
        private XmlQualifiedName m_name;

        internal DomType(XmlQualifiedName name)
        {
            m_name = name;
        }

        public XmlQualifiedName Name
        {
            get { return m_name; }
        }

        public override string ToString()
        {
            return m_name.ToString();
        }
    }

    /// <summary>
    /// A named member of a complex type: an attribute or a child element.
    /// </summary>
    public abstract class DomMetaRef : DomAnnotated
    {
        private string m_name;

        protected DomMetaRef(string name)
        {
            m_name = name;
            Mutable = true;
        }

        public string Name
        {
            get { return m_name; }
        }

        /// <summary>
        /// Whether values under this member may be changed.
        /// </summary>
        public bool Mutable { get; set; }

        public override string ToString()
        {
            return m_name;
        }
    }
}

namespace Pridaren.Dom
{
    /// <summary>
    /// The kind of value an attribute or a simple-content element holds, from its XSD simple type.
    /// </summary>
    public class DomSimpleType
    {
        private Type m_valueType;
        private bool m_isList;
        private string[] m_enumeration;
        private XmlQualifiedName m_name;

        internal DomSimpleType(XmlQualifiedName name, Type valueType, bool isList, string[] enumeration)
        {
            m_name = name;
            m_valueType = valueType;
            m_isList = isList;
            m_enumeration = enumeration ?? new string[0];
        }

        public XmlQualifiedName QualifiedName
        {
            get { return m_name; }
        }

        /// <summary>
        /// The .NET type of one value (the item type of a list).
        /// </summary>
        public Type ValueType
        {
            get { return m_valueType; }
        }

        public bool IsList
        {
            get { return m_isList; }
        }

        public string[] Enumeration
        {
            get { return m_enumeration; }
        }

        /// <summary>
        /// The .NET type of a whole value: the item type, or an array of it for a list.
        /// </summary>
        public Type ClrType
        {
            get { return m_isList ? m_valueType.MakeArrayType() : m_valueType; }
        }

        public Type Type
        {
            get { return ClrType; }
        }

        public object Parse(string text)
        {
            if (text == null)
            {
                return null;
            }
            if (!m_isList)
            {
                return ParseOne(text);
            }
            string[] parts = text.Split(new char[] { ' ', '\t', '\r', '\n' }, StringSplitOptions.RemoveEmptyEntries);
            Array array = Array.CreateInstance(m_valueType, parts.Length);
            for (int i = 0; i < parts.Length; i++)
            {
                array.SetValue(ParseOne(parts[i]), i);
            }
            return array;
        }

        private object ParseOne(string text)
        {
            if (m_valueType == typeof(string))
            {
                return text;
            }
            if (m_valueType == typeof(bool))
            {
                return XmlConvert.ToBoolean(text.Trim());
            }
            if (m_valueType == typeof(DomUri))
            {
                return new DomUri(text);
            }
            if (m_valueType == typeof(float))
            {
                return XmlConvert.ToSingle(text.Trim());
            }
            if (m_valueType == typeof(double))
            {
                return XmlConvert.ToDouble(text.Trim());
            }
            return System.Convert.ChangeType(text.Trim(), m_valueType, CultureInfo.InvariantCulture);
        }

        public string Format(object value)
        {
            if (value == null)
            {
                return null;
            }
            System.Collections.IList array = value as System.Collections.IList;
            if (array != null)
            {
                List<string> parts = new List<string>();
                foreach (object item in array)
                {
                    parts.Add(FormatOne(item));
                }
                return string.Join(" ", parts.ToArray());
            }
            return FormatOne(value);
        }

        private static string FormatOne(object value)
        {
            if (value is bool)
            {
                return (bool)value ? "true" : "false";
            }
            if (value is float)
            {
                return XmlConvert.ToString((float)value);
            }
            if (value is double)
            {
                return XmlConvert.ToString((double)value);
            }
            if (value is Uri)
            {
                return ((Uri)value).OriginalString;
            }
            if (value is DomUri)
            {
                return value.ToString();
            }
            IFormattable formattable = value as IFormattable;
            return formattable != null ? formattable.ToString(null, CultureInfo.InvariantCulture) : value.ToString();
        }

        /// <summary>
        /// Turns a value of another .NET type into this type's form.
        /// </summary>
        public object Convert(object value)
        {
            if (value == null || ClrType.IsInstanceOfType(value))
            {
                return value;
            }
            if (value is string)
            {
                return Parse((string)value);
            }
            if (m_valueType == typeof(DomUri) && value is Uri)
            {
                return new DomUri((Uri)value);
            }
            if (m_valueType == typeof(DomUri) && value is DomObject)
            {
                return new DomUri((DomObject)value);
            }
            if (m_isList)
            {
                return Parse(Format(value));
            }
            return ParseOne(FormatOne(value));
        }
    }

    /// <summary>
    /// An attribute a complex type declares.
    /// </summary>
    public class DomMetaAttribute : DomMetaRef
    {
        private DomSimpleType m_type;
        private object m_defaultValue;
        private bool m_required;
        private DomComplexType m_owner;

        internal DomMetaAttribute(string name, DomSimpleType type, object defaultValue, bool required, DomComplexType owner)
            : base(name)
        {
            m_type = type;
            m_defaultValue = defaultValue;
            m_required = required;
            m_owner = owner;
        }

        public DomSimpleType Type
        {
            get { return m_type; }
        }

        public object DefaultValue
        {
            get { return m_defaultValue; }
        }

        public bool Required
        {
            get { return m_required; }
        }

        public DomComplexType OwnerType
        {
            get { return m_owner; }
        }
    }

    /// <summary>
    /// A child element a complex type declares.
    /// </summary>
    public class DomMetaElement : DomMetaRef
    {
        private string m_namespace;
        private DomComplexType m_type;
        private DomComplexType m_owner;
        private int m_minOccurs;
        private int m_maxOccurs;

        internal DomMetaElement(string name, string ns, DomComplexType type, DomComplexType owner, int minOccurs, int maxOccurs)
            : base(name)
        {
            m_namespace = ns;
            m_type = type;
            m_owner = owner;
            m_minOccurs = minOccurs;
            m_maxOccurs = maxOccurs;
        }

        public string Namespace
        {
            get { return m_namespace; }
        }

        public XmlQualifiedName QualifiedName
        {
            get { return new XmlQualifiedName(Name, m_namespace); }
        }

        public DomComplexType Type
        {
            get { return m_type; }
            internal set { m_type = value; }
        }

        public DomComplexType OwnerType
        {
            get { return m_owner; }
        }

        public int MinOccurs
        {
            get { return m_minOccurs; }
        }

        /// <summary>
        /// The default value of a simple-content element, or null.
        /// </summary>
        public object DefaultValue { get; internal set; }

        /// <summary>
        /// Int32.MaxValue when unbounded.
        /// </summary>
        public int MaxOccurs
        {
            get { return m_maxOccurs; }
        }

        public bool IsList
        {
            get { return m_maxOccurs > 1; }
        }
    }

    /// <summary>
    /// A complex type of a schema: its base type, attributes, child elements and simple content.
    /// </summary>
    public class DomComplexType : DomType
    {
        private static DomComplexType s_baseOfAllTypes = new DomComplexType(new XmlQualifiedName("anyType", XmlSchema.Namespace));

        private DomComplexType m_baseType;
        private bool m_isAbstract;
        private DomSimpleType m_valueType;
        private List<DomMetaAttribute> m_attributes = new List<DomMetaAttribute>();
        private List<DomMetaElement> m_children = new List<DomMetaElement>();

        internal DomComplexType(XmlQualifiedName name)
            : base(name)
        {
            // A type with no base in its schema derives from the base of all types.
            m_baseType = s_baseOfAllTypes;
        }

        /// <summary>
        /// The type every complex type derives from.
        /// </summary>
        public static DomComplexType BaseOfAllTypes
        {
            get { return s_baseOfAllTypes; }
        }

        public string Namespace
        {
            get { return Name.Namespace; }
        }

        public DomComplexType BaseType
        {
            get { return m_baseType; }
            internal set { m_baseType = value; }
        }

        public bool IsAbstract
        {
            get { return m_isAbstract; }
            internal set { m_isAbstract = value; }
        }

        /// <summary>
        /// The type of the simple content, or null when the type has none.
        /// </summary>
        public DomSimpleType ValueType
        {
            get { return m_valueType; }
            internal set { m_valueType = value; }
        }

        /// <summary>
        /// The attributes, inherited ones first.
        /// </summary>
        public DomMetaAttribute[] Attributes
        {
            get
            {
                List<DomMetaAttribute> result = new List<DomMetaAttribute>();
                if (m_baseType != null)
                {
                    result.AddRange(m_baseType.Attributes);
                }
                result.AddRange(m_attributes);
                return result.ToArray();
            }
        }

        /// <summary>
        /// The child elements, inherited ones first.
        /// </summary>
        public DomMetaElement[] Children
        {
            get
            {
                List<DomMetaElement> result = new List<DomMetaElement>();
                if (m_baseType != null)
                {
                    result.AddRange(m_baseType.Children);
                }
                result.AddRange(m_children);
                return result.ToArray();
            }
        }

        internal List<DomMetaAttribute> OwnAttributes
        {
            get { return m_attributes; }
        }

        internal List<DomMetaElement> OwnChildren
        {
            get { return m_children; }
        }

        public DomMetaAttribute GetAttribute(string name)
        {
            foreach (DomMetaAttribute attribute in Attributes)
            {
                if (attribute.Name == name)
                {
                    return attribute;
                }
            }
            return null;
        }

        public DomMetaElement GetChild(string name)
        {
            foreach (DomMetaElement element in Children)
            {
                if (element.Name == name)
                {
                    return element;
                }
            }
            return null;
        }

        /// <summary>
        /// True when the other type is this one or derives from it.
        /// </summary>
        public bool IsAssignableFrom(DomComplexType other)
        {
            if (other == null)
            {
                return false;
            }
            if (this == s_baseOfAllTypes)
            {
                return true;
            }
            for (DomComplexType type = other; type != null; type = type.m_baseType)
            {
                if (type == this)
                {
                    return true;
                }
            }
            return false;
        }

    }
}
