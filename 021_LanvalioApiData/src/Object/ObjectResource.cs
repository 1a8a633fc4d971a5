/*
 * Wraps a Home.Object.ObjectLocalResource handed to the constructor and exposes its file path,
 * type and name to scripts. Every property reads through to the wrapped resource on each access,
 * and setting Name writes through to it, while the internal Resource property gives library code
 * the wrapped instance itself.
 */
using System.IO;
using Home.Scripting.Attributes;

namespace LanvalioApi.Data.Object
{
	[LanvalioVersion("1.65")]
	[LanvalioAuthor("author_two@studio.example")]
	[LanvalioClassDoc("ObjectResource", "Provides information about a resource on disk which may be associated with an object and used by a component")]
	[LANVALIOLibrary("Object")]
	[LanvalioAccess(LanvalioAccessType.PRIVATE)]
    [LanvalioSeeAlso(typeof(HomeObject))]
    [LanvalioTest("Tests/home_object_resource_tests.py")]
    [LanvalioExample("Examples/home_object_resource_example.py")]
	[LanvalioExternalData("ObjectResourceTypes", "..\\Schema\\ObjEd\\resources.xsd", "resource_types.xsl", "resource_types_help.xsl")]
	public class ObjectResource
	{
		/// <summary>
		/// Assigned only by the constructor and never checked for null, so a null here makes each
		/// public getter throw NullReferenceException.
		/// </summary>
		private Home.Object.ObjectLocalResource m_resource;

		public ObjectResource(Home.Object.ObjectLocalResource resource)
		{
			m_resource = resource;
		}

		/// <summary>
		/// Get the resource
		/// </summary>
		internal Home.Object.ObjectLocalResource Resource
		{
			get
			{
				return m_resource;
			}
		}

		/// <summary>
		/// The filepath of the resource
		/// </summary>
		[LanvalioVersion("1.65")]
		[LanvalioAccess(LanvalioAccessType.PRIVATE)]
		[LanvalioPropertyDoc("Path", "The filepath of the resource")]
		public string Path
		{
			get
			{
				return m_resource.FullFilePath;
			}
		}

		/// <summary>
		/// The type of the object resource
		/// </summary>
		[LanvalioVersion("1.65")]
		[LanvalioAccess(LanvalioAccessType.PRIVATE)]
		[LanvalioPropertyDoc("Uuid", "The type of the object resource")]
		public string Type
		{
			get
			{
				return m_resource.Type;
			}
		}

		/// <summary>
		/// The name of the object resource
		/// </summary>
		[LanvalioVersion("1.65")]
		[LanvalioAccess(LanvalioAccessType.PRIVATE)]
		[LanvalioPropertyDoc("Name", "The name of the object resource")]
		public string Name
		{
			get
			{
				return m_resource.Name;
			}
			set
			{
				// The rename is applied to the wrapped resource itself, not to a copy held by this
				// wrapper.
				m_resource.Name = value;
			}
		}
	}
}
