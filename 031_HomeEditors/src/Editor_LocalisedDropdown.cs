/*
 * Offers a drop-down property editor over a dictionary. It shows each entry's value and returns
 * the shown text of the chosen entry. The constructor copies the pairs into a bound list in the
 * dictionary's enumeration order and sizes the ListBox to fit them. EditValue opens the list
 * through the editor service, and a mouse-up closes it.
 */
using System;
using System.Collections.Generic;
using System.Drawing.Design;
using System.ComponentModel;
using System.Windows.Forms.Design;
using System.Windows.Forms;

namespace Home.Editors
{
    public class Editor_LocalisedDropdown : System.Drawing.Design.UITypeEditor
    {
        IWindowsFormsEditorService _wfes;
        ListBox _listBox = new ListBox();

        public Editor_LocalisedDropdown(Dictionary<string, string> args)
        {
            var boundContent = new List<KeyValuePair<string, string>>();
            foreach (var key in args.Keys)
            {
                boundContent.Add(new KeyValuePair<string, string>(key, args[key]));
            }

            _listBox.DataSource = boundContent;
            // Binding shows the Value side of each pair, so _listBox.Text in EditValue is the
            // value text, not the key.
            _listBox.DisplayMember = "Value";
            int count = boundContent.Count;

            //manual style management
            _listBox.BorderStyle = BorderStyle.None;
            // Each entry gets one item height, so an empty dictionary gives a list of height zero.
            _listBox.Size = new System.Drawing.Size(_listBox.Size.Width, (_listBox.ItemHeight) * count );
            //custom event handler
            _listBox.MouseUp += new MouseEventHandler(CloseDropDown);
        }

        private void CloseDropDown(object sender, MouseEventArgs e)
        {
            _wfes.CloseDropDown();
        }

        public override object EditValue(ITypeDescriptorContext context, System.IServiceProvider provider, object value)
        {
            _wfes = provider.GetService(typeof(IWindowsFormsEditorService)) as IWindowsFormsEditorService;

            _wfes.DropDownControl(_listBox);
            // If nothing is selected, the property keeps its current value.
            if (_listBox.SelectedIndex == -1)
                return value;
            else
                return _listBox.Text;
        }

        public override UITypeEditorEditStyle GetEditStyle(ITypeDescriptorContext context)
        {
            return UITypeEditorEditStyle.DropDown;
        }
    }
}
