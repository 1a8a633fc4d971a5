using System;
using Belravel.Atf.Dom;
using System.ComponentModel;
using System.Globalization;
using Belravel.Atf;
using Home.Editors.RepertoireEditor.Custom.Repertoire.SchemaTypes;
using System.Text;
using Home.Editors.RepertoireEditor.Controls;
using Home.Editors.RepertoireEditor.Repertoire.SchemaTypes;

namespace Home.Editors.RepertoireEditor.Editors.TypeConvertors
{
    /// <summary>
    /// Shows a register comparison on one line: the register name, then the comparison type, then
    /// the value.
    /// </summary>
    class CompareRegisterTypeConverter : TypeConverter
    {
        public CompareRegisterTypeConverter()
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
            // Only CompareRegisterType sources are accepted.
            if (sourceType == typeof(CompareRegisterType))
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
            // The value must adapt to a DomNode. The result is that node's comparison adapter, not
            // a copy.
            DomNode typeNode = Belravel.Atf.Adaptation.Adapters.As<DomNode>(value);
            CompareRegisterType type = typeNode.As<CompareRegisterType>();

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
            if (destinationType == typeof(string))
            {
                DomNode typeNode = Belravel.Atf.Adaptation.Adapters.As<DomNode>(value);
                CompareRegisterType type = typeNode.As<CompareRegisterType>();

                // Each side uses the converter its own property type uses, so the text matches how
                // registers and values appear elsewhere in the grid.
                TypeConverter converter = new RegisterTypeConverter();
                string lhv = (string)converter.ConvertTo(type.Register, typeof(string));
                converter = new RepertoireValueTypeConverter();
                string rhv = (string)converter.ConvertTo(type.Value, typeof(string));

                // build a comparison string
                StringBuilder sb = new StringBuilder();
                // Register "Health" with value 10 reads "Health <comparison> 10", where the
                // comparison type appears as its ToString text. An unset register or value leaves
                // that side empty.
                sb.AppendFormat("{0} {1} {2}",
                    lhv,
                    type.ComparisonType,
                    rhv);

                return sb.ToString();
            }

            return base.ConvertTo(context, culture, value, destinationType);
        }
    }
}
