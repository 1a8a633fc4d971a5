using System;
using System.Windows.Forms;
using System.Drawing.Design;
using System.ComponentModel;

namespace Home.Editors
{
	/// <summary>
	/// Custom UITypeEditor that is initialized with the property's UITypeEditor 
	/// and an optional message to display before the property is actually changed.
	/// </summary>
	public class ConfirmEditor : UITypeEditor
	{
		private string m_triggerValue;
		private string m_message;
		private UITypeEditor m_uiTypeEditor;

		public ConfirmEditor(Home.Object.PropertyWarningMessage propertyWarningMessage, UITypeEditor editor)
		{
			m_triggerValue = propertyWarningMessage.TriggerValue;
			m_message = propertyWarningMessage.Message;
			m_uiTypeEditor = editor;
		}

		/// <summary>
		/// The remaining overrides delegate, so the grid shows exactly the wrapped editor's UI.
		/// </summary>
		public override UITypeEditorEditStyle GetEditStyle(ITypeDescriptorContext context)
		{
			return m_uiTypeEditor.GetEditStyle(context);
		}

		public override bool GetPaintValueSupported(ITypeDescriptorContext context)
		{
		   return m_uiTypeEditor.GetPaintValueSupported(context);
		}

		public override bool IsDropDownResizable
		{
			get
			{
				return m_uiTypeEditor.IsDropDownResizable;
			}
		}

		public override void PaintValue(PaintValueEventArgs e)
		{
			m_uiTypeEditor.PaintValue(e);
		}

		/// <summary>
		/// Runs the wrapped editor first, then asks for confirmation only when the new value's
		/// ToString exactly matches the trigger value. The comparison is case-sensitive.
		/// </summary>
		public override object EditValue(ITypeDescriptorContext context, IServiceProvider provider, object value)
		{
			object editValueResult = m_uiTypeEditor.EditValue(context, provider, value);
			// A null result skips the check and is returned as is.
			if (editValueResult != null)
			{
				// check if the edit meets the condition to alert the user
				string valueString = editValueResult.ToString();
				if (valueString == m_triggerValue)
				{
					// m_message should read as a complete sentence, e.g. "This resets the level.
					// Do you still wish to proceed?"
					string messageString =
						string.Format("{0} Do you still wish to proceed?", m_message);

					DialogResult result = MessageBox.Show(messageString, "Warning",
						MessageBoxButtons.YesNo, MessageBoxIcon.Exclamation);

					// if 'no' then return the current value
					// no real way of stopping '.' moving the PG focus back to the property value
					if (result == DialogResult.No)
						return value;
				}
			}
			return editValueResult;
		}
	}
}
