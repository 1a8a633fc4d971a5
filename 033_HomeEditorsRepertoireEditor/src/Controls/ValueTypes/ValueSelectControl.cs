/*
 * Lets the user pick a value type from a drop-down and shows, in the lower split panel, the editor
 * control built for that type. Value reads from whichever editor is currently shown. Type names
 * and editor factories come from ValueControlAdapter's NameToType, TypeToName and TypeToControl
 * tables. Initialize fills the list with every known name or with a restricted set. It then
 * selects the type of a given value, or the first entry, and only after that hooks the selection
 * handler, so later selection changes rebuild the editor empty.
 */
using System.Collections.Generic;
using System.Windows.Forms;
using Home.Editors.RepertoireEditor.Editors.TypeControls.ValueTypes.Base;
using Home.Editors.RepertoireEditor.Repertoire.SchemaTypes;
using Belravel.Atf.Adaptation;
using Belravel.Atf.Dom;

namespace Home.Editors.RepertoireEditor.Controls.ValueTypes
{
    public partial class ValueSelectControl : UserControl, IValueControl
    {
        /// <summary>
        /// The editor currently hosted in Panel2. It is replaced on each swap, and Value delegates
        /// to it.
        /// </summary>
        IValueControl m_control;

        public ValueSelectControl(string groupName, object value)
        {
            InitializeComponent();
            Initialize(groupName, null, value);
        }

        public ValueSelectControl(string groupName, List<DomNodeType> restrictedTypes, object value)
        {
            InitializeComponent();
            Initialize(groupName, restrictedTypes, value);
        }

        private void Initialize(string groupName, List<DomNodeType> restrictedTypes, object value)
        {
            m_valueSelectGroupBox.Text = groupName;
            if (restrictedTypes == null)
            {
                foreach (string name in ValueControlAdapter.NameToType.Keys)
                    m_valueTypeComboBox.Items.Add(name);
            }
            else ApplyNewTypeRestrictions(restrictedTypes);

            if (value != null)
            {
                DomNode node = value.As<DomNode>();
                SelectType(node, value);
            }
            else
            {
                // With no value the first entry is selected and its editor is built directly,
                // because the selection handler is not attached yet and would not fire.
                m_valueTypeComboBox.SelectedIndex = 0;
                SwapControl(m_valueTypeComboBox.SelectedItem.ToString(),null);
            }
            m_valueTypeComboBox.SelectedIndexChanged += new System.EventHandler(SelectedTypeIndexChanged);
        }

        /// <summary>
        /// Requires at least one type, because index 0 is then selected. Every type must also have
        /// an entry in TypeToName. With a single type the drop-down is disabled, since there is
        /// nothing to choose.
        /// </summary>
        public void ApplyNewTypeRestrictions(List<DomNodeType> restrictedTypes)
        {
            m_valueTypeComboBox.Items.Clear();
            foreach (DomNodeType type in restrictedTypes)
                m_valueTypeComboBox.Items.Add(ValueControlAdapter.TypeToName[type]);

            m_valueTypeComboBox.SelectedIndex = 0;
            m_valueTypeComboBox.Enabled = m_valueTypeComboBox.Items.Count != 1;
        }
        

        private void SelectType(DomNode node, object value)
        {
            // A node type with no name mapping leaves both the selection and the editor untouched.
            if (ValueControlAdapter.TypeToName.ContainsKey(node.Type))
            {
                string name = ValueControlAdapter.TypeToName[node.Type];
                // FindString gives the index of the first item that starts with the name, or -1
                // when there is none.
                m_valueTypeComboBox.SelectedIndex = m_valueTypeComboBox.FindString(name);
                SwapControl(name, value);
            }
        }

        private void ResizeControl()
        {
            // The height is the panel's offset, plus the fixed top panel, plus the editor. With
            // the designer's offset of 16, a splitter distance of 25 and a 100-pixel editor, the
            // control becomes 141 high.
            int newHeight = m_splitContainer.Location.Y;
            newHeight += m_splitContainer.Panel1.Height;
            newHeight += (m_control as Control).Height;
            this.Height = newHeight;
        }

        private void SwapControl(string typename, object value)
        {
            DomNodeType type = ValueControlAdapter.NameToType[typename];
            m_control = ValueControlAdapter.TypeToControl[type].Invoke(value);
            m_splitContainer.Panel2.Controls.Clear();
            m_splitContainer.Panel2.Controls.Add(m_control as Control);
            ResizeControl();
        }

        private void SelectedTypeIndexChanged(object sender, System.EventArgs e)
        {
            // The selected item can be null while the list has no selection, and then nothing is
            // rebuilt.
            if (m_valueTypeComboBox.SelectedItem != null)
                SwapControl(m_valueTypeComboBox.SelectedItem.ToString(), null);
        }

        private void ValueTypeComboBoxKeyDown(object sender, KeyEventArgs e)
        {
            // Every key is marked suppressed, so typing does not reach the drop-down.
            e.SuppressKeyPress = true;
        }
        #region IValueControl

        public RepertoireValueType Value
        {
            get { return m_control.Value; }
        }

        #endregion
    }
}
