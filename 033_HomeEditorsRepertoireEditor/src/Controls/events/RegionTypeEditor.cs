/*
 * Shows a drop-down list of `ObjectManager.SupportedLanguages` for a property and returns the
 * picked entry as a string. `EditValue` fetches the editor service and keeps it in a field so the
 * `SelectedIndexChanged` handler can close the drop-down. It fills and sizes a list box, then
 * blocks in `DropDownControl` until the list closes. If there is no editor service, or nothing is
 * selected, the incoming value is returned unchanged.
 */
using System;
using System.Windows.Forms.Design;
using System.Windows.Forms;
using System.Drawing.Design;
using System.ComponentModel;
using System.Drawing;
using Belravel.Atf.Dom;

using Home.Object;

namespace Home.Editors.RepertoireEditor.Controls.events
{
    using Graphics = System.Drawing.Graphics;
	class RegionTypeEditor : UITypeEditor
	{
		public RegionTypeEditor()
		{
		}

		public override UITypeEditorEditStyle GetEditStyle(ITypeDescriptorContext context)
		{
			return UITypeEditorEditStyle.DropDown;
		}

		public override object EditValue(ITypeDescriptorContext context, IServiceProvider provider, object value)
		{
			m_editorService = provider.GetService(typeof(IWindowsFormsEditorService)) as IWindowsFormsEditorService;

			object returnValue = value;
			
			if (m_editorService != null)
			{
				ListBox listBox = new ListBox();

				//From checking MSDN documentation
				//If row too thin, horizontal scroll needed, causes unusual list layout

				for (int i = 0; i < ObjectManager.SupportedLanguages.Length; i++)
				{
					listBox.Items.Add(ObjectManager.SupportedLanguages[i]);
					// Preselects the entry equal to the current value. This runs before the
					// `SelectedIndexChanged` handler is attached, so the initial selection does
					// not close the drop-down.
					if (ObjectManager.SupportedLanguages[i].Equals(value))
					{
						listBox.SelectedIndex = i;
					}
				}

				float largestWidth = 0;
				float itemWidth = 0;

				using (Graphics graphics = listBox.CreateGraphics())
				{
					//get max width of all items
					foreach (string item in ObjectManager.SupportedLanguages)
					{
						// Measures each entry in the list box's own font, so the width matches how
						// the text is drawn.
						itemWidth = graphics.MeasureString(item, listBox.Font).Width;
						largestWidth = Math.Max(largestWidth, itemWidth);
					}

					// Total height of all rows (item count times `ItemHeight`), compared against
					// the box height less a small border allowance. If the rows overflow, a
					// vertical scrollbar will appear and take up width.
					float fullwidth = ObjectManager.SupportedLanguages.Length * listBox.ItemHeight;
					if (fullwidth > listBox.Height - 4)
					{
						//add space for scrollbar   
						largestWidth += SystemInformation.VerticalScrollBarWidth;
					}

					if(largestWidth > listBox.Width)
					{
						// Widens the box only when the text needs more room than its default
						// width, adding a few pixels of padding.
						listBox.Width = (int)largestWidth + 6;
					}
				}
                
				// Attached only after filling and preselecting, so the first selection change is
				// the user's click, which closes the list at once.
				listBox.SelectedIndexChanged += new EventHandler(listBox_SelectedIndexChanged);
				//now show it
				m_editorService.DropDownControl(listBox);

				//we have finished, and the selected item is saved in the selected item
				if (listBox.SelectedItem != null)
				{
					// Converts the chosen entry to a string whatever type the original value had.
					returnValue = listBox.SelectedItem.ToString();
				}
			}
			return returnValue;
		}

		void listBox_SelectedIndexChanged(object sender, EventArgs e)
		{
			//Close the listbox
			m_editorService.CloseDropDown();
		}

		private IWindowsFormsEditorService m_editorService;
	}
}
