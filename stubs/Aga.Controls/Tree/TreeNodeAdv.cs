// Stand-in for the outside tree control library: TreeNodeAdv (a shown row), TreeColumn, selection mode and row event arguments. Written from this project's callers.
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Drawing;
using System.Windows.Forms;

namespace Aga.Controls.Tree
{
    public enum TreeSelectionMode
    {
        Single,
        Multi,
        MultiSameParent
    }

    /// <summary>
    /// One shown row of a TreeViewAdv; Tag is the model item.
    /// </summary>
    public class TreeNodeAdv
    {
        private TreeViewAdv m_tree;
        private TreeNodeAdv m_parent;
        private object m_tag;
        private List<TreeNodeAdv> m_children = new List<TreeNodeAdv>();
        private bool m_isSelected;
        private bool m_isEnabled = true;
        internal TreeNode m_viewNode;

        internal TreeNodeAdv(TreeViewAdv tree, TreeNodeAdv parent, object tag)
        {
            m_tree = tree;
            m_parent = parent;
            m_tag = tag;
        }

        public object Tag
        {
            get { return m_tag; }
        }

        public TreeViewAdv Tree
        {
            get { return m_tree; }
        }

        public TreeNodeAdv Parent
        {
            get { return m_parent; }
        }

        internal List<TreeNodeAdv> ChildList
        {
            get { return m_children; }
        }

        public ReadOnlyCollection<TreeNodeAdv> Children
        {
            get { return m_children.AsReadOnly(); }
        }

        public int Index
        {
            get { return m_parent == null ? 0 : m_parent.m_children.IndexOf(this); }
        }

        public bool IsExpanded
        {
            get { return m_viewNode != null && m_viewNode.IsExpanded; }
            set
            {
                // Without a view node, this stub ignores the new value and the getter gives false.
                // The library keeps the expanded flag on the row itself, so it holds before the
                // row is shown.
                if (m_viewNode == null)
                {
                    return;
                }
                if (value)
                {
                    m_viewNode.Expand();
                }
                else
                {
                    m_viewNode.Collapse(true);
                }
            }
        }

        public bool IsSelected
        {
            get { return m_isSelected; }
            set { m_tree.SetSelected(this, value, m_tree.SelectionMode != TreeSelectionMode.Single); }
        }

        internal void SetSelectedFlag(bool value)
        {
            m_isSelected = value;
            if (m_viewNode != null)
            {
                m_viewNode.BackColor = value ? SystemColors.Highlight : m_tree.GetBackColor(this);
                m_viewNode.ForeColor = value ? SystemColors.HighlightText : m_tree.GetForeColor(this);
            }
        }

        /// <summary>
        /// A row that is not enabled shows greyed.
        /// </summary>
        public bool IsEnabled
        {
            get { return m_isEnabled; }
            set
            {
                m_isEnabled = value;
                if (m_viewNode != null && !m_isSelected)
                {
                    m_viewNode.ForeColor = m_tree.GetForeColor(this);
                }
            }
        }

        public Rectangle Bounds
        {
            get { return m_viewNode == null ? Rectangle.Empty : m_viewNode.Bounds; }
        }

        public override string ToString()
        {
            return m_tag == null ? string.Empty : m_tag.ToString();
        }
    }

    /// <summary>
    /// A column of a TreeViewAdv shown with UseColumns.
    /// </summary>
    public class TreeColumn
    {
        private string m_header = string.Empty;
        private int m_width = 50;

        public TreeColumn()
        {
        }

        public TreeColumn(string header, int width)
        {
            m_header = header;
            m_width = width;
        }

        public string Header
        {
            get { return m_header; }
            set { m_header = value; }
        }

        public int Width
        {
            get { return m_width; }
            set { m_width = value; }
        }

        public HorizontalAlignment TextAlign { get; set; }

    }

    public class TreeNodeAdvMouseEventArgs : MouseEventArgs
    {
        private TreeNodeAdv m_node;

        public TreeNodeAdvMouseEventArgs(MouseEventArgs args, TreeNodeAdv node)
            : base(args.Button, args.Clicks, args.X, args.Y, args.Delta)
        {
            m_node = node;
        }

        public TreeNodeAdv Node
        {
            get { return m_node; }
        }

        public bool Handled { get; set; }
    }
}
