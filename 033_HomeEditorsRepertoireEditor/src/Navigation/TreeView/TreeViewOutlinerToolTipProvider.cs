using Aga.Controls.Tree;
namespace Home.Editors.RepertoireEditor.Navigation.TreeView
{
    /// <summary>
    /// Provides tool tips for each node in the report outline
    /// </summary>
    class TreeViewOutlinerToolTipProvider : IToolTipProvider
    {
        /// <summary>
        /// Gets the tool tip text for this node
        /// </summary>
        /// <param name="node">The tree node to get tool tip text for</param>
        /// <returns>The tooltip text for this node</returns>
        public string GetToolTip(TreeNodeAdv node)
        {
            // Only nodes whose Tag is a TreeViewOutlinerNode have a tooltip. Every other node gets
            // an empty string, which shows no tooltip.
            if (node.Tag is Home.Editors.RepertoireEditor.Navigation.TreeView.TreeViewOutlinerNode)
            {
                return (node.Tag as Home.Editors.RepertoireEditor.Navigation.TreeView.TreeViewOutlinerNode).ToolTip;
            }
            return string.Empty;
        }
    }
}
