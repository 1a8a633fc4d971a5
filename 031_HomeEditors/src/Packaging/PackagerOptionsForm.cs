/*
 * Lets the user edit packager options in a property grid without touching the caller's object
 * until OK. The grid works on a Copy, and OK copies each readable and writable public property of
 * that copy back onto the original by reflection. Cancel simply drops the copy.
 */
using System.Windows.Forms;

namespace Home.Editors
{
	/// <summary>
	/// Shows a copy of the packager options in a property grid; OK copies the edits back. The
	/// caller saves them.
	/// </summary>
	public class PackagerOptionsForm : Form
	{
		public PackagerOptionsForm(PackagePluginOptions options)
		{
			m_options = options;
			// The grid edits only this copy, so Cancel leaves the original exactly as it was.
			m_edited = options.Copy();
			Text = "Packager Options";
			Width = 400;
			Height = 300;
			StartPosition = FormStartPosition.CenterParent;

			PropertyGrid grid = new PropertyGrid();
			grid.Dock = DockStyle.Fill;
			grid.SelectedObject = m_edited;

			FlowLayoutPanel buttons = new FlowLayoutPanel();
			buttons.Dock = DockStyle.Bottom;
			buttons.FlowDirection = FlowDirection.RightToLeft;
			buttons.Height = 34;
			Button cancel = new Button();
			cancel.Text = "Cancel";
			cancel.DialogResult = DialogResult.Cancel;
			Button ok = new Button();
			ok.Text = "OK";
			ok.Click += delegate
				{
					foreach (System.Reflection.PropertyInfo property in m_edited.GetType().GetProperties())
					{
						// Read-only and write-only properties are skipped; each other property
						// value is moved across from the copy.
						if (property.CanWrite && property.CanRead)
						{
							property.SetValue(m_options, property.GetValue(m_edited, null), null);
						}
					}
					DialogResult = DialogResult.OK;
					Close();
				};
			buttons.Controls.Add(cancel);
			buttons.Controls.Add(ok);
			AcceptButton = ok;
			CancelButton = cancel;

			Controls.Add(grid);
			Controls.Add(buttons);
		}

		private PackagePluginOptions m_options;
		private PackagePluginOptions m_edited;
	}
}
