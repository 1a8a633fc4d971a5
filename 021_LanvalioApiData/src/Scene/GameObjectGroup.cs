using LanvalioApi.Data.Scene.GameObjects;
using Home.Scene.Interfaces;
using Home.Scripting.Attributes;
using System.Collections.Generic;

namespace LanvalioApi.Data.Scene
{
	namespace GameObjects
	{

		///<summary>
		/// \ingroup scenegroup
		/// \lanvalio_class{1.75, GameObjectGroup, Provides information about a Game Object Group}
		///</summary>
		[LanvalioClassDoc("GameObjectGroup", "Provides information about a Game Object Group")]
		[LanvalioVersion("1.75")]
		[LanvalioAccess(LanvalioAccessType.ThirdParty)]
		[LanvalioAuthor("author@devkit.example")]
		[LANVALIOLibrary("Scene")]
		[LanvalioSeeAlso(typeof(HomeScene))]
		public class GameObjectGroup : GameObject
		{
			#region Private Members

			/// <summary>
			/// Typed view over the same underlying scene object the base class wraps, used to reach
			/// the group's child objects.
			/// </summary>
			private readonly Home.Scene.Interfaces.GameObjectGroup m_gameObjectGroup;

			#endregion

			#region Constructor

			///<summary>
			/// This constructor should not be called directly
			///</summary>
			internal GameObjectGroup(Home.Scene.Interfaces.GameObject gameObject) : base(gameObject)
			{
				// Assumes the wrapped object supports the group interface; the factory is expected
				// to build this class only for group-typed objects.
				m_gameObjectGroup = gameObject.InternalObject.CreateInterface<Home.Scene.Interfaces.GameObjectGroup>();
			}

			#endregion

			#region Properties

			///<summary>
			/// \lanvalio_prop{1.75, GameObjects, Gets the child Game Objects within the group}
			///</summary>
			[LanvalioPropertyDoc("GameObjects", "Gets the child Game Objects within the group")]
			[LanvalioVersion("1.75")]
			[LanvalioAccess(LanvalioAccessType.ThirdParty)]
			public IEnumerable<GameObject> GameObjects
			{
				get
				{
					// A new list is built on every read, so each access creates fresh script
					// wrappers rather than returning cached ones.
					List<GameObject> ret = new List<GameObject>();
					foreach (Pridaren.Games.Editors.IGameObject obj in m_gameObjectGroup.GameObjects)
					{
						// Goes through the shared factory so each child comes back as its most
						// specific script type, which may itself be a group.
						GameObject gameObject = HomeScene.CreateScriptGameObject(obj);
						ret.Add(gameObject);
					}
					return ret;
				}
			}

			#endregion

		}
	}
}
