using System;
using System.IO;
using LanvalioApi.Data.Object;
using LanvalioApi.Data.Validator;
using LanvalioApi.Data.Scene;
using Home.Scripting.Attributes;

namespace LanvalioApi.Data.Packager
{
	/// <summary>
	/// The Packager class is used to package objects and scenes
	/// </summary>
	[LanvalioVersion("1.75")]
	[LanvalioAuthor("author_one@studio.example")]
	[LanvalioAccess(LanvalioAccessType.PRIVATE)]
	[LANVALIOLibrary("Packager")]
	[LanvalioClassDoc("Packager", "The Packager class is used to package objects and scenes")]
	public static class Packager
	{
		/// <summary>
		/// Set by ArchiveError during a run and reset at the start of RunPackager; shared across
		/// all calls, so packaging runs must not overlap.
		/// </summary>
		private static bool m_error;

		/// <summary>
		/// Event called for packager output messages
		/// </summary>
		internal static event Reporting.MessageOutput OutputMessage;

		/// <summary>
		/// Packages the specified HomeObject
		/// </summary>
		/// <param name="homeObject">the object to package</param>
		/// <returns>whether the object was successfully packaged</returns>
		internal static bool PackageObject(HomeObject homeObject)
		{
			// The object's own folder is both where the editor file is found and where the Archive
			// output folder goes.
			string objectPath = homeObject.Object.Uri.LocalPath;
			string gameDataPath = Home.Object.ObjectManager.ResourceRoot;
			string gameDataSchemaPath = Home.Object.ObjectManager.SchemaFolder;
			string editorPath = Path.Combine(objectPath, Home.Object.ObjectManager.EditorFilename);
			string buildDirectory = Home.Core.PathUtils.GetBuildFolder();
			string archiveOutputDirectory = Path.Combine(objectPath, "Archive");
			bool copyData = true;

			Home.Assets.Packaging.Packager packager = Home.Assets.Packaging.Factory.CreateObjectPackager(editorPath, buildDirectory, archiveOutputDirectory, ArchiveProgress, ArchiveError, ArchiveCompleted, copyData);
			return RunPackager(packager);
		}

		/// <summary>
		/// Packages the specified HomeScene
		/// </summary>
		/// <param name="homeScene">the scene to package</param>
		/// <param name="sceneType">the scene type to package</param>
		/// <returns>whether the scene was successfully packaged</returns>
		internal static bool PackageScene(HomeScene homeScene, string sceneType)
		{
			return PackageScene(homeScene.FilePath, sceneType);
		}
		
		private static bool PackageScene(string scenePath, string sceneType)
		{
			Home.Core.SceneType scriptSceneType;
			try
			{
				// Any failure converting the scene type is turned into one message naming the
				// scene and the unrecognised type.
				scriptSceneType = LanvalioApi.Data.Scene.SceneTypes.ConvertToConfigSceneType(sceneType);
			}
			catch
			{
				string sceneName = Path.GetFileNameWithoutExtension(scenePath);
				string error = string.Format("Failed to package scene '{0}', the scene type '{1}' was not recognised.", sceneName, sceneType);
				throw new Exception(error);
			}

			string editorPath = scenePath;
			string buildDirectory = Home.Core.PathUtils.GetBuildFolder();
			// The Archive folder sits beside the scene file, not inside a folder named after it.
			string archiveOutputDirectory = Path.Combine(Path.GetDirectoryName(editorPath), "Archive");
			bool copyData = true;

			Home.Assets.Packaging.Packager packager = Home.Assets.Packaging.Factory.CreateScenePackager(editorPath, buildDirectory, archiveOutputDirectory, ArchiveProgress, ArchiveError, ArchiveCompleted, copyData, scriptSceneType);
			return RunPackager(packager);
		}

		private static bool RunPackager(Home.Assets.Packaging.Packager packager)
		{
			// Cleared before each run so an error from a previous package does not fail this one.
			m_error = false;
			packager.Options.Verbose = true;
			packager.Options.IncludeIntermediateFiles = true;
			packager.Options.ZipOutputDirectory = Home.Core.Config.Instance.PackageOutputFolder;

			try
			{
				// Errors can arrive two ways: as an exception from Create, or through the
				// ArchiveError callback while it runs; both make the result false.
				packager.Create();
			}
			catch (System.Exception e)
			{
				ArchiveError(e.Message);
				return false;
			}

			if (m_error)
			{
				return false;
			}

			return true;
		}

