// Stand-in for the outside Belravel.Atf framework: Controls.NumericTupleControl (one numeric box per component
// of a tuple value) and Controls.TreeControl (a tree of nodes; this stand-in holds the nodes and their state and
// draws their labels only). Written from this project's callers.
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Globalization;
using System.Windows.Forms;

namespace Belravel.Atf.Controls
{
    /// <summary>One text box per component, in Controls in component order; edits raise ValueChanged and ValueEdited.</summary>
    public class NumericTupleControl : UserControl
    {
        private readonly Type m_numericType;
        private readonly TextBox[] m_boxes;
        private readonly string[] m_names;
        private bool m_updating;

        public event EventHandler ValueChanged;
        public event EventHandler ValueEdited;

        public NumericTupleControl(Type numericType, string[] names)
        {
            m_numericType = numericType.IsArray ? numericType.GetElementType() : numericType;
            m_names = names;
            m_boxes = new TextBox[names.Length];
            m_scaleFactor = 1.0;
            SuspendLayout();
            for (int i = 0; i < names.Length; i++)
            {
                TextBox box = new TextBox { Text = "0", AccessibleName = names[i] };
                int index = i;
                box.Leave += (s, e) => Edited(index);
                box.KeyDown += (s, e) =>
                {
                    if (e.KeyCode == Keys.Enter)
                    {
                        Edited(index);
                    }
                };
                m_boxes[i] = box;
                Controls.Add(box);
            }
            ResumeLayout();
            Height = 20;
        }

        public Type NumericType
        {
            get { return m_numericType; }
        }

        public string[] Names
        {
            get { return m_names; }
        }

        /// <summary>The tuple before the edit being reported: the value last set or edited; an edit
        /// that leaves its component as it was raises no change.</summary>
        public object LastChange { get; private set; }

        /// <summary>Index of the component the last edit changed; -1 when the whole value was set.</summary>
        public int Component { get; private set; } = -1;

        /// <summary>Factor the shown numbers are multiplied by (the value itself is not); setting it
        /// shows the same value at the new factor, without a change event.</summary>
        public double ScaleFactor
        {
            get { return m_scaleFactor; }
            set
            {
                object shown = m_boxes != null ? Value : null;
                m_scaleFactor = value;
                if (shown != null)
                {
                    ShowValue(shown);
                }
            }
        }

        private double m_scaleFactor;

        /// <summary>The tuple, as an array of the numeric type.</summary>
        public object Value
        {
            get
            {
                Array result = Array.CreateInstance(m_numericType, m_boxes.Length);
                for (int i = 0; i < m_boxes.Length; i++)
                {
                    object value;
                    try
                    {
                        double shown = double.Parse(m_boxes[i].Text, CultureInfo.CurrentCulture);
                        value = Convert.ChangeType(ScaleFactor != 0 ? shown / ScaleFactor : shown, m_numericType, CultureInfo.CurrentCulture);
                    }
                    catch (Exception)
                    {
                        value = Activator.CreateInstance(m_numericType);
                    }
                    result.SetValue(value, i);
                }
                return result;
            }
            set
            {
                Component = -1;
                ShowValue(value);
                OnValueChanged(EventArgs.Empty);
            }
        }

        private void ShowValue(object value)
        {
            m_updating = true;
            Array array = value as Array;
            for (int i = 0; i < m_boxes.Length; i++)
            {
                object item = array != null && i < array.Length ? array.GetValue(i) : null;
                double number = item == null ? 0 : Convert.ToDouble(item, CultureInfo.InvariantCulture) * ScaleFactor;
                m_boxes[i].Text = number.ToString(CultureInfo.CurrentCulture);
            }
            m_updating = false;
            LastChange = Value;
        }

        protected override void OnLayout(LayoutEventArgs e)
        {
            base.OnLayout(e);
            if (m_boxes == null || m_boxes.Length == 0)
            {
                return;
            }
            int width = ClientSize.Width / m_boxes.Length;
            for (int i = 0; i < m_boxes.Length; i++)
            {
                m_boxes[i].SetBounds(i * width, 0, width, ClientSize.Height);
            }
        }

        private void Edited(int index)
        {
            Array last = LastChange as Array;
            if (!m_updating && (last == null || !Equals(last.GetValue(index), ((Array)Value).GetValue(index))))
            {
                Component = index;
                OnValueEdited(EventArgs.Empty);
                OnValueChanged(EventArgs.Empty);
                LastChange = Value;
            }
        }

        protected virtual void OnValueChanged(EventArgs e)
        {
            ValueChanged?.Invoke(this, e);
        }

        protected virtual void OnValueEdited(EventArgs e)
        {
            ValueEdited?.Invoke(this, e);
        }
    }

    public class TreeControl : Control
    {
        private readonly Node m_root;

        public TreeControl()
        {
            m_root = new Node(this, null);
            ShowRoot = true;
            DoubleBuffered = true;
        }

        public Node Root
        {
            get { return m_root; }
        }

        /// <summary>The root's children.</summary>
        public IEnumerable<Node> Nodes
        {
            get { return m_root.Children; }
        }

        public bool ShowRoot { get; set; }

        public ImageList ImageList { get; set; }

        public event EventHandler<NodeEventArgs> NodeExpandedChanged;

        internal void OnNodeExpandedChanged(Node node)
        {
            NodeExpandedChanged?.Invoke(this, new NodeEventArgs(node));
            Invalidate();
        }

        protected override void OnPaint(PaintEventArgs e)
        {
            base.OnPaint(e);
            int y = 0;
            foreach (Node node in ShowRoot ? new[] { m_root } : (IEnumerable<Node>)m_root.Children)
            {
                y = Paint(e.Graphics, node, 0, y);
            }
        }

        private int Paint(Graphics g, Node node, int depth, int y)
        {
            TextRenderer.DrawText(g, node.Label ?? string.Empty, Font, new Point(depth * 16, y), ForeColor);
            y += Font.Height + 2;
            if (node.Expanded)
            {
                foreach (Node child in node.Children)
                {
                    y = Paint(g, child, depth + 1, y);
                }
            }
            return y;
        }

        public class Node
        {
            private readonly TreeControl m_owner;
            private readonly List<Node> m_children = new List<Node>();
            private bool m_expanded;

            internal Node(TreeControl owner, Node parent)
            {
                m_owner = owner;
                Parent = parent;
            }

            public Node Parent { get; private set; }

            public IList<Node> Children
            {
                get { return m_children; }
            }

            public string Label { get; set; }

            public object Tag { get; set; }

            public int ImageIndex { get; set; } = -1;

            public bool Selected { get; set; }

            public bool IsLeaf { get; set; }

            public bool Expanded
            {
                get { return m_expanded; }
                set
                {
                    if (m_expanded != value)
                    {
                        m_expanded = value;
                        m_owner.OnNodeExpandedChanged(this);
                    }
                }
            }

            public Node Add(object tag)
            {
                Node child = new Node(m_owner, this) { Tag = tag, Label = tag == null ? null : tag.ToString() };
                m_children.Add(child);
                m_owner.Invalidate();
                return child;
            }

            public void Clear()
            {
                m_children.Clear();
                m_owner.Invalidate();
            }
        }

        public class NodeEventArgs : EventArgs
        {
            public NodeEventArgs(Node node)
            {
                Node = node;
            }

            public Node Node { get; private set; }
        }
    }
}
