using System;
using Home.Editors.RepertoireEditor.Runtime;
using System.ComponentModel;
using System.Globalization;
using Belravel.Atf.Dom;
using Belravel.Atf;
using System.Collections.Generic;

namespace Home.Editors.RepertoireEditor.Editors.TypeConvertors
{
    /// <summary>
    /// Moods are stored as strings and shown by name, taken from the "mood_enum" entry of the
    /// configured enums.
    /// </summary>
    class MoodTypeConverter : TypeConverter
    {
        public MoodTypeConverter()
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
            // Text typed into the grid is accepted; ConvertFrom turns a mood name into its numeric string.
            if (sourceType == typeof(string))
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
            string s = value as string;
            if (s != null)
            {
                Dictionary<string, Type> enums = RepertoireConfig.GetInstance().GetEnums();
                if (enums.ContainsKey("mood_enum") && Enum.IsDefined(enums["mood_enum"], s))
                {
                    return Convert.ToInt32(Enum.Parse(enums["mood_enum"], s)).ToString();
                }
            }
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
        public override object ConvertTo(ITypeDescriptorContext context, System.Globalization.CultureInfo culture, object value, Type destinationType)
        {
            // get the mood enum
            RepertoireConfig config = RepertoireConfig.GetInstance();
            // The enum table is fetched on every call, including conversions to types other than
            // string.
            Dictionary<string, Type> enums = config.GetEnums ();

            if (destinationType == typeof(string))
            {
                int iValue = 0;
                // A value that is not a numeric string parses to 0, so it shows as the name for 0.
                int.TryParse(value as string, out iValue);

                // get the mood list
                if (enums.ContainsKey("mood_enum"))
                {
                    Type e = enums["mood_enum"];
                    // Enum.GetName returns null when no member has that value, and the grid then
                    // receives null. Without a "mood_enum" entry the base converter shows the raw
                    // value.
                    return Enum.GetName(e, iValue);
                }
            }

            return base.ConvertTo(context, culture, value, destinationType);
        }
    }
}
