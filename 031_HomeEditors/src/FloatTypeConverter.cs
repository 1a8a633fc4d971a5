using System;
using System.ComponentModel;
using System.Globalization;

namespace Home.Editors
{
    /// <summary>
    /// Type converter that converts an object of a given type to an instance
    /// of the sandard C# float data type.  This converter is useful for exposing
    /// enumerated types as floats in the property grid combo box editor control.
    /// </summary>
    public class FloatTypeConverter : TypeConverter
    {
        /// <summary>
        /// Create a new instance of the float converter.
        /// </summary>
        public FloatTypeConverter()
            :
            base()
        {
        }

        /// <summary>
        /// Create a new instance of the float converter and define the text
        /// names for each of the valid float values.
        /// </summary>
        /// <param name="names">Array containing the names of the float</param>
        public FloatTypeConverter(string[] names)
            :
            base()
        {
            // Define the enumeration with the given names.
            DefineEnum(names);
        }

        /// <summary>
        /// Create a new instance of the float converter and define a combination
        /// of the text names and float values for each of the valid float values.
        /// </summary>
        /// <param name="names">Array containing the names of the float</param>
        /// <param name="values">Array containing the values of each of the named floats</param>
        public FloatTypeConverter(string[] names, float[] values)
            :
            base()
        {
            // Define the enumeration with the given names and values.
            DefineEnum(names, values);
        }

        /// <summary>
        /// Define the valid names of the float definition by parsing them from
        /// a string array where each entry has the format:
        /// <br />
        ///   &nbsp;&nbsp;&nbsp;&nbsp;Base=0
        /// <br />
        ///   &nbsp;&nbsp;&nbsp;&nbsp;Points=1
        /// <br />
        ///   &nbsp;&nbsp;&nbsp;&nbsp;Active=2
        /// <br />
        ///   &nbsp;&nbsp;&nbsp;&nbsp;Capturable=4
        /// <br />
        /// or just a number, which is then used as both the name and the value.
        /// </summary>
        /// <param name="names">String array containing float definitions</param>
        public void DefineEnum(string[] names)
        {
            // Parse the enumeration value-name definitions from the names.
            FloatUtil.ParseEnumDefinitions(names, out m_names, out m_values);
        }

        /// <summary>
        /// Define the valid names and values of the float.
        /// </summary>
        /// <param name="names">Array containing the names of the float</param>
        /// <param name="values">Array containing the values of each of the named floats</param>
        public void DefineEnum(string[] names, float[] values)
        {
            // Names and values are parallel arrays: name i labels value i. Both must be present
            // and the same length, or an ArgumentException is thrown.
            if (names == null || values == null || names.Length != values.Length)
            {
                throw new ArgumentException("names and/or values null, or of unequal length");
            }

			// The arrays are stored as given, so later changes the caller makes to them show
			// through here.
			m_names = names;
			m_values = values;
        }

        /// <summary>
        /// Test if this converter can convert a type to a C# float.
        /// </summary>
        /// <param name="context">The context of the conversion</param>
        /// <param name="srcType">The source object's data type</param>
        /// <returns>True if we can convert, otherwise false</returns>
        public override bool CanConvertFrom(ITypeDescriptorContext context, Type srcType)
        {
            // We can't convert another data type into a float because we don't
            // know the value that the source object represents.
            return false;
        }

        /// <summary>
        /// Test if this converter can convert a C# float to a data type.
        /// </summary>
        /// <param name="context">The context of the conversion</param>
        /// <param name="destType">The destination data type</param>
        /// <returns>True if we can convert, otherwise false</returns>
        public override bool CanConvertTo(ITypeDescriptorContext context, Type destType)
        {
            // Conversion is one-way. Only string is offered as a target, and conversion from any
            // type is refused, so typed text cannot be parsed back into a value.
            return destType == typeof(System.String);
        }

        /// <summary>
        /// Convert a C# float to another data type.
        /// </summary>
        /// <param name="context">The context of the conversion</param>
        /// <param name="culture">The culture to use in the conversion</param>
        /// <param name="value">The source object instance to convert</param>
        /// <param name="destType">The destination data type</param>
        /// <returns>An instance of the destination type if successful</returns>
        public override object ConvertTo(
            ITypeDescriptorContext context,
            CultureInfo culture,
            object value,
            Type destType)
        {
            // Check to make sure the destination type and the value are valid.
            if (value is float && destType == typeof(string))
            {
                // Get the number from the value.
                float number = (float)value;

                // Look for the name for this float and return it.
                for (int index = 0; index < m_values.Length; index++)
                {
                    // Matching uses exact float equality. A value that differs from a stored one
                    // by any amount finds no name and falls through to the empty string.
                    if (number == m_values[index])
                    {
                        // If two names share a value, the first one in the array is returned.
                        return m_names[index];
                    }
                }

                // Return an empty string as a null float.    
                return "";
            }

            // Call the default converter.
            return base.ConvertTo(context, culture, value, destType);
        }

        /// <summary>
        /// Empty arrays by default mean an unconfigured converter returns an empty string for every
        /// float.
        /// </summary>
        private string[] m_names = new string[0];
        private float[] m_values = new float[0];
    }
}
