using System;
using System.ComponentModel;

namespace Home.Editors
{
    /// <summary>
    /// Type converter that converts an object of a given type to an instance
    /// of the sandard C# float data type.  This converter is useful for exposing
    /// enumerated types as floats in the property grid combo box editor control.
    /// </summary>
    public class FloatConverter : TypeConverter
    {
        /// <summary>
        /// Test if this converter can convert a type to a C# float.
        /// </summary>
        /// <param name="context">The context of the conversion</param>
        /// <param name="type">The source object's data type</param>
        /// <returns>True if we can convert, otherwise false</returns>
        public override bool CanConvertFrom(ITypeDescriptorContext context, Type type)
        {
            // We can't convert another data type into a float because we don't
            // know the value that the source object represents.
            return false;
        }
    }
}
