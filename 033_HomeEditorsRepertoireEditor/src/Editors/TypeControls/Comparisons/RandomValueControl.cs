/*
 * Edits a comparison between an integer left value and an integer range or selection on the right,
 * with a comparison type between them. The constructor unpacks an existing compare value when the
 * argument adapts to one, and throws when its operand types differ from those. A null value, or
 * one that does not adapt, leaves all three child editors at their defaults. The three child
 * controls are stacked in a top-down flow panel. The public properties read the current value
 * straight from each child control on every call.
 */
using System.Windows.Forms;
using Belravel.Atf.Adaptation;
using System.Collections.Generic;

using Schema = Home.Editors.RepertoireEditor.Schema;
using RepertoireData = Home.Editors.RepertoireEditor.Repertoire;
using RepertoireCustom = Home.Editors.RepertoireEditor.Custom.Repertoire;
using Home.Editors.RepertoireEditor.Editors.TypeControls.Comparisons;
using Home.Editors.RepertoireEditor.Controls.Comparisons;
using Home.Editors.RepertoireEditor.Controls.ValueTypes;


namespace Home.Editors.RepertoireEditor.Editors.TypeControls.Comparisons
{
	public partial class RandomValueControl : UserControl
	{
		public RandomValueControl(object value)
		{
			InitializeComponent();

			object lhValue = null;
			object rhValue = null;
			string comparisonType = string.Empty;

			if (value != null)
			{
				RepertoireCustom.SchemaTypes.CompareValueType compareValue =
					value.As<RepertoireCustom.SchemaTypes.CompareValueType>();

				if (compareValue != null)
				{
					// Only an int left value paired with an int-range or int-selection right value
					// is accepted.
					if (compareValue.LHValue.Is<RepertoireData.SchemaTypes.IntValueType>() &&
						(compareValue.RHValue.Is<RepertoireData.SchemaTypes.IntRangeValueType>()
						|| compareValue.RHValue.Is<RepertoireData.SchemaTypes.IntSelectionValueType>()))
					{
						lhValue = compareValue.LHValue;
						rhValue = compareValue.RHValue;
						comparisonType = compareValue.ComparisonType;
					}
					else
					{
						// Any other operand pairing is rejected here rather than shown in controls
						// that cannot represent it.
						throw new System.Exception("Invalid types for random value control type");
					}
				}
			}

			m_lhControl = new IntegerValueControl(lhValue);
			m_lhControl.Show();

			// Restricts the right-hand selector to the same two types the constructor accepts, so
			// a value read back can be loaded again.
			List<Belravel.Atf.Dom.DomNodeType> allowedTypes = new List<Belravel.Atf.Dom.DomNodeType>();
			allowedTypes.Add(Schema.intRangeValueType.Type);
			allowedTypes.Add(Schema.intSelectionValueType.Type);

			m_rhControl = new ValueSelectControl("Value", allowedTypes, rhValue);
			m_rhControl.Show();

			m_comparisonControl = new ComparisonTypeControl(comparisonType);
			m_comparisonControl.Show();

			// Order of adding sets the on-screen order: left value, comparison, right value.
			m_flowLayoutPanel.Controls.Add(m_lhControl);
			m_flowLayoutPanel.Controls.Add(m_comparisonControl);
			m_flowLayoutPanel.Controls.Add(m_rhControl);
		}

		public RepertoireData.SchemaTypes.RepertoireValueType LHValue
		{
			get { return m_lhControl.Value; }
		}

		public RepertoireData.SchemaTypes.RepertoireValueType RHValue
		{
			get { return m_rhControl.Value; }
		}

		public string ComparisonType
		{
			get { return m_comparisonControl.Value; }
		}

		private IntegerValueControl m_lhControl;
		private ValueSelectControl m_rhControl;
		private ComparisonTypeControl m_comparisonControl;
	}
}
