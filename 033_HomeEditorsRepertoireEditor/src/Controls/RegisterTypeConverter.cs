using System;
using Belravel.Atf.Dom;
using System.ComponentModel;
using System.Globalization;
using Belravel.Atf;
using Home.Editors.RepertoireEditor.Repertoire.SchemaTypes;
using System.Text;

namespace Home.Editors.RepertoireEditor.Controls
{
    /// <summary>
    /// Type convertor for register type
    /// </summary>
    public class RegisterTypeConverter : TypeConverter
    {
        public RegisterTypeConverter()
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
            // Only RegisterType sources are accepted.
            if (sourceType == typeof(RegisterType))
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
            // The value must adapt to a DomNode. The result is that node's register adapter.
            DomNode typeNode = Belravel.Atf.Adaptation.Adapters.As<DomNode>(value);
            RegisterType type = typeNode.As<RegisterType>();
            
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
            // Null values and values that are not nodes fall through to the base converter, which
            // turns null into an empty string. This lets the comparison converters show an unset
            // register as an empty side.
            if ((destinationType == typeof(string) && value != null) &&
                (Belravel.Atf.Adaptation.Adapters.Is<DomNode>(value)))
            {
                DomNode typeNode = Belravel.Atf.Adaptation.Adapters.As<DomNode>(value);
                RegisterType type = typeNode.As<RegisterType>();
                
                // build a register type string
                StringBuilder sb = new StringBuilder();
                // Only the register name is shown. No other property of the register appears in
                // the text.
                sb.AppendFormat(
                    "{0}",
                    type.Name);

                return sb.ToString();
            }

            return base.ConvertTo(context, culture, value, destinationType);
        }
    }
}
