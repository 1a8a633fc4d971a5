using System;
using System.Collections.Generic;
using Home.Object;
using Home.Core;
using Home.Object.Search;
using System.IO;
using Home.Scripting.Attributes;

namespace LanvalioApi.Data.Object
{
	/// <summary>
	/// ObjectManager is used to load objects for viewing and editing
	/// </summary>
	[LanvalioAccess(LanvalioAccessType.PRIVATE)]
	[LanvalioVersion("1.60")]
	[LanvalioAuthor("author_one@studio.example")]
	[LANVALIOLibrary("Object")]
	[LanvalioClassDoc("ObjectManager", "ObjectManager is used to load objects for viewing and editing")]
	[LanvalioSeeAlso(typeof(HomeObject))]
	[LanvalioTest("Tests/object_manager_test.py")]
	[LanvalioExample("Examples/object_manager_example.py")]
	public static class ObjectManager
	{
		/// <summary>
		/// Static constructor
		/// </summary>
		static ObjectManager()
		{
			// The file primer is set up before the object manager is created, so path lookups are
			// ready for anything the manager does on creation.
			Home.Core.FileUtils.Primer.Initialise();

			// Another part of the program may already have created the shared manager; creating it
			// only when absent keeps a single instance.
			if (Home.Object.ObjectManager.Instance == null)
			{
				Home.Object.ObjectManager.Create();
			}
		}

		/// <summary>
		/// Loads and returns an object with the specified object.xml path
		/// </summary>
		/// <param name="objectFilename">The full object.xml filepath of the object to load</param>
		/// <returns>The loaded object or null if an object could not be found</returns>
		[LanvalioAccess(LanvalioAccessType.PRIVATE)]
		[LanvalioVersion("1.60")]
		[LanvalioAuthor("author_one@studio.example")]
		[LanvalioMethodDoc("LoadByFilename", "Loads and returns an object with the specified object.xml path")]
		[return: LanvalioReturnValueDoc("HomeObject", "The loaded object or null if an object could not be found")]
		public static HomeObject LoadByFilename([LanvalioParameterDoc("objectFilename", "The full object.xml filepath of the object to load")] string objectFilename)
		{
			// A null path is rejected here with a message in scripting terms ('None') instead of
			// failing later inside Uri construction.
			if (objectFilename == null)
			{
				throw new Exception("Failed to load object, the specified object filename was 'None'");
			}

			// Only objects under the current build folder are loaded; a file elsewhere is refused
			// outright rather than returning null.
			if (!PathUtils.FileIsInBuildFolder(objectFilename))
			{
				string error = string.Format("Failed to load object '{0}', this object is not within the current build folder '{1}'", objectFilename, PathUtils.GetBuildFolder());
				throw new Exception(error);
			}

			// The uuid is derived from the object.xml location, so the path must be absolute for
			// the Uri constructor to accept it.
			Uri objectUri = new Uri(objectFilename);
			Home.Object.Uuid uuid = Home.Object.ObjectManager.GetUuidFromObjectUri(objectUri);
			return Load(uuid);
		}

		/// <summary>
		/// Loads and returns an object with the specified uuid
		/// </summary>
		/// <param name="uuidToLoad">The uuid of the object to load</param>
		/// <returns>The loaded object or null if an object could not be found</returns>
		[LanvalioAccess(LanvalioAccessType.PRIVATE)]
		[LanvalioVersion("1.60")]
		[LanvalioAuthor("author_one@studio.example")]
		[LanvalioMethodDoc("LoadByUuid", "Loads and returns an object with the specified uuid")]
		[return: LanvalioReturnValueDoc("HomeObject", "The loaded object or null if an object could not be found")]
		public static HomeObject LoadByUuid([LanvalioParameterDoc("uuidToLoad", "The uuid of the object to load")] Uuid uuidToLoad)
		{
			// Null is refused with an exception, while an unknown but valid uuid returns null from
			// Load.
			if (uuidToLoad == null)
			{
				throw new Exception("Failed to load object, the specified object uuid was 'None'");
			}

			return Load(uuidToLoad.InternalUuid);
		}

		/// <summary>
		/// Returns a list of Uuids for objects which contain any of the specified components
		/// </summary>
		/// <param name="components">a list of component names to search for</param>
		/// <returns>A list of Uuids for objects which contain any of the specified components</returns>
		[LanvalioAccess(LanvalioAccessType.PRIVATE)]
		[LanvalioVersion("1.60")]
		[LanvalioAuthor("author_one@studio.example")]
		[LanvalioMethodDoc("SearchByComponents", "Returns a list of Uuids for objects which contain any of the specified components")]
		[return: LanvalioReturnValueDoc("IEnumerable<Uuid>", "A list of Uuids for objects which contain any of the specified components")]
		public static IEnumerable<Uuid> SearchByComponents([LanvalioParameterDoc("components", "The list of component names to search for")] IEnumerable<string> components)
		{
			List<Uuid> uuids = new List<Uuid>();
			// An object matching several of the components is reported once per entry the service
			// returns; no duplicates are removed here.
			List<ObjectInfo> objects = Home.Object.ObjectManager.ObjectService.FindByComponent(components);
			foreach (ObjectInfo info in objects)
			{
				Uuid uuid = new Uuid(info.Uuid);
				uuids.Add(uuid);
			}
			
			return uuids;
		}

		/// <summary>
		/// Returns a list of Uuids for objects which contain a resource with the whole or part of the specified search path
		/// </summary>
		/// <param name="resourcePath">The path or part of the path of the resource to search for</param>
		/// <returns>A list of Uuids for objects which contained the specified resource</returns>
		[LanvalioAccess(LanvalioAccessType.PRIVATE)]
		[LanvalioVersion("1.60")]
		[LanvalioAuthor("author_one@studio.example")]
		[LanvalioMethodDoc("SearchByResource", "Returns a list of Uuids for objects which contain a resource with the whole or part of the specified search path")]
		[return: LanvalioReturnValueDoc("IEnumerable<Uuid>", "A list of Uuids for objects which contained the specified resource")]
		public static IEnumerable<Uuid> SearchByResource([LanvalioParameterDoc("resourcePath", "The path or part of the path of the resource to search for")] string resourcePath)
		{
			List<Uuid> uuids = new List<Uuid>();
			// The search string may be a partial path; matching is left entirely to the object
			// service.
			List<ObjectInfo> objects = Home.Object.ObjectManager.ObjectService.FindByResource(resourcePath);
			foreach (ObjectInfo info in objects)
			{
				Uuid uuid = new Uuid(info.Uuid);
				uuids.Add(uuid);
			}

			return uuids;
		}

		/// <summary>
		/// Wraps the core definition in a scripting HomeObject; a uuid with no definition gives
		/// null rather than an exception.
		/// </summary>
		private static HomeObject Load(Home.Object.Uuid uuid)
		{
			IObjectDef obj = Home.Object.ObjectManager.Instance.GetObject(uuid);
			if (obj != null)
			{
				return new HomeObject(obj);
			}
			return null;
		}
	}
}
