using System;
using Home.Scene.Interfaces;
using Pridaren.Games.Editors;
using LanvalioApi.Data.Scene.GameObjects;
using Belravel.Atf.VectorMath;
using LanvalioApi.Core.Maths;
using Home.Scripting.Attributes;

namespace LanvalioApi.Data.Scene
{
	/// <summary>
	/// Provides information about a Game Object within a Scene
	/// </summary>
	[LanvalioVersion("1.60")]
	[LanvalioAccess(LanvalioAccessType.PRIVATE)]
	[LanvalioAuthor("author_one@studio.example")]
	[LANVALIOLibrary("Scene")]
	[LanvalioClassDoc("GameObject", "Provides information about a Game Object within a Scene")]
	[LanvalioExample("Examples/scene_example.py")]
	[LanvalioSeeAlso(typeof(HomeScene), typeof(GameObjectTypes))]
	public class GameObject
	{
		/// <summary>
		/// Subclasses such as GameObjectGroup share this underlying scene object.
		/// </summary>
		protected readonly Home.Scene.Interfaces.GameObject m_gameObject;

		internal GameObject(Home.Scene.Interfaces.GameObject gameObject)
		{
			m_gameObject = gameObject;
		}

		/// <summary>
		/// Gets the name of the Game Object
		/// </summary>
		[LanvalioVersion("1.60")]
		[LanvalioAccess(LanvalioAccessType.PRIVATE)]
		[LanvalioPropertyDoc("Name", "Gets the name of the Game Object")]
		public string Name
		{
			get
			{
				return m_gameObject.Name;
			}
		}

		/// <summary>
		/// Gets the Game Object's type (see GameObjectTypes)
		/// </summary>
		[LanvalioVersion("1.60")]
		[LanvalioAccess(LanvalioAccessType.PRIVATE)]
		[LanvalioPropertyDoc("GameObjects", "Gets the Game Object's type (see GameObjectTypes)")]
		public string Type
		{
			get
			{
				return m_gameObject.InternalObject.Type.Name.Name;
			}
		}

		/// <summary>
		/// Gets or sets the Game Object's translation as a Vector3
		/// </summary>
		[LanvalioVersion("1.60")]
		[LanvalioAccess(LanvalioAccessType.PRIVATE)]
		[LanvalioPropertyDoc("GameObjects", "Gets or sets the Game Object's translation as a Vector3")]
		public Vector3 Translation
		{
			get
			{
				// The returned vector is a copy; the OnChanged hook writes edits back, so setting
				// a component from a script still moves the object.
				Vector3 translation = new Vector3(m_gameObject.Translation);
				translation.OnChanged += TranslationOnChanged;
				return translation;
			}
			set
			{
				// Copies the components into a new Vec3F, so later edits to the passed vector only
				// reach the object through its OnChanged hook.
				m_gameObject.Translation = new Vec3F(value.X, value.Y, value.Z);
			}
		}

		/// <summary>
		/// Gets or sets the Game Object's rotation as eular angles in radians
		/// </summary>
		[LanvalioVersion("1.60")]
		[LanvalioAccess(LanvalioAccessType.PRIVATE)]
		[LanvalioPropertyDoc("GameObjects", "Gets or sets the Game Object's rotation as eular angles in radians")]
		public Vector3 Rotation
		{
			get
			{
				// Values are radians, passed through unchanged; edits to the copy are written back
				// via RotationOnChanged.
				Vector3 rotation = new Vector3(m_gameObject.Rotation);
				rotation.OnChanged += RotationOnChanged;
				return rotation;
			}
			set
			{
				m_gameObject.Rotation = new Vec3F(value.X, value.Y, value.Z);
			}
		}

		/// <summary>
		/// Gets or sets the Game Object's scale as a Vector3
		/// </summary>
		[LanvalioVersion("1.60")]
		[LanvalioAccess(LanvalioAccessType.PRIVATE)]
		[LanvalioPropertyDoc("GameObjects", "Gets or sets the Game Object's scale as a Vector3")]
		public Vector3 Scale
		{
			get
			{
				// Same write-back scheme as Translation: the copy's OnChanged reassigns Scale.
				Vector3 scale = new Vector3(m_gameObject.Scale);
				scale.OnChanged += ScaleOnChanged;
				return scale;
			}
			set
			{
				m_gameObject.Scale = new Vec3F(value.X, value.Y, value.Z);
			}
		}

		private void TranslationOnChanged(object sender, EventArgs e)
		{
			// The sender is the vector returned by the getter; reassigning pushes all three
			// components back at once.
			Vector3 translation = sender as Vector3;
			Translation = translation;
		}

		private void RotationOnChanged(object sender, EventArgs e)
		{
			Vector3 rotation = sender as Vector3;
			Rotation = rotation;
		}

		private void ScaleOnChanged(object sender, EventArgs e)
		{
			Vector3 scale = sender as Vector3;
			Scale = scale;
		}
	}
}
