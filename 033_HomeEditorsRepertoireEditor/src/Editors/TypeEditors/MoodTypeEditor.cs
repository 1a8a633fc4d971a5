/*
 * Lets a user pick a mood from a drop-down list whose entries are the names of the enum registered
 * under "mood_enum" in RepertoireConfig. Before the list box is shown, it is widened to fit its
 * longest name. Choosing an entry closes the drop-down at once, and the result is the selected
 * position as a string, not the name.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing.Design;
using System.Linq;
using System.Windows.Forms;
using System.Windows.Forms.Design;
using Home.Editors.RepertoireEditor.Runtime;


namespace Home.Editors.RepertoireEditor.Editors.TypeEditors
{
    class MoodTypeEditor : UITypeEditor
    {
        private IWindowsFormsEditorService m_editorService;

        public MoodTypeEditor()
        {
        }

        public override UITypeEditorEditStyle GetEditStyle(ITypeDescriptorContext context)
        {
            return UITypeEditorEditStyle.Modal;
        }

        /// <summary>
        /// Returns an empty array when no "mood_enum" entry exists, which leaves the drop-down
        /// empty and the original value unchanged.
        /// </summary>
        private string[] GetMoodLiterals() {
            List<String> literals = new List<string>();
            RepertoireConfig config = RepertoireConfig.GetInstance();

            Dictionary<string, System.Type> enums = config.GetEnums();

            if (enums.ContainsKey("mood_enum")) {
                Type t = enums["mood_enum"];
                literals.AddRange(Enum.GetNames(t));
            }
            return literals.ToArray();
        }

        public override object EditValue(ITypeDescriptorContext context, IServiceProvider provider, object value)
        {
            m_editorService = provider.GetService(typeof(IWindowsFormsEditorService)) as IWindowsFormsEditorService;
            object val = value;
            if (m_editorService != null)
            {
                ListBox listBox = new ListBox();

                string[] items = GetMoodLiterals();
                foreach (string item in items)
                {
                    listBox.Items.Add(item);
                }

                //Resize the ListBox so that there are no scroll bars
                using (var g = listBox.CreateGraphics())
                {
                    float maxSizeWidth = 0;
                    foreach (string item in items)
                    {
                        float itemWidth = g.MeasureString(item, listBox.Font).Width;
                        maxSizeWidth = Math.Max(maxSizeWidth, itemWidth);
                    }

                    //Resize the ListBox height
                    float sizeHeight = (float)(items.Length * listBox.ItemHeight);

                    //ListBox has a vertical scroll bar, so resize the dropdown
                    int vertScrollWidth = SystemInformation.VerticalScrollBarWidth;
                    // If all items need more height than Height minus 4, a scroll bar will appear,
                    // so its width is reserved. For example, 8 items of 13 pixels need 104, which
                    // exceeds 92 for a box 96 pixels high.
                    if (sizeHeight > (listBox.Height - 4))
                    {
                        maxSizeWidth += SystemInformation.VerticalScrollBarWidth;
                    }

                    if (maxSizeWidth > listBox.Width)
                    {
                        // The box is only ever widened, never narrowed. A widest item of 150.7
                        // pixels truncates to 150 and gives a width of 156.
                        listBox.Width = ((int)maxSizeWidth) + 6;
                    }
                }

                // Selecting an item closes the drop-down immediately, which ends the blocking
                // DropDownControl call below.
                listBox.SelectedIndexChanged += new EventHandler(listBox_SelectedIndexChanged);

                m_editorService.DropDownControl(listBox);

                if (listBox.SelectedItem != null)
                {
                    // The index is returned, not the text, e.g. "2" for the third literal. If
                    // nothing was selected, the incoming value is returned unchanged.
                    val = listBox.SelectedIndex.ToString();
                }
            }

            return val;
        }

        void listBox_SelectedIndexChanged(object sender, EventArgs e)
        {
            m_editorService.CloseDropDown();
        }
    }
}
