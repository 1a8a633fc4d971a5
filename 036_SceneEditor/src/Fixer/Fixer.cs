/*
 * Base types for scene checks: a Fixer maps each problem it finds in a scene to a SceneFix, and
 * that fix's ApplyFix makes the correction.
 */
using System.Collections.Generic;
using Home.Core;
using Pridaren.Dom;
using Pridaren.Dom.Rendering;
using Belravel.Atf.VectorMath;
using Home.Scene;

namespace SceneEditor.Fixer
{
	public abstract class Fixer
	{
		public abstract Dictionary<SceneProblemDetails, SceneFix> GetSceneProblemsAndFixes(DomCollection scene);
	}

	public abstract class SceneFix
	{
		/// <summary>
		/// Applies the fix.
		/// </summary>
		public abstract void ApplyFix();
	}
}
