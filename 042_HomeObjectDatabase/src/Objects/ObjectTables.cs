/*
 * Defines the central object record and the child tables that hang off it, all mapped through
 * Castle ActiveRecord. ObjectDb owns lists of entries, components, metadata, resources,
 * localizations and images, and each list is loaded by matching the ObjectId column in the child
 * table. It shares labels with LabelDb through the join table ObjectLabels. Each child also maps
 * ObjectId as a plain Guid, which ties a row to its owner when it is saved. ObjectDb,
 * LocalizationDb and ImagesDb are lazy, so their members are virtual to allow proxies, and a few
 * ObjectDb properties have no mapping and live only in memory.
 */
using System;
using System.Collections.Generic;
using Castle.ActiveRecord;

namespace Home.Object.Database.Objects {
	[ActiveRecord(Lazy=true)]
	public class ObjectDb
	{
		private Guid m_objectId;

		private String m_uuid;

		private String m_name;

		private String m_nameLocalized;

		private String m_thumbLocalized;

		private DateTime m_lastEditDate;

		private DateTime m_createdDate;

		/// <summary>
		/// Every collection starts as an empty list, so a new object can take children before it is
		/// saved without null checks, and the setters allow a list to be replaced.
		/// </summary>
		private IList<EntryDb> m_defaultBag = new List<EntryDb>();

		private IList<MetaDataDb> m_metaData = new List<MetaDataDb>();

		private IList<LocalizationDb> m_localization = new List<LocalizationDb>();

		private IList<ResourceDb> m_resource = new List<ResourceDb>();

		private IList<LabelDb> m_labels = new List<LabelDb>();

		private IList<ComponentDb> m_components = new List<ComponentDb>();

		private IList<ImagesDb> m_images = new List<ImagesDb>();

		/// <summary>
		/// Maps file full names to last write times. Like the two localized strings, it has no
		/// mapping attribute, so it is not written to the database.
		/// </summary>
		private Dictionary<String, DateTime> m_physicalFiles = new Dictionary<String,DateTime>();

		public ObjectDb() {
		}

		// Cached for viewing
		public virtual String NameLocalized {
			get { return m_nameLocalized; }
			set { m_nameLocalized = value; }
		}
		public virtual String ThumbLocalized {
			get { return m_thumbLocalized; }
			set { m_thumbLocalized = value; }
		}
		public virtual Dictionary<String, DateTime> PhysicalFiles {
			get { return m_physicalFiles; }
			set { m_physicalFiles = value; }
		}

		#region Column Data

		/// <summary>
		/// Primary key of the object; every child table and ObjectLabels refer back to it by this
		/// value.
		/// </summary>
		[PrimaryKey( Column = "ObjectId")]
		public virtual Guid ObjectId {
			get { return m_objectId; }
			set { m_objectId = value; }
		}

		[Property(Column="Name")]
		public virtual String Name {
			get { return m_name; }
			set { m_name = value; }
		}

		/// <summary>
		/// Uuid is a separate text column, distinct from the Guid key ObjectId.
		/// </summary>
		[Property(Column="Uuid")]
		public virtual String Uuid {
			get { return m_uuid; }
			set { m_uuid = value; }
		}

		[Property(Column="LastEditDate")]
		public virtual DateTime LastEditDate {
			get { return m_lastEditDate; }
			set { m_lastEditDate = value; }
		}

		[Property(Column="CreatedDate")]
		public virtual DateTime CreatedDate {
			get { return m_createdDate; }
			set { m_createdDate = value; }
		}

		#endregion



		#region  References

		/// <summary>
		/// Loads the EntryDb rows whose ObjectId equals this key. EntryDb also maps that column as
		/// a property, so the two must hold the same value.
		/// </summary>
		[HasMany(typeof(EntryDb), ColumnKey = "ObjectId")]
		public virtual IList<EntryDb> DefaultBag {
			get { return m_defaultBag; }
			set { m_defaultBag = value; }
		}

		[HasMany(typeof(ComponentDb), ColumnKey = "ObjectId")]
		public virtual IList<ComponentDb> Components {
			get { return m_components; }
			set { m_components = value; }
		}

		[HasMany(typeof(MetaDataDb), ColumnKey = "ObjectId")]
		public virtual IList<MetaDataDb> MetaData {
			get { return m_metaData; }
			set { m_metaData = value; }
		}

		[HasMany(typeof(ResourceDb), ColumnKey = "ObjectId")]
		public virtual IList<ResourceDb> Resources {
			get { return m_resource; }
			set { m_resource = value; }
		}

		[HasMany(typeof(LocalizationDb), ColumnKey = "ObjectId")]
		public virtual IList<LocalizationDb> Localization {
			get { return m_localization; }
			set { m_localization = value; }
		}

		[HasMany(typeof(ImagesDb), ColumnKey = "ObjectId")]
		public virtual IList<ImagesDb> Images {
			get { return m_images; }
			set { m_images = value; }
		}

