/*
 * Tree-view cell editor that edits a node's bound value through a fixed drop-down list of action
 * names supplied at construction. `CreateEditor` builds the combo box and selects the node's
 * current value when it is in the list. `m_value` tracks the selection through
 * `SelectedValueChanged`. `DoApplyChanges` writes `m_value` back to the node, and the combo's
 * handlers are removed when it is disposed.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using System.Collections.Generic;
using Aga.Controls.Tree;
using Aga.Controls.Tree.NodeControls;
using System.ComponentModel;

namespace Home.Editors.RepertoireEditor.Editors.TypeControls.Output.NodeControls
{
	public class ActionNodeControl : BaseTextControl
	{
		[DefaultValue(175)]
		public int EditorWidth
		{
			get { return m_editorWidth; }
			set { m_editorWidth = value; }
		}
		int m_editorWidth = 175;

		public ActionNodeControl( string[] actionNames)
		{
			m_actionNames = actionNames;
		}

		/// <summary>
		/// In column mode the editor fills the cell exactly; otherwise it is `EditorWidth` wide
		/// (175 by default) at the cell's height.
		/// </summary>
		protected override Size CalculateEditorSize(EditorContext context)
		{
			if (Parent.UseColumns)
			{
				Rectangle editorBounds = context.Bounds;
				return editorBounds.Size;
			}
			else
				return new Size(EditorWidth, context.Bounds.Height);
		}

		protected override Control CreateEditor(TreeNodeAdv node)
		{
			ComboBox cmb = new ComboBox();
			cmb.DropDownStyle = ComboBoxStyle.DropDownList;
            cmb.Items.AddRange(m_actionNames);
            // Selects the first name before any handler is attached. If the node's current value
            // is not in the list, the combo shows the first name, but `m_value` keeps the node's
            // value until the user picks something.
            cmb.SelectedIndex = 0;

			m_value = Convert.ToString(GetValue(node));
            int index = cmb.Items.IndexOf(m_value);
            if(index != -1)
			    cmb.SelectedIndex = cmb.Items.IndexOf(m_value);

			cmb.KeyDown += EditorKeyDown;
			cmb.SelectedValueChanged += EditorValueChanged;
			cmb.Disposed += EditorDisposed;
			return cmb;
		}

		void EditorValueChanged(object sender, EventArgs e)
		{
			m_value = (sender as ComboBox).SelectedItem.ToString();
		}

		/// <summary>
		/// Unhooks all three handlers so the disposed combo holds no references back to this
		/// control.
		/// </summary>
		void EditorDisposed(object sender, EventArgs e)
		{
			ComboBox cmb = sender as ComboBox;
			cmb.KeyDown -= EditorKeyDown;
			cmb.SelectedValueChanged -= EditorValueChanged;
			cmb.Disposed -= EditorDisposed;
		}

		public override void UpdateEditor(Control control)
		{
			ComboBox cmb = control as ComboBox;
            // Resynchronises a reused editor with the last tracked value; values not in the list
            // leave the selection as it is.
            int index = cmb.Items.IndexOf(m_value);
            if (index != -1)
                cmb.SelectedIndex = cmb.Items.IndexOf(m_value);
		}

		protected override void DoApplyChanges(TreeNodeAdv node)
		{
            // A string is itself `IComparable`, which is what `SetValue` accepts.
            IComparable value = Convert.ToString(m_value);
			
			SetValue(node, value);
		}

		void EditorKeyDown(object sender, KeyEventArgs e)
		{
			if (e.KeyCode == Keys.Escape)
				EndEdit(true);
		}

		string m_value;
        string[] m_actionNames;
	}
}
