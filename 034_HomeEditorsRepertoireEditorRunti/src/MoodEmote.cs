/*
 * Holds an emote whose resource is a mood name and converts it to and from an EMOTE element whose
 * second attribute is named mood. Group chooses this type by that attribute name.
 */
using System.Xml;
using Home.Editors.RepertoireEditor.Runtime.Helpers;
namespace Home.Editors.RepertoireEditor.Runtime {
    public class MoodEmote : Emote {
        public MoodEmote(string name, string resource) : base(name, resource) { }
        public MoodEmote(string name, string resource, string objectID, FocusAppScriptType scriptType) : base(name, resource, objectID, scriptType) { }
        public static MoodEmote Import(XmlNode node) {
            MoodEmote emote = null;
            // Attributes are read by position: the first is the name and the second the mood. Any
            // other node name or attribute count returns null.
            if( node.Name == "EMOTE" && node.Attributes.Count == 2 ) {
                string name = node.Attributes[0].Value;
                string mood = node.Attributes[1].Value;
                emote = new MoodEmote( name, mood );
            }
            return emote;
        }
        public override void Export(XmlDocument document, XmlNode parent) {
            XmlNode node = XmlHelper.CreateAndAddChildElement( document, parent, "EMOTE" );
            XmlHelper.AddAttribute( document, node, "name", m_name );
            XmlHelper.AddAttribute( document, node, "mood", m_resource );
        }
    }
}
