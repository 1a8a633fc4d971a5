// Stand-in for the ActiveRecord mapping attributes (Castle.ActiveRecord): they mark a class as a
// table and its properties as columns and lists. ActiveRecordStarter reads them to build the
// NHibernate mapping. Written from this project's callers.
using System;

namespace Castle.ActiveRecord
{
	/// <summary>
	/// Marks a class as stored in a table. With no Table given the table is named after the class.
	/// </summary>
	[AttributeUsage(AttributeTargets.Class, AllowMultiple = false)]
	public class ActiveRecordAttribute : Attribute
	{
		public ActiveRecordAttribute() { }

		public ActiveRecordAttribute(string table)
		{
			Table = table;
		}

		public string Table { get; set; }

		/// <summary>
		/// Lazy classes are proxied, so every public member must be virtual.
		/// </summary>
		public bool Lazy { get; set; }
	}

	/// <summary>
	/// The primary key. A Guid key is generated on save; any other key must be set by the caller.
	/// </summary>
	[AttributeUsage(AttributeTargets.Property, AllowMultiple = false)]
	public class PrimaryKeyAttribute : Attribute
	{
		public PrimaryKeyAttribute() { }

		public string Column { get; set; }
	}

	/// <summary>
	/// A column. With no Column given the column is named after the property; ColumnType names the
	/// NHibernate type when it differs from the property's type.
	/// </summary>
	[AttributeUsage(AttributeTargets.Property, AllowMultiple = false)]
	public class PropertyAttribute : Attribute
	{
		public PropertyAttribute() { }

		public PropertyAttribute(string column)
		{
			Column = column;
		}

		public string Column { get; set; }

		public string ColumnType { get; set; }
	}

	/// <summary>
	/// A one-to-many list: the rows of MapType whose ColumnKey holds this row's key. The list is
	/// loaded with its owner, and rows added to it are saved with the owner, which sets their key.
	/// </summary>
	[AttributeUsage(AttributeTargets.Property, AllowMultiple = false)]
	public class HasManyAttribute : Attribute
	{
		public HasManyAttribute(Type mapType)
		{
			MapType = mapType;
		}

		public Type MapType { get; private set; }

		public string ColumnKey { get; set; }
	}

	/// <summary>
	/// A many-to-many list kept in a link table: ColumnKey holds this row's key, ColumnRef the
	/// other row's key. The list is loaded with its owner.
	/// </summary>
	[AttributeUsage(AttributeTargets.Property, AllowMultiple = false)]
	public class HasAndBelongsToManyAttribute : Attribute
	{
		public HasAndBelongsToManyAttribute(Type mapType)
		{
			MapType = mapType;
		}

		public Type MapType { get; private set; }

		public string Table { get; set; }

		public string ColumnKey { get; set; }

		public string ColumnRef { get; set; }
	}
}
