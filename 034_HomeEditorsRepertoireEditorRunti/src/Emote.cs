using System.Xml;

namespace Home.Editors.RepertoireEditor.Runtime
{
    /// <summary>
    /// Base for emotes: a name plus a resource string that each subclass writes out in its own way.
    /// </summary>
    public abstract class Emote
    {
        public Emote(string name, string resource) 
        {
            m_name = name;
            m_resource = resource;
        }

        public string Name
        {
            get { return m_name; }
            set { m_name = value; }
        }

        public string Resource
        {
            get { return m_resource; }
            set { m_resource = value; }
        }

        public abstract void Export(XmlDocument document, XmlNode parent);

        protected string m_name;
        protected string m_resource;
    }
}
