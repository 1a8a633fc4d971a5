/*
 * Exposes scene-to-project and project-to-scene conversion, and scene version lookup, to scripts
 * as static calls. Each method passes its arguments unchanged to the scene library's converter
 * method for the same job and returns that result directly. Path handling, overwrite rules and
 * errors therefore all come from that library. This class only adds the scripting documentation
 * attributes on top.
 */
using Home.Scripting.Attributes;

namespace LanvalioApi.Data.Scene
{
	/// <summary>
	/// \ingroup scene
	/// \lanvalio_class{1.60, SceneConverter, Provides functions for converting between scene (.scene) and scene project (.scproj) files.}
	/// </summary>
	[LANVALIOLibrary("Scene")]
	[LanvalioAccess(LanvalioAccessType.ThirdParty)]
	[LanvalioClassDoc("SceneConverter", "Provides functions for converting between scene (.scene) and scene project (.scproj) files.")]
	[LanvalioVersion("1.60")]
	[LanvalioExample("Examples/sceneconverter_example.py")]
	[LanvalioAuthor("author@devkit.example")]
	public static class SceneConverter
	{
		///<summary>
		/// \lanvalio_mthd{1.60, SceneToProject, Converts the passed in scene (.scene) file to a scene project (.scproj) file}
		///</summary>
		[LanvalioMethodDoc("SceneToProject", "Converts the passed in scene (.scene) file to a scene project (.scproj) file")]
		[LanvalioVersion("1.60")]
		[LanvalioAccess(LanvalioAccessType.ThirdParty)]
		[LanvalioRemark(RemarkSeverity.Information, "The new scene project file will be created in the same directory as the scene file but will have the .scproj extension")]
		[LanvalioRemark(RemarkSeverity.Warning, "Converting a scene file with a scene version of 1.0.0 or higher (A scene created in LANVALIO 1.60 or onward) may result in loss of some Scene Editor related data")]
		[LanvalioAuthor("author@devkit.example")]
		[return: LanvalioReturnValueDoc("string", "The full file path of the created scene project file")]
		public static string SceneToProject([LanvalioParameterDoc("sceneToConvert", "The full file path of the scene file to convert")] string sceneToConvert
										  , [LanvalioParameterDoc("forceOverwrite", "Whether to force an overwrite of any existing scene project file even if its marked as read-only")] bool forceOverwrite)
		{
			// Returns the library's result as is, which is the full path of the written .scproj
			// file. forceOverwrite is passed straight through, so the library decides whether a
			// read-only target may be replaced.
			return Home.Scene.SceneConverter.SceneToProject(sceneToConvert, forceOverwrite);
		}

		///<summary>
		/// \lanvalio_mthd{1.60, ProjectToScene, Converts the passed in scene project (.scproj) file to a scene (.scene) file}
		///</summary>
		[LanvalioMethodDoc("ProjectToScene", "Converts the passed in scene project (.scproj) file to a scene (.scene) file")]
		[LanvalioVersion("1.60")]
		[LanvalioAccess(LanvalioAccessType.ThirdParty)]
		[LanvalioRemark(RemarkSeverity.Information, "The new scene file will be created in the same directory as the scene project file but will have the .scene extension")]
		[LanvalioAuthor("author@devkit.example")]
		[return: LanvalioReturnValueDoc("string", "The full file path of the created scene file")]
		public static string ProjectToScene([LanvalioParameterDoc("projectToConvert", "The full file path of the scene project file to convert")] string projectToConvert
										  , [LanvalioParameterDoc("forceOverwrite", "Whether to force an overwrite of any existing scene file even if its marked as read-only")] bool forceOverwrite)
		{
			// Mirror of SceneToProject in the other direction. The result is the library's path of
			// the written .scene file, and forceOverwrite is passed through in the same way.
			return Home.Scene.SceneConverter.ProjectToScene(projectToConvert, forceOverwrite);
		}

		///<summary>
		/// \lanvalio_mthd{1.60, GetSceneVersion, Returns the version of the passed in scene file}
		///</summary>
		[LanvalioMethodDoc("GetSceneVersion", "Returns the version of the passed in scene file")]
		[LanvalioVersion("1.60")]
		[LanvalioAccess(LanvalioAccessType.ThirdParty)]
		[LanvalioRemark(RemarkSeverity.Information, "Only scenes created from LANVALIO 1.60 or higher have a scene version, scene's created prior to this will return None")]
		[LanvalioAuthor("author@devkit.example")]
		[return: LanvalioReturnValueDoc("string", "The scene file's version")]
		public static string GetSceneVersion([LanvalioParameterDoc("sceneToCheck", "The full file path of the scene file to check")] string sceneToCheck)
		{
			// Forwards to GetSceneFileVersion, the only library call here whose name differs from
			// the script-facing one. Per the remark above, scenes without a version give no
			// version string.
			return Home.Scene.SceneConverter.GetSceneFileVersion(sceneToCheck);
		}
	}
}
