/*
 * Output item that assigns a typed value to a named register, written as a name child and a data
 * child. Import resolves the register by name through the config and builds the value from the
 * data node's type attribute. Export writes both back and then checks the pair with
 * Register.CanCompare.
 */
using System.Xml;
using Home.Editors.RepertoireEditor.Runtime.Helpers;
namespace Home.Editors.RepertoireEditor.Runtime {
    public class SetRegister : OutputItem {
        private Register m_register;
        private RepertoireValue m_value;
        public SetRegister() : base("set_register") {
            m_register = null;
            m_value = null;
        }
        public Register Register {
            get { return m_register; }
            set { m_register = value; }
        }
        public RepertoireValue Value {
            get { return m_value; }
            set { m_value = value; }
        }
        public override void Export(XmlDocument document, XmlNode parent) {
            XmlNode setRegisterNode = XmlHelper.CreateAndAddChildElement( document, parent, m_name );
            if( m_register == null ) {
                throw new System.Exception("Failed to export SetRegister, Register is null");
            }
            XmlNode nameNode = XmlHelper.CreateAndAddChildElement( document, setRegisterNode, "name" );
            // Only the register's name is written, so Import must find the same name in the config
            // to rebuild it.
            nameNode.InnerText = m_register.Name;
            XmlNode valueNode = XmlHelper.CreateAndAddChildElement( document, setRegisterNode, "data" );
            if( m_value == null ) {
                throw new System.Exception("Failed to export SetRegister, Value is null");
            }
            m_value.Export( document, valueNode );
            // The value's runtime type must equal the register's type exactly. A mismatched pair
            // can be loaded, because Import does not check it, but it throws here.
            if( !m_register.CanCompare( m_value ) ) {
                throw new System.Exception("Failed to export SetRegister, Register, Value mismatch");
            }
        }
        public override void Import(XmlNode node, RepertoireConfig config) {
            XmlNode regName = XmlHelper.GetChildNode( node, "name" );
            if( regName == null ) {
                throw new System.Exception("Failed to import SetRegister, name node expected" );
            }
            m_register = config.Registers.CreateRegisterInstance( regName.InnerText );
            XmlNode valueNode = XmlHelper.GetChildNode( node, "data" );
            if( valueNode == null ) {
                throw new System.Exception("Failed to import SetRegister, data node expected");
            }
            XmlAttribute valueAttrName = valueNode.Attributes[ "type" ];
            if( valueAttrName == null ) {
                throw new System.Exception("Failed to import SetRegister, type attribute expected on data node");
            }
            // The type attribute picks the value class from the config, and the value then reads
            // its own contents from the same data node.
            m_value = config.ValueTypes.CreateValueTypeInstance( valueAttrName.Value );
            m_value.Import( valueNode );
        }
    }
}
