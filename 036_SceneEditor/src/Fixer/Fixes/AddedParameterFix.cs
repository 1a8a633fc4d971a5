using System;
using Home.Core;
using Pridaren.Dom;
using Belravel.Atf.VectorMath;
using Home.Scene;

namespace SceneEditor.Fixer.Fixes
{
	/// <summary>
	/// The scene is unchanged until ApplyFix. Each call adds another parameter child, so applying
	/// it twice leaves two parameters.
	/// </summary>
	public class AddedParameterFix : SceneFix
	{
		/// <summary>
		/// Constructor. It takes the name, default value and type of the parameter to add and the embeddedobject where to add it.
		/// </summary>
		public AddedParameterFix(string name, string defaultValue, string type, EmbeddedObject embeddedObject)
		{
			m_name = name;
			m_defaultValue = defaultValue;
			m_type = type;
			m_embeddedObject = embeddedObject;
		}

		/// <summary>
		/// Adds the parameter to the EmbeddedObject.
		/// </summary>
		public override void ApplyFix()
		{
			DomObject newParameter = new DomObject(EmbeddedObject.ParameterElement);
			DomMetaAttribute metaName = newParameter.Type.GetAttribute("param_name");
			DomMetaAttribute metaType = newParameter.Type.GetAttribute("type");
			newParameter.SetAttribute(metaName, m_name);
			newParameter.SetAttribute(metaType, m_type);
			// The default value is stored as the given string. The type attribute is set
			// separately and is not checked against it.
			newParameter.Value = m_defaultValue;

			m_embeddedObject.InternalObject.AddChild(EmbeddedObject.ParameterElement, newParameter);
		}

		EmbeddedObject m_embeddedObject;
		string m_name;
		string m_defaultValue;
		string m_type;
	}
}
