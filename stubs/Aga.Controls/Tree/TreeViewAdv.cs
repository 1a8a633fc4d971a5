// Stand-in for the outside tree control library: TreeViewAdv, a tree view of an ITreeModel shown on a WinForms TreeView. Written from this project's callers.
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Drawing;
using System.Windows.Forms;
using Aga.Controls.Tree.NodeControls;

namespace Aga.Controls.Tree
{
    /// <summary>
    /// Shows the items of an ITreeModel as rows; what a row shows comes from its node controls.
    /// </summary>
    public class TreeViewAdv : TreeView
    {
        /// <summary>
        /// The node controls of the view; each knows the view as its Parent.
        /// </summary>
        public class NodeControlCollection : Collection<NodeControl>
        {
            private TreeViewAdv m_owner;

            public NodeControlCollection(TreeViewAdv owner)
            {
                m_owner = owner;
            }

            protected override void InsertItem(int index, NodeControl item)
            {
                base.InsertItem(index, item);
                item.Parent = m_owner;
                m_owner.FullUpdate();
            }

            protected override void RemoveItem(int index)
            {
                this[index].Parent = null;
                base.RemoveItem(index);
                m_owner.FullUpdate();
            }
        }

        private ITreeModel m_model;
        private TreeNodeAdv m_root;
        private NodeControlCollection m_nodeControls;
        private Collection<TreeColumn> m_columns = new Collection<TreeColumn>();
        private List<TreeNodeAdv> m_selection = new List<TreeNodeAdv>();
        private TreeSelectionMode m_selectionMode = TreeSelectionMode.Single;
        private Dictionary<object, TreeNodeAdv> m_byTag = new Dictionary<object, TreeNodeAdv>();
        private ImageList m_images = new ImageList();
        private int m_updateCount;
        private bool m_keepNodesExpanded = true;
        private Control m_editor;
        private EditableControl m_editingControl;
        private TreeNodeAdv m_editingNode;

        public TreeViewAdv()
        {
            m_nodeControls = new NodeControlCollection(this);
            m_root = new TreeNodeAdv(this, null, null);
            m_images.ColorDepth = ColorDepth.Depth32Bit;
            HideSelection = false;
        }

        public ITreeModel Model
        {
            get { return m_model; }
            set
            {
                if (m_model == value)
                {
                    return;
                }
                if (m_model != null)
                {
                    m_model.NodesChanged -= ModelNodesChanged;
                    m_model.NodesInserted -= ModelStructureChanged;
                    m_model.NodesRemoved -= ModelStructureChanged;
                    m_model.StructureChanged -= ModelStructureChanged;
                }
                m_model = value;
                if (m_model != null)
                {
                    m_model.NodesChanged += ModelNodesChanged;
                    // A NodesInserted or NodesRemoved event makes this stub read the whole model
                    // again through FullUpdate, unlike Aga.Controls, whose TreeViewAdv adds or
                    // drops only the rows that the event names.
                    m_model.NodesInserted += ModelStructureChanged;
                    m_model.NodesRemoved += ModelStructureChanged;
                    m_model.StructureChanged += ModelStructureChanged;
                }
                FullUpdate();
            }
        }

        public Collection<NodeControl> NodeControls
        {
            get { return m_nodeControls; }
        }

        public Collection<TreeColumn> Columns
        {
            get { return m_columns; }
        }

        /// <summary>
        /// Here UseColumns only moves and sizes the editor in ShowEditor, and the stub draws no
        /// column headers or column cells, unlike Aga.Controls, which shows the Columns as a header
        /// row when this is set.
        /// </summary>
        public bool UseColumns { get; set; }

        /// <summary>
        /// Whether rows expanded before the model changes are expanded again after.
        /// </summary>
        public bool KeepNodesExpanded
        {
            get { return m_keepNodesExpanded; }
            set { m_keepNodesExpanded = value; }
        }

        /// <summary>
        /// Whether selected rows stay highlighted when the view loses focus.
        /// </summary>
        public bool AlwaysHighlightSelection
        {
            get { return !HideSelection; }
            set { HideSelection = !value; }
        }

