/*
 * When the fix is applied, it removes the parameter object given at construction from the children
 * of the given embedded object.
 */
using Pridaren.Dom;

namespace SceneEditor.Fixer.Fixes
{
	public class RemovedParameterFix : SceneFix
	{
		private EmbeddedObject m_embeddedObject;
		private DomObject m_parameterToRemove;

		public RemovedParameterFix(DomObject parameterToRemove, EmbeddedObject embeddedObject)
		{
			m_embeddedObject = embeddedObject;
			m_parameterToRemove = parameterToRemove;
		}

		public override void ApplyFix()
		{
			m_embeddedObject.InternalObject.RemoveChild(m_parameterToRemove);
		}
	}
}