		/// <summary>
		/// Many-to-many through ObjectLabels: ColumnKey ObjectId is this side and ColumnRef LabelId
		/// is the label, the reverse of LabelDb.Objects.
		/// </summary>
		[HasAndBelongsToMany(typeof(LabelDb), Table = "ObjectLabels", ColumnKey = "ObjectId", ColumnRef = "LabelId")]
		public virtual IList<LabelDb> Labels {
			get { return m_labels; }
			set { m_labels = value; }
		}

		#endregion )


	}


	// Database table for MetaData
	[ActiveRecord]
	public class MetaDataDb {
		// Constructors
		public MetaDataDb() { }
		/// <summary>
		/// Sets the name, type and owner, and leaves MetaDataId unassigned.
		/// </summary>
		public MetaDataDb(String name, String type, Guid parentObject)
		{
			m_name = name;
			m_type = type;
			m_objectDb = parentObject;
		}

		#region Columns
		/// <summary>
		/// Unlike ObjectDb, LocalizationDb and ImagesDb, this class is not lazy, so its mostly
		/// non-virtual members need no proxying.
		/// </summary>
		private Guid m_metaDataId;
		
		[PrimaryKey(Column="MetaDataId")]
		public Guid MetaDataId {
			get {
				return m_metaDataId;
			}
			set {
				m_metaDataId = value;
			}
		}
		
		private String m_name;
		
		[Property(Column="Name")]
		public String Name {
			get {
				return m_name;
			}
			set {
				m_name = value;
			}
		}
		
		private String m_type;
		
		[Property(Column="Type")]
		public String Type {
			get {
				return m_type;
			}
			set {
				m_type = value;
			}
		}
		#endregion )

		#region Foreign Key
		private Guid m_objectDb;

		[PropertyAttribute("ObjectId")]
		public virtual Guid ObjectId
		{
			get { return m_objectDb; }
			set { m_objectDb = value; }
		}
		#endregion
	}

	// Database table for Localization objects (names, instructions)
	[ActiveRecord(Lazy=true)]
	public class LocalizationDb
	{
		// Constructors
		public LocalizationDb() { }
		/// <summary>
		/// The arguments go in the order reference, language, phrase, owner, and all but the last
		/// are plain strings, so swapped arguments still compile.
		/// </summary>
		public LocalizationDb(String refe, String lang, String phrase, Guid parentObject) {
			m_ref = refe;
			m_lang = lang;
			m_phrase = phrase;
			m_objectDb = parentObject;
		}
		#region Column Data
		private Guid m_localizationId;
		
		[PrimaryKey(Column="LocalizationId")]
		public virtual Guid LocalizationId {
			get {
				return m_localizationId;
			}
			set {
				m_localizationId = value;
			}
		}
		
		private String m_ref;
		
		[Property(Column="Ref")]
		public virtual String Ref {
			get {
				return m_ref;
			}
			set {
				m_ref = value;
			}
		}
		
		private String m_lang;
		
		[Property(Column="Lang")]
		public virtual String Lang {
			get {
				return m_lang;
			}
			set {
				m_lang = value;
			}
		}
		
		private String m_phrase;
		
		[Property(Column="Phrase")]
		public virtual String Phrase {
			get {
				return m_phrase;
			}
			set {
				m_phrase = value;
			}
		}
		#endregion

		#region Foreign Key
		private Guid m_objectDb;

		/// <summary>
		/// Links back to the owner the same way as the other children; ObjectDb.Localization reads
		/// rows through this column.
		/// </summary>
		[PropertyAttribute("ObjectId")]
		public virtual Guid ObjectId
		{
			get { return m_objectDb; }
			set { m_objectDb = value; }
		}
		#endregion

	}

	// Database table for images
	[ActiveRecord(Lazy=true)]
	public class ImagesDb {
		// Constructors
		public ImagesDb() { }
		/// <summary>
		/// The four strings are taken as lang, small, maker, large; because all are strings, a
		/// swapped pair still compiles.
		/// </summary>
		public ImagesDb(String lang, String small, String maker, String large, Guid parent) {
			m_lang = lang;
			m_small = small;
			m_maker = maker;
			m_large = large;
			m_objectDb = parent;
		}

		#region Column Data
		private Guid m_imageId;

		[PrimaryKey(Column="ImageId")]
		public virtual Guid ImageId {
			get {
				return m_imageId;
			}
			set {
				m_imageId = value;
			}
		}
		#endregion


		#region Foreign Key
		private Guid m_objectDb;

		[PropertyAttribute("ObjectId")]
		public virtual Guid ObjectId {
			get { return m_objectDb; }
			set { m_objectDb = value; }
		}
		#endregion

		#region Rows
		private String m_lang;

		[Property(Column = "Lang")]
		public virtual String Lang {
			get {return m_lang;}
			set {m_lang = value;}
		}

		private String m_small;

		[Property(Column="Small")]
		public virtual String Small {
			get {return m_small;}
			set {m_small = value;}
		}

		private String m_maker;

		[Property(Column="Maker")]
		public virtual String Maker {
			get {return m_maker;}
			set {m_maker = value;}
		}

		private String m_large;

		[Property(Column="Large")]
		public virtual String Large {
			get {return m_large;}
			set {m_large = value;}
		}
		#endregion
}
}
