/*
 * Wraps the value a comparison is checked against and stores it as a compare_to child element,
 * whose type attribute picks the value class from the config.
 */
using System.Xml;
using Home.Editors.RepertoireEditor.Runtime.Helpers;

namespace Home.Editors.RepertoireEditor.Runtime
{
    public class CompareTo
    {
        #region Member Data
        private RepertoireValue m_value;
        #endregion //Member Data

        public CompareTo()
        {
            m_value = null;
        }
        
        public RepertoireValue Value
        {
            get { return m_value; }
            set { m_value = value; }
        }

        #region Import / Export
        public void Export(XmlDocument document, XmlNode parent)
        {
            // The compare_to element is added to parent before the null check, so a missing value
            // throws with the empty element already in place.
            XmlNode childNode = XmlHelper.CreateAndAddChildElement(document, parent, "compare_to");
            if (m_value == null)
            {
                throw new System.Exception("Failed to export compare to, value is null");
            }
            m_value.Export(document, childNode);
        }

        public void Import(XmlNode node, RepertoireConfig config)
        {
            XmlNode childNode = XmlHelper.GetChildNode(node, "compare_to");
            if (childNode == null)
            {
                throw new System.Exception("Failed to parse, compare_to node expected");
            }

            // Get type
            XmlAttribute typeAttribute = childNode.Attributes["type"];
            if (typeAttribute == null)
            {
                throw new System.Exception("Failed to parse, compare_to type expected");
            }

            // The value object is created from the type name and then reads its own content from
            // the compare_to element. Import requires the type attribute there, so the value's
            // Export must write it for a saved file to load again.
            m_value = config.ValueTypes.CreateValueTypeInstance(typeAttribute.Value);
            m_value.Import(childNode);

            if (m_value == null)
            {
                throw new System.Exception("Failed to parse, unhandled value type: " + typeAttribute.Value);
            }
        }
        #endregion //Import / Export
    }
}
