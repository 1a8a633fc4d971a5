/*
 * Shows an integer repertoire value, or an int attribute, in a numeric up-down box. The control
 * returns what the user set as a new DOM node. The constructor fills the box from whatever object
 * it is given. Each read of Value or AttributeValue builds a fresh node from the box's current
 * number.
 */
using System;
using System.Windows.Forms;
using Home.Editors.RepertoireEditor.Editors.TypeControls.ValueTypes.Base;
using Home.Editors.RepertoireEditor.Repertoire.SchemaTypes;
using Belravel.Atf.Dom;
using Belravel.Atf.Adaptation;

namespace Home.Editors.RepertoireEditor.Controls.ValueTypes
{
    public partial class IntegerValueControl : UserControl, IAttributeControl, IValueControl
	{
		public IntegerValueControl( object value )
		{
			InitializeComponent();
			Initialize( value );
		}

		/// <summary>
		/// Takes a DomNode that can be adapted to either int type, or an object already adapted to
		/// one of them. Null, or any other object, leaves the box as it is.
		/// </summary>
		public void Initialize( object value )
		{
			if (value != null)
			{
				if (value is DomNode)
				{
					DomNode node = value.As<DomNode>();
					if (node.Is<IntValueType>())
						Initialize( node.As<IntValueType>() );
					if (node.Is<IntRepertoireAttributeType>())
						Initialize( node.As<IntRepertoireAttributeType>() );
				}

				if (value is IntValueType)
					Initialize( value as IntValueType );
				if (value is IntRepertoireAttributeType)
					Initialize( value as IntRepertoireAttributeType );
			}
		}

		public void Initialize( IntValueType value )
		{
			// NumericUpDown throws when given a number outside its Minimum to Maximum range, and
			// the designer sets that Maximum to 100000.
			m_numericUpDown.Value = (decimal)value.Value;
		}

		public void Initialize( IntRepertoireAttributeType value )
		{
			m_numericUpDown.Value = (decimal)value.Value;
		}

		public RepertoireValueType GetValue()
		{
			// Each call makes a new detached node owned by the caller. The cast to int drops
			// nothing, since the box shows no decimal places.
			var repValue = new DomNode( Schema.intValueType.Type ).As<IntValueType>();
			repValue.Value = (int)m_numericUpDown.Value;
			return repValue;
		}

		private RepertoireAttributeType GetAttribute()
		{
			// Same number as GetValue, but wrapped in an int attribute node.
			var repAttr = new DomNode( Schema.intRepertoireAttributeType.Type ).As<IntRepertoireAttributeType>();
			repAttr.Value = (int)m_numericUpDown.Value;
			return repAttr;
		}

		#region IAttributeControl Members

		/// <summary>
		/// Computed on every read, so two reads give two separate nodes.
		/// </summary>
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
