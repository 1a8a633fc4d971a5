using System.Windows.Forms;
using System.Windows.Forms.Design;
using System.Drawing.Design;
using System.ComponentModel;
using System.Drawing;
using Home.Object;
using Home.Core;


namespace Home.Editors
{
    /// <summary>
    /// This is a property holder for the editor checkbox
    /// </summary>  
    public class CheckBoxInPropertyGrid
    {
        bool _cb = false;

        /// <summary>
        /// Links Cb to Editor_CheckBox, which paints the value cell as a checkbox.
        /// </summary>
        [Editor(typeof(Editor_CheckBox), typeof(UITypeEditor))]
        public bool Cb
        {
            get { return _cb; }
            set { _cb = value; }
        }
    }

    /// <summary>
    /// Represents the CheckBox for use in a property cell instead of a combobox. 
    /// </summary>
    public class Editor_CheckBox : UITypeEditor 
	{ 
        /// <summary>
        /// Indicates if a painting operation is supported
        /// </summary>
        public override bool GetPaintValueSupported(ITypeDescriptorContext context)
        {
            // Always true, so the grid calls PaintValue to draw the checkbox in the value cell.
            return true;
        }

		/// <summary>
		/// Context.Instance must be a CheckBoxInPropertyGrid, or the cast throws
		/// InvalidCastException. The drawn state comes from the instance's Cb, not from e.Value.
		/// </summary>
		public override void PaintValue(PaintValueEventArgs e) 
		{
            // Where the rectangle is checks to see if its checked or not
            CheckBoxInPropertyGrid value = (CheckBoxInPropertyGrid)e.Context.Instance;

            // Draw the checkbox.
            ControlPaint.DrawCheckBox( e.Graphics, e.Bounds, (value.Cb) ? ButtonState.Checked : ButtonState.Normal );
		}
	}
}
