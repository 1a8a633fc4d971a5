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

        /// <summary>
        /// The emote's target object and the focus script it starts. Neither is written to the
        /// EMOTES file, whose EMOTE elements carry exactly a name and a resource.
        /// </summary>
        public Emote(string name, string resource, string objectID, FocusAppScriptType scriptType)
            : this(name, resource)
        {
            m_objectID = objectID;
            m_scriptType = scriptType;
        }

        public string ObjectID
        {
            get { return m_objectID; }
            set { m_objectID = value; }
        }

        public FocusAppScriptType ScriptType
        {
            get { return m_scriptType; }
            set { m_scriptType = value; }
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
        protected string m_objectID;
        protected FocusAppScriptType m_scriptType = FocusAppScriptType.NONE;
    }
}
