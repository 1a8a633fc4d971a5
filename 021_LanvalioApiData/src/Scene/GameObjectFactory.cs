using LanvalioApi.Data.Scene;
using LanvalioApi.Data.Scene.GameObjects;
using System;
using System.Collections.Generic;
using Pridaren.Dom;

namespace LanvalioApi.Data.Scene
{
	/// <summary>
	/// Helper class for creating Game Objects
	/// </summary>
	internal static class GameObjectFactory
	{	
		/// <summary>
		/// Maps a scene type name to a constructor for its scripting wrapper subclass.
		/// </summary>
		private delegate GameObject CreationDelegate(Home.Scene.Interfaces.GameObject gameObject);

		private static Dictionary<string, CreationDelegate> m_creationDelegates = new Dictionary<string, CreationDelegate>();

		// static constructor to create our creation delegate dictionary
		static GameObjectFactory()
		{
			// Only group types get a specialised wrapper; this key must match the type name given
			// by callers exactly.
			m_creationDelegates.Add("gameObjectGroupType", CreateGameObjectGroup);
		}

		/// <summary>
		/// Creates the specified Home Game Object
		/// </summary>
		/// <param name="homeObjectType">the Home object type of the object to create</param>
		/// <param name="gameObject">the Game Object object</param>
		/// <returns>The newly created Game Object</returns>
		internal static GameObject CreateGameObject(string homeObjectType, Pridaren.Games.Editors.IGameObject gameObject)
		{
			// The scripting interface is taken from the editor object's internal node before
			// choosing the wrapper type.
			Home.Scene.Interfaces.GameObject newGameObject = gameObject.InternalObject.CreateInterface<Home.Scene.Interfaces.GameObject>();

			if (m_creationDelegates.ContainsKey(homeObjectType))
			{
				return m_creationDelegates[homeObjectType](newGameObject);
			}
			else
			{
				// Any type name not in the table, including unknown ones, falls back to the plain
				// GameObject wrapper.
				return new GameObject(newGameObject);
			}
		}

		private static GameObject CreateGameObjectGroup(Home.Scene.Interfaces.GameObject gameObject)
		{
			return new GameObjectGroup(gameObject);
		}
	}
}
