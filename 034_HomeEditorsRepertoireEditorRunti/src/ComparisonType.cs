/*
 * Holds the operator of a comparison and maps it to an optional lowercase comparison attribute,
 * with Equal used when the attribute is absent.
 */
using System.Xml;

namespace Home.Editors.RepertoireEditor.Runtime
{
    public class ComparisonType
    {
        public enum EqualityOperator
        {
            Equal = 0,
            Not_Equal,
            Less_Than,
            Less_Than_Or_Equal_To,
            Greater_Than,
            Greater_Than_Or_Equal_To
        }

        private EqualityOperator m_equalityOperator;
        public ComparisonType()
        {
            m_equalityOperator = EqualityOperator.Equal;
        }

        public EqualityOperator Operator
        {
            get { return m_equalityOperator; }
            set { m_equalityOperator = value; }
        }

        /// <summary>
        /// Parsing ignores case, so both "less_than" and "LESS_THAN" give Less_Than. Enum.Parse
        /// also accepts a number, so "2" gives Less_Than too. Any parse failure becomes an
        /// exception naming the text.
        /// </summary>
        public static ComparisonType FromString(string value)
        {
            ComparisonType type = new ComparisonType();

            try
            {
                type.Operator = (EqualityOperator)System.Enum.Parse(typeof(EqualityOperator), value, true);
            }
            catch (System.Exception)
            {
                throw new System.Exception("Failed to parse comparison type " + value);
            }

            return type;
        }

        public void Export(XmlDocument document, XmlNode parent)
        {
            // optional comparison attribute
            if (m_equalityOperator != EqualityOperator.Equal)
            {
                Helpers.XmlHelper.AddAttribute(document, parent, "comparison", m_equalityOperator.ToString().ToLower());
            }
        }

        public static ComparisonType Import(XmlNode node)
        {
            ComparisonType type = new ComparisonType();

            // Check if it has a comparison, if it doesn't, it's equals
            XmlAttribute comparisonAttribute = node.Attributes["comparison"];
            if (comparisonAttribute != null)
            {
                type = ComparisonType.FromString(comparisonAttribute.Value);
            }

            return type;
        }
    }
}
