using System.Xml;

namespace Home.Editors.RepertoireEditor.Runtime
{
    /// <summary>
    /// Base of the comparisons a condition holds. Each subclass reads and writes its own parts into
    /// the condition element it is given; its name is the identifier element it writes.
    /// </summary>
    public abstract class Comparison
    {
        protected string m_name;

        public Comparison(string name)
        {
            m_name = name;
        }

        public string Name
        {
            get { return m_name; }
            set { m_name = value; }
        }

        public abstract void Import(XmlNode node, RepertoireConfig config);
        public abstract void Export(XmlDocument document, XmlNode parent);
    }
}
