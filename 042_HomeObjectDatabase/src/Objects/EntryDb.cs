/*
 * Stores one key/value entry of an object as a table row, keeping the value as text along with a
 * type name and a component type.
 */
using System;
using Castle.ActiveRecord;

namespace Home.Object.Database.Objects {

	[ActiveRecord]
	public class EntryDb {
		// Default Constructor And Constructor for long strings
		public EntryDb() { }
		/// <summary>
		/// Converts value with ToString, so a null value throws, and afterwards Value holds a
		/// string whatever type was passed in.
		/// </summary>
		public EntryDb(String key, object value, String dataType, Guid parentObject)
		{
			m_keyName = key;
			m_value = value.ToString();
			m_objectDb = parentObject;
			m_type = dataType;

		}

		#region Column Data
		// GUID of this Entry
		private Guid m_entryId;
		
		[PrimaryKey(Column="EntryId")]
		public Guid EntryId {
			get {
				return m_entryId;
			}
			set {
				m_entryId = value;
			}
		}
		#endregion

		#region Foreign Key
		private Guid m_objectDb;

		[PropertyAttribute("ObjectId")]
		public virtual Guid ObjectId
		{
			get { return m_objectDb; }
			set { m_objectDb = value; }
		}
		#endregion


		
		private String m_keyName;
		
		[Property(Column="KeyName")]
		public String KeyName {
			get {
				return m_keyName;
			}
			set {
				m_keyName = value;
			}
		}
		
		private object m_value;
		
		/// <summary>
		/// Declared as object but mapped with ColumnType string, so it is written and read back as
		/// text.
		/// </summary>
		[Property(Column="Value", ColumnType="string")]
		public object Value {
			get {
				return m_value;
			}
			set {
				m_value = value;
			}
		}
		
		private String m_type = "unknown";
		
		[Property(Column="Type")]
		public String Type {
			get {
				return m_type;
			}
			set {
				m_type = value;
			}
		}

		/// <summary>
		/// The constructor does not set this, so it stays "unknown" unless it is assigned.
		/// </summary>
		private String m_componentType = "unknown";

		[Property(Column="ComponentType")]
		public String ComponentType
		{
			get { return m_componentType; }
			set { m_componentType = value; }
		}
	}
}
