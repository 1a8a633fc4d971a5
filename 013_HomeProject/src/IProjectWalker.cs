/*
 * Looks up nodes in a project tree by their runtime type.
 */
namespace Home.Project
{
	public interface IProjectWalker
	{
		Node[] GetNodesOfType<T>(Node parentNode);
		Node[] GetNodesOfTypes<T, K>(Node parentNode);
	}
}
