/*
 * Defines the base for output items: each one carries the element name it writes under and reads
 * and writes its own XML. ClearRegister is the simplest case, a single name child naming a
 * register that the config's register list resolves on import.
 */
using System.Xml;
using Home.Editors.RepertoireEditor.Runtime.Helpers;
namespace Home.Editors.RepertoireEditor.Runtime {
    public abstract class OutputItem {
        protected string m_name;
        public abstract void Import( XmlNode node, RepertoireConfig config );
        public abstract void Export( XmlDocument document, XmlNode parent );
        /// <summary>
        /// Subclasses pass a fixed name that must match their key in RegisteredOutputItems;
        /// otherwise an exported item could not be imported again.
        /// </summary>
        public OutputItem(string name) {
            m_name = name;
        }
        public string Name {
            get { return m_name; }
            set { m_name = value; }
        }
    }
    public class ClearRegister : OutputItem {
        private Register m_register;
        public ClearRegister() : base("clear_register") {
            m_register = null;
        }
        public Register Register {
            get { return m_register; }
            set { m_register = value; }
        }
        public override void Import(XmlNode node, RepertoireConfig config) {
            XmlNode regName = XmlHelper.GetChildNode( node, "name" );
            if( regName == null ) {
                throw new System.Exception("Failed to import Clear Register, expected name node");
            }
            // The register is resolved by name through the config, so loading depends on the
            // config passed in.
            m_register = config.Registers.CreateRegisterInstance( regName.InnerText );
        }
        public override void Export(XmlDocument document, XmlNode parent) {
            XmlNode node = XmlHelper.CreateAndAddChildElement( document, parent, m_name);
            if(m_register == null ) {
                throw new System.Exception("Failed to export Clear Register, register is null");
            }
            XmlNode name = XmlHelper.CreateAndAddChildElement( document ,node,"name" );
            name.InnerText = m_register.Name;
        }
    }
}
