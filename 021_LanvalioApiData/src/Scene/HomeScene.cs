/*
 * Wraps a scene editor document so scripts can read its path, game objects, folders and
 * dependencies, and can validate, package and save it. Lookups go through the document's master
 * collection. Every match is wrapped by CreateScriptGameObject or CreateScriptGameObjectFolder, so
 * each call hands out new wrapper instances. The root folder wrapper is built once in the
 * constructor, and AllGameObjects walks it recursively. Validate and Package reject a document
 * with unsaved changes, and Package runs Validate first. Both attach the caller's output delegate
 * to a static event only for the length of the call.
 */
using Home.Collect;
using Home.Core;
using Home.Scene;
using Home.Scene.Interfaces;
using Home.Scripting.Attributes;
using LanvalioApi.Data.Packager;
using System.Collections.Generic;
using System.Linq;
using LanvalioApi.Data.Reporting;
using Pridaren.Games.Editors;

namespace LanvalioApi.Data.Scene
{
	/**
	\ingroup scene
	\lanvalio_class{1.60, HomeScene, Provides information about a scene}
	*/
	[LANVALIOLibrary("Scene")]
	[LanvalioAccess(LanvalioAccessType.ThirdParty)]
	[LanvalioClassDoc("HomeScene", "Provides information about a scene")]
	[LanvalioVersion("1.60")]
	[LanvalioSeeAlso(typeof(GameObject), typeof(GameObjectTypes))]
	[LanvalioExample("Examples/scene_example.py", LanvalioEditor.SceneEditor)]
	[LanvalioTest("Tests/scene_test.py")]
	[LanvalioAuthor("author@devkit.example")]
	public class HomeScene
	{
		#region Private Members

		/// <summary>
		/// Scene editor schema namespace, which FindGameObjectsByType tries first when it resolves
		/// a type name.
		/// </summary>
		private const string m_sceneNamespace = "http://home.soltaza.net/schema/sceneeditor/1_3_0";
		/// <summary>
		/// Fallback namespace, used only when the type name is not found in the scene editor
		/// namespace.
		/// </summary>
		private const string m_gapNamespace = "gap";

		private readonly IGameDocument m_sceneDocument;
		/// <summary>
		/// Root folder wrapper, built once in the constructor; the GameObjectFolder property
		/// returns this same instance and AllGameObjects walks down from it.
		/// </summary>
		private GameObjectFolder m_gameObjectFolder;

		#endregion

		#region Internal Constructor

		///<summary>
		/// This constructor should not be called directly
		///</summary>
		public HomeScene(IGameDocument sceneProject)
		{
			m_sceneDocument = sceneProject;

			IGameObjectFolder gameObjectFolder = m_sceneDocument.Game.GetFolder<IGameObjectFolder>();
			m_gameObjectFolder = CreateScriptGameObjectFolder(gameObjectFolder);
		}

		#endregion
	
		#region Properties

		///<summary>
		/// \lanvalio_prop{1.60, FilePath, Gets the file path of the scene}
		///</summary>
		[LanvalioPropertyDoc("FilePath", "Gets the file path of the scene")]
		[LanvalioVersion("1.60")]
		[LanvalioAccess(LanvalioAccessType.ThirdParty)]
		public string FilePath
		{
			get { return m_sceneDocument.PathName; }
		}

		///<summary>
		/// \lanvalio_prop{1.75, AllGameObjects, Gets a flat list of all the game objects within the scene including those in subfolders}
		///</summary>
		[LanvalioPropertyDoc("AllGameObjects", "Gets a flat list of all the game objects within the scene including those in subfolders")]
		[LanvalioVersion("1.75")]
		[LanvalioAccess(LanvalioAccessType.ThirdParty)]
		public IEnumerable<GameObject> AllGameObjects
		{
 			get
			{
				// Rebuilt on every read by a depth-first walk from the root folder; nothing is
				// cached.
				return GetGameObjects(m_gameObjectFolder);
			}
		}

		///<summary>
		/// \lanvalio_prop{1.75, GameObjectFolder, Gets the root game object folder for the scene}
		///</summary>
		[LanvalioPropertyDoc("GameObjectFolder", "Gets the root game object folder for the scene")]
		[LanvalioVersion("1.75")]
		[LanvalioAccess(LanvalioAccessType.ThirdParty)]
		public GameObjectFolder GameObjectFolder 
		{
			get 
			{ 
				return m_gameObjectFolder; 
			} 
		}

		#endregion

		#region Methods

		///<summary>
		/// \lanvalio_mthd{1.75, FindGameObjectFolderByName, Searches for a game object folder with the specified name}
		///</summary>
		[LanvalioMethodDoc("FindGameObjectFolderByName", "Searches for a game object folder with the specified name")]
		[LanvalioVersion("1.75")]
		[LanvalioAccess(LanvalioAccessType.ThirdParty)]
		[LanvalioAuthor("author@devkit.example")]
		[return: LanvalioReturnValueDoc("GameObjectFolder", "A game object folder with the specified name or None if no match was found")]
		public GameObjectFolder FindGameObjectFolderByName([LanvalioParameterDoc("name", "The name of the game object folder to search for")] string name)
		{
			// FindId matches the name against object ids in the master collection; a hit that
			// cannot be viewed as a folder gives null, just like no hit.
			var obj = m_sceneDocument.MasterCollection.FindId(name);
			if (obj == null || !obj.CanCreateInterface<IGameObjectFolder>())
			{
				return null;
			}
			var gameObjectFolder = obj.CreateInterface<IGameObjectFolder>();

			return CreateScriptGameObjectFolder(gameObjectFolder);

		}

