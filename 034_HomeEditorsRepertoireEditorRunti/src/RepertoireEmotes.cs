/*
 * Reads the config's emotes section into a map from each context name to the group names reserved
 * for that context.
 */
using System.Collections.Generic;
using System.Xml;
using Home.Editors.RepertoireEditor.Runtime.Helpers;

namespace Home.Editors.RepertoireEditor.Runtime
{
    /// <summary>
    /// The emote settings of the config: per context, the group names reserved for it.
    /// &lt;emotes&gt;&lt;context name=".."&gt;&lt;group name=".."/&gt;&lt;/context&gt;&lt;/emotes&gt;
    /// </summary>
    public class RepertoireEmotes
    {
        private Dictionary<string, List<string>> m_reservedContextGroupNames = new Dictionary<string, List<string>>();

        public Dictionary<string, List<string>> ReservedContextGroupNames { get { return m_reservedContextGroupNames; } }

        public void Import(XmlNode node)
        {
            // Takes the parent of emotes; with no emotes child, the map is left as it was.
            XmlNode emotesNode = XmlHelper.GetChildNode(node, "emotes");
            if (emotesNode == null)
            {
                return;
            }
            foreach (XmlNode contextNode in XmlHelper.GetChildNodes(emotesNode, "context"))
            {
                List<string> groups = new List<string>();
                foreach (XmlNode groupNode in XmlHelper.GetChildNodes(contextNode, "group"))
                {
                    groups.Add(groupNode.Attributes["name"].Value);
                }
                // Keyed by context name, so a repeated context replaces the earlier list. Import
                // never clears the map, so a second call adds to what is there.
                m_reservedContextGroupNames[contextNode.Attributes["name"].Value] = groups;
            }
        }
    }
}
