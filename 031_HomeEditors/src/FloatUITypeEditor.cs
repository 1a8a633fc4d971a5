using System;
using System.ComponentModel;
using System.Windows.Forms;
using System.Windows.Forms.Design;
using System.Drawing;
using System.Drawing.Design;

namespace Home.Editors
{
    /// <summary>
    /// UI TypeEditor that allows us to register an editor for any float
    /// based element.  This type editor is aware of the name and value
    /// association representative of the float created via the DefineEnum
    /// method.  Invokes custom listbox to display selection options.
    /// </summary>
    public class FloatUITypeEditor : UITypeEditor
    {
        /// <summary>
        /// Create a new instance of the float editor.
        /// </summary>
        public FloatUITypeEditor()
            :
            base()
        {
        }

        /// <summary>
        /// Create a new instance of the float editor and define the text
        /// names for each of the text-value pairs of the float.
        /// </summary>
        /// <param name="names">Array containing the names of the float</param>
        public FloatUITypeEditor(string[] names)
            :
            base()
        {
            // Define the float with the given names.
            DefineEnum(names);
        }

        /// <summary>
        /// Create a new instance of the float editor and define a combination
        /// of the text names and float values for each of the valid values.
        /// </summary>
        /// <param name="names">Array containing the names of the values</param>
        /// <param name="values">Array containing the values of each of the names</param>
        public FloatUITypeEditor(string[] names, float[] values)
            :
            base()
        {
            // Define the float with the given names and values.
            DefineEnum(names, values);
        }

        /// <summary>
        /// Define the valid names of the float definition by parsing them from
        /// a string array where each entry has the format:
        /// <br />
        ///   &nbsp;&nbsp;&nbsp;&nbsp;Base=0
        /// <br />
        ///   &nbsp;&nbsp;&nbsp;&nbsp;Points=1.2
        /// <br />
        ///   &nbsp;&nbsp;&nbsp;&nbsp;Active=2
        /// <br />
        ///   &nbsp;&nbsp;&nbsp;&nbsp;Capturable=4
        /// <br />
        /// or just a number, which is then used as both the name and the value.
        /// </summary>
        /// <param name="names">String array containing value definitions</param>
        public void DefineEnum(string[] names)
        {
            // Parse the enumeration value-name definitions from the names.
            FloatUtil.ParseEnumDefinitions(names, out m_names, out m_values);
        }

        /// <summary>
        /// Define the valid names and values of the float.
        /// </summary>
        /// <param name="names">Array containing the names of the float</param>
        /// <param name="values">Array containing the values of each of the named float</param>
        public void DefineEnum(string[] names, float[] values)
        {
            // Names and values are parallel arrays: name i labels value i. Both must be present
            // and the same length, or an ArgumentException is thrown.
            if (names == null || values == null || names.Length != values.Length)
            {
                throw new ArgumentException("names and/or values null, or of unequal length");
            }

			m_names = names;
			m_values = values;
        }

        /// <summary>
        /// Get the edit style for the editor.
        /// </summary>
        /// <param name="context">Context of the editing</param>
        /// <returns>UITypeEditorEditStyle indicating a dropdown style editor</returns>
        public override UITypeEditorEditStyle GetEditStyle(ITypeDescriptorContext context)
        {
            // Indicate that we're using a dropdown.
            return UITypeEditorEditStyle.DropDown;
        }

        /// <summary>
        /// Edit's the value of the property grid item.
        /// </summary>
        /// <param name="context">Context of the editing</param>
        /// <param name="provider">Service provider for the editor</param>
        /// <param name="value">Value of the item being edited</param>
        /// <returns>The new value</returns>
        public override object EditValue(
            ITypeDescriptorContext context,
            IServiceProvider provider,
            object value)
        {
            // Get the editor service from the service provider.
            m_editorService = provider.GetService(typeof(IWindowsFormsEditorService))
                as IWindowsFormsEditorService;

            // Check that we have a valid editor service.
            if (m_editorService != null)
            {
                // Create and initialize our list box.
                ListBox listBox = new ListBox();

                // Add the names.
                for (int i = 0; i < m_names.Length; i++)
                {
                    // An entry is preselected when the current value equals its name or, as a
                    // boxed float, its value. A double or a numeric string never matches by value.
                    // If several entries match, the last one stays selected.
                    listBox.Items.Add(m_names[i]);

                    // Select the current value.
                    if (m_names[i].Equals(value) || m_values[i].Equals(value))
                    {
                        listBox.SelectedIndex = i;
                    }
                }

                // Calculate the required size of the listbox and
                // to better synchronize it with combo box.
                using (System.Drawing.Graphics g = listBox.CreateGraphics())
                {
                    // The widest name is measured in the list's own font so the drop-down can be
                    // widened to fit it.
                    float maxWidth = 0;
					float width = 0;
                    foreach (string name in m_names)
                    {
                        width = g.MeasureString(name, listBox.Font).Width;
                        maxWidth = Math.Max(maxWidth, width);
                    }

                    // Vertical space needed for every item. For example, 10 items with an
                    // ItemHeight of 13 need 130 px, and if the list is shorter than 134 px the
                    // scrollbar width is added to the width.
                    float requiredHeight = m_names.Length * listBox.ItemHeight;

                    // Pad it just a little.
                    if (requiredHeight > (listBox.Height - 4))
                    {
                        maxWidth += SystemInformation.VerticalScrollBarWidth;
                    }

                    // Set the width to the max width.
                    if (maxWidth > listBox.Width)
                    {
                        // The list only ever grows, to the measured width plus 6 px. A 150 px name
                        // plus a 17 px scrollbar gives 173 px. A list already wide enough keeps
                        // its width.
                        listBox.Width = (int)maxWidth + 6;
                    }
                }

                // Register to the onchangedhandler.
                listBox.SelectedIndexChanged +=
                    new System.EventHandler(this.listBox_SelectedIndexChanged);

                // Invoke the editing dropdown.
                m_editorService.DropDownControl(listBox);

                // Get the selected value.
                int index = listBox.SelectedIndex;
                // SelectedIndex is -1 only when nothing was preselected and nothing was picked,
                // and then the value is left as passed in. A preselected entry left untouched
                // returns its float, even if the value came in as a name.
                if (index >= 0)
                {
                    // Update the value.
                    value = m_values[index];
                }
            }


            // Without an editor service the value is returned unchanged.
            return value;
        }

        /// <summary>
        /// Closes the drop down on changing the selected index.
        /// </summary>
        /// <param name="sender">The object raising this event</param>
        /// <param name="e">The event arguments</param>
        private void listBox_SelectedIndexChanged(object sender, EventArgs e)
        {
            // Close the dropdown.
            m_editorService.CloseDropDown();
        }

		/// <summary>
		/// Set only by DefineEnum. The two arrays are indexed together.
		/// </summary>
		private string[] m_names;
		private float[] m_values;
        /// <summary>
        /// Kept in a field so the selection handler can close the drop-down. It is replaced on
        /// every EditValue call.
        /// </summary>
        private IWindowsFormsEditorService m_editorService;
    }
}