		///<summary>
		/// \lanvalio_mthd{1.60, FindGameObjectByName, Searches for a game object with the specified name}
		///</summary>
		[LanvalioMethodDoc("FindGameObjectByName", "Searches for a game object with the specified name")]
		[LanvalioVersion("1.60")]
		[LanvalioAccess(LanvalioAccessType.ThirdParty)]
		[LanvalioAuthor("author@devkit.example")]
		[return: LanvalioReturnValueDoc("GameObject", "A game object with the specified name or None if no match was found")]
		public GameObject FindGameObjectByName([LanvalioParameterDoc("name", "The name of the game object to search for")] string name)
		{
			// Same lookup as FindGameObjectFolderByName, but the hit must offer IGameObject; a
			// missing or non-game-object hit gives null.
			var obj = m_sceneDocument.MasterCollection.FindId(name);

			if (obj == null || !obj.CanCreateInterface<IGameObject>())
			{
				return null;
			}
			var gameObject = obj.CreateInterface<IGameObject>();

			return CreateScriptGameObject(gameObject);
		}

		///<summary>
		/// \lanvalio_mthd{1.60, FindGameObjectsByType, Searches for any game objects with the specified type}
		///</summary>
		[LanvalioMethodDoc("FindGameObjectsByType", "Searches for any game objects with the specified type")]
		[LanvalioVersion("1.60")]
		[LanvalioAccess(LanvalioAccessType.ThirdParty)]
		[LanvalioAuthor("author@devkit.example")]
		[return: LanvalioReturnValueDoc("IEnumerable<GameObject>", "A list of game objects with the specified type")]
		public IEnumerable<GameObject> FindGameObjectsByType([LanvalioParameterDoc("name", "The type of game object to search for (see GameObjectTypes)")] string type)
		{
			List<GameObject> list = new List<GameObject>();

			// Resolves the type string, e.g. GameObjectTypes.Model, to a schema type in the scene
			// editor namespace and falls back to the second namespace; if neither knows the name,
			// an empty list is returned rather than null.
			var complexType = Pridaren.Dom.DomSchemaRegistry.GetComplexType(new System.Xml.XmlQualifiedName(type, m_sceneNamespace));

			if (complexType == null)
			{
				complexType = Pridaren.Dom.DomSchemaRegistry.GetComplexType(new System.Xml.XmlQualifiedName(type, m_gapNamespace));

				if (complexType == null)
				{
					return list;
				}
			}

			IList<Pridaren.Dom.DomObject> objects = m_sceneDocument.MasterCollection.FindType(complexType);
			foreach (var obj in objects)
			{
				// Objects of the matched type that don't yield an IGameObject interface are
				// skipped, not added as nulls.
				IGameObject gameObject = obj.CreateInterface<IGameObject>();
				if (gameObject != null)
				{
					GameObject o = CreateScriptGameObject(gameObject);
					list.Add(o);
				}
			}

			return list;
		}

		///<summary>
		/// \lanvalio_mthd{1.75, Validate, Validates the scene}
		///</summary>
		[LanvalioMethodDoc("Validate", "Validates the scene")]
		[LanvalioVersion("1.75")]
		[LanvalioAccess(LanvalioAccessType.ThirdParty)]
		[LanvalioAuthor("author@devkit.example")]
		[return: LanvalioReturnValueDoc("bool", "Returns true if the scene passed validations")]
		public bool Validate([LanvalioParameterDoc("validatorOutput", "The delegate to call when ever a validation message is output")] MessageOutput validatorOutput
							, [LanvalioParameterDoc("sceneType", "The scene type to validate")] string sceneType)
		{
			// A document with unsaved changes is refused with an exception rather than a false
			// result.
			if (m_sceneDocument.Dirty)
			{
				throw new System.Exception("Scene has unsaved changes, please save the scene before calling Validate");
			}

			bool success = false;
			try
			{
				// The caller's delegate joins the validator's static event for this call only; the
				// finally block removes it even when validation throws, so later validations don't
				// report to it.
				Validator.Validator.OutputMessage += validatorOutput;
				success = Validator.Validator.ValidateScene(this, sceneType);
			}
			catch (System.Exception ex)
			{
				throw ex;
			}
			finally
			{
				Validator.Validator.OutputMessage -= validatorOutput;
			}

			return success;
		}

