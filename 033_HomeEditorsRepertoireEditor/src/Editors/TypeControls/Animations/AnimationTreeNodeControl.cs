using Aga.Controls.Tree;
using Aga.Controls.Tree.NodeControls;

namespace Home.Editors.RepertoireEditor.Editors.TypeControls.Animations
{
    /// <summary>
    /// Subclasses NodeTextBox to override the CanEdit function so you can't edit
    /// the filepath. This makes sure that the filepath is still relative.
    /// </summary>
    class AnimationTreeNodeControl : NodeTextBox
    {
        #region Public Interface

        // Empty constructor so I can instantiate the class
        //
        public AnimationTreeNodeControl()
        {
        }

        // Overrides the CanEdit function so the tree don't allow the text
        // to be edited
        //
        protected override bool CanEdit(TreeNodeAdv node)
        {
            // Always false, so neither column can be edited even though the designer sets
            // EditEnabled to true.
            return false;
        }
        #endregion
    }
}
