/*
 * Represents a named CONTEXT element holding emote groups. Import reads each GROUP child in
 * document order; Export writes the name and the groups back under a new CONTEXT element.
 */
using System.Collections.Generic;
using System.Xml;

namespace Home.Editors.RepertoireEditor.Runtime
{
    public class Context
    {
        private string m_name;
        private List<Group> m_groups;

        public Context(string name)
        {
            m_name = name;
            m_groups = new List<Group>();
        }

        public string Name
        {
            get { return m_name; }
            set { m_name = value; }
        }

        public List<Group> Groups
        {
            get { return m_groups; }
            set { m_groups = value; }
        }

        public static Context Import( XmlNode node )
        {
            // Any element not named exactly CONTEXT yields null rather than an exception, so
            // callers must check the result. A CONTEXT without a name attribute throws.
            Context context = null;

            if ( node.Name == "CONTEXT" )
            {
                XmlAttribute nameAttribute = node.Attributes["name"];
                if (nameAttribute == null)
                {
                    throw new System.Exception("Failed to import emote context, name attribute expected");
                }
                
                context = new Context(nameAttribute.Value);

                // Find valid child nodes and add them as groups
                List<XmlNode> groupNodes = Helpers.XmlHelper.GetChildNodes(node, "GROUP");
                foreach(XmlNode groupNode in groupNodes)
                {
                    context.Groups.Add(Group.Import(groupNode));
                }
            }

            return context;
        }

        public void Export(XmlDocument document, XmlNode parent)
        {
            // Add context node
            XmlNode node = Helpers.XmlHelper.CreateAndAddChildElement(document, parent, "CONTEXT");

            // Add context name
            Helpers.XmlHelper.AddAttribute(document, node, "name", m_name);
            
            // Groups are written in list order, which after Import matches the order of the GROUP
            // elements in the source.
            foreach(Group group in m_groups)
            {
                group.Export(document, node);
            }
        }

    }
}
