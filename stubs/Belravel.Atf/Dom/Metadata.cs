// Stand-in for the outside Belravel.Atf framework: DOM metadata (NamedMetadata with tags, AttributeType,
// AttributeInfo, ChildInfo, ExtensionInfo, attribute rules). Written from this project's callers.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;

namespace Belravel.Atf.Dom
{
    /// <summary>Named metadata that carries tags, looked up by type.</summary>
    public abstract class NamedMetadata
    {
        private string m_name;
        private readonly Dictionary<object, object> m_tags = new Dictionary<object, object>();

        protected NamedMetadata(string name)
        {
            m_name = name;
        }

        public string Name
        {
            get { return m_name; }
            protected set { m_name = value; }
        }

        public string Description { get; set; }

        public void SetTag<T>(T value)
        {
            m_tags[typeof(T)] = value;
        }

        public void SetTag(object key, object value)
        {
            m_tags[key] = value;
        }

        public virtual T GetTag<T>() where T : class
        {
            return GetTag(typeof(T)) as T;
        }

        public virtual object GetTag(object key)
        {
            object value;
            if (m_tags.TryGetValue(key, out value))
            {
                return value;
            }
            Type type = key as Type;
            if (type != null)
            {
                foreach (object tag in m_tags.Values)
                {
                    if (type.IsInstanceOfType(tag))
                    {
                        return tag;
                    }
                }
            }
            return null;
        }

        public override string ToString()
        {
            return m_name;
        }
    }

    /// <summary>Base of attribute and child metadata: owned by a node type, with an index in it.</summary>
    public abstract class FieldMetadata : NamedMetadata
    {
        protected FieldMetadata(string name)
            : base(name)
        {
        }

        public DomNodeType OwningType { get; internal set; }

        public int Index { get; internal set; } = -1;

        /// <summary>Same field, possibly inherited: same name on a type related to ours.</summary>
        public bool IsEquivalent(FieldMetadata other)
        {
            if (other == null)
            {
                return false;
            }
            if (ReferenceEquals(this, other))
            {
                return true;
            }
            return other.GetType() == GetType() && other.Name == Name && other.Index == Index && OwningType != null && other.OwningType != null
                && (OwningType.IsAssignableFrom(other.OwningType) || other.OwningType.IsAssignableFrom(OwningType));
        }
    }

    public class AttributeType : NamedMetadata
    {
        private readonly Type m_clrType;
        private readonly int m_length;

        public static readonly AttributeType BooleanType = new AttributeType("boolean", typeof(bool));
        public static readonly AttributeType IntType = new AttributeType("int", typeof(int));
        public static readonly AttributeType UIntType = new AttributeType("uint", typeof(uint));
        public static readonly AttributeType FloatType = new AttributeType("float", typeof(float));
        public static readonly AttributeType DoubleType = new AttributeType("double", typeof(double));
        public static readonly AttributeType LongType = new AttributeType("long", typeof(long));
        public static readonly AttributeType StringType = new AttributeType("string", typeof(string));
        public static readonly AttributeType DateTimeType = new AttributeType("dateTime", typeof(DateTime));
        public static readonly AttributeType UriType = new AttributeType("anyURI", typeof(Uri));
        public static readonly AttributeType DomNodeRefType = new AttributeType("IDREF", typeof(DomNode));
        public static readonly AttributeType FloatArrayType = new AttributeType("floatArray", typeof(float[]));
        public static readonly AttributeType IntArrayType = new AttributeType("intArray", typeof(int[]));
        public static readonly AttributeType StringArrayType = new AttributeType("stringArray", typeof(string[]));

        public AttributeType(string name, Type clrType)
            : this(name, clrType, 1)
        {
        }

        public AttributeType(string name, Type clrType, int length)
            : base(name)
        {
            m_clrType = clrType;
            m_length = length;
        }

        public Type ClrType
        {
            get { return m_clrType; }
        }

        public int Length
        {
            get { return m_length; }
        }

        public bool IsArray
        {
            get { return m_clrType.IsArray; }
        }

        public object GetDefault()
        {
            if (m_clrType == typeof(string) || m_clrType == typeof(Uri) || m_clrType == typeof(DomNode))
            {
                return null;
            }
            if (m_clrType.IsArray)
            {
                return Array.CreateInstance(m_clrType.GetElementType(), m_length > 1 ? m_length : 0);
            }
            return Activator.CreateInstance(m_clrType);
        }

        /// <summary>Parses the XML text of a value of this type.</summary>
        public object Convert(string text)
        {
            if (text == null)
            {
                return null;
            }
            if (m_clrType == typeof(string))
            {
                return text;
            }
            if (m_clrType.IsArray)
            {
                Type element = m_clrType.GetElementType();
                string[] parts = text.Split(new char[] { ' ', '\t', '\r', '\n', ',' }, StringSplitOptions.RemoveEmptyEntries);
                Array array = Array.CreateInstance(element, parts.Length);
                for (int i = 0; i < parts.Length; i++)
                {
                    array.SetValue(ConvertScalar(element, parts[i]), i);
                }
                return array;
            }
            return ConvertScalar(m_clrType, text);
        }

        private static object ConvertScalar(Type type, string text)
        {
            if (type == typeof(string))
            {
                return text;
            }
            if (type == typeof(bool))
            {
                return text == "1" || text.Equals("true", StringComparison.OrdinalIgnoreCase);
            }
            if (type == typeof(Uri))
            {
                return new Uri(text, UriKind.RelativeOrAbsolute);
            }
            if (type == typeof(DateTime))
            {
                return DateTime.Parse(text, CultureInfo.InvariantCulture, DateTimeStyles.RoundtripKind);
            }
            if (type.IsEnum)
            {
                return Enum.Parse(type, text, true);
            }
            return System.Convert.ChangeType(text, type, CultureInfo.InvariantCulture);
        }

