/*
 * Compares a named register against a typed value and converts that comparison to and from XML.
 * Import reads the operator attribute and finds the compare_register child. It asks the config's
 * registry to build a Register for the name in that child's text, then reads the compare_to value
 * and rejects the pair if the register cannot be compared with that value. Export writes the
 * operator attribute, the register name as the text of a compare_register element, and the
 * compare_to element, checking each field is set before writing it.
 */
using System.Xml;
using Home.Editors.RepertoireEditor.Runtime.Helpers;

namespace Home.Editors.RepertoireEditor.Runtime
{
    /// <summary>
    /// Compares a register against a value
    /// </summary>
    public class CompareRegister : Comparison
    {
        #region Member Data
        private Register m_register;
        private CompareTo m_compareTo;
        private ComparisonType m_comparisonType;
        #endregion //Member Data

        public CompareRegister() 
            : base("compare_register")
        {
            m_register = null;
            m_compareTo = null;
            m_comparisonType = null;
        }

        public Register Register
        {
            get {return m_register;}
            set {m_register = value;}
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
                throw new System.Exception("Failed to export compare register, ComparisonType is null");
            }
            m_comparisonType.Export(document, parent);

            // Add register name
            XmlNode childNode = XmlHelper.CreateAndAddChildElement(document, parent, m_name);

            if (m_register == null)
            {
                throw new System.Exception("Failed to export compare register, Register is null");
            }
            // Only the register's name is stored. On import the register is rebuilt from the
            // config by this name, so a name missing from the config's registers fails to load.
            childNode.InnerText = m_register.Name;

            if (m_compareTo == null)
            {
                throw new System.Exception("Failed to export compare register, Compare To is null");
            }
            m_compareTo.Export(document, parent);
        }

        public override void Import(System.Xml.XmlNode node, RepertoireConfig config)
        {
            m_comparisonType = ComparisonType.Import(node);
            
            // Find and validate the register name
            XmlNode registerNode = XmlHelper.GetChildNode(node, m_name);
            if (registerNode == null)
            {
                throw new System.Exception("Failed to parse compare register, 'compare_register' node expected");
            }

            // An empty element such as <compare_register/> gives an empty string and is rejected
            // here, before any registry lookup.
            string registerName = registerNode.InnerText;
            if (string.IsNullOrEmpty(registerName))
            {
                throw new System.Exception("Failed to parse compare register, compare_register name expected");
            }

            m_register = config.Registers.CreateRegisterInstance(registerName);
            if (m_register == null)
            {
                throw new System.Exception("Failed to parse compare register, Unhandled register name: " + registerName);
            }

            m_compareTo = new CompareTo();
            m_compareTo.Import(node, config);

            // This runs after both parts are built, so a type mismatch is reported only once the
            // value has been fully read from compare_to.
            if (!m_register.CanCompare(m_compareTo.Value))
            {
                throw new System.Exception("Failed to parse compare register, unable to compare :" + m_compareTo.Value.Name + " and " + m_register.Type.Name);
            }
        }
        #endregion //Import / Export
    }
}
