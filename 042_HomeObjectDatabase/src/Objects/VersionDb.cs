/*
 * Maps a version record, made of a Guid key, a version name and a creation date, to a table
 * through Castle ActiveRecord.
 */
using System;
using Castle.ActiveRecord;

namespace Home.Object.Database.Objects {
	/// <summary>
	/// The one and only version we have
	/// </summary>
	[ActiveRecord]
	public class VersionDb
	{
		private Guid m_versionId;

		[PrimaryKey(Column = "VersionId")]
		public virtual Guid VersionId { get { return m_versionId; } set { m_versionId = value; } }

		private String m_version;

		/// <summary>
		/// The field m_version is stored under the column VersionName.
		/// </summary>
		[Property(Column="VersionName")]
		public virtual String VersionName { get { return m_version; } set { m_version = value; } }

		private DateTime m_createdDate;

		[Property(Column = "CreatedDate")]
		public virtual DateTime CreatedDate { get { return m_createdDate; } set { m_createdDate = value; } }

	}

}