        /// <summary>
        /// The value is only stored, because this stub never draws a drag-drop mark, unlike
        /// Aga.Controls, which paints the drop position in this color.
        /// </summary>
        public Color DragDropMarkColor { get; set; }

        public int RowHeight
        {
            get { return ItemHeight; }
            set { ItemHeight = value; }
        }

        /// <summary>
        /// The first shown row, counted in visible rows from the top.
        /// </summary>
        public int VerticalScroll
        {
            get
            {
                int index = 0;
                for (TreeNode node = Nodes.Count > 0 ? Nodes[0] : null; node != null; node = node.NextVisibleNode, index++)
                {
                    if (node == TopNode)
                    {
                        return index;
                    }
                }
                return 0;
            }
            set
            {
                TreeNode node = Nodes.Count > 0 ? Nodes[0] : null;
                for (int i = 0; i < value && node != null && node.NextVisibleNode != null; i++)
                {
                    node = node.NextVisibleNode;
                }
                if (node != null)
                {
                    TopNode = node;
                }
            }
        }

        public TreeSelectionMode SelectionMode
        {
            get { return m_selectionMode; }
            set { m_selectionMode = value; }
        }

        public TreeNodeAdv Root
        {
            get { return m_root; }
        }

        /// <summary>
        /// Every row, depth first.
        /// </summary>
        public IEnumerable<TreeNodeAdv> AllNodes
        {
            get
            {
                Stack<TreeNodeAdv> stack = new Stack<TreeNodeAdv>();
                for (int i = m_root.ChildList.Count - 1; i >= 0; i--)
                {
                    stack.Push(m_root.ChildList[i]);
                }
                while (stack.Count > 0)
                {
                    TreeNodeAdv node = stack.Pop();
                    yield return node;
                    for (int i = node.ChildList.Count - 1; i >= 0; i--)
                    {
                        stack.Push(node.ChildList[i]);
                    }
                }
            }
        }

        public ReadOnlyCollection<TreeNodeAdv> SelectedNodes
        {
            get { return m_selection.AsReadOnly(); }
        }

        public new TreeNodeAdv SelectedNode
        {
            get { return m_selection.Count > 0 ? m_selection[0] : null; }
            set
            {
                ClearSelectionFlags();
                if (value != null)
                {
                    SetSelected(value, true, false);
                }
                else
                {
                    OnSelectionChanged();
                }
            }
        }

        public event EventHandler SelectionChanged;
        public event EventHandler<TreeNodeAdvMouseEventArgs> NodeMouseDoubleClick;

        private bool m_updatePending;

        public new void BeginUpdate()
        {
            m_updateCount++;
            base.BeginUpdate();
        }

        public new void EndUpdate()
        {
            if (m_updateCount > 0)
            {
                m_updateCount--;
            }
            if (m_updateCount == 0)
            {
                FullUpdate();
            }
            base.EndUpdate();
        }

        public void ClearSelection()
        {
            ClearSelectionFlags();
            OnSelectionChanged();
        }

        /// <summary>
        /// The row shown for the model path, or null.
        /// </summary>
        public TreeNodeAdv FindNode(TreePath path)
        {
            // Between BeginUpdate and EndUpdate the rows still follow the model; only the
            // painting waits.
            if (m_updatePending)
            {
                int updateCount = m_updateCount;
                m_updateCount = 0;
                FullUpdate();
                m_updateCount = updateCount;
            }
            if (path == null || path.IsEmpty())
            {
                return m_root;
            }
            TreeNodeAdv node = m_root;
            foreach (object item in path.FullPath)
            {
                TreeNodeAdv next = null;
                foreach (TreeNodeAdv child in node.ChildList)
                {
                    if (Equals(child.Tag, item))
                    {
                        next = child;
                        break;
                    }
                }
                if (next == null)
                {
                    return null;
                }
                node = next;
            }
            return node;
        }

        public new TreeNodeAdv GetNodeAt(Point point)
        {
            TreeNode viewNode = base.GetNodeAt(point);
            return viewNode == null ? null : viewNode.Tag as TreeNodeAdv;
        }

        public void EnsureVisible(TreeNodeAdv node)
        {
            if (node != null && node.m_viewNode != null)
            {
                node.m_viewNode.EnsureVisible();
            }
        }

