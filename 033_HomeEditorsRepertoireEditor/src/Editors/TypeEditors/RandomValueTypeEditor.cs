/*
 * Drop-down editor for a random-value comparison. It shows a `RandomValueControl` built from the
 * current value. After the drop-down closes, it copies the control's left value, right value and
 * comparison type into a newly created compare value. When no editor service is available, it
 * returns that new compare value still empty, not the original.
 */
using System;
using System.ComponentModel;
using System.Drawing.Design;
using System.Windows.Forms.Design;
using System.Windows.Forms;
using Home.Editors.RepertoireEditor.Custom.Repertoire.SchemaTypes;
using Home.Editors.RepertoireEditor.Editors.TypeControls.Comparisons;
using Belravel.Atf.Dom;

namespace Home.Editors.RepertoireEditor.Editors.TypeEditors
{
	class RandomValueTypeEditor : UITypeEditor
	{
		public RandomValueTypeEditor()
		{
		}

		public override UITypeEditorEditStyle GetEditStyle(ITypeDescriptorContext context)
		{
			return UITypeEditorEditStyle.DropDown;
		}

		public override object EditValue(ITypeDescriptorContext context, IServiceProvider provider, object value)
		{
			m_editorService = provider.GetService(typeof(IWindowsFormsEditorService)) as IWindowsFormsEditorService;

			CompareValueType returnValue = new DomNode(Schema.compareValueType.Type).As<CompareValueType>();

			if (m_editorService != null)
			{
				RandomValueControl comparisonControl = new RandomValueControl(value);

				// Blocks until the drop-down is closed, so the values read below are the user's
				// final choices.
				m_editorService.DropDownControl(comparisonControl);

				m_editorService.CloseDropDown();
				
				returnValue.LHValue = comparisonControl.LHValue;
				returnValue.RHValue = comparisonControl.RHValue;
				returnValue.ComparisonType = comparisonControl.ComparisonType;
			}

			return returnValue;
		}

		private IWindowsFormsEditorService m_editorService;
	}
}
