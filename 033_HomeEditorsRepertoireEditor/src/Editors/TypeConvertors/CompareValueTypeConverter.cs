using System;
using Belravel.Atf.Dom;
using System.ComponentModel;
using System.Globalization;
using Belravel.Atf;
using Home.Editors.RepertoireEditor.Custom.Repertoire.SchemaTypes;
using System.Text;

namespace Home.Editors.RepertoireEditor.Editors.TypeConvertors
{
    /// <summary>
    /// Shows a comparison between two values as "left comparison right".
    /// </summary>
    class CompareValueTypeConverter : TypeConverter
    {
        public CompareValueTypeConverter()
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
            if (sourceType == typeof(CompareValueType))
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
            // The value must adapt to a DomNode. The result is that node's comparison adapter.
            DomNode typeNode = Belravel.Atf.Adaptation.Adapters.As<DomNode>(value);
            CompareValueType type = typeNode.As<CompareValueType>();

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
                CompareValueType type = typeNode.As<CompareValueType>();

                // Both sides use the value converter. An int range therefore shows as "min:max",
                // and selections show fixed labels such as "Number List".
                RepertoireValueTypeConverter converter = new RepertoireValueTypeConverter();
                string lhv = (string)converter.ConvertTo(type.LHValue, typeof(string));
                string rhv = (string)converter.ConvertTo(type.RHValue, typeof(string));

                // build a comparison string
                StringBuilder sb = new StringBuilder();
                // A left value of 3 and a right range of 1 to 5 read "3 <comparison> 1:5". A null
                // side comes out empty.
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
