using System.ComponentModel;
using System.Globalization;

namespace Home.Editors.RepertoireEditor.Runtime.Helpers
{
    /// <summary>
    /// Converts the invariant text of a value into T through its TypeConverter.
    /// </summary>
    public static class TypeConverterHelper
    {
        public static T ConvertFromstring<T>(string text)
        {
            TypeConverter converter = TypeDescriptor.GetConverter(typeof(T));
            return (T)converter.ConvertFromString(null, CultureInfo.InvariantCulture, text);
        }
    }
}
