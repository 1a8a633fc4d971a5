// Stand-in for the outside Pridaren framework: the editor-side property editing helpers (enumeration drop-down editor, read-only converter). Written from this project's callers.
using System;
using System.ComponentModel;
using System.Drawing.Design;
using System.Windows.Forms;
using System.Windows.Forms.Design;

namespace Pridaren.Editors.PropertyEditing
{
    /// <summary>
    /// Edits a value by choosing one of the given names in a drop-down list.
    /// </summary>
    public class EnumUITypeEditor : UITypeEditor
    {
        private string[] m_names;

        /// <summary>
        /// An editor whose names are set later, through Names.
        /// </summary>
        protected EnumUITypeEditor()
            : this(null)
        {
        }

        public EnumUITypeEditor(string[] names)
        {
            m_names = names ?? new string[0];
        }

        /// <summary>
        /// Sets the names offered.
        /// </summary>
        public void DefineEnum(string[] names)
        {
            m_names = names ?? new string[0];
        }

        public string[] Names
        {
            get { return m_names; }
            set { m_names = value ?? new string[0]; }
        }

        public override UITypeEditorEditStyle GetEditStyle(ITypeDescriptorContext context)
        {
            return UITypeEditorEditStyle.DropDown;
        }

        public override object EditValue(ITypeDescriptorContext context, IServiceProvider provider, object value)
        {
            IWindowsFormsEditorService service = provider == null ? null : (IWindowsFormsEditorService)provider.GetService(typeof(IWindowsFormsEditorService));
            if (service == null)
            {
                return value;
            }
            ListBox list = new ListBox();
            list.Items.AddRange(m_names);
            list.SelectedItem = value == null ? null : value.ToString();
            list.Click += delegate { service.CloseDropDown(); };
            service.DropDownControl(list);
            return list.SelectedItem ?? value;
        }
    }

    /// <summary>
    /// Shows a value as text and takes no edits.
    /// </summary>
    public class ReadOnlyConverter : TypeConverter
    {
        public override bool CanConvertFrom(ITypeDescriptorContext context, Type sourceType)
        {
            return false;
        }
    }
}
