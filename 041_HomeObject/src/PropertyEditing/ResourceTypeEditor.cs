using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows;
using Home.Object;
using System.ComponentModel.Design.Serialization;
using System.Drawing.Design;
using System.Windows.Forms.Design;
using System.Windows.Forms;

namespace Home.Object.PropertyEditing
{
    /// <summary>
    /// This drop-down editor offers ObjectManager.Instance.AllowedResources as a list and returns
    /// the clicked entry.
    /// </summary>
    internal class ResourceTypeEditor : UITypeEditor
    {
        /// <summary>
        /// The service is held in a field so the selection handler can close the drop-down that
        /// EditValue opened.
        /// </summary>
        private IWindowsFormsEditorService m_editorService = null;

        public override object EditValue(ITypeDescriptorContext context, IServiceProvider provider, object value)
        {
            // Access the Property Browser's UI display service
            m_editorService =
                provider.GetService(typeof(IWindowsFormsEditorService)) as IWindowsFormsEditorService;

            if (m_editorService != null)
            {
                // Create a ListBox and populate it with the allowed resources.
                ListBox listBox1 = new ListBox();
                // The cast requires AllowedResources to be an object array, or one whose elements
                // are reference types.
                listBox1.Items.AddRange((object[])ObjectManager.Instance.AllowedResources);

                // Any selection change closes the drop-down at once, so a single click commits the
                // value.
                listBox1.SelectedIndexChanged += new EventHandler(ListBox_SelectedIndexChanged);


                // Drop the ListBox control down on top of the Properties window.
                // This method does not return until the drop-down control is closed. 
                m_editorService.DropDownControl(listBox1);

                // When the ListBox drop down closes, retrieve the value and pass it 
                // back to the Properties window. This return value is then displayed
                // as text next to the object's property name.
                if (listBox1.SelectedItem != null)
                {
                    // The selected item is returned as its list object, not converted to text.
                    return listBox1.SelectedItem;
                }

            }

            // If for some reason the editorService object is null, 
            // simply return the object unchanged.
            return value;
        }
        public void ListBox_SelectedIndexChanged(object sender, EventArgs e)
        {
            // Selection made, close the drop down.
            m_editorService.CloseDropDown();
        }

        public override UITypeEditorEditStyle GetEditStyle(ITypeDescriptorContext context)
        {
            return UITypeEditorEditStyle.DropDown;
        }
    }
}