        /// <summary>
        /// Expands or collapses the node and all below it.
        /// </summary>
        public void SetIsExpanded(TreeNodeAdv node, bool value)
        {
            if (node == null || node.m_viewNode == null)
            {
                return;
            }
            if (value)
            {
                node.m_viewNode.ExpandAll();
            }
            else
            {
                node.m_viewNode.Collapse(false);
            }
        }

        /// <summary>
        /// Reads the model again and shows it, keeping expanded rows and the selection.
        /// </summary>
        public void FullUpdate()
        {
            if (m_updateCount > 0)
            {
                m_updatePending = true;
                return;
            }
            m_updatePending = false;
            HideEditor(false);
            HashSet<object> expanded = new HashSet<object>();
            foreach (TreeNodeAdv node in AllNodes)
            {
                if (m_keepNodesExpanded && node.IsExpanded && node.Tag != null)
                {
                    expanded.Add(node.Tag);
                }
            }
            List<object> selected = new List<object>();
            foreach (TreeNodeAdv node in m_selection)
            {
                selected.Add(node.Tag);
            }
            m_selection.Clear();
            m_byTag.Clear();
            // Each FullUpdate here makes new TreeNodeAdv objects for every row, so a node taken
            // before the call no longer belongs to the view, unlike Aga.Controls, which keeps its
            // existing nodes across a full update.
            m_root = new TreeNodeAdv(this, null, null);
            bool checkBoxes = false;
            foreach (NodeControl control in m_nodeControls)
            {
                checkBoxes |= control is NodeCheckBox;
            }
            CheckBoxes = checkBoxes;
            base.BeginUpdate();
            Nodes.Clear();
            m_images.Images.Clear();
            ImageList = m_images;
            if (m_model != null)
            {
                AddChildren(m_root, Nodes, new List<object>(), expanded);
            }
            base.EndUpdate();
            bool changed = false;
            foreach (object tag in selected)
            {
                TreeNodeAdv node;
                if (tag != null && m_byTag.TryGetValue(tag, out node))
                {
                    m_selection.Add(node);
                    node.SetSelectedFlag(true);
                }
                else
                {
                    changed = true;
                }
            }
            if (changed)
            {
                OnSelectionChanged();
            }
        }

        private void AddChildren(TreeNodeAdv parent, TreeNodeCollection viewNodes, List<object> path, HashSet<object> expanded)
        {
            TreePath treePath = new TreePath(path.ToArray());
            if (path.Count > 0 && m_model.IsLeaf(treePath))
            {
                return;
            }
            foreach (object item in m_model.GetChildren(treePath))
            {
                TreeNodeAdv node = new TreeNodeAdv(this, parent, item);
                parent.ChildList.Add(node);
                if (item != null && !m_byTag.ContainsKey(item))
                {
                    m_byTag.Add(item, node);
                }
                TreeNode viewNode = new TreeNode();
                viewNode.Tag = node;
                node.m_viewNode = viewNode;
                ShowRow(node);
                viewNodes.Add(viewNode);
                path.Add(item);
                AddChildren(node, viewNode.Nodes, path, expanded);
                path.RemoveAt(path.Count - 1);
                if (item != null && expanded.Contains(item))
                {
                    viewNode.Expand();
                }
            }
        }

        internal Color GetForeColor(TreeNodeAdv node)
        {
            if (!node.IsEnabled)
            {
                return SystemColors.GrayText;
            }
            Node item = node.Tag as Node;
            return item == null ? Color.Empty : item.ForegroundColor;
        }

        internal Color GetBackColor(TreeNodeAdv node)
        {
            Node item = node.Tag as Node;
            return item == null ? Color.Empty : item.BackColor;
        }

