// Stand-in for the outside tree control library: Node, the item of a TreeModel. Written from this project's callers.
using System;
using System.Collections.ObjectModel;
using System.Drawing;
using System.Windows.Forms;

namespace Aga.Controls.Tree
{
    /// <summary>
    /// An item of a TreeModel: text, tag, check state and child nodes. Changes to the children
    /// are told to the model that holds the node.
    /// </summary>
    [Serializable]
    public class Node
    {
        /// <summary>
        /// The children of one node; adding a node takes it from its old parent.
        /// </summary>
        [Serializable]
        public class NodeCollection : Collection<Node>
        {
            private Node m_owner;

            public NodeCollection(Node owner)
            {
                m_owner = owner;
            }

            protected override void InsertItem(int index, Node item)
            {
                if (item == null)
                {
                    throw new ArgumentNullException("item");
                }
                if (item.m_parent == m_owner && Contains(item))
                {
                    return;
                }
                if (item.m_parent != null)
                {
                    item.m_parent.Nodes.Remove(item);
                }
                item.m_parent = m_owner;
                base.InsertItem(index, item);
                TreeModel model = m_owner.FindModel();
                if (model != null)
                {
                    model.OnNodeInserted(m_owner, index, item);
                }
            }

            protected override void RemoveItem(int index)
            {
                Node item = this[index];
                item.m_parent = null;
                base.RemoveItem(index);
                TreeModel model = m_owner.FindModel();
                if (model != null)
                {
                    model.OnNodeRemoved(m_owner, index, item);
                }
            }

            /// <summary>
            /// With a null item this stub removes the old node first and only then throws in
            /// InsertItem. The library's SetItem throws on null before removing anything.
            /// </summary>
            protected override void SetItem(int index, Node item)
            {
                RemoveItem(index);
                InsertItem(index, item);
            }

            protected override void ClearItems()
            {
                while (Count > 0)
                {
                    RemoveItem(Count - 1);
                }
            }
        }

        private NodeCollection m_nodes;
        private Node m_parent;
        private string m_text;
        private string m_name;
        private object m_tag;
        private CheckState m_checkState;
        private Color m_foregroundColor = SystemColors.ControlText;
        private Color m_backColor = Color.Empty;
        private Image m_icon;
        [NonSerialized]
        internal TreeModel m_model;

        public Node()
            : this(string.Empty)
        {
        }

        public Node(string text)
        {
            m_text = text;
            m_nodes = new NodeCollection(this);
        }

        public Collection<Node> Nodes
        {
            get { return m_nodes; }
        }

        /// <summary>
        /// The parent node; setting it moves the node into the new parent's children.
        /// </summary>
        public Node Parent
        {
            get { return m_parent; }
            set
            {
                if (value == m_parent)
                {
                    return;
                }
                if (m_parent != null)
                {
                    m_parent.Nodes.Remove(this);
                }
                if (value != null)
                {
                    value.Nodes.Add(this);
                }
            }
        }

        /// <summary>
        /// The position among the parent's children, -1 without a parent.
        /// </summary>
        public int Index
        {
            get { return m_parent == null ? -1 : m_parent.Nodes.IndexOf(this); }
        }

        public virtual string Text
        {
            get { return m_text; }
            set
            {
                if (m_text != value)
                {
                    m_text = value;
                    NotifyModel();
                }
            }
        }

        public virtual string Name
        {
            get { return m_name; }
            set { m_name = value; }
        }

        public object Tag
        {
            get { return m_tag; }
            set { m_tag = value; }
        }

        public Image Icon
        {
            get { return m_icon; }
            set { m_icon = value; NotifyModel(); }
        }

        public Color ForegroundColor
        {
            get { return m_foregroundColor; }
            set { m_foregroundColor = value; NotifyModel(); }
        }

        public Color BackColor
        {
            get { return m_backColor; }
            set { m_backColor = value; NotifyModel(); }
        }

        public CheckState CheckState
        {
            get { return m_checkState; }
            set
            {
                if (m_checkState != value)
                {
                    m_checkState = value;
                    NotifyModel();
                }
            }
        }

        public virtual bool IsLeaf
        {
            get { return false; }
        }

        /// <summary>
        /// Tells the model holding this node that the node changed.
        /// </summary>
        protected void NotifyModel()
        {
            TreeModel model = FindModel();
            if (model != null && m_parent != null)
            {
                model.OnNodesChanged(this);
            }
        }

        internal TreeModel FindModel()
        {
            Node node = this;
            while (node.m_parent != null)
            {
                node = node.m_parent;
            }
            return node.m_model;
        }

        public override string ToString()
        {
            return Text;
        }
    }
}
