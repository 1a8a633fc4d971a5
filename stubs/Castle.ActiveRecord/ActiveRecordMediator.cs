// Stand-in for the ActiveRecord mediators (Castle.ActiveRecord): each call opens an NHibernate
// session on the factory ActiveRecordStarter built, does its work and closes the session, so the
// objects handed back are detached. Written from this project's callers.
using System.Collections.Generic;
using NHibernate;
using NHibernate.Criterion;

namespace Castle.ActiveRecord
{
	public class ActiveRecordMediator
	{
		/// <summary>
		/// Inserts the object and writes it to the database at once.
		/// </summary>
		public static void CreateAndFlush(object instance)
		{
			using (ISession session = ActiveRecordStarter.SessionFactory.OpenSession())
			using (ITransaction transaction = session.BeginTransaction())
			{
				session.Save(instance);
				transaction.Commit();
			}
		}

		/// <summary>
		/// Writes the changed columns of a stored object to the database at once.
		/// </summary>
		public static void UpdateAndFlush(object instance)
		{
			using (ISession session = ActiveRecordStarter.SessionFactory.OpenSession())
			using (ITransaction transaction = session.BeginTransaction())
			{
				session.Update(instance);
				transaction.Commit();
			}
		}
	}

	public class ActiveRecordMediator<T> : ActiveRecordMediator where T : class
	{
		public static IEnumerable<T> FindAll()
		{
			using (ISession session = ActiveRecordStarter.SessionFactory.OpenSession())
			{
				return session.CreateCriteria(typeof(T)).List<T>();
			}
		}

		public static IEnumerable<T> FindAll(DetachedCriteria criteria)
		{
			using (ISession session = ActiveRecordStarter.SessionFactory.OpenSession())
			{
				return criteria.GetExecutableCriteria(session).List<T>();
			}
		}

		/// <summary>
		/// The first matching row, or null when none matches.
		/// </summary>
		public static T FindFirst(DetachedCriteria criteria)
		{
			using (ISession session = ActiveRecordStarter.SessionFactory.OpenSession())
			{
				IList<T> rows = criteria.GetExecutableCriteria(session).SetMaxResults(1).List<T>();
				return rows.Count > 0 ? rows[0] : null;
			}
		}

		/// <summary>
		/// The one matching row, or null when none matches; more than one throws
		/// NonUniqueResultException.
		/// </summary>
		public static T FindOne(DetachedCriteria criteria)
		{
			using (ISession session = ActiveRecordStarter.SessionFactory.OpenSession())
			{
				return criteria.GetExecutableCriteria(session).UniqueResult<T>();
			}
		}

		/// <summary>
		/// The number of rows the criteria matches, counted on the criteria's own class.
		/// </summary>
		public static int Count(DetachedCriteria criteria)
		{
			using (ISession session = ActiveRecordStarter.SessionFactory.OpenSession())
			{
				object count = criteria.SetProjection(Projections.RowCount()).GetExecutableCriteria(session).UniqueResult();
				return System.Convert.ToInt32(count);
			}
		}
	}
}
