/*
 * Shows a boolean as a False/True drop-down list and converts it between the combo box and
 * repertoire schema nodes. The constructor builds the designer controls and then loads the given
 * object. Value and AttributeValue each build a fresh DOM node from the current selection, as a
 * BooleanValueType or a BooleanRepertoireAttributeType.
 */
using System;
using System.Windows.Forms;
using Home.Editors.RepertoireEditor.Editors.TypeControls.ValueTypes.Base;
using Home.Editors.RepertoireEditor.Repertoire.SchemaTypes;
using Belravel.Atf.Dom;
using Belravel.Atf.Adaptation;

namespace Home.Editors.RepertoireEditor.Controls.ValueTypes
{
    public partial class BooleanValueControl : UserControl, IAttributeControl, IValueControl
	{
		public BooleanValueControl( object value )
		{
			InitializeComponent();
			Initialize( value );
		}

		public void Initialize( object value )
		{
			// Reset to index 0 (False) first. The typed overloads only ever move to index 1, so
			// null or an unrecognized object leaves False selected.
			m_comboBox.SelectedIndex = 0;
			if (value != null)
			{
				// A raw DomNode is adapted to whichever boolean type it supports before loading.
				if (value is DomNode)
				{
					DomNode node = value.As<DomNode>();
					if (node.Is<BooleanValueType>())
						Initialize( node.As<BooleanValueType>() );
					if (node.Is<BooleanRepertoireAttributeType>())
						Initialize( node.As<BooleanRepertoireAttributeType>() );
				}

				if (value is BooleanValueType)
					Initialize( value as BooleanValueType );
				if (value is BooleanRepertoireAttributeType)
					Initialize( value as BooleanRepertoireAttributeType );
			}
		}

		public void Initialize( BooleanValueType value )
		{
			if (value.Value)
				m_comboBox.SelectedIndex = 1;
		}

		public void Initialize( BooleanRepertoireAttributeType value )
		{
			if (value.Value)
				m_comboBox.SelectedIndex = 1;
		}

		public RepertoireValueType GetValue()
		{
			var repValue = new DomNode( Schema.booleanValueType.Type ).As<BooleanValueType>();
			// The selected item text, "False" or "True", is parsed, so index 1 yields true.
			Boolean booleanSelected = Boolean.Parse( m_comboBox.SelectedItem.ToString() );
			repValue.Value = booleanSelected;
			return repValue;
		}

		private RepertoireAttributeType GetAttribute()
		{
			BooleanRepertoireAttributeType repAttr = new DomNode( Schema.booleanRepertoireAttributeType.Type ).As<BooleanRepertoireAttributeType>();
			repAttr.Value = Boolean.Parse( m_comboBox.SelectedItem.ToString() );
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
