/*
 * Edits a floating-point Min/Max range with two linked spin boxes, where each change to one moves
 * the other's bound so Min cannot pass Max. Initialize loads a DOM range value, and GetValue
 * builds a new one from the boxes, narrowing their decimals to float.
 */
using System;
using System.Linq;
using System.Windows.Forms;

using Belravel.Atf;
using Belravel.Atf.Adaptation;
using Belravel.Atf.Dom;

using Home.Editors.RepertoireEditor.Editors.TypeControls.ValueTypes.Base;
using Home.Editors.RepertoireEditor.Repertoire.SchemaTypes;

namespace Home.Editors.RepertoireEditor.Controls.ValueTypes
{
    public partial class NumberRangeControl : UserControl, IValueControl
    {
        public NumberRangeControl(object value)
        {
            InitializeComponent();
            // Min is loaded first, unless it exceeds the current Max, so the linked bounds follow. Both values must lie in 0 to
            // 100000, with Min not above Max, or ArgumentOutOfRangeException is thrown.
            Initialize(value);
        }

        public void Initialize(object value)
        {
            if (value != null)
            {
                DomNode node = value.As<DomNode>();
                NumberRangeValueType range = node.As<NumberRangeValueType>();
                // Example: with the boxes at Min 2, Max 5, loading Min 8, Max 10: 8 exceeds the
                // min box's Maximum of 5, so Max goes to 10 first. Its handler lifts that Maximum
                // to 10, and Min 8 is then accepted.
                if (Convert.ToDecimal(range.Min) > m_minNumericUpDown.Maximum)
                    m_maxNumericUpDown.Value = Convert.ToDecimal(range.Max);
                m_minNumericUpDown.Value = Convert.ToDecimal(range.Min);
                m_maxNumericUpDown.Value = Convert.ToDecimal(range.Max);
            }
        }

        public RepertoireValueType GetValue()
        {
            NumberRangeValueType rv = new DomNode(Schema.numberRangeValueType.Type).As<NumberRangeValueType>();
            rv.Min = (float)m_minNumericUpDown.Value;
            rv.Max = (float)m_maxNumericUpDown.Value;
            return rv;
        }

        /// <summary>
        /// Each read builds a fresh DOM node, so two reads return distinct objects.
        /// </summary>
        public RepertoireValueType Value
        {
            get
            {
                return GetValue();
            }
        }


        private void m_minNumericUpDown_ValueChanged(object sender, EventArgs e)
        {
            m_maxNumericUpDown.Minimum = m_minNumericUpDown.Value;
        }

        private void m_maxNumericUpDown_ValueChanged(object sender, EventArgs e)
        {
            m_minNumericUpDown.Maximum = m_maxNumericUpDown.Value;
        }
    }
}
