/*
 * Shows a string repertoire value, or a string attribute, in a text box. The control returns the
 * text as a new DOM node. The constructor fills the box from the object it is given. Value and
 * AttributeValue each wrap the box's current text in a fresh node on every read. The control works
 * like the integer control, with text in place of a number.
 */
using System;
using System.Windows.Forms;
using Home.Editors.RepertoireEditor.Editors.TypeControls.ValueTypes.Base;
using Home.Editors.RepertoireEditor.Repertoire.SchemaTypes;
using Belravel.Atf.Dom;
using Belravel.Atf.Adaptation;

namespace Home.Editors.RepertoireEditor.Controls.ValueTypes
{
    public partial class StringValueControl : UserControl, IAttributeControl, IValueControl
	{
		public StringValueControl( object value )
		{
			InitializeComponent();
			Initialize( value );
		}

		public void Initialize( object value )
		{
			if (value != null)
			{
				// A DomNode is adapted to whichever schema type it carries; a value of neither
				// type leaves the text unchanged.
				if (value is DomNode)
				{
					DomNode node = value.As<DomNode>();
					if (node.Is<StringValueType>())
						Initialize( node.As<StringValueType>() );
					if (node.Is<StringRepertoireAttributeType>())
						Initialize( node.As<StringRepertoireAttributeType>() );
				}

				// These checks catch an object that has already been adapted, rather than a raw
				// DomNode, by its own type.
				if (value is StringValueType)
					Initialize( value as StringValueType );
				if (value is StringRepertoireAttributeType)
					Initialize( value as StringRepertoireAttributeType );
			}
		}

		public void Initialize( StringValueType value )
		{
			// Setting TextBox.Text to null leaves the box empty.
			m_textBox.Text = value.Value;
		}

		public void Initialize( StringRepertoireAttributeType value )
		{
			m_textBox.Text = value.Value;
		}

		public RepertoireValueType GetValue()
		{
			// Each call makes a new detached node, so later edits in the box do not change a node
			// returned earlier.
			var repValue = new DomNode( Schema.stringValueType.Type ).As<StringValueType>();
			repValue.Value = m_textBox.Text;
			return repValue;
		}

		private RepertoireAttributeType GetAttribute()
		{
			// Same text as GetValue, but wrapped in a string attribute node.
			var repAttr = new DomNode( Schema.stringRepertoireAttributeType.Type ).As<StringRepertoireAttributeType>();
			repAttr.Value = m_textBox.Text;
			return repAttr;
		}

		#region IAttributeControl Members

		/// <summary>
		/// Computed on every read, so each read returns a separate node.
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
