// Stand-in for the outside tree control library: the node controls that say what a row shows and how it is edited. Written from this project's callers.
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Reflection;
using System.Windows.Forms;

namespace Aga.Controls.Tree.NodeControls
{
    /// <summary>
    /// Where an editor is opened: the row, its bounds and the control that edits.
    /// </summary>
    public class EditorContext
    {
        public TreeNodeAdv CurrentNode { get; set; }
        public Control Editor { get; set; }
        public NodeControl Owner { get; set; }
        public Rectangle Bounds { get; set; }
    }

    /// <summary>
    /// One part of a row of a TreeViewAdv.
    /// </summary>
    public abstract class NodeControl : Component
    {
        private TreeViewAdv m_parent;

        [Browsable(false)]
        public TreeViewAdv Parent
        {
            get { return m_parent; }
            set { m_parent = value; }
        }

        /// <summary>
        /// The column the control shows in when the view shows columns.
        /// </summary>
        public int Column { get; set; }

        public IToolTipProvider ToolTipProvider { get; set; }

    }

    /// <summary>
    /// A node control that reads and writes a property of the model item, named by DataPropertyName.
    /// </summary>
    public abstract class BindableControl : NodeControl
    {
        private string m_dataPropertyName = string.Empty;

        public string DataPropertyName
        {
            get { return m_dataPropertyName; }
            set { m_dataPropertyName = value ?? string.Empty; }
        }

        private PropertyInfo FindProperty(object item)
        {
            if (item == null || m_dataPropertyName.Length == 0)
            {
                return null;
            }
            // Only public instance properties are found here, so a field named by DataPropertyName
            // gives no value in this stub, unlike the library, which also falls back to a field of
            // that name.
            return item.GetType().GetProperty(m_dataPropertyName, BindingFlags.Public | BindingFlags.Instance | BindingFlags.FlattenHierarchy);
        }

        public virtual object GetValue(TreeNodeAdv node)
        {
            PropertyInfo property = FindProperty(node.Tag);
            return property == null ? null : property.GetValue(node.Tag, null);
        }

        public virtual void SetValue(TreeNodeAdv node, object value)
        {
            PropertyInfo property = FindProperty(node.Tag);
            if (property == null || !property.CanWrite)
            {
                return;
            }
            Type type = Nullable.GetUnderlyingType(property.PropertyType) ?? property.PropertyType;
            if (value != null && !type.IsInstanceOfType(value))
            {
                if (type.IsEnum)
                {
                    value = Enum.Parse(type, value.ToString());
                }
                else
                {
                    value = Convert.ChangeType(value, type);
                }
            }
            property.SetValue(node.Tag, value, null);
        }
    }

    /// <summary>
    /// A bindable control whose value can be edited in place with an editor control.
    /// </summary>
    public abstract class EditableControl : BindableControl
    {
        private bool m_editEnabled = true;

        public bool EditEnabled
        {
            get { return m_editEnabled; }
            set { m_editEnabled = value; }
        }

        public event EventHandler EditorHided;

        protected virtual bool CanEdit(TreeNodeAdv node)
        {
            // Always true in this stub, so EditEnabled never stops editing here; in the library,
            // CanEdit also needs a non-null Tag and EditEnabled set.
            return true;
        }

        protected abstract Control CreateEditor(TreeNodeAdv node);

        protected abstract Size CalculateEditorSize(EditorContext context);

        protected abstract void DoApplyChanges(TreeNodeAdv node);

        public virtual void UpdateEditor(Control control)
        {
        }

        /// <summary>
        /// Closes the open editor; cancel drops what was typed.
        /// </summary>
        public void EndEdit(bool cancel)
        {
            if (Parent != null)
            {
                Parent.HideEditor(!cancel);
            }
        }

        public void BeginEdit()
        {
            if (Parent != null && Parent.SelectedNode != null)
            {
                Parent.ShowEditor(Parent.SelectedNode, -1);
            }
        }

        internal bool CanEditNode(TreeNodeAdv node)
        {
            return CanEdit(node);
        }

        internal Control MakeEditor(TreeNodeAdv node)
        {
            Control editor = CreateEditor(node);
            UpdateEditor(editor);
            return editor;
        }

        internal Size GetEditorSize(EditorContext context)
        {
            return CalculateEditorSize(context);
        }

        internal void ApplyChangesTo(TreeNodeAdv node)
        {
            DoApplyChanges(node);
        }

        internal void RaiseEditorHided()
        {
            if (EditorHided != null)
            {
                EditorHided(this, EventArgs.Empty);
            }
        }
    }

    /// <summary>
    /// A control showing a value as text.
    /// </summary>
    public abstract class BaseTextControl : EditableControl
    {
        public HorizontalAlignment TextAlign { get; set; }

