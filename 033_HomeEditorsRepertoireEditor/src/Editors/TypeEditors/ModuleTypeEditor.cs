using System;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Design;
using System.Windows.Forms.Design;
using System.Windows.Forms;
using System.Xml.Serialization;
using Belravel.Atf.Adaptation;
using Belravel.Atf.Dom;

using Home.Editors.RepertoireEditor.Repertoire.SchemaTypes;
using Home.Editors.RepertoireEditor.Repertoire.Modules;
using Schema = Home.Editors.RepertoireEditor.Schema;

namespace Home.Editors.RepertoireEditor.Editors.TypeEditors
{
    using Graphics = System.Drawing.Graphics;
	/// <summary>
	/// Offers the names of all modules of one type in the document that holds the edited node.
	/// </summary>
	class ModuleTypeEditor : UITypeEditor
	{
		public ModuleTypeEditor(Belravel.Atf.Dom.DomNodeType moduleType)
		{
		    m_moduleType = moduleType;
		}

		public override UITypeEditorEditStyle GetEditStyle(ITypeDescriptorContext context)
		{
			return UITypeEditorEditStyle.Modal;
		}

		public override object EditValue(ITypeDescriptorContext context, IServiceProvider provider, object value)
		{
			// Without the editor service, the value is returned unchanged.
			m_editorService = provider.GetService(typeof(IWindowsFormsEditorService)) as IWindowsFormsEditorService;

			object returnValue = value;
			
			if (m_editorService != null)
			{
				ListBox listBox = new ListBox();
				//get the root, to find the document we're in
				DomNode node = context.Instance.As<DomNode>();
				// Names come from the whole document reached through the root, not just from the
				// edited node.
				DomNode rootNode = node.GetRoot();
				Document document = rootNode.As<Document>();

				//Get all modules of type
				string[] moduleNames = document.NodeNamesOfType(m_moduleType);
				
				//Add all module names from document to list
				foreach (string module in moduleNames)
				{
					listBox.Items.Add(module);
				}

				//From checking MSDN documentation
				//If row too thin, horizontal scroll needed, causes unusual list layout
				float largestWidth = 0;
				float itemWidth = 0;

				using (Graphics graphics = listBox.CreateGraphics())
				{
					//get max width of all items
					foreach (string item in moduleNames)
					{
						itemWidth = graphics.MeasureString(item, listBox.Font).Width;
						largestWidth = Math.Max(largestWidth, itemWidth);
					}

					// This is the total height of the items. For example, 10 items of 13 px give
					// 130, and if that is more than the box shows, a vertical scrollbar will take
					// width.
					float fullwidth = moduleNames.Length * listBox.ItemHeight;
					if (fullwidth > listBox.Height - 4)
					{
						//add space for scrollbar   
						largestWidth += SystemInformation.VerticalScrollBarWidth;
					}

					if(largestWidth > listBox.Width)
					{
						// The list only grows to fit, with a 6 px margin, and never shrinks.
						listBox.Width = (int)largestWidth + 6;
					}
				}
                
				// Any selection closes the drop-down, so one click picks. DropDownControl returns
				// only after closing.
				listBox.SelectedIndexChanged += new EventHandler(listBox_SelectedIndexChanged);
				//now show it
				m_editorService.DropDownControl(listBox);

				//we have finished, and the selected item is saved in the selected item
				if (listBox.SelectedItem != null)
				{
					// Nothing is preselected, so closing without a click keeps the original value.
					returnValue = listBox.SelectedItem.ToString();
				}
			}
			return returnValue;
		}

		void listBox_SelectedIndexChanged(object sender, EventArgs e)
		{
			m_editorService.CloseDropDown();
		}

		private IWindowsFormsEditorService          m_editorService;
		private Belravel.Atf.Dom.DomNodeType				m_moduleType;
	}
}