		///<summary>
		/// \lanvalio_mthd{1.75, Package, Packages the scene}
		///</summary>
		[LanvalioMethodDoc("Package", "Packages the scene")]
		[LanvalioVersion("1.75")]
		[LanvalioAccess(LanvalioAccessType.ThirdParty)]
		[LanvalioAuthor("author@devkit.example")]
		[return: LanvalioReturnValueDoc("bool", "Returns true if the scene passed validations and packaged successfully")]
		public bool Package([LanvalioParameterDoc("validatorOutput", "The delegate to call when ever a validation message is output")] MessageOutput validatorOutput
						   ,[LanvalioParameterDoc("packagerOutput", "The delegate to call when ever a packager message is output")] MessageOutput packagerOutput
						   ,[LanvalioParameterDoc("sceneType", "The scene type to validate")] string sceneType)
		{
			if (m_sceneDocument.Dirty)
			{
				throw new System.Exception("Scene has unsaved changes, please save the scene before calling Package");
			}

			//make sure we validate first
			if (!Validate(validatorOutput, sceneType))
			{
				// When validation fails, the method returns false without running the packager, so
				// packagerOutput receives no messages.
				return false;
			}

			bool success = false;
			try
			{
				// The packager's static event is handled the same way as the validator's: the
				// delegate is attached only while PackageScene runs.
				Packager.Packager.OutputMessage += packagerOutput;
				success = Packager.Packager.PackageScene(this, sceneType);
			}
			catch (System.Exception ex)
			{
				throw ex;
			}
			finally
			{
				Packager.Packager.OutputMessage -= packagerOutput;
			}
			return success;
		}

		///<summary>
		/// \lanvalio_mthd{1.75, Save, Saves the scene}
		///</summary>
		[LanvalioMethodDoc("Save", "Saves the scene")]
		[LanvalioVersion("1.75")]
		[LanvalioAccess(LanvalioAccessType.ThirdParty)]
		[LanvalioAuthor("author@devkit.example")]
		public void Save()
		{
			// Kept so the flag can be put back if the write fails.
			bool originalDocumentDirtyState = m_sceneDocument.Dirty;

			// can't write a context file(club/feature plan) out unless its the open context
			var context = m_sceneDocument as Pridaren.Dom.Editors.DomEditorContext;
			bool isContextOpen = false;
			foreach (var openContext in Pridaren.Dom.Editors.DomEditorContext.OpenContexts)
			{
				if (openContext == context)
				{
					isContextOpen = true;
					break;
				}
			}

			// If the context was not open, it is opened for the write and closed again in the
			// finally block; a context that was already open stays open.
			if (!isContextOpen)
			{
				Pridaren.Dom.Editors.DomEditorContext.OpenContext(context);
			}

			// need to mark the dirty flag to get the write to save
			m_sceneDocument.Dirty = true;
			try
			{
				m_sceneDocument.Write();

				// mark my document as saved
				m_sceneDocument.Dirty = false;
			}
			catch (System.Exception ex)
			{
				// On failure the dirty flag goes back to its value from before Save, and the error
				// is rethrown with the scene path added to the message.
				m_sceneDocument.Dirty = originalDocumentDirtyState;
				string exception = string.Format("Failed to save scene '{0}': {1}", FilePath, ex.Message);
				throw new System.Exception(exception);
			}
			finally
			{
				if (!isContextOpen)
				{
					Pridaren.Dom.Editors.DomEditorContext.CloseContext(context);
				}
			}
		}

		#endregion

		#region Properties

		///<summary>
		/// \lanvalio_prop{1.70, Dependencies, Gets a list of paths to the scene dependencies}
		///</summary>
		[LanvalioPropertyDoc("Dependencies", "Gets a list of paths to the scene dependencies")]
		[LanvalioVersion("1.70")]
		[LanvalioAccess(LanvalioAccessType.ThirdParty)]
		[LanvalioRemark(RemarkSeverity.Information, "The list of dependencies is generated from the scene rather than the scproj file, ensure that the scene file is up to date (Exported) before calling Dependencies")]
		public string[] Dependencies
		{
			get
			{
				// Computed on every read by collecting from this scene object, not cached.
				return Collect.Collect.CollectScene(this);
			}
		}

		#endregion

		#region Internal Methods

		internal static GameObject CreateScriptGameObject(IGameObject gameObject)
		{
			// The local name of the object's schema type is passed to GameObjectFactory as the key
			// that chooses the wrapper class.
			return GameObjectFactory.CreateGameObject(gameObject.InternalObject.Type.Name.Name, gameObject);
		}

		internal static GameObjectFolder CreateScriptGameObjectFolder(IGameObjectFolder gameObjectFolder)
		{
			return new GameObjectFolder(gameObjectFolder);
		}

		#endregion

		#region Private Methods

		private List<GameObject> GetGameObjects(GameObjectFolder gameObjectFolder)
		{
			// Depth-first: a folder's own objects come before those of each subfolder in turn. For
			// example, root objects A and B with a subfolder F holding C give [A, B, C].
			List<GameObject> list = new List<GameObject>(gameObjectFolder.GameObjects);

			foreach (var folder in gameObjectFolder.Folders)
			{
				var gos = GetGameObjects(folder);
				list.AddRange(gos);
			}

			return list;
		}

		#endregion
	}
}
