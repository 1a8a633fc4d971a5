/*
 * Holds a named group of emotes and converts it to and from a GROUP element with a name attribute
 * and EMOTE children. Import picks the emote subclass from the name of each EMOTE's second
 * attribute. Export lets each emote write itself under the group node.
 */
using System.Collections.Generic;
using System.Xml;
using Home.Editors.RepertoireEditor.Runtime.Helpers;
namespace Home.Editors.RepertoireEditor.Runtime {
    public class Group {
        private string m_name;
        private List<Emote> m_emotes;
        public Group(string name) {
            m_name = name;
            m_emotes = new List<Emote>();
        }
        public string Name {
            get { return m_name;}
            set { m_name = value;}
        }
        public List<Emote> Emotes {
            get { return m_emotes;}
            set { m_emotes = value;}
        }
        public static Group Import( XmlNode node ) {
            // A GROUP without a name attribute throws before any emote is read.
            XmlAttribute nameAttr = node.Attributes[ "name" ];
            if( nameAttr == null ) {
                throw new System.Exception("Failed to import emote group, name attribute expected");
            }
            Group group = new Group( nameAttr.Value );
            List<XmlNode> emoteNodes = XmlHelper.GetChildNodes( node, "EMOTE" );
            foreach( XmlNode emoteNode in emoteNodes ) {
                // Each EMOTE must carry exactly two attributes, the name first and the resource
                // second; any other count throws.
                if( emoteNode.Attributes.Count != 2 ) {
                    throw new System.Exception("Failed to import emote, resource attribute expected");
                }
                // Only the attribute name matters here: for example <EMOTE name="wave"
                // action="wave_01"/> becomes an ActionEmote. A second attribute named anything
                // other than action, behaviour or mood adds nothing to the group.
                string resourceName = emoteNode.Attributes[ 1 ].Name;
                if (resourceName == "action") {
                    group.Emotes.Add( ActionEmote.Import( emoteNode ) );
                }
                if (resourceName == "behaviour") {
                    group.Emotes.Add( BehaviourEmote.Import( emoteNode ) );
                }
                if ( resourceName == "mood" ) {
                    group.Emotes.Add( MoodEmote.Import( emoteNode ) );
                }
            }
            return group;
        }
        public void Export( XmlDocument document, XmlNode parent ) {
            XmlNode groupNode = XmlHelper.CreateAndAddChildElement( document, parent, "GROUP" );
            XmlHelper.AddAttribute( document, groupNode, "name", m_name );
            foreach( Emote emote in m_emotes ) {
                emote.Export( document, groupNode );
            }
        }
    }
}
