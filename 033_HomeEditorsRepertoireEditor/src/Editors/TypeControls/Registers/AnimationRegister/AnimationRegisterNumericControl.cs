using System;
using System.Drawing;
using System.Windows.Forms;
using System.ComponentModel;


using Aga.Controls.Tree;
using Aga.Controls.Tree.NodeControls;

namespace Home.Editors.RepertoireEditor.Editors.TypeControls.Registers.AnimationRegister
{
    /// <summary>
    /// Inline NumericUpDown editor for number and integer register rows. Range, decimal places and
    /// the target type are reset each time an editor is created.
    /// </summary>
    public class AnimationRegisterNumericControl : BaseTextControl
    {
        [DefaultValue(100)]
        public int EditorWidth
        {
            get { return _editorWidth; }
            set { _editorWidth = value;}
        }

        private int _editorWidth = 100;

        /// <summary>
        /// Carries the edited value from CreateEditor through ValueChanged to DoApplyChanges. The
        /// field lives on the shared control, not on the editor, so it holds one edit at a time.
        /// </summary>
        decimal m_value;//value of the NumericUpDown

        private System.Type m_underlyingType;//target conversion type for the value

        /// <summary>
        /// for number and int
        /// </summary>
        private decimal m_minimum;
        private decimal m_maximum;
        private int m_decimalPlaces;

        //constructor
        public AnimationRegisterNumericControl()
        {
            //just set them to max for now
            m_minimum = Int32.MinValue;
            m_maximum = Int32.MaxValue;
            m_decimalPlaces = 0;

            // default is int
            m_underlyingType = typeof(Int32);
        }

        //calculate editor size
        protected override Size CalculateEditorSize(EditorContext context)
        {
            // In column mode the editor fills the cell. Otherwise it is EditorWidth wide and as
            // tall as the row.
            if (Parent.UseColumns)
            {
                Rectangle r = context.Bounds;
                return r.Size;

            }
            else
            {
                return new Size(EditorWidth,context.Bounds.Height);
            }
        }

        //create numeric up/down
        protected override Control CreateEditor(TreeNodeAdv node)
        {
            // This is an exact type match, so a subclass of either node type gets the empty Panel
            // instead.
            if (node.Tag.GetType() == typeof(NumberRegisterNode) || node.Tag.GetType() == typeof(IntegerRegisterNode))
            {
                // Numbers get an effectively unbounded range and two decimal places. The
                // register's own Min and Max are not applied to the editor.
                if (node.Tag.GetType() == typeof(NumberRegisterNode))
                {
                    //set min max for numeric up/down
                    m_minimum = -Decimal.MaxValue;
                    m_maximum = Decimal.MaxValue;

                    m_decimalPlaces = 2;//2 decimal places for numbers

                    // target type for conversions
                    m_underlyingType = typeof(Double);
                }

                //integers use the default int settings
                if (node.Tag.GetType() == typeof(IntegerRegisterNode))
                {
                    // These settings must be restored here because the fields may still hold
                    // number settings from the previous edit.
                    m_minimum = Int32.MinValue;
                    m_maximum = Int32.MaxValue;
                    m_decimalPlaces = 0;
                    m_underlyingType = typeof(Int32);
                }

                // new numeric up down
                System.Windows.Forms.NumericUpDown editor = new System.Windows.Forms.NumericUpDown();

                // get node's value as a decimal
                m_value = Convert.ToDecimal(base.GetValue(node));

                // set bounds
                editor.Minimum = this.m_minimum;
                editor.Maximum = this.m_maximum;
                // Value is assigned only after Minimum and Maximum are set. The control's default
                // range is 0 to 100, and a value outside the current range throws
                // ArgumentOutOfRangeException. The Convert.ToDecimal above throws for values
                // beyond the decimal range.
                editor.Value = m_value;
                editor.DecimalPlaces = m_decimalPlaces;

                // add callbacks for events
                editor.KeyDown += new KeyEventHandler(EditorKeyDown);
                editor.ValueChanged += new EventHandler(EditorValueChanged);
                editor.Disposed += new EventHandler(EditorDisposed);

                // allow editing and enable
                editor.Enabled = true;
                editor.ReadOnly = false;

                return editor;
            }
            else
            {
                return new Panel();
            }
        }

        /// <summary>
        /// callback on value change
        /// </summary>
        /// <param name="sender">numeric up/down</param>
        /// <param name="e">arguments</param>
        private void EditorValueChanged(object sender, EventArgs e)
        {
            if (sender is NumericUpDown)
                m_value = (sender as NumericUpDown).Value;
        }

        /// <summary>
        /// release callbacks on dispose of editor
        /// </summary>
        /// <param name="sender">numeric up/down</param>
        /// <param name="e">arguments</param>
        private void EditorDisposed(object sender, EventArgs e)
        {
            // Detaches all three handlers so the disposed editor keeps no delegates pointing at
            // this shared control.
            if (sender != null)
            {
                System.Windows.Forms.NumericUpDown editor = sender as System.Windows.Forms.NumericUpDown;

                editor.KeyDown -= EditorKeyDown;
                editor.ValueChanged -= EditorValueChanged;
                editor.Disposed -= EditorDisposed;
            }
        }

        //update editor if changed
        public override void UpdateEditor(Control control)
        {
            if (control != null && control is NumericUpDown)
            {
                (control as NumericUpDown).Value = m_value;
            }
        }

        /// <summary>
        /// Apply Numeric changes to the underlying model
        /// </summary>
        /// <param name="node"></param>
        protected override void DoApplyChanges(TreeNodeAdv node)
        {
            // Converting decimal to Int32 rounds to nearest, ties to even, so 2.5 becomes 2.
            // Converting to Double may lose precision on long fractions.
            object convertedValue = Convert.ChangeType(m_value,m_underlyingType);
            this.SetValue(node, convertedValue);
        }

        /// <summary>
        /// Escape key, to cancel editing
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void EditorKeyDown(object sender, KeyEventArgs e)
        {
            // Escape ends the edit with the cancel flag set, so DoApplyChanges is not expected to
            // store m_value.
            if (e.KeyCode == Keys.Escape)
                EndEdit(true);
        }
    }
}
