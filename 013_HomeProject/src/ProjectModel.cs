/*
 * Adapts project nodes to the tree library's ITreeModel so a tree view can ask for children and
 * leaf status. Built over a project, the root node is the single top-level item; built over a
 * node, that node's children form the top level. GetPath turns a node into a library path through
 * its parents, and the On methods raise the model events, building that path for inserts and
 * removals.
 */
using System;
using Aga.Controls.Tree;
using System.Collections.Generic;

namespace Home.Project
{
    public class ProjectModel : ITreeModel
    {
		private ICollection<Aga.Controls.Tree.Node> _list;
        private Node _node;

        /// <summary>
        /// This constructor sets only _list and leaves _node null, so GetChildren on an empty path
        /// yields the nodes of _list.
        /// </summary>
        public ProjectModel(Node parent)
        {
            _list = parent.Nodes;
        }

        public ProjectModel(Project project)
        {
            _node = project.Root;
        }

        public TreePath GetPath(Node item)
        {
            // Pushing while climbing and then calling ToArray, which lists a stack from top down,
            // puts the topmost ancestor first: child C of group G under root R gives R, G, C.
            Stack<object> stack = new Stack<object>();
            while (item != null)
            {
                stack.Push(item);
                item = (Node)item.Parent;
            }
            return new TreePath(stack.ToArray());
        }

        #region ITreeModel Members

        public System.Collections.IEnumerable GetChildren(TreePath treePath)
        {
            // An empty path asks for the top level, which is the single project root or the nodes of _list.
            if (treePath.IsEmpty())
            {
                if (_node != null)
                    yield return _node;
                else if (_list != null)
                    foreach (object n in _list)
                        yield return n;
            }
            else
            {
                // A last node that is not a project Node yields no children.
                Node parent = treePath.LastNode as Node;
                if (parent != null)
                    foreach (Node n in parent.Nodes)
                        yield return n;
            }
        }

		public bool IsLeaf(TreePath treePath)
		{
			// Files, missing files and packages are leaves; every other node type, empty groups
			// included, is treated as expandable.
			return (treePath.LastNode is FileNode || treePath.LastNode is MissingFileNode || treePath.LastNode is PackageNode);
		}

        public event EventHandler<TreeModelEventArgs> NodesChanged;
        public void OnNodesChanged(TreeModelEventArgs args)
        {
            if (NodesChanged != null)
                NodesChanged(this, args);
        }

        public event EventHandler<TreePathEventArgs> StructureChanged;
        public void OnStructureChanged(TreePathEventArgs args)
        {
            if (StructureChanged != null)
                StructureChanged(this, args);
        }

        public event EventHandler<TreeModelEventArgs> NodesInserted;
        /// <summary>
        /// Handlers get the parent's full path with a single index and node; nothing is raised when
        /// no handler is attached.
        /// </summary>
        public void OnNodeInserted(Node parent, int index, Node node)
        {
            if (NodesInserted != null)
                NodesInserted(this, new TreeModelEventArgs(GetPath(parent), new int[] { index }, new object[] {node}));
        }

        public event EventHandler<TreeModelEventArgs> NodesRemoved;
        public void OnNodeRemoved(Node parent, int index, Node node)
        {
            if (NodesRemoved != null)
                NodesRemoved(this, new TreeModelEventArgs(GetPath(parent), new int[] { index }, new object[] { node }));
        }

        #endregion
	}
}
