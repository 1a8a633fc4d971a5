/*
 * Maps a named, coloured label to table Labels and ties it to objects many-to-many through the
 * join table ObjectLabels.
 */
using System;
using System.Collections.Generic;
using Castle.ActiveRecord;

namespace Home.Object.Database.Objects {
	[ActiveRecord(Table="Labels")]
	public class LabelDb
	{
		public LabelDb() { }

		#region Columns
		private Guid m_labelId;
		
		/// <summary>
		/// Rows in ObjectLabels point at a label through this value.
		/// </summary>
		[PrimaryKey( Column="LabelId")]
		public Guid LabelId {
			get {
				return m_labelId;
			}
			set {
				m_labelId = value;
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
		
		private String m_color;
		
		[Property(Column="Color")]
		public String Color {
			get {
				return m_color;
			}
			set {
				m_color = value;
			}
		}
		
		private DateTime m_createdBy;
		
		[Property(Column="CreatedBy")]
		public DateTime CreatedBy {
			get {
				return m_createdBy;
			}
			set {
				m_createdBy = value;
			}
		}
		
		private DateTime m_createdDate;
		
		[Property(Column="CreatedDate")]
		public DateTime CreatedDate {
			get {
				return m_createdDate;
			}
			set {
				m_createdDate = value;
			}
		}
		
		private DateTime m_lastEditDate;
		
		[Property(Column="LastEditDate")]
		public DateTime LastEditDate {
			get {
				return m_lastEditDate;
			}
			set {
				m_lastEditDate = value;
			}
		}
		#endregion
		
		/// <summary>
		/// Not initialised, so it stays null on a new LabelDb until assigned or loaded, whereas
		/// ObjectDb.Labels starts as an empty list. In the mapping, ColumnKey LabelId holds this
		/// side and ColumnRef ObjectId the other side. ObjectDb.Labels uses the same table with the
		/// two swapped.
		/// </summary>
		private IList<ObjectDb> m_objects;

		// Many to many Object/Label
		[HasAndBelongsToMany(typeof(ObjectDb), Table = "ObjectLabels", ColumnKey = "LabelId", ColumnRef = "ObjectId")]
		public IList<ObjectDb> Objects
		{
			get { return m_objects; }
			set { m_objects = value; }
		}

	}
}
