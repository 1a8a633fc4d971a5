/*
 * Reads and writes one EMOTE element that pairs an emote name with a behaviour resource, so an
 * emote can go out to XML and be read back.
 */
using System.Xml;
namespace Home.Editors.RepertoireEditor.Runtime
{
    public class BehaviourEmote : Emote
    {
        public BehaviourEmote(string name, string resource)
            : base(name, resource)
        { }

        public BehaviourEmote(string name, string resource, string objectID, FocusAppScriptType scriptType)
            : base(name, resource, objectID, scriptType)
        { }

        public static BehaviourEmote Import(XmlNode node)
        {
            BehaviourEmote result = null;

            // Attributes are read by position, not by name. The first is taken as the name and the
            // second as the behaviour, which matches the order Export writes them. Any other
            // element name or attribute count returns null.
            if (node.Name == "EMOTE" && node.Attributes.Count == 2)
            {
                string name = node.Attributes[0].Value;
                string behaviour = node.Attributes[1].Value;
                result = new BehaviourEmote(name, behaviour);
            }

            return result;
        }

        public override void Export(XmlDocument document, XmlNode parent)
        {
            XmlNode node = Helpers.XmlHelper.CreateAndAddChildElement(document, parent, "EMOTE");
            Helpers.XmlHelper.AddAttribute(document, node, "name", m_name);
            Helpers.XmlHelper.AddAttribute(document, node, "behaviour", m_resource);
        }
    }
}
