using System;
using System.Windows.Forms;

using Belravel.Atf;
using Belravel.Atf.Adaptation;
using Belravel.Atf.Dom;

using Home.Editors.RepertoireEditor.Editors.TypeControls.ValueTypes.Base;
using Home.Editors.RepertoireEditor.Repertoire.SchemaTypes;

namespace Home.Editors.RepertoireEditor.Controls.ValueTypes
{
    public partial class IntegerRangeControl : UserControl, IValueControl
    {
        /// <summary>
        /// Min is set first, after Max when it exceeds the current Max, so its handler raises the
        /// max box's Minimum before Max is loaded. Both stored values must lie in 0 to 100000, with
        /// Min not above Max, or NumericUpDown throws ArgumentOutOfRangeException.
        /// </summary>
        public IntegerRangeControl(object value)
        {
            InitializeComponent();
            Initialize(value);
        }

        public void Initialize(object value)
        {
            if (value != null)
            {
                DomNode node = value.As<DomNode>();
                IntRangeValueType range = node.As<IntRangeValueType>();
                if (range.Min > m_minNumericUpDown.Maximum)
                    m_maxNumericUpDown.Value = range.Max;
                m_minNumericUpDown.Value = range.Min;
                m_maxNumericUpDown.Value = range.Max;
            }
        }

        public RepertoireValueType GetValue()
        {
            IntRangeValueType rv = new DomNode(Schema.intRangeValueType.Type).As<IntRangeValueType>();
            rv.Min = (int)m_minNumericUpDown.Value;
            rv.Max = (int)m_maxNumericUpDown.Value;
            return rv;
        }

        public RepertoireValueType Value
        {
            get
            {
                return GetValue();
            }
        }

        /// <summary>
        /// Each box's limit follows the other box's value, so Min can never exceed Max.
        /// </summary>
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
