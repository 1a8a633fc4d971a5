/*
 * In-place numeric editor for a tree-view cell. CreateEditor opens a NumericUpDown bounded by the
 * limits given at construction, and the editor's changes are mirrored into m_value. DoApplyChanges
 * converts that decimal to the underlying type and writes it back to the node. All editing state
 * sits in fields shared by whichever editor is open.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

using Aga.Controls.Tree;
using Aga.Controls.Tree.NodeControls;

namespace Home.Editors.RepertoireEditor.Controls.ValueTypes.Selection.NodeControls
{
    public class NumericNodeControl :BaseTextControl
    {
        /// <summary>
        /// Last value loaded into or typed in the open editor; UpdateEditor and DoApplyChanges both
        /// read it.
        /// </summary>
        private decimal m_value;
        private decimal m_minValue;
        private decimal m_maxValue;
        private int m_decimalPlaces;

        private Type m_underlyingType;

        /// <summary>
        /// Width of the editor
        /// </summary>
        [System.ComponentModel.DefaultValue(100)]
        public int EditorWidth
        {
            get { return _editorWidth; }
            set { _editorWidth = value; }
        }

        private int _editorWidth = 100;

        public NumericNodeControl(Type underlyingType, decimal min, decimal max, int decimalPlaces)
        {
            m_underlyingType = underlyingType;
            m_minValue = min;
            m_maxValue = max;
            m_decimalPlaces = decimalPlaces;
        }

        protected override Size CalculateEditorSize(EditorContext context)
        {
            // With columns on, the editor fills the cell; otherwise it is EditorWidth wide, 100 by
            // default, at the row's height.
            if (Parent.UseColumns)
            {
                Rectangle cellRect = context.Bounds;
                return cellRect.Size;
            }
            else
                return new Size(EditorWidth, context.Bounds.Height);
        }

        protected override Control CreateEditor(TreeNodeAdv node)
        {
            NumericUpDown numericEdit = new NumericUpDown();
            m_value = Convert.ToDecimal(GetValue(node));
            // Bounds are set before Value because a new NumericUpDown defaults to 0 to 100, so a
            // node value of 500 would otherwise be rejected; a value outside min to max still
            // throws ArgumentOutOfRangeException.
            numericEdit.Minimum = m_minValue;
            numericEdit.Maximum = m_maxValue;
            numericEdit.Value = m_value;
            numericEdit.DecimalPlaces = m_decimalPlaces;
            numericEdit.KeyDown += new KeyEventHandler(EditorKeyDown);
            numericEdit.ValueChanged += new EventHandler(EditorValueChanged);
            numericEdit.Disposed += new EventHandler(EditorDisposed);
            return numericEdit;
        }

        private void EditorValueChanged(object sender, EventArgs e)
        {
            m_value = (sender as NumericUpDown).Value;
        }

        private void EditorDisposed(object sender, EventArgs e)
        {
            NumericUpDown numericEdit = sender as NumericUpDown;
            // Handlers are detached so the disposed editor no longer updates m_value or reacts to
            // keys.
            numericEdit.KeyDown -= new KeyEventHandler(EditorKeyDown);
            numericEdit.ValueChanged -= new EventHandler(EditorValueChanged);
            numericEdit.Disposed -= new EventHandler(EditorDisposed);
        }

        public override void UpdateEditor(Control control)
        {
            (control as NumericUpDown).Value = m_value;
        }

        protected override void DoApplyChanges(TreeNodeAdv node)
        {
            // Example: with typeof(int), the decimal 12 becomes the int 12 before the node's bound
            // property is set.
            object newValue = Convert.ChangeType(m_value, m_underlyingType);
            SetValue(node, newValue);
        }

        private void EditorKeyDown(object sender, KeyEventArgs e)
        {
            if (e.KeyCode == Keys.Escape)
                EndEdit(true);
        }
    }
}
