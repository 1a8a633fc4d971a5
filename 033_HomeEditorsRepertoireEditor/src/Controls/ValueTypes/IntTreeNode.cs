/*
 * Tree-model node carrying one integer; its Value property is what the selection list's numeric
 * column binds to and edits.
 */
using Aga.Controls.Tree;

using Belravel.Atf.Dom;

namespace Home.Editors.RepertoireEditor.Controls.ValueTypes
{
    public class IntTreeNode : Node
    {
        private int m_value;

        public IntTreeNode(int value) 
        {
            m_value = value;
        }

        public int Value
        {
            get { return m_value; }
            set { m_value = value; }
        }
    }
}
