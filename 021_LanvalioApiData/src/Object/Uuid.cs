using System;
using System.Linq;
using LanvalioApi.Data.Object;
using Home.Scripting.Attributes;

namespace LanvalioApi.Data.Object
{
	/// <summary>
	/// Uuid object used to identify an object
	/// To create a new Uuid use Uuid.Create()
	/// </summary>
	[LanvalioVersion("1.60")]
	[LanvalioAccess(LanvalioAccessType.PRIVATE)]
	[LanvalioAuthor("author_one@studio.example")]
	[LANVALIOLibrary("Object")]
    [LanvalioSeeAlso(typeof(ObjectManager), typeof(HomeObject))]
	[LanvalioTest("Tests/uuid_test")]
	[LanvalioExample("Examples/uuid_example.py")]
	[LanvalioClassDoc("Uuid", "Uuid object used to identify an object. To create a new Uuid use Uuid.Create()")]
	public class Uuid
	{
		/// <summary>
		/// Every public construction path goes through Create, which checks the string first; the
		/// internal constructors skip that check.
		/// </summary>
		private Home.Object.Uuid m_uuid;

		/// <summary>
		/// Returns the string representation of this Uuid
		/// </summary>
		public override string ToString()
		{
			return m_uuid.ToString();
		}

		/// <summary>
		/// Returns the internal Uuid
		/// </summary>
		internal Home.Object.Uuid InternalUuid
		{
			get
			{
				return m_uuid;
			}
		}

		/// <summary>
		/// No validation here; callers pass strings that already came from the object service.
		/// </summary>
		internal Uuid(string uuid)
		{
			m_uuid = new Home.Object.Uuid(uuid);
		}

		internal Uuid(Home.Object.Uuid uuid)
		{
			m_uuid = uuid;
		}

		/// <summary>
		/// Creates a new Uuid using the passed in string
		/// </summary>
		/// <param name="uuid">the string to create the Uuid from</param>
		/// <returns>The new Uuid</returns>
		[LanvalioVersion("1.60")]
		[LanvalioAccess(LanvalioAccessType.PRIVATE)]
		[LanvalioAuthor("author_one@studio.example")]
		[LanvalioMethodDoc("Create", "Creates a new Uuid using the passed in string")]
		[return: LanvalioReturnValueDoc("Uuid", "The new Uuid")]
		public static Uuid Create([LanvalioParameterDoc("uuid", "The string to create the Uuid from")] string uuid)
		{
			// An invalid string raises an exception naming the value, so scripts see the bad input
			// rather than a later load failure.
			if(!Home.Object.Uuid.IsValid(uuid))
			{
				string error = string.Format("Failed to create Uuid, '{0}' is not a valid Uuid", uuid);
				throw new Exception(error);
			}

			return new Uuid(uuid);
		}

		/// <summary>
		/// Returns whether a string is a valid Uuid
		/// </summary>
		/// <param name="uuid">the string to check</param>
		/// <returns>True if the passed in string is a valid Uuid</returns>
		[LanvalioVersion("1.60")]
		[LanvalioAccess(LanvalioAccessType.PRIVATE)]
		[LanvalioAuthor("author_one@studio.example")]
		[LanvalioMethodDoc("IsValid", "Returns whether a string is a valid Uuid")]
		[return: LanvalioReturnValueDoc("bool", "Returns true if the passed in string is a valid Uuid")]
		public static bool IsValid([LanvalioParameterDoc("uuid", "The string to check")] string uuid)
		{
			return Home.Object.Uuid.IsValid(uuid);
		}
	}
}
