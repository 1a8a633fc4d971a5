using System;
using System.Collections.Generic;
using Belravel.Atf.Dom;
using System.ComponentModel;
using System.Globalization;
using Belravel.Atf;
using System.Text;

namespace Home.Editors.RepertoireEditor.Editors.TypeConvertors
{
    /// <summary>
    /// Converter between attribute lists and editor
    /// </summary>
    class AttributeListTypeConverter : TypeConverter
    {
        public AttributeListTypeConverter()
        {
        }

        /// <summary>
        /// Returns whether this converter can convert an object of the given type to the type
        /// of this converter, using the specified context.
        /// </summary>
        /// <param name="context"></param>
        /// <param name="sourceType">A Type that represents the type you want to convert from</param>
        /// <returns>true if this converter can perform the conversion; otherwise, false.</returns>
        public override bool CanConvertFrom(ITypeDescriptorContext context, Type sourceType)
        {
            // Only a List<DomNode> is accepted as a source. ConvertFrom hands it back unchanged.
            if (sourceType == typeof(List<DomNode>))
            {
                return true;
            }

            return false;
        }

        /// <summary>
        /// Converts the given value to the type of this converter, using the specified context
        /// and culture information.
        /// </summary>
        /// <param name="context"></param>
        /// <param name="culture">A CultureInfo object that specifies the culture used to represent the font.</param>
        /// <param name="value">The Object to convert.</param>
        /// <returns>An Object that represents the converted value.</returns>
        public override object ConvertFrom(ITypeDescriptorContext context, System.Globalization.CultureInfo culture, object value)
        {
            return value;
        }

        /// <summary>
        /// Converts the given value object to the specified destination type, using the specified
        /// context and culture information.
        /// </summary>
        /// <param name="context"></param>
        /// <param name="culture">A CultureInfo object that specifies the culture used to represent the font.</param>
        /// <param name="value">The Object to convert.</param>
        /// <param name="destinationType">The Type to convert the value parameter to</param>
        /// <returns>An Object that represents the converted value.</returns>
        public override object ConvertTo(ITypeDescriptorContext context, CultureInfo culture, object value,
                                         Type destinationType)
        {
            // Shows a summary instead of the contents. For example, a list of three nodes reads
            // "AttributeList Count=3".
            if (destinationType == typeof(string))
            {
                var sb = new StringBuilder();

                sb.Append("AttributeList");

                // A value that is not an IList<DomNode>, including null, shows as just
                // "AttributeList".
                var attributeList = value as IList<DomNode>;
                if (attributeList != null)
                {
                    sb.AppendFormat(" Count={0}", attributeList.Count);
                }

                return sb.ToString();
            }

            return base.ConvertTo(context, culture, value, destinationType);
        }
    }
}
