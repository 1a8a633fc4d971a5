/*
 * Holds a duration value and stores it in a duration element, either as a bare number or as a
 * typed value chosen by a type attribute.
 */
using System.Xml;

namespace Home.Editors.RepertoireEditor.Runtime
{
    public class Duration
    {
        private RepertoireValue m_value;
        private RepertoireConfig m_config;

        public Duration()
            : this(RepertoireConfig.GetInstance())
        {
        }

        public Duration(RepertoireConfig config)
        {
            m_config = config;
            m_value = null;
        }

        public RepertoireValue Value
        {
            get { return m_value; }
            set { m_value = value; }
        }

        public void Export(XmlDocument document, XmlNode parent)
        {
            // Add duration node
            XmlNode node = Helpers.XmlHelper.CreateAndAddChildElement(document, parent, "duration");

            // Add value
            if (m_value.GetType() == typeof(NumberValue))
            {
                NumberValue numberValue = m_value as NumberValue;
                node.InnerText = numberValue.Value.ToString();
            }
            else
            {
                m_value.Export(document, node);
            }
        }

        public static Duration Import(XmlNode node, RepertoireConfig config)
        {
            Duration result = new Duration(config);

            // A type attribute means a typed value, otherwise a plain number
            XmlAttribute typeAttribute = node.Attributes["type"];
            if (typeAttribute != null)
            {
                // With a type attribute, the config creates the value class for that name and the
                // value reads the element itself. The value's Export therefore has to write that
                // attribute for the typed form to read back.
                result.Value = config.ValueTypes.CreateValueTypeInstance(typeAttribute.Value);
                result.Value.Import(node);
            }
            else
            {
                NumberValue numberValue = new NumberValue();
                numberValue.Initialise(node.InnerText);

                result.Value = numberValue;
            }

            return result;
        }
    }
}
