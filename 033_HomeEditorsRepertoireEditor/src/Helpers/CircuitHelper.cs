using Belravel.Atf.Dom;
using Belravel.Atf.Adaptation;
using Home.Editors.RepertoireEditor.Repertoire.Conditions;
using Home.Editors.RepertoireEditor.Repertoire.Modules;
using Schema = Home.Editors.RepertoireEditor.Repertoire.Schema;
using Home.Editors.RepertoireEditor.Repertoire.SchemaTypes;

namespace Home.Editors.RepertoireEditor.Helpers
{
	public class CircuitHelper
	{
		/// <summary>
		/// Returns the first module, in circuit.Modules order, that adapts to T, or null when there
		/// is none.
		/// </summary>
		public static T GetFirstModuleOfType<T>(Circuit circuit) where T : Module
		{
			foreach (Module item in circuit.Modules)
			{
				if (item.Is<T>())
				{
					return item.As<T>();
				}
			}
			return null;
		}
	}
}