        /// <summary>
        /// Puts the values of the node controls into the shown row.
        /// </summary>
        private void ShowRow(TreeNodeAdv node)
        {
            TreeNode viewNode = node.m_viewNode;
            List<string> texts = new List<string>();
            string toolTip = null;
            Image image = null;
            foreach (NodeControl control in m_nodeControls)
            {
                if (control is BaseTextControl)
                {
                    BaseTextControl text = (BaseTextControl)control;
                    texts.Add(text.GetLabel(node));
                    if (toolTip == null && text.ToolTipProvider != null)
                    {
                        toolTip = text.ToolTipProvider.GetToolTip(node);
                    }
                }
                else if (control is NodeIcon && image == null)
                {
                    image = ((NodeIcon)control).GetValue(node) as Image;
                }
                else if (control is NodeCheckBox)
                {
                    viewNode.Checked = ((NodeCheckBox)control).GetCheckState(node) == CheckState.Checked;
                }
            }
            if (m_nodeControls.Count == 0 && node.Tag != null)
            {
                texts.Add(node.Tag.ToString());
            }
            // The label texts of a row are joined into one string with two spaces between them,
            // unlike Aga.Controls, which draws each node control in its own place or column.
            viewNode.Text = string.Join("  ", texts.ToArray());
            viewNode.ToolTipText = toolTip ?? string.Empty;
            Color foreColor = GetForeColor(node);
            if (!node.IsSelected)
            {
                viewNode.ForeColor = foreColor;
                viewNode.BackColor = GetBackColor(node);
            }
            if (image != null)
            {
                string key = image.GetHashCode().ToString();
                if (!m_images.Images.ContainsKey(key))
                {
                    m_images.Images.Add(key, image);
                }
                viewNode.ImageKey = key;
                viewNode.SelectedImageKey = key;
            }
        }

        private void ModelNodesChanged(object sender, TreeModelEventArgs e)
        {
            if (m_updateCount > 0)
            {
                return;
            }
            foreach (object item in e.Children)
            {
                TreeNodeAdv node;
                if (item != null && m_byTag.TryGetValue(item, out node))
                {
                    ShowRow(node);
                }
            }
        }

        private void ModelStructureChanged(object sender, EventArgs e)
        {
            FullUpdate();
        }

        internal void SetSelected(TreeNodeAdv node, bool value, bool keepOthers)
        {
            if (!keepOthers)
            {
                ClearSelectionFlags();
            }
            if (value && !m_selection.Contains(node))
            {
                m_selection.Add(node);
            }
            else if (!value)
            {
                m_selection.Remove(node);
            }
            node.SetSelectedFlag(value);
            if (value && node.m_viewNode != null)
            {
                node.m_viewNode.EnsureVisible();
            }
            OnSelectionChanged();
        }

        private void ClearSelectionFlags()
        {
            foreach (TreeNodeAdv node in m_selection)
            {
                node.SetSelectedFlag(false);
            }
            m_selection.Clear();
        }

        protected virtual void OnSelectionChanged()
        {
            if (SelectionChanged != null)
            {
                SelectionChanged(this, EventArgs.Empty);
            }
        }

        protected override void OnBeforeSelect(TreeViewCancelEventArgs e)
        {
            // Selection is kept by this view itself, so it can hold several rows.
            e.Cancel = true;
            base.OnBeforeSelect(e);
        }

        protected override void OnNodeMouseClick(TreeNodeMouseClickEventArgs e)
        {
            base.OnNodeMouseClick(e);
            TreeNodeAdv node = e.Node.Tag as TreeNodeAdv;
            if (node == null)
            {
                return;
            }
            // Only Ctrl-click toggles rows here, and Multi and MultiSameParent act alike, unlike
            // Aga.Controls, which also selects a range with Shift and keeps MultiSameParent to the
            // rows of one parent.
            bool multi = m_selectionMode != TreeSelectionMode.Single && (ModifierKeys & Keys.Control) == Keys.Control;
            if (multi)
            {
                SetSelected(node, !node.IsSelected, true);
            }
            else if (e.Button == MouseButtons.Left || !node.IsSelected)
            {
                SetSelected(node, true, false);
            }
        }

        protected override void OnNodeMouseDoubleClick(TreeNodeMouseClickEventArgs e)
        {
            base.OnNodeMouseDoubleClick(e);
            TreeNodeAdv node = e.Node.Tag as TreeNodeAdv;
            if (node == null)
            {
                return;
            }
            TreeNodeAdvMouseEventArgs args = new TreeNodeAdvMouseEventArgs(e, node);
            if (NodeMouseDoubleClick != null)
            {
                NodeMouseDoubleClick(this, args);
            }
            if (!args.Handled)
            {
                ShowEditor(node, e.X);
            }
        }

