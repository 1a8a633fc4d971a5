using Pridaren.Dom;

namespace SceneEditor.Fixer.Fixes
{
	/// <summary>
	/// Overwrites the parameter's value with the value chosen when the problem was found, so
	/// repeated calls give the same result.
	/// </summary>
	public class InvalidParameterFix : SceneFix
	{
		public InvalidParameterFix(DomObject parameter, object fixedValue)
		{
			m_parameter = parameter;
			m_fixedValue = fixedValue;
		}

		/// <summary>
		/// Sets the value to the desired value.
		/// </summary>
		public override void ApplyFix()
		{
			// Set the attribute to the desired value
			m_parameter.Value = m_fixedValue;
		}

		private DomObject m_parameter;
		private object m_fixedValue;
	}
}