        /// <summary>
        /// The text the row shows: the bound value, or the item itself without a DataPropertyName.
        /// </summary>
        public virtual string GetLabel(TreeNodeAdv node)
        {
            object value = DataPropertyName.Length == 0 ? node.Tag : GetValue(node);
            return FormatLabel(value);
        }

        protected virtual string FormatLabel(object value)
        {
            return value == null ? string.Empty : value.ToString();
        }

        protected override Size CalculateEditorSize(EditorContext context)
        {
            if (Parent != null && Parent.UseColumns)
            {
                return context.Bounds.Size;
            }
            return new Size(Math.Max(context.Bounds.Width, 100), context.Bounds.Height);
        }
    }

    /// <summary>
    /// Shows a value as text and edits it in a text box.
    /// </summary>
    public class NodeTextBox : BaseTextControl
    {
        private string m_text;

        protected override Control CreateEditor(TreeNodeAdv node)
        {
            TextBox box = new TextBox();
            box.TextAlign = TextAlign;
            box.Text = GetLabel(node);
            m_text = box.Text;
            box.TextChanged += delegate { m_text = box.Text; };
            box.KeyDown += EditorKeyDown;
            return box;
        }

        private void EditorKeyDown(object sender, KeyEventArgs e)
        {
            // Only Escape is handled in this stub, so Enter leaves the text box open; in the
            // library's text box, Enter closes the editor and applies the text.
            if (e.KeyCode == Keys.Escape)
            {
                EndEdit(true);
            }
        }

        protected override void DoApplyChanges(TreeNodeAdv node)
        {
            if (DataPropertyName.Length == 0)
            {
                Node item = node.Tag as Node;
                if (item != null)
                {
                    item.Text = m_text;
                }
                return;
            }
            SetValue(node, m_text);
        }
    }

    /// <summary>
    /// Shows a value as text and edits it by picking one of DropDownItems.
    /// </summary>
    public class NodeComboBox : BaseTextControl
    {
        private IList<object> m_dropDownItems = new List<object>();
        private object m_selected;

        public IList<object> DropDownItems
        {
            get { return m_dropDownItems; }
            set { m_dropDownItems = value ?? new List<object>(); }
        }

        protected override Control CreateEditor(TreeNodeAdv node)
        {
            ComboBox box = new ComboBox();
            box.DropDownStyle = ComboBoxStyle.DropDownList;
            object value = GetValue(node);
            List<object> items = new List<object>(m_dropDownItems);
            if (items.Count == 0 && value != null && value.GetType().IsEnum)
            {
                foreach (object item in Enum.GetValues(value.GetType()))
                {
                    items.Add(item);
                }
            }
            if (items.Count == 0 && value is bool)
            {
                items.Add(true);
                items.Add(false);
            }
            box.Items.AddRange(items.ToArray());
            box.SelectedItem = value;
            m_selected = value;
            box.SelectedIndexChanged += delegate { m_selected = box.SelectedItem; };
            return box;
        }

        protected override void DoApplyChanges(TreeNodeAdv node)
        {
            SetValue(node, m_selected);
        }
    }

    /// <summary>
    /// Shows an image of the row.
    /// </summary>
    public class NodeIcon : BindableControl
    {
        public override object GetValue(TreeNodeAdv node)
        {
            if (DataPropertyName.Length == 0)
            {
                Node item = node.Tag as Node;
                return item == null ? null : item.Icon;
            }
            return base.GetValue(node);
        }
    }

    /// <summary>
    /// Shows a check box bound to a bool or CheckState property of the item.
    /// </summary>
    public class NodeCheckBox : BindableControl
    {
        private bool m_editEnabled = true;

        public bool EditEnabled
        {
            get { return m_editEnabled; }
            set { m_editEnabled = value; }
        }

        public event EventHandler<TreePathEventArgs> CheckStateChanged;

        public CheckState GetCheckState(TreeNodeAdv node)
        {
            object value = DataPropertyName.Length == 0 && node.Tag is Node ? ((Node)node.Tag).CheckState : GetValue(node);
            if (value is CheckState)
            {
                return (CheckState)value;
            }
            if (value is bool)
            {
                return (bool)value ? CheckState.Checked : CheckState.Unchecked;
            }
            return CheckState.Unchecked;
        }

        public void SetCheckState(TreeNodeAdv node, CheckState value)
        {
            if (DataPropertyName.Length == 0 && node.Tag is Node)
            {
                ((Node)node.Tag).CheckState = value;
            }
            else
            {
                object current = GetValue(node);
                SetValue(node, current is CheckState ? (object)value : value == CheckState.Checked);
            }
            if (CheckStateChanged != null)
            {
                CheckStateChanged(this, new TreePathEventArgs(PathOf(node)));
            }
        }

        private static TreePath PathOf(TreeNodeAdv node)
        {
            List<object> path = new List<object>();
            while (node != null && node.Parent != null)
            {
                path.Insert(0, node.Tag);
                node = node.Parent;
            }
            return new TreePath(path.ToArray());
        }
    }
}
