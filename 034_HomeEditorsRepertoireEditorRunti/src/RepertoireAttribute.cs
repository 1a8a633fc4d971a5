/*
 * Holds one named value of type bool, int, float or string. Writes it as an attribute element
 * whose type attribute tells Import how to parse the text back.
 */
using System;
using System.Globalization;
using System.Xml;
using Home.Editors.RepertoireEditor.Runtime.Helpers;

namespace Home.Editors.RepertoireEditor.Runtime
{
    /// <summary>
    /// A named attribute of an action or behaviour: bool, int, string or float.
    /// &lt;attribute name=".." type="bool|int|string|float"&gt;value&lt;/attribute&gt;
    /// </summary>
    public class RepertoireAttribute
    {
        private string m_name;
        private object m_value;

        public string Name { get { return m_name; } set { m_name = value; } }
        public object Value { get { return m_value; } set { m_value = value; } }
        /// <summary>
        /// Derived from the stored value, so it is null while Value is null.
        /// </summary>
        public Type Type { get { return m_value == null ? null : m_value.GetType(); } }

        public void Export(XmlDocument document, XmlNode parent)
        {
            XmlNode node = XmlHelper.CreateAndAddChildElement(document, parent, "attribute");
            XmlHelper.AddAttribute(document, node, "name", m_name);
            // Any value that is not bool, int or float, a double for example, is tagged string and
            // so reads back as its text.
            string typeName = "string";
            if (m_value is bool) typeName = "bool";
            if (m_value is int) typeName = "int";
            if (m_value is float) typeName = "float";
            XmlHelper.AddAttribute(document, node, "type", typeName);
            // Invariant text: true becomes True, 1.5f becomes 1.5, and a null value becomes an
            // empty string.
            node.InnerText = Convert.ToString(m_value, CultureInfo.InvariantCulture);
        }

        public static RepertoireAttribute Import(XmlNode node)
        {
            RepertoireAttribute attribute = new RepertoireAttribute();
            attribute.Name = node.Attributes["name"].Value;
            string text = node.InnerText;
            switch (node.Attributes["type"].Value)
            {
                // bool.Parse ignores case, so the True that Export writes reads back; an unknown
                // type name falls through to string.
                case "bool": attribute.Value = bool.Parse(text); break;
                case "int": attribute.Value = int.Parse(text, CultureInfo.InvariantCulture); break;
                case "float": attribute.Value = float.Parse(text, CultureInfo.InvariantCulture); break;
                default: attribute.Value = text; break;
            }
            return attribute;
        }
    }
}
