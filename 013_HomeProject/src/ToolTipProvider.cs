using Aga.Controls.Tree;

namespace Home.Project
{
	/// <summary>
	/// Provides tool tips for nodes in the project
	/// </summary>
	public class ToolTipProvider : IToolTipProvider
	{
		/// <summary>
		/// Assumes that every tree node's Tag holds a model Node, and the result is null if it does
		/// not.
		/// </summary>
		public string GetToolTip(TreeNodeAdv node)
		{
			Node modelNode = (node.Tag as Node);
			return modelNode.ToolTipText;
		}
	}
}
