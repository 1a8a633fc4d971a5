using System;
using Belravel.Atf.Dom;
using System.ComponentModel;
using System.Globalization;
using Belravel.Atf;
using Home.Editors.RepertoireEditor.Repertoire.SchemaTypes;

namespace Home.Editors.RepertoireEditor.Editors.TypeConvertors
{
    /// <summary>
    /// Turns value nodes of every value schema type into short display text, and turns typed text
    /// back into a string value node.
    /// </summary>
    class RepertoireValueTypeConverter : TypeConverter
    {
        /// <summary>
        /// When set, text entry in the grid is refused, so the value changes only through an
        /// editor.
        /// </summary>
        private bool m_disableTextEntry;

        public RepertoireValueTypeConverter()
        {
            m_disableTextEntry = false;
        }

        public RepertoireValueTypeConverter(bool disableTextEntry)
        {
            m_disableTextEntry = disableTextEntry;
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
            // Checked before the source type, so even string sources are refused.
            if (m_disableTextEntry)
            {
                return false;
            }

            if (sourceType == typeof(EventType) ||
                sourceType == typeof(string))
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
            // The value must not be null. Text always becomes a string value node, even when it
            // looks numeric: typing 42 stores the string "42".
            if (value.GetType() == typeof(string))
            {
                StringValueType strValue = (new DomNode(Schema.stringValueType.Type)).As<StringValueType>();
                strValue.Value = value as string;
                return strValue;
            }

            // Any other value must adapt to a DomNode, and its value adapter is returned.
            DomNode typeNode = Belravel.Atf.Adaptation.Adapters.As<DomNode>(value);
            RepertoireValueType type = typeNode.As<RepertoireValueType>();

            return type;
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
        public override object ConvertTo(ITypeDescriptorContext context, System.Globalization.CultureInfo culture, object value, Type destinationType)
        {
            // Null yields null, so converters that compose text from this one get an empty part.
            if (value == null)
            {
                return null;
            }

            if (destinationType == typeof(string))
            {
                // The value must adapt to a DomNode. The node's schema type chooses the format.
                DomNode typeNode = Belravel.Atf.Adaptation.Adapters.As<DomNode>(value);
                RepertoireValueType type = typeNode.As<RepertoireValueType>();

                if (typeNode.Type == Schema.stringValueType.Type)
                {
                    return type.As<StringValueType>().Value.ToString();
                }
                else if (typeNode.Type == Schema.intValueType.Type)
                {
                    return type.As<IntValueType>().Value.ToString();
                }
                else if (typeNode.Type == Schema.booleanValueType.Type)
                {
                    return type.As<BooleanValueType>().Value.ToString();
                }
                else if (typeNode.Type == Schema.numberValueType.Type)
                {
                    return type.As<NumberValueType>().Value.ToString();
                }
                else if (typeNode.Type == Schema.numberRangeValueType.Type)
                {
                    // Ranges show as "min:max". For example, a range from 0.5 to 2 shows as
                    // "0.5:2".
                    return string.Format(
                        "{0}:{1}",
                        type.As<NumberRangeValueType>().Min,
                        type.As<NumberRangeValueType>().Max);
                }
                else if (typeNode.Type == Schema.intRangeValueType.Type)
                {
                    return string.Format(
                        "{0}:{1}",
                        type.As<IntRangeValueType>().Min,
                        type.As<IntRangeValueType>().Max);
                }
                else if (typeNode.Type == Schema.stringSelectionValueType.Type)
                {
                    // Selection lists show a fixed label instead of their contents.
                    return "String List";
                }
                else if (typeNode.Type == Schema.booleanSelectionValueType.Type)
                {
                    return "Boolean List";
                }
                else if (typeNode.Type == Schema.numberSelectionValueType.Type)
                {
                    return "Number List";
                }
                else if (typeNode.Type == Schema.intSelectionValueType.Type)
                {
                    return "Integer List";
                }
            }

            // A node of any other schema type, or a destination other than string, falls through
            // to the base converter.
            return base.ConvertTo(context, culture, value, destinationType);
        }
    }
}
