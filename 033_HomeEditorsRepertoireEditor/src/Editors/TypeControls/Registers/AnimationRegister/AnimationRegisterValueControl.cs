/*
 * Restricts in-place text editing in the register tree to string registers: a StringRegisterNode
 * gets the normal text box, and any other node gets an empty Panel.
 */
using System.Windows.Forms;

using Aga.Controls.Tree;
using Aga.Controls.Tree.NodeControls;

namespace Home.Editors.RepertoireEditor.Editors.TypeControls.Registers.AnimationRegister
{
    public class AnimationRegisterValueControl : NodeTextBox
    {
        protected override Control CreateEditor(TreeNodeAdv node)
        {
            if (node.Tag is StringRegisterNode)
            {
                return base.CreateEditor(node);
            }
            else
            {
                return new Panel();
            }
        }
    }
}
