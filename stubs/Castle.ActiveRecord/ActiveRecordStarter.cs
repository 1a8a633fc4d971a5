// Stand-in for the ActiveRecord start-up (Castle.ActiveRecord): turns the settings of the default
// section into an NHibernate 5 configuration, writes an NHibernate mapping for each attributed
// class and builds the one session factory that ActiveRecordMediator works through. Written from
// this project's callers.
using System;
using System.Collections.Generic;
using System.Reflection;
using System.Security;
using System.Text;
using Castle.ActiveRecord.Framework;
using Castle.Core.Configuration;
using NHibernate;

namespace Castle.ActiveRecord
{
	public static class ActiveRecordStarter
	{
		private static ISessionFactory ms_sessionFactory;

		public static bool IsInitialized
		{
			get { return ms_sessionFactory != null; }
		}

		internal static ISessionFactory SessionFactory
		{
			get
			{
				if (ms_sessionFactory == null)
				{
					throw new InvalidOperationException("ActiveRecordStarter.Initialize has not been called");
				}
				return ms_sessionFactory;
			}
		}

		/// <summary>
		/// Configures NHibernate from the source's ActiveRecordBase section and maps the given types.
		/// A second call replaces the first configuration.
		/// </summary>
		public static void Initialize(IConfigurationSource source, params Type[] types)
		{
			IConfiguration section = source.GetConfiguration(typeof(ActiveRecordBase));
			if (section == null)
			{
				throw new ArgumentException("The configuration has no default section", "source");
			}

			Dictionary<string, string> properties = new Dictionary<string, string>();
			foreach (IConfiguration setting in section.Children)
			{
				properties[setting.Name] = setting.Value;
			}

			NHibernate.Cfg.Configuration cfg = new NHibernate.Cfg.Configuration();
			cfg.SetProperties(properties);
			foreach (Type type in types)
			{
				cfg.AddXmlString(CreateMapping(type));
			}

			ms_sessionFactory = cfg.BuildSessionFactory();
		}

		/// <summary>
		/// The NHibernate mapping of one attributed class.
		/// </summary>
		internal static string CreateMapping(Type type)
		{
			ActiveRecordAttribute record = type.GetCustomAttribute<ActiveRecordAttribute>(true);
			if (record == null)
			{
				throw new ArgumentException(string.Format("{0} has no [ActiveRecord] attribute", type.FullName));
			}

			StringBuilder xml = new StringBuilder();
			xml.AppendLine("<hibernate-mapping xmlns=\"urn:nhibernate-mapping-2.2\" auto-import=\"false\">");
			xml.AppendFormat("<class name=\"{0}\" table=\"{1}\" lazy=\"{2}\">",
				Escape(TypeName(type)), Escape(record.Table ?? type.Name), record.Lazy ? "true" : "false").AppendLine();

			StringBuilder members = new StringBuilder();
			bool hasKey = false;
			foreach (PropertyInfo property in type.GetProperties(BindingFlags.Public | BindingFlags.Instance))
			{
				PrimaryKeyAttribute key = property.GetCustomAttribute<PrimaryKeyAttribute>(true);
				if (key != null)
				{
					// The id comes first in the mapping.
					string generator = property.PropertyType == typeof(Guid) ? "guid" : "assigned";
					xml.AppendFormat("<id name=\"{0}\" column=\"{1}\"><generator class=\"{2}\" /></id>",
						Escape(property.Name), Escape(key.Column ?? property.Name), generator).AppendLine();
					hasKey = true;
					continue;
				}

				PropertyAttribute column = property.GetCustomAttribute<PropertyAttribute>(true);
				if (column != null)
				{
					members.AppendFormat("<property name=\"{0}\" column=\"{1}\"", Escape(property.Name), Escape(column.Column ?? property.Name));
					if (column.ColumnType != null)
					{
						members.AppendFormat(" type=\"{0}\"", Escape(column.ColumnType));
					}
					members.AppendLine(" />");
					continue;
				}

				HasManyAttribute children = property.GetCustomAttribute<HasManyAttribute>(true);
				if (children != null)
				{
					// The lists of all the owners one query reads come in one more query per list.
					members.AppendFormat("<bag name=\"{0}\" lazy=\"false\" fetch=\"subselect\" cascade=\"save-update\"><key column=\"{1}\" /><one-to-many class=\"{2}\" /></bag>",
						Escape(property.Name), Escape(children.ColumnKey), Escape(TypeName(children.MapType))).AppendLine();
					continue;
				}

				HasAndBelongsToManyAttribute many = property.GetCustomAttribute<HasAndBelongsToManyAttribute>(true);
				if (many != null)
				{
					// Read the same way as the one-to-many lists.
					members.AppendFormat("<bag name=\"{0}\" table=\"{1}\" lazy=\"false\" fetch=\"subselect\"><key column=\"{2}\" /><many-to-many class=\"{3}\" column=\"{4}\" /></bag>",
						Escape(property.Name), Escape(many.Table), Escape(many.ColumnKey), Escape(TypeName(many.MapType)), Escape(many.ColumnRef)).AppendLine();
				}
			}

			if (!hasKey)
			{
				throw new ArgumentException(string.Format("{0} has no [PrimaryKey] property", type.FullName));
			}

			xml.Append(members);
			xml.AppendLine("</class>");
			xml.AppendLine("</hibernate-mapping>");
			return xml.ToString();
		}

		private static string TypeName(Type type)
		{
			return type.FullName + ", " + type.Assembly.GetName().Name;
		}

		private static string Escape(string text)
		{
			return SecurityElement.Escape(text);
		}
	}
}
