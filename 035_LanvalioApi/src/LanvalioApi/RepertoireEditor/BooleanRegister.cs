/*
 * Exposes a boolean register to scripting as a RepertoireRegister subclass that adds no behavior
 * of its own.
 */
using Home.Editors.RepertoireEditor.Runtime;
using Home.Object;
using Home.Scripting.Attributes;

namespace LanvalioApi.RepertoireEditor
{
	[LANVALIOLibrary("Repertoire")]
	[LanvalioVersion("1.70")]
	[LanvalioAuthor("jane_doe@vendor.example")]
	[LanvalioAccess(LanvalioAccessType.DTL)]
	[LanvalioClassDoc("BooleanRegister", 
		"A boolean value register"
		)]
	public class BooleanRegister : RepertoireRegister
	{			
		/// <summary>
		/// Being internal, only this assembly can construct it; both arguments pass straight to the
		/// base.
		/// </summary>
		internal BooleanRegister(IObjectDef objDef, IRegister registerType)
			: base(objDef, registerType)
		{			
		}		
	}
}
