/*
 * Output item spawn_action, holding one typed value in a data child. Import needs the data node
 * and its type attribute, creates the value through the config's value types and lets it read the
 * node. Export writes a data node and has the value fill it, so the two mirror each other.
 */
using System.Xml;
using Home.Editors.RepertoireEditor.Runtime.Helpers;
namespace Home.Editors.RepertoireEditor.Runtime {
    public class SpawnAction : OutputItem {
        private RepertoireValue m_value;
        public SpawnAction() : base("spawn_action") {
            m_value = null;
        }
        public RepertoireValue Value {
            get { return m_value; }
            set { m_value = value; }
        }
        public override void Import(XmlNode node, RepertoireConfig config) {
            XmlNode dataNode = XmlHelper.GetChildNode( node, "data" );
            if (dataNode == null) {
                throw new System.Exception( "Failed to import SpawnAction, expected data node" );
            }
            XmlAttribute typeAttr = dataNode.Attributes["type"];
            if( typeAttr == null ) {
                throw new System.Exception( "Failed to import SpawnAction, expected type attribute on data node" );
            }
            m_value = config.ValueTypes.CreateValueTypeInstance( typeAttr.Value );
            m_value.Import( dataNode );
        }

        public override void Export(XmlDocument document, XmlNode parent) {
            XmlNode actionNode = XmlHelper.CreateAndAddChildElement( document, parent, m_name );
            // A missing value throws rather than writing an empty data node.
            if( m_value == null ) {
                throw new System.Exception("Failed to export SpawnAction, value is null");
            }
            XmlNode dataNode = XmlHelper.CreateAndAddChildElement( document, actionNode, "data" );
            m_value.Export( document, dataNode );
        }
    }
}
