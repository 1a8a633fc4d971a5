/*
 * Declares interface classes that tie DOM objects to complex types in the object definition schema
 * namespace. Each class holds only static fields, and each field's attribute names the schema type
 * it stands for. The bag and object classes also have fields that name an attribute declared on
 * that type. None of the classes adds behaviour, so every lookup goes through these fields.
 */
using System;
using Pridaren.Dom;
using Pridaren.Dom.Internal;

using Home.Object;

namespace Home.Object.Dom
{
	public class DomLocalisedPhraseCollection : DomObjectInterface
	{
		[DomComplexType("phraseType", "http://home.soltaza.net/schema/object")]
		public static DomComplexType Type;
	}

	public class DomLocalisedPhrase : DomObjectInterface
	{
		[DomComplexType("langType", "http://home.soltaza.net/schema/object")]
		public static DomComplexType Type;
	}

	public class DomMetadataSet : DomObjectInterface
	{
		[DomComplexType("metadatasetType", "http://home.soltaza.net/schema/object")]
		public static DomComplexType Type;
	}

	public class DomObjectBag : DomObjectInterface
	{
		[DomComplexType("bag", "http://home.soltaza.net/schema/object")]
		public static DomComplexType Type;

        /// <summary>
        /// Name refers to the name attribute of the bag type in this namespace. That is the same
        /// type name and namespace that ComponentDataTypeBag binds.
        /// </summary>
        [DomMetaAttributeAttribute("name", "bag", "http://home.soltaza.net/schema/object")]
        public static DomMetaAttribute Name;
	}

	/// <summary>
	/// The object definition's root type. The two meta-attribute fields below let code read both
	/// version attributes directly from that element.
	/// </summary>
	public class DomObjectDef : DomObjectInterface
	{
		[DomComplexType("objectType", "http://home.soltaza.net/schema/object")]
		public static DomComplexType Type;

        /// <summary>
        /// lanvalio_version and file_version are attributes of objectType.
        /// </summary>
        [DomMetaAttributeAttribute("lanvalio_version", "objectType", "http://home.soltaza.net/schema/object")]
        public static DomMetaAttribute LanvalioVersion;

        [DomMetaAttributeAttribute("file_version", "objectType", "http://home.soltaza.net/schema/object")]
        public static DomMetaAttribute FileVersion;
	}

	public class DomResources : DomObjectInterface
	{
		[DomComplexType("resourceFileType", "http://home.soltaza.net/schema/object")]
		public static DomComplexType Type;
	}

    /// <summary>
    /// Each resource list type and its item type are bound as separate classes, so list nodes and
    /// entry nodes can be told apart by type.
    /// </summary>
    public class DomLocalResourceList : DomObjectInterface
    {
        [DomComplexType("localResourceListType", "http://home.soltaza.net/schema/object")]
        public static DomComplexType Type;
    }

    public class DomExternalResourceList : DomObjectInterface
    {
        [DomComplexType("externalResourceListType", "http://home.soltaza.net/schema/object")]
        public static DomComplexType Type;
    }

    public class DomLocalResource : DomObjectInterface
    {
        [DomComplexType("localResourceType", "http://home.soltaza.net/schema/object")]
        public static DomComplexType Type;
    }

    public class DomExternalResource : DomObjectInterface
    {
        [DomComplexType("externalResourceType", "http://home.soltaza.net/schema/object")]
        public static DomComplexType Type;
    }
}
