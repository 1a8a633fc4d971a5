using System;
using Belravel.Atf.Dom;
using System.ComponentModel;
using System.Globalization;
using Belravel.Atf;
using Home.Editors.RepertoireEditor.Repertoire.SchemaTypes;
using Home.Editors.RepertoireEditor.Controls;
using System.Text;

namespace Home.Editors.RepertoireEditor.Editors.TypeConvertors
{
    /// <summary>
    /// Shows an easing setting as its curve type followed by its duration in seconds.
    /// </summary>
    class EaseInOutTypeConverter : TypeConverter
    {
        public EaseInOutTypeConverter()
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
            // Only EaseInOutType sources are accepted.
            if (sourceType == typeof(EaseInOutType))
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
            // The value must adapt to a DomNode. The result is that node's easing adapter.
            DomNode typeNode = Belravel.Atf.Adaptation.Adapters.As<DomNode>(value);
            EaseInOutType type = typeNode.As<EaseInOutType>();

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
                EaseInOutType type = typeNode.As<EaseInOutType>();

                RepertoireValueTypeConverter converter = new RepertoireValueTypeConverter();
                // The duration goes through the value converter, so a number range duration shows
                // as "min:max".
                string duration = (string)converter.ConvertTo(type.Duration, typeof(string));

                // build an ease in/out string
                StringBuilder sb = new StringBuilder();
                // The seconds suffix is added to whatever the duration text is. A duration of 0.5
                // reads "<curve> 0.5s", and a range of 0.2 to 0.8 reads "<curve> 0.2:0.8s".
                sb.AppendFormat("{0} {1}s",
                    type.CurveType,
                    duration);

                return sb.ToString();
            }

            return base.ConvertTo(context, culture, value, destinationType);
        }
    }
}
