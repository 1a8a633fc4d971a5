/*
 * Output item set_next_behaviour, holding one typed value in a data child. Import requires the
 * data node and its type attribute, lets the config's value types create a value of that type, and
 * then has the value read the node. Export writes the data node and lets the value fill it.
 */
using System.Xml;
using Home.Editors.RepertoireEditor.Runtime.Helpers;
namespace Home.Editors.RepertoireEditor.Runtime {
    public class SetNextBehaviour : OutputItem {
        private RepertoireValue m_value;
        public SetNextBehaviour() : base( "set_next_behaviour") {
            m_value = null;
        }
        public RepertoireValue Value {
            get { return m_value;}
            set { m_value = value;}
        }
        public override void Import(XmlNode node, RepertoireConfig config) {
            XmlNode valueNode = XmlHelper.GetChildNode( node, "data" );

            if( valueNode == null ) {
                throw new System.Exception("Failed to import SetNextBehaviour, expected data node");
            }
            XmlAttribute valueAttrName = valueNode.Attributes[ "type" ];
            if( valueAttrName == null ) {
                throw new System.Exception("Failed to import SetNextBehaviour, expected type attribute on data node");
            }
            // The type attribute alone selects the value class, so the config must know that type
            // name or loading fails.
            m_value = config.ValueTypes.CreateValueTypeInstance( valueAttrName.Value );
            m_value.Import( valueNode );
        }
        public override void Export(XmlDocument document, XmlNode parent) {
            XmlNode node = XmlHelper.CreateAndAddChildElement( document, parent, m_name );
            if( m_value == null ) {
                throw new System.Exception("Failed to export SetNextBehaviour, missing name value");
            }
            XmlNode valueNode = XmlHelper.CreateAndAddChildElement( document, node, "data" );
            m_value.Export( document, valueNode );
        }
    }
}
