// Stand-in for the outside tree control library: TreePath and the model event arguments. Written from this project's callers.
using System;

namespace Aga.Controls.Tree
{
    /// <summary>
    /// A path of model items from the top level down to one item.
    /// </summary>
    public class TreePath
    {
        public static readonly TreePath Empty = new TreePath();

        private object[] m_path;

        public TreePath()
        {
            m_path = new object[0];
        }

        public TreePath(object node)
        {
            m_path = new object[] { node };
        }

        public TreePath(object[] path)
        {
            m_path = path ?? new object[0];
        }

        public object[] FullPath
        {
            get { return m_path; }
        }

        public object LastNode
        {
            get { return m_path.Length > 0 ? m_path[m_path.Length - 1] : null; }
        }

        public bool IsEmpty()
        {
            return m_path.Length == 0;
        }
    }

    public class TreePathEventArgs : EventArgs
    {
        private TreePath m_path;

        public TreePathEventArgs()
        {
            m_path = new TreePath();
        }

        public TreePathEventArgs(TreePath path)
        {
            m_path = path;
        }

        public TreePath Path
        {
            get { return m_path; }
        }
    }

    public class TreeModelEventArgs : TreePathEventArgs
    {
        private object[] m_children;
        private int[] m_indices;

        public TreeModelEventArgs(TreePath parent, object[] children)
            : this(parent, null, children)
        {
        }

        public TreeModelEventArgs(TreePath parent, int[] indices, object[] children)
            : base(parent)
        {
            m_indices = indices ?? new int[0];
            m_children = children ?? new object[0];
        }

        public object[] Children
        {
            get { return m_children; }
        }

        public int[] Indices
        {
            get { return m_indices; }
        }
    }

    /// <summary>
    /// The model a TreeViewAdv shows.
    /// </summary>
    public interface ITreeModel
    {
        System.Collections.IEnumerable GetChildren(TreePath treePath);
        bool IsLeaf(TreePath treePath);
        event EventHandler<TreeModelEventArgs> NodesChanged;
        event EventHandler<TreeModelEventArgs> NodesInserted;
        event EventHandler<TreeModelEventArgs> NodesRemoved;
        event EventHandler<TreePathEventArgs> StructureChanged;
    }

    /// <summary>
    /// Gives the tool tip of a row.
    /// </summary>
    public interface IToolTipProvider
    {
        string GetToolTip(TreeNodeAdv node);
    }
}
