using System;
using System.Xml;
using Pridaren.Dom;
using System.ComponentModel;
using System.Globalization;

namespace Home.Editors
{
	// This converter should be used instead of the standard one as it can handle an empty string
	// this is useful since there is no way to represent a null value in an Xml Element
	public class EmptyValuesTypeConverter : TypeConverter
	{
		private TypeConverter m_TypeConverter;

		/// <summary>
		/// The type name is resolved in the object schema namespace, and all conversion is handed
		/// to the standard converter for that complex type's value type.
		/// </summary>
		public EmptyValuesTypeConverter(string type)
		{
			XmlQualifiedName name = new XmlQualifiedName(type, "http://home.soltaza.net/schema/object");
			DomComplexType domType = DomSchemaRegistry.GetComplexType(name);
			Type valueType = domType.ValueType.Type;
			m_TypeConverter = TypeDescriptor.GetConverter(valueType);
		}
		
		public override bool CanConvertFrom(ITypeDescriptorContext context, Type srcType)
		{
			return m_TypeConverter.CanConvertFrom(context, srcType);
		}

		public override bool CanConvertTo(ITypeDescriptorContext context, Type destType)
		{
			return m_TypeConverter.CanConvertTo(context, destType);
		}

		public override object ConvertTo(ITypeDescriptorContext context, CultureInfo culture, object value, Type destType)
		{
			if(value is string)
			{
				string str = (string)value;
				// A null or empty string comes back as an empty string without reaching the inner
				// converter, so an empty element value stays empty text.
				if (String.IsNullOrEmpty(str))
				{
					return String.Empty;
				}
			}
			// The result is always returned as text through ToString, whatever destType asks for.
			object obj = m_TypeConverter.ConvertTo(context, culture, value, destType);
			return obj.ToString();
		}

		public override object  ConvertFrom(ITypeDescriptorContext context, CultureInfo culture, object value)
		{
			if (value is string)
			{
				string str = (string)value;
				if (String.IsNullOrEmpty(str))
				{
					return String.Empty;
				}
			}
			// Conversion from a value also ends in ToString, so callers get a string rather than
			// the typed value.
			object obj =  m_TypeConverter.ConvertFrom(context, culture, value);
			return obj.ToString();
		}
	}
}
