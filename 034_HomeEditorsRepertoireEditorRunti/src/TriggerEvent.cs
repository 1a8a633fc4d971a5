/*
 * Output item that fires an event from the config with a typed value, stored as a name child and a
 * data child. Import resolves the event by name, builds the value from the data node's type
 * attribute, and then requires the event to accept that value type. Export writes the same two
 * children and repeats the type check, so a mismatched pair throws on both load and save.
 */
using System.Xml;
using Home.Editors.RepertoireEditor.Runtime.Helpers;
namespace Home.Editors.RepertoireEditor.Runtime {
    public class TriggerEvent : OutputItem {
        private Event m_event;
        private RepertoireValue m_value;
        public TriggerEvent() : base("trigger_event") {
            m_event = null;
            m_value = null;
        }
        public Event Event { 
            get { return m_event;}
            set { m_event = value;}
        }
        public RepertoireValue Value {
            get { return m_value; }
            set { m_value = value; }
        }
        /// <summary>
        /// If the config knows no event by this name, import throws.
        /// </summary>
        public override void Import(XmlNode node, RepertoireConfig config) {
            XmlNode eventName = XmlHelper.GetChildNode( node, "name" );
            if( eventName == null ) {
                throw new System.Exception("Failed to import TriggerEvent, expected name node" );
            }
            m_event = config.Events.CreateEventInstance( eventName.InnerText );
            if( m_event == null ) {
                throw new System.Exception("Failed to import TriggerEvent, unknown event name" );
            }
            XmlNode dataNode = XmlHelper.GetChildNode( node, "data" );
            if( dataNode == null ) {
                throw new System.Exception("Failed to import TriggerEvent, expected data node" );
            }
            XmlAttribute typeAttr = dataNode.Attributes[ "type" ];
            if( typeAttr == null ) {
                throw new System.Exception("Failed to import TriggerEvent, expected type attribute on data node" );
            }
            // The value is created and filled before the check, because the check needs its
            // runtime type.
            m_value = config.ValueTypes.CreateValueTypeInstance( typeAttr.Value );
            m_value.Import( dataNode );
            // CanAssignFrom wants the exact type, so a value built from a different type name
            // fails here, even if its class is a subclass of the event's type.
            if( !m_event.CanAssignFrom( m_value ) ) {
                throw new System.Exception("Failed to import TriggerEvent, event value mismatch");
            }
        }
        public override void Export(XmlDocument document, XmlNode parent) {
            XmlNode triggerNode = XmlHelper.CreateAndAddChildElement( document, parent, m_name );
            if( m_event == null ) {
                throw new System.Exception("Failed to export TriggerEvent, Event is null");
            }
            XmlNode eventNameNode = XmlHelper.CreateAndAddChildElement( document, triggerNode, "name" );
            // Only the event name is written, so Import can rebuild the event only if the config
            // still knows that name.
            eventNameNode.InnerText = m_event.Name;
            if (m_value == null) {
                throw new System.Exception("Failed to export TriggerEvent, Value is null");
            }
            XmlNode dataNode = XmlHelper.CreateAndAddChildElement( document, triggerNode, "data" );
            m_value.Export( document, dataNode );
            if (!m_event.CanAssignFrom( m_value )) {
                throw new System.Exception("Failed to export TriggerEvent, event value mismatch");
            }
        }
    }
}
