/*
 * Compares one typed value with another and converts that comparison to and from XML. Export
 * writes the operator attribute, a compare_value element filled in by the first value, and a
 * compare_to element holding the second. Import reads them back in the same order, creating each
 * value through the config from the type attribute on its element.
 */
using System.Xml;
using Home.Editors.RepertoireEditor.Runtime.Helpers;

namespace Home.Editors.RepertoireEditor.Runtime
{
    /// <summary>
    /// Compares a value against a value
    /// </summary>
    public class CompareValue : Comparison
    {
        #region Member Data
        private RepertoireValue m_value;
        private CompareTo m_compareTo;
        private ComparisonType m_comparisonType;
        #endregion //Member Data

        public CompareValue()
            : base("compare_value")
        {
            m_value = null;
            m_compareTo = null;
            m_comparisonType = null;
        }

        public RepertoireValue Value
        {
            get { return m_value; }
            set { m_value = value; }
        }

        public CompareTo CompareTo
        {
            get { return m_compareTo; }
            set { m_compareTo = value; }
        }

        public ComparisonType ComparisonType
        {
            get { return m_comparisonType; }
            set { m_comparisonType = value; }
        }

        #region Import / Export
        public override void Export(XmlDocument document, XmlNode parent)
        {
            if (m_comparisonType == null)
            {
                throw new System.Exception("Failed to export compare value, ComparisonType is null");
            }
            m_comparisonType.Export(document, parent);

            if (m_value == null)
            {
                throw new System.Exception("Failed to export compare value, value is null");
            }
            // The element is named from m_name, which is "compare_value", the same name Import
            // searches for. The type attribute that Import requires on it has to come from
            // m_value.Export.
            XmlNode valueNode = XmlHelper.CreateAndAddChildElement(document, parent, m_name);
            m_value.Export(document, valueNode);

            if (m_compareTo == null)
            {
                throw new System.Exception("Failed to export compare value, Compare To is null");
            }
            m_compareTo.Export(document, parent);
        }

        public override void Import(System.Xml.XmlNode node, RepertoireConfig config)
        {
            m_comparisonType = ComparisonType.Import(node);

            // Get value node
            XmlNode valueNode = XmlHelper.GetChildNode(node, "compare_value");
            if (valueNode == null)
            {
                throw new System.Exception("Failed to load compare value, compare value node expected");
            }

            // Get type
            XmlAttribute typeAttribute = valueNode.Attributes["type"];
            if (typeAttribute == null)
            {
                throw new System.Exception("Failed to load compare value, type attribute expected");
            }

            // A missing type attribute throws before any value is created. The created value then
            // reads its content from the compare_value element itself.
            m_value = config.ValueTypes.CreateValueTypeInstance(typeAttribute.Value);
            m_value.Import(valueNode);

            // Unlike CompareRegister, no check is made that the two values can be compared with
            // each other.
            m_compareTo = new CompareTo();
            m_compareTo.Import(node, config);
        }
        #endregion //Import / Export
    }
}
