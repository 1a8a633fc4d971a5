/*
 * Offers a property-grid drop-down editor that lists strings and returns the one clicked.
 * SetContents keeps every Stride-th entry of a string list in a ListBox, and SetStyle sizes that
 * list. EditValue shows the ListBox through the editor service. A mouse-up in the list closes the
 * drop-down, which lets EditValue read the selection.
 */
using System;
using System.Collections.Generic;
using System.Drawing.Design;
using System.ComponentModel;
using System.Windows.Forms.Design;
using System.Windows.Forms;

namespace Home.Editors
{
    public class Editor_DropDown : UITypeEditor
    {
        IWindowsFormsEditorService _wfes;
        ListBox _listBox = new ListBox();
        Dictionary<string, string> _keyValues = new Dictionary<string,string>();

        /// <summary>
        /// This is the step between kept entries. With the default of 2, the list a, 1, b, 2 shows
        /// a and b. A new value only takes effect on the next SetContents call.
        /// </summary>
        public int Stride
        {
            get { return stride; }
            set { stride = value; }
        }
        private int stride = 2;

        public Editor_DropDown()
        {
            _listBox.MouseUp += new MouseEventHandler(_listBox_MouseUp);
        }

        public Editor_DropDown(List<string> args)
        {
            SetContents(args);
            //custom event handler
            _listBox.MouseUp += new MouseEventHandler(_listBox_MouseUp);
        }

        public void SetStyle()
        {
            //manual style management
            _listBox.BorderStyle = BorderStyle.None;
            // The height is one item height per entry, so every entry shows without scrolling. An
            // empty list gets a height of zero.
            _listBox.Size = new System.Drawing.Size(_listBox.Size.Width, (_listBox.ItemHeight) * _listBox.Items.Count );
        }

        private void _listBox_MouseUp(object sender, MouseEventArgs e)
        {
            _wfes.CloseDropDown();
        }

        public void SetContents(List<string> args)
        {
            _listBox.Items.Clear();
            for (int i = 0; i < args.Count; i += Stride)
            {
                _listBox.Items.Add(args[i]);
            }
            SetStyle();
        }

        public override object EditValue(ITypeDescriptorContext context, System.IServiceProvider provider, object value)
        {
            // This expects the provider to supply an IWindowsFormsEditorService, because the
            // mouse-up handler closes the drop-down through it.
            _wfes = provider.GetService(typeof(IWindowsFormsEditorService)) as IWindowsFormsEditorService;

            // This call blocks until the drop-down closes. The same ListBox is reused across
            // edits, so a selection made earlier is still in place on a later open.
            _wfes.DropDownControl(_listBox);
            if (_listBox.SelectedIndex == -1)
                return value;
            else
                return _listBox.Text;
        }

        public override System.Drawing.Design.UITypeEditorEditStyle GetEditStyle(ITypeDescriptorContext context)
        {
            return UITypeEditorEditStyle.DropDown;
        }
    }
}
