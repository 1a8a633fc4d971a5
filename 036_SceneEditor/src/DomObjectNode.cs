using Pridaren.Dom;

namespace SceneEditor
{
    /// <summary>
    /// Show one DomObject as one node with text only
    /// </summary>
    public class DomObjectNode : Aga.Controls.Tree.Node
    {
        /// <summary>
        /// text is only the label. DomObject returns the wrapped object as given.
        /// </summary>
        public DomObjectNode(IDomObjectInterface domObject, string text) : base(text)
        {
            m_domObject = domObject;
        }

        public IDomObjectInterface DomObject
        {
            get { return m_domObject; }
        }

        IDomObjectInterface m_domObject;
    }
}
