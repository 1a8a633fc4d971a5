/*
 * Edits an ease-in or ease-out setting. A radio pair picks the curve, the group box title carries
 * the direction, and a ValueSelectControl in the lower split panel edits the duration. An existing
 * node supplies all three starting values; without one, the direction comes from the caller and
 * the curve defaults to linear. Value builds a new easeInOutType node from the current controls on
 * each read.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;

using Belravel.Atf.Dom;
using Belravel.Atf.Adaptation;

using Home.Editors.RepertoireEditor.Runtime;
using Home.Editors.RepertoireEditor.Repertoire.SchemaTypes;
using Home.Editors.RepertoireEditor.Controls.ValueTypes;

namespace Home.Editors.RepertoireEditor.Editors.TypeControls.EaseInOut
{
    public partial class EaseInOutControl : UserControl
    {
        private ValueSelectControl m_control;

        public EaseInOutControl(object value, String easeDirection, List<DomNodeType> restrictedTypes)
        {
            InitializeComponent();
            Initialize(value, easeDirection, restrictedTypes);
        }

        public EaseInOutType Value
        {
            get
            {
                return GetValue();
            }
        }

        public void Initialize(object value, String easeDirection, List<DomNodeType> restrictedTypes)
        {
            // create value
            object durationValue = null;
            String curveType = String.Empty;

            // is the animation node already in place
            if (value != null)
            {
                DomNode easeInOutNode = value.As<DomNode>();
                EaseInOutType easeInOutValue = easeInOutNode.As<EaseInOutType>();

                durationValue = easeInOutValue.Duration;
                // When a node is given, its stored direction overrides the easeDirection argument.
                easeDirection = easeInOutValue.Direction;
                curveType = easeInOutValue.CurveType;
            }

            // restrictedTypes limits which value types the duration editor offers.
            m_control = new ValueSelectControl("Duration", restrictedTypes, durationValue);

            // set the curve group
            m_curveGroup.Text = easeDirection;
            SetCurveType(curveType);

            // add the control to the panel's 2
            m_splitContainer.Panel2.Controls.Add(m_control);
        }

        /// <summary>
        /// Matches curveName against the s_curve radio's text, ignoring case. For example,
        /// "S_Curve" selects that radio, while an empty or unknown name leaves linear checked.
        /// </summary>
        private void SetCurveType(String curveName)
        {
            // set the default value to linear
            m_linearRadioButton.Checked = true;

            // set the curve type when the value is already transposed
            if (String.Compare(curveName, m_curveRadioButton.Text, true) == 0)
            {
                m_curveRadioButton.Checked = true;
            }
        }

        private String GetCurveType()
        {
            // The radio labels double as the stored curve names, so renaming them in the designer
            // changes what gets saved.
            String value = m_linearRadioButton.Text;

            if (m_curveRadioButton.Checked)
            {
                value = m_curveRadioButton.Text;
            }

            return value;
        }

        private EaseInOutType GetValue()
        {
            EaseInOutType easeInOut = new DomNode(Schema.easeInOutType.Type).As<EaseInOutType>();
            easeInOut.Duration = m_control.Value;
            easeInOut.CurveType = GetCurveType();
            // The direction is read back from the group box title that Initialize set.
            easeInOut.Direction = m_curveGroup.Text;

            return easeInOut;
        }
    }
}
