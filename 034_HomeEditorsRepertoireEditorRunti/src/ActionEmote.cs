/*
 * Holds an emote whose resource is an action name and converts it to and from an EMOTE element
 * whose second attribute is named action. Group picks this type by that attribute name.
 */
using Home.Editors.RepertoireEditor.Runtime.Helpers;
using System.Xml;
namespace Home.Editors.RepertoireEditor.Runtime {
    public class ActionEmote : Emote {
        public ActionEmote(string name, string resource) : base(name, resource) { }
        public ActionEmote(string name, string resource, string objectID, FocusAppScriptType scriptType) : base(name, resource, objectID, scriptType) { }
        public static ActionEmote Import(XmlNode node) {
            ActionEmote emote = null;
            // Attributes are read by position, not by name: the first is the name and the second
            // the action. Any other node name or attribute count returns null.
            if( node.Name == "EMOTE" && node.Attributes.Count == 2 ) {
                string name = node.Attributes[0].Value;
                string action = node.Attributes[1].Value;
                emote = new ActionEmote( name, action );
            }
            return emote;
        }
        public override void Export(XmlDocument document, XmlNode parent) {
            XmlNode node = XmlHelper.CreateAndAddChildElement( document, parent, "EMOTE" );
            XmlHelper.AddAttribute( document, node, "name", m_name );
            XmlHelper.AddAttribute( document, node, "action", m_resource );
        }
    }
}
