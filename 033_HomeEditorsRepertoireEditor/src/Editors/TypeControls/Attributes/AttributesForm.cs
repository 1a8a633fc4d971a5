/*
 * Dialog that edits a list of attribute DOM nodes, with one AttributeControl row per node in a
 * top-down scrolling panel. The add button appends a blank row, and the delete button removes
 * every selected row. Value rebuilds the node list from the rows in display order.
 */
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;

using Belravel.Atf;
using Belravel.Atf.Adaptation;
using Belravel.Atf.Dom;
using Belravel.Atf.VersionControl;
using Belravel.Atf.Controls;
using Belravel.Atf.Controls.PropertyEditing;

using Home.Editors.RepertoireEditor.Repertoire.SchemaTypes;

namespace Home.Editors.RepertoireEditor.Editors.TypeControls.Attributes
{
	public partial class AttributesForm : Form
	{
		public AttributesForm(object value)
		{
			InitializeComponent();

			// set the icon
			Bitmap icon = (Bitmap)ResourceUtil.GetImage16(Resources.RepertoireImage);
			// Turns the 16-pixel repertoire bitmap into the form's window icon.
			Icon = Icon.FromHandle(icon.GetHicon());

			Initialize(value);
		}

		/// <summary>
		/// Only an IList of DomNode is read, and null or any other object adds nothing. The panel
		/// is not cleared first, so each call appends rows.
		/// </summary>
		public void Initialize(object value)
		{
			if (value != null)
			{
				IList<Belravel.Atf.Dom.DomNode> list = value as IList<Belravel.Atf.Dom.DomNode>;

				if (list != null)
				{
					foreach (Belravel.Atf.Dom.DomNode n in list)
					{
						RepertoireAttributeType attribute = n.As<RepertoireAttributeType>();

						AttributeControl control = new AttributeControl(attribute);
						m_flowLayoutPanel.Controls.Add(control);
					}
				}
			}
		}
		
		public List<DomNode> Value
		{
			get
			{
				return GetValue();
			}
		}

		/// <summary>
		/// Builds a new list on every read and skips any control that is not an AttributeControl.
		/// </summary>
		private List<DomNode> GetValue()
		{
			List<DomNode> value = new List<DomNode>();

			foreach (Control element in m_flowLayoutPanel.Controls)
			{
				if (element is AttributeControl)
				{
					value.Add((element as AttributeControl).Value);
				}
			}

			return value;
		}
		private void m_addButton_Click(object sender, System.EventArgs e)
		{
			var control = new AttributeControl(null);
			m_flowLayoutPanel.Controls.Add(control);
		}

		private void m_deleteButton_Click(object sender, System.EventArgs e)
		{
			// Copies the controls into an array first, because removing items from the collection
			// while enumerating it is not allowed.
			Control[] controls = new Control[m_flowLayoutPanel.Controls.Count];
			m_flowLayoutPanel.Controls.CopyTo(controls, 0);

			foreach (Control control in controls)
			{
				if (control is AttributeControl)
				{
					if ((control as AttributeControl).Selected)
					{
						m_flowLayoutPanel.Controls.Remove(control);
					}
				}
			}
		}
	}
}
