/*
 * A tree model row holding one bool, read and written through Value by the boolean list editor.
 */
namespace Home.Editors.RepertoireEditor.Controls.ValueTypes
{
    using Aga.Controls.Tree;
    public class BooleanTreeNode : Node
    {
        #region Class Data

        private bool m_value;

        #endregion

        public BooleanTreeNode(bool value)
        {
            m_value = value;
        }

        public bool Value
        {
            get { return m_value; }
            set { m_value = value; }
        }
    }
}