		private static void ArchiveProgress(string message)
		{
			if (OutputMessage != null)
			{
				OutputMessage(message, Reporting.MessageType.INFO);
			}
		}

		private static void ArchiveError(string message)
		{
			if (OutputMessage != null)
			{
				OutputMessage(message, Reporting.MessageType.ERROR);
			}

			// Records the failure for RunPackager even when no listener is attached.
			m_error = true;
		}

		private static void ArchiveCompleted()
		{
			if (OutputMessage != null)
			{
				OutputMessage("Archive complete", Reporting.MessageType.INFO);
			}
		}

		/// <summary>
		/// Packages the object with the corresponding uuid
		/// </summary>
		/// <param name="uuid">the uuid of the object to package</param>
		/// <param name="validatorOutput">the delegate to call when ever a validation message is output</param>
		/// <param name="packagerOutput">the delegate to call when ever a packager message is output</param>
		/// <returns>true if the object passed validations and packaged successfully</returns>
		[LanvalioVersion("1.75")]
		[LanvalioAccess(LanvalioAccessType.PRIVATE)]
		[LanvalioAuthor("author_one@studio.example")]
		[LanvalioMethodDoc("PackageObject", "Packages the object")]
		[return: LanvalioReturnValueDoc("bool", "Returns true if the object passed validations and packaged successfully")]
		public static bool PackageObject([LanvalioParameterDoc("uuid", "The uuid of the object to package")]Uuid uuid, [LanvalioParameterDoc("validatorOutput", "The delegate to call when ever a validation message is output")] LanvalioApi.Data.Reporting.MessageOutput validatorOutput, [LanvalioParameterDoc("packagerOutput", "The delegate to call when ever a packager message is output")] LanvalioApi.Data.Reporting.MessageOutput packagerOutput)
		{
			HomeObject homeObject = LanvalioApi.Data.Object.ObjectManager.LoadByUuid(uuid);
			if (homeObject == null)
			{
				string failedLoadError = string.Format("Unable to package object '{0}', the object failed to load", uuid.ToString());
				throw new Exception(failedLoadError);
			}

			// Validation runs after the load check, so a missing object throws while an invalid
			// one only returns false.
			bool validated = Validator.Validator.ValidateObject(uuid, validatorOutput);
			if (validated == false)
			{
				return false;
			}

			bool result = false;
			try
			{
				// The caller's delegate is attached only for this run and removed in finally, so
				// listeners do not pile up across calls.
				OutputMessage += packagerOutput;
				result = PackageObject(homeObject);
			}
			catch (Exception e)
			{
				throw e;
			}
			finally
			{
				OutputMessage -= packagerOutput;
			}

			return result;
		}

		/// <summary>
		/// Packages the scene at the corresponding path
		/// </summary>
		/// <param name="scenePath">the path of the scene to package</param>
		/// <param name="sceneType">the scene type to package</param>
		/// <param name="validatorOutput">the delegate to call when ever a validation message is output</param>
		/// <param name="packagerOutput">the delegate to call when ever a packager message is output</param>
		/// <returns>true if the scene passed validations and packaged successfully</returns>
		[LanvalioVersion("1.75")]
		[LanvalioAccess(LanvalioAccessType.PRIVATE)]
		[LanvalioAuthor("author_one@studio.example")]
		[LanvalioMethodDoc("PackageScene", "Packages the scene")]
		[return: LanvalioReturnValueDoc("bool", "Returns true if the scene passed validations and packaged successfully")]
		public static bool PackageScene([LanvalioParameterDoc("scenePath", "The path of the scene to package")]string scenePath,[LanvalioParameterDoc("sceneType", "The scene type to package")] string sceneType, [LanvalioParameterDoc("validatorOutput", "The delegate to call when ever a validation message is output")] LanvalioApi.Data.Reporting.MessageOutput validatorOutput, [LanvalioParameterDoc("packagerOutput", "The delegate to call when ever a packager message is output")] LanvalioApi.Data.Reporting.MessageOutput packagerOutput)
		{
			// The scene path is not checked here; validation sees it first and a failed validation
			// stops before packaging.
			bool validated = Validator.Validator.ValidateScene(scenePath, sceneType, validatorOutput);
			if (validated == false)
			{
				return false;
			}

			// packaging
			bool result = false;
			try
			{
				// Attached just for this run and detached in finally, even when packaging throws.
				OutputMessage += packagerOutput;
				result = PackageScene(scenePath, sceneType);
			}
			catch (Exception e)
			{
				throw e;
			}
			finally
			{
				OutputMessage -= packagerOutput;
			}

			return result;
		}
	}
}
