// Stand-in for the outside tree control library: TreeModel, a model of Node items. Written from this project's callers.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.ObjectModel;

namespace Aga.Controls.Tree
{
    /// <summary>
    /// A model held as Node items under a hidden root.
    /// </summary>
    public class TreeModel : ITreeModel
    {
        private Node m_root;

        public TreeModel()
        {
            m_root = new Node();
            m_root.m_model = this;
        }

        public Node Root
        {
            get { return m_root; }
        }

        public Collection<Node> Nodes
        {
            get { return m_root.Nodes; }
        }

        /// <summary>
        /// The path from the top level down to the node; empty for the root or null.
        /// </summary>
        public TreePath GetPath(Node node)
        {
            if (node == null || node == m_root)
            {
                return TreePath.Empty;
            }
            Stack<object> stack = new Stack<object>();
            while (node != null && node != m_root)
            {
                stack.Push(node);
                node = node.Parent;
            }
            return new TreePath(stack.ToArray());
        }

        public Node FindNode(TreePath path)
        {
            if (path == null || path.IsEmpty())
            {
                return m_root;
            }
            // The last element of the path is returned without checking that it belongs to this
            // model. The library instead walks down from the root and gives null for a path that
            // is not in the tree.
            return path.LastNode as Node;
        }

        public IEnumerable GetChildren(TreePath treePath)
        {
            Node node = FindNode(treePath);
            if (node != null)
            {
                foreach (Node child in node.Nodes)
                {
                    yield return child;
                }
            }
        }

        public bool IsLeaf(TreePath treePath)
        {
            Node node = FindNode(treePath);
            // A path that finds no node counts as a leaf in this stub, unlike the library, which
            // throws an ArgumentException.
            return node == null || node.IsLeaf;
        }

        public event EventHandler<TreeModelEventArgs> NodesChanged;
        public event EventHandler<TreeModelEventArgs> NodesInserted;
        public event EventHandler<TreeModelEventArgs> NodesRemoved;
        public event EventHandler<TreePathEventArgs> StructureChanged;

        internal void OnNodesChanged(Node node)
        {
            if (NodesChanged != null)
            {
                NodesChanged(this, new TreeModelEventArgs(GetPath(node.Parent), new int[] { node.Index }, new object[] { node }));
            }
        }

        internal void OnNodeInserted(Node parent, int index, Node node)
        {
            if (NodesInserted != null)
            {
                NodesInserted(this, new TreeModelEventArgs(GetPath(parent), new int[] { index }, new object[] { node }));
            }
        }

        internal void OnNodeRemoved(Node parent, int index, Node node)
        {
            if (NodesRemoved != null)
            {
                NodesRemoved(this, new TreeModelEventArgs(GetPath(parent), new int[] { index }, new object[] { node }));
            }
        }
    }
}