        /// <summary>Writes a value of this type as XML text.</summary>
        public string Convert(object value)
        {
            if (value == null)
            {
                return null;
            }
            if (value is string)
            {
                return (string)value;
            }
            if (value is bool)
            {
                return (bool)value ? "true" : "false";
            }
            if (value is DateTime)
            {
                return ((DateTime)value).ToString("o", CultureInfo.InvariantCulture);
            }
            if (value is Array && !(value is string))
            {
                List<string> parts = new List<string>();
                foreach (object item in (Array)value)
                {
                    parts.Add(Convert(item));
                }
                return string.Join(" ", parts);
            }
            IFormattable formattable = value as IFormattable;
            if (formattable != null)
            {
                if (value is float)
                {
                    return ((float)value).ToString("R", CultureInfo.InvariantCulture);
                }
                if (value is double)
                {
                    return ((double)value).ToString("R", CultureInfo.InvariantCulture);
                }
                return formattable.ToString(null, CultureInfo.InvariantCulture);
            }
            return value.ToString();
        }
    }

    /// <summary>A check on an attribute's values.</summary>
    public abstract class AttributeRule
    {
        public abstract bool Validate(object value, AttributeInfo info);
    }

    public class NumericMinRule : AttributeRule
    {
        public readonly double Minimum;
        public readonly bool Inclusive;

        public NumericMinRule(double minimum, bool inclusive)
        {
            Minimum = minimum;
            Inclusive = inclusive;
        }

        public override bool Validate(object value, AttributeInfo info)
        {
            double d = System.Convert.ToDouble(value, CultureInfo.InvariantCulture);
            return Inclusive ? d >= Minimum : d > Minimum;
        }
    }

    public class NumericMaxRule : AttributeRule
    {
        public readonly double Maximum;
        public readonly bool Inclusive;

        public NumericMaxRule(double maximum, bool inclusive)
        {
            Maximum = maximum;
            Inclusive = inclusive;
        }

        public override bool Validate(object value, AttributeInfo info)
        {
            double d = System.Convert.ToDouble(value, CultureInfo.InvariantCulture);
            return Inclusive ? d <= Maximum : d < Maximum;
        }
    }

    public class StringEnumRule : AttributeRule
    {
        private readonly string[] m_values;

        public StringEnumRule(string[] values)
        {
            m_values = values;
        }

        public IEnumerable<string> Values
        {
            get { return m_values; }
        }

        public override bool Validate(object value, AttributeInfo info)
        {
            return value == null || m_values.Contains(value.ToString());
        }
    }

    public class AttributeInfo : FieldMetadata
    {
        private readonly AttributeType m_type;
        private object m_defaultValue;
        private readonly List<AttributeRule> m_rules = new List<AttributeRule>();

        public AttributeInfo(string name, AttributeType type)
            : base(name)
        {
            m_type = type;
            m_defaultValue = type.GetDefault();
        }

        public AttributeType Type
        {
            get { return m_type; }
        }

        public object DefaultValue
        {
            get { return m_defaultValue; }
            set { m_defaultValue = value; }
        }

        public IEnumerable<AttributeRule> Rules
        {
            get { return m_rules; }
        }

        public void AddRule(AttributeRule rule)
        {
            m_rules.Add(rule);
        }

        public bool Validate(object value)
        {
            foreach (AttributeRule rule in m_rules)
            {
                if (!rule.Validate(value, this))
                {
                    return false;
                }
            }
            return true;
        }

        public AttributeInfo Clone(string name)
        {
            AttributeInfo result = new AttributeInfo(name, m_type);
            result.m_defaultValue = m_defaultValue;
            result.m_rules.AddRange(m_rules);
            result.Description = Description;
            return result;
        }
    }

    public class ChildInfo : FieldMetadata
    {
        private DomNodeType m_type;
        private readonly bool m_isList;

        public ChildInfo(string name, DomNodeType type)
            : this(name, type, false)
        {
        }

        public ChildInfo(string name, DomNodeType type, bool isList)
            : base(name)
        {
            m_type = type;
            m_isList = isList;
        }

        public DomNodeType Type
        {
            get { return m_type; }
            internal set { m_type = value; }
        }

        public bool IsList
        {
            get { return m_isList; }
        }

        public int MinimumOccurs { get; set; }

        public int MaximumOccurs { get; set; } = int.MaxValue;
    }

    /// <summary>An extension: a class whose instance is created for each node of the type, found by As.</summary>
    public class ExtensionInfo : FieldMetadata
    {
        private readonly Type m_type;

        public ExtensionInfo(Type type)
            : this(type, type.FullName)
        {
        }

        public ExtensionInfo(Type type, string name)
            : base(name)
        {
            m_type = type;
        }

        public Type Type
        {
            get { return m_type; }
        }

        public virtual object Create(DomNode node)
        {
            return Activator.CreateInstance(m_type);
        }
    }

    public class ExtensionInfo<T> : ExtensionInfo
        where T : new()
    {
        public ExtensionInfo()
            : base(typeof(T))
        {
        }

        public ExtensionInfo(string name)
            : base(typeof(T), name)
        {
        }

        public override object Create(DomNode node)
        {
            return new T();
        }
    }
}
