/*
 * Extension method that returns the first module in `circuit.Modules`, in enumeration order, that
 * adapts to `T`, or null when none does.
 */
using Belravel.Atf.Dom;
using Belravel.Atf.Adaptation;
using Home.Editors.RepertoireEditor.Repertoire.Modules;
using Schema = Home.Editors.RepertoireEditor.Schema;
using Home.Editors.RepertoireEditor.Repertoire.SchemaTypes;

namespace Home.Editors.RepertoireEditor.Helpers
{
	public static class CircuitHelper
	{
		public static T GetFirstModuleOfType<T>(this Circuit circuit) where T : Module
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
