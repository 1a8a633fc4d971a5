/*
 * Drop-down property editor that lets the user pick a localised item reference of the editor's
 * last selected object, returning the picked reference or the unchanged value.
 */
using System;
using System.Drawing.Design;
using System.Windows.Forms;
using System.Windows.Forms.Design;
using System.Collections.Generic;
using System.ComponentModel;
using System.ComponentModel.Design;
using Home.Editors;

using Home.Object;

namespace Home.ObjectEditor.PropertyEditing
{
    class LocalisedTextEditor : UITypeEditor
    {
        public override object EditValue(ITypeDescriptorContext context, IServiceProvider provider, object value)
        {
            IWindowsFormsEditorService svc = provider.GetService(typeof(IWindowsFormsEditorService)) as IWindowsFormsEditorService;
            if (svc != null)
            {
                ComboBox comboBox = new ComboBox();
                comboBox.DropDownStyle = ComboBoxStyle.DropDownList;

                // The choices come from the last selected object, not from the component the grid
                // passes in context.
                List<ObjectLocalisedItem> items = ObjectEditorApplication.Editor.LastSelectedObject.LocalisedItems;
                
                foreach (ObjectLocalisedItem item in items)
                {
                    comboBox.Items.Add(item.Reference);
                }

                // FindStringExact returns -1 when the current value matches no reference, and that
                // index leaves nothing selected.
                int n = comboBox.FindStringExact(value.ToString());
                comboBox.SelectedIndex = n;

                // Blocks until the drop-down closes; if nothing is selected then, the original
                // value is returned.
                svc.DropDownControl(comboBox);

                if (comboBox.SelectedItem != null)
                {
                    value = comboBox.SelectedItem;
                }
            }
            return value;
        }

        public override UITypeEditorEditStyle GetEditStyle(ITypeDescriptorContext context)
        {
            return UITypeEditorEditStyle.DropDown;
        }
    }
}
