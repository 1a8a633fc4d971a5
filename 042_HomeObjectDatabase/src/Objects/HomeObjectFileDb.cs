/*
 * Records a file on disk in table HomeObjectFile by its full name and last write time, with
 * ObjectId pointing to the object it belongs to.
 */
using Castle.ActiveRecord;
using System;

namespace Home.Object.Database.Objects
{

	[ActiveRecord(Table="HomeObjectFile")]
	public class HomeObjectFileDb
	{
		// Constructors
		public HomeObjectFileDb() {}
		public HomeObjectFileDb(String name, DateTime date) {
			m_file = name;
			m_lastWriteTime = date;
		}

		#region Special Two keys for table filling
		private String m_file;

		/// <summary>
		/// The file name is the primary key, so each path has at most one row.
		/// </summary>
		[PrimaryKey(Column="FullName")]
		public String FullName {
			get { return m_file;}
			set { m_file = value; }
		}

		private Guid m_objectDb;

		[PropertyAttribute("ObjectId")]
		public virtual Guid ObjectId
		{
			get { return m_objectDb; }
			set { m_objectDb = value; }
		}

		#endregion

		#region remaining Data

		private DateTime m_lastWriteTime;

		[Property(Column="LastWriteTime")]
		public DateTime LastWriteTime {
			get { return m_lastWriteTime; }
			set { m_lastWriteTime = value; }
		}

		#endregion
	}
}
