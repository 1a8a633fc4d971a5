/*
 * Collects the nodes under a parent by runtime type using the node's depth-first enumerator;
 * GetNodesOfTypes returns every T match followed by every K match, so a node of both types appears
 * twice.
 */
using System.Collections.Generic;

namespace Home.Project
{
	public class ProjectWalker : IProjectWalker
	{
		public Node[] GetNodesOfType<T>(Node parentNode)
		{
			List<Node> nodes = new List<Node>();

			IEnumerator<Node> iterator = parentNode.GetDepthFirstEnumerator();
			while (iterator.MoveNext())
			{
				if (iterator.Current is T)
				{
					nodes.Add(iterator.Current);
				}
			}

			return nodes.ToArray();
		}

		public Node[] GetNodesOfTypes<T, K>(Node parentNode)
		{
			List<Node> nodes = new List<Node>();
			nodes.AddRange(GetNodesOfType<T>(parentNode));
			nodes.AddRange(GetNodesOfType<K>(parentNode));
			return nodes.ToArray();
		}
	}
}
