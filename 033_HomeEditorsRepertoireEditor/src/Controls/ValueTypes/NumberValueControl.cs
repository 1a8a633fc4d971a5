/*
 * Edits a single number with a NumericUpDown and converts it between the control and repertoire
 * schema nodes, either a NumberValueType or a FloatRepertoireAttributeType. The constructor loads
 * the given object once. Value and AttributeValue each build a new DOM node from the current
 * control value.
 */
using System;
using System.Windows.Forms;
using Home.Editors.RepertoireEditor.Editors.TypeControls.ValueTypes.Base;
using Home.Editors.RepertoireEditor.Repertoire.SchemaTypes;
using Belravel.Atf.Dom;
using Belravel.Atf.Adaptation;

namespace Home.Editors.RepertoireEditor.Controls.ValueTypes
{
    public partial class NumberValueControl : UserControl, IAttributeControl, IValueControl
	{
		public NumberValueControl( object value )
		{
			InitializeComponent();
			Initialize( value );
		}

		public void Initialize( object value )
		{
			// Null or an unrecognized object leaves the designer value, 0, in place.
			if (value != null)
			{
				if (value is DomNode)
				{
					DomNode node = value.As<DomNode>();
					if (node.Is<NumberValueType>())
						Initialize( node.As<NumberValueType>() );
					if (node.Is<FloatRepertoireAttributeType>())
						Initialize( node.As<FloatRepertoireAttributeType>() );
				}

				if (value is NumberValueType)
					Initialize( value as NumberValueType );
				if (value is FloatRepertoireAttributeType)
					Initialize( value as FloatRepertoireAttributeType );
			}
		}

		public void Initialize( NumberValueType value )
		{
			// The up-down accepts 0 to 100000 (the default Minimum and the designer Maximum), and
			// NumericUpDown rejects a value outside that range.
			m_numericUpDown.Value = (decimal)(float)value.Value;
		}

		public void Initialize( FloatRepertoireAttributeType value )
		{
			m_numericUpDown.Value = (decimal)(float)value.Value;
		}

		public RepertoireValueType GetValue()
		{
			var repValue = new DomNode( Schema.numberValueType.Type ).As<NumberValueType>();
			// The decimal is narrowed to float, so 0.1 is stored as the nearest float value.
			repValue.Value = (float)m_numericUpDown.Value;
			return repValue;
		}

		private RepertoireAttributeType GetAttribute()
		{
			var repAttr = new DomNode( Schema.floatRepertoireAttributeType.Type ).As<FloatRepertoireAttributeType>();
			repAttr.Value = (float)m_numericUpDown.Value;
			return repAttr;
		}

		#region IAttributeControl Members

		public RepertoireAttributeType AttributeValue
		{
			get { return GetAttribute(); }
		}

		#endregion

		#region IValueControl Members

		public RepertoireValueType Value
		{
			get { return GetValue(); }
		}

		#endregion
	}
}
