using System.Collections.Generic;
using LanvalioApi.Data.Scene.GameObjects;
using Home.Scripting.Attributes;

namespace LanvalioApi.Data.Scene
{
	/// <summary>
	/// Provides information about a GameObjectFolder within a Scene
	/// </summary>
	[LanvalioVersion("1.75")]
	[LanvalioAccess(LanvalioAccessType.PRIVATE)]
	[LanvalioAuthor("author_one@studio.example")]
	[LANVALIOLibrary("Scene")]
    [LanvalioSeeAlso(typeof(HomeScene))]
	[LanvalioClassDoc("GameObjectFolder", "Provides information about a GameObjectFolder within a Scene")]
	public class GameObjectFolder
	{
		/// <summary>
		/// Read-only view over the editor folder; each property call builds new wrapper lists from
		/// its current contents.
		/// </summary>
		private readonly Pridaren.Games.Editors.IGameObjectFolder m_folder;

		internal GameObjectFolder(Pridaren.Games.Editors.IGameObjectFolder folder)
		{
			m_folder = folder;
		}

		/// <summary>
		/// Gets the name of the Game Object Folder
		/// </summary>
		[LanvalioVersion("1.75")]
		[LanvalioAccess(LanvalioAccessType.PRIVATE)]
		[LanvalioPropertyDoc("Name", "Gets the name of the Game Object Folder")]
		public string Name
		{
			get
			{
				return m_folder.Name;
			}
		}

		/// <summary>
		/// Gets a list of the Game Objects within the Folder
		/// </summary>
		[LanvalioVersion("1.75")]
		[LanvalioAccess(LanvalioAccessType.PRIVATE)]
		[LanvalioPropertyDoc("GameObjects", "Gets a list of the Game Objects within the Folder")]
		public IEnumerable<GameObject> GameObjects
		{
			get
			{
				List<GameObject> gameObjects = new List<GameObject>();
				// A new list of wrappers is built on every read, so adding to the returned list
				// does not change the scene.
				foreach (var gameObject in m_folder.GameObjects)
				{
					GameObject scriptGameObject = HomeScene.CreateScriptGameObject(gameObject);
					gameObjects.Add(scriptGameObject);
				}

				return gameObjects;
			}
		}

		/// <summary>
		/// Gets a list of the Game Object Folders within the Folder
		/// </summary>
		[LanvalioVersion("1.75")]
		[LanvalioAccess(LanvalioAccessType.PRIVATE)]
		[LanvalioPropertyDoc("Folders", "Gets a list of the Game Object Folders within the Folder")]
		public IEnumerable<GameObjectFolder> Folders
		{
			get
			{
				List<GameObjectFolder> folders = new List<GameObjectFolder>();
				// Only direct child folders are returned; deeper levels are reached through each
				// child's Folders.
				foreach (var folder in m_folder.GameObjectFolders)
				{
					GameObjectFolder scriptGameObjectFolder = HomeScene.CreateScriptGameObjectFolder(folder);
					folders.Add(scriptGameObjectFolder);
				}

				return folders;
			}
		}
	}
}
