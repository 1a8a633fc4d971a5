/*
 * Offers three named pick modes for the scene editor and maps each one to the single interface
 * type that a picked object must implement. No type is ever excluded from picking.
 */
using System;
using System.Collections.Generic;
using Pridaren.Dom;
using Pridaren.Editors.Plugins;
using Pridaren.Games.Editors;
using Pridaren.Games.Viewers;

namespace SceneEditor
{
	/// <summary>
	/// Provides pick modes for the scene editor. </summary>
	public class ScenePickModes : PluginBase, IPickModePlugin
	{
		private static string GameObject = "Game Object";
		private static string AnyObject = "Any Object";
		private static string TransformNode = "Transform Node";
		/// <summary>
		/// The same empty list is returned for every mode.
		/// </summary>
		private static ICollection<Type> s_nonPickableTypes = new List<Type>(0);

		#region IPickModePlugin Members
		public object[] PickModes
		{
			get { return new object[] {GameObject, AnyObject, TransformNode }; }
		}

		/// <summary>
		/// A non-string pickMode throws InvalidCastException at the cast. A null or unknown string
		/// falls through to ArgumentException.
		/// </summary>
		public ICollection<Type> GetPickableTypes(object pickMode)
		{
			var result = new List<Type>(1);
			if ((string)pickMode == GameObject)
				result.Add(typeof(IGameObject));
			else if((string) pickMode == AnyObject)
				result.Add(typeof(IDomObjectInterface));
			else if ((string)pickMode == TransformNode)
				result.Add(typeof(IRenderableNode));
			else
				throw new ArgumentException("Invalid pickmode");

			return result;
		}

		public ICollection<Type> GetNonPickableTypes(object pickMode)
		{
			return s_nonPickableTypes;
		}

		#endregion
	}
}