        protected override void OnKeyDown(KeyEventArgs e)
        {
            base.OnKeyDown(e);
            if (e.KeyCode == Keys.F2 && SelectedNode != null)
            {
                ShowEditor(SelectedNode, -1);
            }
        }

        protected override void OnAfterCheck(TreeViewEventArgs e)
        {
            base.OnAfterCheck(e);
            TreeNodeAdv node = e.Node.Tag as TreeNodeAdv;
            if (node == null || e.Action == TreeViewAction.Unknown)
            {
                return;
            }
            foreach (NodeControl control in m_nodeControls)
            {
                NodeCheckBox box = control as NodeCheckBox;
                if (box != null && box.EditEnabled)
                {
                    box.SetCheckState(node, e.Node.Checked ? CheckState.Checked : CheckState.Unchecked);
                    break;
                }
            }
        }

        protected override void OnItemDrag(ItemDragEventArgs e)
        {
            object item = e.Item;
            TreeNode viewNode = item as TreeNode;
            if (viewNode != null && viewNode.Tag is TreeNodeAdv)
            {
                TreeNodeAdv node = (TreeNodeAdv)viewNode.Tag;
                if (!node.IsSelected)
                {
                    SetSelected(node, true, false);
                }
                item = m_selection.ToArray();
            }
            base.OnItemDrag(new ItemDragEventArgs(e.Button, item));
        }

        /// <summary>
        /// Opens the editor of the first node control that may edit the row; x picks the column
        /// when the view shows columns.
        /// </summary>
        internal void ShowEditor(TreeNodeAdv node, int x)
        {
            HideEditor(true);
            foreach (NodeControl control in m_nodeControls)
            {
                EditableControl editable = control as EditableControl;
                int left = 0;
                for (int i = 0; i < control.Column && i < m_columns.Count; i++)
                {
                    left += m_columns[i].Width;
                }
                int width = UseColumns && control.Column < m_columns.Count ? m_columns[control.Column].Width : 0;
                if (editable == null || !editable.EditEnabled || !editable.CanEditNode(node))
                {
                    continue;
                }
                if (UseColumns && x >= 0 && (x < left || x >= left + width))
                {
                    continue;
                }
                Rectangle bounds = node.Bounds;
                if (UseColumns)
                {
                    bounds = new Rectangle(left, bounds.Top, width, bounds.Height);
                }
                EditorContext context = new EditorContext();
                context.CurrentNode = node;
                context.Owner = editable;
                context.Bounds = bounds;
                m_editor = editable.MakeEditor(node);
                m_editingControl = editable;
                m_editingNode = node;
                m_editor.Bounds = new Rectangle(bounds.Location, editable.GetEditorSize(context));
                m_editor.Leave += EditorLeave;
                m_editor.KeyDown += EditorKeyDown;
                Controls.Add(m_editor);
                m_editor.Focus();
                return;
            }
        }

        private void EditorLeave(object sender, EventArgs e)
        {
            HideEditor(true);
        }

        private void EditorKeyDown(object sender, KeyEventArgs e)
        {
            if (e.KeyCode == Keys.Enter)
            {
                HideEditor(true);
            }
        }

        /// <summary>
        /// Closes the open editor, handing its value to the node when apply is set.
        /// </summary>
        internal void HideEditor(bool apply)
        {
            if (m_editor == null)
            {
                return;
            }
            Control editor = m_editor;
            EditableControl owner = m_editingControl;
            TreeNodeAdv node = m_editingNode;
            m_editor = null;
            m_editingControl = null;
            m_editingNode = null;
            editor.Leave -= EditorLeave;
            editor.KeyDown -= EditorKeyDown;
            if (apply)
            {
                owner.ApplyChangesTo(node);
            }
            Controls.Remove(editor);
            editor.Dispose();
            owner.RaiseEditorHided();
            if (node.m_viewNode != null)
            {
                ShowRow(node);
            }
            Focus();
        }
    }
}
