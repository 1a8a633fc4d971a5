/*
 * Drop-down editor for a list of spawn actions. It walks from the edited DOM node to the root to
 * find the document, shows a `SpawnActionControl` for it, and returns the control's value once the
 * drop-down closes. That value is a string value for one action, or a string selection otherwise.
 * With no editor service it returns null.
 */
using System;
using System.ComponentModel;
using System.Drawing.Design;
using System.Windows.Forms.Design;
using System.Windows.Forms;

using Belravel.Atf.Dom;
using Belravel.Atf.Adaptation;

using Home.Editors.RepertoireEditor.Repertoire.SchemaTypes;
using Home.Editors.RepertoireEditor.Repertoire.Modules;
using Home.Editors.RepertoireEditor.Editors.TypeControls.Output;

namespace Home.Editors.RepertoireEditor.Editors.TypeEditors
{
	internal class SpawnActionTypeEditor : UITypeEditor
	{
		public SpawnActionTypeEditor()
		{
		}

		public override UITypeEditorEditStyle GetEditStyle(ITypeDescriptorContext context)
		{
			return UITypeEditorEditStyle.DropDown;
		}

		public override object EditValue(ITypeDescriptorContext context, IServiceProvider provider, object value)
		{
			m_editorService = provider.GetService(typeof(IWindowsFormsEditorService)) as IWindowsFormsEditorService;

			RepertoireValueType retValue = null;

			if (m_editorService != null)
			{

				//context.Instance causes problem, selects current parent(which is an inner type node)
				//so we have to manually find the document
				DomNode node = context.Instance.As<DomNode>();
				// The document is taken from the root, because the context instance can be an
				// inner node rather than the document.
				DomNode rootNode = node.GetRoot();

				Document doc = null;
				// `doc` stays null when the root does not adapt to `Document`.
				if (rootNode.Is<Document>())
				{
					doc = rootNode.As<Document>();
				}
				SpawnActionControl comparisonControl = new SpawnActionControl(doc,value);
				m_editorService.DropDownControl(comparisonControl);
				// Read after `DropDownControl` returns, so it reflects the rows as the user left
				// them.
				retValue = comparisonControl.Value;
			}
            
			return retValue;
		}

		private IWindowsFormsEditorService m_editorService;
	}
}
