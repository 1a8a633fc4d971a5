using System;
using System.Reflection;

namespace Home.Core.Attributes
{
    /// <summary>
    /// A string attached to an enum member.
    /// </summary>
    [AttributeUsage(AttributeTargets.Field)]
    public class StringValueAttribute : Attribute
    {
        private string m_value;

        public StringValueAttribute(string value)
        {
            m_value = value;
        }

        public string StringValue { get { return m_value; } }

        /// <summary>
        /// The string attached to the member, or null when it has none.
        /// </summary>
        public static string GetStringValue(Enum value)
        {
            FieldInfo field = value.GetType().GetField(value.ToString());
            if (field == null)
            {
                return null;
            }
            StringValueAttribute[] attrs = (StringValueAttribute[])field.GetCustomAttributes(typeof(StringValueAttribute), false);
            return attrs.Length > 0 ? attrs[0].m_value : null;
        }
    }

    public static class StringValueExtensions
    {
        public static string GetStringValue(this Enum value)
        {
            return StringValueAttribute.GetStringValue(value);
        }
    }
}
