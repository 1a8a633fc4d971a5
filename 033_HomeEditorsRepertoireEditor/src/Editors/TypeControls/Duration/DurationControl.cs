/*
 * Optional duration editor: a checkbox turns a value editor on or off, and the editor is limited
 * to number and number range types. Value yields null while the box is unchecked.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;

using Belravel.Atf.Dom;
using Belravel.Atf.Controls.PropertyEditing;

using Home.Editors.RepertoireEditor.Runtime;
using Home.Editors.RepertoireEditor.Repertoire.SchemaTypes;

using Home.Editors.RepertoireEditor.Editors.TypeControls.ValueTypes.Base;
using Home.Editors.RepertoireEditor.Controls.ValueTypes;


namespace Home.Editors.RepertoireEditor.Editors.TypeControls.Duration
{
    public partial class DurationControl : UserControl, IValueControl
    {
        private ValueSelectControl m_valueControl;

        public DurationControl(RepertoireConfig config, object value)
        {
            InitializeComponent();

            var list = new List<DomNodeType>();
            // Only these two schema types can be chosen for the duration.
            list.Add(Schema.numberValueType.Type);
            list.Add(Schema.numberRangeValueType.Type);

            // This control is created before the checkbox is changed below, because unchecking the
            // box fires EnabledBoxChanged, which disables it.
            m_valueControl = new ValueSelectControl("Value", list, value);
            m_controlPanel.Controls.Add(m_valueControl);

            // uncheck the control if the value is null
            if (value == null)
            {
                // The designer starts the box checked, so only a null value unchecks it.
                m_enabledCheckBox.Checked = false;
            }
        }

        private RepertoireValueType GetValue()
        {
            RepertoireValueType newValue = null;

            // Anything the disabled editor still holds is ignored while the box is unchecked.
            if (m_enabledCheckBox.Checked)
            {
                newValue = m_valueControl.Value;
            }

            return newValue;
        }

        public RepertoireValueType Value
        {
            get
            {
                return GetValue();
            }
        }

        // If the box is checked the value is required
        private void EnabledBoxChanged(object sender, System.EventArgs e)
        {
            // If the checkbox is not checked disable the value control
            if (!m_enabledCheckBox.Checked)
            {
                m_valueControl.Enabled = false;
            }
            else
            {
                m_valueControl.Enabled = true;
            }
        }
    }
}
