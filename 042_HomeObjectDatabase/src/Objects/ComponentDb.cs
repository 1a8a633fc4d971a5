/*
 * Maps a named component of an object to a table through Castle ActiveRecord and links it to its
 * owner by a plain ObjectId Guid column.
 */
using System;
using Castle.ActiveRecord;

namespace Home.Object.Database.Objects {
	[ActiveRecord]
	public class ComponentDb
	{
		public ComponentDb() { }
		/// <summary>
		/// Fills in the name and owner only, and leaves ComponentId unset.
		/// </summary>
		public ComponentDb(String name, Guid parentObject)
		{
			m_name = name;
			m_objectDb = parentObject;
		}

		#region Column Data
		private Guid m_componentId;
		
		[PrimaryKey(Column="ComponentId")]
		public Guid ComponentId {
			get {
				return m_componentId;
			}
			set {
				m_componentId = value;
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
		#endregion

		#region Foreign Key
		private Guid m_objectDb;

		/// <summary>
		/// Stored as a bare Guid, not as a relation; ObjectDb.Components finds its rows through
		/// this same column.
		/// </summary>
		[PropertyAttribute("ObjectId")]
		public virtual Guid ObjectId
		{
			get { return m_objectDb; }
			set { m_objectDb = value; }
		}
		#endregion

	}
}
