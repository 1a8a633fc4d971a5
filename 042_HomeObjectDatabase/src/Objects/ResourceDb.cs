/*
 * Stores a named resource of an object, with a path and a type string, as a table row tied to its
 * owner by an ObjectId Guid column.
 */
using System;
using Castle.ActiveRecord;

namespace Home.Object.Database.Objects {
	[ActiveRecord]
	public class ResourceDb
	{
		// Constructors
		public ResourceDb() { }
		/// <summary>
		/// Sets every column except ResourceId from the arguments, in the order name, path, type,
		/// owner.
		/// </summary>
		public ResourceDb(String name, String path, String type, Guid parentObject)
		{
			m_name = name;
			m_path = path;
			m_type = type;
			m_objectDb = parentObject;
		}

		#region Columns
		private Guid m_resourceId;
		
		/// <summary>
		/// The column is spelled ResourceID with a capital D, unlike the other Id columns.
		/// </summary>
		[PrimaryKey(Column="ResourceID")]
		public Guid ResourceId {
			get {
				return m_resourceId;
			}
			set {
				m_resourceId = value;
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
		
		private String m_path;
		
		[Property(Column="Path")]
		public String Path {
			get {
				return m_path;
			}
			set {
				m_path = value;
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

	}
}
